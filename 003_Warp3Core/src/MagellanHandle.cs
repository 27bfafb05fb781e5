using System;
#pragma warning disable 414



namespace Warp3Core
{
	/// <summary>
	/// MagellanHandle is the C# equivalent of MAGELLAN_HANDLE
	/// </summary>
	public abstract class MagellanHandle
	{
		// Handle and state variables //
		// MAGELLAN_HANDLE is actually an IntPtr
		private MagellanTraceMsgDelegate _traceMsgDelegate;
		/// <summary>
		/// Native handle from the library's Alloc call; stays IntPtr.Zero only if allocation
		/// returned nothing, and FreeHandle resets it to zero.
		/// </summary>
		private IntPtr handle = IntPtr.Zero;

		/// <summary>
		/// Called from the base constructor, before any derived constructor body runs, so overrides
		/// must not rely on derived fields being set.
		/// </summary>
		protected abstract void AllocHandle();
		protected abstract void FreeHandle();
		protected abstract Magellan.MagellanErrorCode OpenHandle(MagellanHandle parentHandle);
		protected abstract void CloseHandle();

		protected void TraceMsg(MagellanTraceMsgLevel magellanTraceMsgLevel, string format, params object[] args)
		{
			// Tracing is optional; a null delegate silently drops all messages.
			if (this._traceMsgDelegate != null)
				this._traceMsgDelegate(magellanTraceMsgLevel, format, args);
		}

		// Public fields gathered in one place, e.g. state
		public string Name { get; private set; }

		protected IntPtr Handle
		{
			get { return this.handle; }
			set { this.handle = value; }
	}
		public Magellan.MagellanErrorCode LastOpenError { get; protected set; }
		public MagellanHandle Parent { get; protected set; }
		public int LockCount { get; protected set; }
		public bool IsOpen { get; protected set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Name"></param>
		protected MagellanHandle(string name, MagellanTraceMsgDelegate traceMsgDelegate)
		{
			// Don't reap the managed helper library if we are still using it:
			StaticLibraryDisposal.Instance.AddUser(this);

			// Set Msg delegate
			this._traceMsgDelegate = traceMsgDelegate;

			// Set state
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "MagellanHandle core library reference: " + StaticLibraryDisposal.Instance.LockCount);
			// Parent null marks a top-level handle; LastOpenError starts as a class error so an
			// unopened handle never reports success.
			this.Name = name;
			this.Parent = null;		// Defines top-most
			this.LastOpenError = Magellan.MagellanErrorCode.MagellanClassErr;
			this.LockCount = 0;
			this.IsOpen = false;
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "MagellanHandle ctor: " + this.Name);

			// Alloc handle
			this.AllocHandle();
		}

		/// <summary>
		/// Destructor: free core resources
		/// </summary>
		~MagellanHandle()
		{
			// Runs on the finalizer thread, so the trace delegate and native calls here can run in
			// any order relative to other finalized handles.
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "MagellanHandle dtor: " + this.Name + ", " + (this.Handle != IntPtr.Zero));
			// Close before FreeHandle: the native handle must still be valid when it is closed,
			// and Close also releases the parent's lock.
			this.Close();
			this.FreeHandle();

			// OK to release helper dll now:
			StaticLibraryDisposal.Instance.RemoveUser(this);
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "MagellanHandle core library dereference: " + StaticLibraryDisposal.Instance.LockCount);

			// A nonzero count means children were still open against this handle when it was
			// finalized.
			if (this.LockCount > 0)
				this.TraceMsg(MagellanTraceMsgLevel.Warning
					, "Finalizing core handle for '" + this.Name + "' with LockCount = " + this.LockCount);
		}

		/// <summary>
		/// Open handle to device: no exception if already open
		/// </summary>
		/// <returns>success as bool</returns>
		public bool Open(MagellanHandle parentHandle = null)
		{
			// Check state
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "MagellanHandle Open: " + this.Name + ", " + this.IsOpen);
			// Opening twice is a no-op and does not count the parent lock a second time.
			if (!this.IsOpen)
			{
				// Do open and update parent
				this.LastOpenError = this.OpenHandle(parentHandle);
				// Zero is the library's success code; any other value leaves IsOpen false and the
				// parent untouched.
				if ((ushort)this.LastOpenError == 0)
				{
					// OpenHandle sets Parent, so the parent's LockCount counts open children only
					// after a successful open.
					if (this.Parent != null)
						++this.Parent.LockCount;
					this.IsOpen = true;
				}
				else
					this.TraceMsg(MagellanTraceMsgLevel.Warning, "Open Handle failed for '" + this.Name + "': " + this.LastOpenError);
			}

			// No exception? return "success"
			return this.IsOpen;
		}

		/// <summary>
		/// Close handle to device: no exception if already closed
		/// </summary>
		public void Close()
		{
			this.TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "MagellanHandle Close: " + this.Name + ", " + this.IsOpen);
			// Closing an already closed handle does nothing, so Close is safe to call from both
			// user code and the finalizer.
			if (this.IsOpen)
			{
				this.CloseHandle();

					// Update parent
				if (this.Parent != null)
				{
					// Guards against an unbalanced close driving the parent count negative; the
					// warning reports this handle's name, not the parent's.
					if (this.Parent.LockCount > 0)
						--this.Parent.LockCount;
					else
						this.TraceMsg(MagellanTraceMsgLevel.Warning
							, "Trying to decrement LockCount of MagellanHandle '"
							+ this.Name + "' below 0!");

					// Clearing Parent keeps a later Close from decrementing the same parent again.
					this.Parent = null;	// Defines top-most
				}

				this.IsOpen = false;
			}
		}

		/// <summary>
		/// Getter for underlying handle
		/// </summary>
		/// <returns></returns>
		public IntPtr GetHandle()
		{
			// Check if open first
			if (!this.IsOpen)
			{
				// Callers such as child OpenHandle overrides rely on this throw when the parent
				// was never opened or failed to open.
				string errText = "MagellanAxisHandle '" + this.Name + "' is not open!";
				this.TraceMsg(MagellanTraceMsgLevel.Error, errText);
				throw new Exception(errText);
			}

			return this.Handle;
		}
	}
}
