namespace Warp3Core
{
  using System;
  using System.Diagnostics;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Threading;
  using System.Windows.Forms;

  /// <summary>
  /// Defines the Magellan class for interfacing with the Magellan motion control library.
  /// </summary>
  /// <seealso cref="Warp3Core.MagellanTraceMsg"/>
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Spec complies with Warp3.umbin.dll")]
  public abstract partial class Magellan
  {
    #region Constants

    /// <summary>
    /// Every DllImport in this class names this constant, so the native library is found by file
    /// name through the normal Windows DLL search when the first import is called. Renaming the
    /// file means changing only this value, and it must stay a const because attribute arguments
    /// have to be compile-time constants.
    /// </summary>
    private const string UMBIN_FILENAME = "Warp3.umbin.dll";
    /// <summary>
    /// Custom numeric format: at least five integer digits and exactly three decimals. For example,
    /// 12.3456 becomes "00012.346" and 123456.7 becomes "123456.700".
    /// </summary>
    protected const string TIMESTAMP_FORMAT = "00000.000";
    /// <summary>
    /// Retry pause in milliseconds, so 2000 means a two-second wait between attempts.
    /// </summary>
    private const int _retryWaitMs = 2000;

    #endregion Constants

    #region Fields

    /// <summary>
    /// Held per instance, so timings from one instance never mix with another's.
    /// </summary>
    private Stopwatch commandStopwatch;
    /// <summary>
    /// Per-instance axis handle; derived classes read it directly because it is protected.
    /// </summary>
    protected MagellanAxisHandle axisHandle;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Sets the profile mode of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The desired profile mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetProfileMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Retrieves the profile mode of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The current profile mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetProfileMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Sets the position of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="position">The desired value of the position.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPosition([In, Out] nint hAxis, int position);

    /// <summary>
    /// Retrieves the position of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="position">The current value of the position.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPosition([In, Out] nint hAxis, [In, Out] ref int position);

    /// <summary>
    /// Sets the velocity of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="velocity">The desired value for the velocity.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetVelocity([In, Out] nint hAxis, int velocity);

    /// <summary>
    /// Retrieves the velocity of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="velocity">The current value for the velocity.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetVelocity([In, Out] nint hAxis, [In, Out] ref int velocity);

    /// <summary>
    /// Sets the start velocity of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="velocity">The desired value for the start velocity.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetStartVelocity([In, Out] nint hAxis, uint velocity);

    /// <summary>
    /// Retrieves the current value of the start velocity.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="velocity">The current value of the start velocity.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetStartVelocity([In, Out] nint hAxis, [In, Out] ref uint velocity);

    /// <summary>
    /// Sets the acceleration of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="acceleration">The desired value for the acceleration.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetAcceleration([In, Out] nint hAxis, uint acceleration);

    /// <summary>
    /// Retrieves the acceleration of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="acceleration">The current value for the acceleration.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetAcceleration([In, Out] nint hAxis, [In, Out] ref uint acceleration);

    /// <summary>
    /// Sets the deceleration of the axis.  The deceleration will only take effect if the axis
    /// has been configured for independent deceleration
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="deceleration">The desired value for the deceleration.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetDeceleration([In, Out] nint hAxis, uint deceleration);

    /// <summary>
    /// Retrieves the deceleration of the axis.  The deceleration will only take effect if the axis
    /// has been configured for independent deceleration.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="deceleration">The current value of the deceleration.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetDeceleration([In, Out] nint hAxis, [In, Out] ref uint deceleration);

    /// <summary>
    /// Sets the jerk of the axis.  The jerk will only take effect if the motion profile has been configured for 
    /// S-curve motion.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="jerk">The current value of the jerk.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetJerk([In, Out] nint hAxis, uint jerk);

    /// <summary>
    /// Retrieves the jerk of the axis.  The jerk will only take effect if the motion profile has been configured for 
    /// S-curve motion.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="jerk">A pointer to a variable that contains the current value for the jerk.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetJerk([In, Out] nint hAxis, [In, Out] ref uint jerk);

    /// <summary>
    /// Sets the gear ratio of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="ratio">The desired value for the gear ratio.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetGearRatio([In, Out] nint hAxis, int ratio);

    /// <summary>
    /// Retrieves the gear ratio of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="ratio">The current value of the gear ratio.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetGearRatio([In, Out] nint hAxis, [In, Out] ref int ratio);

    /// <summary>
    /// Sets the axis that the designated axis will run in a coordinated fashion with.
    /// This axis must be attached to the given axis, if not NoAxesEnabledError is returned.
    /// You must also define which source axis is to move with this axis with the source parameter
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="masterAxis">The desired value for the master axis.</param>
    /// <param name="source">The source of the arc center.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetGearMaster([In, Out] nint hAxis, ushort masterAxis, ushort source);

    /// <summary>
    /// Retrieves the axis that this axis is defined to follow in a coordinated move.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="masterAxis">The current value of the gearmaster.</param>
    /// <param name="source">The current value of the source parameter.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetGearMaster([In, Out] nint hAxis, [In, Out] ref ushort masterAxis, [In, Out] ref ushort source);

    /// <summary>
    /// Sets the stop mode of the axis.  The stop mode specifies what type of stop is being used
    /// whenever the axis is stopped.  HardStop specifies that the motion will be stopped immediately
    /// with no deceleration.  SmoothStop specifies that a controlled deceleration will be used.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The desired stop mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetStopMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Retrieves the current stop mode of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The current stop mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetStopMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Retrieves the position that the profile is commanding.  During a move this is the position
    /// that the profile generator is expecting the axis to be at.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="position">A pointer to a variable that contains the commanded position.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCommandedPosition([In, Out] nint hAxis, [In, Out] ref int position);

    /// <summary>
    /// Retrieves the velocity that the profile is commanding.  During a move this is the velocity
    /// that the profile generator is expecting the axis to travel at.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="velocity">A pointer to a variable that contains the commanded velocity.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCommandedVelocity([In, Out] nint hAxis, [In, Out] ref int velocity);

    /// <summary>
    /// Retrieves the acceleration that the profile is commanding.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="acceleration">A pointer to a variable that contains the current acceleration.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCommandedAcceleration([In, Out] nint hAxis, [In, Out] ref int acceleration);

    /// <summary>
    /// Sets the maximum output magnitude that the device will set.  This setting can be used to
    /// ensure that the motor never sees more voltage or current than it is rated for.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="limit">The desired value for the output limit.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetMotorLimit([In, Out] nint hAxis, ushort limit);

    /// <summary>
    /// Retrieves the maximum output magnitude that the device is limited to setting.  This setting 
    /// can be used to ensure that the motor never sees more voltage or current than it is rated for.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="limit">The current value of the output limit.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetMotorLimit([In, Out] nint hAxis, [In, Out] ref ushort limit);

    /// <summary>
    /// The motor bias is output whenever the axis is not performing a move.  This command is typically 
    /// used for voltage-mode drive operation.  Use PMDSetMotorLimit to set the maximum bias value. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bias">The desired value for the bias.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetMotorBias([In, Out] nint hAxis, short bias);

    /// <summary>
    /// The motor bias is output whenever the axis is not performing a move.  This command is typically 
    /// used for voltage-mode drive operation.  Use PMDSetMotorLimit to set the maximum bias value.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bias">A pointer to a variable that contains the bias.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetMotorBias([In, Out] nint hAxis, [In, Out] ref short bias);

    /// <summary>
    /// Sets the maximum magnitude of position error that is allowed before a following error is
    /// reported as an event in the axis status register.  Following error checking may be disabled
    /// by writing 0 to this setting.  If following error checking is enabled then whenever the
    /// position error is greater than this limit a following error event will be reported.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="limit">The desired value of the position error limit.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPositionErrorLimit([In, Out] nint hAxis, uint limit);

    /// <summary>
    /// Retrieves the maximum magnitude of position error that is allowed before a following error is
    /// reported as an event in the axis status register.  Following error checking may be disabled
    /// by writing 0 to this setting.  If following error checking is enabled then whenever the
    /// position error is greater than this limit a following error event will be reported.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="limit">The current value off the position error limit.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPositionErrorLimit([In, Out] nint hAxis, [In, Out] ref uint limit);

    /// <summary>
    /// Sets the amount of time that the position error must remain out of the settled window
    /// before an error is considered a following error.  By default, the trajectory is considered 
    /// settled if the position error is less than 1.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="time">The desired value of the settle time.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetSettleTime([In, Out] nint hAxis, ushort time);

    /// <summary>
    /// Retrieves the amount of time that the position error must remain out of the settled window
    /// before an error is considered a following error.  By default, the trajectory is considered 
    /// settled if the position error is less than 1.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="time">The current value of the settle time.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetSettleTime([In, Out] nint hAxis, [In, Out] ref ushort time);

    /// <summary>
    /// Sets the settled window magnitude.  The window is defined as the range of 
    /// ActualPosition +/- SettleWindow.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="window">The desired value of the settle window.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetSettleWindow([In, Out] nint hAxis, ushort window);

    /// <summary>
    /// Retrieves the settled window magnitude.  The window is defined as the range of 
    /// ActualPosition +/- SettleWindow.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="window">The current value of the settle window.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetSettleWindow([In, Out] nint hAxis, [In, Out] ref ushort window);

    /// <summary>
    /// The tracking window magntitude defines how large the position error must be for the position error
    /// status bit (MOTION_AXIS_TRACKING_IN_POSITION = 0x0140) to be set in the axis status register.  Set 
    /// TRACKING_WINDOW (0) to always have Tracking in Position (MC.PMDAtlasInputChanged.pmdin_position). 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="window">The desired value of the tracking window.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetTrackingWindow([In, Out] nint hAxis, ushort window);

    /// <summary>
    /// Retrieves the tracking window magntitude which defines how large the position error must be for the position error
    /// status bit (MOTION_AXIS_TRACKING_IN_POSITION = 0x0140) to be set in the axis status register.  Set 
    /// TRACKING_WINDOW (0) to always have Tracking in Position (MC.PMDAtlasInputChanged.pmdin_position). 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="window">The current value of the tracking window.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTrackingWindow([In, Out] nint hAxis, [In, Out] ref ushort window);

