/*
 * Ties a device-level native handle to MagellanHandle's open/close lifecycle: PMDDevice calls
 * allocate, free and close it, and opening needs an open parent, whose GetHandle throws otherwise.
 */
using System;

namespace Warp3Core
{
	/// <summary>
	/// Wrapper for base deviceHandle to manage open and close
	/// </summary>
	public class MagellanDeviceHandle : MagellanHandle
	{
		public MagellanDeviceHandle(string name, MagellanTraceMsgDelegate traceMsgDelegate = null)
			: base(name, traceMsgDelegate)
		{
		}

		protected override void AllocHandle()
		{
			this.Handle = Magellan.PMDDeviceAlloc();
		}

		protected override void FreeHandle()
		{
			// Zeroing after the free makes a second call a no-op.
			if (this.Handle != IntPtr.Zero)
				Magellan.PMDDeviceFree(this.Handle);
			this.Handle = IntPtr.Zero;
		}

		protected override Magellan.MagellanErrorCode OpenHandle(MagellanHandle parentHandle)
		{
			this.Parent = parentHandle;
			return (Magellan.MagellanErrorCode)Magellan.PMDRPDeviceOpen(this.Handle, this.Parent.GetHandle());
		}

		protected override void CloseHandle()
		{
			Magellan.PMDDeviceClose(this.Handle);
		}
	}
}
