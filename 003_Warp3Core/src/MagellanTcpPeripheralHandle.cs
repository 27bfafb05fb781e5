using System;
using System.Net;

namespace Warp3Core
{
	/// <summary>
	/// Represents a properly "connected" TCP/IP peripheral
	/// </summary>
	public class MagellanTcpPeripheralHandle : PeripheralHandle
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MagellanTcpPeripheralHandle(MagellanTraceMsgDelegate traceMsgDelegate = null)
			: base("TCP", traceMsgDelegate)
		{
		}

		/// <summary>
		/// IP address to open
		/// </summary>
		public IPAddress IpAddress { get; set; }

		/// <summary>
		/// Open the handle
		/// </summary>
		/// <returns>MagellanErrorCode enum</returns>
		protected override Magellan.MagellanErrorCode OpenHandle(MagellanHandle parentHandle = null)
		{
			// TCP handle has no parent
			this.Parent = null;

			// Extract IP address parts
			byte[] ipBytes = this.IpAddress.GetAddressBytes();
			// Assumes an IPv4 address: an IPv6 address yields 16 bytes and only the first four
			// would be used, and a null IpAddress throws here.
			uint ipAddr = Magellan.CreateIPAddress(ipBytes[0], ipBytes[1], ipBytes[2], ipBytes[3]);

			// Copy into private variable and do actual call
			uint tcpPort = Magellan.DEFAULT_ETHERNET_PORT;
			// The final argument, 20, is passed to the open call as is; the TCP port is always the
			// library default.
			Magellan.MagellanErrorCode lastOpenError =
				(Magellan.MagellanErrorCode)Magellan.PMDPeriphOpenTCP(this.Handle, IntPtr.Zero, ipAddr, tcpPort, 20);

			// A peripheral opened this way is the root of the handle tree.
			return lastOpenError;
		}
	}
}
