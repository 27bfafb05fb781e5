using System.Reflection;
using MethodManager.Common;
using Warp3COM;
using Xunit;

namespace Warp3.Tests
{
    public class AxisCtrlIOTests
    {
        private const int MappedIOAddress = 15;

        private static ComponentInfo[] Components(AxisCtrl axisCtrl)
        {
            return (ComponentInfo[])typeof(AxisCtrl).GetField("_dllComponentInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(axisCtrl);
        }

        [Fact]
        public void SetOutput_AtTheMappedAddress_ReachesTheControllerOutput_AndInputsReadTheirState()
        {
            var axisCtrl = new AxisCtrl();
            Assert.True(axisCtrl.OpenPort(1, 115200));
            Warp3Core.Warp3 axis0 = Components(axisCtrl)[0].Warp3Component;
            MMIOState state;

            Assert.True(axisCtrl.SetOutput(MappedIOAddress, 2, true));
            Assert.Equal(MMIOResult.OK, axis0.GetOutputState(2, out state));
            Assert.Equal(MMIOState.Volatile_ioOn, state);

            axisCtrl.SetOutput(MappedIOAddress, 2, false);
            axis0.GetOutputState(2, out state);
            Assert.Equal(MMIOState.Volatile_ioOff, state);

            bool input = true;
            Assert.True(axisCtrl.GetInput(MappedIOAddress, 1, ref input));
            Assert.False(input);
            Assert.Equal(MMIOResult.OK, axis0.GetInputState(1, out state));
            Assert.Equal(MMIOState.Volatile_ioOff, state);

            Assert.Equal(new[] { "0", "1", "2", "3", "4", "0", "1", "2", "3", "4" }, axisCtrl.GetVirtualIOMap());

            // The shipped configuration maps five lines; IOExceptions is false, so a line past them fails quietly.
            Assert.False(axisCtrl.SetOutput(MappedIOAddress, 40, true));
            Assert.False(axisCtrl.GetInput(MappedIOAddress, 40, ref input));
            Assert.Equal(MMIOResult.NotSupported, axis0.SetOutputState(5, MMIOState.Volatile_ioOn));
            axisCtrl.ClosePort();
        }
    }
}
