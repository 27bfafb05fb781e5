/*
 * Drives one servo axis controller through the command set it inherits from its base class. It
 * loads axis settings from an XML file, programs the controller's loops, limits, current foldback
 * and breakpoints, and runs positioned moves, constant-velocity moves, homing searches, brake
 * control and general-purpose I/O. The usual order is SetComponentConfiguration (reads settings
 * and the parameter file), then OpenComponentConnection (opens the helper, clears faults, resolves
 * I/O, optionally runs InitializeMotionParameters and InitAxisFromFile), then motion calls polled
 * through GetAxisReady or WaitReady. Controller access is serialized on LockObject, and a volatile
 * stop flag lets StopMotion end the polling loops from another thread. Unit conversions depend on
 * CycleTimeSec and CountsPerMM, which only hold real values once a parameter file has been loaded.
 */
namespace Warp3Core
{
    using MethodManager.Common;
    using MethodManager.Motion.Axis;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Class for controlling a AlteVio Warp3 servo motor controller.
    /// </summary>
    public class Warp3 : Magellan, IMMComponent, IMMAxis, IMMIOController
    {
        // ************************************************************************************************************************************************
        #region Constants

        /// <summary>
        /// Format string for timestamps in log entries
        /// </summary>
        private const string DATETIMESTAMP_FORMAT = "MM/dd/yyyy HH:mm:ss.fff";

        /// <summary>
        /// Maximum storage for on-board memory buffer
        /// </summary>
        private static uint MEMBUFFER_MAXSZ = 384;

        /// <summary>
        /// Maximum number of values in one verified buffer write.
        /// </summary>
        private static uint maxMemBufferDataSize = 7;

        /// <summary>
        /// The text in the INI file that identifies no INI file to be used, query-only mode.
        /// </summary>
        public const string IGNORE_INIFILE_LOAD = "WARP3_IGNORE_INIFILE_LOAD";

        /// <summary>
        /// Format for Warp3 config files.
        /// </summary>
        public const string CONFIG_FILE_EXT = ".XML";

        #region IO Constants

        /// <summary>
        /// Number of GPIO per Warp3 device
        /// </summary>
        public const int NUM_GPIO_PER_WARP3 = 5;

        #endregion IO Constants

        #region Method Template XML configuration constants

        /// <summary>
        /// Keys read from the component configuration by SetComponentConfiguration. UseIO and
        /// ForceUseIO are parsed as booleans that default to False. GetVelocityInterval is parsed
        /// as a whole number of milliseconds and clamped to the range 10 to 50.
        /// </summary>
        public const string CONFIGTAG_USEIO = "UseIO";
        public const string CONFIGTAG_FORCEUSEIO = "ForceUseIO";
        public const string CONFIGTAG_GETVELOCITYINTERVAL = "GetVelocityInterval";

        #endregion Method Template XML configuration constants

        #endregion Constants
        // ************************************************************************************************************************************************
        #region Read/Write data
        /// <summary>
        /// Address of last successful home timestamp
        /// </summary>
        public const ushort MEMBUFFADDR_HOMETIMESTAMP = 380;

        #endregion Read/Write data

        /// <summary>
        /// Backing off of limit attempts limited to this time.
        /// </summary>
        private const int BACKOFF_LIMITSWITCH_TIMELIMIT = 5;

        /// <summary>
        /// Base interval of the processor cycle, multiplied by the configured cycle time multiplier.
        /// </summary>
        private const double MIN_CYCLE_TIME_INTERVAL_MICROSEC = 51.2;

        /// <summary>
        /// Index of the breakpoint used for motion timeouts.
        /// </summary>
        private const Magellan.PMDBreakpoint MOTION_TIMEOUT_BREAKPOINT = PMDBreakpoint.Breakpoint2;

        /// <summary>
        /// Event flag for the breakpoint used for motion timeouts.
        /// </summary>
        private const Magellan.PMDEventMask MOTION_TIMEOUT_EVENT_FLAG = PMDEventMask.Breakpoint2;

        /// <summary>
        /// XML tag for reading the DebugOutput setting from an axis configuration.
        /// </summary>
        private const string CONFIGTAG_DEBUGOUTPUT = "DebugOutput";

        #region Data tables

        /// <summary>
        /// These events will cause us to return a related MoveResult.
        /// </summary>
        protected static Dictionary<Magellan.PMDEventMask, MMAxisMotionResult> _eventTestDict = new Dictionary<Magellan.PMDEventMask, MMAxisMotionResult>()
                                                                                                {
                                                                                                    { Magellan.PMDEventMask.MotionError, MMAxisMotionResult.MotionError },
                                                                                                    { Magellan.PMDEventMask.InNegativeLimit, MMAxisMotionResult.MotionError },
                                                                                                    { Magellan.PMDEventMask.InPositiveLimit, MMAxisMotionResult.MotionError },
                                                                                                    { Magellan.PMDEventMask.OvertemperatureFault, MMAxisMotionResult.OverTemperature },
                                                                                                    { Magellan.PMDEventMask.DriveDisabled, MMAxisMotionResult.OutputDisabled },
                                                                                                    { Magellan.PMDEventMask.CurrentFoldback, MMAxisMotionResult.OverCurrent },
                                                                                                    { Magellan.PMDEventMask.CommutationError, MMAxisMotionResult.UndefinedError },
                                                                                                    { Magellan.PMDEventMask.BusVoltageFault, MMAxisMotionResult.UndefinedError },
                                                                                                    { Magellan.PMDEventMask.InstructionError, MMAxisMotionResult.UndefinedError }
                                                                                                };

        /// <summary>
        /// Maximum value, as a fraction, of the motor bias parameter.
        /// </summary>
        private const double MOTORBIAS_MAX_VALUE = 0.2;

        /// <summary>
        /// Maps our profile mode enums to Warp3.
        /// </summary>
        private static Dictionary<MMAxisMoveProfile, Magellan.PMDProfileMode> profileDict = new Dictionary<MMAxisMoveProfile, Magellan.PMDProfileMode>()
                                                                                            {
                                                                                                { MMAxisMoveProfile.SCurve, Magellan.PMDProfileMode.SCurve },
                                                                                                { MMAxisMoveProfile.Trapezoidal, Magellan.PMDProfileMode.Trapezoidal },
                                                                                                { MMAxisMoveProfile.VelocityContouring, Magellan.PMDProfileMode.VelocityContouring }
                                                                                            };
        #endregion Data tables

        #region IO

        /// <summary>
        /// Name of the GPIO that serves as the INPUT for this axis in limited-IO mode.
        /// </summary>
        public const string IONAME_AXISIN = "AxisIn";

        /// <summary>
        /// Name of the GPIO that serves as the OUTPUT for this axis in limited-IO mode.
        /// </summary>
        public const string IONAME_AXISOUT = "AxisOut";

        /// <summary>
        /// Index of the breakpoint belonging to the PMDIndexerIO_CAPTURE device.
        /// </summary>
        private const Magellan.PMDBreakpoint CAPTURE_BREAKPOINT = PMDBreakpoint.Breakpoint2;

        #endregion IO

        /// <summary>
        /// The current setting for the timeout for all motion operations.
        /// </summary>
        private bool _autoMotionTimeoutEnabled;

        /// <summary>
        /// Multiplies the move time estimated by ComputeMotionTime when MoveTo arms the
        /// breakpoint-based timeout. EnableAutoMotionTimeout refuses values at or below zero, so
        /// this factor stays positive.
        /// </summary>
        private double _autoMotionTimeoutScaleFactor = 1.0;

        /// <summary>
        /// Seconds added after scaling. Example: an estimate of 4.0 s with scale 1.5 and extra 1.0
        /// arms a timeout of 4.0 × 1.5 + 1.0 = 7.0 s.
        /// </summary>
        private double _autoMotionTimeoutExtraTime = 1.0;

        /// <summary>
        /// Result that GetAxisReady reports once the breakpoint 2 event is latched.
        /// SetMotionTimeoutResult accepts only MotionError, OKReady or Timeout, so one of those
        /// three is held here.
        /// </summary>
        private MMAxisMotionResult _motionTimeoutResult = MMAxisMotionResult.MotionError;

        /// <summary>
        /// Sleep between polls in the limit, stop and index search loops. MoveToLimit also divides
        /// its 1200 ms watchdog by this value, which gives 6 polls at the default 200 ms.
        /// </summary>
        private int _moveToHomeMotionCompleteLoopIntervalMS = 200;

        /// <summary>
        /// Gap that GetCurrentVelocity sleeps between its two position samples.
        /// SetComponentConfiguration keeps it between 10 and 50 ms.
        /// </summary>
        private int _getActualVelocityIntervalMs = 25;

        /// <summary>
        /// Starts at Verbose, but DebugOutputTraceEventListener is the only code that reads it.
        /// That listener is attached only when ResolveDebugSettings runs with a nonzero level, so
        /// without a DebugOutput setting nothing is written to System.Diagnostics.Trace.
        /// </summary>
        private AxisDebugOutputFlags debugOutput = AxisDebugOutputFlags.Verbose;

        /// <summary>
        /// Output bit masks, indexed by output; the last entry is the brake output.
        /// </summary>
        private List<byte> outputBitMask = new List<byte>() { 1, 2, 16, 32, 64, 128 };

        /// <summary>
        /// Host-recorded output states, indexed by output; the last entry is the brake/axis output.
        /// </summary>
        private List<bool> outputBitStates = new List<bool>() { false, false, false, false, false, false };

        #region Constants

        /// <summary>
        /// Full-scale current used by MotorCommandToRMSAmps and RMSAmpsToMotorCommand: a command of
        /// 32767 corresponds to this peak value before the RMS factor is applied.
        /// </summary>
        private const double MAX_WARP3_CURRENT = 21.2d;
        /// <summary>
        /// Amps per count for the foldback registers. The sinusoidal and Hall pairs are chosen by
        /// GetCommutationMode, where 0 selects the sinusoidal factors.
        /// </summary>
        private const double sinusoidalContinuousCurrentLimitPerCount = 0.0004587d;    // 21.2A * sqrt(0.5) / 32767.
        private const double hallContinuousCurrentLimitPerCount = 0.0005619d;    // 24.24A * sqrt(0.5) / 32767.
        private const double sinusoidalEnergyLimitPerCount = 0.09230d;    // 21.2A * 21.2A * 0.5 / 32767.
        private const double hallEnergyLimitPerCount = 0.1385d;    // 24.24A * 24.24A / 32767.

        #endregion Constants

        #region Events

        /// <summary>
        /// Holds the subscribers to the trace event.
        /// </summary>
        private MMTraceMsgDelegate traceMsgHandler;

        /// <summary>
        /// In order to call a queued callback some stateful info about the busy operation must be maintained.
        /// </summary>
        private string _lastActivityMessage;

        /// <summary>
        /// Lock-free add and remove. Each accessor reads the current delegate, builds a combined or
        /// reduced copy, and retries with Interlocked.CompareExchange until no other thread has
        /// replaced the field in between, so concurrent subscriptions are not lost.
        /// </summary>
        public event MMTraceMsgDelegate TraceEvent
        {
            add
            {
                MMTraceMsgDelegate prevHandler;
                MMTraceMsgDelegate newHandler;

                do
                {
                    prevHandler = this.traceMsgHandler;
                    newHandler = (MMTraceMsgDelegate)Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.traceMsgHandler, newHandler, prevHandler) != prevHandler);
            }

