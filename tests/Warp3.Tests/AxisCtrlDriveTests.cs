/*
 * Tests of AxisCtrl that use the shipped configuration to cover per-thread axis selection,
 * stopping, drive enable and fault recovery, status queries and refusal of an unconfigured
 * address. Each test opens the port through Open and closes it at its end. Several tests reach the
 * Warp3 component behind axis 0 through AxisCtrlMotionTests.Axis0 to check its stop flag directly.
 */
using System.Runtime.InteropServices;
using System.Threading;
using Warp3COM;
using Xunit;

namespace Warp3.Tests
{
    public class AxisCtrlDriveTests
    {
        /// <summary>
        /// Opens port 1 at 115200 baud and fails the calling test at once if it does not open, so
        /// no later assert runs against a closed port.
        /// </summary>
        private static AxisCtrl Open()
        {
            var axisCtrl = new AxisCtrl();
            Assert.True(axisCtrl.OpenPort(1, 115200));
            return axisCtrl;
        }

        [Fact]
        public void Address_IsPerThread_AndTheAxesReportTheirParametersLoaded()
        {
            var axisCtrl = Open();
            axisCtrl.Address = 1;
            short otherThread = -1;
            // Reads Address on a new thread. The test expects 0 there while this thread still sees
            // 1, so the selected axis is kept per thread.
            var thread = new Thread(() => otherThread = axisCtrl.Address);
            thread.Start();
            thread.Join();

            Assert.Equal(1, axisCtrl.Address);
            Assert.Equal(0, otherThread);
            Assert.True(axisCtrl[0]);
            Assert.True(axisCtrl.GetParametersLoaded(1));
            // Reloading axis 1 from Axis1.XML must leave its parameters reported as loaded.
            Assert.True(axisCtrl.InitAxisFromFile(1, "Axis1.XML", false));
            Assert.True(axisCtrl.GetParametersLoaded(1));
            axisCtrl.ClosePort();
        }

        [Fact]
        public void StopAxis_StopsAMoveConstant_AndTheEmergencyStopSetsAndClearsEveryStopFlag()
        {
            var axisCtrl = Open();
            var axis0 = AxisCtrlMotionTests.Axis0(axisCtrl);

            axisCtrl.MoveConstant(0, 100000.0, 500.0, 500.0, 0.0);
            Thread.Sleep(100);
            Assert.False(axisCtrl.IsNodeIdle(0));
            // StopAxis must leave the axis idle when it returns. A second reading 100 ms later
            // must match the first, so the axis has really stopped.
            Assert.True(axisCtrl.StopAxis(0));
            Assert.True(axisCtrl.IsNodeIdle(0));
            int stoppedAt = axisCtrl.GetPos(0);
            Thread.Sleep(100);
            Assert.Equal(stoppedAt, axisCtrl.GetPos(0));

            axisCtrl.MoveConstant(0, 100000.0, 500.0, 500.0, 0.0);
            Thread.Sleep(100);
            // Setting the emergency stop raises the stop flag on axis 0. Over the next 300 ms the
            // position may drift by at most 300 counts either way.
            axisCtrl.SetEmgStop();
            Assert.True(axis0.StopMotionFlag);
            int emergencyAt = axisCtrl.GetPos(0);
            Thread.Sleep(300);
            Assert.InRange(axisCtrl.GetPos(0) - emergencyAt, -300, 300);
            axisCtrl.ClearEmgStop();
            Assert.False(axis0.StopMotionFlag);
            // StopAll raises the same flag, so ClearEmgStop is called again to leave it clear
            // before the port closes.
            axisCtrl.StopAll();
            Assert.True(axis0.StopMotionFlag);
            axisCtrl.ClearEmgStop();
            axisCtrl.ClosePort();
        }

        [Fact]
        public void DriveEnable_DisableDrive_EnableDrive_ClearFaults_AndResetDrive()
        {
            var axisCtrl = Open();
            axisCtrl.Address = 0;

            axisCtrl.SetAxisEnable(0, false);
            Assert.False(axisCtrl.GetAxisEnable(0));
            axisCtrl.SetAxisEnable(0, true);
            Assert.True(axisCtrl.GetAxisEnable(0));

            Assert.True(axisCtrl.DisableDrive(0));
            Assert.False(axisCtrl.CheckDriveReady(0));
            Assert.True(axisCtrl.EnableDrive(true));
            Assert.True(axisCtrl.CheckDriveReady(0));
            // Disabling drive 1 must not change the ready state of drive 0.
            Assert.True(axisCtrl.DisableDrive(1));
            Assert.False(axisCtrl.CheckDriveReady(1));
            Assert.True(axisCtrl.CheckDriveReady(0));

            // ClearFaults and ResetDrive are each called on a disabled axis, and each must bring
            // the drive back to ready.
            axisCtrl.SetAxisEnable(0, false);
            Assert.True(axisCtrl.ClearFaults(0));
            Assert.True(axisCtrl.CheckDriveReady(0));
            axisCtrl.SetAxisEnable(0, false);
            Assert.True(axisCtrl.ResetDrive(0));
            Assert.True(axisCtrl.CheckDriveReady(0));
            axisCtrl.ClosePort();
        }

        [Fact]
        public void StatusQueries_ReportTheControllerState_AndLimitsReadBack()
        {
            var axisCtrl = Open();
            axisCtrl.Address = 0;

            Assert.Equal(0, axisCtrl.GetPositionError());
            // Of the two bits in mask 0x480, only 0x80 may be set in the activity status; bit 0x10
            // of the event status must be clear.
            Assert.Equal(0x80, axisCtrl.GetActivityStatus() & 0x480);
            Assert.Equal(0, axisCtrl.GetEventStatus() & 0x10);
            Assert.Equal(0, axisCtrl.ReadIO());

            axisCtrl.SetMotorLimit(12345);
            Assert.Equal(12345, axisCtrl.GetMotorLimit());
            axisCtrl.SetPositionErrorLimit(777);
            Assert.Equal(777u, axisCtrl.GetPositionErrorLimit());
            // Both values are rounded to two decimal places, so any current limit that rounds to
            // 8.00 passes.
            Assert.Equal(8.0, axisCtrl.GetCurrentLimit(), 2);
            axisCtrl.ClosePort();
        }

        [Fact]
        public void Moves_OnAnAddressWithNoAxis_AreRefused()
        {
            var axisCtrl = Open();

            // Address 7 has no configured axis, so calls on it throw COMException instead of
            // returning false.
            Assert.Throws<COMException>(() => axisCtrl.MoveAbsolute(7, 1000, 100000.0, 500.0, 500.0, 0.0));
            Assert.Throws<COMException>(() => axisCtrl.StopAxis(7));
            axisCtrl.ClosePort();
        }
    }
}
