using System;
using System.Linq;
using MethodManager.Common;

namespace MethodManager.Motion.Axis
{
    // motion parameters. (SetHomeSpeed, SetSmoothJogSpeed, SetVelocityCorrection, SetAccelDecelDistance) or operational parameters.
    // use arbitrary units where possible to make types easier to work with. MicroSec, setting values to 0 whene unneeded.

    // Values in: IMMAxis.Configuration.[Axis]HomeTo (MMAxisHomeTo.Limit, MMAxisHomeTo.Stop, etc).
    public enum MMAxisHomeTo
    {
        /// <summary>
        /// The underlying numbers may be stored in configuration, so do not reorder these members.
        /// </summary>
        Stop = 0,
        Limit,
        Index,
        LimitThenIndex,
        StopThenIndex
    }

    // Values in: IMMAxis.Configuration.[Axis]Direction.
    public enum MMAxisDirection
    {
        /// <summary>
        /// The values are -1 and +1 so they can be used as a sign multiplier.
        /// </summary>
        Negative = -1,
        Positive = 1
    }

    public enum MMAxisMoveType
    {
        Position = 0,       // moving to a new position.
        Velocity,           // moving until stopped.
        Other               // wait, save coord capture, etc.
    }

    // Values in: IMMAxis.Configuration.[Axis]Geometry (MMAxisGeometrySetting.Linear, MMAxisGeometrySetting.Rotary)
    public enum MMAxisGeometry : byte
    {
        Linear = 0,
        Rotary
    }

    // possible results for queries.
    public enum MMAxisQueryResult : byte
    {
        OK = 0,
        NotConnected,
        NotSupported,
        Error
    }

    // possible results for motion. The additional detail can be combined with the 
    // query command GetAxisStatus() and the additional properties LastErrorCode and LastErrorMessage if more information is desired or remedial action required.
    public enum MMAxisMotionResult : byte
    {
        /// <summary>
        /// Zero means ready and success; every other value is a reason the motion did not complete.
        /// </summary>
        OKReady = 0,
        InMotion,
        OutputDisabled,
        NotConnected,
        NotSupported,
        EmergenceStop,
        Fault,
        MotionError,
        OverCurrent,
        OverTemperature,
        StopMotionFlag,
        Timeout,
        BadParameter,
        UndefinedError
    }

    // stop user from having to know which bits are what.
    public enum StatusLineState
    {
        /// <summary>
        /// Picks which condition the status line output signals in EnableStatusLine.
        /// </summary>
        InMotion = 0,
        Settled,
        PositionError,
    }

    // for computing move instructions.
    public enum MMAxisMoveProfile : byte
    {
        /// <summary>
        /// Trapezoidal uses accel, velocity and decel; jerk applies to SCurve.
        /// </summary>
        Trapezoidal = 0,            // will use accel, maxVelocity, maxDecel for finite in, profiled, out. 
        VelocityContouring,
        SCurve,
        Custom // used for custom profiles that don't work with the above.
    }

    // structures to support event handlers.
    public delegate void MMAxisStatusEventHandler(IMMAxis sender, MMAxisStatusEventArgs args);
    public delegate void MMAxisMotionStateEventHandler(IMMAxis sender, MMAxisMotionStateEventArgs args);

    /// <summary>
    /// Called with the axis whose motion is being aborted.
    /// </summary>
    public delegate void AbortMotionDelegate(IMMAxis currentAxis);

    // interface to support the bulk of the 3COM axis command needs, which excludes encoder setups for now. Let driver population evolve first.
    public interface IMMAxis
    {
        // two new event handlers
        event MMAxisStatusEventHandler axisStatusEventHandler;
        event MMAxisMotionStateEventHandler axisMotionStateEventHandler;

        // Identity identifiers:
        Guid Id { get; }
        string Name { get; }
        string Description { get; }

        // Motion Limits (controller and/or system) in microns at different levels:
        double MaximumVelocity { get; }
        double MaximumAcceleration { get; }
        double MaximumDeceleration { get; }
        double MaximumJerk { get; }

        double MinimumVelocity { get; }
        double MinimumAcceleration { get; }
        double MinimumDeceleration { get; }
        double MinimumJerk { get; }

        // various capability settings:
        MMAxisGeometry Geometry { get; }

        bool SupportsQueuedMoveTo { get; }
        bool SupportsBrake { get; }
        bool SupportsStatusLine { get; }
        bool SupportsMotionInterrupt { get; }
        bool SupportsMotionInterruptPositionCapture { get; }

        // last driver error
        string LastErrorMessage { get; }