    /// <summary>
    /// Defines what constitutes profile completion.  At the end of move trajectory 
    /// profiling mode can be defined to be either when the trajectory generator has 
    /// completed its move calculations (TrajectoryComplete) or when the position error 
    /// is within the SettledWindow for the duration of the SettleTime parameter 
    /// (PositionSettled).  
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The desired value of the profile mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetMotionCompleteMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Allows to retrieve the profile completion mode.  At the end of move trajectory 
    /// profiling mode can be defined to be either when the trajectory generator has 
    /// completed its move calculations (TrajectoryComplete) or when the position error 
    /// is within the SettledWindow for the duration of the SettleTime parameter 
    /// (PositionSettled).  
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The current value of the profile mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetMotionCompleteMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Clears the Position_Error_Limit_Exceeded bit from the axis event status register.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDClearPositionError([In, Out] nint hAxis);

    /// <summary>
    /// Retrieves the current position error of the axis.  This is the difference between 
    /// the commanded position and the actual position.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="error">A pointer to a variable to store the position error in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPositionError([In, Out] nint hAxis, [In, Out] ref int error);

    /// <summary>
    /// Sets the default sample time period of the Magellan device.  This determines the time slice of the device.
    /// It affects the entire device and overrides the setting of any other axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="time">The desired value of the sample time.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetSampleTime([In, Out] nint hAxis, uint time);

    /// <summary>
    /// Retrieves the current value of the sample time of the Magellan device.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="time">The current value of the sample time.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetSampleTime([In, Out] nint hAxis, [In, Out] ref uint time);

    /// <summary>
    /// Sets one of the device's breakpoints.  Each device has a number of breakpoints that are shared
    /// by all axes of the device.  A breakpoint can be set to trigger based on a preset condition and
    /// can report that break has occurred by changing the state of an output or outputs.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="breakpointID">The ID of the breakpoint to modify.</param>
    /// <param name="sourceAxis">The source axis for the breakpoint.</param>
    /// <param name="action">The action to take when the break is triggered.</param>
    /// <param name="trigger">The condition causing the trigger of the breakpoint.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetBreakpoint([In, Out] nint hAxis, ushort breakpointID, ushort sourceAxis, byte action, byte trigger);

    /// <summary>
    /// Retrieves the configuration of a breakpoint. Each device has a number of breakpoints that are shared
    /// by all axes of the device.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="breakpointID">The ID of the breakpoint to read.</param>
    /// <param name="sourceAxis">The source axis for the breakpoint.</param>
    /// <param name="action">The action to take when the break is triggered.</param>
    /// <param name="trigger">The condition causing the trigger of the breakpoint.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetBreakpoint([In, Out] nint hAxis, ushort breakpointID, [In, Out] ref ushort sourceAxis, ref byte action, ref byte trigger);

    /// <summary>
    /// Sets the value to use for breakpoint comparisons.  Whenever the update mask used for the breakpoint 
    /// includes this value the comparison is done and the breakpoint action taken if the compare passes.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="breakpointID">The ID of the breakpoint to set the value for.</param>
    /// <param name="value">The desired value to compare with.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetBreakpointValue([In, Out] nint hAxis, ushort breakpointID, int value);

    /// <summary>
    /// Retrieves the a previously set value for breakpoint comparisons. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="breakpointID">The ID of the breakpoint to retrieve the value for.</param>
    /// <param name="value">The current breakpoint comparison value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetBreakpointValue([In, Out] nint hAxis, ushort breakpointID, [In, Out] ref int value);

    /// <summary>
    /// Sets the update mask used for breakpoint comparisons.  This mask defines when the break values are updated.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="breakpointID">The ID of the breakpoint to set the update mask for.</param>
    /// <param name="mask">Specifies which axes will be updated for the breakpoint to trigger.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetBreakpointUpdateMask([In, Out] nint hAxis, ushort breakpointID, ushort mask);

    /// <summary>
    /// Retrieves the update mask used for breakpoint comparisons.  This mask defines when the break values are updated.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="breakpointID">The ID of the breakpoint from which to read the update mask.</param>
    /// <param name="mask">A pointer to a variable to store the mask value in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetBreakpointUpdateMask([In, Out] nint hAxis, ushort breakpointID, [In, Out] ref ushort mask);

    /// <summary>
    /// Updates one or more axis and causes them to start new moves that have been set will
    /// if it is configured for immediate updates.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDUpdate([In, Out] nint hAxis);

    /// <summary>
    /// Updates one or more axis at the same time and causes them to start new moves that have been set will
    /// if they are configured for immediate updates.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mask">The bit mask used to define which axes of the device will be updated.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDMultiUpdate([In, Out] nint hAxis, ushort mask);

    /// <summary>
    /// Sets which events on the device will generate interrupts.  Each bit that is set in the mask will 
    /// cause any event of its type to generate an interrupt.  The bits are mapped as documented in 
    /// Motion Event Status and Interrupt Register.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mask">The bit mask for the interrupts being altered.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetInterruptMask([In, Out] nint hAxis, ushort mask);

    /// <summary>
    /// Retrieves the mask used to determine which events are allowed to cause interrupts.  The mask indicates
    /// that if a bit is set the corrosponding event can generate interrupts.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mask">A pointer to variable to store the interrupt mask in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetInterruptMask([In, Out] nint hAxis, [In, Out] ref ushort mask);

    /// <summary>
    /// This command clears the event interrupt that was triggered by a motion event. This
    /// command is generally not necessary to reload the event register with new interrupters,
    /// it may only be required to clear the CPU’s interrupt status.  This command is typically
    /// used in Interrupt Service Routines (ISRs), allowing interrupts to be re-enabled in a
    /// reliable way. Note that, if you wish to stop interrupts (from the card) after this command
    /// has been used, you must alter the Motion Interrupt Mask Register, not this command.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDClearInterrupt([In, Out] nint hAxis);

    /// <summary>
    /// Retrieves the current interrupting axes. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mask">A pointer to variable to store the interrupt axes status in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetInterruptAxis([In, Out] nint hAxis, [In, Out] ref ushort mask);

    /// <summary>
    /// Reset any or all bits in the axis event status registers.  Only those bits specified
    /// in the status mask will be affected.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="status">The bit mask used to determine which event statuses are to be reset.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDResetEventStatus([In, Out] nint hAxis, ushort status);

    /// <summary>
    /// Retrieves the current value in the axis event status register. This function can be used to solicit status 
    /// information from the axis instead of using the PMDEvent data. A call to this function will also clear certain 
    /// latched bits. During an interupt event, the state of the interrupting axis status is stored in the PMDEvent 
    /// argument.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="status">A pointer to a variable to store the status in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetEventStatus([In, Out] nint hAxis, [In, Out] ref ushort status);

    /// <summary>
    /// Retrieves the axis motion status, which contains information about the motion and motion parameter status of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="status">A pointer to a variable to store the status in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetActivityStatus([In, Out] nint hAxis, [In, Out] ref ushort status);

    /// <summary>
    /// Sets the proper sinking state of the input signal. A signal  configured as  active high will return 
    /// true if it is high, or 1.  A  signal  configured  as active  low will return true if it is low, or 0. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="sense">The bit mask to use for the comparison.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetSignalSense([In, Out] nint hAxis, ushort sense);

    /// <summary>
    /// Gets the High or Low sense of appropriate inputs. A signal  configured as  active high will return 
    /// true if it is high, or 1.  A  signal  configured  as active  low will return true if it is low, or 0. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="sense">A pointer to a variable to store the status in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetSignalSense([In, Out] nint hAxis, [In, Out] ref ushort sense);

    /// <summary>
    /// Reports the status of the Hardware signals. Note that the return value is determined by 
    /// the High/Low sense of the particular signal.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="status">A pointer to a variable to store the status in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetSignalStatus([In, Out] nint hAxis, [In, Out] ref ushort status);
    /// <summary>
    /// Uses the G-code adjust to keeping the low level position update. This will only make
    /// a difference in one two following situation:
    /// 1. The master axis (usually encoder channel 0) that is used to generate the phase signals
    /// for the stepper control is in a open-loop situation. By using the G-Code adjust, the low level
    /// position register will not be updated, and the stepper control will keep the same phase relationship
    /// between axes.
    /// 2. There are stepper axes configured as slave (coordinated motion) to other axes. By using the G-Code
    /// adjust, the commanded velocity will be maintained when the master axis is adjusted, and the slave
    /// axes will adjust according to the aceleration/deceleration rate.
    /// In all other cases, G-Code adjust will behave the same as Redefine.
    /// </summary>
    /// <param name="position">The value to add to the actual position.</param>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDAdjustActualPosition([In, Out] nint hAxis, int position);

    /// <summary>
    /// Sets the axis's actual position.  This command will modify the actual position of the axis so to make it match the supplied
    /// position.  The specified position then becomes the axis's home (zero) position.  Any axes that are tracking this axis are
    /// reset to follow its new trajectory.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="position">The new position value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetActualPosition([In, Out] nint hAxis, int position);

    /// <summary>
    /// Retrieves the axis's actual position.  Depending on the configuration of the axis this can either be the encoder 
    /// position feedback or the commanded position from the profile generator.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="position">A pointer to a variable to store the axis actual position in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetActualPosition([In, Out] nint hAxis, [In, Out] ref int position);

    /// <summary>
    /// Sets the units of the value returned from PMDGetActualPosition.  The units may be determined 
    /// either by the configuration of the master axis, or by that axis's encoder feedback.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The desired value of the motor type.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetActualPositionUnits([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Retrieves the units of the value returned from PMDGetActualPosition.  The units may be determined 
    /// either by the configuration of the master axis, or by that axis's encoder feedback.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to a variable to store the current value of the motor type in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetActualPositionUnits([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Sets the encoder source of the target axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="source">The source to use for the capture feature.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetCaptureSource([In, Out] nint hAxis, ushort source);

    /// <summary>
    /// Retrieves the current encoder source.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="source">A pointer to a variable to store the current source in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCaptureSource([In, Out] nint hAxis, [In, Out] ref ushort source);

    /// <summary>
    /// Sets the encoder source of the target axis.  This encoder source will be used to track the
    /// target motor.  This source can be configured to be a fixed ratio to the steps, or be the actually sensed position of the motor.  
    /// ClosedLoop can be configured to be off which creates a situation where the target can get out of phase.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="source">The encoder source for the axis.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetEncoderSource([In, Out] nint hAxis, ushort source);

    /// <summary>
    /// Retrieves the current encoder source.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="source">A pointer to a variable to store the encoder source in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetEncoderSource([In, Out] nint hAxis, [In, Out] ref ushort source);

