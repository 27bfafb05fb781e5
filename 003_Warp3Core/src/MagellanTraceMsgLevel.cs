/*
 * Declares a trace callback that takes a level, a format string and its arguments, along with the
 * scale of levels.
 */
namespace Warp3Core {
    public delegate void MagellanTraceMsgDelegate(MagellanTraceMsgLevel magellanTraceMsgLevel, string format, params object[] args);

    public enum MagellanTraceMsgLevel {
        Off = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        Verbose = 4,
        AxisVerbose = 5,
    }
}