            remove
            {
                MMTraceMsgDelegate prevHandler;
                MMTraceMsgDelegate newHandler;

                do
                {
                    prevHandler = this.traceMsgHandler;
                    // Delegate.Remove returns null once the last subscriber has left, and TraceMsg
                    // treats a null handler as having no subscribers.
                    newHandler = (MMTraceMsgDelegate)Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.traceMsgHandler, newHandler, prevHandler) != prevHandler);
            }
        }

        /// <summary>
        /// Messages up to this level are passed to trace event subscribers.
        /// </summary>
        public TraceMsgLevel TraceMsgLevel { get; set; }

        #endregion Events

        #region Stop Motion

        /// <summary>
        /// Volatile so the polling loops in MoveToLimit, MoveToStop, MoveToIndex and WaitReady see
        /// a stop request without re-reading under LockObject. StopMotion writes this flag before
        /// it waits for the lock, so a loop that already holds the lock still sees the request at
        /// its next poll.
        /// </summary>
        private volatile bool _stopMotionFlag;

        public bool StopMotionFlag
        {
            get
            {
                return this._stopMotionFlag;
            }

            set
            {
                this._stopMotionFlag = value;
            }
        }

        /// <summary>
        /// Every move entry and every search-loop exit calls this, so a stop request left over from
        /// an earlier operation does not abort the next one.
        /// </summary>
        private void ClearStopMotionFlag()
        {
            this.TraceMsg(TraceMsgLevel.TraceEverything, "Clearing StopMotion flag (was '{0}').", this._stopMotionFlag);
            this._stopMotionFlag = false;
        }

        #endregion Stop Motion

        /// <summary>
        /// These events are tested following a motion command.
        /// </summary>
        protected readonly PMDEventMask _eventTestFlags;

        /// <summary>
        /// Created once in the constructor and refilled by LoadParameterFile after InitDefaults, so
        /// its values come from the most recently loaded file, or from defaults if no file was
        /// loaded.
        /// </summary>
        public Warp3Configuration ConfigurationSettings { get; private set; }

        /// <summary>
        /// True once the configuration is loaded from an XML file.
        /// </summary>
        public bool ConfigurationSettingsRead { get; private set; }

        /// <summary>
        /// True once the parameters are loaded in the chip.
        /// </summary>
        private bool ParametersLoaded { get; set; }

        /// <summary>
        /// True once phases have been initialized.
        /// </summary>
        private bool PhasesInitialized { get; set; }

        /// <summary>
        /// Alternative source for cycle time, calculated from multiplier.
        /// </summary>
        private double CycleTimeSec { get; set; }

        /// <summary>
        /// True if this object is locked in the WaitReady function.
        /// </summary>
        private volatile bool inWaitReady;

        #region Event Handling

        // Delegates for handling event for axis status and motion state changes.
        private MMAxisStatusEventHandler axisStatusHandler;

        private MMAxisMotionStateEventHandler axisMotionStateHandler;

        #endregion Event Handling

        #region Component Dependencies
        /// <summary>
        /// Set to true in the constructor and not changed elsewhere in this class.
        /// </summary>
        public bool RequiresConnection { get; private set; }

        /// <summary>
        /// Owns the device, axis and peripheral handles used by every controller call. Cleanup sets
        /// it to null, and GetHardwareVersion and CloseComponentConnection check for that case.
        /// </summary>
        private Warp3ConnectionHelper magellanConnectionHelper;

        /// <summary>
        /// Hands the base class the device handle that the helper opened, so inherited commands go
        /// through the same connection.
        /// </summary>
        protected override MagellanDeviceHandle CoreDeviceHandle
        {
            get
            {
                return this.magellanConnectionHelper.CoreDeviceHandle;
            }
        }

        #endregion Component Dependencies

        #region IO

        /// <summary>
        /// Filled lazily by GetInputNames and GetOutputNames from ConfiguredAsIO at their first
        /// call. A later change to ConfiguredAsIO does not rebuild these lists.
        /// </summary>
        private List<string> _inputNames;
        private List<string> _outputNames;

        /// <summary>
        /// The I/O request from the configuration (the UseIO key). ResolveIoConfiguration combines
        /// it with the detected hardware to produce HasIO and UseIO.
        /// </summary>
        public bool ConfiguredAsIO { get; private set; }

        /// <summary>
        /// Lets HasIO be true even when the package test does not find I/O. It only takes effect
        /// after both the core version check and the analog configuration read succeed.
        /// </summary>
        public bool ForceUseIO { get; private set; }

        /// <summary>
        /// Hardware capability: the package passed the detection test, or ForceUseIO overrides it.
        /// </summary>
        public bool HasIO { get; private set; }

        /// <summary>
        /// Both ConfiguredAsIO and HasIO. When true, brake control and GPIO access are enabled, and
        /// the motion-interrupt features report unsupported.
        /// </summary>
        public bool UseIO { get; private set; }

        public bool IsIOAvailable
        {
            get { return this.UseIO; }
        }

        #endregion IO

        #region Construction

        public Warp3()
            : this("Warp3", "AlteVio Inc. Warp3 Servo Controller")
        {
        }

        /// <summary>
        /// Registers this instance with StaticLibraryDisposal. Cleanup and the finalizer both call
        /// RemoveUser for it.
        /// </summary>
        public Warp3(string name, string description)
        {
            StaticLibraryDisposal.Instance.AddUser(this);
            // The helper gets this object's TraceMsg, so connection messages reach the same trace
            // subscribers and level filter.
            this.magellanConnectionHelper = new Warp3ConnectionHelper(new MagellanTraceMsgDelegate(this.TraceMsg));

            this.ConfiguredAsIO = false;
            this.ConfigurationSettings = new Warp3Configuration();
            this.ParametersLoaded = false;
            this.ConfigurationSettingsRead = false;
            this.IsComponentConnected = false;
            this.RequiresConnection = true;
            this.CycleTimeSec = 0.0;
            this.Name = name;
            this.Description = description;
            // A fixed Guid, so every instance of this class reports the same Id.
            this.Id = Guid.Parse("E0E505C3-09A2-482A-ACE6-150E0659C699");
            this.LastErrorMessage = "";
            // By default, MoveTo and MoveConstant turn a thrown controller error into a motion
            // result instead of rethrowing it.
            this.ReturnMotionExceptionsAsResults = true;
            this.InitializeGroup = 1;

            // Builds the union of every key in _eventTestDict. GetAxisReady can then test all of
            // them with one AND before walking the table entry by entry.
            PMDEventMask eventTestFlags = PMDEventMask.None;
            foreach (PMDEventMask eventMask in _eventTestDict.Keys.ToList())
            {
                eventTestFlags = eventTestFlags | eventMask;
            }

            this._eventTestFlags = eventTestFlags;
        }

        /// <summary>
        /// The finalizer only drops the registration made in the constructor. It does not close the
        /// connection.
        /// </summary>
        ~Warp3()
        {
            StaticLibraryDisposal.Instance.RemoveUser(this);
        }

        /// <summary>
        /// Closes the connection before dropping the helper, because CloseComponentConnection uses
        /// the helper to close it.
        /// </summary>
        public void Cleanup()
        {
            this.CloseComponentConnection();
            this.magellanConnectionHelper = null;
            StaticLibraryDisposal.Instance.RemoveUser(this);
        }

        #endregion Construction

        #region Tracing and errors

        /// <summary>
        /// Writes a message to System.Diagnostics.Trace when the debug level is nonzero and the
        /// message level's numeric value is at or below it. Both enums are compared as integers.
        /// </summary>
        private void DebugOutputTraceEventListener(object sender, MMTraceMsgEventArgs eventArgs)
        {
            if ((int)this.DebugOutputTraceLevel != 0 && (int)eventArgs.TraceMsgLevel <= (int)this.DebugOutputTraceLevel)
            {
                System.Diagnostics.Trace.WriteLine(eventArgs.TimeStamp.ToString() + " [" + eventArgs.SenderTag + "] " + eventArgs.Message);
            }
        }

        /// <summary>
        /// Maps the base class's trace level onto TraceMsgLevel by numeric value, so the two enums
        /// must keep matching numbers for filtering to stay correct.
        /// </summary>
        protected override void TraceMsg(MagellanTraceMsgLevel magellanTraceMsgLevel, string format, params object[] args)
        {
            TraceMsgLevel traceLevel = (TraceMsgLevel)(int)magellanTraceMsgLevel;
            this.TraceMsg(traceLevel, format, args);
        }

        /// <summary>
        /// The base class asks this to decide whether to emit its verbose axis traces. Only
        /// TraceEverything answers yes.
        /// </summary>
        protected override bool IsTraceLevelAxisVerbose()
        {
            return this.TraceMsgLevel == TraceMsgLevel.TraceEverything;
        }

        /// <summary>
        /// Formats only when someone has subscribed and the level passes the filter, which avoids
        /// string.Format otherwise. A bad format string or argument count falls back to the
        /// unformatted text.
        /// </summary>
        public void TraceMsg(TraceMsgLevel traceLevel, string format, params object[] args)
        {
            if (this.traceMsgHandler != null && traceLevel <= this.TraceMsgLevel)
            {
                string message = "";
                try
                {
                    message = string.Format(format, args);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("Warp3.TraceMsg exception: " + e.Message);
                    message = format;
                }

                this.traceMsgHandler(this, new MMTraceMsgEventArgs(traceLevel, DateTime.Now, message, this.Name));
            }
        }

        /// <summary>
        /// When true, MoveTo and MoveConstant convert an exception into a result through
        /// MotionResultFromMagellanErrorCode and LastCommandError. When false, they rethrow it.
        /// </summary>
        public bool ReturnMotionExceptionsAsResults { get; set; }

        /// <summary>
        /// Only OK and MP_InvalidMoveIntoLimit are distinguished; every other code maps to
        /// UndefinedError with an empty message.
        /// </summary>
        public MMAxisMotionResult MotionResultFromMagellanErrorCode(Magellan.MagellanErrorCode errorCode, bool setLastErrorMessage = true)
        {
            MMAxisMotionResult motionResult = MMAxisMotionResult.UndefinedError;
            string message = "";

            switch (errorCode)
            {
                case Magellan.MagellanErrorCode.OK:
                    motionResult = MMAxisMotionResult.OKReady;
                    break;

                case Magellan.MagellanErrorCode.MP_InvalidMoveIntoLimit:
                    // This code keeps UndefinedError as the result but gains a readable message
                    // that includes the controller's last command error text.
                    message = "Motion not allowed when limit is already active, Controller error: " + this.LastCommandErrorMessage;
                    break;
            }

            // Callers can pass false to map a code without overwriting LastErrorMessage. When
            // true, OK and unknown codes both set an empty message.
            if (setLastErrorMessage)
            {
                this.LastErrorMessage = message;
            }

            return motionResult;
        }

        private AxisDebugOutputFlags DebugOutputTraceLevel
        {
            get
            {
                return this.debugOutput;
            }

            set
            {
                System.Diagnostics.Trace.WriteLine("Axis '" + this.Name + "' debug settings changed: " + value);
                this.debugOutput = value;
            }
        }

        /// <summary>
        /// Parses the DebugOutput setting as an AxisDebugOutputFlags name or number. None becomes
        /// Off and All becomes Verbose. Text that does not parse also becomes Off, which leaves the
        /// listener unattached.
        /// </summary>
        private void ResolveDebugSettings(string debugSettings)
        {
            AxisDebugOutputFlags debugFlags = AxisDebugOutputFlags.None;
            if (Enum.TryParse(debugSettings, out debugFlags))
            {
                if (debugFlags == AxisDebugOutputFlags.None)
                {
                    debugFlags = AxisDebugOutputFlags.Off;
                }

                if (debugFlags == AxisDebugOutputFlags.All)
                {
                    debugFlags = AxisDebugOutputFlags.Verbose;
                }
            }
            else
            {
                debugFlags = AxisDebugOutputFlags.Off;
            }

            this.DebugOutputTraceLevel = debugFlags;
            if ((int)this.DebugOutputTraceLevel != 0)
            {
                // Each call with a nonzero level adds the listener to TraceEvent again.
                this.TraceEvent += this.DebugOutputTraceEventListener;
            }
        }

        /// <summary>
        /// Traces the message, with the current stack unless told otherwise, then throws a plain
        /// Exception prefixed with the axis name. Callers use it as a statement that does not
        /// return.
        /// </summary>
        private void ThrowException(string errMsg, bool showStack = true)
        {
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
            this.TraceMsg(TraceMsgLevel.TraceErrors, "Warp3 '" + this.Name + "' is throwing an exception: " + errMsg + (showStack ? ", Stack: " + stackTrace.ToString() : ""));
            throw new Exception("(" + this.Name + ") " + errMsg);
        }

        /// <summary>
        /// Records the exception text in LastErrorMessage and writes it to System.Diagnostics.Trace
        /// only, not to TraceEvent subscribers. It does not rethrow.
        /// </summary>
        private void ReportException(Exception e)
        {
            this.LastErrorMessage = "(Exception) " + e.Message;
            string message = "Exception caught on '" + this.Name + "': " + e.Message;
            System.Diagnostics.Trace.WriteLine(message);
        }

        #endregion Tracing and errors

        /// <summary>
        /// Determine whether the connected package supports I/O and whether it will be used.
        /// </summary>
        private void ResolveIoConfiguration()
        {
            // Held for the whole probe, because the peripheral handles opened here are shared with
            // GetInput and SetOutput.
            lock (this.LockObject)
            {
                // Starts with I/O off, so every early return below leaves both flags false.
                this.HasIO = false;
                this.UseIO = false;

                // Only a core whose version field special_and_chip_count equals 3 is considered
                // able to carry I/O. Any other core returns at once as a basic unit.
                bool coreSupportsIO = this.magellanConnectionHelper.VersionInfo.special_and_chip_count == 3;
                this.TraceMsg(TraceMsgLevel.TraceChatter, "Warp3 core version: " + this.magellanConnectionHelper.VersionInfo.ToString() + " (will " + (coreSupportsIO ? "" : "NOT ") + "support I/O).");
                if (!coreSupportsIO)
                {
                    this.TraceMsg(TraceMsgLevel.TraceChatter, "Basic Warp3 core without I/O.");
                    return;
                }

                bool configurationRead = false;
                ushort configurationValue = 0;
                // A temporary handle on the analog-input peripheral reads one word, from which the
                // package is identified. The handle is closed right after the read, whether or not
                // it succeeded.
                MagellanIOPeripheralHandle adcHandle = new MagellanIOPeripheralHandle(Magellan.PMDIndexerIO.PMDIndexerIO_AI, "ADCs", new MagellanTraceMsgDelegate(this.TraceMsg));
                if (adcHandle.Open(this.magellanConnectionHelper.CoreDeviceHandle))
                {
                    try
                    {
                        // PeriphRead returns an array, and element 0 is the single word requested
                        // at offset 0.
                        configurationValue = (ushort)this.PeriphRead(adcHandle.GetHandle(), 0, 1)[0];
                        configurationRead = true;
                    }
                    catch (Exception e)
                    {
                        this.ReportException(e);
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed packaging configuration read.");
                    }

                    adcHandle.Close();
                }

                bool packagedForIO = false;
                if (configurationRead)
                {
                    // The package identifies itself through an analog reading within this band.
                    if (configurationValue > 47514 && configurationValue < 50790)
                    {
                        // The input and output peripherals must both open for the package to count
                        // as I/O capable. Each one is closed at once, so later readers open their
                        // own.
                        if (this.magellanConnectionHelper.InputsPeriphHandle.Open(this.magellanConnectionHelper.CoreDeviceHandle))
                        {
                            this.magellanConnectionHelper.InputsPeriphHandle.Close();
                            if (this.magellanConnectionHelper.OutputsPeriphHandle.Open(this.magellanConnectionHelper.CoreDeviceHandle))
                            {
                                this.magellanConnectionHelper.OutputsPeriphHandle.Close();
                                packagedForIO = true;
                            }
                            else
                            {
                                this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to open the handle for outputs: " + this.magellanConnectionHelper.OutputsPeriphHandle.LastOpenError);
                            }
                        }
                        else
                        {
                            this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to open the handle for inputs: " + this.magellanConnectionHelper.InputsPeriphHandle.LastOpenError);
                        }
                    }
                }
                else
                {
                    // A failed or impossible analog read marks the connection FailedIOTest and
                    // returns with HasIO and UseIO false. In this case ForceUseIO is never
                    // consulted.
                    this.magellanConnectionHelper.ConnectionState = MagellanConnectionState.FailedIOTest;
                    this.TraceMsg(TraceMsgLevel.TraceWarnings, "Unable to determine physical configuration, no I/O is available.");
                    return;
                }

                // Example: the band test fails, but ForceUseIO and ConfiguredAsIO are both true.
                // Then HasIO and UseIO are both true, and the trace below reports I/O with no
                // internal configuration.
                this.HasIO = packagedForIO || this.ForceUseIO;
                this.UseIO = this.ConfiguredAsIO && this.HasIO;

                this.TraceMsg(TraceMsgLevel.TraceChatter, string.Format("IO settings: packagedForIO = {0}, ForceUseIO = {1}, ConfiguredAsIO = {2}, HasIO = {3} , will use IO = {4}", packagedForIO, this.ForceUseIO, this.ConfiguredAsIO, this.HasIO, this.UseIO));

                if (!this.UseIO)
                {
                    this.TraceMsg(TraceMsgLevel.TraceChatter, "Configured as a basic Warp3 without I/O.");
                }
                else if (packagedForIO)
                {
                    this.TraceMsg(TraceMsgLevel.TraceChatter, "Configured as an enhanced Warp3 with I/O.");
                }
                else
                {
                    this.TraceMsg(TraceMsgLevel.TraceChatter, "Configured as an enhanced Warp3 with I/O (no internal configuration).");
                }

                // The inputs handle is opened once here, and false is passed to GetInput so it
                // does not open and close the handle for each of the five bits.
                if (this.UseIO)
                {
                    StringBuilder inputsReport = new StringBuilder("  Inputs: ");
                    if (this.magellanConnectionHelper.InputsPeriphHandle.Open(this.magellanConnectionHelper.CoreDeviceHandle))
                    {
                        bool inputValue = false;
                        try
                        {
                            for (int inputIndex = 0; inputIndex < NUM_GPIO_PER_WARP3; inputIndex++)
                            {
                                // Bit 4 is read through the capture input and the signal sense
                                // word rather than the peripheral word, so it does not need the
                                // handle opened above.
                                this.GetInput((byte)inputIndex, out inputValue, false);
                                inputsReport.Append(inputValue);
                                inputsReport.Append(" ");
                            }
                        }
                        catch (Exception e)
                        {
                            System.Diagnostics.Trace.WriteLine("Warp3.ResolveIoConfiguration exception: " + e.Message);
                            inputsReport.Append("<Error reading inputs>");
                        }

                        this.magellanConnectionHelper.InputsPeriphHandle.Close();
                    }

                    // GetInput leaves the capture source at Home when it reads bit 4. Setting Home
                    // here makes that the state whether or not the reads succeeded.
                    this.SetCaptureSource(PMDCaptureSource.Home);
                    this.TraceMsg(TraceMsgLevel.TraceChatter, inputsReport.ToString());
                }
            }
        }

        /// <summary>
        /// Report the current package hardware version. 
        /// </summary>
        public MMAxisQueryResult GetHardwareVersion(out string hardwareVersion)
        {
            lock (this.LockObject)
            {
                hardwareVersion = "";

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                if (this.magellanConnectionHelper == null)
                {
                    this.LastErrorMessage = "Not connected";
                    return MMAxisQueryResult.Error;
                }

                // Combines the helper's version info with the core device version in parentheses.
                hardwareVersion = this.magellanConnectionHelper.VersionInfo.ToString() + "(" + this.magellanConnectionHelper.CoreDeviceVersion.ToString() + ")";
                return MMAxisQueryResult.OK;
            }
        }

        /// <summary>
        /// Repot the package serial number (based on the default MAC address).
        /// </summary>
        public MMAxisQueryResult GetHardwareSerialNumber(out string serialNumber)
        {
            lock (this.LockObject)
            {
                serialNumber = "";

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                byte[] macAddress = new byte[] { };
                string macAddressStr = "";

                try
                {
                    // The serial number is the twelve hex digits of the MAC string with the colon
                    // separators removed.
                    if (this.GetMACAddress(out macAddress, out macAddressStr) == MMAxisQueryResult.OK)
                    {
                        serialNumber = macAddressStr.Replace(":", "");
                        return MMAxisQueryResult.OK;
                    }
                    else
                    {
                        this.LastErrorMessage = "MAC address not supported";
                        return MMAxisQueryResult.NotSupported;
                    }
                }
                catch (Exception e)
                {
                    ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        /// <summary>
        /// Show if the signal mask indicates an e-stop.
        /// </summary>
        private static bool IsEmergencyStop(Magellan.PMDSignalMask signal)
        {
            return (signal & Magellan.PMDSignalMask.EmergencyStop) != 0;
        }

        /// <summary>
        /// Show if the signal mask indicates the drive has faulted.
        /// </summary>
        private bool IsFaultOut(PMDSignalMask signal)
        {
            return (signal & Magellan.PMDSignalMask.FaultOut) != 0;
        }

        /// <summary>
        /// Attempt to clear any hardware fault.
        /// </summary>
        /// <returns>True if the command succeeded.</returns>
        private bool ClearHardFault()
        {
            lock (this.LockObject)
            {
                // Reads the drive fault status first. If that read fails, a modal MessageBox is
                // shown, which blocks the calling thread until someone dismisses it.
                Magellan.PMDDriveFaultStatusMask status = this.GetDriveFaultStatus();
                if (IsLastCmdError())
                {
                    string message = "Can not read drive fault status: " + this.LastCommandErrorMessage;
                    this.TraceMsg(TraceMsgLevel.TraceErrors, message);
                    System.Windows.Forms.MessageBox.Show(message, "Warp3");
                    return false;
                }

                // Only a nonzero fault word is cleared. A failure to clear it ends the attempt
                // with false.
                if (status != 0)
                {
                    this.TraceMsg(TraceMsgLevel.TraceErrors, "Fault Status: " + status.ToString());

                    this.ClearDriveFaultStatus();
                    if (IsLastCmdError())
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to clear drive fault status: " + this.LastCommandErrorMessage);
                        return false;
                    }
                }

                // If reading the instruction error fails, the controller is reset and the read is
                // tried once more after 150 ms. A second failure gives up.
                this.GetInstructionError();
                if (IsLastCmdError())
                {
                    this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to get last instruction error: " + this.LastCommandErrorMessage + "', try again after reset.");
                    this.Reset();
                    Thread.Sleep(150);
                    this.GetInstructionError();
                    if (IsLastCmdError())
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to get last instruction error a second time: " + this.LastCommandErrorMessage + "', unable to initialize drive!");
                        return false;
                    }
                }

                this.TraceMsg(TraceMsgLevel.TraceChatter, "Instruction Error Status: " + status);

                // Clear out any existing faults
                this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                // Both event resets run only after the fault and instruction-error reads have
                // succeeded.
                this.ResetEventStatusMask(PMDResetEventMask.CurrentFoldbackBit);

                return true;
            }
        }

        /// <summary>
        /// Read-modify-write of the signal sense word. The two limit bits and the three Hall bits
        /// are set from the configuration, and every other bit, such as AxisOut or CaptureInput set
        /// elsewhere, keeps its value. A set bit in this word marks the matching input as active
        /// low.
        /// </summary>
        private void SetLimitSwitchSenseFromSettings(bool bReverseLimitSense = false)
        {
            PMDSignalMask senseMask = (PMDSignalMask)this.GetSignalSense();

            bool posLimitActiveLow = this.ConfigurationSettings.PosLimitActiveLow;
            bool negLimitActiveLow = this.ConfigurationSettings.NegLimitActiveLow;

            // Reversal inverts both configured limit polarities together, leaving the Hall
            // polarity unchanged.
            if (bReverseLimitSense)
            {
                posLimitActiveLow = !posLimitActiveLow;
                negLimitActiveLow = !negLimitActiveLow;
            }

            if (posLimitActiveLow)
            {
                senseMask = senseMask | PMDSignalMask.PositiveLimit;
            }
            else
            {
                senseMask = senseMask & ~PMDSignalMask.PositiveLimit;
            }

            if (negLimitActiveLow)
            {
                senseMask = senseMask | PMDSignalMask.NegativeLimit;
            }
            else
            {
                senseMask = senseMask & ~PMDSignalMask.NegativeLimit;
            }

            if (this.ConfigurationSettings.HallActiveLow)
            {
                senseMask = senseMask | PMDSignalMask.HallA | PMDSignalMask.HallB | PMDSignalMask.HallC;
            }
            else
            {
                senseMask = senseMask & ~PMDSignalMask.HallA & ~PMDSignalMask.HallB & ~PMDSignalMask.HallC;
            }

            this.SetSignalSense((ushort)senseMask);
        }

        /// <summary>
        /// Initialize phase correction.
        /// </summary>
        private bool InitializePhaseFromSettings(bool bAlwaysTry)
        {
            // Skips the work once phases are initialized unless bAlwaysTry forces a rerun.
            // InitAxisFromFile, SetComponentConfiguration and OpenComponentConnection clear
            // PhasesInitialized.
            if (!bAlwaysTry && this.PhasesInitialized)
            {
                return true;
            }

            lock (this.LockObject)
            {
                // An active E-stop throws rather than returning false. Enable, MoveTo, MoveToLimit
                // and MoveConstant catch it as a general exception and turn it into their own
                // result.
                if (IsEmergencyStop(this.GetSignalStatus()))
                {
                    ThrowException("Can not initialize phases when Emergency Stop is on.", false);
                }

                try
                {
                    // Velocity is zeroed and the position error cleared before and after the phase
                    // initialization, with Update applying each batch, so the axis does not try to
                    // correct error built up during the procedure.
                    this.TraceMsg(TraceMsgLevel.TraceEverything, "Initialize phases.");
                    // Position error may result from the initialize phase setup.
                    this.ClearPositionError();
                    this.SetVelocity(0);
                    this.Update();

                    // Mode 1 selects automatic phase initialization, the same mode
                    // InitAxisFromFile programs.
                    this.SetPhaseInitializeMode(1);
                    this.InitializePhase();

                    // Phase initialization may incur position error.
                    this.SetVelocity(0);
                    this.ClearPositionError();
                    this.Update();

                    this.PhasesInitialized = true;
                    return true;
                }
                catch (Exception e)
                {
                    // On failure the axis is brought to zero velocity with its error cleared, and
                    // then ThrowException rethrows with the original message appended.
                    this.ReportException(e);
                    this.SetVelocity(0);
                    this.ClearPositionError();
                    this.Update();
                    ThrowException("Failed to initialize phases: " + e.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Converts amps and amps²·s into register counts using the factors of the commutation mode
        /// currently active. Example in sinusoidal mode: 5 A gives 5 / 0.0004587 ≈ 10900 counts,
        /// and 100 A²·s gives 100 / 0.09230 ≈ 1083 counts, both truncated.
        /// </summary>
        private void SetCurrentFoldbackAmpsByCommutationMode(double continuousCurrentLimit, double energyLimit)
        {
            lock (this.LockObject)
            {
                bool bSinusoidal = this.GetCommutationMode() == 0;

                ushort continuousCurrentLimitCounts = ContinuousCurrentLimitToCounts(bSinusoidal, continuousCurrentLimit);
                ushort energyLimitCounts = EnergyLimitToCounts(bSinusoidal, energyLimit);

                this.TraceMsg(TraceMsgLevel.TraceChatter, "SetCurrentFoldbackAmps(" + continuousCurrentLimit + ", " + energyLimit + ") will set " + continuousCurrentLimitCounts + " , " + energyLimitCounts);

                this.SetCurrentFoldback(Magellan.PMDFoldbackCurrent.PMDFoldbackContinuousCurrentLimit, continuousCurrentLimitCounts);
                this.SetCurrentFoldback(Magellan.PMDFoldbackCurrent.PMDFoldbackI2tThreshold, energyLimitCounts);
            }
        }

        /// <summary>
        /// Load and verify the required configuration parameters.
        /// </summary>
        private void LoadParameterFile(string strFileName)
        {
            List<string> missingRequiredElements = new List<string>();
            Dictionary<string, string> foundOptionalElements = new Dictionary<string, string>();
            string errors = "";

            // Defaults are restored first, so optional elements missing from this file take
            // default values rather than those left by a previously loaded file.
            this.ConfigurationSettings.InitDefaults();
            this.ConfigurationSettingsRead = false;

            // Make sure the file extension is present.
            if (!strFileName.ToUpper().EndsWith(CONFIG_FILE_EXT))
            {
                // Example: "AxisX" becomes "AxisX.XML". The check is made on the upper-cased name,
                // so "axisx.xml" is left as it is.
                strFileName += CONFIG_FILE_EXT;
            }

            bool result = this.ConfigurationSettings.ReadAxisParamFile(strFileName, missingRequiredElements, foundOptionalElements);

            if (!result)
            {
                this.ThrowException("File '" + strFileName + "' could not be read: " + errors);
            }

            // Any missing required element throws after tracing the list, and
            // ConfigurationSettingsRead stays false.
            if (missingRequiredElements.Count > 0)
            {
                string errorMsg = "Warp3 required configuration parameters were missing from '" + strFileName + "': " + string.Join(", ", missingRequiredElements.ToArray());
                this.TraceMsg(TraceMsgLevel.TraceErrors, errorMsg);
                ThrowException(errorMsg, false);
            }

            // These should be optional so default correction later is viable.
            foreach (var kvp in foundOptionalElements)
            {
                // foundOptionalElements holds the optional elements that were absent, each paired
                // with the default value that will be used instead.
                this.TraceMsg(TraceMsgLevel.TraceWarnings, "Warp3 optional configuration parameter '" + kvp.Key + "' was missing from '" + strFileName + "', the default value will be: " + kvp.Value);
            }

            // The cycle time in microseconds is the multiplier times 51.2, truncated to a whole
            // number. Example: a multiplier of 2 gives 102 µs, so CycleTimeSec becomes 0.000102.
            uint ctms = (uint)(this.ConfigurationSettings.CycleTimeMultiplier * MIN_CYCLE_TIME_INTERVAL_MICROSEC);
            // Setting CycleTimeSec here makes the unit conversions usable right after
            // configuration, before InitAxisFromFile replaces it with the sample time read back
            // from the controller.
            this.CycleTimeSec = ctms / 1e6;
            this.ConfigurationSettingsRead = true;
        }

        /// <summary>
        /// Initialize axis with a configuration from XML file.
        /// </summary>
        private bool InitAxisFromFile(string strFileName, bool bReset)
        {
            lock (this.LockObject)
            {
                // The brake is applied before anything is reprogrammed. BrakeOn only traces and
                // returns when I/O is not in use.
                this.BrakeOn();

                this.LastErrorMessage = "";
                // These flags are cleared first, so an exception partway through leaves the axis
                // marked as neither loaded nor phase-initialized.
                this.ParametersLoaded = false;
                this.PhasesInitialized = false;

                this.LoadParameterFile(strFileName); // Sets up internal values.

                bool bInEstop = true;

                // A reset happens on request or when the file sets ResetOnInit. It is followed by
                // a 150 ms pause before further commands are sent.
                if (bReset || this.ConfigurationSettings.ResetOnInit)
                {
                    this.Reset();
                    Thread.Sleep(150);
                }

                // Clear any persistent error flags that might prevent move completions and the BREAK from working.
                this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                // Disable when in error.
                this.SetStopMode(PMDStopMode.AbruptStop);
                // An abrupt stop, applied with Update, ends any motion left over from before the
                // new settings are written.
                this.Update();

                // Clear any persistent error flags that might prevent move completions and the BREAK from working.
                this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                // Clear errors from a step command that we aborted (likely out of step range).
                this.ClearPositionError();
                this.Update();

                this.SetVelocity(0);
                this.Update();

                this.SetProfileMode(Magellan.PMDProfileMode.SCurve);
                this.Update();

                // Turn on power outputs
                this.SetOperatingMode(PMDOperatingModeMask.AxisOn);
                // Power outputs are switched on by the line above, and the events latched while
                // switching are cleared right away.
                this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                this.GetSignalStatus();
                // The sense word is zeroed here, and SetLimitSwitchSenseFromSettings sets the
                // limit and Hall bits from the file further down.
                this.SetSignalSense(0);
                // These four events are routed to the fault output.
                this.SetFaultOutMask(PMDEventMask.InstructionError | PMDEventMask.DriveDisabled | PMDEventMask.OvertemperatureFault | PMDEventMask.BusVoltageFault);
                this.GetSignalStatus();
                this.GetSignalSense();

                // The sample time is written and then read back. CycleTimeSec uses the value the
                // controller returns rather than the one computed, and a zero read-back is treated
                // as failure.
                uint ctms = (uint)(this.ConfigurationSettings.CycleTimeMultiplier * MIN_CYCLE_TIME_INTERVAL_MICROSEC);
                this.SetSampleTime(ctms);
                ctms = this.GetSampleTime();
                if (ctms > 0)
                {
                    this.CycleTimeSec = ctms / 1e6;
                    this.TraceMsg(TraceMsgLevel.TraceEverything, string.Format("Processor cycle time {0} s, legacy client conversion factor {1}.", this.CycleTimeSec, this.ConfigurationSettings._ClientCycleTime));
                }
                else
                {
                    this.ThrowException("Failed to set sample time!");
                }

                // Sets the normal position error limit and action, the limit-switch actions, a
                // disarmed breakpoint 1 and the HSI capture source. It needs CountsPerMM, which
                // LoadParameterFile has provided by this point.
                SetDefaultOperatingParameters();

                // Example: a SettleTime of 0.01 s at 102 µs per cycle gives 98 cycles.
                // SettleWindow and TrackingWindow are converted from mm to counts and then cut to
                // 16 bits.
                this.SetSettleTime((ushort)this.SecondsToCycles(this.ConfigurationSettings.SettleTime));
                this.SetSettleWindow((ushort)this.MmToCounts(this.ConfigurationSettings.SettleWindow));
                this.SetTrackingWindow((ushort)this.MmToCounts(this.ConfigurationSettings.TrackingWindow));

                this.SetActualPositionUnits((ushort)PMDActualPositionUnits.StepsOrCounts);

                this.SetStartVelocity(0);
                this.SetEncoderSource((ushort)PMDEncoderSource.PMDEncoderSourceIncremental);
                this.SetEncoderToStepRatio(1, 1);
                this.SetGearMaster((ushort)PMDGearMaster.Master, 0);
                this.SetGearRatio(0);

                this.SetPositionLoop(PMDPositionLoop.PMDPL_Kp, this.ConfigurationSettings.Kp);
                this.SetPositionLoop(PMDPositionLoop.PMDPL_Ki, this.ConfigurationSettings.Ki);
                this.SetPositionLoop(PMDPositionLoop.PMDPL_ILim, this.ConfigurationSettings.Ilim);
                this.SetPositionLoop(PMDPositionLoop.PMDPL_Kd, this.ConfigurationSettings.Kd);
                this.SetPositionLoop(PMDPositionLoop.PMDPL_DTime, this.ConfigurationSettings.Dtime);
                // Kout is given as a percentage in the file and scaled to a 16-bit fraction, so 50
                // becomes about 32767.
                this.SetPositionLoop(PMDPositionLoop.PMDPL_Kout, this.ConfigurationSettings.Kout * 65535 / 100);
                this.SetPositionLoop(PMDPositionLoop.PMDPL_Kvff, this.ConfigurationSettings.Kvff);
                this.SetPositionLoop(PMDPositionLoop.PMDPL_Kaff, this.ConfigurationSettings.Kaff);

                // Ensure filters are disabled.
                this.SetPositionLoop(PMDPositionLoop.PMDPL_Biquad1EnableFilter, 0);
                this.SetPositionLoop(PMDPositionLoop.PMDPL_Biquad2EnableFilter, 0);

                // Bias is cleared and the motor limit set to the full configured MotorLimit. The
                // previous values returned by both calls are not used.
                double motorBiasPrev = 0.0;
                this.SetMotorBiasFraction(0.0, out motorBiasPrev);

                double motorLimitPrev = 0.0;
                this.SetMotorLimitFraction(1.0, true, out motorLimitPrev);

                // Motion complete is judged from the actual position, and no controller interrupts
                // are enabled.
                this.SetMotionCompleteMode(PMDMotionCompleteMode.ActualPosition);
                this.SetInterruptMask(PMDEventMask.None);

                this.GetSignalStatus();
                this.GetSignalSense();

                this.SetLimitSwitchSenseFromSettings(); // Sense based on axis configuration.

                this.GetSignalStatus();
                this.GetSignalStatus();
                this.GetSignalSense();

                this.SetPhaseCounts(this.ConfigurationSettings.PhaseCounts);
                // Commutation is fixed to sinusoidal here, so
                // SetCurrentFoldbackAmpsByCommutationMode below applies the sinusoidal per-count
                // factors during initialization.
                this.SetCommutationMode(0); // Sinusoidal, not Hall
                this.SetPhaseCorrectionMode(this.ConfigurationSettings.PhaseCorrectionOn ? (ushort)1 : (ushort)0);
                this.SetPhaseInitializeMode(1);    // 1 is automatic phase init
                this.SetPhaseInitializeTime((ushort)this.SecondsToCycles(this.ConfigurationSettings.PhaseInitializeTime));
                // PhasePrescaleOn is cast straight to the prescale enum, so the file's value must
                // be one that this enum defines.
                this.SetPhasePrescale((Magellan.PMDPhasePrescaleMode)this.ConfigurationSettings.PhasePrescaleOn);

                // Cancel timeout and reset breakpoint action.
                this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint1, 0x0);
                // Both breakpoints are zeroed and disarmed, which drops any motion timeout on
                // breakpoint 2 and any back-off or index trigger on breakpoint 1 left from before.
                this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint2, 0x0);
                this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint1, Magellan.PMDAxisIndex.PMDAxis1, Magellan.PMDBreakpointAction.None, Magellan.PMDBreakpointTrigger.None);
                this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint2, Magellan.PMDAxisIndex.PMDAxis1, Magellan.PMDBreakpointAction.None, Magellan.PMDBreakpointTrigger.None);

                // Temperature in °C is scaled by 256, so a limit of 70 °C is written as 17920.
                this.SetOverTemperatureLimit(this.TemperatureToCounts(this.ConfigurationSettings.OverTemperatureLimit));

                // Override default auxiliary encoder setting.
                this.SetAuxiliaryEncoderSource(0, 0);

                // The 20 kHz option writes 5000, and otherwise 10000 is written. The controller
                // takes these values as they are.
                this.SetPWMFrequency((ushort)(this.ConfigurationSettings.PWMFrequency20KHZ ? 5000 : 10000));
                // 1 selects the FOC current loop and 0 the direct mode. The FOC gains and the
                // phase A/B gains below are written in either mode.
                this.SetCurrentControlMode((ushort)(this.ConfigurationSettings.FOCCurrentLoop ? 1 : 0));
                this.SetFOC(Magellan.PMDFOC.PMDFOCBoth, Magellan.PMDFOCParameter.PMDFOCProportionalGain, this.ConfigurationSettings.KpCurrentFOC);
                this.SetFOC(Magellan.PMDFOC.PMDFOCBoth, Magellan.PMDFOCParameter.PMDFOCIntegralGain, this.ConfigurationSettings.KiCurrentFOC);
                this.SetFOC(Magellan.PMDFOC.PMDFOCBoth, Magellan.PMDFOCParameter.PMDFOCIntegralSumLimit, this.ConfigurationSettings.IlimCurrentFOC);
                // Field/Phase AB PID loop parameters when currentControlMode is PMDCurrentControlModeFOC; Phase A/B PID loop parameters when currentControlMode is PMDCurrentControlModeDirect
                this.SetCurrentLoop(Magellan.PMDCurrentLoop.PMDCurrentLoopBoth, Magellan.PMDCurrentLoopParameter.PMDCurrentLoopProportionalGain, this.ConfigurationSettings.KpCurrentPhaseAB);
                this.SetCurrentLoop(Magellan.PMDCurrentLoop.PMDCurrentLoopBoth, Magellan.PMDCurrentLoopParameter.PMDCurrentLoopIntegralGain, this.ConfigurationSettings.KiCurrentPhaseAB);
                this.SetCurrentLoop(Magellan.PMDCurrentLoop.PMDCurrentLoopBoth, Magellan.PMDCurrentLoopParameter.PMDCurrentLoopIntegralSumLimit, this.ConfigurationSettings.IlimCurrentPhaseAB);

                // Volts are converted at 0.0013612 V per count, so 48 V is written as 35263
                // counts.
                this.SetBusVoltageLimits(Magellan.PMDVoltageLimit.PMDOvervoltageLimit, this.VoltageToCounts(this.ConfigurationSettings.OverVoltageLimit));
                this.SetBusVoltageLimits(Magellan.PMDVoltageLimit.PMDUndervoltageLimit, this.VoltageToCounts(this.ConfigurationSettings.UnderVoltageLimit));

                this.SetCurrentFoldbackAmpsByCommutationMode(this.ConfigurationSettings.I2CurrentLimit, this.ConfigurationSettings.I2EnergyThreshold);
                // A current foldback event disables the motor output, which GetAxisReady then
                // reports through the OverCurrent or OutputDisabled results.
                this.SetEventAction(Magellan.PMDEventActionEvent.CurrentFoldback, Magellan.PMDEventAction.DisableMotorOutput);

                this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                this.Update();

                // Reached only if every command above returned without throwing.
                // GetMotionParametersInitialized also requires this flag.
                this.ParametersLoaded = true;

                this.TraceMsg(TraceMsgLevel.TraceStatus, string.Format("Configuration parameters loaded from '{0}'. HomeVelocity {1} mm/s, CountsPerMM {2} cts/mm.", strFileName, this.ConfigurationSettings.HomeVelocity, this.ConfigurationSettings.CountsPerMM));
                // The E-stop is sampled after loading, so phase initialization is skipped, rather
                // than throwing, while the stop is pressed.
                bInEstop = IsEmergencyStop(this.GetSignalStatus());
                this.GetActivityStatus();
                this.GetEventStatus();

                // Only do this if the axis is not otherwise in an error state.
                if (this.ConfigurationSettings.InitializePhaseOnInit && !bInEstop)
                {
                    // Forces a run, since PhasesInitialized was cleared at the start of this
                    // method.
                    this.InitializePhaseFromSettings(true);
                }

                // Failures surface as exceptions, so the only value returned is true.
                return true;
            }
        }
        #region IO Functions

        /// <summary>
        /// Reads one of five inputs, and a 0 bit is reported as true, so the inputs behave as
        /// active low. Bits 0 to 3 come from the inputs peripheral word, and bit 4 comes from the
        /// capture input signal.
        /// </summary>
        private void GetInput(byte bitIndex, out bool bitValue, bool bOwnPeriphHandle = true)
        {
            lock (this.LockObject)
            {
                if (!this.UseIO)
                {
                    this.ThrowException("Warp3 instance does not support I/O.");
                }

                // bitIndex is a byte, so only the upper bound matters. An index of 5 or more
                // throws.
                if (bitIndex < 0 || bitIndex >= NUM_GPIO_PER_WARP3)
                {
                    this.ThrowException("Bit index out of range.");
                }

                // For bit 4, the capture source is switched to Home and the CaptureInput sense bit
                // cleared for the read, and then the old sense word is restored. The capture
                // source is left at Home afterwards.
                if (bitIndex == 4)
                {
                    this.GetCaptureSource();
                    this.SetCaptureSource(PMDCaptureSource.Home);

                    ushort senseWas = this.GetSignalSense();
                    // Ensure sensors are active-low.
                    this.SetSignalSense((ushort)(senseWas & ~(ushort)PMDSignalMask.CaptureInput));
                    Magellan.PMDSignalMask status = this.GetSignalStatus();
                    bitValue = ((ushort)status & (ushort)PMDSignalMask.CaptureInput) == 0;

                    this.SetSignalSense(senseWas);  // Restore last.
                }
                else
                {
                    // Callers that keep the inputs handle open across several reads pass false, so
                    // the handle is not opened and closed here.
                    if (bOwnPeriphHandle)
                    {
                        if (!this.magellanConnectionHelper.InputsPeriphHandle.Open(this.magellanConnectionHelper.CoreDeviceHandle))
                        {
                            ThrowException("Failed to initialize input device handle, OpenError = " + this.magellanConnectionHelper.InputsPeriphHandle.LastOpenError);
                        }
                    }

                    ushort inputMask;
                    try
                    {
                        inputMask = (ushort)this.PeriphRead(this.magellanConnectionHelper.InputsPeriphHandle.GetHandle(), 0, 1)[0];
                    }
                    finally
                    {
                        if (bOwnPeriphHandle)
                        {
                            this.magellanConnectionHelper.InputsPeriphHandle.Close();
                        }
                    }

                    // Example: an inputMask of 0b10110 read for bit 1 gives (mask & 0b10) != 0, so
                    // the input reads false.
                    bitValue = (inputMask & (0x1 << bitIndex)) == 0;
                }
            }
        }

        /// <summary>
        /// Set GPIO output value.
        /// </summary>
        private void SetOutput(byte bitIndex, bool bitValue, bool bOwnPeripherialHandle = true)
        {
            lock (this.LockObject)
            {
                if (!this.UseIO)
                {
                    ThrowException("Warp3 instance does not support I/O.");
                }

                // outputBitMask maps an index to its hardware bit, with index 5 the brake; for
                // example, index 2 maps to 16. Indices above 5 throw from the list. The requested
                // state is stored in outputBitStates before the write, so a failed write still
                // leaves the new state recorded.
                ushort mask = this.outputBitMask[bitIndex];
                // The written word carries the bit in its high byte in every case, and also in its
                // low byte when turning the output off. Example: output 2 on writes 0x1000, and
                // off writes 0x1010.
                ushort outputMask = (ushort)(mask << 8);
                if (!bitValue)
                {
                    outputMask += mask;
                }

                // Record the want
                this.outputBitStates[bitIndex] = bitValue;

                if (bOwnPeripherialHandle)
                {
                    if (!this.magellanConnectionHelper.OutputsPeriphHandle.Open(this.magellanConnectionHelper.CoreDeviceHandle))
                    {
                        ThrowException("Failed to initialize output device handle, OpenError = " + this.magellanConnectionHelper.OutputsPeriphHandle.LastOpenError);
                    }
                }

                try
                {
                    this.PeriphWrite(this.magellanConnectionHelper.OutputsPeriphHandle.GetHandle(), new short[] { (short)outputMask }, 0, 1);
                }
                finally
                {
                    if (bOwnPeripherialHandle)
                    {
                        this.magellanConnectionHelper.OutputsPeriphHandle.Close();
                    }
                }
            }
        }

        #endregion IO Functions

        // Generic position error. Motions beyond this limit will disable the motor output.
        private MMAxisQueryResult SetPositionErrorMode(bool motionPositionErrorMode = true)
        {
            // Called with the controller lock held by most callers. The lock is reentrant, so
            // nesting it here is allowed.
            lock (this.LockObject)
            {
                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // Normal moves use PosnErrorLimit and the hard-stop search uses
                    // HomePosnErrorLimit. In both cases a motion error disables the motor output.
                    // Example: 0.5 mm at 1000 counts/mm sets a limit of 500 counts.
                    if (motionPositionErrorMode)
                    {
                        this.SetPositionErrorLimit((uint)this.MmToCounts(this.ConfigurationSettings.PosnErrorLimit));
                        this.SetEventAction(PMDEventActionEvent.MotionError, PMDEventAction.DisableMotorOutput);
                    }
                    else
                    {
                        this.SetPositionErrorLimit((uint)this.MmToCounts(this.ConfigurationSettings.HomePosnErrorLimit));
                        this.SetEventAction(PMDEventActionEvent.MotionError, PMDEventAction.DisableMotorOutput);
                    }

                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        /// <summary>
        /// Restores the baseline that the search routines and Enable rely on: the normal position
        /// error limit, limit-switch actions taken from LimitsEnabled, a disarmed breakpoint 1 and
        /// the HSI capture source. Breakpoint 2, which holds the motion timeout, is left as it is.
        /// </summary>
        private void SetDefaultOperatingParameters()
        {
            this.SetPositionErrorMode();
            this.SetEventAction(PMDEventActionEvent.NegativeLimit, this.ConfigurationSettings.LimitsEnabled ? PMDEventAction.AbruptStop : PMDEventAction.None);
            this.SetEventAction(PMDEventActionEvent.PositiveLimit, this.ConfigurationSettings.LimitsEnabled ? PMDEventAction.AbruptStop : PMDEventAction.None);
            this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint1, 0);
            this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint1, PMDAxisIndex.PMDAxis1, PMDBreakpointAction.None, PMDBreakpointTrigger.None);

            this.SetCaptureSource(PMDCaptureSource.HSI);
        }

        /// <summary>
        /// Examine various status indicators to see if a move has completed, declaring a result in the process.
        /// </summary>
        /// <param name="activityStatus">Controller status bits.</param>
        /// <param name="eventStatus">Controller event bits.</param>
        /// <param name="signalStatus">Controller signal bits.</param>
        /// <param name="timeout">Optional timeout for the move operation.</param>
        private MMAxisMotionResult TestMotionComplete(Magellan.PMDActivityMask activityStatus, Magellan.PMDEventMask eventStatus, Magellan.PMDSignalMask signalStatus, DateTime? timeout = null, bool takeDefaultAction = true)
        {
            // Classifies one poll of status words from the search loops. The result ranks faults
            // above timeout, and timeout above motion.
            MMAxisMotionResult motionResult = MMAxisMotionResult.OKReady;

            bool timedOut = false;

            // The deadline is evaluated first but ranks below the faults, so an axis that has
            // faulted reports the fault even after the deadline has passed.
            if (timeout != null && System.DateTime.Compare(DateTime.Now, (DateTime)timeout) > 0)
            {
                timedOut = true;
            }

            // Priority order: E-stop, then commutation, bus voltage or instruction faults, then
            // motion error, current foldback, timeout, in motion, and finally ready. Example:
            // MotionError and CurrentFoldback both latched gives MotionError.
            if (IsEmergencyStop(signalStatus))
            {
                motionResult = MMAxisMotionResult.EmergenceStop;
            }
            else if ((eventStatus & (Magellan.PMDEventMask.CommutationError | Magellan.PMDEventMask.BusVoltageFault | Magellan.PMDEventMask.InstructionError)) != 0)
            {
                motionResult = MMAxisMotionResult.Fault;
            }
            else if ((eventStatus & Magellan.PMDEventMask.MotionError) != 0)
            {
                motionResult = MMAxisMotionResult.MotionError;
            }
            else if ((eventStatus & Magellan.PMDEventMask.CurrentFoldback) != 0)
            {
                motionResult = MMAxisMotionResult.OverCurrent;
            }
            else if (timedOut)
            {
                motionResult = MMAxisMotionResult.Timeout;
            }
            else if (IsInMotion(activityStatus))
            {
                motionResult = MMAxisMotionResult.InMotion;
            }
            else
            {
                motionResult = MMAxisMotionResult.OKReady;
            }

            // The default action for failure results is a smooth stop, a 100 ms pause, an event
            // reset and a position-error clear. The timeout path also resets events before
            // stopping.
            if (takeDefaultAction)
            {
                switch (motionResult)
                {
                    case MMAxisMotionResult.EmergenceStop:
                    case MMAxisMotionResult.Fault:
                    case MMAxisMotionResult.MotionError:
                    case MMAxisMotionResult.OverCurrent:
                    case MMAxisMotionResult.StopMotionFlag:
                        this.SetStopMode(PMDStopMode.SmoothStop);
                        this.Update();
                        System.Threading.Thread.Sleep(100);
                        this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                        this.ClearPositionError();
                        this.Update();
                        break;

                    case MMAxisMotionResult.Timeout:
                        this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                        this.SetStopMode(PMDStopMode.SmoothStop);
                        this.Update();
                        System.Threading.Thread.Sleep(100);
                        this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                        this.ClearPositionError();
                        this.Update();
                        break;

                    default:
                        break;
                }
            }

            // LastErrorMessage receives the result name even when the result is OKReady or InMotion.
            this.LastErrorMessage = motionResult.ToString();
            return motionResult;
        }

        /// <summary>
        /// Move off any limit that is active.
        /// </summary>
        /// <param name="posLimit">Positive or negative limit.</param>
        /// <param name="velocityCounts">A slow reversal velocity in counts.</param>
        /// <param name="accelCounts">Moderate motion profile parameter.</param>
        /// <param name="motionResult">If the function failed, this is the resulting error.</param>
        /// <returns>True if the limit is or becomes inactive.</returns>
        private bool BackOffLimitByCounts(bool posLimit, int velocityCounts, uint accelCounts, out MMAxisMotionResult motionResult)
        {
            // The result starts as UndefinedError and is only overwritten inside the loop, so the
            // path where no limit is active returns true while motionResult stays UndefinedError.
            motionResult = MMAxisMotionResult.UndefinedError;

            lock (this.LockObject)
            {
                bool bMoveOffOfLimitSuccessful = false;
                string failureMsg = "";

                try
                {
                    PMDSignalMask status = this.GetSignalStatus();
                    bool bIsOnLimit = IsOnLimit(posLimit, status);
                    // If the axis is not on the limit, that counts as success without any motion.
                    if (bIsOnLimit)
                    {
                        this.TraceMsg(TraceMsgLevel.TraceStatus, string.Format("Attempting to back off {0} limit.", posLimit ? "Positive" : "Negative"));

                        // Run in the opposite direction slowly to back off limit switch.
                        this.ClearStopMotionFlag();

                        // Velocity is made positive and then negated for the positive limit, so
                        // the axis drives away from whichever limit it sits on. The same
                        // acceleration value is used for speeding up and slowing down.
                        velocityCounts = Math.Abs(velocityCounts);
                        string direction = "";
                        this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                        int limitEvent = 0;

                        if (posLimit)
                        {
                            // The action of the limit being left is turned off so the move can
                            // start while that limit is active, and the opposite limit is set to
                            // stop abruptly.
                            this.SetEventAction(Magellan.PMDEventActionEvent.PositiveLimit, Magellan.PMDEventAction.None);
                            this.SetEventAction(Magellan.PMDEventActionEvent.NegativeLimit, Magellan.PMDEventAction.AbruptStop);
                            velocityCounts = -velocityCounts;
                            direction = "positive";
                            // The limit bit is placed in both the upper and lower 16 bits of the
                            // breakpoint value, so a bit b gives (b << 16) | b for the
                            // signal-status breakpoint set below.
                            limitEvent = ((int)PMDSignalMask.PositiveLimit << 16) | (int)PMDSignalMask.PositiveLimit;
                        }
                        else
                        {
                            this.SetEventAction(Magellan.PMDEventActionEvent.NegativeLimit, Magellan.PMDEventAction.None);
                            this.SetEventAction(Magellan.PMDEventActionEvent.PositiveLimit, Magellan.PMDEventAction.AbruptStop);
                            direction = "negative";
                            limitEvent = ((int)PMDSignalMask.NegativeLimit << 16) | (int)PMDSignalMask.NegativeLimit;
                        }

                        PMDEventMask eventStatus = this.GetEventStatus();
                        PMDActivityMask activityStatus = this.GetActivityStatus();

                        this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint1, limitEvent);
                        this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint1, Magellan.PMDAxisIndex.PMDAxis1, Magellan.PMDBreakpointAction.AbruptStop, Magellan.PMDBreakpointTrigger.SignalStatus);

                        eventStatus = this.GetEventStatus();
                        activityStatus = this.GetActivityStatus();

                        this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                        // Velocity contouring from a start velocity of zero, at the slow velocity
                        // passed in, applied with a single Update.
                        this.SetOperatingMode(PMDOperatingModeMask.TrajectoryEnabled);
                        this.SetProfileMode(Magellan.PMDProfileMode.VelocityContouring);
                        this.SetStartVelocity(0);
                        this.SetAcceleration(accelCounts);
                        this.SetDeceleration(accelCounts);
                        this.SetVelocity(velocityCounts);
                        this.Update();

                        // The back-off has BACKOFF_LIMITSWITCH_TIMELIMIT seconds before
                        // TestMotionComplete starts returning Timeout.
                        DateTime timeout = System.DateTime.Now.AddSeconds(BACKOFF_LIMITSWITCH_TIMELIMIT);
                        do
                        {
                            status = this.GetSignalStatus();

                            eventStatus = this.GetEventStatus();
                            activityStatus = this.GetActivityStatus();

                            // The loop ends on any result other than InMotion. Once the breakpoint
                            // has stopped the axis, TestMotionComplete no longer sees motion and
                            // returns OKReady.
                            motionResult = this.TestMotionComplete(activityStatus, eventStatus, status, timeout);

                            this.PostMotorActivityEvent(
                                                        "Move off " + direction + " limit.",
                                                        activityStatus,
                                                        eventStatus,
                                                        status);

                            System.Threading.Thread.Sleep(_moveToHomeMotionCompleteLoopIntervalMS);
                        }
                        while (motionResult == MMAxisMotionResult.InMotion);

                        failureMsg = motionResult.ToString();
                        eventStatus = this.GetEventStatus();

                        this.SetStopMode(PMDStopMode.AbruptStop);
                        this.Update();
                        this.ClearStopMotionFlag();

                        // Success needs all three conditions: the loop ended with OKReady, the
                        // limit now reads inactive, and breakpoint 1 latched its event, which ties
                        // the stop to the limit being released.
                        bMoveOffOfLimitSuccessful = (motionResult == MMAxisMotionResult.OKReady)
                            && !IsOnLimit(posLimit, this.GetSignalStatus())
                            && ((eventStatus & PMDEventMask.Breakpoint1) != 0);

                        this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint1, 0x0);
                        this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint1, Magellan.PMDAxisIndex.PMDAxis1, Magellan.PMDBreakpointAction.None, Magellan.PMDBreakpointTrigger.None);

                        TraceMsgLevel tMsgLvl = bMoveOffOfLimitSuccessful ? TraceMsgLevel.TraceChatter : TraceMsgLevel.TraceErrors;
                        this.TraceMsg(tMsgLvl, "Move off limit completion: " + (bMoveOffOfLimitSuccessful ? "Successful" : "Failed") + " (" + failureMsg + ").");
                    }
                    else
                    {
                        this.TraceMsg(TraceMsgLevel.TraceStatus, string.Format("Backing off {0} limit not required.", posLimit ? "Positive" : "Negative"));
                        bMoveOffOfLimitSuccessful = true;
                    }
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    bMoveOffOfLimitSuccessful = false;
                }

                // Whatever happened, both limit actions are turned off, events cleared and the
                // sense word restored. The defaults then set the limit actions back from
                // LimitsEnabled.
                this.SetEventAction(Magellan.PMDEventActionEvent.NegativeLimit, Magellan.PMDEventAction.None);
                this.SetEventAction(Magellan.PMDEventActionEvent.PositiveLimit, Magellan.PMDEventAction.None);
                this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                this.SetLimitSwitchSenseFromSettings();

                SetDefaultOperatingParameters();
                return bMoveOffOfLimitSuccessful;
            }

        }

        /// <summary>
        /// Move until a limit switch is reached.
        /// </summary>
        /// <param name="limit">Direction of the limit to search for.</param>
        /// <param name="velocity">preferred motion rate, mm/s</param>
        /// <param name="accel">How it accelerates to reach motion rate, mm/s^2</param>
        /// <param name="decel">How it decelerates to reach a stop or end position, mm/s^2</param>
        /// <param name="timeoutSec">Cutoff time.</param>
        /// <returns>A result that indicates where in the process a fault occurred.</returns>
        public MMAxisMotionResult MoveToLimit(MMAxisDirection limit, double velocity, double accel, double decel, double timeoutSec = 100)
        {
            // True when the search is for the positive limit. IsOnLimit(!onCorrectLimit, ...)
            // therefore tests the opposite limit.
            bool onCorrectLimit = limit == MMAxisDirection.Positive;

            double jerk = 0.0;
            // Clamps velocity, accel and decel to the configured maximums before converting. Jerk
            // is passed as zero.
            this.LimitToMaxVelocity(ref velocity, ref accel, ref decel, ref jerk);
            RawMotionParams motionParams = this.ToRawMotionParams(0.0, velocity, accel, decel, jerk);

            MMAxisMotionResult motionResult = MMAxisMotionResult.UndefinedError;

            lock (this.LockObject)
            {
                string failureMsg = "";
                bool bMoveOffOfLimitSuccessful = false;

                try
                {
                    this.TraceMsg(TraceMsgLevel.TraceChatter, string.Format("Move to {0} limit. Velocity {1} mm/s, accel {2} mm/s2, decel {3} mm/s2, timeout {4} s.", limit.ToString(), velocity, accel, decel, timeoutSec));

                    // Phases are initialized only if that has not been done yet. An E-stop throws
                    // here and is caught below as UndefinedError.
                    this.InitializePhaseFromSettings(false);

                    this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                    PMDEventAction pPositiveAction = PMDEventAction.None;
                    PMDEventAction pNegativeAction = PMDEventAction.None;
                    // Reaching the limit being searched stops the axis, abruptly or smoothly
                    // according to HomeAbruptStop. The other limit has no action during the
                    // search.
                    PMDEventAction limOfInterst = this.ConfigurationSettings.HomeAbruptStop ? PMDEventAction.AbruptStop : PMDEventAction.SmoothStop;
                    string moveDescrip = "";

                    motionParams.Velocity = Math.Abs(motionParams.Velocity);
                    if (onCorrectLimit)
                    {
                        pPositiveAction = limOfInterst;
                        pNegativeAction = PMDEventAction.None;
                        moveDescrip = "Searching for positive limit.";
                    }
                    else
                    {
                        // For the negative direction the velocity is negated and accel and decel
                        // are swapped, as MoveToStop, MoveToIndex and MoveConstant also do.
                        motionParams.Velocity = -motionParams.Velocity;
                        pPositiveAction = PMDEventAction.None;
                        pNegativeAction = limOfInterst;
                        moveDescrip = "Searching for negative limit.";

                        uint tempDecel = motionParams.Decel;
                        motionParams.Decel = motionParams.Accel;
                        motionParams.Accel = tempDecel;
                    }

                    this.SetEventAction(Magellan.PMDEventActionEvent.PositiveLimit, pPositiveAction);
                    this.SetEventAction(Magellan.PMDEventActionEvent.NegativeLimit, pNegativeAction);

                    this.SetOperatingMode(PMDOperatingModeMask.TrajectoryEnabled);
                    this.SetProfileMode(Magellan.PMDProfileMode.VelocityContouring);

                    this.SetStartVelocity(0);
                    this.SetAcceleration(motionParams.Accel);
                    this.SetDeceleration(motionParams.Decel);
                    this.SetVelocity(motionParams.Velocity);
                    this.Update();

                    this.ClearStopMotionFlag();

                    // Starting at 1200 / 200 = 6 and decremented after each check, the counter
                    // becomes negative after the seventh poll. From the eighth poll on, sitting on
                    // the opposite limit ends the search as UndefinedError, after roughly 1.6 s.
                    int homingWatchdogMs = 1200;
                    int homingWatchdog = homingWatchdogMs / _moveToHomeMotionCompleteLoopIntervalMS;

                    DateTime timeout = System.DateTime.Now.AddSeconds(timeoutSec);
                    int maxPosError = 0;
                    PMDSignalMask status;
                    PMDEventMask eventStatus;
                    PMDActivityMask activityStatus;
                    do
                    {
                        status = this.GetSignalStatus();
                        eventStatus = this.GetEventStatus();
                        activityStatus = this.GetActivityStatus();

                        // The largest absolute position error seen during the search is kept only
                        // for the failure trace below.
                        maxPosError = Math.Max(maxPosError, Math.Abs(this.GetPositionError()));
                        motionResult = this.TestMotionComplete(activityStatus, eventStatus, status, timeout);

                        this.PostMotorActivityEvent(
                                                     moveDescrip,
                                                     activityStatus,
                                                     eventStatus,
                                                     status);

                        System.Threading.Thread.Sleep(_moveToHomeMotionCompleteLoopIntervalMS);

                        // Backstop check for failure: sitting on the opposite limit for too long.
                        if (IsOnLimit(!onCorrectLimit, status) && homingWatchdog < 0)
                        {
                            motionResult = MMAxisMotionResult.UndefinedError;
                        }

                        homingWatchdog--;

                        // A stop request overrides whatever TestMotionComplete returned for this
                        // poll.
                        if (this._stopMotionFlag)
                        {
                            this.TraceMsg(TraceMsgLevel.TraceChatter, "StopMotion flag is active in MoveToLimit.");
                            motionResult = MMAxisMotionResult.StopMotionFlag;
                        }
                    }
                    while (motionResult == MMAxisMotionResult.InMotion);

                    failureMsg = motionResult.ToString();

                    // The abrupt stop is issued however the loop ended, so the axis is halted
                    // before its state is inspected.
                    this.SetStopMode(PMDStopMode.AbruptStop);
                    this.Update();
                    this.ClearStopMotionFlag();

                    status = this.GetSignalStatus();

                    MMAxisMotionResult moveToPosResult = MMAxisMotionResult.UndefinedError;
                    // Any end other than OKReady only traces. bMoveOffOfLimitSuccessful stays
                    // false, and moveToPosResult, still UndefinedError, is returned.
                    if (motionResult != MMAxisMotionResult.OKReady)
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, string.Format("Problem encountered while searching for {0} limit: {1}.", limit.ToString(), failureMsg));

                        double cycleMm = this.CountsToMm(maxPosError);
                        double cycleLimitMm = this.CountsToMm((int)this.GetPositionErrorLimit());
                        this.TraceMsg(TraceMsgLevel.TraceChatter, "Position error is {0:F3} mm and the error limit is {1:F3} mm, the event status is: {2}", cycleMm, cycleLimitMm, eventStatus.ToString());
                    }
                    else if (IsOnLimit(!onCorrectLimit, status))
                    {
                        // Ending on the opposite limit means the limit wiring or the search
                        // direction is reversed. The axis backs off that limit without setting
                        // bMoveOffOfLimitSuccessful.
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Limits appear to be reversed.");
                        // The back-off uses a quarter of the search velocity and acceleration.
                        // BackOffLimitByCounts takes the absolute velocity, so the negative value
                        // from a negative search is acceptable.
                        this.BackOffLimitByCounts(!onCorrectLimit, motionParams.Velocity / 4, motionParams.Accel / 4, out moveToPosResult);
                    }
                    else if (IsOnLimit(onCorrectLimit, status))
                    {
                        this.TraceMsg(TraceMsgLevel.TraceChatter, "Reached limit successfully.");
                        // Move off of the limit switch until the limit switch is released
                        bMoveOffOfLimitSuccessful = this.BackOffLimitByCounts(onCorrectLimit, motionParams.Velocity / 4, motionParams.Accel / 4, out moveToPosResult);
                    }

                    // Restores the limit actions and the rest of the baseline before the result is
                    // reported.
                    SetDefaultOperatingParameters();

                    if (bMoveOffOfLimitSuccessful)
                    {
                        this.PostMotorActivityEvent("Found correct limit.", activityStatus, eventStatus, status);
                        this.TraceMsg(TraceMsgLevel.TraceChatter, "Move to limit finished.");
                        return MMAxisMotionResult.OKReady;
                    }
                    else
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, string.Format("Failed to find {0} limit: {1}.", limit.ToString(), moveToPosResult.ToString()));
                        return moveToPosResult;
                    }
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                SetDefaultOperatingParameters();

                return MMAxisMotionResult.UndefinedError;
            }
        }

        /// <summary>
        /// Homes against a mechanical stop. Limit actions are off and the homing position error
        /// limit applies. Success means the search ended in a motion error that disabled the
        /// output, after which the axis is enabled again.
        /// </summary>
        private MMAxisMotionResult MoveToStop(MMAxisDirection limit, double velocity, double accel, double decel, double timeoutSec)
        {
            bool bPositive = (limit == MMAxisDirection.Positive);
            RawMotionParams motionParams = this.ToRawMotionParams(0.0, velocity, accel, decel, 0);
            MMAxisMotionResult motionResult = MMAxisMotionResult.UndefinedError;

            lock (this.LockObject)
            {
                this.TraceMsg(TraceMsgLevel.TraceChatter, string.Format("Move to {0} stop. Velocity {1} mm/s, accel {2} mm/s2, decel {3} mm/s2, timeout {4} s.", limit.ToString(), velocity, accel, decel, timeoutSec));

                this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                string searchingDescrip = "";

                // Only the magnitude is used, and the sign comes from the requested direction.
                int motionVelocity = Math.Abs(motionParams.Velocity);

                if (bPositive)
                {
                    searchingDescrip = "Searching for positive stop.";
                }
                else
                {
                    motionVelocity = -motionVelocity;
                    searchingDescrip = "Searching for negative stop.";
                    uint tempDecel = motionParams.Decel;
                    motionParams.Decel = motionParams.Accel;
                    motionParams.Accel = tempDecel;
                }

                this.SetEventAction(Magellan.PMDEventActionEvent.PositiveLimit, PMDEventAction.None);
                this.SetEventAction(Magellan.PMDEventActionEvent.NegativeLimit, PMDEventAction.None);

                this.SetEventAction(Magellan.PMDEventActionEvent.MotionError, PMDEventAction.AbruptStop);  // Running into the stop raises a motion error.
                // SetPositionErrorMode(false) also sets the motion-error action to
                // DisableMotorOutput, replacing the AbruptStop written on the line above. The
                // check for OutputDisabled further down relies on that.
                this.SetPositionErrorMode(false);

                this.SetOperatingMode(PMDOperatingModeMask.TrajectoryEnabled);
                this.SetProfileMode(Magellan.PMDProfileMode.VelocityContouring);

                this.SetStartVelocity(0);
                this.SetAcceleration(motionParams.Accel);
                this.SetDeceleration(motionParams.Decel);
                this.SetVelocity(motionVelocity);
                this.Update();

                this.ClearStopMotionFlag();
                this.GetDriveFaultStatus();

                bool bMoveOffOfLimitSuccessful = false;
                DateTime timeout = System.DateTime.Now.AddSeconds(timeoutSec);
                PMDSignalMask status;
                PMDEventMask eventStatus;
                PMDActivityMask activityStatus;
                do
                {
                    status = this.GetSignalStatus();
                    eventStatus = this.GetEventStatus();
                    activityStatus = this.GetActivityStatus();

                    motionResult = this.TestMotionComplete(activityStatus, eventStatus, status, timeout);

                    this.PostMotorActivityEvent(
                                                 searchingDescrip,
                                                 activityStatus,
                                                 eventStatus,
                                                 status);

                    System.Threading.Thread.Sleep(_moveToHomeMotionCompleteLoopIntervalMS);

                    if (this._stopMotionFlag)
                    {
                        this.TraceMsg(TraceMsgLevel.TraceChatter, "StopMotion flag is active in MoveToStop.");
                        motionResult = MMAxisMotionResult.StopMotionFlag;
                    }
                }
                while (motionResult == MMAxisMotionResult.InMotion);

                this.SetStopMode(PMDStopMode.AbruptStop);
                this.Update();
                this.ClearStopMotionFlag();

                // Here a MotionError is the expected way for the search to finish, since it shows
                // the axis has pushed into the stop.
                bMoveOffOfLimitSuccessful = (motionResult == MMAxisMotionResult.MotionError);

                // Restore the default settings.
                this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                this.SetDefaultOperatingParameters();

                // After the defaults are restored, the axis must read OutputDisabled. Any other
                // state, OKReady included, is treated as failure.
                if (this.GetAxisReady(out motionResult) != MMAxisQueryResult.OK)
                {
                    return MMAxisMotionResult.NotConnected;
                }

                if (motionResult != MMAxisMotionResult.OutputDisabled)
                {
                    return MMAxisMotionResult.UndefinedError;
                }

                if (bMoveOffOfLimitSuccessful)
                {
                    this.PostMotorActivityEvent("Found correct stop.", activityStatus, eventStatus, status);

                    // Enable(true) re-arms the position loop, and the stop is accepted only if the
                    // axis then reads OKReady.
                    this.Enable(true);

                    this.GetAxisReady(out motionResult);
                    if (motionResult == MMAxisMotionResult.OKReady)
                    {
                        this.TraceMsg(TraceMsgLevel.TraceChatter, "Move to stop finished.");
                        return MMAxisMotionResult.OKReady;
                    }
                }

                this.TraceMsg(TraceMsgLevel.TraceErrors, string.Format("Failed to find {0} stop: {1}.", limit.ToString(), motionResult.ToString()));
                return MMAxisMotionResult.UndefinedError;

            }
        }

        /// <summary>
        /// Searches for the encoder index pulse using breakpoint 1 and the Index capture source,
        /// and puts the previous capture source back when done.
        /// </summary>
        private MMAxisMotionResult MoveToIndex(MMAxisDirection limit, double velocity, double accel, double decel, double timeoutSec)
        {
            bool bPositive = (limit == MMAxisDirection.Positive);
            RawMotionParams motionParams = this.ToRawMotionParams(0.0, velocity, accel, decel, 0);
            MMAxisMotionResult motionResult = MMAxisMotionResult.UndefinedError;

            lock (this.LockObject)
            {
                this.TraceMsg(TraceMsgLevel.TraceChatter, string.Format("Move to first {0} index. Velocity {1} mm/s, accel {2} mm/s2, decel {3} mm/s2, timeout {4} s.", limit.ToString(), velocity, accel, decel, timeoutSec));

                this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                string searchingDescrip = "";

                int motionVelocity = Math.Abs(motionParams.Velocity);

                if (bPositive)
                {
                    searchingDescrip = "Searching for index in positive direction.";
                }
                else
                {
                    motionVelocity = -motionVelocity;
                    searchingDescrip = "Searching for index in negative direction.";
                    uint tempDecel = motionParams.Decel;
                    motionParams.Decel = motionParams.Accel;
                    motionParams.Accel = tempDecel;
                }

                this.SetEventAction(Magellan.PMDEventActionEvent.PositiveLimit, PMDEventAction.None);
                this.SetEventAction(Magellan.PMDEventActionEvent.NegativeLimit, PMDEventAction.None);

                this.Update();

                // The current capture source is saved and restored at the end. The capture value
                // is read once before moving and again after a successful stop.
                PMDCaptureSource prevCaptureSource = this.GetCaptureSource();
                this.SetCaptureSource(PMDCaptureSource.Index);
                this.GetCaptureValue();
                // Breakpoint 1 watches the signal status word and stops the axis abruptly on a
                // match. Its latched event is what marks the index as found.
                this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint1, 0x0404);
                this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint1, PMDAxisIndex.PMDAxis1, PMDBreakpointAction.AbruptStop, PMDBreakpointTrigger.SignalStatus);

                this.SetOperatingMode(PMDOperatingModeMask.TrajectoryEnabled);
                this.SetProfileMode(Magellan.PMDProfileMode.VelocityContouring);

                this.SetStartVelocity(0);
                this.SetAcceleration(motionParams.Accel);
                this.SetDeceleration(motionParams.Decel);
                this.SetVelocity(motionVelocity);
                this.Update();

                this.ClearStopMotionFlag();

                DateTime timeout = System.DateTime.Now.AddSeconds(timeoutSec);
                PMDSignalMask status;
                PMDEventMask eventStatus;
                PMDActivityMask activityStatus;

                do
                {
                    status = this.GetSignalStatus();
                    eventStatus = this.GetEventStatus();
                    activityStatus = this.GetActivityStatus();

                    motionResult = this.TestMotionComplete(activityStatus, eventStatus, status, timeout);

                    this.PostMotorActivityEvent(
                                                 searchingDescrip,
                                                 activityStatus,
                                                 eventStatus,
                                                 status);

                    System.Threading.Thread.Sleep(_moveToHomeMotionCompleteLoopIntervalMS);

                    if (this._stopMotionFlag)
                    {
                        this.TraceMsg(TraceMsgLevel.TraceChatter, "StopMotion flag is active in MoveToIndex.");
                        motionResult = MMAxisMotionResult.StopMotionFlag;
                    }
                }
                while (motionResult == MMAxisMotionResult.InMotion);

                bool bMoveOffOfLimitSuccessful = false;

                this.SetStopMode(PMDStopMode.AbruptStop);
                this.Update();
                this.ClearStopMotionFlag();

                // Both the breakpoint event and an OKReady end are required, so a timeout or fault
                // that happens with the breakpoint latched still fails.
                if (((eventStatus & PMDEventMask.Breakpoint1) != 0) && (motionResult == MMAxisMotionResult.OKReady))
                {
                    this.GetCaptureValue();
                    bMoveOffOfLimitSuccessful = true;
                }

                this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint1, 0x0);
                this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint1, PMDAxisIndex.PMDAxis1, PMDBreakpointAction.None, PMDBreakpointTrigger.None);
                this.SetCaptureSource(prevCaptureSource);

                if (bMoveOffOfLimitSuccessful)
                {
                    this.PostMotorActivityEvent("Found index.", activityStatus, eventStatus, status);
                    this.TraceMsg(TraceMsgLevel.TraceChatter, "Move to index finished.");
                    return MMAxisMotionResult.OKReady;
                }
                else
                {
                    this.TraceMsg(TraceMsgLevel.TraceErrors, string.Format("Failed to find first {0} index: {1}.", limit.ToString(), motionResult.ToString()));
                    return motionResult;
                }
            }

        }

        /// <summary>
        /// Get the home direction
        /// </summary>
        /// <returns>-1 or +1.</returns>
        public MMAxisQueryResult GetHomeDirection(out MMAxisDirection axisDirection)
        {
            // The direction is filled in even when no file has been read, from the defaults. Only
            // the return value says whether it comes from a loaded configuration.
            axisDirection = this.ConfigurationSettings.HomeToPositive ? MMAxisDirection.Positive : MMAxisDirection.Negative;

            if (!this.ConfigurationSettingsRead)
            {
                return MMAxisQueryResult.Error;
            }

            return MMAxisQueryResult.OK;
        }

        /// <summary>
        /// Process the axis activity flags for whether it is finished with motion.
        /// </summary>
        public static bool IsAxisSettled(Magellan.PMDActivityMask activityStatus)
        {
            return (activityStatus & Magellan.PMDActivityMask.AxisSettled) != 0;
        }

        /// <summary>
        /// Process the axis activity event flags for whether it is still working on a motion.
        /// </summary>
        private static bool IsInMotion(Magellan.PMDActivityMask activityStatus)
        {
            return (activityStatus & Magellan.PMDActivityMask.InMotion) != 0;
        }

        /// <summary>
        /// Process the axis flags for trajectory complete.
        /// </summary>
        private static bool IsMotionComplete(PMDEventMask events)
        {
            return (events & PMDEventMask.MotionComplete) != 0;
        }

        /// <summary>
        /// Process the axis event flags for possible trajectory error.
        /// </summary>
        public static bool IsMotionErrorEvent(PMDEventMask events)
        {
            return (events & PMDEventMask.MotionError) != 0;
        }

        /// <summary>
        /// Process the axis event flags for excessive temperature.
        /// </summary>
        public static bool IsOverTemperatureEvent(PMDEventMask events)
        {
            return (events & PMDEventMask.OvertemperatureFault) != 0;
        }

        /// <summary>
        /// Process the axis event flags for a disabled drive.
        /// </summary>
        public static bool IsDriveDisableEvent(PMDEventMask events)
        {
            return (events & PMDEventMask.DriveDisabled) != 0;
        }

        /// <summary>
        /// Process the axis event flags for excessive current/overheating.
        /// </summary>
        public static bool IsCurrentFoldbackEvent(PMDEventMask events)
        {
            return (events & PMDEventMask.CurrentFoldback) != 0;
        }

        /// <summary>
        /// Process the axis event flags for commutation error.
        /// </summary>
        public static bool IsCommutationErrorEvent(PMDEventMask events)
        {
            return (events & PMDEventMask.CommutationError) != 0;
        }

        /// <summary>
        /// Process the axis event flags for supply voltage out of range.
        /// </summary>
        public static bool IsBusVoltageFaultEvent(PMDEventMask events)
        {
            return (events & PMDEventMask.BusVoltageFault) != 0;
        }

        /// <summary>
        /// User-level method to read the allowed current for this mode and configuration.
        /// </summary>
        /// <param name="continuousCurrentLimit">Allowed continuous current, RMS amps.</param>
        /// <param name="energyLimit">Allowed continuous current times seconds, amps^2 seconds.</param>
        public bool GetCurrentFoldbackAmps(out double continuousCurrentLimit, out double energyLimit)
        {
            // The inverse of SetCurrentFoldbackAmpsByCommutationMode: counts are multiplied by the
            // per-count factor of the active mode. Example: 10900 counts in sinusoidal mode gives
            // 10900 × 0.0004587 ≈ 5.0 A.
            lock (this.LockObject)
            {
                continuousCurrentLimit = 0.0;
                energyLimit = 0.0;

                try
                {
                    bool bSinusoidal = this.GetCommutationMode() == 0; // 0 = Sinusoidal.
                    ushort continuousCurrentLimitCounts = this.GetCurrentFoldback(Magellan.PMDFoldbackCurrent.PMDFoldbackContinuousCurrentLimit);
                    ushort energyLimitCounts = this.GetCurrentFoldback(Magellan.PMDFoldbackCurrent.PMDFoldbackI2tThreshold);

                    if (bSinusoidal)
                    {
                        continuousCurrentLimit = continuousCurrentLimitCounts * sinusoidalContinuousCurrentLimitPerCount;
                        energyLimit = energyLimitCounts * sinusoidalEnergyLimitPerCount;
                    }
                    else
                    {
                        continuousCurrentLimit = continuousCurrentLimitCounts * hallContinuousCurrentLimitPerCount;
                        energyLimit = energyLimitCounts * hallEnergyLimitPerCount;
                    }

                    return true;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return false;
            }
        }

        public MMAxisQueryResult GetDefaultIpAddress(out System.Net.IPAddress ipAddress)
        {
            lock (this.LockObject)
            {
                ipAddress = null;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    byte[] ipAsInt = this.DeviceGetDefault(PMDDefaultsEnum.IPAddress, Magellan.PMDDataSize.PMDDataSize_32Bit, true);
                    // Default reads and writes report failure through IsLastCmdError rather than
                    // by throwing, so every call is checked explicitly.
                    if (this.IsLastCmdError())
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to read the default IP Address from the device. Last command error message: " + this.LastCommandErrorMessage);
                        return MMAxisQueryResult.Error;
                    }

                    // The octets are read in little endian order.
                    ipAddress = new System.Net.IPAddress(ipAsInt.Reverse().ToArray());
                    this.TraceMsg(TraceMsgLevel.TraceStatus, "Current IP address: " + ipAddress.ToString());

                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        public MMAxisQueryResult SetDefaultIpAddress(System.Net.IPAddress ipAddress)
        {
            lock (this.LockObject)
            {
                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    byte[] addrBytes = ipAddress.GetAddressBytes();

                    // PMD_IP4_ADDR packs the first four bytes of the address, in order, into one
                    // 32-bit value.
                    uint addrToApply = Magellan.PMD_IP4_ADDR(addrBytes[0], addrBytes[1], addrBytes[2], addrBytes[3]);
                    this.DeviceSetDefault(PMDDefaultsEnum.IPAddress, addrToApply, true);
                    if (this.IsLastCmdError())
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to write the default IP Address from the device. Last command error message: " + this.LastCommandErrorMessage);
                        return MMAxisQueryResult.Error;
                    }

                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        public MMAxisQueryResult GetDefaultIPCommunicatioRate(out bool bitRate10mbps)
        {
            lock (this.LockObject)
            {
                // The device encodes the bit rate as 256 for 10 Mbps and 0 for 100 Mbps; any other
                // value is reported as Error.
                uint BIT_RATE_10MBPS = 256;
                uint BIT_RATE_100MBPS = 0;

                uint bitRateRead = 0;
                bitRate10mbps = false;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // The four bytes returned are decoded with BitConverter in the host's byte
                    // order.
                    bitRateRead = BitConverter.ToUInt32(this.DeviceGetDefault(PMDDefaultsEnum.IPBitRate, Magellan.PMDDataSize.PMDDataSize_32Bit, true), 0);
                    if (this.IsLastCmdError())
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to read the default IP communications rate from the device. Last command error message: " + this.LastCommandErrorMessage);
                        return MMAxisQueryResult.Error;
                    }

                    if (bitRateRead == BIT_RATE_100MBPS)
                    {
                        bitRate10mbps = false;
                        this.TraceMsg(TraceMsgLevel.TraceStatus, "Current IP communications rate is 100 mb.");
                    }
                    else if (bitRateRead == BIT_RATE_10MBPS)
                    {
                        bitRate10mbps = true;
                        this.TraceMsg(TraceMsgLevel.TraceStatus, "Current IP communications rate is 10 mb.");
                    }
                    else
                    {
                        // Some other code we don't recognize.
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Current IP communications rate is unrecognized: " + bitRateRead);
                        return MMAxisQueryResult.Error;
                    }

                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        public MMAxisQueryResult SetDefaultIPCommunicatioRate(bool setBitRate10mbps)
        {
            lock (this.LockObject)
            {
                uint BIT_RATE_10MBPS = 256;
                uint BIT_RATE_100MBPS = 0;

                uint bitRateToWrite = 0;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    if (setBitRate10mbps)
                    {
                        bitRateToWrite = BIT_RATE_10MBPS;
                    }
                    else
                    {
                        bitRateToWrite = BIT_RATE_100MBPS;
                    }

                    this.DeviceSetDefault(PMDDefaultsEnum.IPBitRate, bitRateToWrite, true);
                    if (this.IsLastCmdError())
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to set the default IP communications rate from the device. Last command error message: " + this.LastCommandErrorMessage);
                        return MMAxisQueryResult.Error;
                    }

                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        public MMAxisQueryResult GetMACAddress(out byte[] macAddress, out string macAddressStr)
        {
            lock (this.LockObject)
            {
                uint macHigh = 0;
                uint macLow = 0;
                macAddress = new byte[6];
                macAddressStr = "";
                byte[] bytes;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // The six-byte MAC is split across two stored words. The two low bytes of the
                    // high word hold the first two octets, and the low word holds the last four.
                    macHigh = this.DeviceGetDefaultUInt32(PMDDefaultsEnum.MACH, true);
                    if (this.IsLastCmdError())
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to read the default MAC address (high) from the device. Last command error message: " + this.LastCommandErrorMessage);
                        return MMAxisQueryResult.Error;
                    }

                    macLow = this.DeviceGetDefaultUInt32(PMDDefaultsEnum.MACL, true);
                    if (this.IsLastCmdError())
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to read the default MAC address (low) from the device. Last command error message: " + this.LastCommandErrorMessage);
                        return MMAxisQueryResult.Error;
                    }

                    // BitConverter.GetBytes returns the least significant byte first on
                    // little-endian hosts, so taking bytes[1] and then bytes[0] puts the higher
                    // byte first. Example: macHigh 0x0000AABB gives octets AA and BB.
                    bytes = BitConverter.GetBytes(macHigh);
                    macAddress[0] = bytes[1];
                    macAddress[1] = bytes[0];

                    bytes = BitConverter.GetBytes(macLow);
                    macAddress[2] = bytes[3];
                    macAddress[3] = bytes[2];
                    macAddress[4] = bytes[1];
                    macAddress[5] = bytes[0];

                    // Parse into a displayable "HEX:HEX ... form.
                    foreach (var addr in macAddress)
                    {
                        // A colon goes between octets only, which gives a string such as
                        // AA:BB:CC:DD:EE:FF.
                        if (macAddressStr.Length != 0)
                        {
                            macAddressStr = macAddressStr + ":";
                        }

                        macAddressStr = macAddressStr + addr.ToString("X2");
                    }

                    this.TraceMsg(TraceMsgLevel.TraceStatus, "MAC address is " + macAddressStr);

                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        /// <summary>
        /// Post all relevant axis info in a combined event that is pushed to event subscribers.
        /// </summary>
        protected virtual void PostMotorActivityEvent(string activity, Magellan.PMDActivityMask activityStatus, Magellan.PMDEventMask eventStatus, Magellan.PMDSignalMask signalStatus)
        {
            // Nothing is read from the controller when nobody has subscribed. With subscribers,
            // every call issues four extra controller reads.
            if (this.axisStatusHandler != null)
            {
                // A null activity text reuses the previous message, so a status post without a
                // description keeps the last one.
                if (activity != null)
                {
                    this._lastActivityMessage = activity;
                }

                try
                {
                    // Ready is reported only when the axis is settled, the trajectory is complete,
                    // and neither the fault output nor the E-stop is active. The error flag covers
                    // motion, instruction, overtemperature, bus voltage and commutation events.
                    MMAxisStatusEventArgs args = new MMAxisStatusEventArgs(
                                                        this.CountsToMm(this.GetActualPosition()),
                                                        this.RawVelocityToMmPerSec(this.GetActualVelocity()),
                                                        this.CountsToMm(this.GetPositionError()),
                                                        this.MotorCommandToRMSAmps(this.GetActiveMotorCommand()),
                                                        IsInMotion(activityStatus),
                                                        IsEmergencyStop(signalStatus),
                                                        this._stopMotionFlag,
                                                        IsAxisSettled(activityStatus) && IsMotionComplete(eventStatus) && !this.IsFaultOut(signalStatus) && !IsEmergencyStop(signalStatus),
                                                        (eventStatus & (PMDEventMask.MotionError
                                                                            | PMDEventMask.InstructionError
                                                                            | PMDEventMask.OvertemperatureFault
                                                                            | PMDEventMask.BusVoltageFault
                                                                            | PMDEventMask.CommutationError
                                                                        )) != PMDEventMask.None,
                                                        this._lastActivityMessage
                                                    );

                    this.axisStatusHandler(this, args);
                }
                catch (Exception e)
                {
                    // Exceptions from the controller reads or from subscribers are reported, not
                    // thrown, so a failing listener does not end a motion loop.
                    this.ReportException(e);
                }
            }
        }

        /// <summary>
        /// Limit a profile to the allowed maximums.
        /// </summary>
        private void LimitToMaxVelocity(ref double velocity, ref double accel, ref double decel, ref double jerk)
        {
            // Velocity keeps its sign while being clamped to ±MaxVelocity, but accel, decel and
            // jerk become magnitudes. Example: velocity -300 with MaxVelocity 200 becomes -200,
            // and accel -50 with MaxAccel 1000 becomes 50.
            if (velocity < -this.ConfigurationSettings.MaxVelocity)
            {
                velocity = -this.ConfigurationSettings.MaxVelocity;
            }
            else if (velocity > this.ConfigurationSettings.MaxVelocity)
            {
                velocity = this.ConfigurationSettings.MaxVelocity;
            }

            accel = Math.Min(Math.Abs(accel), this.ConfigurationSettings.MaxAccel);
            decel = Math.Min(Math.Abs(decel), this.ConfigurationSettings.MaxAccel);
            jerk = Math.Min(Math.Abs(jerk), this.ConfigurationSettings.MaxJerk);
        }

        /// <summary>
        /// Encode user-speed motion parameters into core-level values.
        /// </summary>
        public RawMotionParams ToRawMotionParams(double position, double velocity, double accel, double decel, double jerk, double startVelocity = 0.0, double cutoff = 0.0)
        {
            // Each quantity is converted with its own scaling. StartVelocity and Cutoff are cast
            // to unsigned values, so callers pass them as zero or positive.
            RawMotionParams cpc = new RawMotionParams();

            cpc.Position = this.MmToCounts(position);
            cpc.Velocity = this.VelocityToRaw(velocity);
            cpc.Accel = this.AccelToRaw(accel);
            cpc.Decel = this.AccelToRaw(decel);
            cpc.Jerk = this.JerkToRaw(jerk);
            cpc.StartVelocity = (uint)this.VelocityToRaw(startVelocity);
            cpc.Cutoff = (uint)this.VelocityToRaw(cutoff);

            this.TraceMsg(TraceMsgLevel.TraceEverything, String.Format("Convert motion parameters to core units: Posn {0:F3} -> {1}, Velocity {2:F3} -> {3}, Accel {4:F3} -> {5}, Decel {6:F3} -> {7}, Jerk {8:F3} -> {9}", position, cpc.Position, velocity, cpc.Velocity, accel, cpc.Accel, decel, cpc.Decel, jerk, cpc.Jerk, startVelocity, cpc.StartVelocity, cutoff, cpc.Cutoff));
            return cpc;
        }

        public RawMotionParams ToRawMotionParams(double position, IMMAxisSpeed axisSpeed)
        {
            return this.ToRawMotionParams(position, axisSpeed.Velocity, axisSpeed.Accel, axisSpeed.Decel, axisSpeed.Jerk, axisSpeed.StartVelocity, axisSpeed.Cutoff);
        }

        /// <summary>
        /// The motion object is cast to IMMAxisSpeed, so the argument must implement both
        /// interfaces.
        /// </summary>
        public RawMotionParams ToRawMotionParams(IMMAxisMotion axisMoveParameters)
        {
            return this.ToRawMotionParams(axisMoveParameters.Coord, (IMMAxisSpeed)axisMoveParameters);
        }

        /// <summary>
        /// The inverse conversion for position, velocity and the rates. StartVelocity and Cutoff
        /// are not carried over.
        /// </summary>
        public MMAxisMotion ToMmPerSec(RawMotionParams cpc)
        {
            MMAxisMotion axisMove = new MMAxisMotion();
            axisMove.Coord = this.CountsToMm(cpc.Position);
            axisMove.Velocity = this.RawVelocityToMmPerSec(cpc.Velocity);
            axisMove.Accel = this.RawAccelToMmPerSec2(cpc.Accel);
            axisMove.Decel = this.RawAccelToMmPerSec2(cpc.Decel);
            axisMove.Jerk = this.RawJerkToMmPerSec3(cpc.Jerk);

            this.TraceMsg(TraceMsgLevel.TraceChatter, String.Format("Convert core units to motion parameters: Posn {0} -> {1:F3}, Velocity {2} -> {3:F3}, Accel {4} -> {5:F3}, Decel {6} -> {7:F3}, Jerk {8} -> {9:F3}", cpc.Position, axisMove.Coord, cpc.Velocity, axisMove.Velocity, cpc.Accel, axisMove.Accel, cpc.Decel, axisMove.Decel, cpc.Jerk, axisMove.Jerk));
            return axisMove;
        }

        /// <summary>
        /// Homing velocity and rates from the configuration in raw units, with position and jerk
        /// set to zero.
        /// </summary>
        public RawMotionParams HomingSpeedToCtsPerCycle()
        {
            return this.ToRawMotionParams(0.0, this.ConfigurationSettings.HomeVelocity, this.ConfigurationSettings.HomeAccel, this.ConfigurationSettings.HomeDecel, 0.0);
        }

        // ************************************************************************************************************************************************
        #region Interface Methods

        public MMAxisGeometry Geometry
        {
            get
            {
                // Returns Linear when no configuration object exists.
                if (this.ConfigurationSettings == null)
                {
                    return MMAxisGeometry.Linear;
                }

                return this.ConfigurationSettings.Geometry;
            }
        }

        public MMAxisQueryResult GetEmergencyStop(out bool emergencyStopOn)
        {
            lock (this.LockObject)
            {
                // Defaults to true, so a failed query reads as an active E-stop.
                emergencyStopOn = true;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    emergencyStopOn = IsEmergencyStop(this.GetSignalStatus());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult GetPositiveLimit(out bool positiveLimitOn)
        {
            lock (this.LockObject)
            {
                positiveLimitOn = false;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    positiveLimitOn = IsOnLimit(true, this.GetSignalStatus());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult GetNegativeLimit(out bool negativeLimitOn)
        {
            lock (this.LockObject)
            {
                negativeLimitOn = false;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    negativeLimitOn = IsOnLimit(false, this.GetSignalStatus());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        /// <summary>
        /// A clear limit bit in the status word means the axis is on that limit. The polarity is
        /// set by SetLimitSwitchSenseFromSettings. Example: a status with the PositiveLimit bit
        /// clear returns true for posLimit.
        /// </summary>
        private static bool IsOnLimit(bool posLimit, Magellan.PMDSignalMask signalStatus)
        {
            bool isOnLimit = false;
            if (posLimit)
            {
                isOnLimit = ((signalStatus) & PMDSignalMask.PositiveLimit) == 0;
            }
            else
            {
                isOnLimit = (signalStatus & PMDSignalMask.NegativeLimit) == 0;
            }
            return isOnLimit;
        }

        public MMAxisQueryResult TestLimit(MMAxisDirection limitToTest, out bool onLimit)
        {
            // The nested GetPositiveLimit or GetNegativeLimit takes the same lock again, which
            // Monitor allows on one thread.
            lock (this.LockObject)
            {
                if (limitToTest == MMAxisDirection.Positive)
                {
                    return this.GetPositiveLimit(out onLimit);
                }
                else
                {
                    return this.GetNegativeLimit(out onLimit);
                }
            }
        }

        /// <summary>
        /// Reports the axis state. Latched events in the _eventTestDict table win first, in the
        /// table's order, so a motion error is reported as MotionError even if other faults are
        /// also set.
        /// </summary>
        public MMAxisQueryResult GetAxisReady(out MMAxisMotionResult axisMotionResult)
        {
            lock (this.LockObject)
            {
                axisMotionResult = MMAxisMotionResult.UndefinedError;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                Magellan.PMDEventMask eventStatus;
                try
                {
                    eventStatus = this.GetEventStatus();
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    axisMotionResult = MMAxisMotionResult.UndefinedError;
                    return MMAxisQueryResult.Error;
                }

                // First see if we are asking for the flags in the result. If so, combine them.
                axisMotionResult = MMAxisMotionResult.OKReady;
                // One AND against the union skips the table walk when none of its events are
                // latched.
                if ((eventStatus & _eventTestFlags) != 0)
                {
                    foreach (var ed in _eventTestDict)
                    {
                        if ((eventStatus & ed.Key) != 0)
                        {
                            axisMotionResult = ed.Value;
                            // Returning a latched fault also disarms an armed auto timeout, so
                            // breakpoint 2 and its event are clear for the next move.
                            if (this._autoMotionTimeoutEnabled)
                            {
                                this.CancelMotionTimeout();
                            }

                            return MMAxisQueryResult.OK;
                        }
                    }
                }

                // InMotion remains the answer unless E-stop, a disabled output, the timeout breakpoint
                // or the settled flag says otherwise.
                axisMotionResult = MMAxisMotionResult.InMotion;

                // The checks after the fault table run in order: E-stop, a disabled output, the
                // breakpoint 2 event, and then the settled flag.
                if (IsEmergencyStop(this.GetSignalStatus()))
                {
                    axisMotionResult = MMAxisMotionResult.EmergenceStop;
                }
                else if ((this.GetActiveOperatingMode() & PMDOperatingModeMask.OutputEnabled) == 0)
                {
                    axisMotionResult = MMAxisMotionResult.OutputDisabled;
                }
                else if ((eventStatus & PMDEventMask.Breakpoint2) != 0)
                {
                    // A latched breakpoint 2 event reports the configured _motionTimeoutResult.
                    // EnableStopMotionInterrupt also uses breakpoint 2, so its trigger is reported
                    // the same way.
                    axisMotionResult = this._motionTimeoutResult;
                }
                else
                {
                    // A settled axis is ready. Otherwise the result stays InMotion.
                    if (IsAxisSettled(this.GetActivityStatus()))
                    {
                        axisMotionResult = MMAxisMotionResult.OKReady;
                    }
                }

                // Any final state other than InMotion cancels an armed auto timeout.
                if (this._autoMotionTimeoutEnabled && axisMotionResult != MMAxisMotionResult.InMotion)
                {
                    this.CancelMotionTimeout();
                }

                return MMAxisQueryResult.OK;
            }
        }

        public MMAxisMotionResult StopMotion()
        {
            TraceMsg(TraceMsgLevel.TraceChatter, "Calling StopMotion.");
            // The flag is set before LockObject is taken, so a search loop or WaitReady holding
            // the lock sees it at its next poll. The smooth stop below waits for the lock.
            this.StopMotionFlag = true;

            // Always attempt to exercise the stop.
            lock (this.LockObject)
            {
                try
                {
                    this.SetStopMode(PMDStopMode.SmoothStop);
                    this.Update();
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisMotionResult.NotConnected;
                }

                return MMAxisMotionResult.OKReady;
            }
        }

        public MMAxisMotionResult Enable(bool enableState)
        {
            // Phase initialization, the defaults, an event reset and a position-error clear run
            // whichever state is requested.
            lock (this.LockObject)
            {
                try
                {
                    PMDOperatingModeMask enableMask = PMDOperatingModeMask.PositionLoopWithNoOutput;

                    this.InitializePhaseFromSettings(false);

                    this.SetDefaultOperatingParameters();
                    this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                    // Position error might just be a result of the enable from closed-loop position.
                    this.ClearPositionError();
                    this.Update();

                    if (enableState)
                    {
                        enableMask = PMDOperatingModeMask.PositionLoopEnabled;
                        // The brake is released before the position loop is switched on.
                        this.BrakeOff();
                    }
                    else
                    {
                        // The brake is applied before the operating mode drops to
                        // PositionLoopWithNoOutput.
                        this.BrakeOn();
                        enableMask = PMDOperatingModeMask.PositionLoopWithNoOutput;
                    }

                    this.SetOperatingMode(enableMask);

                    return MMAxisMotionResult.OKReady;

                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisMotionResult.NotConnected;
                }
            }
        }

        /// <summary>
        /// E-stop is sampled before the flags are cleared, so an E-stop that is still active
        /// returns EmergenceStop and leaves the brake engaged.
        /// </summary>
        public MMAxisMotionResult ClearErrors()
        {
            lock (this.LockObject)
            {
                try
                {
                    // Safe-guard: reset motion mode and break-point handling.
                    this.SetDefaultOperatingParameters();

                    // Clearing the stop flag first means a stop request made before this call does
                    // not abort the next move.
                    this.ClearStopMotionFlag();

                    PMDSignalMask eStopStatus = this.GetSignalStatus();
                    this.ClearPositionError();
                    this.Update();

                    // This is used to clear controller internal errors blocking subsequent motion, such as E-stop status
                    this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                    if (IsEmergencyStop(eStopStatus))
                    {
                        this.TraceMsg(TraceMsgLevel.TraceWarnings, "EStop is on while attempting to clear errors.");
                        return MMAxisMotionResult.EmergenceStop;
                    }

                    // Without an E-stop, the method also stops smoothly, clears the position error
                    // and events a second time, and releases the brake.
                    this.SetStopMode(PMDStopMode.SmoothStop);
                    this.Update();

                    this.ClearPositionError();
                    this.Update();

                    this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                    this.BrakeOff();

                    return MMAxisMotionResult.OKReady;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisMotionResult.NotConnected;
                }
            }
        }

        /// <summary>
        /// Create the expected path and filename of any initialization data file.
        /// </summary>
        /// <param name="optionalPath">Used if an "IMM_CalibrationFiles" folder is desired.</param>
        private bool CreateIniFilePath(out string iniFilePath, string optionalPath = "")
        {
            iniFilePath = "";

            // Returns false with an empty path for an empty file name or the query-only marker.
            if (string.IsNullOrEmpty(this.ComponentConfiguration.IniFile) || string.Compare(this.ComponentConfiguration.IniFile, Warp3.IGNORE_INIFILE_LOAD) == 0)
            {
                return false;
            }

            // optionalPath takes precedence over IniFileFolder, and either one is joined to the
            // file name with a backslash. Example: folder Cfg and file Axis1.xml gives
            // Cfg\Axis1.xml.
            if (!string.IsNullOrEmpty(optionalPath))
            {
                iniFilePath = optionalPath + "\\";
            }
            else if (!string.IsNullOrEmpty(this.ComponentConfiguration.IniFileFolder))
            {
                iniFilePath = this.ComponentConfiguration.IniFileFolder + "\\";
            }

            iniFilePath = iniFilePath + this.ComponentConfiguration.IniFile;
            // A missing file returns false, but iniFilePath still holds the path that was tried,
            // which InitializeMotionParameters puts into LastErrorMessage.
            if (!System.IO.File.Exists(iniFilePath))
            {
                this.TraceMsg(TraceMsgLevel.TraceErrors, "Initialization filename and path can not be found: " + iniFilePath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initialize motion parameter in the Warp3.
        /// </summary>
        /// <param name="optionalPath">Used if an "IMM_CalibrationFiles" folder is desired.</param>
        public MMAxisQueryResult InitializeMotionParameters(string optionalPath = "")
        {
            lock (this.LockObject)
            {
                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                this.LastErrorMessage = "";
                try
                {
                    // Before loading, the stored default link rate is set to 10 Mbps if it is not
                    // already. A failed read or write aborts initialization.
                    bool bitRate10mbps = false;
                    if (this.GetDefaultIPCommunicatioRate(out bitRate10mbps) == MMAxisQueryResult.OK)
                    {
                        if (!bitRate10mbps)
                        {
                            if (this.SetDefaultIPCommunicatioRate(true) == MMAxisQueryResult.OK)
                            {
                                this.TraceMsg(TraceMsgLevel.TraceChatter, "IP communications speed set to 10 Mbps.");
                            }
                            else
                            {
                                this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to set IP communications speed.");
                                return MMAxisQueryResult.Error;
                            }
                        }
                        else
                        {
                            this.TraceMsg(TraceMsgLevel.TraceChatter, "IP communications speed is currently set to 10 Mbps.");
                        }
                    }
                    else
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to read current IP communications speed.");
                        return MMAxisQueryResult.Error;
                    }

                    string iniFilePath = "";
                    // A missing file sets LastErrorMessage and falls through to return Error.
                    // InitAxisFromFile itself either returns true or throws into the catch below.
                    if (!this.CreateIniFilePath(out iniFilePath, optionalPath))
                    {
                        this.LastErrorMessage = "Unable to locate initialization file '" + iniFilePath + "'.";
                    }
                    else if (this.InitAxisFromFile(iniFilePath, false))
                    {
                        return MMAxisQueryResult.OK;
                    }

                    return MMAxisQueryResult.Error;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    string msg = "Error initializing motion parameters: " + e.Message;
                    if (e.InnerException != null)
                    {
                        msg = msg + " (" + e.InnerException.Message + ")";
                    }

                    this.LastErrorMessage = msg;
                    this.TraceMsg(TraceMsgLevel.TraceErrors, this.LastErrorMessage);

                    return MMAxisQueryResult.Error;
                }
            }
        }

        /// <summary>
        /// Determine if motion parameters are initialized.
        /// </summary>
        public MMAxisQueryResult GetMotionParametersInitialized(out bool motionParametersInitialized)
        {
            lock (this.LockObject)
            {
                motionParametersInitialized = false;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // Requires nonzero Kp, Ki and Kd read back from the controller as well as
                    // ParametersLoaded, so a file with any of these gains at zero does not report
                    // initialized.
                    motionParametersInitialized = (this.GetPositionLoop(Magellan.PMDPositionLoop.PMDPL_Kp) != 0)
                        && (this.GetPositionLoop(Magellan.PMDPositionLoop.PMDPL_Ki) != 0)
                        && (this.GetPositionLoop(Magellan.PMDPositionLoop.PMDPL_Kd) != 0)
                        && this.ParametersLoaded;

                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    motionParametersInitialized = false;
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult GetCurrentPosition(out double currentPosition)
        {
            lock (this.LockObject)
            {
                currentPosition = -1;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    currentPosition = this.CountsToMm(this.GetActualPosition());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult TestLastCommandedPosition(out bool positionReached)
        {
            lock (this.LockObject)
            {
                double currentPosn;
                positionReached = false;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                var resultType = this.GetCurrentPosition(out currentPosn);
                if (resultType != MMAxisQueryResult.OK)
                {
                    return resultType;
                }

                // Compares the actual position with MoveTo's target, using that move's position
                // error limit as the tolerance. Example: target 10.0 mm, limit 0.5 mm and actual
                // 10.3 mm counts as reached.
                if (Math.Abs(currentPosn - this.LastCommandedPosition) <= this.LastCommandedPositionErrorLimit)
                {
                    positionReached = true;
                }

                return MMAxisQueryResult.OK;
            }
        }

        public MMAxisQueryResult GetCurrentPositionError(out double currentPositionError)
        {
            lock (this.LockObject)
            {
                currentPositionError = -1;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    currentPositionError = this.CountsToMm(this.GetPositionError());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult GetCurrentVelocity(out double currentVelocity)
        {
            lock (this.LockObject)
            {
                currentVelocity = -1;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    uint timeBefore, timeAfter;
                    int posBefore, posAfter;

                    // Samples position and controller time on both sides of a short sleep, and
                    // repeats if the controller clock did not move forward.
                    do
                    {
                        timeBefore = this.GetTime();
                        posBefore = this.GetActualPosition();
                        Thread.Sleep(this._getActualVelocityIntervalMs);
                        timeAfter = this.GetTime();
                        posAfter = this.GetActualPosition();
                    }
                    while (timeAfter <= timeBefore);

                    // Example: 50 counts over 245 cycles of 102 µs at 1000 counts/mm gives 0.05 mm
                    // / 0.02499 s ≈ 2.0 mm/s.
                    currentVelocity = (this.CountsToMm(posAfter - posBefore) / this.CyclesToSeconds(timeAfter - timeBefore));

                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult GetTrajectoryComplete(out bool trajectoryComplete)
        {
            lock (this.LockObject)
            {
                trajectoryComplete = false;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    trajectoryComplete = IsMotionComplete(this.GetEventStatus());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        /// <summary>
        /// Determine if the axis is neither moving nor settling.
        /// </summary>
        public MMAxisQueryResult GetIdle(out bool idle)
        {
            idle = false;

            if (!this.IsComponentConnected)
            {
                return MMAxisQueryResult.Error;
            }

            Magellan.PMDActivityMask status;
            lock (this.LockObject)
            {
                try
                {
                    status = this.GetActivityStatus();
                    // Idle requires both no motion and the settled flag.
                    idle = !IsInMotion(status) && IsAxisSettled(status);
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        /// <summary>
        /// Determine if the axis is in motion.
        /// </summary>
        public MMAxisQueryResult GetInMotion(out bool inMotion)
        {
            lock (this.LockObject)
            {
                inMotion = false;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }


                try
                {
                    inMotion = IsInMotion(this.GetActivityStatus());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        /// <summary>
        /// Retrieve the temperature as read in degrees Celcius by the Warp3.
        /// </summary>
        public MMAxisQueryResult GetTemperature(out double temperature)
        {
            lock (this.LockObject)
            {
                temperature = -1;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // The raw reading is °C × 256, so 6400 reads as 25 °C.
                    temperature = this.CountsToTemperature(this.GetTemperature());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        public MMAxisQueryResult GetBusVoltage(out double busVoltage)
        {
            lock (this.LockObject)
            {
                busVoltage = -1;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // The raw reading is in counts of 0.0013612 V, so 35263 reads as about 48.0 V.
                    busVoltage = this.CountsToVoltage(this.GetBusVoltage());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        public MMAxisQueryResult GetTimeSinceReset(out double timeSinceReset)
        {
            lock (this.LockObject)
            {
                timeSinceReset = -1;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // The controller's cycle counter multiplied by CycleTimeSec.
                    timeSinceReset = this.CyclesToSeconds(this.GetTime());
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult SetMotorLimitFraction(double newMotorLimitFraction, bool relativeToConfiguration, out double previousMotorLimitFraction)
        {
            lock (this.LockObject)
            {
                previousMotorLimitFraction = 0.0;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                // Accepts fractions in the range (0, 1]. Zero, negative values and values above
                // one are rejected before anything is sent.
                if (newMotorLimitFraction <= 0.0 || newMotorLimitFraction > 1.0)
                {
                    this.TraceMsg(TraceMsgLevel.TraceErrors, "{0} motor limit fraction {1} is out of range", relativeToConfiguration ? "Relative" : "Absolute", newMotorLimitFraction);
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // Relative mode scales by the configured MotorLimit percentage, and absolute
                    // mode by 100. Example: 0.5 with MotorLimit 80 gives 0.5 × 32767 × 80 / 100 =
                    // 13106 counts.
                    double motorLimitCurrent = relativeToConfiguration ? this.ConfigurationSettings.MotorLimit : 100.0;

                    ushort motorLimit1 = this.GetMotorLimit();
                    ushort motorLimit2 = (ushort)(newMotorLimitFraction * 32767.0 * motorLimitCurrent / 100);

                    // The previous value is returned in the same relative or absolute terms, and
                    // the write is skipped when the count would not change.
                    previousMotorLimitFraction = ((double)motorLimit1 / 32767.0) * 100 / motorLimitCurrent;
                    if (motorLimit1 != motorLimit2)
                    {
                        this.TraceMsg(TraceMsgLevel.TraceChatter, "{0} motor limit setting {1:F1}%, changing limit from {2:F1}% to {3:F1}%", relativeToConfiguration ? "Relative" : "Absolute", (100.0 * newMotorLimitFraction), (100.0 * motorLimit1 / 32767.0), (100.0 * motorLimit2 / 32767.0));
                        this.SetMotorLimit(motorLimit2);
                    }

                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult SetMotorBiasFraction(double newMotorBias, out double previousMotorBias)
        {
            lock (this.LockObject)
            {
                // previousMotorBias stays at 1.0 on the early error paths.
                previousMotorBias = 1.0;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                // The bias must lie within ±0.2.
                if (newMotorBias < -MOTORBIAS_MAX_VALUE || newMotorBias > MOTORBIAS_MAX_VALUE)
                {
                    this.TraceMsg(TraceMsgLevel.TraceErrors, "Motor bias fraction {0} is out of range.", newMotorBias);
                    return MethodManager.Motion.Axis.MMAxisQueryResult.Error;
                }

                try
                {
                    // The bias is taken relative to the configured MotorLimit. Example: 0.1 with
                    // MotorLimit 80 writes (80 × 32767 / 100) × 0.1 = 2621 counts.
                    previousMotorBias = ((100.0 * this.GetMotorBias()) / 32767) / this.ConfigurationSettings.MotorLimit;
                    this.SetMotorBias((short)((this.ConfigurationSettings.MotorLimit * 32767.0 / 100.0) * newMotorBias));
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult SetSettleWindow(double newSettleWindow, out double previousSettleWindow)
        {
            lock (this.LockObject)
            {
                previousSettleWindow = -1;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                // Allow default or negative values.
                if (newSettleWindow <= 0.0)
                {
                    newSettleWindow = this.ConfigurationSettings.SettleWindow;
                }

                try
                {
                    // The previous window is returned in mm, and the new one is written in counts
                    // cut to 16 bits.
                    previousSettleWindow = this.CountsToMm(this.GetSettleWindow());
                    this.SetSettleWindow((ushort)this.MmToCounts(newSettleWindow));
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        public MMAxisQueryResult SetSettleTime(double newSettleTime, out double previousSettleTime)
        {
            lock (this.LockObject)
            {
                previousSettleTime = -1;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                // Allow default or negative values.
                if (newSettleTime <= 0.0)
                {
                    newSettleTime = this.ConfigurationSettings.SettleTime;
                }

                try
                {
                    // The previous time is returned in seconds, and the new one is written in
                    // cycles cut to 16 bits.
                    previousSettleTime = this.CyclesToSeconds(this.GetSettleTime());
                    this.SetSettleTime((ushort)this.SecondsToCycles(newSettleTime));
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        /// <summary>
        /// Calculate an estimate of how long a move should take to complete.
        /// </summary>
        public bool ComputeMotionTime(MMAxisMoveProfile moveProfile, double distance, double velocity, double accel, double decel, out double motionTime, out double maxVelocityReached)
        {
            // Only magnitudes are used. For SCurve, decel is replaced by accel.
            distance = Math.Abs(distance);
            velocity = Math.Abs(velocity);
            accel = Math.Abs(accel);
            decel = Math.Abs((moveProfile == MMAxisMoveProfile.SCurve) ? accel : decel) ; // For SCurve assume accel = decel = jerk.

            motionTime = 0.0;
            maxVelocityReached = 0.0;

            if (moveProfile == MMAxisMoveProfile.VelocityContouring)
            {
                return false; // No times computed, doesn't represent motion.
            }

            if (moveProfile == MMAxisMoveProfile.Custom)
            {
                return false;
            }

            if (moveProfile == MMAxisMoveProfile.SCurve || moveProfile == MMAxisMoveProfile.Trapezoidal)
            {
                // accelDistance holds the time to reach full velocity, v / a, and accelPhaseArea
                // holds the distance covered while doing so, v² / 2a.
                double accelDistance = velocity / accel;
                double decelDistance = velocity / decel;
                double accelPhaseArea = accelDistance * velocity / 2.0;
                double decelPhaseArea = decelDistance * velocity / 2.0;

                double remainingDistance = distance - accelPhaseArea - decelPhaseArea;

                // When acceleration and deceleration alone would cover the distance, the peak
                // velocity and the times scale linearly by distance / (accel area + decel area).
                // Example: 100 mm at 100 mm/s with 1000 mm/s² both ways gives 0.1 + 0.1 + 90 / 100
                // = 1.1 s.
                if (remainingDistance <= 0)
                {
                    double cutRatio = distance / (accelPhaseArea + decelPhaseArea);
                    maxVelocityReached = cutRatio * velocity;
                    motionTime = cutRatio * (accelDistance + decelDistance);
                }
                else
                {
                    maxVelocityReached = velocity;
                    motionTime = (accelDistance + decelDistance + (remainingDistance / velocity));
                }

                // Allow margin for delays not accounted for in the profile.
                if (moveProfile == MMAxisMoveProfile.SCurve)
                {
                    // SCurve receives 6 s of margin in total and trapezoidal 3 s, so the example
                    // above estimates 7.1 s and 4.1 s respectively.
                    motionTime = motionTime + 3.0;
                }

                motionTime = motionTime + 3.0;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Turn on the internal feature for automatic motion timeout.
        /// </summary>
        public bool EnableAutoMotionTimeout(bool enable, MMAxisMotionResult timeoutResult = MMAxisMotionResult.MotionError, double scaleFactor = 1.0, double extraTime = 1.0)
        {
            lock (this.LockObject)
            {
                // SetMotionTimeoutResult runs first and stores a valid result even when a scale
                // factor at or below zero then makes this method return false with the other
                // settings unchanged.
                if (!this.SetMotionTimeoutResult(timeoutResult) || scaleFactor <= 0.0)
                {
                    return false;
                }

                this._autoMotionTimeoutScaleFactor = scaleFactor;
                this._autoMotionTimeoutExtraTime = extraTime;
                this._autoMotionTimeoutEnabled = enable;

                return true;
            }
        }

        public bool SetMotionTimeoutResult(MMAxisMotionResult timeoutResult)
        {
            lock (this.LockObject)
            {
                if (timeoutResult == MMAxisMotionResult.MotionError || timeoutResult == MMAxisMotionResult.OKReady || timeoutResult == MMAxisMotionResult.Timeout)
                {
                    this._motionTimeoutResult = timeoutResult;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Start the internal timeout countdown.
        /// </summary>
        public MMAxisQueryResult SetMotionTimeout(double timeoutSeconds)
        {
            lock (this.LockObject)
            {
                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                uint setTime;
                try
                {
                    // Breakpoint 2 is set to the controller's current time plus the timeout, in
                    // cycles. Example: at 1,000,000 cycles of 102 µs with 5 s, the target is (102
                    // + 5) / 0.000102 ≈ 1,049,019 cycles.
                    setTime = this.SecondsToCycles(this.CyclesToSeconds((uint)this.GetTime()) + timeoutSeconds);
                    this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint2, (int)setTime);
                    // When that time arrives the controller stops abruptly and clears the position
                    // error. The latched breakpoint 2 event is what GetAxisReady watches.
                    this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint2, Magellan.PMDAxisIndex.PMDAxis1, Magellan.PMDBreakpointAction.AbruptStopWithPositionErrorClear, Magellan.PMDBreakpointTrigger.Time);
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisQueryResult.Error;
                }
            }
        }

        /// <summary>
        /// Cancel the internal timeout countdown.
        /// </summary>
        public MMAxisQueryResult CancelMotionTimeout()
        {
            lock (this.LockObject)
            {
                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // Disarms breakpoint 2 and clears only its event bit, leaving other latched
                    // events for GetAxisReady to report.
                    this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint2, Magellan.PMDAxisIndex.PMDAxis1, Magellan.PMDBreakpointAction.None, Magellan.PMDBreakpointTrigger.None);
                    this.ResetEventStatusMask(Magellan.PMDResetEventMask.Breakpoint2Bit);
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        /// <summary>
        /// Determine whether the internal timeout countdown is armed.
        /// </summary>
        public MMAxisQueryResult IsMotionTimeoutSet(out bool timeoutSet)
        {
            lock (this.LockObject)
            {
                timeoutSet = false;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                // These starting values differ from the armed state, so only values read back from
                // the controller can make timeoutSet true.
                PMDAxisIndex axisIndex = PMDAxisIndex.PMDAxis4;
                PMDBreakpointAction action = PMDBreakpointAction.Update;
                PMDBreakpointTrigger trigger = PMDBreakpointTrigger.ActivityStatus;

                try
                {
                    this.GetBreakpoint(Magellan.PMDBreakpoint.Breakpoint2, ref axisIndex, ref action, ref trigger);
                    // Armed means axis 1, a Time trigger and any action other than Update.
                    timeoutSet = axisIndex == PMDAxisIndex.PMDAxis1 && action != PMDBreakpointAction.Update && trigger == PMDBreakpointTrigger.Time;
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        /// <summary>
        /// Move axis to the home position.
        /// </summary>
        public MMAxisMotionResult Home()
        {
            lock (this.LockObject)
            {
                // Assume nothing is configured correctly - fail.
                MMAxisMotionResult homeResult = MMAxisMotionResult.UndefinedError;

                // Zero or negative homing rates return BadParameter before anything moves.
                if (this.ConfigurationSettings.HomeVelocity <= 0 || this.ConfigurationSettings.HomeAccel <= 0 || this.ConfigurationSettings.HomeDecel <= 0)
                {
                    return MMAxisMotionResult.BadParameter;
                }

                try
                {
                    double prevTemp;
                    // Restores the full configured motor limit and clears errors before enabling.
                    // The brake is applied here and then released by Enable(true).
                    this.SetMotorLimitFraction(1.0, true, out prevTemp);
                    this.ClearErrors();

                    this.BrakeOn();

                    this.Enable(true);
                    this.InitializePhaseFromSettings(false);

                    MMAxisDirection homeDir = this.ConfigurationSettings.HomeToPositive ? MMAxisDirection.Positive : MMAxisDirection.Negative;

                    // If there is an index strategy, first get off limits so it is found.
                    if (this.ConfigurationSettings.HomeMethod == MMAxisHomeTo.LimitThenIndex || this.ConfigurationSettings.HomeMethod == MMAxisHomeTo.Limit)
                    {
                        // Limit and LimitThenIndex search for the limit switch, Stop and
                        // StopThenIndex push into the hard stop, and Index searches for the index
                        // directly. Any other HomeMethod leaves homeResult at UndefinedError, so
                        // homing fails.
                        homeResult = this.MoveToLimit(homeDir, this.ConfigurationSettings.HomeVelocity, this.ConfigurationSettings.HomeAccel, this.ConfigurationSettings.HomeDecel, this.ConfigurationSettings.HomeTimeout);
                    }
                    else if (this.ConfigurationSettings.HomeMethod == MMAxisHomeTo.Stop || this.ConfigurationSettings.HomeMethod == MMAxisHomeTo.StopThenIndex)
                    {
                        homeResult = this.MoveToStop(homeDir, this.ConfigurationSettings.HomeVelocity, this.ConfigurationSettings.HomeAccel, this.ConfigurationSettings.HomeDecel, this.ConfigurationSettings.HomeTimeout);
                    }
                    else if (this.ConfigurationSettings.HomeMethod == MMAxisHomeTo.Index)
                    {
                        homeResult = this.MoveToIndex(homeDir, this.ConfigurationSettings.HomeVelocity, this.ConfigurationSettings.HomeAccel, this.ConfigurationSettings.HomeDecel, this.ConfigurationSettings.HomeTimeout);
                    }

                    // Between stages the axis is stopped, events and position error are cleared,
                    // and SCurve is restored, so the index search starts from a clean state.
                    this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                    this.SetStopMode(PMDStopMode.AbruptStop);
                    this.Update();
                    this.SetProfileMode(Magellan.PMDProfileMode.SCurve);
                    this.ClearPositionError();
                    this.Update();

                    // For LimitThenIndex and StopThenIndex, the first stage only positions the
                    // axis; the index search follows from there.
                    if (homeResult == MMAxisMotionResult.OKReady && (this.ConfigurationSettings.HomeMethod == MMAxisHomeTo.LimitThenIndex || this.ConfigurationSettings.HomeMethod == MMAxisHomeTo.StopThenIndex))
                    {
                        // The index search runs in the same direction as the first stage.
                        homeResult = this.MoveToIndex(homeDir, this.ConfigurationSettings.HomeVelocity, this.ConfigurationSettings.HomeAccel, this.ConfigurationSettings.HomeDecel, this.ConfigurationSettings.HomeTimeout);
                    }

                    this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                    this.SetStopMode(PMDStopMode.AbruptStop);
                    this.Update();
                    this.SetProfileMode(Magellan.PMDProfileMode.SCurve);
                    this.ClearPositionError();
                    this.Update();

                    this.SetDefaultOperatingParameters();
                    this.SetProfileMode(Magellan.PMDProfileMode.SCurve);
                    this.Update();
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    homeResult = MMAxisMotionResult.UndefinedError;
                }

                // On failure the axis is stopped again and the stage result returned, without
                // zeroing the position.
                if (homeResult != MMAxisMotionResult.OKReady)
                {
                    try
                    {
                        this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);
                        this.SetStopMode(PMDStopMode.AbruptStop);
                        this.Update();
                        this.ClearPositionError();
                        this.Update();
                    }
                    catch (Exception e)
                    {
                        this.ReportException(e);
                    }

                    this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to home axis '" + this.Name + "'.");
                    return homeResult;
                }

                try
                {
                    this.PostMotorActivityEvent("Establishing new 0 position.", this.GetActivityStatus(), this.GetEventStatus(), this.GetSignalStatus());

                    this.TraceMsg(TraceMsgLevel.TraceStatus, "Establishing new 0 position for the old position " + this.CountsToMm(this.GetActualPosition()).ToString("F2") + " mm.");
                    // The actual and commanded positions are both set to 0, so the position loop's
                    // target matches the new zero.
                    this.SetActualPosition(0);
                    this.SetVelocity(0);
                    this.SetProfileMode(Magellan.PMDProfileMode.SCurve);
                    this.SetPosition(0);
                    this.Update();
                    this.ClearPositionError();
                    this.Update();

                    this.SetDefaultOperatingParameters();
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                    return MMAxisMotionResult.UndefinedError;
                }

                // The home time is stored as DateTime ticks in controller buffer memory at
                // MEMBUFFADDR_HOMETIMESTAMP, where GetSecondsSinceLastHome reads it. The bool
                // returned by the write is not checked.
                DateTime lastHomedTimestamp = System.DateTime.Now;
                this.WriteDateTime(MEMBUFFADDR_HOMETIMESTAMP, lastHomedTimestamp);
                this.TraceMsg(TraceMsgLevel.TraceChatter, "Timestamp of last successful home: " + lastHomedTimestamp);
                return MMAxisMotionResult.OKReady;
            }
        }

        private MMAxisMotionResult MoveTo(MMAxisMoveProfile profileOption, double moveToPosn, double velocity, double accel, double decel, double jerk, double startVelocity, double cutoff)
        {
            lock (this.LockObject)
            {
                try
                {
                    // A stop request left from earlier is dropped before this move is commanded.
                    this.ClearStopMotionFlag();

                    // Each move sets timeout parameters, either here or in WaitReady.
                    MMAxisQueryResult err = MMAxisQueryResult.OK;

                    // A one-time PositionErrorLimitForNextMove in mm overrides PosnErrorLimit for
                    // this move and is reset to 0 at once. Despite the variable's name, the value
                    // is in mm and converted to counts below.
                    double posnErrorCts = this.ConfigurationSettings.PosnErrorLimit;
                    if (this.PositionErrorLimitForNextMove != 0.0)
                    {
                        posnErrorCts = this.PositionErrorLimitForNextMove;
                        this.PositionErrorLimitForNextMove = 0.0;
                    }

                    // LastCommandedPosition and the tolerance stored next to it are used by
                    // TestLastCommandedPosition.
                    this.LastCommandedPosition = moveToPosn;
                    this.SetPositionErrorLimit((uint)this.MmToCounts(posnErrorCts));
                    this.LastCommandedPositionErrorLimit = posnErrorCts;

                    this.ResetEventStatusMask(PMDResetEventMask.PMDEventAll);

                    this.InitializePhaseFromSettings(false);

                    this.LimitToMaxVelocity(ref velocity, ref accel, ref decel, ref jerk);
                    RawMotionParams motionParams = this.ToRawMotionParams(moveToPosn, velocity, accel, decel, jerk, startVelocity, cutoff);

                    this.SetOperatingMode(PMDOperatingModeMask.TrajectoryEnabled);

                    // profileDict holds only SCurve, Trapezoidal and VelocityContouring. Any other
                    // profile throws KeyNotFoundException, which the catch turns into a result or
                    // rethrows.
                    PMDProfileMode pm = profileDict[profileOption];
                    if (pm == PMDProfileMode.SCurve)
                    {
                        // SCurve uses one rate for both directions, the smaller of accel and
                        // decel. Example: 5000 and 3000 both become 3000.
                        motionParams.Accel = motionParams.Decel = Math.Min(motionParams.Accel, motionParams.Decel);
                    }

                    this.SetProfileMode(pm);
                    // Two commands share this line: the target position, then the velocity.
                    this.SetPosition(motionParams.Position); this.SetVelocity(motionParams.Velocity);
                    this.SetAcceleration(motionParams.Accel);
                    this.SetDeceleration(motionParams.Decel);
                    this.SetJerk(motionParams.Jerk);
                    // Only trapezoidal moves use a start velocity, and every other profile writes
                    // 0.
                    if (profileOption == MMAxisMoveProfile.Trapezoidal)
                    {
                        this.SetStartVelocity(motionParams.StartVelocity);
                    }
                    else
                    {
                        this.SetStartVelocity(0);
                    }

                    this.Update();

                    // With a nonzero cutoff below the velocity, the method waits 1.1 × v / a
                    // seconds and then writes StartVelocity again. Example: 100 mm/s at 1000 mm/s²
                    // sleeps 110 ms while holding the lock.
                    if (profileOption == MMAxisMoveProfile.Trapezoidal && motionParams.Cutoff != 0 && velocity > cutoff)
                    {
                        double accelMs = ((1000 * 1.1 * velocity) / accel);
                        Thread.Sleep((int)accelMs);
                        this.SetStartVelocity(motionParams.StartVelocity);
                        this.TraceMsg(TraceMsgLevel.TraceChatter, "Cutoff velocity set.");
                    }

                    if (this._autoMotionTimeoutEnabled)
                    {
                        double motionTime = 0.0;
                        double maxVelocity = 0.0;
                        double dist = Math.Abs(this.CountsToMm(this.GetActualPosition()) - moveToPosn);
                        if (this.ComputeMotionTime(profileOption, dist, velocity, accel, decel, out motionTime, out maxVelocity))
                        {
                            if (motionTime > 0)
                            {
                                this.TraceMsg(TraceMsgLevel.TraceChatter, "Computed time for move is " + motionTime + " sec.");
                                // Example: an estimate of 4.1 s with scale 1.0 and extra 1.0 arms
                                // breakpoint 2 for 5.1 s. The distance is measured from the actual
                                // position after the move has started.
                                err = this.SetMotionTimeout(motionTime * this._autoMotionTimeoutScaleFactor + this._autoMotionTimeoutExtraTime);
                                if (err != MMAxisQueryResult.OK)
                                {
                                    this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to set motion timeout.");
                                    // The move has already been started when this result is
                                    // returned.
                                    return MMAxisMotionResult.NotSupported;
                                }
                            }
                        }
                    }

                    return MMAxisMotionResult.OKReady;
                }
                catch
                {
                    // Converts the exception into a result through the base class's
                    // LastCommandError.
                    if (this.ReturnMotionExceptionsAsResults)
                    {

                        return MotionResultFromMagellanErrorCode(this.LastCommandError);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Overload without a start velocity or cutoff: both are passed as 0.
        /// </summary>
        public MMAxisMotionResult MoveTo(MMAxisMoveProfile profileOption, double moveToPosn, double velocity, double accel, double decel, double jerk)
        {
            return this.MoveTo(profileOption, moveToPosn, velocity, accel, decel, jerk, 0.0, 0.0);
        }

        /// <summary>
        /// The instruction is cast to IMMAxisSpeed, so it must implement that interface as well.
        /// </summary>
        public MMAxisMotionResult MoveTo(MMAxisMoveInstruction axisMoveInstructions)
        {
            return this.MoveTo(axisMoveInstructions.ProfileMode, axisMoveInstructions.Coord, (IMMAxisSpeed)axisMoveInstructions);
        }

        public MMAxisMotionResult MoveTo(MMAxisMoveProfile profileOption, double newPosn, IMMAxisSpeed axisSpeed)
        {
            return this.MoveTo(profileOption, newPosn, axisSpeed.Velocity, axisSpeed.Accel, axisSpeed.Decel, axisSpeed.Jerk, axisSpeed.StartVelocity, axisSpeed.Cutoff);
        }

        /// <summary>
        /// Move at a constant velocity until stopped.
        /// </summary>
        public MMAxisMotionResult MoveConstant(double velocity, double accel, double decel, double jerk)
        {
            lock (this.LockObject)
            {
                try
                {
                    this.TraceMsg(TraceMsgLevel.TraceChatter, string.Format("MoveConstant: velocity {0} mm/s, accel {1} mm/s2, decel {2} mm/s2, jerk {3} mm/s3.", velocity, accel, decel, jerk));
                    this.ClearStopMotionFlag();

                    this.LimitToMaxVelocity(ref velocity, ref accel, ref decel, ref jerk);
                    RawMotionParams motionParams = this.ToRawMotionParams(0.0, velocity, accel, decel, jerk);

                    // Reset all events except the limit events.
                    this.ResetEventStatusMask((PMDResetEventMask)(ushort)~(PMDEventMask.InPositiveLimit | PMDEventMask.InNegativeLimit));

                    // Phase initialization runs after the event reset and before the trajectory is
                    // enabled, so an E-stop throws here and is caught below.
                    this.InitializePhaseFromSettings(false);

                    this.SetOperatingMode(PMDOperatingModeMask.TrajectoryEnabled);
                    this.SetProfileMode(PMDProfileMode.VelocityContouring);
                    this.SetStartVelocity(0);

                    // The velocity is written with its sign, which chooses the direction. A
                    // negative value also swaps accel and decel below. Example: -20 mm/s moves in
                    // the negative direction with the two rates exchanged.
                    this.SetVelocity(motionParams.Velocity);

                    // Swap accel/decel for negative velocity
                    if (motionParams.Velocity < 0)
                    {
                        var temp = motionParams.Decel;
                        motionParams.Decel = motionParams.Accel;
                        motionParams.Accel = temp;
                    }
                    this.SetAcceleration(motionParams.Accel);
                    this.SetDeceleration(motionParams.Decel);
                    this.SetJerk(motionParams.Jerk);

                    this.Update();

                    // Returns as soon as the command is issued. Motion continues until StopMotion
                    // or a limit action ends it.
                    return MMAxisMotionResult.OKReady;
                }
                catch
                {
                    if (this.ReturnMotionExceptionsAsResults)
                    {

                        return MotionResultFromMagellanErrorCode(this.LastCommandError);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Wait until the axis is identified to be motion complete.
        /// </summary>
        public MMAxisMotionResult WaitReady(double timeoutSeconds, double pollInterval = 0.05, bool doEvents = false)
        {
            lock (this.LockObject)
            {
                // Reentry on the same thread is refused. Another thread would block on LockObject
                // instead, since the lock is held for the whole wait.
                if (this.inWaitReady)
                {
                    this.ThrowException("Already in WaitReady task.");
                }

                this.inWaitReady = true;

                MMAxisMotionResult result;
                MMAxisQueryResult queryResult;
                bool bTimedOut = false;
                // Example: a pollInterval of 0.05 gives a 50 ms sleep between status reads.
                int msWait = (int)(pollInterval * 1000.0);

                DateTime nowTime = System.DateTime.Now;
                DateTime timeout = nowTime.AddSeconds(timeoutSeconds);

                // The flag is cleared however the loop ends, a throwing controller read included.
                try
                {
                    do
                    {
                        // GetAxisReady cancels an armed auto timeout as soon as the state leaves
                        // InMotion.
                        queryResult = this.GetAxisReady(out result);

                        if (queryResult != MMAxisQueryResult.OK)
                        {
                            this.TraceMsg(TraceMsgLevel.TraceErrors, "WaitReady failed to read axis state: " + result.ToString());
                            break;
                        }

                        nowTime = System.DateTime.Now;
                        // The deadline is checked after each status read, so one state is read
                        // even when the deadline has already passed. With a timeoutSeconds of 0
                        // the deadline equals the start time, so the call reports Timeout.
                        if (timeout <= nowTime)
                        {
                            bTimedOut = true;
                            this.TraceMsg(TraceMsgLevel.TraceWarnings, "WaitReady timed out.");
                            break;
                        }

                        if (this._stopMotionFlag)
                        {
                            TraceMsg(TraceMsgLevel.TraceChatter, "StopMotion flag is active in WaitReady.");
                            break;
                        }

                        if (timeoutSeconds == 0)
                        {
                            break;
                        }

                        Thread.Sleep(msWait);

                        if (doEvents)
                        {
                            // DoEvents keeps a Windows Forms UI responsive while this thread
                            // waits. Handlers it runs on this thread cannot enter WaitReady again
                            // because of the inWaitReady check.
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                    while (result == MMAxisMotionResult.InMotion);
                }
                finally
                {
                    // The flag is cleared even when a controller read throws, so later calls are
                    // not refused.
                    this.inWaitReady = false;
                }
                {
                    // After the loop, a stop request takes precedence over timeout, and then the
                    // last state read is returned. A failed read gives UndefinedError.
                    if (this._stopMotionFlag)
                    {
                        TraceMsg(TraceMsgLevel.TraceChatter, "StopMotion flag is active in WaitReady.");
                        return MMAxisMotionResult.StopMotionFlag;
                    }

                    if (bTimedOut)
                    {
                        return MMAxisMotionResult.Timeout;
                    }

                    if (queryResult == MMAxisQueryResult.OK)
                    {
                        return result;
                    }

                    return MMAxisMotionResult.UndefinedError;
                }

            }
        }

        public double MaximumVelocity
        {
            get { return this.ConfigurationSettings.MaxVelocity; }
        }

        public double MaximumAcceleration
        {
            get { return this.ConfigurationSettings.MaxAccel; }
        }

        /// <summary>
        /// One MaxAccel value bounds both rates, the same limit LimitToMaxVelocity applies to
        /// decel.
        /// </summary>
        public double MaximumDeceleration
        {
            get { return this.MaximumAcceleration; }
        }
        public double MaximumJerk
        {
            get { return this.ConfigurationSettings.MaxJerk; }
        }

        public double MinimumVelocity
        {
            get { return this.GetMinumums().Velocity; }
        }

        public double MinimumAcceleration
        {
            get { return this.GetMinumums().Accel; }
        }

        public double MinimumDeceleration
        {
            get { return this.GetMinumums().Accel; }
        }

        public double MinimumJerk
        {
            get { return this.GetMinumums().Jerk; }
        }

        /// <summary>
        /// Hide the implementation details (Warp3 counts-based values) from consumers.
        /// </summary>
        private MMAxisMotion GetMinumums()
        {
            // The minimums are one raw unit of each quantity converted back to mm units. Example:
            // with 102 µs cycles and 1000 counts/mm, one velocity unit is 1 / (0.000102 × 1000 ×
            // 65536) ≈ 0.00015 mm/s.
            RawMotionParams minRaw = new RawMotionParams
            {
                Accel = 1,
                Cutoff = 1,
                Decel = 1,
                Jerk = 1,
                Position = 1,
                StartVelocity = 1,
                Velocity = 1
            };

            return this.ToMmPerSec(minRaw);
        }

        public double LastCommandedPosition { get; private set; }

        public double LastCommandedPositionErrorLimit { get; private set; }

        /// <summary>
        /// In mm, consumed by the next MoveTo, where 0 means the configured limit applies.
        /// </summary>
        public double PositionErrorLimitForNextMove { get; set; }

        public double PositionErrorLimit
        {
            get { return this.ConfigurationSettings.PosnErrorLimit; }
        }

        /// <summary>
        /// Uses the same compare-and-swap pattern as TraceEvent. PostMotorActivityEvent invokes
        /// these subscribers.
        /// </summary>
        public event MMAxisStatusEventHandler axisStatusEventHandler
        {
            add
            {
                MMAxisStatusEventHandler prevHandler;
                MMAxisStatusEventHandler newHandler;

                do
                {
                    prevHandler = this.axisStatusHandler;
                    newHandler = (MMAxisStatusEventHandler)Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.axisStatusHandler, newHandler, prevHandler) != prevHandler);
            }

            remove
            {
                MMAxisStatusEventHandler prevHandler;
                MMAxisStatusEventHandler newHandler;

                do
                {
                    prevHandler = this.axisStatusHandler;
                    newHandler = (MMAxisStatusEventHandler)Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.axisStatusHandler, newHandler, prevHandler) != prevHandler);
            }
        }

        public event MMAxisMotionStateEventHandler axisMotionStateEventHandler
        {
            add
            {
                MMAxisMotionStateEventHandler prevHandler;
                MMAxisMotionStateEventHandler newHandler;

                do
                {
                    prevHandler = this.axisMotionStateHandler;
                    newHandler = (MMAxisMotionStateEventHandler)Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.axisMotionStateHandler, newHandler, prevHandler) != prevHandler);
            }

            remove
            {
                MMAxisMotionStateEventHandler prevHandler;
                MMAxisMotionStateEventHandler newHandler;

                do
                {
                    prevHandler = this.axisMotionStateHandler;
                    newHandler = (MMAxisMotionStateEventHandler)Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange(ref this.axisMotionStateHandler, newHandler, prevHandler) != prevHandler);
            }
        }

        /// <summary>
        /// Determine how much time has passed since the last user-defined 'home'.
        /// </summary>
        public MMAxisQueryResult GetSecondsSinceLastHome(out int secondsSinceLastHome)
        {
            lock (this.LockObject)
            {
                secondsSinceLastHome = -1;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                try
                {
                    // secondsSinceLastHome stays -1 when the buffer holds no valid record or the
                    // stored time is not in the past, and the query still returns OK.
                    DateTime prev = default(DateTime);
                    if (this.ReadDateTime(MEMBUFFADDR_HOMETIMESTAMP, ref prev))
                    {
                        TimeSpan homedFor = System.DateTime.Now - prev;
                        if (homedFor.TotalSeconds > 0)
                        {
                            // Example: homed 90.7 s ago reports 90.
                            secondsSinceLastHome = (int)homedFor.TotalSeconds;
                        }
                    }
                    return MMAxisQueryResult.OK;
                }
                catch (Exception e)
                {
                    this.ReportException(e);
                }

                return MMAxisQueryResult.Error;
            }
        }

        public MMAxisMotionResult AttemptErrorRecovery(System.Collections.Generic.List<string> verboseReport)
        {
            return MMAxisMotionResult.NotSupported;
        }

        public Guid Id { get; private set; }
        public string Description { get; private set; }
        public string LastErrorMessage { get; private set; }

        #endregion Interface Methods

        // ************************************************************************************************************************************************
        #region IMMComponent

        public IMMComponentConfiguration ComponentConfiguration { get; protected set; }

        /// <summary>
        /// Set the axis up strictly using the configuration (default, no initialization or configure from flash).
        /// </summary>
        /// <param name="componentConfiguration">A set of key-value pairs for the component settings.</param>
        public void SetComponentConfiguration(IMMComponentConfiguration componentConfiguration)
        {
            // In case a query-level control is being re-used.
            this.PhasesInitialized = false;

            this.Name = componentConfiguration.Name;

            this.ComponentConfiguration = componentConfiguration;

            bool bConfigValue = false;

            // A failed TryParse leaves bConfigValue false, so any unrecognized text means no I/O
            // was requested.
            bool.TryParse(componentConfiguration.GetConfigurationValue(CONFIGTAG_USEIO, "False"), out bConfigValue);
            this.ConfiguredAsIO = bConfigValue;

            bool.TryParse(componentConfiguration.GetConfigurationValue(CONFIGTAG_FORCEUSEIO, "False"), out bConfigValue);
            this.ForceUseIO = bConfigValue;

            int motionVelocityResponseSampleInterval = 0;
            // Example: 5 becomes 10, 80 becomes 50, and text that is not a number gives 25.
            if (int.TryParse(componentConfiguration.GetConfigurationValue(CONFIGTAG_GETVELOCITYINTERVAL, "25"), out motionVelocityResponseSampleInterval))
            {
                this._getActualVelocityIntervalMs = Math.Min(50, Math.Max(10, motionVelocityResponseSampleInterval));
            }
            else
            {
                this._getActualVelocityIntervalMs = 25;
            }

            string debugSensingOptions = componentConfiguration.GetConfigurationValue(CONFIGTAG_DEBUGOUTPUT, "");
            if (!string.IsNullOrEmpty(debugSensingOptions))
            {
                ResolveDebugSettings(debugSensingOptions);
            }

            string iniFilePath = "";

            // The query-only marker skips file loading. ConfigurationSettingsRead stays false, and
            // CycleTimeSec keeps its constructor value of 0 until a file is loaded.
            if (string.Compare(this.ComponentConfiguration.IniFile, Warp3.IGNORE_INIFILE_LOAD) == 0)
            {
                this.TraceMsg(TraceMsgLevel.TraceStatus, "Initialization file not specified for query mode.");
                return;
            }

            // Otherwise the file must exist. A missing file throws here, and LoadParameterFile
            // throws on content it cannot read.
            if (this.CreateIniFilePath(out iniFilePath))
            {
                this.LoadParameterFile(iniFilePath);
            }
            else
            {
                throw new System.Exception("Specified Initialization filename and path can not be found: " + iniFilePath);
            }
        }


        /// <summary>
        /// Open a socket connection to the Warp3 core.
        /// </summary>
        /// <param name="helperList">A shared pool of component connections this component may reference during connection.</param>
        public bool OpenComponentConnection(List<IMMComponentConnection> helperList)
        {
            // Phase and connection state are reset first, so a reused instance starts from the
            // same state as a new one.
            this.PhasesInitialized = false;
            this.IsComponentConnected = false;
            this.LastErrorMessage = "";
            this.MaxComTransactionTimeMs = 0;

            // This function call should throw any necessary exception...
            if (this.magellanConnectionHelper.OpenConnection(this.ComponentConfiguration, helperList))
            {
                // axisHandle is the base class's handle for axis commands. The component counts as
                // connected once that handle is open.
                this.axisHandle = this.magellanConnectionHelper.AxisHandle; // Warp3 base class accessor.
                this.IsComponentConnected = this.axisHandle.IsOpen;

                // For visual tracking, fill in the configuration values from initialization which are default'd in constructor.
                this.Name = this.ComponentConfiguration.Name;
                this.Description = this.ComponentConfiguration.Type;

                // A fault may persist through power-cycles, and is a strong indicator of connection troubles that can be adverted.
                this.ClearHardFault();

                // I/O is resolved before initialization because InitAxisFromFile and Enable use
                // BrakeOn and BrakeOff, which depend on UseIO.
                this.ResolveIoConfiguration();

                if (this.ConfiguredAsIO && !this.HasIO)
                {
                    this.TraceMsg(TraceMsgLevel.TraceErrors, string.Format("Controller configured for I/O but can not support that feature. Errors will occur if I/O is accessed on this Warp3!", this.Name));
                }

                // Full Packager is needed for I/O.
                if (this.UseIO)
                {
                    // With I/O in use, the brake is applied and every GPIO output is set off
                    // before any motion setup.
                    this.BrakeOn();
                    this.AllOutputsInactive();
                }

                bool initializeFailed = false;

                // This will cause the axis to be moved if it is already present in a gantry deck.  This still may be required in query-only systems.
                if (this.ComponentConfiguration.InitializeOnConnect)
                {
                    // On success, errors are cleared and the axis enabled, with the brake released
                    // by Enable. On failure, the connection is closed below and the method returns
                    // false.
                    if (this.InitializeMotionParameters() == MMAxisQueryResult.OK)
                    {
                        this.ClearErrors();
                        this.BrakeOn();
                        this.Enable(true);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.LastErrorMessage))
                            this.LastErrorMessage = "Unable to initialize the motion parameters on '" + Name + "' at " + ComponentConnection.ToString() + ".";

                        initializeFailed = true;
                    }
                }
                else
                {
                    // Without initialization, a position read checks that the controller answers.
                    // A failure only sets the message, and the connection stays open.
                    double pos = 0.0;
                    // Test if anything is valid on the controller.
                    MMAxisQueryResult result = this.GetCurrentPosition(out pos);
                    if ((result != MMAxisQueryResult.OK) && string.IsNullOrEmpty(this.LastErrorMessage))
                    {
                        this.LastErrorMessage = "Unable to read a valid position from '" + Name + "'.";
                    }
                }

                // Clean up at admin level on failure.
                if (initializeFailed)
                {
                    // The helper is closed directly, and the connected flag dropped so callers see
                    // the failure.
                    this.magellanConnectionHelper.CloseConnection();
                    this.IsComponentConnected = false;
                }

            }
            else
            {
                this.LastErrorMessage = "Failed to open a connection to '" + Name + "'.";
            }

            return IsComponentConnected;
        }

        public IMMComponentConnection ComponentConnection
        {
            get { return this.magellanConnectionHelper; }
        }

        public bool CloseComponentConnection()
        {
            bool closeSucceeded = true; // Determine success/failure of component connections.

            // Only a connected instance with a helper closes the helper. In every case the
            // connected flag drops and axisHandle is released, and true is returned when nothing
            // needed closing.
            if (this.magellanConnectionHelper != null && this.IsComponentConnected)
            {
                this.TraceMsg(TraceMsgLevel.TraceChatter, "Closing component connections for Warp3 '" + this.Name + "'.");
                closeSucceeded = this.magellanConnectionHelper.CloseConnection();
            }

            this.IsComponentConnected = false;

            this.axisHandle = null;

            return closeSucceeded;
        }

        public bool IsComponentConnected { get; set; }

        /// <summary>
        /// Report the max communication time since the last query.
        /// </summary>
        public bool GetLongestTransactionTimeMs(out int longestTimeMs, bool reset)
        {
            // Reports MaxComTransactionTimeMs and optionally resets it. The return value is false
            // in every case.
            longestTimeMs = this.MaxComTransactionTimeMs;

            if (reset)
            {
                this.MaxComTransactionTimeMs = 0;
            }

            return false; // No long or failed transaction detected.
        }

        public Image GetImage()
        {
            return null;
        }

        public Image GetThumbnailImage()
        {
            return null;
        }

        public int InitializeGroup { get; set; }
        #endregion IMMComponent

        // ************************************************************************************************************************************************
        #region Member buffer methods

        private bool WriteBuffer(ushort addr, Int32[] writeData)
        {
            // Record layout in controller buffer 0: a control word at addr holding the XOR
            // checksum in bits 0 to 7 and the value count in bits 8 to 15, followed by the values.
            // Example: two values put the control word (2 << 8) + checksum at addr and the values
            // at addr + 1 and addr + 2.
            if (writeData.Length > maxMemBufferDataSize)
            {
                this.LastErrorMessage = "Size of data in Warp3MemBuffer.WriteBuffer() exceeds limit of " + maxMemBufferDataSize + ".";
                this.TraceMsg(TraceMsgLevel.TraceErrors, this.LastErrorMessage);
                return false;
            }

            // Set the write point, leaving a hole for the control word.
            this.SetBufferWriteIndex(0, addr + 1u);

            // Start a checksum to pack.
            byte[] dataAsBytes = null;
            byte checksum = 0;

            // Publish the actual data after the control word.
            foreach (Int32 val in writeData)
            {
                // Consecutive writes depend on the buffer write index advancing past each value.
                base.WriteBuffer(0, val);
                dataAsBytes = BitConverter.GetBytes(val);
                for (int ival = 0; ival < dataAsBytes.Length; ival++)
                {
                    // The checksum XORs every byte of every value. Example: the values 0x01020304
                    // and 0 give 0x04 ^ 0x03 ^ 0x02 ^ 0x01 = 0x04.
                    checksum ^= dataAsBytes[ival];
                }
            }

            // Pack the single-byte checksum
            this.SetBufferWriteIndex(0, addr);
            // The control word is written last, after the data, into the slot reserved at addr.
            base.WriteBuffer(0, (Int32)(checksum + (writeData.Length << 8)));

            // Verify the contents are packaged correctly.
            Int32[] readBuff = new Int32[(int)maxMemBufferDataSize];
            // Reading the record back checks the count and the checksum, so the write reports
            // success only if that check passes.
            return this.ReadBuffer(addr, ref readBuff);
        }

        /// <summary>
        /// Read data back from the verified buffer packaging.
        /// </summary>
        private bool ReadBuffer(uint addr, ref Int32[] readData)
        {
            Int32 temp = 0;
            byte readChecksum = 0;
            byte nofVars = 0;

            // Get and verify the buffer signature.
            this.SetBufferReadIndex(0, addr);
            temp = (Int32)this.ReadBuffer(0);

            // Unpacks the control word that WriteBuffer packed: the checksum from the low byte and
            // the count from the next byte.
            readChecksum = (byte)(temp & 0xff);
            nofVars = (byte)((temp >> 8) & 0xff);
            // readData is null on every failure path, and callers test the bool before using it.
            readData = null;

            // A count of 0 or above 7 marks the record as absent or damaged, and a control word of
            // 0 reads as count 0.
            if (nofVars < 1 || nofVars > maxMemBufferDataSize)
            {
                this.LastErrorMessage = "Warp3MemBuffer.ReadBuffer() found corrupted size value at address " + addr + ", " + nofVars.ToString("x") + ".";
                return false;
            }

            // Read the entire buffer payload.
            byte[] readValAsBytes = null;
            byte computedChecksum = 0;
            readData = new Int32[nofVars];
            for (int i = 0; i < nofVars; i++)
            {
                // Reads continue from addr + 1 as the read index advances past each value.
                readData[i] = (Int32)this.ReadBuffer(0);
                readValAsBytes = BitConverter.GetBytes(readData[i]);
                for (int j = 0; j < readValAsBytes.Length; j++)
                {
                    computedChecksum ^= readValAsBytes[j];
                }
            }

            // Let the caller know.
            if (computedChecksum != readChecksum)
            {
                this.LastErrorMessage = "Warp3MemBuffer.ReadBuffer() failed checksum at address " + addr + ".";
                this.TraceMsg(TraceMsgLevel.TraceErrors, this.LastErrorMessage);
                readData = null;
                return false;
            }

            return true;
        }

        private bool WriteDateTime(ushort addr, DateTime theTime)
        {
            // Splits DateTime.Ticks into two 32-bit words through the overlapping fields of
            // Int64ToInt32s.
            Int64ToInt32s pkr = new Int64ToInt32s();

            pkr.lValue = theTime.Ticks; // For the time.

            Int32[] val = new Int32[2];
            // ReadDateTime rebuilds the value from the same two fields in the same order, so the
            // words only have to match between these two methods.
            val[0] = (Int32)pkr.iValue0;
            val[1] = (Int32)pkr.iValue1;

            try
            {
                return this.WriteBuffer(addr, val);
            }
            catch (Exception e)
            {
                this.ReportException(e);
            }

            return false;
        }

        private bool ReadDateTime(ushort addr, ref DateTime dateTime)
        {
            Int64ToInt32s pkr = new Int64ToInt32s();

            Int32[] val = new Int32[2];
            try
            {
                // A failed read or checksum mismatch is reported as the axis not having been
                // homed.
                if (this.ReadBuffer(addr, ref val))
                {
                    pkr.iValue0 = (uint)val[0];
                    pkr.iValue1 = (uint)val[1];

                    // new DateTime throws when the stored ticks are out of range, and the catch
                    // then reports the error and returns false.
                    dateTime = new DateTime(pkr.lValue);
                    this.TraceMsg(TraceMsgLevel.TraceEverything, "Last homed at {0}.", dateTime.ToString(DATETIMESTAMP_FORMAT));
                    return true;
                }
                else
                {
                    this.TraceMsg(TraceMsgLevel.TraceWarnings, "This axis has not been homed!");
                    return false;
                }
            }
            catch (Exception e)
            {
                this.ReportException(e);
            }

            return false;
        }
        #endregion MemBuffer

        #region IO

        /// <summary>
        /// Names given to all the bits and registers in user order. Empty if IO is not configured.
        /// </summary>
        public IEnumerable<string> GetInputNames()
        {
            lock (this.LockObject)
            {
                // The names are the indices 0 to 4 as strings, built once and cached. When I/O is
                // not configured, the cached list is empty.
                if (this._inputNames == null)
                {
                    this._inputNames = new List<string>();

                    if (this.ConfiguredAsIO)
                    {
                        for (int i = 0; i < NUM_GPIO_PER_WARP3; i++)
                        {
                            this._inputNames.Add(i.ToString());
                        }
                    }
                }

                return this._inputNames;
            }
        }

        /// <summary>
        /// Names given to all the bits and registers in user order. Empty if IO is not configured.
        /// </summary>
        public IEnumerable<string> GetOutputNames()
        {
            lock (this.LockObject)
            {
                if (this._outputNames == null)
                {
                    this._outputNames = new List<string>();

                    if (this.ConfiguredAsIO)
                    {
                        for (int i = 0; i < NUM_GPIO_PER_WARP3; i++)
                        {
                            this._outputNames.Add(i.ToString());
                        }
                    }
                }

                return this._outputNames;
            }
        }

        /// <summary>
        /// Get the value of any input.
        /// </summary>
        public MMIOResult GetInputState(string inputName, out MMIOState ioState)
        {
            lock (this.LockObject)
            {
                ioState = MMIOState.Unknown;

                if (!this.IsComponentConnected)
                {
                    return MMIOResult.ValueError;
                }

                // Accepts a cached index name or AxisIn. AxisIn works without UseIO because it is
                // read from the signal status word.
                if (this.GetInputNames().Contains(inputName) || inputName == IONAME_AXISIN)
                {
                    try
                    {
                        if (inputName == Warp3.IONAME_AXISIN)
                        {
                            Magellan.PMDSignalMask status = this.GetSignalStatus();
                            // A set AxisIn bit reads as off, so the pin behaves as active low.
                            ioState = ((status & PMDSignalMask.AxisIn) != 0) ? MMIOState.Volatile_ioOff : MMIOState.Volatile_ioOn;
                            return MMIOResult.OK;
                        }

                        byte bitIndex;

                        // This is conservative -accepts only a byte.
                        if (!byte.TryParse(inputName, out bitIndex))
                        {
                            return MMIOResult.NotSupported;
                        }

                        // Delegates to the index overload, which also checks UseIO and the index
                        // range.
                        return this.GetInputState(bitIndex, out ioState);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine("Warp3.GetInputState exception: " + e.Message);
                        return MMIOResult.ValueError;
                    }
                }
                else
                {
                    return MMIOResult.NotSupported;
                }
            }
        }

        /// <summary>
        /// Get the value of a bit-indexed input.
        /// </summary>
        public MMIOResult GetInputState(int bitIndex, out MMIOState ioState)
        {
            lock (this.LockObject)
            {
                ioState = MMIOState.Unknown;

                if (!this.IsComponentConnected)
                {
                    return MMIOResult.ValueError;
                }

                if (!this.UseIO)
                {
                    return MMIOResult.ValueError;
                }

                // An index out of range gives NotSupported, while a missing connection or missing
                // I/O gives ValueError.
                if (bitIndex < 0 || bitIndex >= NUM_GPIO_PER_WARP3)
                {
                    return MMIOResult.NotSupported;
                }

                bool onOrOff;
                try
                {
                    this.GetInput((byte)bitIndex, out onOrOff);
                    ioState = onOrOff ? MMIOState.Volatile_ioOn : MMIOState.Volatile_ioOff;
                }
                catch
                {
                    return MMIOResult.ValueError;
                }

                return MMIOResult.OK;
            }
        }

        /// <summary>
        /// Set the value of any output.
        /// </summary>
        public MMIOResult SetOutputState(string outputName, MMIOState ioState)
        {
            lock (this.LockObject)
            {
                if (!this.IsComponentConnected)
                {
                    return MMIOResult.ValueError;
                }

                if (this.GetOutputNames().Contains(outputName) || outputName == Warp3.IONAME_AXISOUT)
                {
                    try
                    {
                        if (outputName == Warp3.IONAME_AXISOUT)
                        {
                            // This pin is open-drain for an active-low; we force the logic rather than the core.
                            PMDSignalMask senseWas = (PMDSignalMask)GetSignalSense();
                            // On sets the AxisOut sense bit and Off clears it. Unknown is rejected
                            // before anything is written.
                            if (ioState == MMIOState.Volatile_ioOn)
                            {
                                senseWas = senseWas | PMDSignalMask.AxisOut;
                            }
                            else if (ioState == MMIOState.Volatile_ioOff)
                            {
                                senseWas = senseWas & ~PMDSignalMask.AxisOut;
                            }
                            else
                            {
                                return MMIOResult.ValueError;
                            }

                            // Detaches any status source from the axis-out pin first, so the sense
                            // bit alone sets the level. This undoes EnableStatusLine.
                            this.SetAxisOutMask(0, PMDAxisOutRegister.PMDAxisOutRegisterNone, 0, 0);
                            this.SetSignalSense((ushort)senseWas);

                            // Record the state we expose, since the axis output can not be read back.
                            outputBitStates[5] = ioState == MMIOState.Volatile_ioOn;
                        }
                        else
                        {
                            byte bitIndex;

                            // This is conservative -accepts only a byte.
                            if (!byte.TryParse(outputName, out bitIndex))
                            {
                                return MMIOResult.NotSupported;
                            }

                            return this.SetOutputState(bitIndex, ioState);
                        }
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine("Warp3.SetOutputState exception: " + e.Message);
                        return MMIOResult.ValueError;
                    }

                    return MMIOResult.OK;
                }
                else
                {
                    return MMIOResult.NotSupported;
                }
            }
        }

        /// <summary>
        /// Set the value of a bit-indexed output.
        /// </summary>
        public MMIOResult SetOutputState(int bitIndex, MMIOState ioState)
        {
            lock (this.LockObject)
            {
                if (!this.IsComponentConnected)
                {
                    return MMIOResult.ValueError;
                }

                // Unknown is rejected. Only indices 0 to 4 are reachable here, and the brake at
                // index 5 is driven through BrakeOn and BrakeOff.
                if (!this.UseIO || ioState == MMIOState.Unknown)
                {
                    return MMIOResult.ValueError;
                }

                if (bitIndex < 0 || bitIndex >= NUM_GPIO_PER_WARP3)
                {
                    return MMIOResult.NotSupported;
                }

                try
                {
                    this.SetOutput((byte)bitIndex, (ioState == MMIOState.Volatile_ioOn) ? true : false);
                }
                catch
                {
                    return MMIOResult.ValueError;
                }

                return MMIOResult.OK;
            }
        }

        /// <summary>
        /// Read the value of any bit-indexed output and the axis output.
        /// </summary>
        public MMIOResult GetOutputState(string outputName, out MMIOState ioState)
        {
            lock (this.LockObject)
            {
                ioState = MMIOState.Unknown;

                if (!this.IsComponentConnected)
                {
                    return MMIOResult.ValueError;
                }

                if (this.GetOutputNames().Contains(outputName) || outputName == Warp3.IONAME_AXISOUT)
                {
                    if (outputName == Warp3.IONAME_AXISOUT)
                    {
                        // Slot 5 is shared with the brake's recorded state, so BrakeOn, BrakeOff
                        // and writes to AxisOut all update the same entry that is read here.
                        ioState = outputBitStates[5] ? MMIOState.Volatile_ioOn : MMIOState.Volatile_ioOff;
                    }
                    else
                    {
                        byte bitIndex;

                        // This is conservative -accepts only a byte.
                        if (!byte.TryParse(outputName, out bitIndex))
                        {
                            return MMIOResult.NotSupported;
                        }

                        return this.GetOutputState(bitIndex, out ioState);
                    }

                    return MMIOResult.OK;
                }
                else
                {
                    return MMIOResult.NotSupported;
                }
            }
        }

        /// <summary>
        /// Read the host-recorded value of a bit-indexed prior state.
        /// </summary>
        public MMIOResult GetOutputState(int bitIndex, out MMIOState ioState)
        {
            lock (this.LockObject)
            {
                ioState = MMIOState.Unknown;

                if (!this.IsComponentConnected)
                {
                    return MMIOResult.ValueError;
                }

                if (bitIndex < 0 || bitIndex >= NUM_GPIO_PER_WARP3)
                {
                    return MMIOResult.NotSupported;
                }

                // Reports the last value the host requested, not a reading from the hardware.
                ioState = outputBitStates[bitIndex] ? MMIOState.Volatile_ioOn : MMIOState.Volatile_ioOff;
                return MMIOResult.OK;
            }
        }

        /// <summary>
        /// Set all outputs off.
        /// </summary>
        public bool AllOutputsInactive()
        {
            lock (this.LockObject)
            {
                // Without I/O nothing is done and true is returned.
                if (this.UseIO)
                {
                    if (!this.IsComponentConnected)
                    {
                        return false;
                    }

                    // BrakeOn opens and closes the outputs handle itself, before the handle is
                    // opened again for the loop.
                    this.BrakeOn();

                    if (!this.magellanConnectionHelper.OutputsPeriphHandle.Open(this.magellanConnectionHelper.CoreDeviceHandle))
                    {
                        this.TraceMsg(TraceMsgLevel.TraceErrors, "Failed to open the handle for outputs, OpenError = " + this.magellanConnectionHelper.OutputsPeriphHandle.LastOpenError);
                        return false;
                    }

                    byte bitIndex;
                    for (bitIndex = 0; bitIndex < NUM_GPIO_PER_WARP3; bitIndex++)
                    {
                        // Passes false so each SetOutput reuses the handle opened above.
                        this.SetOutput(bitIndex, false, false);
                    }

                    this.magellanConnectionHelper.OutputsPeriphHandle.Close();
                }

                return true;
            }
        }
        #endregion IO

        // ************************************************************************************************************************************************
        #region Queued move instructions (none support for this package)

        public bool SupportsQueuedMoveTo
        {
            get { return false; }
        }

        public MMAxisMotionResult QueueMoveTo(MMAxisMoveProfile profileMode, double newPosn, double velocity, double accel, double decel, double jerk)
        {
            // Warp3 package does not support queued moves.
            return MMAxisMotionResult.NotSupported;
        }

        public MMAxisMotionResult QueueMoveTo(MMAxisMoveInstruction axisMoveInstructions)
        {
            return MMAxisMotionResult.NotSupported;
        }

        public MMAxisMotionResult ClearQueueMove()
        {
            return MMAxisMotionResult.NotSupported;
        }
        #endregion

        // ************************************************************************************************************************************************
        #region IMMAxisBrake Interface

        public bool SupportsBrake { get { return true; } }

        public MMAxisMotionResult BrakeOn()
        {
            lock (this.LockObject)
            {
                if (this.UseIO)
                {
                    // The brake is engaged by driving output 5 false. Without I/O, nothing is
                    // written and NotSupported is returned.
                    this.SetOutput(5, false);
                }
                else
                {
                    this.TraceMsg(TraceMsgLevel.TraceEverything, "Brake control not an option for this axis, ignoring command.");
                    return MMAxisMotionResult.NotSupported;
                }

                return MMAxisMotionResult.OKReady;
            }
        }

        public MMAxisMotionResult BrakeOff()
        {
            lock (this.LockObject)
            {
                if (this.UseIO)
                {
                    if (!this.magellanConnectionHelper.OutputsPeriphHandle.Open(this.magellanConnectionHelper.CoreDeviceHandle))
                    {
                        this.ThrowException("Failed to initialize output device handle, OpenError = " + this.magellanConnectionHelper.OutputsPeriphHandle.LastOpenError);
                    }

                    // Pulse the brake output on, off and on again to release the brake.
                    try
                    {
                        // Each SetOutput shares the handle opened above, and the finally block
                        // closes it even if a write throws.
                        this.SetOutput(5, true, false);
                        Thread.Sleep(10);

                        this.SetOutput(5, false, false);
                        Thread.Sleep(10);

                        this.SetOutput(5, true, false);
                    }
                    finally
                    {
                        this.magellanConnectionHelper.OutputsPeriphHandle.Close();
                    }
                }
                else
                {
                    this.TraceMsg(TraceMsgLevel.TraceEverything, "Brake control not an option for this axis, ignoring command.");
                    return MMAxisMotionResult.NotSupported;
                }

                return MMAxisMotionResult.OKReady;
            }
        }
        #endregion

        // ************************************************************************************************************************************************
        #region IMMAxisMotionStatusLines Interface

        public bool SupportsStatusLine { get { return true; } }

        /// <summary>
        /// Attach the indicated axis status to the axis-out pin.
        /// </summary>
        /// <param name="stateWhenActive">Output state while the status is active; Unknown detaches the status.</param>
        /// <param name="state">The axis status to report.</param>
        public MMAxisMotionResult EnableStatusLine(MMIOState stateWhenActive, StatusLineState state)
        {
            lock (this.LockObject)
            {
                // Ensure sense is active low, we'll drive open-drain.
                PMDSignalMask senseWas = (PMDSignalMask)GetSignalSense();
                // The AxisOut sense bit is cleared first, whichever status is chosen.
                senseWas = senseWas & ~PMDSignalMask.AxisOut;
                SetSignalSense((ushort)senseWas);

                if (stateWhenActive == MMIOState.Unknown)
                {
                    this.SetAxisOutMask(0, PMDAxisOutRegister.PMDAxisOutRegisterNone, 0, 0); // Addr, Register, Andmask, XORmask.
                    return MMAxisMotionResult.OKReady;
                }

                // The XOR mask equals the AND mask when the active state is On, and is 0
                // otherwise. Example: InMotion with On uses the InMotion bit for both masks.
                ushort activeState = (ushort)(stateWhenActive == MMIOState.Volatile_ioOn ? 0x01 : 0x00);

                if (state == StatusLineState.InMotion)
                {
                    PMDActivityMask busyMask = PMDActivityMask.InMotion;
                    this.SetAxisOutMask(0, PMDAxisOutRegister.PMDAxisOutRegisterActivityStatus, (ushort)busyMask, (ushort)((ushort)busyMask * activeState));
                }
                else if (state == StatusLineState.PositionError)
                {
                    PMDEventMask errorMask = PMDEventMask.MotionError;
                    this.SetAxisOutMask(0, PMDAxisOutRegister.PMDAxisOutRegisterEventStatus, (ushort)errorMask, (ushort)((ushort)errorMask * activeState));
                }
                else
                {
                    // Any other state, settled included, maps to the AxisSettled bit.
                    PMDActivityMask settledMask = PMDActivityMask.AxisSettled;
                    this.SetAxisOutMask(0, PMDAxisOutRegister.PMDAxisOutRegisterActivityStatus, (ushort)settledMask, (ushort)((ushort)settledMask * activeState));
                }

                return MMAxisMotionResult.OKReady;
            }
        }
        #endregion

        // ************************************************************************************************************************************************
        #region IMMAxisMotionInterrupt Interface
        public bool SupportsMotionInterrupt { get { return !this.UseIO; } } // IO will monopolize this input line.

        /// <summary>
        /// Both capture features report unsupported with I/O, since GetInput reads GPIO bit 4
        /// through the same capture input.
        /// </summary>
        public bool SupportsMotionInterruptPositionCapture { get { return !this.UseIO; } }

        /// <summary>
        /// Enable halting motion based on the on-board axis input state.
        /// </summary>
        /// <param name="enable">True to arm stopping motion based on input.</param>
        /// <param name="stateToHaltMotion">Input state that halts motion; Unknown disarms.</param>
        public MMAxisMotionResult EnableStopMotionInterrupt(bool enable, MMIOState stateToHaltMotion = MMIOState.Volatile_ioOff)
        {
            lock (this.LockObject)
            {
                if (this.UseIO)
                {
                    return MMAxisMotionResult.NotSupported; // This would halt the axis.
                }

                // The CaptureInput sense bit is cleared first and set again only when the halt
                // state is On, so the sense word chooses the polarity.
                ushort prevSense = GetSignalSense();
                SetSignalSense((ushort)(prevSense & ~(ushort)(PMDSignalMask.CaptureInput)));

                if (stateToHaltMotion == MMIOState.Unknown || !enable)
                {
                    // Disarming clears breakpoint 2, the same breakpoint SetMotionTimeout arms, so
                    // arming either one replaces the other.
                    this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint2, 0x0);
                    this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint2, Magellan.PMDAxisIndex.PMDAxis1, Magellan.PMDBreakpointAction.None, Magellan.PMDBreakpointTrigger.None);
                    return MMAxisMotionResult.OKReady;
                }

                if (stateToHaltMotion == MMIOState.Volatile_ioOn)
                {
                    SetSignalSense((ushort)(prevSense | (ushort)(PMDSignalMask.CaptureInput)));
                }

                uint onEvent = 0x0800 | 0x0008;
                // The combined event value is written as it is to breakpoint 2, which then stops
                // smoothly when the event status matches. GetAxisReady reports that stop as
                // _motionTimeoutResult.
                this.SetBreakpointValue(Magellan.PMDBreakpoint.Breakpoint2, (int)onEvent);
                this.SetBreakpoint(Magellan.PMDBreakpoint.Breakpoint2, Magellan.PMDAxisIndex.PMDAxis1, Magellan.PMDBreakpointAction.SmoothStop, Magellan.PMDBreakpointTrigger.EventStatus);

                return MMAxisMotionResult.OKReady;
            }
        }

        /// <summary>
        /// Retrieve the captured position; applicable only when capture source = AxisIn or IndexPulse.
        /// </summary>
        public MMAxisMotionResult GetLastStopMotionInterruptPosition(out double capturePosn)
        {
            lock (this.LockObject)
            {
                capturePosn = 0.0;

                if (this.UseIO)
                {
                    return MMAxisMotionResult.NotSupported; // This would halt the axis.
                }

                // Returns whatever the capture register holds, converted to mm. It does not check
                // that a capture has taken place.
                int cptr = GetCaptureValue();
                capturePosn = CountsToMm(cptr);

                return MMAxisMotionResult.OKReady;
            }
        }
        #endregion

        // ************************************************************************************************************************************************
        #region Conversions

        /// <summary>
        /// Convert seconds to core units.
        /// </summary>
        /// <param name="seconds">Time from user units.</param>
        /// <returns>A value that is the core view of time.</returns>
        private uint SecondsToCycles(double seconds)
        {
            // Truncates toward zero. Example: 1 s at 102 µs per cycle gives 9803 cycles.
            return (uint)(seconds / this.CycleTimeSec);
        }

        /// <summary>
        /// Convert core time to seconds.
        /// </summary>
        /// <param name="cycles">Core values.</param>
        private double CyclesToSeconds(uint cycles)
        {
            return cycles * this.CycleTimeSec;
        }

        /// <summary>
        /// Convert millimeters to encoder counts.
        /// </summary>
        public int MmToCounts(double mm)
        {
            // Rounds to the nearest whole count. Example: 2.5 mm at 1000 counts/mm gives 2500.
            return (int)Math.Round(mm * ConfigurationSettings.CountsPerMM);
        }

        /// <summary>
        /// Convert a velocity in mm/s to core units.
        /// </summary>
        private int VelocityToRaw(double mmPerSec)
        {
            // Raw velocity is counts per cycle in 16.16 fixed point. Example: 10 mm/s × 0.000102 s
            // × 1000 counts/mm × 65536 ≈ 66847.
            return (int)Math.Round(mmPerSec * CycleTimeSec * ConfigurationSettings.CountsPerMM * 65536.0);
        }

        private uint AccelToRaw(double mmPerSec2)
        {
            // Acceleration scales with the cycle time squared and the same 16-bit fraction.
            // Example: 1000 mm/s² gives 1000 × 0.000102² × 1000 × 65536 ≈ 682.
            return (uint)Math.Round(mmPerSec2 * Math.Pow(CycleTimeSec, 2.0) * ConfigurationSettings.CountsPerMM * 65536.0);
        }

        private uint JerkToRaw(double mmPerSec3)
        {
            // Jerk scales with the cycle time cubed and a 32-bit fraction, 65536 × 65536.
            return (uint)Math.Round(mmPerSec3 * Math.Pow(CycleTimeSec, 3.0) * ConfigurationSettings.CountsPerMM * 65536.0 * 65536.0);
        }

        private double CountsToMm(Int32 cts)
        {
            // Integer counts are divided by a double CountsPerMM, so the result keeps fractions of
            // a millimetre.
            return cts / ConfigurationSettings.CountsPerMM;
        }

        private double RawVelocityToMmPerSec(Int32 ctsPerCyc)
        {
            // The inverse of VelocityToRaw, so 66847 converts back to about 10.0 mm/s under the
            // same settings.
            return ctsPerCyc / (CycleTimeSec * ConfigurationSettings.CountsPerMM * 65536.0);
        }

        private double RawAccelToMmPerSec2(double accelerationRaw)
        {
            return (accelerationRaw / (Math.Pow(CycleTimeSec, 2.0) * ConfigurationSettings.CountsPerMM * 65536.0));
        }

        private double RawJerkToMmPerSec3(double jerkRaw)
        {
            return (jerkRaw / (Math.Pow(CycleTimeSec, 3.0) * ConfigurationSettings.CountsPerMM * (65536.0 * 65536.0)));
        }

        /// <summary>
        /// Converts RMS amps to core value.
        /// </summary>
        /// <param name="ampsRMS">Amps.</param>
        private ushort ContinuousCurrentLimitToCounts(bool sinusoidalCommutation, double ampsRMS)
        {
            if (sinusoidalCommutation)
            {
                // Truncates into 16 bits. In sinusoidal mode the result fits only up to 65535 ×
                // 0.0004587 ≈ 30 A.
                return (ushort)(ampsRMS / sinusoidalContinuousCurrentLimitPerCount);
            }
            else
            {
                return (ushort)(ampsRMS / hallContinuousCurrentLimitPerCount);
            }
        }

        /// <summary>
        /// Converts RMS amps^2 * seconds to core value.
        /// </summary>
        /// <param name="ampsRMS2Sec">Sum of [squared amps * seconds].</param>
        private ushort EnergyLimitToCounts(bool sinusoidalCommutation, double ampsRMS2Sec)
        {
            if (sinusoidalCommutation)
            {
                return (ushort)(ampsRMS2Sec / sinusoidalEnergyLimitPerCount);
            }
            else
            {
                return (ushort)(ampsRMS2Sec / hallEnergyLimitPerCount);
            }
        }

        /// <summary>
        /// Convert degrees Celcius to core value.
        /// </summary>
        /// <param name="temperature">Celcius.</param>
        private ushort TemperatureToCounts(double temperature)
        {
            // Example: 85 °C gives 21760.
            return (ushort)(temperature * 256.0);
        }

        /// <summary>
        /// Convert core value to deg Celcius.
        /// </summary>
        private double CountsToTemperature(ushort counts)
        {
            return (double)counts / 256;
        }

        private ushort VoltageToCounts(double voltage)
        {
            // Example: 12 V gives 8815 counts, truncated.
            return (ushort)(voltage / 0.0013612);
        }

        private double CountsToVoltage(ushort counts)
        {
            return counts * 0.0013612;
        }

        /// <summary>
        /// Converts 16-bit motor command to value in RMS amps (based on sinusoidal commutation).
        /// </summary>
        public double MotorCommandToRMSAmps(int percentMaxCurrentValue)
        {
            // Example: a command of 16384 gives 21.2 × 16384 / 32767 × 0.707107 ≈ 7.5 A RMS.
            return MAX_WARP3_CURRENT * percentMaxCurrentValue / 32767.0 * 0.707107;
        }

        /// <summary>
        /// Converts RMS amps to 16-bit motor command (based on sinusoidal commutation).
        /// </summary>
        public int RMSAmpsToMotorCommand(double rmsAmps)
        {
            // The inverse of MotorCommandToRMSAmps, truncated, so 7.5 A gives a command of about
            // 16393.
            return (int)(rmsAmps / 0.707107 / MAX_WARP3_CURRENT * 32767.0);
        }

        /// <summary>
        /// Get the live motor current and I2T readings in fractional form.
        /// </summary>
        public MMAxisQueryResult GetActualCurrentFraction(out double actualCurrentFraction, out double i2TEnergyFraction)
        {
            lock (this.LockObject)
            {
                actualCurrentFraction = i2TEnergyFraction = 0.0;

                if (!this.IsComponentConnected)
                {
                    return MMAxisQueryResult.Error;
                }

                // Only available with the FOC current loop.
                if (this.ConfigurationSettings.FOCCurrentLoop)
                {
                    try
                    {
                        int actualCurrent = this.GetFOCValue(Magellan.PMDFOC.PMDFOCDirect, Magellan.PMDFOCValueNode.PMDFOCValueNodeActualCurrent);
                        int i2tCurrent = this.GetFOCValue(Magellan.PMDFOC.PMDFOCDirect, Magellan.PMDFOCValueNode.PMDFOCValueNodeI2tEnergy);

                        // Example: an actualCurrent of 8192 gives 0.5. The sign is dropped from
                        // both fractions.
                        actualCurrentFraction = Math.Abs(actualCurrent / 16384.0); // 2^14
                        i2TEnergyFraction = Math.Abs(i2tCurrent / (16384.0 * 65536.0)); // 2^14 * 2^16

                        return MMAxisQueryResult.OK;
                    }
                    catch
                    {
                        return MMAxisQueryResult.Error;
                    }
                }

                return MMAxisQueryResult.NotSupported;
            }
        }

        #endregion Conversions


        /// <summary>
        /// The explicit layout overlays one long on two uints, so WriteDateTime and ReadDateTime
        /// can split and rejoin a 64-bit tick count without shifts or masks.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        internal struct Int64ToInt32s
        {
            [FieldOffset(0)]
            public long lValue;

            [FieldOffset(0)]
            public uint iValue0;

            [FieldOffset(4)]
            public uint iValue1;
        }

        /// <summary>
        /// Motion parameters in controller units.
        /// </summary>
        public class RawMotionParams
        {
            public int Position { get; set; }

            /// <summary>
            /// Velocity is signed, so its sign picks the direction in velocity contouring. The
            /// rates below are unsigned magnitudes.
            /// </summary>
            public int Velocity { get; set; }

            public UInt32 Accel { get; set; }

            public UInt32 Decel { get; set; }

            public UInt32 Jerk { get; set; }

            public UInt32 StartVelocity { get; set; }

            public UInt32 Cutoff { get; set; }
        }
    }
}
