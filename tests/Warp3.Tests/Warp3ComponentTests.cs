/*
 * Tests that load Warp3 the way a host does and drive it against the simulated controllers. Create
 * writes an axis configuration as XML and copies Warp3Core.dll into a fresh temp folder. It has
 * MMComponentConfiguration build the component from that folder, with a trace callback that fills
 * the traces list, and then opens its connection. Each test then calls IMMAxis members, or
 * Warp3-only members through a cast, and ends with Close, which asserts that the connection
 * closed. A component must be created and connected before any motion, query or IO call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using MethodManager.Common;
using MethodManager.Motion.Axis;
using MethodManager.Motion.Component;
using Warp3Core;
using Xunit;

namespace Warp3.Tests
{
    /// <summary>
    /// What a MethodManager host does: create Warp3 from the Warp3Core assembly in its component
    /// folder, connect it and drive it through IMMAxis.
    /// </summary>
    public class Warp3ComponentTests
    {
        /// <summary>
        /// Receives every trace message raised through the callback that Create passes in. xUnit
        /// builds a new instance of the class for each test, so the list starts empty in each test.
        /// </summary>
        private readonly List<MMTraceMsgEventArgs> traces = new List<MMTraceMsgEventArgs>();

        private static string ComponentFolder()
        {
            // A random name gives each call its own empty folder, so components created in earlier
            // calls or tests are not in it. File.Copy throws if Warp3Core.dll is not in the
            // working directory.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.Copy("Warp3Core.dll", Path.Combine(folder, "Warp3Core.DLL"));
            return folder;
        }

        private static MMComponentConfiguration Configuration(string type, string connectionType, string connection, string useIO)
        {
            var node = new System.Xml.XmlDocument();
            node.LoadXml("<Axis><Name>Host" + connection + "</Name><Type>" + type + "</Type><Assembly>Warp3Core</Assembly><Enabled>true</Enabled>" +
                "<ConnectionType>" + connectionType + "</ConnectionType><Connection>" + connection + "</Connection>" +
                "<IniFile>Axis0.XML</IniFile><UseIO>" + useIO + "</UseIO></Axis>");
            var configuration = new MMComponentConfiguration(node.DocumentElement);
            // The IniFile entry Axis0.XML is looked up in this folder, the "config" directory
            // under the working directory, made absolute.
            configuration.IniFileFolder = Path.GetFullPath("config");
            return configuration;
        }

        private IMMAxis Create(string connectionType = "TCP", string connection = "127.0.0.1", string useIO = "true")
        {
            IMMComponent component = MMComponentConfiguration.CreateComponentInstance(
                Configuration("Warp3Core.Warp3", connectionType, connection, useIO), ComponentFolder(), (sender, e) => traces.Add(e));
            // The connection is opened with an empty list of other components. A failed open fails
            // the test here, before any axis call.
            Assert.True(((Warp3Core.Warp3)component).OpenComponentConnection(new List<IMMComponentConnection>()));
            return (IMMAxis)component;
        }

        private static void Close(IMMAxis axis)
        {
            Assert.True(((Warp3Core.Warp3)axis).CloseComponentConnection());
        }

        [Fact]
        public void CreateComponentInstance_LoadsWarp3FromTheComponentFolder_ConnectsAndTraces()
        {
            IMMAxis axis = Create();
            var warp3 = (Warp3Core.Warp3)axis;

            Assert.Equal("Host127.0.0.1", axis.Name);
            Assert.Equal(TraceMsgLevel.TraceErrors, warp3.TraceMsgLevel);
            Assert.True(warp3.IsComponentConnected);
            double previous;
            // A motor limit fraction of 2.0 is expected to be refused with Error. That refusal
            // produces an error-level trace whose sender tag is the axis name, so it also proves
            // that the trace callback set up in Create is called.
            Assert.Equal(MMAxisQueryResult.Error, axis.SetMotorLimitFraction(2.0, false, out previous));
            Assert.Contains(traces, t => t.TraceMsgLevel == TraceMsgLevel.TraceErrors && t.SenderTag == axis.Name);

            Close(axis);
            Assert.False(warp3.IsComponentConnected);
        }

        [Fact]
        public void CreateComponentInstance_RefusesATypeTheAssemblyLacks()
        {
            // Assert.Throws matches the exact type, so the loader must throw a plain Exception and
            // not a subclass.
            var e = Assert.Throws<Exception>(() => MMComponentConfiguration.CreateComponentInstance(
                Configuration("Warp3Core.NoSuchAxis", "TCP", "127.0.0.1", "false"), ComponentFolder(), null));
            Assert.StartsWith("Unable to locate component 'Warp3Core.NoSuchAxis'", e.Message);
        }

        [Fact]
        public void Motion_MoveToInEveryForm_MoveConstantAndStop_Home_EnableAndBrake()
        {
            IMMAxis axis = Create();
            double position;

            Assert.Equal(MMAxisMotionResult.OKReady, axis.Home());
            axis.GetCurrentPosition(out position);
            Assert.Equal(0.0, position);

            // MoveTo is called in each of its three forms: separate numbers, an MMAxisSpeed and an
            // MMAxisMoveInstruction. Each move is followed by WaitReady with 5, so each move must
            // finish before the next one starts, and the last target, 1.0, is the position read
            // back.
            Assert.Equal(MMAxisMotionResult.OKReady, axis.MoveTo(MMAxisMoveProfile.Trapezoidal, 2.0, 20, 200, 200, 0));
            Assert.Equal(MMAxisMotionResult.OKReady, axis.WaitReady(5));
            Assert.Equal(MMAxisMotionResult.OKReady, axis.MoveTo(MMAxisMoveProfile.SCurve, 3.0, new MMAxisSpeed { Velocity = 20, Accel = 200, Decel = 200 }));
            Assert.Equal(MMAxisMotionResult.OKReady, axis.WaitReady(5));
            var instruction = new MMAxisMoveInstruction { ProfileMode = MMAxisMoveProfile.Trapezoidal, Coord = 1.0, Velocity = 20, Accel = 200, Decel = 200 };
            Assert.Equal(MMAxisMotionResult.OKReady, axis.MoveTo(instruction));
            Assert.Equal(MMAxisMotionResult.OKReady, axis.WaitReady(5));
            axis.GetCurrentPosition(out position);
            Assert.Equal(1.0, position);

            bool inMotion;
            Assert.Equal(MMAxisMotionResult.OKReady, axis.MoveConstant(5, 100, 100, 0));
            // The 100 ms pause lets the constant-velocity move get under way, so that GetInMotion
            // reports true.
            Thread.Sleep(100);
            axis.GetInMotion(out inMotion);
            Assert.True(inMotion);
            Assert.Equal(MMAxisMotionResult.OKReady, axis.StopMotion());
            // GetInMotion is read straight after StopMotion with no wait, so StopMotion is
            // expected to return only once the axis has stopped.
            axis.GetInMotion(out inMotion);
            Assert.False(inMotion);

            MMAxisMotionResult ready;
            Assert.Equal(MMAxisMotionResult.OKReady, axis.Enable(false));
            axis.GetAxisReady(out ready);
            Assert.Equal(MMAxisMotionResult.OutputDisabled, ready);
            Assert.Equal(MMAxisMotionResult.OKReady, axis.Enable(true));
            // After Enable(true), ClearErrors runs before the axis is expected to report OKReady
            // again.
            Assert.Equal(MMAxisMotionResult.OKReady, axis.ClearErrors());
            axis.GetAxisReady(out ready);
            Assert.Equal(MMAxisMotionResult.OKReady, ready);

            Assert.Equal(MMAxisMotionResult.OKReady, axis.BrakeOn());
            Assert.Equal(MMAxisMotionResult.OKReady, axis.BrakeOff());
            // Queued moves are not supported, whether a move is queued or the queue is cleared.
            Assert.Equal(MMAxisMotionResult.NotSupported, axis.QueueMoveTo(instruction));
            Assert.Equal(MMAxisMotionResult.NotSupported, axis.ClearQueueMove());
            Close(axis);
        }

        [Fact]
        public void StopMotion_EndsAHomeThatSearchesForAStopOrAnIndex_WhoseStatusEventsReportItsSpeed()
        {
            IMMAxis axis = Create();
            // These settings are read live by Home, so changing HomeMethod and HomeVelocity
            // affects the next Home call. Both are restored before the axis is closed.
            var settings = ((Warp3Core.Warp3)axis).ConfigurationSettings;
            Assert.Equal(MMAxisMotionResult.OKReady, axis.Home());
            // The axis is moved 0.5 away from home so that each search below has distance to
            // travel.
            axis.MoveTo(MMAxisMoveProfile.Trapezoidal, 0.5, 20, 200, 200, 0);
            Assert.Equal(MMAxisMotionResult.OKReady, axis.WaitReady(5));
            MMAxisHomeTo method = settings.HomeMethod;
            double velocity = settings.HomeVelocity;
            settings.HomeVelocity = 0.1;
            double fastest = 0;
            // The handler is attached only after the fast 20 mm/s move, so it records the highest
            // absolute speed reported during the two slow homes.
            axis.axisStatusEventHandler += (sender, e) => fastest = Math.Max(fastest, Math.Abs(e.Velocity));

            // At 0.1 mm/s the stop and the next index (0.5 mm away) lie seconds off.
            foreach (MMAxisHomeTo searchFor in new[] { MMAxisHomeTo.Stop, MMAxisHomeTo.Index })
            {
                settings.HomeMethod = searchFor;
                // Home blocks this thread, so a second thread calls StopMotion after 500 ms. Home
                // must then return something other than OKReady, within 2 s of its start.
                var stopper = new Thread(() => { Thread.Sleep(500); axis.StopMotion(); });
                var started = DateTime.Now;
                stopper.Start();
                Assert.NotEqual(MMAxisMotionResult.OKReady, axis.Home());
                stopper.Join();
                Assert.True(DateTime.Now - started < TimeSpan.FromSeconds(2), searchFor + " went on after StopMotion");
            }
            // A peak between 0.05 and 0.101 shows that status events were raised while homing and
            // reported about the 0.1 home velocity, with a little room for rounding.
            Assert.InRange(fastest, 0.05, 0.101);
            settings.HomeMethod = method;
            settings.HomeVelocity = velocity;
            Close(axis);
        }

        [Fact]
        public void Queries_ReportTheControllerState_AndSettingsReturnThePreviousValue()
        {
            IMMAxis axis = Create();
            var warp3 = (Warp3Core.Warp3)axis;
            bool flag;
            double value, other;
            string text;

            Assert.Equal(MMAxisMotionResult.OKReady, axis.Home());
            axis.GetPositiveLimit(out flag);
            Assert.False(flag);
            axis.GetNegativeLimit(out flag);
            Assert.False(flag);
            axis.TestLimit(MMAxisDirection.Negative, out flag);
            Assert.False(flag);
            axis.GetEmergencyStop(out flag);
            Assert.False(flag);
            axis.GetIdle(out flag);
            Assert.True(flag);
            axis.GetCurrentPositionError(out value);
            Assert.Equal(0.0, value);
            int seconds;
            axis.GetSecondsSinceLastHome(out seconds);
            // Home was the first call in this test, so the seconds since the last home should be
            // small.
            Assert.InRange(seconds, 0, 5);
            MMAxisDirection direction;
            axis.GetHomeDirection(out direction);
            // The home direction comes from the configuration, not from the Home call.
            Assert.Equal(MMAxisDirection.Negative, direction);

            axis.MoveConstant(5, 100, 100, 0);
            Assert.Equal(MMAxisQueryResult.OK, axis.GetCurrentVelocity(out value));
            // The measured velocity must lie within 1 of the commanded 5.
            Assert.InRange(value, 4.0, 6.0);
            axis.StopMotion();
            axis.GetTrajectoryComplete(out flag);
            Assert.True(flag);

            Assert.Equal(MMAxisQueryResult.OK, axis.GetTemperature(out value));
            Assert.Equal(MMAxisQueryResult.OK, axis.GetBusVoltage(out value));
            Assert.InRange(value, 35.0, 58.0);
            double firstTime, laterTime;
            axis.GetTimeSinceReset(out firstTime);
            Thread.Sleep(50);
            axis.GetTimeSinceReset(out laterTime);
            Assert.True(laterTime > firstTime);
            Assert.Equal(MMAxisQueryResult.OK, axis.GetHardwareVersion(out text));
            Assert.NotEmpty(text);
            Assert.Equal(MMAxisQueryResult.OK, axis.GetHardwareSerialNumber(out text));

            // Each setter returns the previous value through its out argument. The second call
            // therefore yields the first call's value, compared to 3 decimal places.
            axis.SetSettleWindow(0.2, out value);
            axis.SetSettleWindow(0.3, out value);
            Assert.Equal(0.2, value, 3);
            axis.SetSettleTime(0.02, out value);
            axis.SetSettleTime(0.03, out value);
            Assert.Equal(0.02, value, 3);
            axis.SetMotorLimitFraction(0.5, false, out value);
            axis.SetMotorLimitFraction(0.7, false, out value);
            Assert.Equal(0.5, value, 3);
            Assert.Equal(MMAxisQueryResult.OK, axis.GetActualCurrentFraction(out value, out other));

            Assert.True(axis.ComputeMotionTime(MMAxisMoveProfile.Trapezoidal, 10, 20, 200, 200, out value, out other));
            Assert.Equal(3.6, value, 3);
            // VelocityContouring has no computed motion time, so ComputeMotionTime returns false
            // for it.
            Assert.False(axis.ComputeMotionTime(MMAxisMoveProfile.VelocityContouring, 10, 20, 200, 200, out value, out other));

            IPAddress ip;
            Assert.Equal(MMAxisQueryResult.OK, warp3.SetDefaultIpAddress(IPAddress.Parse("10.1.2.3")));
            warp3.GetDefaultIpAddress(out ip);
            Assert.Equal("10.1.2.3", ip.ToString());
            // The rate flag is read back as true and then set back to false.
            warp3.SetDefaultIPCommunicatioRate(true);
            Assert.Equal(MMAxisQueryResult.OK, warp3.GetDefaultIPCommunicatioRate(out flag));
            Assert.True(flag);
            warp3.SetDefaultIPCommunicatioRate(false);
            byte[] mac;
            Assert.Equal(MMAxisQueryResult.OK, warp3.GetMACAddress(out mac, out text));
            // A MAC address is 6 bytes long.
            Assert.Equal(6, mac.Length);
            Close(axis);
        }

        [Fact]
        public void MotionSafety_ATimeoutFiresAndStopsTheAxis_StatusLineAndStopInterrupt()
        {
            IMMAxis axis = Create();
            bool timeoutSet;
            MMAxisMotionResult ready;

            Assert.Equal(MMAxisQueryResult.OK, axis.SetMotionTimeout(5));
            axis.IsMotionTimeoutSet(out timeoutSet);
            Assert.True(timeoutSet);
            axis.CancelMotionTimeout();
            axis.IsMotionTimeoutSet(out timeoutSet);
            Assert.False(timeoutSet);

            // Only Timeout is accepted as the result a motion timeout reports, and Fault is
            // refused.
            Assert.True(axis.SetMotionTimeoutResult(MMAxisMotionResult.Timeout));
            Assert.False(axis.SetMotionTimeoutResult(MMAxisMotionResult.Fault));
            // A slow constant move is given a 0.2 timeout. After 500 ms the timer has fired: the
            // axis reports Timeout and the timeout counts as no longer set.
            axis.MoveConstant(2, 100, 100, 0);
            axis.SetMotionTimeout(0.2);
            Thread.Sleep(500);
            axis.GetAxisReady(out ready);
            Assert.Equal(MMAxisMotionResult.Timeout, ready);
            axis.IsMotionTimeoutSet(out timeoutSet);
            Assert.False(timeoutSet);

            // With the automatic timeout on, each MoveTo arms a timeout. Errors left by the
            // timeout above are cleared first, so the move can start.
            Assert.True(axis.EnableAutoMotionTimeout(true, MMAxisMotionResult.Timeout));
            axis.ClearErrors();
            Assert.Equal(MMAxisMotionResult.OKReady, axis.MoveTo(MMAxisMoveProfile.Trapezoidal, 1.0, 20, 200, 200, 0));
            axis.IsMotionTimeoutSet(out timeoutSet);
            Assert.True(timeoutSet);
            Assert.Equal(MMAxisMotionResult.OKReady, axis.WaitReady(5));
            axis.EnableAutoMotionTimeout(false);

            Assert.Equal(MMAxisMotionResult.OKReady, axis.EnableStatusLine(MMIOState.Volatile_ioOn, StatusLineState.InMotion));
            // On the TCP axis that uses IO, the stop motion interrupt is not supported. On the
            // RS232 axis on port 4 without IO below, it is accepted and a capture position can be
            // read.
            Assert.Equal(MMAxisMotionResult.NotSupported, axis.EnableStopMotionInterrupt(true, MMIOState.Volatile_ioOn));
            Close(axis);

            IMMAxis withoutIO = Create("RS232", "4", "false");
            double capture;
            Assert.Equal(MMAxisMotionResult.OKReady, withoutIO.EnableStopMotionInterrupt(true, MMIOState.Volatile_ioOn));
            Assert.Equal(MMAxisMotionResult.OKReady, withoutIO.GetLastStopMotionInterruptPosition(out capture));
            Close(withoutIO);
        }

        [Fact]
        public void IO_ByNameAndByIndex_AndAllOutputsInactive()
        {
            var warp3 = (Warp3Core.Warp3)Create();
            MMIOState state;

            // Outputs and inputs are both named "0" to "4".
            Assert.Equal(new[] { "0", "1", "2", "3", "4" }, warp3.GetOutputNames());
            Assert.Equal(new[] { "0", "1", "2", "3", "4" }, warp3.GetInputNames());
            // An output set by name reads back by index, and one set by index reads back by name,
            // so both address the same line.
            Assert.Equal(MMIOResult.OK, warp3.SetOutputState("3", MMIOState.Volatile_ioOn));
            warp3.GetOutputState(3, out state);
            Assert.Equal(MMIOState.Volatile_ioOn, state);
            Assert.Equal(MMIOResult.OK, warp3.SetOutputState(1, MMIOState.Volatile_ioOn));
            warp3.GetOutputState("1", out state);
            Assert.Equal(MMIOState.Volatile_ioOn, state);

            // AllOutputsInactive returns true and also turns outputs off, as output 3 reading off
            // afterwards shows.
            Assert.True(warp3.AllOutputsInactive());
            warp3.GetOutputState("3", out state);
            Assert.Equal(MMIOState.Volatile_ioOff, state);

            Assert.Equal(MMIOResult.OK, warp3.GetInputState("2", out state));
            Assert.Equal(MMIOState.Volatile_ioOff, state);
            Assert.Equal(MMIOResult.OK, warp3.GetInputState(4, out state));
            Assert.Equal(MMIOState.Volatile_ioOff, state);
            // A name outside "0" to "4" is refused with NotSupported, but the IONAME_AXISOUT name
            // is also accepted as an output.
            Assert.Equal(MMIOResult.NotSupported, warp3.SetOutputState("9", MMIOState.Volatile_ioOn));
            Assert.Equal(MMIOResult.OK, warp3.SetOutputState(Warp3Core.Warp3.IONAME_AXISOUT, MMIOState.Volatile_ioOn));
            Assert.Equal(MMIOResult.OK, warp3.GetOutputState(Warp3Core.Warp3.IONAME_AXISOUT, out state));
            Assert.Equal(MMIOState.Volatile_ioOn, state);
            Close(warp3);
        }
    }
}
