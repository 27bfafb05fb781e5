/*
 * States of a digital I/O line and results of an I/O call.
 */
namespace MethodManager.Common
{
    public enum MMIOState
    {
        Unknown = 0,
        Volatile_ioOn,
        Volatile_ioOff
    }

    public enum MMIOResult
    {
        OK = 0,
        ValueError,
        NotSupported
    }
}
