/*
 * Declares serial-line setting enums and a callback interface whose six members each pass an axis
 * address with a short status or a string message and return an int.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

/// <summary>
/// Stop-bit and parity values are ordinals from 0, e.g. sbsOneOneHalf is 1.
/// </summary>
public enum tagStopBits { sbsOne = 0, sbsOneOneHalf = 1, sbsTwo = 2 };
public enum tagParity { ptyNone = 0, ptyEven = 1, ptyOdd = 2 };
/// <summary>
/// Baud values equal their bit rate, e.g. bps115200 is 115200, and data-bit values equal the bit
/// count.
/// </summary>
public enum tagBaud { bps2400 = 2400, bps4800 = 4800, bps9600 = 9600, bps19200 = 19200, bps38400 = 38400, bps57600 = 57600, bps115200 = 115200, bps230400 = 230400, bps460800 = 460800, bps921600 = 921600, };
public enum tagDataBits { dbsFive = 5, dbsSix = 6, dbsSeven = 7, dbsEight = 8 };
/// <summary>
/// InterfaceIsIDispatch gives no vtable binding, so clients reach these members only through
/// DispIds 1 to 6.
/// </summary>
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
[Guid("3EBBBE34-B78E-4265-98CD-635134EB47BA")]
public interface _IAxisCtrlEvents
{
    [DispId(1), Description("method OnEventStatus")]
    int OnEventStatus(int lngAddress, short intStatus);
    [DispId(2), Description("method OnSignalStatus")]
    int OnSignalStatus(int lngAddress, short intStatus);
    [DispId(3), Description("method OnActivityStatus")]
    int OnActivityStatus(int lngAddress, short intStatus);
    [DispId(4), Description("method OnStatusMsg")]
    int OnStatusMsg(int lngAddress, string strMsg);

    [DispId(5), Description("method OnSendComm")]
    int OnSendComm(int lngAddress, string strMsg);
    [DispId(6), Description("method OnReceiveComm")]
    int OnReceiveComm(int lngAddress, string strMsg);

}
