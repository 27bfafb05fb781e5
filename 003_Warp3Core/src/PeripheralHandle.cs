using System;



namespace Warp3Core
{
	/// <summary>
	/// Represents connections to the motion controller: communication (TCP/IP or RS-232) or indexer I/O
	/// </summary>
	public abstract class PeripheralHandle : MagellanHandle
	{
		// Debug this routine on its own if necessary, but default to quiet
		private const bool TRACE_ON = false;

		// Define like this to inherit exception message passing
		public PeripheralHandle(string name, MagellanTraceMsgDelegate traceMsgDelegate) : base(name, traceMsgDelegate)
		{
			// Runs after AllocHandle, which the base constructor already called.
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "PeripheralHandle ctor: " + this.Name);
		}

		protected override void AllocHandle()
		{
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "PeripheralHandle AllocHandle: " + this.Name);
			// All peripheral kinds share one native allocation; the derived OpenHandle chooses
			// TCP, serial or indexer I/O.
			this.Handle = Magellan.PMDPeriphAlloc();
		}

		protected override void FreeHandle()
		{
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose
				, "PeripheralHandle FreeHandle: " + this.Name + ", " + (this.Handle != IntPtr.Zero));
			// The zero check prevents a double free, since the handle is reset to zero afterwards.
			if (this.Handle != IntPtr.Zero)
				Magellan.PMDPeriphFree(this.Handle);
			this.Handle = IntPtr.Zero;
		}

		protected override void CloseHandle()
		{
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "PeripheralHandle CloseHandle: " + this.Name);
			// Closes the connection only; the allocation lives until FreeHandle.
			Magellan.PMDPeriphClose(this.Handle);
		}
	}
}
