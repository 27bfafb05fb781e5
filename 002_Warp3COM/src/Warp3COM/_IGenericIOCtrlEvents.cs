/*
 * Declares I/O error codes and a generic I/O control contract covering address setup,
 * initialization and last-error queries, then bit, port and analog reads and writes keyed by
 * 16-bit indices.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Warp3COM
{
    public enum GenericIOCtrlError
    {
        /// <summary>
        /// OK is pinned to 0 and the rest count on from it, so FailedConnect is 1, FailedWrite 2
        /// and FailedRead 3.
        /// </summary>
        OK = 0,
        FailedConnect,
        FailedWrite,
        FailedRead
    }

    /// <summary>
    /// ComVisible(false) hides this interface from COM export; the five members before
    /// GetDescription carry no DispId.
    /// </summary>
    [ComVisible(false)]
    public interface IGenericIOCtrl
    {
        void SetAddress(object address);
        bool IsAddressSet();
        bool Initialize();
        GenericIOCtrlError GetLastIOCtrlError();
        string GetLastErrorMessage();

        [DispId(1), Description("method GetDescription")]
        string GetDescription();

        [DispId(2), Description("method Reset")]
        bool Reset();

        /// <summary>
        /// The bit comes back through out bitState, separate from the bool return, whereas
        /// GetIOPortBit returns the bit directly.
        /// </summary>
        [DispId(3), Description("method GetIOBit")]
        bool GetIOBit(UInt16 bitIndex, out bool bitState);

        [DispId(4), Description("method SetIOBit")]
        bool SetIOBit(UInt16 bitIndex, bool bitState);

        [DispId(5), Description("method GetIOPortBit")]
        bool GetIOPortBit(UInt16 portIndex, byte bitIndex);

        [DispId(6), Description("method SetIOPortBit")]
        void SetIOPortBit(UInt16 portIndex, byte bitIndex, bool bitState);

        [DispId(7), Description("method GetIOPort")]
        byte GetIOPort(UInt16 portAddress);

        [DispId(8), Description("method SetIOPort")]
        void SetIOPort(UInt16 portAddress, byte portState);

        [DispId(9), Description("method GetIOAnalog")]
        UInt16 GetIOAnalog(UInt16 analogBit);

        [DispId(10), Description("method SetIOAnalog")]
        void SetIOAnalog(UInt16 portAddress, UInt16 dacValue);
    };
}
