using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using MethodManager.Common;
using System.Collections.Generic;

namespace MethodManager.Motion.Component
{
    /// <summary>
    /// Base for connection helpers; by default a helper shares its connection with no other helper.
    /// </summary>
    public abstract class MMComponentConnectionHelper : IMMComponentConnection
    {
        public abstract string GetConnectionStatus();

        // per MSDN: It must be volatile so that its value will never be cached; 
        // each thread keeps its own address and result, so overlapping tests on two threads do
        // not overwrite each other.
        [ThreadStatic]
        private static volatile byte[] _ipTestAddressBytes = null;
        [ThreadStatic]
        private static volatile bool _ipTestAddressOK = false;
        [ThreadStatic]
        private static volatile uint _testAddressPort = 0;
        // arbitrary time value that could be changed if network speed is too slow.
        private static volatile int _timeoutMs = 1000;


        // a blocking call method to test if an Ethernet IP address responds to ping, only to be called within a thread:
        private static void TestIPAddressThread()
        {
            Socket testSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream,
                                    ProtocolType.Tcp);

            IPAddress testAddress = new System.Net.IPAddress(_ipTestAddressBytes);

            // The flag stays false on timeout, on any failed reply status or on an exception.
            _ipTestAddressOK = false;

            try
            {
                using (Ping pingSender = new Ping())
                {
                    PingReply reply = pingSender.Send(testAddress, _timeoutMs);

                    if (reply.Status == IPStatus.Success)
                    {
                        _ipTestAddressOK = true;
                    }
                }
            }
            catch (Exception ex1)
            {
                Console.WriteLine("TestIPAddress() encountered an exception: " + ex1.Message);
            }
            testSocket.Close();
        }

        // This method tests for responses with a timeout
        // instead of just sitting there for the TCP timeout (30-120 seconds)
        // Return = true to pass test                           
        // returns true if it's OK to try opening the Ethernet connection:  
        public static bool TestForTcpDevice(IPAddress testIPAddress, uint testAddressPort)
        {
            _ipTestAddressBytes = testIPAddress.GetAddressBytes();
            _ipTestAddressOK = false;
            _testAddressPort = testAddressPort;

            TestIPAddressThread();
            if (!_ipTestAddressOK)
            {
                return false;
            }

            return true;
        }

        public abstract string GetLastConnectionError();

        public abstract int GetConnectionLockCount();

        public MMComponentConnectionType ConnectionType { get; protected set; }

        public bool IsConnectionOpen { get; protected set; }

        public abstract bool OpenConnection(IMMComponentConfiguration componentConfiguration, List<IMMComponentConnection> helperList);

        public abstract bool CloseConnection();

        public virtual IMMComponentConnection GetConnectionHelper()
        {
            return this;
        }

        public virtual bool CanShareConnection(IMMComponentConnection connectionHelper)
        {
            return false;
        }
    }
}