    /// <summary>
    /// Sets the modulus that will be applied to the encoder.  The modulus can be used to reset
    /// the encoder position based on the count. For example, a 500 line encoder provides 2000
    /// counts per revolution (e.g., 500 lines X 4).  A typical application uses the encoder count
    /// directly, but certain applications require the encoder count to be scaled to other numbers.
    /// The modulus setting will automatically wrap the count at the selected size. EncoderModulus
    /// can be configured to op MOD 65535 and maximum 16384.  A value of 0 disables encoder
    /// modulus and the position is not wrapped.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="modulus">The desired value of the encoder modulus.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetEncoderModulus([In, Out] nint hAxis, ushort modulus);

    /// <summary>
    /// Returns the Encoder Modulus of the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="modulus">A pointer to a variable to store the current encoder modulus value in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetEncoderModulus([In, Out] nint hAxis, [In, Out] ref ushort modulus);

    /// <summary>
    /// Sets the encoder to step ratio to be used to track the stepper motor. The ratio 
    /// is equal to (Encoder counts divided by steps). The ratio specified should be as simple as possible 
    /// while keeping the steps greater than 4.  Fractional ratios are supported, but the fraction 
    /// will only use the resolution provided by the two expressed values.  For example, the 
    /// fractional encoder ratio 0.7515625 would be closest if expressed as 481/640, but only if 
    /// the tracker has been configured to use an encoder step ratio.  Whereas the encoder 
    /// ratio 0.5 would be a better ratio if expressed as 1/2.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="counts">The number of encoder counts that is in ratio with steps.  Ranges from 1 to 65535.</param>
    /// <param name="steps">The number of steps that is in ratio with counts.  Ranges form 1 to 65535.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetEncoderToStepRatio([In, Out] nint hAxis, ushort counts, ushort steps);

    /// <summary>
    /// Retrieves the value of the encoder to step ratio.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="counts">A pointer to a variable to store the number of counts value in.</param>
    /// <param name="steps">A pointer to a variable to store the number of steps value in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetEncoderToStepRatio([In, Out] nint hAxis, [In, Out] ref ushort counts, [In, Out] ref ushort steps);

    /// <summary>
    /// Retrieves the axis's actual velocity.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="velocity">A pointer to a variable to store the axis actual velocity in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetActualVelocity([In, Out] nint hAxis, [In, Out] ref int velocity);

    /// <summary>
    /// This command retrieves the value of the capture buffer.  By default, the capture register
    /// is set up to capture the main encoder of each axis whenever the input signal on the
    /// corresponding capture connection pin goes active.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="position">A pointer to a variable to store the axis actual position in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCaptureValue([In, Out] nint hAxis, [In, Out] ref int position);

    /// <summary>
    /// Sets the encoder data source to be used by other axes.  In this way it is possible to concatenate
    /// several encoders together to make a virtual axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The MAE setting.</param>
    /// <param name="auxillaryAxis">The auxillary axis that we want to set as the MAE axis.  If it isn't used, we supply 0.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetAuxiliaryEncoderSource([In, Out] nint hAxis, byte mode, ushort auxillaryAxis);

    /// <summary>
    /// Retrieves the encoder data source to be used by other axes.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to a variable to store the MAE setting in.</param>
    /// <param name="auxillaryAxis">A pointer to a variable to store the auxillary axis we retrieve in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetAuxiliaryEncoderSource([In, Out] nint hAxis, ref byte mode, [In, Out] ref ushort auxillaryAxis);

    /// <summary>
    /// Sets the motor type of the axis.  This parameter determines how the 
    /// motor command will be used to generate voltages for the drive circuit.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="type">The desired value of the motor type.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetMotorType([In, Out] nint hAxis, ushort type);

    /// <summary>
    /// Retrieves the current value of the motor type parameter.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="type">A pointer to a variable to store the current value of the motor type in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetMotorType([In, Out] nint hAxis, [In, Out] ref ushort type);

    /// <summary>
    /// With this command, you can set the motor command directly.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="motorCommand">The desired value of the motor command.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetMotorCommand([In, Out] nint hAxis, short motorCommand);

    /// <summary>
    /// Retrives the current value of the motor command the next time motor output is updated.  
    /// You can use this command to find out the motor command value when generating commands for 
    /// stepper motors (PMDMotorCommandPhase).
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="motorCommand">A pointer to variable to store the current motor command in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetMotorCommand([In, Out] nint hAxis, [In, Out] ref short motorCommand);

    /// <summary>
    /// Retrieves the motor command that is currently being output. You can use this command to find out 
    /// the motor command value when generating commands for stepper motors (PMDMotorCommandPhase).
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="motorCommand">A pointer to variable to store the current motor command in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetActiveMotorCommand([In, Out] nint hAxis, [In, Out] ref short motorCommand);

    /// <summary>
    /// Specifies the MMC output mode. In this mode, MMC PWM signals can be directly used by brushless motors. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The output mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetOutputMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Retrieves the MMC output mode.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to an output mode variable.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetOutputMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Sets the PWM frequency for the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="frequency">The desired value of the PWM frequency.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPWMFrequency([In, Out] nint hAxis, ushort frequency);
    /// <summary>
    /// Retrieves the PWM frequency for the axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="frequency">The desired value of the frequency.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPWMFrequency([In, Out] nint hAxis, [In, Out] ref ushort frequency);
    /// <summary>
    /// Sets the mode to be used for motor output.  MMC uses trapezoidal commutation to improve the efficiency of DC brushless motors (open-loop).
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The mode for the commutation to be set.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetCommutationMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Retrieves the mode to be used for motor output.  MMC uses trapezoidal commutation to improve the efficiency of DC brushless motors (open-loop).
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to variable to store the commutation mode status in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCommutationMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Sets the phase initialize mode to be used for motor output.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The phase initialize mode for the commutation to be set.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPhaseInitializeMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Retrieves the phase initialize mode to be used for motor output.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to variable to store the phase initialize mode status in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPhaseInitializeMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// To output the highest possible resolution, MMC defines a “unit” as the amount of time required to decrease the PWM by one count.
    /// The phase prescale input determines how many of these units are required for one step of the phase output. For example, if the
    /// phase prescale input is set to one, then it will take exactly one unit (and thus the smallest unit of time possible) to change
    /// the phase to the next step. On the other hand, if the phase prescale is set to four, then it will take four “units” to make one
    /// (four times longer) phase step.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="scale">The desired value of the phase scale.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPhasePrescale([In, Out] nint hAxis, ushort scale);

    /// <summary>
    /// To output the highest possible resolution, MMC defines a “unit” as the amount of time required to decrease the PWM by one count.
    /// The phase prescale input determines how many of these units are required for one step of the phase output. For example, if the
    /// phase prescale input is set to one, then it will take exactly one unit (and thus the smallest unit of time possible) to change
    /// the phase to the next step. On the other hand, if the phase prescale is set to four, then it will take four “units” to make one
    /// (four times longer) phase step.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="scale">The desired value of the phase scale.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPhasePrescale([In, Out] nint hAxis, [In, Out] ref ushort scale);

    /// <summary>
    /// The phase counts determines how many PHASE input cycles (i.e., updates) it will take on average to output a single commutation step.
    /// The default of 16 is almost always correct.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="counts">The phase counts value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPhaseCounts([In, Out] nint hAxis, ushort counts);

    /// <summary>
    /// The phase counts determines how many PHASE input cycles (i.e., updates) it will take on average to output a single commutation step.
    /// The default of 16 is almost always correct.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="counts">A pointer to variable to store the phase counts in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPhaseCounts([In, Out] nint hAxis, [In, Out] ref ushort counts);

    /// <summary>
    /// This command sets the amount of time that pulses will be sent to move the motor to the new EncoderReset position.  During this time, the motor will 
    /// execute a move. Care should be taken to ensure not to use a large PhaseInitializeTime value as it will result in a long motor vibration. 
    /// PhaseInitializeTime is expressed in microseconds, and has a resolution of #sampletime (see PMDSetSampleTime), up to 65 ms.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="time">The desired value of the initialization time.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPhaseInitializeTime([In, Out] nint hAxis, ushort time);

    /// <summary>
    /// This command retrieves the amount of time that pulses will be sent to move the motor to the new EncoderReset position.  During this time, the motor will 
    /// execute a move. Care should be taken to ensure not to use a large PhaseInitializeTime value as it will result in a long motor vibration. 
    /// PhaseInitializeTime is expressed in microseconds, and has a resolution of #sampletime (see PMDSetSampleTime), up to 65 ms.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="time">A pointer to variable to store the phase initialization time in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPhaseInitializeTime([In, Out] nint hAxis, [In, Out] ref ushort time);

    /// <summary>
    /// This command sets the power actuation offset of the motor.  Using this parameter, it is possible to adjust the
    /// duty cycle of the signal going to the power amplifier (for example a full H-bridge).  The minimum power actuation offset (0x0000)
    /// corresponds to an 90 degree offset from the base step.  The maximum power actuation offset (0x5555) corresponds to
    /// an offset of 60 degrees from the base step.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="offset">The desired value of the phase offset.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    /// <seealso cref="Warp3Core.Magellan.PMDGetPhaseOffset(IntPtr, ref ushort)"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPhaseOffset([In, Out] nint hAxis, ushort offset);

    /// <summary>
    /// This command gets the power actuation offset of the motor.  Using this parameter, it is possible to adjust the
    /// duty cycle of the signal going to the power amplifier (for example a full H-bridge).  The minimum power actuation offset (0x0000)
    /// corresponds to an 90 degree offset from the base step.  The maximum power actuation offset (0x5555) corresponds to
    /// an offset of 60 degrees from the base step.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="offset">A pointer to a variable to store the phase offset in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    /// <seealso cref="Warp3Core.Magellan.PMDSetPhaseOffset(IntPtr, ushort)"/>
    /// <seealso cref="Warp3Core.Magellan.PMDGetPhaseAngle(IntPtr, ref ushort)"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPhaseOffset([In, Out] nint hAxis, [In, Out] ref ushort offset);

    /// <summary>
    /// This command sets the phase angle of the motor.  Using this parameter, it is possible to adjust the
    /// offset of the step command going to the power amplifier. The minimum phase angle (i.e., 0x0000)
    /// corresponds to an offset of 180 degrees from the nominal step.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="angle">The desired value of the phase angle.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    /// <seealso cref="Warp3Core.Magellan.PMDGetPhaseAngle(IntPtr, ref ushort)"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPhaseAngle([In, Out] nint hAxis, ushort angle);

