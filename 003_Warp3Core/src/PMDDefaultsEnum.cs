/*
 * Unsigned keys for PMD default settings, mostly written in hex.
 */
namespace Warp3Core {
    public enum PMDDefaultsEnum : uint {
        CP_Serial = 0x101,
        CP_MotorType = 0x102,
        IPPort = 0x106,
        TCPKeepAliveIdleTime = 0x10b,
        /// <summary>
        /// 270 is 0x10E, so it falls between 0x10B and 0x10F.
        /// </summary>
        COM1 = 270,
        COM2 = 0x10f,
        RS485Duplex = 0x110,
        CAN = 0x111,
        AutoStartMode = 0x114,
        DebugSource = 0x117,
        ConsoleIntfType = 280,
        ConsoleIntfPort = 0x11a,
        IPAddress = 0x303,
        NetMask = 0x304,
        Gateway = 0x305,
        MACH = 0x307,
        MACL = 0x308,
        IPBitRate = 0x309,
        ConsoleIntfAddr = 0x319,
        /// <summary>
        /// ushort.MaxValue becomes 65535 (0xFFFF) in this uint enum.
        /// </summary>
        Factory = ushort.MaxValue,
    }
}
