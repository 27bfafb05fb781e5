/*
 * Tests OpenPort and ClosePort. With the shipped configuration both axes come up enabled and calls
 * after ClosePort throw. With a ConfigDir that points to a missing folder, OpenPort returns false.
 */
using System.IO;
using System.Runtime.InteropServices;
using Warp3COM;
using Xunit;

namespace Warp3.Tests
{
    public class AxisCtrlPortTests
    {
        [Fact]
        public void OpenPort_WithTheShippedConfiguration_ConnectsAndEnablesBothAxes_ClosePortClosesThem()
        {
            var axisCtrl = new AxisCtrl();

            Assert.True(axisCtrl.OpenPort(1, 115200));
            Assert.True(axisCtrl.GetAxisEnable(0));
            Assert.True(axisCtrl.GetAxisEnable(1));
            Assert.True(axisCtrl[1]);

            Assert.True(axisCtrl.ClosePort());
            // Once the port is closed, axis calls throw COMException instead of returning false.
            Assert.Throws<COMException>(() => axisCtrl.GetAxisEnable(0));
            Assert.Throws<COMException>(() => axisCtrl.IsNodeIdle(0));
        }

        [Fact]
        public void OpenPort_WithAMissingConfigDir_ReturnsFalse()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Copies the shipped Warp3COM.XML into a temporary folder, replacing its empty
            // ConfigDir with a path that is never created. This works only if the shipped file has
            // exactly the text "<ConfigDir></ConfigDir>". ApplicationStartupPath then points
            // AxisCtrl at the copy.
            Directory.CreateDirectory(Path.Combine(folder, "config"));
            string shipped = File.ReadAllText(Path.Combine("config", "Warp3COM.XML"));
            File.WriteAllText(Path.Combine(folder, "config", "Warp3COM.XML"),
                shipped.Replace("<ConfigDir></ConfigDir>", "<ConfigDir>" + Path.Combine(folder, "missing") + "</ConfigDir>"));
            var axisCtrl = new AxisCtrl();
            axisCtrl.ApplicationStartupPath = folder;

            Assert.False(axisCtrl.OpenPort(1, 115200));
        }
    }
}