    /// <summary>
    /// This command gets the phase angle of the motor.  Using this parameter, it is possible to adjust the
    /// offset of the step command going to the power amplifier. The minimum phase angle (i.e., 0x0000)
    /// corresponds to an offset of 180 degrees from the nominal step.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="angle">A pointer to a variable to store the phase angle in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    /// <seealso cref="Warp3Core.Magellan.PMDSetPhaseAngle(IntPtr, ushort)"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPhaseAngle([In, Out] nint hAxis, [In, Out] ref ushort angle);

    /// <summary>
    /// This command sets the mode of operation for the phase offset and phase angle commands.
    /// If this parameter is set to automatic, then the phase offset command will automatically
    /// adjust the phase angle based on the frequency of the step axis.  In this mode, it
    /// is possible to reduce the torque ripple of the motor.  When this mode is set to
    /// manual, the value of the phase angle is a fixed constant value in addition to the
    /// phase offset value.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The desired value of the phase correction mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPhaseCorrectionMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// This command gets the mode of operation for the phase offset and phase angle commands.
    /// If this parameter is set to automatic, then the phase offset command will automatically
    /// adjust the phase angle based on the frequency of the step axis.  In this mode, it
    /// is possible to reduce the torque ripple of the motor.  When this mode is set to
    /// manual, the value of the phase angle is a fixed constant value in addition to the
    /// phase offset value.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to a variable to store the correction mode in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPhaseCorrectionMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// This command immediately causes a state transition to the state specified in parameter
    /// PhaseInitializeMode
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDInitializePhase([In, Out] nint hAxis);

    /// <summary>
    /// This command gets the commanded output for a specified phase.  There are parameters which control the phasing signals going from the PhaseCommand
    /// signal to each motor phase.  Some motors look at these signals with all of the signs in the same direction.  Using this command, you can access each
    /// phase independent of the other phases.  You can then control each phase according to specialized need. You can then control each phase according
    /// to specialized need.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="phase">The current value of the desired phase.</param>
    /// <param name="command">The current commanded output.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>

    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPhaseCommand([In, Out] nint hAxis, ushort phase, [In, Out] ref short command);

    /// <summary>
    /// Sets the base address of the buffer in the device's memory.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID to point to.</param>
    /// <param name="address">The address in device memory that the buffer starts at.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetBufferStart([In, Out] nint hAxis, ushort bufferID, uint address);

    /// <summary>
    /// Retrieves the base address of a buffer in the device's memory.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID to retrieve.</param>
    /// <param name="address">The address in device memory that the buffer starts at.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetBufferStart([In, Out] nint hAxis, ushort bufferID, [In, Out] ref uint address);

    /// <summary>
    /// Sets the length of the buffer in the device memory.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID.</param>
    /// <param name="length">The desired value of the buffer length.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetBufferLength([In, Out] nint hAxis, ushort bufferID, uint length);

    /// <summary>
    /// Retrieves the length of the buffer in the device memory.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID.</param>
    /// <param name="length">The current value of the buffer length.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetBufferLength([In, Out] nint hAxis, ushort bufferID, [In, Out] ref uint length);

    /// <summary>
    /// Sets the data at the buffer write address and increments the write address.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID.</param>
    /// <param name="data">The desired value of the buffer date.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDWriteBuffer([In, Out] nint hAxis, ushort bufferID, int data);

    /// <summary>
    /// Retrieves the data at the buffer read address and increments the read address.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID.</param>
    /// <param name="data">The current buffer data.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDReadBuffer([In, Out] nint hAxis, ushort bufferID, [In, Out] ref int data);

    /// <summary>
    /// Sets the buffer write index.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID.</param>
    /// <param name="index">The desired value of the write index.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetBufferWriteIndex([In, Out] nint hAxis, ushort bufferID, uint index);

    /// <summary>
    /// Retrieves the buffer write index.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID.</param>
    /// <param name="index">The current value of the write index.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetBufferWriteIndex([In, Out] nint hAxis, ushort bufferID, [In, Out] ref uint index);

    /// <summary>
    /// Sets the buffer read index.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID.</param>
    /// <param name="index">The desired value of the read index.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetBufferReadIndex([In, Out] nint hAxis, ushort bufferID, uint index);

    /// <summary>
    /// Retrieves the buffer read index.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="bufferID">The buffer ID.</param>
    /// <param name="index">The current value of the read index.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetBufferReadIndex([In, Out] nint hAxis, ushort bufferID, [In, Out] ref uint index);

    /// <summary>
    /// Sets the trace mode.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The desired trace mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetTraceMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Retrieves the trace mode.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The current trace mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTraceMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Sets the trace period.  The trace period defines how often the trace variables will be stored in
    /// the trace buffer.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="tracePeriod">The number of tracking update cycles.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetTracePeriod([In, Out] nint hAxis, ushort tracePeriod);

    /// <summary>
    /// Retrieves the trace period.  The trace period defines how often the trace variables will be stored in the trace buffer.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="tracePeriod">The current trace period.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTracePeriod([In, Out] nint hAxis, [In, Out] ref ushort tracePeriod);

    /// <summary>
    /// Sets one of the trace variables.  If a variable is configured to be 
    /// NO_VARIABLE then it will not be traced.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="variableNumber">the number the index of the variable to be changed.</param>
    /// <param name="traceAxis">The axis from which the variable will be traced.</param>
    /// <param name="variable">The variable to be traced.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetTraceVariable([In, Out] nint hAxis, ushort variableNumber, ushort traceAxis, byte variable);

    /// <summary>
    /// Retrieves the settings of one of the trace variables.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="variableNumber">the number the index of the varitrace variable to be read.</param>
    /// <param name="traceAxis">The axis that the variable is being traced from.</param>
    /// <param name="variable">The current definition of the trace variable.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTraceVariable([In, Out] nint hAxis, ushort variableNumber, [In, Out] ref ushort traceAxis, ref byte variable);

    /// <summary>
    /// Sets the external trace trigger start conditions.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="triggerAxis">The axis that generates the trigger signal.</param>
    /// <param name="condition">The condition that must be satisfied to cause the trigger to start.</param>
    /// <param name="bit">The trigger bit.</param>
    /// <param name="state">The desired value of the trigger state.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetTraceStart([In, Out] nint hAxis, ushort triggerAxis, byte condition, byte bit, byte state);

    /// <summary>
    /// Retrieves the external trace trigger start conditions.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="triggerAxis">the axis that generates the trigger signal.</param>
    /// <param name="condition">The condition that must be satisfied to cause the trigger to start.</param>
    /// <param name="bit">The trigger bit.</param>
    /// <param name="state">The current trigger state value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTraceStart([In, Out] nint hAxis, [In, Out] ref ushort triggerAxis, ref byte condition, ref byte bit, ref byte state);

    /// <summary>
    /// Sets the external trace trigger stop conditions.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="triggerAxis">The axis that the trigger signal comes from.</param>
    /// <param name="condition">The condition that must be satisfied to cause the trigger to stop.</param>
    /// <param name="bit">The trigger bit.</param>
    /// <param name="state">The trigger state value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetTraceStop([In, Out] nint hAxis, ushort triggerAxis, byte condition, byte bit, byte state);

    /// <summary>
    /// Retrieves the external trace trigger stop conditions.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="triggerAxis">The axis that the trigger signal comes from.</param>
    /// <param name="condition">The condition that must be satisfied to cause the trigger to stop.</param>
    /// <param name="bit">The trigger bit.</param>
    /// <param name="state">The current trigger state value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTraceStop([In, Out] nint hAxis, [In, Out] ref ushort triggerAxis, ref byte condition, ref byte bit, ref byte state);

    /// <summary>
    /// Retrieves the status of the current trace session.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="status">A pointer to a variable to store the status in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTraceStatus([In, Out] nint hAxis, [In, Out] ref ushort status);

    /// <summary>
    /// Used to get a count of the number of gathered trace points.  This can be used to monitor
    /// the progress of an on-going trace.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="count">A pointer to a variable to store the count in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTraceCount([In, Out] nint hAxis, [In, Out] ref uint count);

    /// <summary>
    /// Used to get a gathered trace variable.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="variable">This variable to get the value for.</param>
    /// <param name="value">A pointer to a variable to store the value in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTraceValue([In, Out] nint hAxis, byte variable, [In, Out] ref int value);

    /// <summary>
    /// Writes a value to the device I/O space. You may NOT write to eeprom addresses 0x0010-0x00DF. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="address">The address of the data.</param>
    /// <param name="data">Value to write to the given I/O line</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDWriteIO([In, Out] nint hAxis, ushort address, ushort data);

    /// <summary>
    /// Reads a value from the device I/O space. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="address">The address of the data.</param>
    /// <param name="data">A pointer to a variable that contains the data.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDReadIO([In, Out] nint hAxis, ushort address, [In, Out] ref ushort data);

    /// <summary>
    /// Reads a single channel of the device's on-board analog to digital converter.  A toggle is done on the ADC pins on the card.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="portID">The port number.</param>
    /// <param name="value">A pointer to a variable to store the value in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDReadAnalog([In, Out] nint hAxis, ushort portID, [In, Out] ref ushort value);

    /// <summary>
    /// Reset the device and return all settings to their initial configuration.  This is equivalent to cycling power.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDReset([In, Out] nint hAxis);

    /// <summary>
    /// Executes a command that asks for a response from the device.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDNoOperation([In, Out] nint hAxis);

    /// <summary>
    /// Returns information about the device.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="family">A pointer to a variable to store the product family. See <see cref="MagellanProductFamilyType"/> for a list of the family descriptions.</param>
    /// <param name="motorType">A pointer to a variable to store the motor type. See <see cref="MagellanMotorType"/> for details.</param>
    /// <param name="numberAxes">A pointer to a variable to store the number of axes present.</param>
    /// <param name="special_and_chip_count">A pointer to a variable to store the special code (high byte) and chip count (low byte).</param>
    /// <param name="custom">A pointer to a variable to store the custom hardware version.</param>
    /// <param name="major">A pointer to a variable to store the firmware major version.</param>
    /// <param name="minor">A pointer to a variable to store the firmware minor version.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetVersion([In, Out] nint hAxis, [In, Out] ref ushort family, [In, Out] ref ushort motorType, [In, Out] ref ushort numberAxes,
    [In, Out] ref ushort special_and_chip_count, [In, Out] ref ushort custom, [In, Out] ref ushort major, [In, Out] ref ushort minor);

