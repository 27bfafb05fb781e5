using System;

namespace Warp3Core
{
	/// <summary>
	/// Represents a properly "connected" Indexer (MID) I/O peripheral
	/// </summary>
	public class MagellanIOPeripheralHandle : PeripheralHandle
	{
		/// <summary>
		/// Current indexer I/O type
		/// </summary>
		public Magellan.PMDIndexerIO IndexerIO { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="indexerIo"></param>
		public MagellanIOPeripheralHandle(Magellan.PMDIndexerIO indexerIO, string name, MagellanTraceMsgDelegate traceMsgDelegate = null)
			: base(name, traceMsgDelegate)
		{
			// Set after the base constructor has already allocated the handle, which does not
			// depend on the I/O type.
			this.IndexerIO = indexerIO;
		}

		/// <summary>
		/// Open the handle
		/// </summary>
		/// <returns>MagellanErrorCode enum</returns>
		/// <param name="parentHandle"></param>
		protected override Magellan.MagellanErrorCode OpenHandle(MagellanHandle parentHandle)
		{
			// Set Parent (again)
			this.Parent = parentHandle;

			// The parent must be an open handle, or GetHandle throws; the I/O type is passed as
			// its enum value.
			return (Magellan.MagellanErrorCode)Magellan.PMDPeriphOpenPIO(this.Handle, this.Parent.GetHandle(),
				(UInt16)this.IndexerIO, 0, 2);
		}
	}
}