        // Cancellation flag: 
        bool StopMotionFlag { get; set; }

        // Position/velocity tracking:
        double LastCommandedPosition { get; }
        double LastCommandedPositionErrorLimit { get; }

        /// <summary>
        /// Applies to the next move, unlike PositionErrorLimit, which is the standing limit.
        /// </summary>
        double PositionErrorLimitForNextMove { get; set; }

        double PositionErrorLimit { get; }

        // Obtain informational hardware (not host) specific attributes: 
        MMAxisQueryResult GetHardwareVersion(out string hardwareVersion);
        MMAxisQueryResult GetHardwareSerialNumber(out string serialNumber);
        MMAxisQueryResult GetSecondsSinceLastHome(out int secondsSinceLastHome);

        /// <summary>
        /// Returns the previous limit so the caller can restore it afterwards.
        /// </summary>
        MMAxisQueryResult SetMotorLimitFraction(double newMotorLimit, bool relativeToConfiguration, out double previousMotorLimit);

        MMAxisQueryResult GetEmergencyStop(out bool emergencyStopOn);

        MMAxisQueryResult GetPositiveLimit(out bool positiveLimitOn);

        MMAxisQueryResult GetNegativeLimit(out bool negativeLimitOn);

        // test a specific limit.
        MMAxisQueryResult TestLimit(MMAxisDirection limitToTest, out bool onLimit);

        // Used to determine whether a trapezoidal/FIR trajectory is complete.
        MMAxisQueryResult GetInMotion(out bool inMotion);

        // Used to determine whether a motion system has completed all its commanded motions an is now
        // idling, typically looping until receiving additional commands
        MMAxisQueryResult GetIdle(out bool idle);

        MMAxisQueryResult GetTrajectoryComplete(out bool trajectoryComplete);

        MMAxisQueryResult GetMotionParametersInitialized(out bool motionParametersInitialized);

        // instead of passing a compound object back.
        MMAxisQueryResult GetCurrentPosition(out double currentPosition);

        MMAxisQueryResult TestLastCommandedPosition(out bool positionReached);

        MMAxisQueryResult GetCurrentVelocity(out double currentVelocity);

        MMAxisQueryResult GetCurrentPositionError(out double currentPositionError);

        MMAxisQueryResult GetAxisReady(out MMAxisMotionResult axisReady);

        // used to get maintenance data on axis.
        MMAxisQueryResult GetTemperature(out double temperature);

        MMAxisQueryResult GetBusVoltage(out double busVoltage);

        MMAxisQueryResult GetTimeSinceReset(out double timeSinceReset);

        // Find the default home direction.
        MMAxisQueryResult GetHomeDirection(out MMAxisDirection axisDirection);

        // In some systems the settle window and timer is implemented in firmware
        // for others it is in the axis motion library.
        MMAxisQueryResult SetSettleWindow(double newSettleWindow, out double previousSettleWindow);

        // time must be within settle window for this amount of time.
        MMAxisQueryResult SetSettleTime(double newSettleTime, out double previousSettleTime);

        // takes in a request (distance, velocity, accel, decel) and moveProfile (Trapezoid, VelocityContouring, SCurve), 
        // returns: whether the move instruction is reachable
        //          and the estimated motion time along with the max allowable velocity as reference.
        // If the return is false, then not reachable. Other values will be invalid and left unchanged as a result.
        bool ComputeMotionTime(MMAxisMoveProfile moveProfile, double distance, double velocity, double accel, double decel,
            out double motionTime, out double maxVelocityReached);

        // automatically computes motion timeout duration whenever MoveTo() and MoveConstant() is called. Timeouts are calibrated to 
        // test for faults and input/output errors from the motion controller. It does not test for timing errors caused by time lags from the
        // upper level software (good reason to do settlign tests, which can encompass both). 

        // For S-Curve profiles, additional time is added to allow for the filter to finish. Profiles must be continued if required.
        // In any of these cases, use SetMotionTimeout to implement our own timeout times. Timeouts get reset after completion of the motion operation. 
        //
        // The factory calibrated scaleFactor, extraTime and timeoutResult set for the axis constructor is the default behavior for MoveTo() and MoveConstant(). SetMotionTimeoutResult()
        // can be used to change the timeout return when MoveTo() is called. If the automatic timeout is restored (by calling this function with enable = true) the factory
        // timeout result will be restored until SetMotionTimeoutResult() is called again.
        bool EnableAutoMotionTimeout(bool enable, MMAxisMotionResult timeoutResult = MMAxisMotionResult.MotionError, double scaleFactor = 1.0, double extraTime = 1.0);