    /// <summary>
    /// Returns information about the device.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="version">A pointer to a variable to store the version value in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetVersion32([In, Out] nint hAxis, [In, Out] ref uint version);

    /// <summary>
    /// Gets the error code for the last invalid instruction from the host computer.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="instructionError"> A pointer to a variable to store the instruction error in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetInstructionError([In, Out] nint hAxis, [In, Out] ref ushort instructionError);

    /// <summary>
    /// The serial port settings are retrieved for the device. The command can be issued at any time; however, after a 
    /// reset, any changes made are restored to the factory setting. If the communication settings are changed without 
    /// saving the new settings to non-volatile memory, then they must be permanently restored by using 
    /// DriveCommandMode(transport=DEFAULT). The new communication settings take effect after power is cycled.
    /// If the ProtocolMode is set at 3-Wire, then the MultidropID is ignored.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="baud">The current serial port baud rate in symbols per second. The value is stored as a 1-byte code. 
    /// Codes 0-13 are retrieved as: 0: 9600, 1: 19200, 2: 38400, 3: 56000, 4: 57600, 5: 115200,   6: 230400, 
    /// 7: 460800,   8: 921600,   9: 1000000, A: 2000000, B: 2500000,   C: 5000000,   D: 10000000</param>
    /// <param name="parity">The serial port parity. Register values of zero, one, or two return None, Odd, or Even parity, respectively.</param>
    /// <param name="stopBits">The number of stop bits in each character.  Register values of one or two return the corresponding number of stop bits.</param>
    /// <param name="protocol">The serial port operating protocol. Register values of zero or one return 3-Wire or RS-485.</param>
    /// <param name="multiDropID">The serial port MultiDropID number. If the protocol setting is 3-Wire, the MultiDropID number is not present.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetSerialPortMode([In, Out] nint hAxis, ref byte baud, ref byte parity, ref byte stopBits, ref byte protocol, ref byte multiDropID);

    /// <summary>
    /// The new serial port communication settings to the non-volatile memory.  Use the PMDGetSerialPortMode command to check the settings upon start-up. 
    /// The new communication settings take effect after power is cycled. If the ProtocolMode is set at 3-Wire (protocol = 0), then the MultidropID is ignored.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="baud">The desired serial port baud rate.</param>
    /// <param name="parity">The desired serial port parity.</param>
    /// <param name="stopBits">The desired number of stop bits in each character.</param>
    /// <param name="protocol">The desired serial port operating protocol.</param>
    /// <param name="multiDropID">The desired serial port MultiDropID number.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetSerialPortMode([In, Out] nint hAxis, byte baud, byte parity, byte stopBits, byte protocol, byte multiDropID);

    /// <summary>
    /// Retrieves the current CAN settings.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="nodeID">A byte containing the CAN node ID of the board. </param>
    /// <param name="transmission_rate">A byte containing the baud rate of the CAN bus transmissions. The transmission rate can be set for 
    /// 1 Mbps (value 0), 500 kbps(value 1), 250 kbps(value 2), 125 kbps (value 3), or 100 kbps(value 4).</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCANMode([In, Out] nint hAxis, ref byte nodeID, ref byte transmission_rate);

    /// <summary>
    /// Sets the CAN mode (node ID and baud rate), and saves it to non-volatile memory.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="nodeID">base CAN ID of the board. </param>
    /// <param name="transmission_rate">The baud rate of the CAN bus transmissions. The transmission rate can be set for 
    /// 1 Mbps (value 0), 500 kbps(value 1), 250 kbps(value 2), 125 kbps (value 3), or 100 kbps(value 4).</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetCANMode([In, Out] nint hAxis, byte nodeID, byte transmission_rate);

    /// <summary>
    /// This command sets the device's SPI clock phase, clock polarity, data length, status byte selection and CRC (error-checking byte) selection.
    /// Only clock polarity is changeable in software, other settings are driven by jumper. Settings are stored in non-volatile memory
    /// and take effect after a device reset.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The SPI mode setting. Supported settings are listed below:
    /// ClockPhase 0 (SPI 1 or 3) or 1(SPI 2 or 4), ClockPolarity 0 (SPI 1 or 2) or 1(SPI 3 or 4).</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetSPIMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// This command reads the current setting of the device's SPI clock phase, clock polarity, data length, status byte selection, and CRC (error-checking byte) selection.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The SPI mode setting. Supported settings are listed below:
    /// ClockPhase 0 (SPI 1 or 3) or 1(SPI 2 or 4), ClockPolarity 0 (SPI 1 or 2) or 1(SPI 3 or 4).</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetSPIMode([In, Out] nint hAxis, [In, Out] ref ushort mode);
    /// <summary>
    /// Gets the system time. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="numberServoCycles">A pointer to a variable using SampleTime register.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTime([In, Out] nint hAxis, [In, Out] ref uint numberServoCycles);

    /// <summary>
    /// Gets the checksum of the ROM image of the device.  
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="checksum">A pointer to a variable to store the checksum into.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetChecksum([In, Out] nint hAxis, [In, Out] ref uint checksum);

    /// <summary>
    /// Sets the step range configuration of the target axis. Configuration the step range determines
    /// the maximum rate of which a step position can increase or decrease between device updates.
    /// For step motors, the acceleration and deceleration between update cycles cannot be made
    /// more than the step range.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="range">The desired value of the step range.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetStepRange([In, Out] nint hAxis, ushort range);

    /// <summary>
    /// Retrieves the step range configuration of the target axis.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="range">A pointer to a variable to store the step range in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetStepRange([In, Out] nint hAxis, [In, Out] ref ushort range);

    /// <summary>
    /// Turns on and off synchronization between devices.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The desired value of the sync mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetSynchronizationMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Retrieves the synchronization status.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to a variable that stores the current mode in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetSynchronizationMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Retrieves the status of a motor drive that has had it’s DriveStatus jumper set. When ready, bit: DriveStatus = DriveReady. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="status">A pointer to a variable to store the status.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetDriveStatus([In, Out] nint hAxis, [In, Out] ref ushort status);

    /// <summary>
    /// Configures all parameters associated with the position control loop (specifically x(k), e(k), NR(k) and D(k) in the servo system flow diagram, 
    /// except Df) for the specified axis. The Specified axis must be a servo axis. Practical ranges for all parameters are given in PMDPositionLoopParameter.       
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="parameter">The PMDPositionLoopParameter type that indicates the parameter to set.</param>
    /// <param name="value">An unsigned integer to which the designated parameter is set.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetPositionLoop([In, Out] nint hAxis, ushort parameter, int value);

    /// <summary>
    /// Retrieves the current value of a position loop parameter. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="parameter">The PMDPositionLoopParameter type that indicates the parameter to get.</param>
    /// <param name="value">A pointer to a variable that stores the retrieved value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPositionLoop([In, Out] nint hAxis, ushort parameter, [In, Out] ref int value);

    /// <summary>
    /// Retrieves the current value of a position control loop state variable.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="parameter">The PMDPositionLoopParameter type that indicates the parameter for which the value is retrieved.</param>
    /// <param name="value">A pointer to a variable that stores the retrieved value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetPositionLoopValue([In, Out] nint hAxis, ushort parameter, [In, Out] ref int value);

    /// <summary>
    /// Sets the mode of operation for the specified axis. An axis can be run by its internal, servo, or phase 
    /// control loop. This command will affect only the specified axis; while other axes continue 
    /// controlled by their own service loops with their respective motion control configurations. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The desired value of the operating mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetOperatingMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// Determines the mode of operation of the specified axis. The value returned from GetOperatingMode() is not necessarily
    /// the active control mode it may be the control mode the axis will be configured for when it returns to
    /// normal control mode operation. In this sense, it represents the normal operating loop (sine or servo) rather 
    /// than the instantaneous mode.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to a variable that stores the current mode in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetOperatingMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Determines the currently active mode of operation of the specified axis. During an open loop, phasing, or 
    /// commutation command this value may be different the the result of GetOperatingMode.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to a variable that stores the current mode in.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetActiveOperatingMode([In, Out] nint hAxis, [In, Out] ref ushort mode);
    /// <summary>
    /// Restores the specified axis to its normal operating mode by causing a transition to the loop configured by OperatingMode.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDRestoreOperatingMode([In, Out] nint hAxis);

    /// <summary>
    /// The CurrentFoldback command sets any of the three current foldback settings. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="parameter">The PMDFoldbackParameter type that indicates the foldback parameter to be set.</param>
    /// <param name="value">The current foldback value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>    
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetCurrentFoldback([In, Out] nint hAxis, ushort parameter, ushort value);

    /// <summary>
    /// The CurrentFoldback command gets any of the three current foldback settings.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="parameter">The PMDFoldbackParameter type that indicates the foldback parameter to be get.</param>
    /// <param name="value">A pointer to a variable to store the retrieved value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCurrentFoldback([In, Out] nint hAxis, ushort parameter, [In, Out] ref ushort value);

    /// <summary>
    /// The HoldingCurrent command configures the automatic holding parameters for the specified axis. 
    /// Note that this command is valid only for stepper axes.   
    /// Holding current has 2 variables that are individually controlled: the Amps value and the Delay time. The visual representation 
    /// below may be useful. At time 0 the stepper has finished reaching its target position and the (in this case) Hold Amps value of 40% 
    /// is applied. After the 100mS hold delay time the holding current is turned off (0%). When a move is initiated the current is immediately 
    /// applied at 80%. Once the move is complete, after the delay time of 50mS the holding current is again applied at 40%. 
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="parameter">The PMDHoldingCurrentParameter type that indicates the foldback parameter to be set.</param>
    /// <param name="value">A new value for the specified parameter.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetHoldingCurrent([In, Out] nint hAxis, ushort parameter, ushort value);

    /// <summary>
    /// The HoldingCurrent command gets the automatic holding parameters for the specified axis. Note that this command is valid 
    /// only for stepper axes.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="parameter">The PMDHoldingCurrentParameter type that indicates the foldback parameter to be retrieved.</param>
    /// <param name="value">A pointer to a variable to store the retrieved value.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetHoldingCurrent([In, Out] nint hAxis, ushort parameter, [In, Out] ref ushort value);

