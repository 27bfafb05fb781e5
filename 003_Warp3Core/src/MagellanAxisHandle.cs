using System;

namespace Warp3Core
{
	/// <summary>
	/// Wrapper for motion axis: Open names param and uses Axis0 in functions where Axis number is required
	/// </summary>
	public class MagellanAxisHandle : MagellanHandle
	{
		/// <summary>
		/// Zero-indexed axis number referred to as Axis0
		/// </summary>
		public UInt16 AxisNumber { get; set; }

		/// <summary>
		/// AxisNumber is not a constructor argument; set it before Open, since it defaults to 0.
		/// </summary>
		public MagellanAxisHandle(string name, MagellanTraceMsgDelegate traceMsgDelegate = null)
			: base(name, traceMsgDelegate)
		{
		}

		/// <summary>
		/// Allocated once in the base constructor and freed only in the finalizer.
		/// </summary>
		protected override void AllocHandle()
		{
			this.Handle = Magellan.PMDAxisAlloc();
		}

		protected override void FreeHandle()
		{
			// Zero check and reset prevent a double free.
			if (this.Handle != IntPtr.Zero)
				Magellan.PMDAxisFree(this.Handle);
			this.Handle = IntPtr.Zero;
		}

		/// <summary>
		/// Parent is expected to be the device handle; Open on it then increases the device's
		/// LockCount.
		/// </summary>
		protected override Magellan.MagellanErrorCode OpenHandle(MagellanHandle parentHandle)
		{
			this.Parent = parentHandle;

			// MAGELLAN_HANDLE param here is Device, not IOPeripheral
			return (Magellan.MagellanErrorCode)Magellan.PMDAxisOpen(this.Handle, this.Parent.GetHandle(), this.AxisNumber);
		}

		protected override void CloseHandle()
		{
			// Closing keeps the allocation so the same handle can be opened again.
			Magellan.PMDAxisClose(this.Handle);
		}
	}
}