        // only affects MOveTo() caused timeouts. All others will be the factory default result.
        bool SetMotionTimeoutResult(MMAxisMotionResult timeoutResult);

        // after calling this function, AutoMotionTimeout is automatically turned off. Call IsMotionTimeoutSet() to see if timeout is still active.
        // Timeout must be reset by calling this function again, as it gets reset whenever a motion is complete.
        // Timeout returns MMAxisMotionResult.MotionError.  To modify, call SetMotionTimeoutResult().
        MMAxisQueryResult SetMotionTimeout(double timeoutSeconds);

        // removes any currently active timeouts.
        MMAxisQueryResult CancelMotionTimeout();

        MMAxisQueryResult IsMotionTimeoutSet(out bool timeoutSet);

        // Initialize the motion parameters from hardware.
        // This is done during instrument Initialization and not for each operation. Therefore this should only be 
        // called once unless parameters are corrupted then this can be called again. Some custom axes (ex: axes that 
        //depend on a robot axis being up in order to run) may not have any motion parameters to configurate against. 
        //Those axes will not support motion parameter configuration.
        // Parameter files stored under execution path designated by MotionParamFolderName and defined by the MotionParamFileName of the driver.
        MMAxisQueryResult InitializeMotionParameters(string optionalPath = "");

        // Command transmission methods:

        // When stop is issued, two flags are set: 
        // InMotion goes FALSE which terminates motion if the controller is fully active.
        // StopMotionFlag goes TRUE, this singals the driver to abort a motion that is stuck, such as in a soft lock loop. Terminates the waitReady idle loop. 
        MMAxisMotionResult StopMotion();

        MMAxisMotionResult Enable(bool enableState);

        // attempt to clear any error conditions on the axis/driver. LastError should give more details.
        MMAxisMotionResult ClearErrors();

        MMAxisMotionResult Home();

        // Use different method sets for different motion types because the command transmission methods for velocity based
        // motion requires more accel, decel and jerk params than distance based motion. It also helps to unsure the proper axis parameters are passed through.

        // This is the simple interface for a normal move, only requiring a couple axis parameters.
        MMAxisMotionResult MoveTo(MMAxisMoveProfile profile, double newPosn, double velocity, double accel, double decel, double jerk);

        // Part 2 of the simple interface.
        MMAxisMotionResult MoveTo(MMAxisMoveProfile profile, double newPosn, IMMAxisSpeed axisSpeed);

        // A complete interface to allow setting the motion parameters in a consistent way between functions, and to ensure the move position, move values are in synch with each other. 
        // This function replaces the need for GetCurrentPosition() before a move. 
        MMAxisMotionResult MoveTo(MMAxisMoveInstruction axisMoveInstructions);

        // Only used with velocity based motion.
        // This places no constraints on motion distance, and does not implement a target distance for the deceleration.
        MMAxisMotionResult MoveConstant(double velocity, double accel, double decel, double jerk);
        
        // When there are time sensitive operations that immediate follow an axis, these functions wait for the idle condition 
        // instead of checking MotionState().
        MMAxisMotionResult WaitReady(double timeoutSeconds, double pollInterval = 0.1, bool doEvents = false);
              
        // These following methods are used to support a queued move system to generate low level palletized motions.
        // They are designed for highly optimized low latency motion interfaces such as stepper control and/or when motion parameters are identical for a single cycle.  
        // These commands will typically dispatch almost instantly from a host perspective if the hardware buffers are available. 

        // only a subset of operations. this version is Position, Trapezoidal only.
        MMAxisMotionResult QueueMoveTo(MMAxisMoveProfile profileMode, double newPosn, double velocity, double accel, double decel, double jerk);

        // version with motion instructions struct.
        // Allows optimized queuing when only a few distances are changing per move without retransmitting all the motion parameters. 
        MMAxisMotionResult QueueMoveTo(MMAxisMoveInstruction axisMoveInstructions);

        // resets all queued moves immediately.
        MMAxisMotionResult ClearQueueMove();
        
        // Enable Mechanical Brake
        MMAxisMotionResult BrakeOn();

        //Disable Brake
        MMAxisMotionResult BrakeOff();

        // Uses output signals to indicate when the backend controller is actively in motion, settled into a new position and the position error is outside an acceptable range.
        MMAxisMotionResult EnableStatusLine(MMIOState stateWhenActive, StatusLineState state);