    /// <summary>
    /// The CurrentControlMode command sets the current control mode.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">The PMDCurrentControlMode type that indicates the mode to be set.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetCurrentControlMode([In, Out] nint hAxis, ushort mode);

    /// <summary>
    /// The CurrentControlMode command gets the current control mode.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="mode">A pointer to a variable containing the retrieved value of mode.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCurrentControlMode([In, Out] nint hAxis, [In, Out] ref ushort mode);

    /// <summary>
    /// Sets the axis output mask for the target axis.  The axis output mask allows any axis to force any
    /// other axis to have the axis outputs it reports changed.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="sourceAxis">The axis whose output should be taken into account to determine the mask changes for the target axis.</param>
    /// <param name="sourceRegister">The type from which to retrieve the data.</param>
    /// <param name="selectionMask">The mask for the desired axes of the device.</param>
    /// <param name="senseMask">The set of defaults for the selectionMask. A bit is set for each axis of interest.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetAxisOutMask([In, Out] nint hAxis, ushort sourceAxis, byte sourceRegister, ushort selectionMask, ushort senseMask);

    /// <summary>
    /// Retrieves the axis output mask for the target axis.  The axis output mask allows any axis to force any other axis to have the axis outputs it reports changed.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="sourceAxis">A pointer to a variable to store the source axis in.</param>
    /// <param name="sourceRegister">A pointer to a variable to store the type from which to retrieve the data in.</param>
    /// <param name="selectionMask">A pointer to a variable to store the current axes of the device in.</param>
    /// <param name="senseMask">The set of defaults for the selectionMask. A bit is set for each axis of interest.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetAxisOutMask([In, Out] nint hAxis, [In, Out] ref ushort sourceAxis, ref byte sourceRegister, [In, Out] ref ushort selectionMask, [In, Out] ref ushort senseMask);

    /// <summary>
    /// The  SetEventAction command defines the action triggered bythe occurrence of a given event.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="eventType">The specifed event that may occur on this axis.</param>
    /// <param name="action">The desired action on the specified event.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetEventAction([In, Out] nint hAxis, ushort eventType, ushort action);

    /// <summary>
    /// The  GetEventAction command gets the action triggered by the occurrence of a given event.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object.</param>
    /// <param name="eventType">The specifed event that may occur on this axis.</param>
    /// <param name="action">A pointer to a variable to store the current action on the specified event.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetEventAction([In, Out] nint hAxis, ushort eventType, [In, Out] ref ushort action);

    /// <summary>
    /// Like the documented imports above, this returns the library's PMDResult code as a uint. It
    /// writes nothing back to managed code, so a nonzero result must be checked by the caller.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetBusVoltageLimits([In, Out] nint hAxis, ushort parameter, ushort value);
    /// <summary>
    /// The ref argument is filled in by the native call; its value is only meaningful when the
    /// returned result reports success.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetBusVoltageLimits([In, Out] nint hAxis, ushort parameter, [In, Out] ref ushort value);
    /// <summary>
    /// The voltage is written into the ref variable by the native call; read it only after checking
    /// the returned result.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetBusVoltage([In, Out] nint hAxis, [In, Out] ref ushort voltage);
    /// <summary>
    /// The limit is passed as an unsigned 16-bit value, so anything outside 0 to 65535 has to be
    /// range-checked before the call.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetOvertemperatureLimit([In, Out] nint hAxis, ushort limit);
    /// <summary>
    /// The native side writes the current limit into the ref variable; the caller's initial value
    /// is overwritten on success.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetOvertemperatureLimit([In, Out] nint hAxis, [In, Out] ref ushort limit);
    /// <summary>
    /// The temperature is returned through the ref variable as an unsigned 16-bit value, together
    /// with a result code that must be checked first.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetTemperature([In, Out] nint hAxis, [In, Out] ref ushort temperature);
    /// <summary>
    /// Takes only the axis handle; the returned result code is the only feedback.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDClearDriveFaultStatus([In, Out] nint hAxis);
    /// <summary>
    /// The fault status is written into the ref variable as a 16-bit mask; check the returned
    /// result before trusting it.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetDriveFaultStatus([In, Out] nint hAxis, [In, Out] ref ushort status);
    /// <summary>
    /// The mask is a 16-bit value passed by value; the returned result code says whether the device
    /// accepted it.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetUpdateMask([In, Out] nint hAxis, ushort mask);
    /// <summary>
    /// The native call writes the current mask into the ref variable.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetUpdateMask([In, Out] nint hAxis, [In, Out] ref ushort mask);
    /// <summary>
    /// The phase and parameter selectors are single bytes, and the value is 16-bit, so wider values
    /// must be narrowed by the caller.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetCurrentLoop([In, Out] nint hAxis, byte phase, byte parameter, ushort value);
    /// <summary>
    /// Same selectors as the setter; the value comes back through the ref variable.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCurrentLoop([In, Out] nint hAxis, byte phase, byte parameter, [In, Out] ref ushort value);
    /// <summary>
    /// Unlike the getter above, this reads a signed 32-bit value selected by phase and node.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCurrentLoopValue([In, Out] nint hAxis, byte phase, byte node, [In, Out] ref int value);
    /// <summary>
    /// The value is 32-bit unsigned, wider than most setters in this class, and the selector is a
    /// 16-bit variable code.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetDefault([In, Out] nint hAxis, ushort variable, uint value);
    /// <summary>
    /// The ref variable receives the 32-bit value for the given variable code.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetDefault([In, Out] nint hAxis, ushort variable, [In, Out] ref uint value);
    /// <summary>
    /// The loop and parameter selectors are bytes and the value is 16-bit, matching the shape of
    /// PMDSetCurrentLoop.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetFOC([In, Out] nint hAxis, byte loop, byte parameter, ushort value);
    /// <summary>
    /// The 16-bit setting comes back through the ref variable.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetFOC([In, Out] nint hAxis, byte loop, byte parameter, [In, Out] ref ushort value);
    /// <summary>
    /// Returns a signed 32-bit value selected by loop and node through the ref variable.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetFOCValue([In, Out] nint hAxis, byte loop, byte node, [In, Out] ref int value);
    /// <summary>
    /// The fault output mask is a 16-bit value passed by value.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetFaultOutMask([In, Out] nint hAxis, ushort mask);
    /// <summary>
    /// The native call writes the current mask into the ref variable.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetFaultOutMask([In, Out] nint hAxis, [In, Out] ref ushort mask);
    /// <summary>
    /// This is the only import here without an axis handle, so it can be called before any device
    /// or axis is opened. Both version numbers come back through the ref arguments.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCMotionVersion([In, Out] ref uint MajorVersion, [In, Out] ref uint MinorVersion);
    /// <summary>
    /// The option and value are both 16-bit; the returned result code is the only feedback.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDriveNVRAM([In, Out] nint hAxis, ushort option, ushort value);
    /// <summary>
    /// A 16-bit counterpart of PMDReadBuffer: data is a short, so the caller must match the width
    /// the buffer was written with.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDReadBuffer16([In, Out] nint hAxis, ushort bufferID, [In, Out] ref short data);
    /// <summary>
    /// The parameter selector and value are both 16-bit unsigned.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetCurrent([In, Out] nint hAxis, ushort parameter, ushort value);
    /// <summary>
    /// The native call writes the selected parameter's value into the ref variable.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetCurrent([In, Out] nint hAxis, ushort parameter, [In, Out] ref ushort value);
    /// <summary>
    /// Parameter code and value are both 16-bit unsigned.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetDriveFaultParameter([In, Out] nint hAxis, ushort parameter, ushort value);
    /// <summary>
    /// The native call writes the selected parameter's value into the ref variable.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetDriveFaultParameter([In, Out] nint hAxis, ushort parameter, [In, Out] ref ushort value);
    /// <summary>
    /// Parameter code and value are both 16-bit unsigned.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetDrivePWM([In, Out] nint hAxis, ushort parameter, ushort value);
    /// <summary>
    /// The native call writes the selected PWM parameter into the ref variable.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetDrivePWM([In, Out] nint hAxis, ushort parameter, [In, Out] ref ushort value);
    /// <summary>
    /// The value is 32-bit unsigned, unlike the 16-bit drive setters around it.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetFeedbackParameter([In, Out] nint hAxis, ushort parameter, uint value);
    /// <summary>
    /// The native call writes the 32-bit value into the ref variable.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetFeedbackParameter([In, Out] nint hAxis, ushort parameter, [In, Out] ref uint value);
    /// <summary>
    /// The transport and format are single bytes passed by value.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDSetDriveCommandMode([In, Out] nint hAxis, byte transport, byte format);
    /// <summary>
    /// Both bytes are written back by the native call; check the result before using them.
    /// </summary>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDGetDriveCommandMode([In, Out] nint hAxis, ref byte transport, ref byte format);

    /// <summary>
    /// Allocates a device object structure.
    /// </summary>
    /// <returns>The address for a device handle.</returns>
    /// <seealso cref="Warp3Core.Magellan.PMDDeviceFree(IntPtr)"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern nint PMDDeviceAlloc();

    /// <summary>
    /// Deallocates a device object structure.
    /// </summary>
    /// <param name="hDev">The address of the device handle allocated with <see cref="PMDDeviceAlloc()"/></param>
    /// <seealso cref="Warp3Core.Magellan.PMDDeviceAlloc()"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern void PMDDeviceFree(nint hDev);

    /// <summary>
    /// Allocates a peripheral object structure allowing communication with the motion device.
    /// </summary>
    /// <returns>The address for a peripheral handle.</returns>
    /// <seealso cref="Warp3Core.Magellan.PMDPeriphFree(IntPtr)"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern nint PMDPeriphAlloc();

    /// <summary>
    /// Deallocates a peripheral object structure.
    /// </summary>
    /// <param name="hPeriph">The address of the peripheral handle allocated with <see cref="PMDPeriphAlloc()"/></param>
    /// <seealso cref="Warp3Core.Magellan.PMDPeriphAlloc()"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern void PMDPeriphFree(nint hPeriph);

    /// <summary>
    /// Allocates the peripheral structure needed to send or retrieve information from the motion device.
    /// </summary>
    /// <returns>The address for an axis handle.</returns>
    /// <seealso cref="Warp3Core.Magellan.PMDAxisFree(IntPtr)"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern nint PMDAxisAlloc();

