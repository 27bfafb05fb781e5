/*
 * Tests loading the native controller library and connecting a Warp3 component over TCP and RS232.
 * Connect builds an enabled component that skips its axis file and sets InitializeOnConnect to
 * false, then opens it and shows LastErrorMessage if the open fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MethodManager.Common;
using MethodManager.Motion.Component;
using Warp3COM;
using Warp3Core;
using Xunit;

namespace Warp3.Tests
{
    public class ControllerConnectionTests
    {
        internal static Warp3Core.Warp3 Connect(MMComponentConnectionType type, string connection)
        {
            // IGNORE_INIFILE_LOAD as IniFile means no axis parameter file is needed for the
            // connection to be tested.
            var settings = new Dictionary<string, string> { { "Enabled", "true" }, { "InitializeOnConnect", "false" }, { "IniFile", Warp3Core.Warp3.IGNORE_INIFILE_LOAD } };
            var axis = new Warp3Core.Warp3();
            axis.SetComponentConfiguration(new MMComponentConfiguration("Axis" + connection, "Warp3Core.Warp3", type, connection, settings));
            Assert.True(axis.OpenComponentConnection(new List<IMMComponentConnection>()), axis.LastErrorMessage);
            return axis;
        }

        [Fact]
        public void CreatingAxisCtrl_UnpacksAndLoadsTheControllerLibrary()
        {
            var axisCtrl = new AxisCtrl();

            // Creating an AxisCtrl is enough for StaticLibraryDisposal.Instance to hold a non-zero
            // library handle and a folder that contains Warp3.umbin.dll.
            Assert.Equal("Warp3COM V1.0.0.1", axisCtrl.GetVersion());
            Assert.NotEqual(IntPtr.Zero, StaticLibraryDisposal.Instance.LibraryHandle);
            Assert.True(File.Exists(Path.Combine(StaticLibraryDisposal.Instance.LibraryPath, "Warp3.umbin.dll")));
        }

        [Theory]
        [InlineData(MMComponentConnectionType.TCP, "127.0.0.1")]
        [InlineData(MMComponentConnectionType.RS232, "3")]
        public void Warp3_ConnectsAndReadsTheControllerVersion(MMComponentConnectionType type, string connection)
        {
            var axis = Connect(type, connection);

            string version;
            // Each connection type must return OK with a non-empty hardware version, and closing
            // must leave IsComponentConnected false.
            Assert.Equal(MethodManager.Motion.Axis.MMAxisQueryResult.OK, axis.GetHardwareVersion(out version));
            Assert.NotEmpty(version);
            Assert.True(axis.CloseComponentConnection());
            Assert.False(axis.IsComponentConnected);
        }

        [Fact]
        public void Warp3_FailsCleanlyForAnAddressThatDoesNotAnswerAPing()
        {
            var settings = new Dictionary<string, string> { { "Enabled", "true" }, { "IniFile", Warp3Core.Warp3.IGNORE_INIFILE_LOAD } };
            var axis = new Warp3Core.Warp3();
            // The loopback broadcast address: nothing answers its ping and nothing leaves the machine.
            axis.SetComponentConfiguration(new MMComponentConfiguration("Silent", "Warp3Core.Warp3", MMComponentConnectionType.TCP, "127.255.255.255", settings));

            // An address that nothing answers must make OpenComponentConnection return false
            // rather than throw, and the component must not count as connected.
            Assert.False(axis.OpenComponentConnection(new List<IMMComponentConnection>()));
            Assert.False(axis.IsComponentConnected);
        }
    }
}
