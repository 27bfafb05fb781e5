using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using MethodManager.Motion;

namespace Warp3Core
{
    public abstract partial class Magellan
    {
        /// <summary>
        /// Every wrapper in this class follows the same order: take LockObject, start the command
        /// timer, make one controller call, record its error, optionally retry once, then log. Keep
        /// that order when adding commands so the timer covers only the call it belongs to.
        /// </summary>
        protected ushort GetSettleWindow()
        {
            // Returns the value of the settle window.
            // A settle window value of zero means the settle window function is disabled.
            // Settle window units are encoder counts.
           
            lock (LockObject)
            {
                // Starts at zero because a ref argument must be definitely assigned before the
                // call. If the controller call fails without writing it, zero is what gets logged
                // and returned.
                ushort window = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The error is recorded before ProcessCmdResult runs, so the log line reports this
                // call's outcome.
                SetPMDError(PMDGetSettleWindow(axisHandle.GetHandle(), ref window));

                // A failed read still returns the value in window. Callers must check the recorded
                // error rather than treat zero as a disabled window.
                ProcessCmdResult("", window);
                return window;
            }
        }
        protected void SetTrackingWindow(ushort window)
        {
            // Loads the tracking error window. A tracking error window value of zero disables tracking. 
            // When the position error exceeds the tracking error window value, a software limit event is triggered. 
            // The tracking error window is specified in encoder counts.
            
            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The cast is a no-op because window is already a ushort.
                SetPMDError(PMDSetTrackingWindow(axisHandle.GetHandle(), (ushort)window));


                // Logged after SetPMDError so the logged argument and the recorded error belong to
                // the same call.
                ProcessCmdResult("d", window);
            }
        }
        protected ushort GetTrackingWindow()
        {
            //Returns the tracking error window. A tracking error window value of zero disables tracking. 
            // When the position error exceeds the tracking error window value, a software limit event is triggered. 
            // The tracking error window is specified in encoder counts.
           
            lock (LockObject)
            {
                // Zero-initialised for the ref call. On failure this zero is returned and is
                // indistinguishable from "tracking disabled".
                ushort window = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetTrackingWindow(axisHandle.GetHandle(), ref window));

                ProcessCmdResult("", window);
                return window;
            }
        }
        /// <summary>
        /// Only three modes are described as accepted, and any other value leaves the current mode
        /// in place. A rejected value can therefore leave the previous mode active without the
        /// caller noticing unless the recorded error is checked.
        /// </summary>
        protected void SetMotionCompleteMode(PMDMotionCompleteMode mode)
        {
            //If the motion completion mode is set to PMDMotCompVelZero, the command is completed 
            //when the velocity becomes zero (0). If the motion completion mode is set to PMDMotCompInPosition,
            //the move is considered complete when the settling time has expired and the axis is
            //within the settling window distance from the final position of the command.
            //If the motion completion mode is set to PMDMotCompProfileBased, then function waits
            //for the axis to complete profiling. The settle window does not matter in this case.
            //If the motion completion mode is set to neither PMDMotCompVelZero nor to PMDMotCompInPosition nor
            //to PMDMotCompProfileBased, the command is ignored. In this case the motion completion mode
            //remains unchanged. Axis resets configure the motion completion mode to PMDMotCompVelZero. 
            //The default logical motion completion is PMDMotCompVelZero.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The enum is narrowed to ushort for the controller call, so only its low 16 bits
                // reach the chip.
                SetPMDError(PMDSetMotionCompleteMode(axisHandle.GetHandle(), (ushort)mode));

                ProcessCmdResult("X", mode);
            }
        }
        protected PMDMotionCompleteMode GetMotionCompleteMode()
        {
            //Returns the current motion completion mode.
            //If the motion completion mode is PMDMotCompVelZero or PMDMotCompInPosition, the values returned by the function are 0 or 1 correspondingly. 
            //If the motion completion mode is PMDMotCompProfileBased, the value returned by the function is 2. 
            
            lock (LockObject)
            {
                // If the read fails, the zero left here casts to whatever PMDMotionCompleteMode
                // member has value 0.
                ushort mode = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetMotionCompleteMode(axisHandle.GetHandle(), ref mode));

                ProcessCmdResult("x", mode);

                // The raw ushort is cast without range checking, so an unexpected controller value
                // yields an enum value with no named member.
                return (PMDMotionCompleteMode)mode;
            }
        }
        protected void ClearPositionError()
        {
            //Clears the value of the position error. The motor is not affected by this function.
            //Use this function to set the initial condition of the position error to zero.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // This is one of the commands retried after a timeout. The retry is attempted at
                // most once.
                SetPMDError(PMDClearPositionError(axisHandle.GetHandle()));

                // The true argument and the return value are interpreted by
                // IsLastCmdTimeoutErrorRetry. A true result means the previous call timed out and
                // should be issued again.
                if (IsLastCmdTimeoutErrorRetry(true))//return true means we should retry PMDClearPositionError.
                {
                    // The second SetPMDError overwrites the first result, so ProcessCmdResult
                    // below sees only the retry's outcome.
                    SetPMDError(PMDClearPositionError(axisHandle.GetHandle()));
                }

                ProcessCmdResult("");
            }
        }
        public int GetPositionError()
        {
            // Returns the value of the position error. The position error is used to determine when to settle, 
            // decide stall conditions, decide if tracking error protection is required, or specify coordinated motion. 
            // The position error is specified in encoder counts.
          
            lock (LockObject)
            {
                // If both attempts fail, the 0 left here is returned. A real zero position error
                // looks the same, so check the recorded error.
                int posErr = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetPositionError(axisHandle.GetHandle(), ref posErr));

                // Re-reading is harmless here because the call only reads a register. A single
                // retry is done, never a loop.
                if (IsLastCmdTimeoutErrorRetry(true))//return true means we should retry PMDGetPositionError.
                {
                    // The same ref variable is reused, so a partial write from the timed-out
                    // attempt is replaced by the retry's value.
                    SetPMDError(PMDGetPositionError(axisHandle.GetHandle(), ref posErr));
                }  
                
                ProcessCmdResult("", posErr);

                return posErr;
            }
        }
        protected void SetSampleTime(uint time)
        {
            // Directly sets the sampling time, that is, the frequency at which the control loop equations are recalculated, without changing the filter coefficients. 
            // It also resets tachometer tuning. Minimum acceptable value is 200us. 
            // Sampling time is typically changed as part of filter design. 
            // The LoadFilter function directly loads filter coefficients and sampling time. 
            // The UnloadFilter function saves filter coefficients and sampling time to a file. 
            // Users should beware that changing sampling time after tuning results in incorrect control gains. Note: The axis must be disabled.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Per the description above, the axis must be disabled. This wrapper does not
                // check that and only records what the controller returns.
                SetPMDError(PMDSetSampleTime(axisHandle.GetHandle(), time));

                ProcessCmdResult("d", time);
            }
        }
        protected uint GetSampleTime()
        {
            // Returns the current servo sampling time in microseconds.
            
            lock (LockObject)
            {
                // Zero-initialised for the ref call. A failed read returns 0, which is below any
                // valid sample time, so it cannot be mistaken for a real setting.
                uint time = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetSampleTime(axisHandle.GetHandle(), ref time));

                ProcessCmdResult("", time);

                return time;
            }
        }
        protected void SetBreakpoint(PMDBreakpoint breakpointID, PMDAxisIndex sourceAxis, PMDBreakpointAction action, PMDBreakpointTrigger trigger)
        {
            // Sets a breakpoint. A breakpoint associates a triggering event with an action. 
            // The default state is PMDBreakpointActionNone and PMDBreakpointTriggerNone. 
            // All breakpoints that are in the default state (action=0 and trigger=0) are ignored when MoCoM_Update is called. 
            // Axis resets configure all breakpoints to the default state.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Each enum is narrowed to the width the controller call expects: byte for ID,
                // action and trigger, and ushort for the axis. Values above 255 in the byte-cast
                // enums would be truncated.
                SetPMDError(PMDSetBreakpoint(axisHandle.GetHandle(), (byte)breakpointID, (ushort)sourceAxis, (byte)action, (byte)trigger));

                // The four format letters line up with the four logged arguments in order: two
                // decimal, then two hex.
                ProcessCmdResult("ddXX", breakpointID, sourceAxis, action, trigger);
            }
        }
        protected void GetBreakpoint(PMDBreakpoint breakpointID, ref PMDAxisIndex sourceAxis, ref PMDBreakpointAction action, ref PMDBreakpointTrigger trigger)
        {
            // Gets the configuration of the selected breakpoint. 

            lock (LockObject)
            {
                // t and a hold the raw trigger and action bytes, and x holds the source axis. All
                // three are zeroed for the ref call.
                byte t, a;
                ushort x;

                t = a = 0;
                x = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The argument order is axis, action, trigger (x, a, t). This differs from the
                // order in which they are copied out below.
                SetPMDError(PMDGetBreakpoint(axisHandle.GetHandle(), (byte)breakpointID, ref x, ref a, ref t));

                // The outputs are always assigned, even when the call failed. In that case every
                // ref parameter becomes the enum value for 0.
                trigger = (PMDBreakpointTrigger)t;
                action = (PMDBreakpointAction)a;
                sourceAxis = (PMDAxisIndex)x;

                // Only the breakpoint ID is logged. The values read back are not included in the
                // log line.
                ProcessCmdResult("d", breakpointID);
            }
        }
        protected void SetBreakpointValue(PMDBreakpoint breakpointID, int value)
        {
            // Sets the position/velocity/limit value for breakpoints. 
            // Depending on whether the trigger condition is set to PMDBreakpointTriggerPositionTarget or PMDBreakpointTriggerVelocityZero or PMDBreakpointTriggerHome,
            // the value is determined as (TargetPosition == Value) or (Velocity == Value) or Axis is Homed respectively in MoCoM_Update. 
            // The default breakpoint position value is zero (0). Axis resets cause breakpoint values to revert to their default. 
            // Position and velocity values are specified in encoder counts.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The same int carries a position or a velocity, depending on the trigger already
                // configured for this breakpoint.
                SetPMDError(PMDSetBreakpointValue(axisHandle.GetHandle(), (byte)breakpointID, value));

                ProcessCmdResult("dX", breakpointID, value);
            }
        }
        protected void GetBreakpointValue(PMDBreakpoint breakpointID, ref int value)
        {
            // Returns the position value of the selected breakpoint. Position values are specified in encoder counts.
            // In Firmware 2.17, the sign of a breakpoint velocity will be preserved.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // value is passed straight through as the ref target. If the call fails, it keeps
                // whatever the caller supplied.
                SetPMDError(PMDGetBreakpointValue(axisHandle.GetHandle(), (byte)breakpointID, ref value));

                ProcessCmdResult("d", breakpointID);
            }
        }
        protected void Update()
        {
            // Allows PMD to detect if events occurred and take appropriate action. This function also updates the Activity Status register.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Update is retried after a timeout like the status reads. A second issue of this
                // command is therefore expected to be acceptable to the controller.
                SetPMDError(PMDUpdate(axisHandle.GetHandle()));

                if (IsLastCmdTimeoutErrorRetry(true))//return true means we should retry PMDUpdate  
                {
                    SetPMDError(PMDUpdate(axisHandle.GetHandle()));
                }  
                
                ProcessCmdResult("");
            }
        }
        protected void MultiUpdate(ushort mask)
        {
            // Updates multiple subordinate coordinated motion axes axes based on the supplied mask.
            // If a specified axis is not a subordinate motion axis, the function return value is PMDERR_ILLEGAL_AXIS.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Each bit of mask selects one axis. Per the description, naming an axis that is
                // not subordinate makes the call fail rather than skip that axis.
                SetPMDError(PMDMultiUpdate(axisHandle.GetHandle(), mask));

                ProcessCmdResult("X", mask);
            }
        }
        protected void SetInterruptMask(PMDEventMask mask)
        {
            // Sets the mask for the Interrupt Status register. Only those bits on in the Interrupt Status register
            // will trigger the PMD interrupt function (when PMDSetupInterrupt has been successfully called).
            // If MoPMD_SetupInterrupt is called before setting the Interrupt Mask, the interrupt is effectively disabled. 
            // Axis resets configure the interrupt mask to disable interrupts. 
            // The default interrupt mask configuration is PMDEventMaskNone (0).

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The flags enum is narrowed to the 16-bit register width.
                SetPMDError(PMDSetInterruptMask(axisHandle.GetHandle(), (ushort)mask));

                ProcessCmdResult("X", mask);
            }
        }
        protected PMDEventMask GetInterruptMask()
        {
            // Returns the Interrupt Mask.

            lock (LockObject)
            {
                // A failed read leaves 0, which casts to the empty flag set, the same as "no
                // interrupts enabled".
                ushort mask = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetInterruptMask(axisHandle.GetHandle(), ref mask));

                PMDEventMask maskFlags = (PMDEventMask)mask;

                // The flags are logged as their enum name list through ToString rather than as a
                // number. Values with no named bit appear numerically.
                ProcessCmdResult(" " + maskFlags);

                return maskFlags;
            }
        }
        protected void ClearInterrupt()
        {
            // Acknowledges the currently pending interrupt, if there is one.
            //
            // Required. Without clearing the interrupt, additional interrupts will not occur. 

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Not retried on timeout, unlike the status reads. A lost acknowledge shows up
                // only as a recorded error.
                SetPMDError(PMDClearInterrupt(axisHandle.GetHandle()));

                ProcessCmdResult("");
            }
        }
        protected ushort GetInterruptAxis()
        {
            //For a multi-axis controller returns the bitmask of axes with pending interrupts. For a single-axis controller returns the value zero.

            lock (LockObject)
            {
                // Zero is both the single-axis result and the value returned when the read fails.
                ushort ax = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetInterruptAxis(axisHandle.GetHandle(), ref ax));

                ProcessCmdResult("", ax);

                return ax;
            }
        }
        protected void ResetEventStatusMask(PMDResetEventMask status)
        {
            //Resets the event status register bits specified in the mask.
            
            lock (LockObject)
            {
                // This calls ResetEventStatus, which takes LockObject again. C# lock is re-entrant
                // on the same thread, so the nested lock does not deadlock.
                ResetEventStatus((ushort)status);
            }
        }
        protected void ResetEventStatus(ushort status)
        {
            // Resets the specified bits of the Event Status register. The input isa 16-bit mask where each bit corresponds to a specific bit of the bit of the Event Status register.
            //
            // Warning: Performing this operation with the channel flag bits loaded in the mask, will cause the new settings to be lost.
            // This command flips the bits that are high in the mask while keeping the low bits unflipped.
            // To avoid it use the function MoPMD_ResetEventStatusMask.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The mask is sent unchanged. Choose its bits carefully, given the warning above
                // about flag bits.
                SetPMDError(PMDResetEventStatus(axisHandle.GetHandle(), status));

                // A reset is retried once after a timeout. Clearing the same bits a second time
                // leaves them cleared.
                if (IsLastCmdTimeoutErrorRetry(true))//return true means we should retry PMDResetEventStatus 
                {
                    SetPMDError(PMDResetEventStatus(axisHandle.GetHandle(), status));
                }

                // Logged in hex so the individual reset bits can be read from the log.
                ProcessCmdResult("X", status);
            }
        }
        public PMDEventMask GetEventStatus()
        {
            // Reports the Event Status word that contains various trajectory event indicators like trapezoidal profile has
            // reached its constant velocity section, etc. Status can be checked based on bit patterns in PMDEventMask.
            
            lock (LockObject)
            {
                // If both attempts fail, the 0 left here casts to an empty PMDEventMask, so no
                // events appear set.
                ushort status = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetEventStatus(axisHandle.GetHandle(), ref status));

                if (IsLastCmdTimeoutErrorRetry(true))//return true means we should retry PMDGetEventStatus 
                {
                    SetPMDError(PMDGetEventStatus(axisHandle.GetHandle(), ref status));
                }  
                
                // The raw word is cast without filtering. Bits with no named member still appear
                // in the mask.
                PMDEventMask mask = (PMDEventMask)status;

                ProcessCmdResult(" " + mask.ToString());

                return mask;
            }
        }
        public PMDActivityMask GetActivityStatus()
        {
            //Reports the Activity Status word that indicates the state of the axis. Status can be checked based on bit patterns in PMDActivityMask.

            lock (LockObject)
            {
                // A failed read returns an empty PMDActivityMask, so no activity appears set.
                // Check the recorded error before acting on it.
                ushort status = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetActivityStatus(axisHandle.GetHandle(), ref status));

                if (IsLastCmdTimeoutErrorRetry(true))//return true means we should retry PMDGetActivityStatus
                {
                    SetPMDError(PMDGetActivityStatus(axisHandle.GetHandle(), ref status));
                }  
                
                PMDActivityMask mask = (PMDActivityMask)status;

                ProcessCmdResult(" " + mask);

                return mask;
            }
        }
        protected void SetSignalSense(ushort sense)
        {
            // Changes the sense (polarity) of external signals LimitForward, LimitReverse, Home and MotionError. 
            // The sense specifies the input condition that defines “asserting” the respective signal. 
            // In a negative sense, the corresponding signal is “asserted” when its input is low. 
            // In a positive sense, the signal is asserted when its input is high. 
            // A bit set to 1 means the corresponding signal is positive. The sense feature makes the firmware code independent of signal polarities. 
            // For example, suppose the hardware can only provide negative limits, but positive limits are required. 
            // By setting the limit sense bit the signal will be treated as though it was a positive limit signal. 
            // This function can also be used to disable a signal by setting its sense to be always cleared. Hardware signal polarity is typically negative. 
            // LimitForward, Home and LimitReverse can be disabled by clearing (0) their corresponding sense bits.
            // Since the firmware ignores their state. MotionError has no “disable” option. 
            // Axis resets configure all sense settings to assert on the high level. 
            // The value of the Signal Sense register can be read back with the PMDGetSignalSense function.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Each bit sets one signal's polarity, with 1 meaning positive. Clearing the limit
                // or home bits is described above as a way of disabling those signals.
                SetPMDError(PMDSetSignalSense(axisHandle.GetHandle(), sense));

                ProcessCmdResult("X", sense);
            }
        }
        protected ushort GetSignalSense()
        {
            // Returns the sense of the external signals LimitForward, LimitReverse, Home and MotionError. 
            // The sense specifies the input condition that defines “asserting” the respective signal as described in PMDSetSignalSense.
            
            lock (LockObject)
            {
                // Zero-initialised for the ref call. A failed read returns 0, which looks like all
                // signals negative or disabled.
                ushort sense = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetSignalSense(axisHandle.GetHandle(), ref sense));

                ProcessCmdResult("x", sense);
                return sense;
            }
        }
        public PMDSignalMask GetSignalStatus()
        {
            //Reports the signal status information. The function returns the current value of the Signal Status register.
            
            lock (LockObject)
            {
                ushort status = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // This is polled status, so it is retried once after a timeout like the other
                // status reads.
                SetPMDError(PMDGetSignalStatus(axisHandle.GetHandle(), ref status));

                if (IsLastCmdTimeoutErrorRetry(true))//return true means we should retry PMDGetSignalStatus. 
                {
                    SetPMDError(PMDGetSignalStatus(axisHandle.GetHandle(), ref status));
                }  
                
                // A failed read yields an empty PMDSignalMask, so no signals appear asserted.
                PMDSignalMask mask = (PMDSignalMask)status;

                ProcessCmdResult(" " + mask);

                return mask;
            }
        }
        protected void AdjustActualPosition(int position)
        {
            //Adjusts the current encoder position by subtracting a supplied value. Automatically, modifies the commanded position accordingly. 
            //This function can be used to normalize the encoder value within a revolution. This operation does not affect the motor profile. 
            //Positions are specified in encoder counts.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Not retried on timeout. Repeating a relative adjustment would subtract the value
                // twice. Example: 100 applied twice moves the origin by 200 counts.
                SetPMDError(PMDAdjustActualPosition(axisHandle.GetHandle(), position));

                ProcessCmdResult("d", position);
            }
        }
        protected void SetActualPosition(int position)
        {
            //Sets the current actual position. This value will be the instantaneous position indicated by the encoder. 
            //This function can redefine the origin or may be used in conjunction with sensor zeroing. This operation also automatically modifies the commanded position accordingly. 
            //Any value that is automatically subtracted from the actual position (in order to maintain a constant position error) is called covertly adjusted actual position. 
            //Positions are specified in encoder counts.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Retrying is acceptable here because setting an absolute position twice leaves
                // the same result.
                SetPMDError(PMDSetActualPosition(axisHandle.GetHandle(), position));

                if (IsLastCmdTimeoutErrorRetry(true))//return true means we should retry PMDSetActualPosition. 
                {
                    SetPMDError(PMDSetActualPosition(axisHandle.GetHandle(), position));
                }  
                
                ProcessCmdResult("d", position);
            }
        }
        protected int GetActualPosition()
        {
            //Returns the current actual position. This value will be the instantaneous position indicated by the actual position source which may be the dual encoder, parallel SSI, serial SSI or encoder and is determined by calls to LXMSetActualPositionSource. 
            //Any value that is automatically subtracted from the actual position (in order to maintain a constant position error) is called covertly adjusted actual position. 
            //Positions are specified in encoder counts.

            lock (LockObject)
            {
                // If both attempts fail, 0 is returned, which is also a legal position.
                int position = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetActualPosition(axisHandle.GetHandle(), ref position));

                if (IsLastCmdTimeoutErrorRetry(true))//return true means we should retry PMDGetActualPosition. 
                {
                    SetPMDError(PMDGetActualPosition(axisHandle.GetHandle(), ref position));
                }  
                
                ProcessCmdResult("", position);

                return position;
            }
        }
        /// <summary>
        /// Example for mode 2: with a DualEncoderModulus of 4, positions span 65,536 × 4 = 262,144
        /// counts.
        /// </summary>
        protected void SetActualPositionUnits(ushort mode)
        {
            //Specifies how the dual encoder measured position will be interpreted. 
            //PMDPositionUnitsEncoder (0) means that the position will be unsigned based on the capability of encoder counter modulo 65,536. 
            //PMDPositionUnitsSignedEncoder (1) means the value returned will be the signed value of the sine/cosine position, the value can range from –32,767 to 32,767. 
            //PMDPositionUnitsFullRange (2) means the value will be relative to the high resolution encoder range which will be 65,536 × DualEncoderModulus.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The cast is a no-op because mode is already a ushort.
                SetPMDError(PMDSetActualPositionUnits(axisHandle.GetHandle(), (ushort)mode));

                ProcessCmdResult("X", mode);
            }
        }
        protected ushort GetActualPositionUnits()
        {
            //This function is only available when the Magellan is configured to use the dual encoder. 
            //PMDPositionUnitsEncoder (0) means that the position will be unsigned based on the capability of encoder counter modulo 65,536. 
            //PMDPositionUnitsSignedEncoder (1) means the value returned will be the signed value of the sine/cosine position, the value can range from –32,767 to 32,767. 
            //PMDPositionUnitsFullRange (2) means the value will be relative to the high resolution encoder range which will be 65,536 × DualEncoderModulus.

            lock (LockObject)
            {
                ushort units = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetActualPositionUnits(axisHandle.GetHandle(), ref units));

                // The units read back are not included in the log line.
                ProcessCmdResult("");

                return units;
            }
        }
        protected void SetCaptureSource(PMDCaptureSource source)
        {
            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The enum is narrowed to the ushort the controller call takes.
                SetPMDError(PMDSetCaptureSource(axisHandle.GetHandle(), (ushort)source));

                ProcessCmdResult("X", source);
            }
        }
        protected PMDCaptureSource GetCaptureSource()
        {
            lock (LockObject)
            {
                ushort source = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetCaptureSource(axisHandle.GetHandle(), ref source));

                ProcessCmdResult("");

                // If the read fails, the zero left in source casts to the PMDCaptureSource member
                // with value 0.
                return (PMDCaptureSource)source;
            }
        }
        protected void SetEncoderSource(ushort source)
        {
            //Sets the source of theprimary encoder, this function is provided for PRO2 products only. The LXMPRO2 (prototype Z axis controller) 
            //has two encoder counters, the first is used for Z axis operations and the second is used for positioning the system relative to the optical pickup system. 
            //Switching the encoder source between the Z axis and the auxiliary encoder is accomplished by using the function MoPMD_SetEncoderSource. The encoder source is 0 for the motor encoder (Z axis) and nonzero for the auxiliary encoder. The default encoder source is the motor encoder (Z Axis). 
            //The encoder may not be changed if the axis is enabled. An attempt to change the encoder source while the axis is enabled will result in an error Illegal Command while axis is enabled. Once the source is changed all encoder operations will refer to the positioning system. This includes homing and reading the encoder register. 
            //The user should not expect continuity in the encoder positions as a result of this command, he or she will need to account for offsets. The source change will take effect immediately. 
            //There is no reliable way to determine which source is in use by interrogating the encoder, you must use another mechanism to determine which encoder is in use and account for the offset. 
            //Switching to an invalid encoder source is disallowed. N.B. This function is LXMPRO2 specific.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Per the description, this fails while the axis is enabled. Disable the axis
                // first, and expect a position discontinuity afterwards.
                SetPMDError(PMDSetEncoderSource(axisHandle.GetHandle(), source));

                ProcessCmdResult("X", source);
            }
        }
        protected ushort GetEncoderSource()
        {
            //Gets the source of the primary encoder, this function is translated into a command to obtain individual digital parameters. 
            //This function value by default maps to input digital parameter 0. 
            //This function is provided for PRO2 products only.

            lock (LockObject)
            {
                // If the read fails, this zero is returned and reads as the motor encoder.
                ushort source = 0;//zero will be returned if a PCC832 is used.

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetEncoderSource(axisHandle.GetHandle(), ref source));

                ProcessCmdResult("");
                return source;
            }
        }
        protected void SetEncoderModulus(ushort modulus)
        {
            //Sets the encoder modulus which specifies the point at which the encoder counter rolls over.
            //Care should be taken when any motion is underway as the underlying code may get confused by a modulus change in the middle of a PVT, PT or an ECAM cycle.
            //Using PMDSetEncoderModulus it is possible to make the encoder count between the specified values (zero to encoder modulus–1) resulting in major discontinuities in the position based control algorithms.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Example: a modulus of 4000 makes the counter run 0 to 3999 before rolling over.
                SetPMDError(PMDSetEncoderModulus(axisHandle.GetHandle(), modulus));

                ProcessCmdResult("X", modulus);
            }
        }
        protected ushort GetEncoderModulus()
        {
            // Returns the encoder modulus which specifies the point at which the encoder counter rolls over.

            lock (LockObject)
            {
                ushort modulus = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetEncoderModulus(axisHandle.GetHandle(), ref modulus));

                ProcessCmdResult("");

                return modulus;
            }
        }
        protected void SetEncoderToStepRatio(ushort counts, ushort steps)
        {
            //Sets the ratio of encoder counts to steps which does not need to refer to physical quantities. 
            //The actual interpretation of the numbers is arbitrary but there must be a precise integral relationship between the ratio counts and steps. 
            //If the numbers are in units of counts they may vary between 0 and encoder modulus.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // counts and steps are passed as separate integers, so the ratio is kept exact,
                // with no fraction computed here.
                SetPMDError(PMDSetEncoderToStepRatio(axisHandle.GetHandle(), counts, steps));

                ProcessCmdResult("dd", counts, steps);
            }
        }
        protected void GetEncoderToStepRatio(ref ushort counts, ref ushort steps)
        {
            //Gets the ratio of encoder counts to steps which does not need to refer to physical quantities.
            //The actual interpretation of the numbers is arbitrary but there must be a precise integral relationship between the ratio counts and steps.
            //If the numbers are in units of counts they may vary between 0 and encoder modulus.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The caller's variables are written directly. If the call fails, they may keep
                // their previous contents.
                SetPMDError(PMDGetEncoderToStepRatio(axisHandle.GetHandle(), ref counts, ref steps));

                ProcessCmdResult("");
            }
        }
        /// <summary>
        /// Example: 10 counts per sample at a 250 µs sample time is 40,000 counts per second. With
        /// a 4000 counts/rev encoder that is 10 rev/s.
        /// </summary>
        protected int GetActualVelocity()
        {
            //Returns the current velocity based on the actual position as measured by the encoder. 
            //Velocities are specified in encoder counts per sample time. 
            //To convert Actual Velocity to rev/sec, divide by encoder resolution (in counts/rev) and multiply by 1/ sample rate.

            lock (LockObject)
            {
                // Zero-initialised for the ref call. A failed read returns 0, which looks like
                // standstill.
                int velocity = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetActualVelocity(axisHandle.GetHandle(), ref velocity));

                ProcessCmdResult("d", velocity);

                return velocity;
            }
        }
        protected int GetCaptureValue()
        {
            lock (LockObject)
            {
                int captureValue = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Not retried on timeout. A failed read returns 0, which is also a possible
                // captured position.
                SetPMDError(PMDGetCaptureValue(axisHandle.GetHandle(), ref captureValue));

                ProcessCmdResult("");

                return captureValue;
            }
        }
        protected void SetAuxiliaryEncoderSource(byte mode, ushort auxillaryAxis)
        {
            //Sets the mode of the Second Axis Input. 
            //If mode 0, PMDAuxEncoderSrcLimit, the second axis input will be used for the forward and reverse hardware limit switches. 
            //This is the default mode at power-up. 
            //If mode 1, PMDAuxEncoderSrcAxis, the second axis input will be used as an auxiliary encoder source for the axis selected by the argument ‘auxiliaryAxis’, which must be between PMDAxis1 and PMDAxis4 inclusive. 
            //When in mode PMDAuxEncoderSrcAxis, the hardware limits will be disabled and no limit will be triggered.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // auxillaryAxis is used only in mode 1. Per the description, in that mode the
                // hardware limits stop triggering.
                SetPMDError(PMDSetAuxiliaryEncoderSource(axisHandle.GetHandle(), mode, auxillaryAxis));

                ProcessCmdResult("Xd", mode, auxillaryAxis);
            }
        }
        protected void GetAuxiliaryEncoderSource(ref byte mode, ref ushort auxillaryAxis)
        {
            //Provides information regarding the mode of the Second Axis Input. 
            //Parameter ‘mode’ can be set to zero, PMDAuxEncoderSrcLimit, which means the second axis input is being used for the forward and reverse hardware limit switches. 
            //As reported through pMode.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Both outputs go straight to the caller's variables without being reset first.
                SetPMDError(PMDGetAuxiliaryEncoderSource(axisHandle.GetHandle(), ref mode, ref auxillaryAxis));

                ProcessCmdResult("");
            }
        }
        protected void SetMotorType(PMDMotorType type)
        {
            //Sets the type of motor driven by this axis’ motor signal. Off (0) is the power-up default.
            //Using a different value will likely result in sever control problems.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Narrowed to a byte for the controller call. Enum values above 255 would be
                // truncated.
                SetPMDError(PMDSetMotorType(axisHandle.GetHandle(), (byte)type));

                ProcessCmdResult("d", type);
            }
        }
        public PMDMotorType GetMotorType()
        {
            // Returns the motor type (0=off, 1=PWM Sign Magnitude, 2=PWM Locked Antiphase, 4=PWM with Inhibit (CL37x only)) currently set for the axis in question. 
           
            lock (LockObject)
            {
                ushort type = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The register is read into a ushort and then cast back to the enum, so a failed
                // read yields the value-0 member, Off.
                SetPMDError(PMDGetMotorType(axisHandle.GetHandle(), ref type));

                ProcessCmdResult("");

                return (PMDMotorType)type;
            }
        }
        protected void SetMotorCommand(short motorCommand)
        {
            //Sets the value supplied to the Magellan Motor Outputs by the control loop if outputs are enabled.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The value is signed 16-bit, so the command range is -32,768 to 32,767.
                SetPMDError(PMDSetMotorCommand(axisHandle.GetHandle(), motorCommand));

                ProcessCmdResult("d", motorCommand);
            }
        }
        protected short GetMotorCommand()
        {
            //Returns the control output from the Magellan (to the motor or amplifier), which is usually but not always the control loop output of the last sample.

            lock (LockObject)
            {
                short command = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // A failed read returns 0, which also means no drive output.
                SetPMDError(PMDGetMotorCommand(axisHandle.GetHandle(), ref command));

                ProcessCmdResult("", command);

                return command;
            }
        }
        protected short GetActiveMotorCommand()
        {
            //Returns the value currently supplied to the Magellan Motor Outputs by the closed loop control system if outputs are enabled.
            
            lock (LockObject)
            {
                short command = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The active value and the last-sample value are read by separate calls and may
                // differ.
                SetPMDError(PMDGetActiveMotorCommand(axisHandle.GetHandle(), ref command));

                ProcessCmdResult("", command);

                return command;
            }
        }
        protected void SetOutputMode(ushort mode)
        {
            //Sets the conditions when the motor outputs are enabled, according to the bits of the mode parameter as defined in PMDOutputMode. 
            //If an enable signal is asserted as a member of the mask and the inhibit signal has been received, the output stage will be enabled. 
            //Sufficient events must occur to enable the output stage (see PMDOutputMode for more details; specifically the axis must be armed). 
            //If an enable signal is asserted as a member of the mask and the disable signal has been asserted, then the output stage will not be enabled. 
            //In Waveform Output Mode, when the Enable signal has been asserted as a member of the mask and the inhibit signal has been received, the command signals at the sine/cosine pair are asserted, 
            //but the status bit will not be asserted under the limitation mentioned for waveform output mode in the Status bits section below, until there is sufficient change between commands to permit this. 
            //In other modes, the command signals will be asserted as the mask permits. 
            //The required change will be clarified when motion is commanded by the waveform motion command functions MoCoM_SetWaveformMode etc. To disable the output stage use PMDLimitModeNone (0). 
            //Axis resets will disable the motor outputs, but sufficient events for the output to become enabled will be required after any reset. The default output mode is PMDLimitModeNone (0).

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // Retried once after a timeout. Setting the same mode twice leaves the outputs in
                // the same state.
                SetPMDError(PMDSetOutputMode(axisHandle.GetHandle(), mode));

                // The true argument and the return value are interpreted by
                // IsLastCmdTimeoutErrorRetry. A true result means the previous call timed out and
                // should be issued again.
                if (IsLastCmdTimeoutErrorRetry(true)) 
                {
                    SetPMDError(PMDSetOutputMode(axisHandle.GetHandle(), mode));
                }

                ProcessCmdResult("d", mode);
            }
        }
        protected ushort GetOutputMode()
        {
            //Returns the motor output mode.
            //The bits of the mode parameter as defined in PMDOutputMode. Look at MoCoM_SetOutputMode function for more information on this function.

            lock (LockObject)
            {
                ushort mode = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetOutputMode(axisHandle.GetHandle(), ref mode));

                // The mode read back is not included in the log line.
                ProcessCmdResult("");

                return mode;
            }
        }
        protected void SetPWMFrequency(ushort frequency)
        {
            //Sets the PWM carrier frequency in kilohertz.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The value is in kilohertz, so 20 means a 20 kHz carrier.
                SetPMDError(PMDSetPWMFrequency(axisHandle.GetHandle(), frequency));

                ProcessCmdResult("", frequency);
            }
        }
        protected ushort GetPWMFrequency()
        {
            //Returns the PWM carrier frequency in kilohertz.

            lock (LockObject)
            {
                ushort frequency = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                SetPMDError(PMDGetPWMFrequency(axisHandle.GetHandle(), ref frequency));

                ProcessCmdResult("");

                return frequency;
            }
        }
        /// <summary>
        /// Mode combines a base value with a multiple of 16 for the UVW divisor. Example: 16 + 1 =
        /// 17 selects standard commutation with a ×16 UVW loop, which at 250 µs gives 4 ms.
        /// </summary>
        protected void SetCommutationMode(ushort mode)
        {
            //Enables or disables the use of commutation (PWM 3-Phase or UVW Linear commutation and PWM 2-Phase commutation). 
            //Also used to set the sample time multiply factor for the UVW commutation algorithm. 
            //Commutation waits for an inhibit-reset condition before starting. 
            //Four values may be specified for mode: 0 (commutation off), 1 (commutation on, PMD standard commutation), 2 (UVW commutation for LXMR Rotary motors only), 
            //4 (UVW commutation for Linear) and ×16 (update rate divisor). 
            //Example: SetCommutationMode(PMDDevice dev, 16 + 1, PMDAxis1) turns PMD three-phase standard commutation on and specifies a (x16) commutation sample loop of 4ms (250µs×16) for the UVW algorithm.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The combined mode word is sent as given. Splitting it into base and divisor is
                // left to the controller.
                SetPMDError(PMDSetCommutationMode(axisHandle.GetHandle(), mode));

                ProcessCmdResult("X", mode);
            }
        }
        protected ushort GetCommutationMode()
        {
            //Returns the commutation mode. 
            //Owing to the extensible system architecture, the set of possible commutation modes otherwise includes PWM-locked anti-phase, PWM 2-phase/no commutation and stall phase initialize.

            lock (LockObject)
            {
                ushort mode = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The returned word may carry the divisor bits as well as the mode. Compare only
                // the relevant bits.
                SetPMDError(PMDGetCommutationMode(axisHandle.GetHandle(), ref mode));

                ProcessCmdResult("");

                return mode;
            }
        }
        protected void SetPhaseInitializeMode(ushort mode)
        {
            //Sets the parameters of the phase initialization routine.
            //Defaults: Gain is 256; divisor is 2048; initialization time is 2.5 seconds.

            lock (LockObject)
            {
                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // The single ushort packs the routine's gain, divisor and duration as the
                // controller defines them. It is not split or validated here.
                SetPMDError(PMDSetPhaseInitializeMode(axisHandle.GetHandle(), mode));

                ProcessCmdResult("X", mode);
            }
        }
        protected ushort GetPhaseInitializeMode()
        {
            //Returns the parameters of the phase initialization routine. The value may contain the gain, divisor and duration of the initialization procedure as defined in the MoCoM_SetPhaseInitializeMode function.

            lock (LockObject)
            {
                ushort mode = 0;

                // Set the global time to start counting and to enable MoCoM_WaitReply's timeout-extention feature. 
                InitCmdTimer();

                // A failed read returns 0, not the documented defaults.
                SetPMDError(PMDGetPhaseInitializeMode(axisHandle.GetHandle(), ref mode));

                ProcessCmdResult("");

                return mode;
            }
        }
    }
}