    /// <summary>
    /// Frees any storage for the axis structure.
    /// </summary>
    /// <param name="hAxis">The address for an axis handle to free.</param>
    /// <seealso cref="Warp3Core.Magellan.PMDAxisAlloc()"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern void PMDAxisFree([In, Out] nint hAxis);

    /// <summary>
    /// Allocates the memory structure needed to receive asynchronous event status information from the motion device.
    /// </summary>
    /// <returns>The address for a memory handle.</returns>
    /// <seealso cref="Warp3Core.Magellan.PMDMemoryFree(IntPtr)"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern nint PMDMemoryAlloc();

    /// <summary>
    /// Frees any storage for the memory structure.
    /// </summary>
    /// <param name="hAxis">The address of the memory handle to free.</param>
    /// <see cref="Warp3Core.Magellan.PMDMemoryAlloc()"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern void PMDMemoryFree(nint hAxis);

    /// <summary>
    /// Opens a device that is linked to a port through which messages and events are passed.
    /// </summary>
    /// <param name="hDevice">A pointer to a device object.</param>
    /// <param name="hPeriph">A pointer to a peripheral object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDMPDeviceOpen(nint hDevice, nint hPeriph);

    /// <summary>
    /// Replication of open device for backwards compatibility.
    /// </summary>
    /// <param name="hDevice">A pointer to a device object.</param>
    /// <param name="hPeriph">A pointer to a peripheral object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDRPDeviceOpen(nint hDevice, nint hPeriph);

    /// <summary>
    /// This command closes the current device structure.
    /// </summary>
    /// <param name="hDevice">A pointer to a device object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceClose(nint hDevice);

    /// <summary>
    /// This command does a full reset of the device.
    /// </summary>
    /// <param name="hDevice">A pointer to a device object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceReset(nint hDevice);

    /// <summary>
    /// Gets the version information of the device.
    /// </summary>
    /// <param name="hDevice">A pointer to a device object</param>
    /// <param name="major">A pointer to a variable to store the major version</param>
    /// <param name="minor">A pointer to a variable to store the minor version</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceGetVersion(nint hDevice, [In, Out] ref uint major, [In, Out] ref uint minor);

    /// <summary>
    /// Gets the set of default values used by the device.
    /// </summary>
    /// <param name="hDevice">A pointer to a device object</param>
    /// <param name="defaultcode">An 8-bit code indicating which default information to retrieve. See documentation for valid parameters</param>
    /// <param name="value">A pointer to a buffer to receive the data</param>
    /// <param name="valueSize">The size of the buffer</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceGetDefault(nint hDevice, uint defaultcode, [In, Out] nint value, uint valueSize);

    /// <summary>
    /// Loads the default parameter information from 2500 and above. The defaults are factory that are set at production time and are loaded in the Magellan parser.
    /// To configure all the axes on the Magellan, a 3-step approach is used. First, the axes are configured with a factory default or application specific setting with 
    /// PMDLoadDefaults(). Secondly, the application specific parameters, which are non-axis dependent settings such as axis count, master axis, 
    /// backup/restore baud rates, variable motor settings such as PWM frequency, phase angle minimums and maximums, and sample time are set for the entire device. 
    /// Finally, the axes are individually adjusted to the desired configuration, such as distance per cycle and velocity profile.
    /// </summary>
    /// <param name="hDevice">The pointer to device object.</param>
    /// <param name="defaultcode">Please refer to MotionCreatorPro2 help document for details.</param>
    /// <param name="value">A pointer to buffer to receive the data.</param>
    /// <param name="valueSize">The size of the buffer.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceSetDefault(nint hDevice, uint defaultcode, [In, Out] nint value, uint valueSize);

    /// <summary>
    /// The PMDTaskGetState command is used by the host computer to get the status of the user code task. The user code task 
    /// is defined by a user code program that is compiled, linked and stored in the flash memory of the device.
    /// </summary>
    /// <param name="hDevice">The pointer to the device.</param>
    /// <param name="state">The status of the user code task</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDTaskGetState(nint hDevice, ref uint state);

    /// <summary>
    /// Starts the task. The user code will be executed.   Use a value of 1 as the state parameter.
    /// </summary>
    /// <param name="hDevice">The pointer to device object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDTaskStart(nint hDevice);

    /// <summary>
    /// Stops the task. Task has to be stopped before writing to flash memory.  Use a value of 2 for the state parameter.
    /// </summary>
    /// <param name="hDevice">The pointer to device object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDTaskStop(nint hDevice);

    /// <summary>
    /// This command copies a user code program that has been compiled, linked and converted to SREC format to flash memory in the device. 
    /// The version information must be 810. The user-defined value enables the user to determine which version of the software is stored 
    /// in flash memory. Once a program has been stored to flash memory, it will be automatically executed at power-up provided various conditions, 
    /// such as SIN/Cosine voltages are present.
    /// </summary>
    /// <param name="hDevice">The pointer to device object.</param>
    /// <param name="pdata">A pointer to the SREC data of the user code program.</param>
    /// <param name="length">The length in byte of the data.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceStoreUserCode(nint hDevice, ref byte pdata, int length);

    /// <summary>
    /// Executes a command that asks for a response from the device.  It is used by the host computer to confirm connection to the device  
    /// and ensure communications is operational.
    /// </summary>
    /// <param name="hDevice">The pointer to device object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceNoOperation(nint hDevice);

    /// <summary>
    /// The ResetCause command is used to retrieve the device's reset cause. This function returns the bits that are set in the mask parameter. 
    /// </summary>
    /// <param name="hDevice">The pointer to device object.</param>
    /// <param name="resetcause">The pointer to variable to store the reset cause.</param>
    /// <param name="resetmask">The bits that are set in the mask.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceGetResetCause(nint hDevice, [In, Out] ref ushort resetcause, ushort resetmask);

    /// <summary>
    /// The Console command is used to obtain the Peripheral Handle of a port associated with the console.
    /// </summary>
    /// <param name="hDevice">The pointer to device object.</param>
    /// <param name="hPeriph">The Peripheral Handle.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceSetConsole(nint hDevice, nint hPeriph);

    /// <summary>
    /// The PMDWaitForEvent command does a queue wait for a PMDEvent to be posted. It waits for the expected event being posted or time out. 
    /// </summary>
    /// <param name="hDevice">A pointer to device object.</param>
    /// <param name="eventType">Pointer to a PMDEvent that is the expected event</param>
    /// <param name="timeout">The number of microseconds to wait for the event to occur</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDWaitForEvent(nint hDevice, [In, Out] nint eventType, uint timeout);

    /// <summary>
    /// The PMDDeviceGetEvent function retrieves and decodes the event data.
    /// </summary>
    /// <param name="phDevice">A pointer to device object.</param>
    /// <param name="event_data">A pointer to an unsigned char array .</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDDeviceGetEvent(nint phDevice, [In, Out] nint event_data);

    /// <summary>
    /// Opens the axis created by a TPMDAxisAlloc function and associates it with the motion device that has already been allocated by 
    /// a TPMDDeviceAlloc function.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object</param>
    /// <param name="hDevice">A pointer to a device object</param>
    /// <param name="axis_number">The axis number</param>
    /// <returns> A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDAxisOpen([In, Out] nint hAxis, nint hDevice, ushort axis_number);

    /// <summary>
    /// The PMDAtlasAxisOpen command initializes a source axis object with the additional information provided in the
    /// source Axis and atlas Axes regarding the part of the memory belonging to the device handle to allow the source axis to read
    /// the atlas axes registers.
    /// </summary>
    /// <param name="hSourceAxis">A pointer to a source axis object.</param>
    /// <param name="hAtlasAxis">A pointer to an atlas axis object.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDAtlasAxisOpen([In, Out] nint hSourceAxis, [In, Out] nint hAtlasAxis);

    /// <summary>
    /// This command closes the axis and releases the device's resources.
    /// </summary>
    /// <param name="hAxis">A pointer to an axis object</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDAxisClose([In, Out] nint hAxis);

    /// <summary>
    /// The TPMDMemoryOpen function configures a TPMDMemory structure and associates it with a Motion device 
    /// that has already been allocated by a TPMDDeviceAlloc function.
    /// </summary>
    /// <param name="hMemory">A pointer to memory object</param>
    /// <param name="hDevice">A device handle</param>
    /// <param name="datasize">Length of data to be downloaded or length of readback</param>
    /// <param name="memorytype">The type of memory defined by Pmdmemory</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDMemoryOpen(nint hMemory, nint hDevice, uint datasize, uint memorytype);

    /// <summary>
    /// The PMDMemoryRead command retrieves the memory from the device as specified by the TPMDMemory type. 
    /// </summary>
    /// <param name="hMemory">A pointer to memory object</param>
    /// <param name="data">Pointer to the storage address in handle memory where the block of data is</param>
    /// <param name="offset">Byte offset within the block</param>
    /// <param name="length">Number of bytes to be read</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDMemoryRead(nint hMemory, [In, Out] nint data, uint offset, uint length);

    /// <summary>
    /// The PMDMemoryWrite command configures the device as specified by the TPMDMemory type based on the PMDMemoryOpen information.
    /// </summary>
    /// <param name="hMemory">A pointer to memory object</param>
    /// <param name="data">Pointer to the storage address in handle memory where the block of data is</param>
    /// <param name="offset">Byte offset within the block</param>
    /// <param name="length">Number of bytes to be written</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDMemoryWrite(nint hMemory, [In, Out] nint data, uint offset, uint length);

    /// <summary>
    /// The PMDMemoryClose command frees the TPMDMemory structure and unlocks all the memory resources locked when the structure is created. 
    /// </summary>
    /// <param name="hMemory">A pointer to memory object</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDMemoryClose(nint hMemory);

    /// <summary>
    /// The PMDPeriphOpenCME command configures the peripheral to be the CME interface. 
    /// </summary>
    /// <param name="hPeriph"> A pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <param name="hDevice"> A pointer to device object</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphOpenCME(nint hPeriph, nint hDevice);

