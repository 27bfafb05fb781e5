/*
 * Motion tests through AxisCtrl with the shipped two-axis configuration. They cover absolute and
 * relative moves with each profile, homing, moves to the limits, and every home method of the
 * Warp3 component. Axis0 gets the first component from a private array by reflection, and the
 * other test classes use it too. WaitIdle polls until an address goes idle.
 */
using System.Reflection;
using System.Threading;
using MethodManager.Motion.Axis;
using Warp3COM;
using Xunit;

namespace Warp3.Tests
{
    public class AxisCtrlMotionTests
    {
        // Controller units (counts per cycle times 65536), as a COM client passes them.
        private const double Velocity = 400000.0;
        private const double Accel = 500.0;

        /// <summary>
        /// Depends on the private field name _dllComponentInfo and on axis 0 being the first entry.
        /// If the field is renamed, GetField returns null and every caller throws.
        /// </summary>
        internal static Warp3Core.Warp3 Axis0(AxisCtrl axisCtrl)
        {
            var components = (ComponentInfo[])typeof(AxisCtrl).GetField("_dllComponentInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(axisCtrl);
            return components[0].Warp3Component;
        }

        private static void WaitIdle(AxisCtrl axisCtrl, int address = 0)
        {
            // Polls at most 200 times at 20 ms, about 4 seconds, then asserts idle, so a move that
            // never ends fails the test instead of hanging it.
            for (int i = 0; i < 200 && !axisCtrl.IsNodeIdle(address); i++)
            {
                Thread.Sleep(20);
            }
            Assert.True(axisCtrl.IsNodeIdle(address));
        }

        [Fact]
        public void MoveAbsolute_IsBusyWhileMoving_ThenReportsTheNewPosition()
        {
            var axisCtrl = new AxisCtrl();
            Assert.True(axisCtrl.OpenPort(1, 115200));

            axisCtrl.MoveAbsolute(0, 3000, Velocity, Accel, Accel, 0.0);
            // Checked straight after the call, which shows that MoveAbsolute returns while the
            // axis is still moving.
            Assert.False(axisCtrl.IsNodeIdle(0));
            WaitIdle(axisCtrl);
            Assert.Equal(3000, axisCtrl.GetPos(0));

            axisCtrl.MoveAbsoluteEx(0, -2000, (ushort)MMAxisMoveProfile.SCurve, Velocity, Accel, Accel, 0.0);
            WaitIdle(axisCtrl);
            Assert.Equal(-2000, axisCtrl.GetPos(0));

            // Position trace: from -2000, +1500 gives -500, then -500 gives -1000. The three
            // position reads after Address is set to 0 confirm -1000.
            axisCtrl.MoveRelative(0, 1500, Velocity, Accel, Accel, 0.0);
            WaitIdle(axisCtrl);
            axisCtrl.MoveRelativeEx(0, -500, (ushort)MMAxisMoveProfile.Trapezoidal, Velocity, Accel, Accel, 0.0);
            WaitIdle(axisCtrl);
            // Axis 1 moves from its own position, whatever the thread's current axis.
            int axis1At = axisCtrl.GetPos(1);
            axisCtrl.MoveRelative(1, 1500, Velocity, Accel, Accel, 0.0);
            WaitIdle(axisCtrl, 1);
            Assert.Equal(axis1At + 1500, axisCtrl.GetPos(1));
            axisCtrl.Address = 0;
            Assert.Equal(-1000, axisCtrl.GetPos(0));
            Assert.Equal(-1000, axisCtrl.GetActualPosition());
            Assert.Equal(-1000, axisCtrl.GetPosition());

            // Velocity contouring runs at the velocity, past the position, until the travel ends.
            axisCtrl.MoveAbsoluteEx(0, 0, (ushort)MMAxisMoveProfile.VelocityContouring, Velocity * 4, Accel, Accel, 0.0);
            WaitIdle(axisCtrl);
            Assert.True(axisCtrl.GetPos(0) > 20000);
            axisCtrl.ClosePort();
        }

        [Fact]
        public void HomeAxis_EndsAtZero_TheNegativeLimitLiesAtTheHomePoint_AndThePositiveOneATravelAway()
        {
            var axisCtrl = new AxisCtrl();
            Assert.True(axisCtrl.OpenPort(1, 115200));
            axisCtrl.MoveAbsolute(0, 4000, Velocity, Accel, Accel, 0.0);
            WaitIdle(axisCtrl);

            // Homing from 4000 must bring the reported position back to exactly 0.
            Assert.True(axisCtrl.HomeAxis(0));
            Assert.Equal(0, axisCtrl.GetPos(0));

            Assert.True(axisCtrl.MoveToNegLimit(0, Velocity, Accel, Accel));
            bool onLimit;
            // At each limit the limit input must read inactive. The position must be within 20
            // counts of 0 at the negative limit and within 100 of 40000 at the positive one.
            Axis0(axisCtrl).GetNegativeLimit(out onLimit);
            Assert.False(onLimit);
            Assert.InRange(axisCtrl.GetPos(0), -20, 20);

            Assert.True(axisCtrl.MoveToPosLimit(0, Velocity, Accel, Accel));
            Axis0(axisCtrl).GetPositiveLimit(out onLimit);
            Assert.False(onLimit);
            Assert.InRange(axisCtrl.GetPos(0), 39900, 40100);
            axisCtrl.ClosePort();
        }

        [Fact]
        public void Home_ReachesOKForEveryHomeMethod_AndRefusesAZeroHomeVelocity()
        {
            var axisCtrl = new AxisCtrl();
            Assert.True(axisCtrl.OpenPort(1, 115200));
            var axis = Axis0(axisCtrl);
            // The home method, and later the home velocity, are changed on the axis settings and
            // then restored, so the rest of the test runs with the saved values.
            var saved = axis.ConfigurationSettings.HomeMethod;

            foreach (MMAxisHomeTo method in new[] { MMAxisHomeTo.Stop, MMAxisHomeTo.Limit, MMAxisHomeTo.Index, MMAxisHomeTo.LimitThenIndex, MMAxisHomeTo.StopThenIndex })
            {
                axis.ConfigurationSettings.HomeMethod = method;
                var result = axis.Home();
                // The message names the method and the result, so a failure shows which home
                // method did not reach OKReady.
                Assert.True(result == MMAxisMotionResult.OKReady, method + ": " + result);
            }
            axis.ConfigurationSettings.HomeMethod = saved;

            double velocity = axis.ConfigurationSettings.HomeVelocity;
            // A home velocity of 0 must be refused with BadParameter.
            axis.ConfigurationSettings.HomeVelocity = 0;
            Assert.Equal(MMAxisMotionResult.BadParameter, axis.Home());
            axis.ConfigurationSettings.HomeVelocity = velocity;
            axisCtrl.ClosePort();
        }
    }
}
