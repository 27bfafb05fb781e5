using System;
using System.IO.Ports;

namespace Warp3Core
{
	/// <summary>
	/// Represents a properly "connected" RS-232 peripheral
	/// </summary>
	public class MagellanRS232PeripheralHandle : PeripheralHandle
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MagellanRS232PeripheralHandle(MagellanTraceMsgDelegate traceMsgDelegate = null)
			: base("RS232", traceMsgDelegate)
		{
		}

		/// <summary>
		/// COM port to open: 1-indexed, decremented automatically before DLL call
		/// </summary>
		public ushort CommPort { get; set; }

		/// <summary>
		/// Open the handle
		/// </summary>
		/// <returns>MagellanErrorCode enum</returns>
		protected override Magellan.MagellanErrorCode OpenHandle(MagellanHandle parentHandle = null)
		{
			// Serial links are top-level, so any parent passed in is ignored.
			this.Parent = null;
			// CommPort is 1-based and the library expects 0-based, e.g. COM3 is passed as 2;
			// CommPort 0 wraps to uint.MaxValue.
			return (Magellan.MagellanErrorCode)Magellan.PMDPeriphOpenCOM(this.Handle, IntPtr.Zero, this.CommPort - 1u,
				4u, 0u, 0u);
		}
	}
}
