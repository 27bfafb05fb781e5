/*
 * Ranks axis debug output levels; None (-1) sits below Off.
 */
namespace Warp3Core {
    public enum AxisDebugOutputFlags {
        None = -1,
        Off = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        Verbose = 4,
        All = 5,
    }
}