    /// <summary>
    /// This command configures the handle that was allocated by PMDPeriphAlloc
    /// structure for standard COM port access.
    /// </summary>
    /// <param name="hPeriph">A pointer to the peripheral structure provided by PMDPeriphAlloc.</param>
    /// <param name="hDevice">A pointer to device object.</param>
    /// <param name="portnum">Windows COM port number (from 1 to 9).</param>
    /// <param name="baud">The baud rate to be used to transfer data over the port. Refer to PMDPeriphOpenCOM documentation valid baud rates.</param>
    /// <param name="parity">Type of parity checking to be used during transmit (refer to PMDPeriphOpenCOM documentation valid serial port parities).</param>
    /// <param name="stopbits">Number of stop bits to be used at the end of each character transferred over the port (Either 1 or 2).</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphOpenCOM(nint hPeriph, nint hDevice, uint portnum, uint baud, uint parity, uint stopbits);

    /// <summary>
    /// This command configures the handle that was allocated by PMDPeriphAlloc
    /// for CAN port access.
    /// </summary>
    /// <param name="hPeriph"> A pointer to the peripheral structure</param>
    /// <param name="hDevice">A pointer to device object</param>
    /// <param name="transmitid">The CAN ID to use when transmitting to a specific device. It specifies the CAN ID of the target device.</param>
    /// <param name="receiveid">Specifies the CAN ID that the host computer listens to to get responses (events/responses).</param>
    /// <param name="eventid">Specifies the CAN ID that the receive hardware should be using to listen to special status event messages.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphOpenCAN(nint hPeriph, nint hDevice, uint transmitid, uint receiveid, uint eventid);

    /// <summary>
    /// The PMDPeriphOpenTCP command configures the peripheral to use a TCP Ethernet connection with the given IP address and port number.
    /// The IP address is written as a 32-bit number with dotted addresses. The user can use the PMDLongIP and PMDLongReverseIP.
    /// </summary>
    /// <param name="hPeriph">A pointer to the peripheral structure provided by PMDPeriphAlloc.</param>
    /// <param name="hDevice">A pointer to device object.</param>
    /// <param name="ipaddress">Indicate the 32-bit Internet address notation indicates. This is also known as the 'longip'.</param>
    /// <param name="portnum">The port that the application is to connect to. The Ethernet-based smart motors use the port number 8000.</param>
    /// <param name="timeout">Timeout value used during PMDPeriphReceive calls. This value may be changed after the initialization with PMDPeriphWrite at offset TimeoutOffset.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    /// <seealso cref="Warp3Core.Magellan.PMDLongIP(string)"/>
    /// <seealso cref="Warp3Core.Magellan.PMDLongReverseIP(string)"/>
    /// <seealso cref="Warp3Core.Magellan.DEFAULT_ETHERNET_PORT"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphOpenTCP(nint hPeriph, nint hDevice, uint ipaddress, uint portnum, uint timeout);

    /// <summary>
    /// The PMDPeriphOpenUDP command configures the peripheral to use a UDP Ethernet connection with the given IP address and port number.
    /// The IP address is written as a 32-bit number with dotted addresses. The user can use the PMDLongIP and PMDLongReverseIP.
    /// </summary>
    /// <param name="hPeriph">A pointer to the peripheral structure provided by PMDPeriphAlloc.</param>
    /// <param name="hDevice">A pointer to device object</param>
    /// <param name="ipaddress">Indicate the 32-bit Internet address notation indicates. This is also known as the 'longip'.</param>
    /// <param name="portnum">The port that the application is to connect to. The Ethernet-based smart motors use the port number 8000.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    /// <seealso cref="Warp3Core.Magellan.PMDLongIP(string)"/>
    /// <seealso cref="Warp3Core.Magellan.PMDLongReverseIP(string)"/>
    /// <seealso cref="Warp3Core.Magellan.DEFAULT_ETHERNET_PORT"/>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphOpenUDP(nint hPeriph, nint hDevice, uint ipaddress, uint portnum);

    /// <summary>
    /// This command configures the handle that was allocated by PMDPeriphAlloc
    /// for use with the ISA port to ISA Bus Interface Board.
    /// </summary>
    /// <param name="hPeriph"> A pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <param name="hDevice"> A pointer to device object</param>
    /// <param name="address">The I/O space address of the card. </param>
    /// <param name="eventIRQ">The IRQ line to be used for interrupts. MMC devices respond to IRQ lines in the range two (2) to 11 or 15. </param>
    /// <param name="datasize">Length in bytes of data anticipated to be transferred from the ISA bus to the MMC device. Maximum is ISA_MAX_BURST.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphOpenISA(nint hPeriph, nint hDevice, ushort address, byte eventIRQ, uint datasize);

    /// <summary>
    /// This command configures the handle that was allocated by PMDPeriphAlloc
    /// for ISA or Parallel (PIO) port access.
    /// </summary>
    /// <param name="hPeriph"> A pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <param name="hDevice"> A pointer to device object</param>
    /// <param name="address">The address of the parallel port header on the device assigned by Windows device manager. </param>
    /// <param name="eventIRQ">The interrupt used by the parallel port</param>
    /// <param name="datasize">Length in bytes of data anticipated to be transferred to and from the MMC device. Maximum is PC_PIO_MAX_BURST.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphOpenPIO(nint hPeriph, nint hDevice, ushort address, byte eventIRQ, uint datasize);

    /// <summary>
    /// This command configures the handle that was allocated by PMDPeriphAlloc
    /// for PCI bus access. 
    /// </summary>
    /// <param name="hPeriph">A pointer to the peripheral structure provided by PMDPeriphAlloc. </param>
    /// <param name="boardnum">The number of the PCI board to open.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphOpenPCI(nint hPeriph, uint boardnum);

    /// <summary>
    /// This command configures the handle that was allocated by PMDPeriphAlloc
    /// that sets up the handle as a child to another parent handle. Use this command when using Multi-Drop RS485.
    /// </summary>
    /// <param name="hPeriph">A pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <param name="hPeriphParent">A Parent channel which is consists of COM port and human machine interface ports, and other resources which interface with the bus hardware.</param>
    /// <param name="address">The Multi-drop address assigned to this peripheral from the parent peripheral.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphOpenMultiDrop(nint hPeriph, nint hPeriphParent, uint address);

    /// <summary>
    /// The PMDPeriphReceiveEvent command receives event data be used with the PMDDeviceGetEvent function.
    /// </summary>
    /// <param name="hPeriph">Pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <param name="data">Location where the data received will be stored</param>
    /// <param name="pnReceived">Number of bytes actually received</param>
    /// <param name="nExpected">Number of bytes to receive</param>
    /// <param name="timeoutms">The timeout in milliseconds</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphReceiveEvent(nint hPeriph, [In, Out] nint data, ref uint pnReceived, uint nExpected, uint timeoutms);

    /// <summary>
    /// The PMDPeriphReceive command receives data from a peripheral.
    /// </summary>
    /// <param name="hPeriph">Pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <param name="data">Location where the data received will be stored</param>
    /// <param name="pnReceived">Number of bytes actually received</param>
    /// <param name="nExpected">Number of bytes to receive</param>
    /// <param name="timeoutms">The timeout in milliseconds</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphReceive(nint hPeriph, [In, Out] nint data, ref uint pnReceived, uint nExpected, uint timeoutms);

    /// <summary>
    /// The PMDPeriphSend command sends data to a peripheral.
    /// </summary>
    /// <param name="hPeriph">Pointer to the peripheral structure provided by PMDPeriphAlloc.</param>
    /// <param name="data">Location where the data being transmitted is stored.</param>
    /// <param name="nCount">Number of bytes to send.</param>
    /// <param name="timeoutms">The timeout in milliseconds.</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphSend(nint hPeriph, [In, Out] nint data, uint nCount, uint timeoutms);
    /// <summary>
    /// The PMDPeriphRead command is used with parallel, PCI and ISA peripherals to read from one
    /// of the peripheral's internal registers.
    /// </summary>
    /// <param name="hPeriph">Pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <param name="data">Where the data received is stored</param>
    /// <param name="offset">Address offset to read from in the peripheral</param>
    /// <param name="length">Number of bytes to be read</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphRead(nint hPeriph, [In, Out] nint data, uint offset, uint length);

    /// <summary>
    /// The PMDPeriphWrite command is used with a parallel, PCI or ISA port to write to one of the peripheral's internal registers.
    /// </summary>
    /// <param name="hPeriph">Pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <param name="data">Location where the data being transmitted is stored</param>
    /// <param name="offset">Address offset to write to in the peripheral</param>
    /// <param name="length">Amount of data to write in DWORD (4 bytes)</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphWrite(nint hPeriph, [In, Out] nint data, uint offset, uint length);

    /// <summary>
    /// The PMDPeriphClose command closes the peripheral device. All communication ports must be closed before exiting.
    /// </summary>
    /// <param name="hPeriph">Pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphClose(nint hPeriph);

    /// <summary>
    /// Flushes the buffer of a serial or CAN port.
    /// </summary>
    /// <param name="hPeriph">Pointer to the peripheral structure provided by PMDPeriphAlloc</param>
    /// <returns>
    /// A value of type PMDResult that indicates the success or failure of the function.
    /// </returns>
    [DllImport(Magellan.UMBIN_FILENAME)]
    public static extern uint PMDPeriphFlush(nint hPeriph);

    /// <summary>
    /// SetLastError lets Marshal.GetLastWin32Error report why loading failed. On failure the return
    /// is IntPtr.Zero, so check it before storing the handle. CharSet.Unicode binds to the
    /// wide-character entry point so that paths with non-ASCII characters are passed intact.
    /// </summary>
    [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern nint LoadLibrary(string lpFileName);

    /// <summary>
    /// Each successful LoadLibrary must be matched by one FreeLibrary, because the module stays
    /// mapped until its reference count reaches zero. A false return means the call failed, and the
    /// cause is available through GetLastWin32Error.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool FreeLibrary([In] nint hModule);

    /// <summary>
    /// Derived classes decide where trace output goes. The format and args follow string.Format
    /// rules, so braces in literal text must be doubled.
    /// </summary>
    protected abstract void TraceMsg(MagellanTraceMsgLevel magellanTraceMsgLevel, string format, params object[] args);

    /// <summary>
    /// Lets a derived class say whether verbose per-axis tracing is on, so callers can skip
    /// building expensive messages when it is off.
    /// </summary>
    protected abstract bool IsTraceLevelAxisVerbose();

    /// <summary>
    /// Each derived class supplies the device handle that this class uses.
    /// </summary>
    protected abstract MagellanDeviceHandle CoreDeviceHandle { get; }
    #endregion Methods
  }
}