         // If this stateToHaltMotion is specified, then the controller is halted via this output signal when a stop motion interrupt occurs.
        MMAxisMotionResult EnableStopMotionInterrupt(bool enable, MMIOState stateToHaltMotion = MMIOState.Volatile_ioOff);

        /// <summary>
        /// Valid only after a stop motion interrupt with position capture has fired.
        /// </summary>
        MMAxisMotionResult GetLastStopMotionInterruptPosition(out double capturePosn);

        // Fraction is motorTorque/maximumTorque expressed as a fraction of maximum for the i2t time limit.
        MMAxisQueryResult GetActualCurrentFraction(out double actualCurrentFraction, out double i2TEnergyFraction);
    }

    // use to package the relevant move instructions all into one argument. 
    public interface IMMAxisMoveInstruction
    {
        /// <summary>
        /// Implemented by MMAxisMoveInstruction, which adds the speed values and Coord.
        /// </summary>
        MMAxisMoveProfile ProfileMode { get; set; }
        MMAxisMoveType MoveType { get; set; }

        /// <summary>
        /// An ignored instruction leaves its axis out of a multi-axis call.
        /// </summary>
        bool Ignore { get; set; }

        // used to return the results of the move command.
        MMAxisMotionResult Result { get; set; }
    }

    // combine the parameters of Velocity, Accel, Decel, Jerk, StartVelocity, Cutoff with the position coordinate.
    public interface IMMAxisMotion : IMMAxisSpeed, IMMEntity
    {
        double Coord { get; set; }
    }

    // use to package the relevant motion parameters into one argument. 
    [Serializable]
    public class MMAxisSpeed : IMMAxisSpeed, IMMEntity
    {
        /// <summary>
        /// The defaults are 15 mm/s, 30 mm/s² accel, 45 mm/s² decel and 250 mm/s³ jerk; the Id is
        /// empty until one is assigned.
        /// </summary>
        public MMAxisSpeed()
        { 
            Name = "";
            Id = Guid.Empty;
            Velocity = 15.0; Accel = 30.0; Decel = 45.0; Jerk = 250.0; StartVelocity = 0.0; Cutoff = 0.0;
        }

        private const string DEFAULT_GUID = "64B52B30-A326-47BB-B125-E0A350533D4A";

        public const string DEFAULT_NAME = "Default";

        // Entity identifier (from IMMEntity)
        public Guid Id { get; set; }

        // A descriptive name for this set of parameters.
        public string Name { get; set; }

        // Can inhibit editing this set of params.
        public bool ReadOnly { get; set; }

        // whether to show this in dropdown lists.
        public bool Display { get; set; }

        // kinematics
        public double Velocity { get; set; }

        public double Accel { get; set; }

        public double Decel { get; set; }

        public double Jerk { get; set; }

        public double StartVelocity { get; set; }

        public double Cutoff { get; set; }

        /// <summary>
        /// Copies kinematics only; Id, Name, ReadOnly and Display are kept.
        /// </summary>
        public void CopyFrom(IMMAxisSpeed obj)
        {
            this.Velocity = obj.Velocity;
            this.Accel = obj.Accel;
            this.Decel = obj.Decel;
            this.Jerk = obj.Jerk;
            this.StartVelocity = obj.StartVelocity;
            this.Cutoff = obj.Cutoff;
        }

        /// <summary>
        /// Units in millimetres and seconds.
        /// </summary>
        public const string VELOCITY_UNITS = "mm/s";
        public const string ACCEL_UNITS = "mm/s²";
        public const string JERK_UNITS = "mm/s³";

        public const string VELOCITY_UNITS_PARENS = "(" + VELOCITY_UNITS + ")";
        public const string ACCEL_UNITS_PARENS = "(" + ACCEL_UNITS + ")";
        public const string JERK_UNITS_PARENS = "(" + JERK_UNITS + ")";
    }

    // use to package the relevant motion parameters into one argument. 
    public class MMAxisMotion : MMAxisSpeed, IMMAxisMotion
    {
        public MMAxisMotion()
        {
        }

        public double Coord { get; set; }
    }

    // use to package the relevant move instructions all into one argument. 
    public class MMAxisMoveInstruction : MMAxisMotion, IMMAxisMoveInstruction
    {
        public MMAxisMoveInstruction()
        {
        }

        public MMAxisMoveProfile ProfileMode { get; set; }

        //Is this a move or a short term velocity change? Used to indicate the intent behind the move.
        public MMAxisMoveType MoveType { get; set; }

        //used to exclude an axis from an axis function call.
        public bool Ignore { get; set; }

        // used to return the results of the move command.
        public MMAxisMotionResult Result { get; set; }
    }
}
