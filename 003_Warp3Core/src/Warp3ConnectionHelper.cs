/*
 * Connects to a Warp3 over TCP or RS232 by opening a chain of Magellan handles: a peripheral, then
 * the device on that peripheral, then the device version, then axis 0 on the device, then the chip
 * version. All handles are built once in the constructor and reused across opens. OpenConnection
 * reads the first comma-separated field of the configuration's Connection string and hands it to
 * OpenTCP or OpenRS232. As the chain advances, ConnectionState is set to the stage being tried, so
 * after a failure it names that stage. CloseConnection closes the I/O and axis handles, and closes
 * the device and its peripheral only while their lock counts are zero.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Net;
using System.Collections.Generic;
using MethodManager.Common;
using MethodManager.Motion.Component;
using Warp3Core;

namespace Warp3Core
{
    class Warp3ConnectionHelper : MMComponentConnectionHelper, IMMComponentConnection
    {
        /// <summary>
        /// Reset to "" by each OpenConnection. It is set only when the TCP ping fails, when the TCP
        /// device version read fails, or when the RS232 port does not open; other failures leave it
        /// empty and are reported only through ConnectionState.
        /// </summary>
        string m_LastConnectionError;

        public MagellanConnectionState ConnectionState { get; set; }

        /// <summary>
        /// Both objects are created once and filled in place through ref arguments, so values from
        /// an earlier open remain until a later read overwrites them.
        /// </summary>
        public DeviceVersion CoreDeviceVersion { get; private set; }
        public AxisVersionInfo VersionInfo { get; private set; }

        public MagellanTcpPeripheralHandle TcpPeriphHandle
        {
            get; private set;
        }

        public MagellanRS232PeripheralHandle Rs232PeriphHandle
        {
            get; private set;
        }

        //
        // Core device passes through to control one or more axes
        //

        // Device handle includes the device, which is the device on which an axis resides. It also
        // includes a defined device, which is a device with only one axis (i.e. Linear, an RS485
        // based serial multidrop axis of motion.)

        public MagellanDeviceHandle CoreDeviceHandle
        {
            get; private set;
        }

        //
        // Digital I/O peripherals passes through
        //

        public MagellanIOPeripheralHandle InputsPeriphHandle
        {
            get; private set; 
        }

        public MagellanIOPeripheralHandle OutputsPeriphHandle
        {
            get; private set;
        }

        //
        // AXIS
        //

        public MagellanAxisHandle AxisHandle
        {
            get; private set;
        }

        public MagellanAxisHandle SecondaryAxisHandle
        {
            get; private set;
        }

        /// <summary>
        /// Every handle property is non-null once construction ends, and each handle gets the same
        /// trace delegate.
        /// </summary>
        public Warp3ConnectionHelper(MagellanTraceMsgDelegate traceMsgDelegate) : base()
        {
            ConnectionState = MagellanConnectionState.UnInitialized;
            CoreDeviceVersion = new DeviceVersion();
            VersionInfo = new AxisVersionInfo();

            CreateHandles(traceMsgDelegate);
        }
        
        /// <summary>
        /// DestroyHandles only drops the references; nothing is closed here.
        /// </summary>
        ~Warp3ConnectionHelper()
        {
            DestroyHandles();
        }

        /// <summary>
        /// The input and output handles are built with PMDIndexerIO_DI (80) and PMDIndexerIO_DO
        /// (96); nothing in this class opens them, though CloseConnection closes them.
        /// </summary>
        void CreateHandles(MagellanTraceMsgDelegate traceMsgDelegate)
        {
            TcpPeriphHandle = new MagellanTcpPeripheralHandle(traceMsgDelegate);
            Rs232PeriphHandle = new MagellanRS232PeripheralHandle(traceMsgDelegate);
            CoreDeviceHandle = new MagellanDeviceHandle("Device", traceMsgDelegate);
            AxisHandle = new MagellanAxisHandle("Axis", traceMsgDelegate);
            SecondaryAxisHandle = new MagellanAxisHandle("Secondary Axis", traceMsgDelegate);
            InputsPeriphHandle = new MagellanIOPeripheralHandle(Magellan.PMDIndexerIO.PMDIndexerIO_DI, "Inputs", traceMsgDelegate);
            OutputsPeriphHandle = new MagellanIOPeripheralHandle(Magellan.PMDIndexerIO.PMDIndexerIO_DO, "Outputs", traceMsgDelegate);
        }

        /// <summary>
        /// CoreDeviceHandle serves as the marker for whether any handle exists; the references are
        /// cleared in the reverse of creation order.
        /// </summary>
        void DestroyHandles()
        {
            if (CoreDeviceHandle != null)
            {
                OutputsPeriphHandle = null;
                InputsPeriphHandle = null;
                SecondaryAxisHandle = null;
                AxisHandle = null;
                CoreDeviceHandle = null;
                Rs232PeriphHandle = null;
                TcpPeriphHandle = null;
            }
        }

        /// <summary>
        /// Writes the version straight into CoreDeviceVersion's fields. On RP_Reset it waits 150 ms
        /// and asks once more, returning the second result whatever it is.
        /// </summary>
        private Magellan.MagellanErrorCode GetDeviceVersion()
        {
            Magellan.MagellanErrorCode err =
                (Magellan.MagellanErrorCode)Magellan.PMDDeviceGetVersion(CoreDeviceHandle.GetHandle(),
                    ref CoreDeviceVersion.major, ref CoreDeviceVersion.minor);

            if (err == Magellan.MagellanErrorCode.RP_Reset)
            {
                Trace.WriteLine("  Device reports reset for DeviceGetVersion().");
                // Warp 3 resets instead of returning an error. This takes 0.130 msec to occur in MsgTester.
                // Hence the following rerequest.
                Thread.Sleep(150);
                err = (Magellan.MagellanErrorCode)Magellan.PMDDeviceGetVersion(
                    CoreDeviceHandle.GetHandle(),
                    ref CoreDeviceVersion.major, ref CoreDeviceVersion.minor);
            }
            return err;
        }

        /// <summary>
        /// The three fields checked below are zeroed first, so a call that reports OK without
        /// filling them still fails. motorType, custom, major and minor are not reset and may keep
        /// earlier values.
        /// </summary>
        private bool GetChipVersion()
        {
            VersionInfo.special_and_chip_count = 0;
            VersionInfo.family = 0;
            VersionInfo.numberAxes = 0;
            Magellan.MagellanErrorCode err =
                (Magellan.MagellanErrorCode)Magellan.PMDGetVersion(AxisHandle.GetHandle(),
                ref VersionInfo.family, ref VersionInfo.motorType, ref VersionInfo.numberAxes,
                ref VersionInfo.special_and_chip_count, ref VersionInfo.custom,
                ref VersionInfo.major, ref VersionInfo.minor);

            // Fails on any error code or when family, numberAxes or special_and_chip_count is
            // still zero.
            if ((err != Magellan.MagellanErrorCode.OK) ||
                (VersionInfo.special_and_chip_count == 0) ||
                (VersionInfo.family == 0) || (VersionInfo.numberAxes == 0))
                return false;

            return true;
        }

        /// <summary>
        /// With a shared helper, it reuses that helper's open device and TCP handles and skips the
        /// ping and the device version read; otherwise it opens its own. The cast to
        /// Warp3ConnectionHelper throws InvalidCastException for any other helper type. If the
        /// shared device is not open, it returns false with ConnectionState left at UnInitialized.
        /// </summary>
        private bool OpenTCP(IMMComponentConnection sharedConnectionHelper, IPAddress ipAddress, ushort axisIndex)
        {
            bool success = false;
            ConnectionState = MagellanConnectionState.UnInitialized;

            if (sharedConnectionHelper == null)
            {
                // Before connecting to anything, first send a TCP ping to verify the device is present.
                if (MMComponentConnectionHelper.TestForTcpDevice(ipAddress, Magellan.DEFAULT_ETHERNET_PORT) == false)
                {
                    ConnectionState = MagellanConnectionState.FailedPortTest;
                    m_LastConnectionError = "Could not find a Warp3 at address " + ipAddress.ToString();
                    return false;
                }

                // Each state is set before the step it names, so an early return leaves
                // FailedPeripheralOpen or FailedDeviceOpen in place.
                ConnectionState = MagellanConnectionState.FailedPeripheralOpen;
                TcpPeriphHandle.IpAddress = ipAddress;
                if (TcpPeriphHandle.Open(null))
                {
                    ConnectionState = MagellanConnectionState.FailedDeviceOpen;
                    if (CoreDeviceHandle.Open(TcpPeriphHandle))
                    {
                        Magellan.MagellanErrorCode err = GetDeviceVersion();
                        success = (err == Magellan.MagellanErrorCode.OK);
                        if (!success)
                        {
                            ConnectionState = MagellanConnectionState.FailedDeviceVersion;
                            Trace.WriteLine("  Error getting device version: " + err);
                            m_LastConnectionError = "Error getting device version: " + err;
                            CoreDeviceHandle.Close();
                            TcpPeriphHandle.Close();
                            return false;
                        }
                    }
                }

                // Reached when the peripheral or device failed to open; both handles are closed
                // even if only the peripheral had opened.
                if (!success)
                {
                    CoreDeviceHandle.Close();
                    TcpPeriphHandle.Close();
                    return false;
                }
            }
            else
            {
                Warp3ConnectionHelper helper = (Warp3ConnectionHelper)sharedConnectionHelper;
                if (helper.CoreDeviceHandle.IsOpen)
                {
                    this.CoreDeviceHandle = helper.CoreDeviceHandle;
                    this.TcpPeriphHandle = helper.TcpPeriphHandle;
                    success = true;
                }
            }

            // If the axis fails to open, ConnectionState stays FailedAxisOpen. If the chip version
            // check fails, CloseConnection runs first, which also clears IsConnectionOpen.
            if (success)
            {
                ConnectionState = MagellanConnectionState.FailedAxisOpen;
                AxisHandle.AxisNumber = axisIndex;
                if (AxisHandle.Open(CoreDeviceHandle))
                {
                    ConnectionState = MagellanConnectionState.FailedAxisVersion;
                    if (GetChipVersion())
                    {
                        ConnectionState = MagellanConnectionState.OK;
                        return true;
                    }
                    else
                        CloseConnection();
                }

                // CloseConnection closes no peripheral before ConnectionType is set, so an owned
                // device and peripheral are closed here.
                if (sharedConnectionHelper == null)
                {
                    CoreDeviceHandle.Close();
                    TcpPeriphHandle.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike OpenTCP, it ignores sharedConnectionHelper and does no port test. It sets no
        /// state before the axis stage, so a failure on the peripheral, the device or the device
        /// version leaves ConnectionState as it was.
        /// </summary>
        public bool OpenRS232(IMMComponentConnection sharedConnectionHelper, ushort commPort, ushort axisIndex)
        {
            bool success = false;

            Rs232PeriphHandle.CommPort = commPort;
            if (Rs232PeriphHandle.Open(null))
            {
                if (CoreDeviceHandle.Open(Rs232PeriphHandle))
                {
                    Magellan.MagellanErrorCode err = GetDeviceVersion();

                    if (err == Magellan.MagellanErrorCode.OK)
                    {
                        ConnectionState = MagellanConnectionState.FailedAxisOpen;
                        AxisHandle.AxisNumber = axisIndex;
                        if (AxisHandle.Open(CoreDeviceHandle))
                        {
                            ConnectionState = MagellanConnectionState.FailedAxisVersion;
                            if (GetChipVersion())
                            {
                                ConnectionState = MagellanConnectionState.OK;
                                success = true;
                            }
                        }
                    }
                }
            }
            else
            {
                m_LastConnectionError = "Could not find a Warp3 at COM" + commPort.ToString();
            }

            // On any failure all three handles are closed, including those that never opened.
            if (!success)
            {
                AxisHandle.Close();
                CoreDeviceHandle.Close();
                Rs232PeriphHandle.Close();
            }

            return success;
        }

        public override string GetConnectionStatus()
        {
            return ConnectionState.ToString();
        }

        /// <summary>
        /// The string is split on commas and only the first field is used, e.g. "3" for RS232 gives
        /// commPort 3. IPAddress.Parse and ushort.Parse throw on a malformed field, and an unknown
        /// connection type throws. sharedConnectionHelper is always null here, so TCP always takes
        /// the ping path.
        /// </summary>
        public override bool OpenConnection(IMMComponentConfiguration deviceConfiguration, List<IMMComponentConnection> helperList)
        {
            bool success = false;
            m_LastConnectionError = "";

            IMMComponentConnection sharedConnectionHelper = null;
            var split = deviceConfiguration.Connection.Split(',');
            MMComponentConnectionType connectionType = deviceConfiguration.ConnectionType;

            if (connectionType == MMComponentConnectionType.TCP)
                success = OpenTCP(sharedConnectionHelper, IPAddress.Parse(split[0]), 0); // Axis index is always 0 on Warp3
            else if (connectionType == MMComponentConnectionType.RS232)
                success = OpenRS232(sharedConnectionHelper, ushort.Parse(split[0]), 0); // Axis index is always 0 on Warp3
            else throw new Exception("Bad MMDeviceConnectionType");

            if (success)
            {
                // ConnectionType is set only after a successful open, which is why CloseConnection
                // during a failed first open closes no peripheral.
                ConnectionType = connectionType;
                IsConnectionOpen = true;
            }

            return success;
        }

        /// <summary>
        /// Closes the I/O and axis handles first. The device is closed only at lock count zero,
        /// then the peripheral matching ConnectionType, again only at its own lock count zero. It
        /// always returns true and clears IsConnectionOpen, even when the handles are null.
        /// </summary>
        public override bool CloseConnection()
        {
            if (CoreDeviceHandle != null)
            {
                InputsPeriphHandle.Close();
                OutputsPeriphHandle.Close();
                AxisHandle.Close();
                if (CoreDeviceHandle.LockCount == 0)
                {
                    CoreDeviceHandle.Close();
                    if (this.ConnectionType == MMComponentConnectionType.TCP)
                    {
                        // Close peripheral (not normally done, but this wipes the device definitions from
                        // flash in the Warp3 - which doesn't hold the definitions through power cycle.)
                        if (TcpPeriphHandle.LockCount == 0)
                            TcpPeriphHandle.Close();
                    }
                    else if (this.ConnectionType == MMComponentConnectionType.RS232)
                    {
                        if (Rs232PeriphHandle.LockCount == 0)
                            Rs232PeriphHandle.Close();
                    }
                }
            }

            IsConnectionOpen = false;
            return true;
        }


        /// <summary>
        /// The result depends on ConnectionType, which is set only by a successful OpenConnection.
        /// </summary>
        public override string ToString()
        {
            if (ConnectionType == MMComponentConnectionType.TCP)
                return "Magellan TCP comm helper";
            else if (ConnectionType == MMComponentConnectionType.RS232)
                return "Magellan RS232 comm helper";
            return "Magellan comm helper has not been Opened.";
        }

        public override IMMComponentConnection GetConnectionHelper()
        {
            return null;
        }

        public override string GetLastConnectionError()
        {
            return m_LastConnectionError;
        }

        /// <summary>
        /// Returns the same device lock count that CloseConnection checks before closing the
        /// device.
        /// </summary>
        public override int GetConnectionLockCount()
        {
            return CoreDeviceHandle.LockCount;
        }

        /// <summary>
        /// Reports that this helper never shares its connection, whatever is passed in.
        /// </summary>
        public override bool CanShareConnection(IMMComponentConnection connectionHelper)
        {
            return false;
        }
    }

    /// <summary>
    /// The fields are public so PMDGetVersion can fill them through ref arguments.
    /// </summary>
    public class AxisVersionInfo
    {
        public ushort family;
        public ushort motorType;
        public ushort numberAxes;
        public ushort special_and_chip_count;
        public ushort custom;
        public ushort major;
        public ushort minor;

        /// <summary>
        /// The parts are joined without separators, and custom comes before special_and_chip_count;
        /// e.g. family 5, motorType 1, numberAxes 1, custom 0, special_and_chip_count 1, major 2,
        /// minor 3 gives "51101v2.3".
        /// </summary>
        public override string ToString()
        {
            return family.ToString() + motorType.ToString() + numberAxes.ToString() + custom.ToString() +
                special_and_chip_count.ToString() + "v" + major.ToString() + "." + minor.ToString();
        }
    }

    /// <summary>
    /// PMDDeviceGetVersion fills these fields through ref arguments.
    /// </summary>
    public class DeviceVersion
    {
        public uint minor;
        public uint major;

        /// <summary>
        /// For example, major 1 and minor 12 give "1.12".
        /// </summary>
        public override string ToString()
        {
            return major.ToString() + "." + minor.ToString();
        }
    }
}
