/*
 * Checks the mapped I/O path. Outputs set through AxisCtrl at address 15 must show on axis 0's
 * output state and come back on the matching input, while lines beyond the configured map must
 * fail.
 */
using MethodManager.Common;
using Warp3COM;
using Xunit;

namespace Warp3.Tests
{
    public class AxisCtrlIOTests
    {
        private const int MappedIOAddress = 15;

        [Fact]
        public void SetOutput_AtTheMappedAddress_ReachesTheControllerOutput_AndTheLoopedBackInputFollowsIt()
        {
            var axisCtrl = new AxisCtrl();
            Assert.True(axisCtrl.OpenPort(1, 115200));
            Warp3Core.Warp3 axis0 = AxisCtrlMotionTests.Axis0(axisCtrl);
            MMIOState state;
            bool input = false;

            Assert.True(axisCtrl.SetOutput(MappedIOAddress, 2, true));
            Assert.Equal(MMIOResult.OK, axis0.GetOutputState(2, out state));
            Assert.Equal(MMIOState.Volatile_ioOn, state);
            Assert.True(axisCtrl.GetInput(MappedIOAddress, 2, ref input));
            Assert.True(input);

            axisCtrl.SetOutput(MappedIOAddress, 2, false);
            axis0.GetOutputState(2, out state);
            Assert.Equal(MMIOState.Volatile_ioOff, state);
            Assert.True(axisCtrl.GetInput(MappedIOAddress, 2, ref input));
            Assert.False(input);
            Assert.Equal(MMIOResult.OK, axis0.GetInputState(2, out state));
            Assert.Equal(MMIOState.Volatile_ioOff, state);

            // Input 4 is read through the home signal.
            axisCtrl.SetOutput(MappedIOAddress, 4, true);
            axisCtrl.GetInput(MappedIOAddress, 4, ref input);
            Assert.True(input);
            axisCtrl.SetOutput(MappedIOAddress, 4, false);
            axisCtrl.GetInput(MappedIOAddress, 4, ref input);
            Assert.False(input);

            Assert.Equal(new[] { "0", "1", "2", "3", "4", "0", "1", "2", "3", "4" }, axisCtrl.GetVirtualIOMap());

            // The shipped configuration maps five lines; IOExceptions is false, so a line past them fails quietly.
            Assert.False(axisCtrl.SetOutput(MappedIOAddress, 40, true));
            Assert.False(axisCtrl.GetInput(MappedIOAddress, 40, ref input));
            Assert.Equal(MMIOResult.NotSupported, axis0.SetOutputState(5, MMIOState.Volatile_ioOn));
            axisCtrl.ClosePort();
        }
    }
}
