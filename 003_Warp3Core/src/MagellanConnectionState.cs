/*
 * Result codes for a connection attempt: one Failed value per failed check, with OK set apart at
 * 50.
 */
namespace Warp3Core {
    public enum MagellanConnectionState {
        UnInitialized = 0,
        FailedPortTest = 1,
        FailedPeripheralOpen = 2,
        FailedDeviceOpen = 3,
        FailedDeviceVersion = 4,
        FailedAxisOpen = 5,
        FailedAxisVersion = 7,
        FailedIOTest = 8,
        FailedAxisHardFault = 11,
        FailedAxisInstError = 12,
        OK = 50,
    }
}
