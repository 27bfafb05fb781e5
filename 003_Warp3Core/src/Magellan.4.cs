/*
 * Sends single motion-controller commands for one axis and reads back their results. Each method
 * takes LockObject and calls InitCmdTimer. It then runs one native PMD call, in most cases against
 * axisHandle.GetHandle(), and passes the status that call returns to SetPMDError before calling
 * ProcessCmdResult. Some calls also pass ProcessCmdResult a short format string and the command's
 * values. Because the whole sequence runs inside one lock, two threads using the same object
 * cannot interleave one command's timer start, native call and result handling with another's.
 * Getters return values through locals or ref parameters filled by the native call. Two methods
 * reissue their command once when IsLastCmdTimeoutErrorRetry(true) reports a timeout worth
 * retrying.
 */
using System;

using PMDStatus = System.UInt16;

namespace Warp3Core
{
    public abstract partial class Magellan
    {
        //*******************
        // Phase commands
        //*******************
        protected void SetPhasePrescale(PMDPhasePrescaleMode scale)
        {
            // The lock covers timer start, native call and result handling together, so another
            // thread on this object cannot slip a command between them; every method below uses
            // the same shape.
            lock (LockObject)
            {
                InitCmdTimer();
                // The enum is cast to its raw ushort code for the native call, and the status that
                // call returns goes straight to SetPMDError.
                SetPMDError(PMDSetPhasePrescale(axisHandle.GetHandle(), (ushort)scale));
                // "X" is paired with the one value that follows it; most calls here pass one
                // format character per value.
                ProcessCmdResult("X", scale);
            }
        }

        protected PMDPhasePrescaleMode GetPhasePrescale()
        {
            lock (LockObject)
            {
                // Starts at 0, so 0 is what comes back if the native call leaves it unwritten.
                ushort scale = 0;

                InitCmdTimer();
                SetPMDError(PMDGetPhasePrescale(axisHandle.GetHandle(), ref scale));

                ProcessCmdResult();
                // The raw code is cast back to the enum with no range check, so a code the enum
                // does not name is returned as an unnamed enum value rather than failing.
                return (PMDPhasePrescaleMode)scale;
            }
        }

        protected void SetPhaseCounts(ushort counts)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetPhaseCounts(axisHandle.GetHandle(), counts));
                ProcessCmdResult("d", counts);
            }
        }

        protected ushort GetPhaseCounts()
        {
            lock (LockObject)
            {
                ushort counts = 0;

                InitCmdTimer();
                SetPMDError(PMDGetPhaseCounts(axisHandle.GetHandle(), ref counts));

                // The value is returned only after ProcessCmdResult has run, so result handling
                // always finishes before the caller sees counts.
                ProcessCmdResult();
                return counts;
            }
        }

        protected void SetPhaseInitializeTime(ushort time)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetPhaseInitializeTime(axisHandle.GetHandle(), time));
                ProcessCmdResult("d", time);
            }
        }

        protected ushort GetPhaseInitializeTime()
        {
            lock (LockObject)
            {
                ushort time = 0;

                InitCmdTimer();
                SetPMDError(PMDGetPhaseInitializeTime(axisHandle.GetHandle(), ref time));

                ProcessCmdResult();
                return time;
            }
        }

        protected void SetPhaseOffset(ushort offset)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetPhaseOffset(axisHandle.GetHandle(), offset));
                // Unlike the other phase setters, no format or value is passed here, so result
                // handling receives nothing about the offset written.
                ProcessCmdResult();
            }
        }

        protected ushort GetPhaseOffset()
        {
            lock (LockObject)
            {
                ushort offset = 0;

                InitCmdTimer();
                SetPMDError(PMDGetPhaseOffset(axisHandle.GetHandle(), ref offset));

                ProcessCmdResult();
                return offset;
            }
        }

        protected void SetPhaseAngle(ushort angle)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetPhaseAngle(axisHandle.GetHandle(), angle));
                ProcessCmdResult("d", angle);
            }
        }

        protected ushort GetPhaseAngle()
        {
            lock (LockObject)
            {
                ushort angle = 0;

                InitCmdTimer();
                SetPMDError(PMDGetPhaseAngle(axisHandle.GetHandle(), ref angle));

                ProcessCmdResult();
                return angle;
            }
        }

        protected void SetPhaseCorrectionMode(ushort mode)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetPhaseCorrectionMode(axisHandle.GetHandle(), mode));
                // Same shape as the other setters, with the raw ushort mode sent as given.
                ProcessCmdResult("X", mode);
            }
        }

        protected ushort GetPhaseCorrectionMode()
        {
            lock (LockObject)
            {
                ushort mode = 0;

                InitCmdTimer();
                SetPMDError(PMDGetPhaseCorrectionMode(axisHandle.GetHandle(), ref mode));

                ProcessCmdResult();
                return mode;
            }
        }

        protected void InitializePhase()
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // First attempt; its status is recorded before the retry check reads the outcome
                // of the last command.
                SetPMDError(PMDInitializePhase(axisHandle.GetHandle()));

                // Retry starting of phase init if the amp is not running yet and we got a timeout
                if (IsLastCmdTimeoutErrorRetry(true))
                {
                    // The retry is issued at most once and without a second InitCmdTimer call, so
                    // it runs under the timer started before the first attempt. Its status
                    // replaces the first attempt's in SetPMDError.
                    SetPMDError(PMDInitializePhase(axisHandle.GetHandle()));
                }

                // Result handling runs once for the whole command, after the retry when one
                // happened.
                ProcessCmdResult();
            }
        }

        protected short GetPhaseCommand(ushort phase)
        {
            lock (LockObject)
            {
                // The command value is signed, unlike the unsigned phase settings above.
                short command = 0;

                InitCmdTimer();
                SetPMDError(PMDGetPhaseCommand(axisHandle.GetHandle(), phase, ref command));

                // The value paired with "d" here is the phase selector passed in, not the command
                // read back.
                ProcessCmdResult("d", phase);
                return command;
            }
        }

        //*******************
        // Buffer commands
        //*******************
        protected void SetBufferStart(ushort bufferID, uint address)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetBufferStart(axisHandle.GetHandle(), bufferID, address));
                // Two format characters match the two values, the buffer ID and the address.
                ProcessCmdResult("dx", bufferID, address);
            }
        }

        protected void GetBufferStart(ushort bufferID, ref uint address)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // address is handed by ref straight to the native call and is not reset first, so
                // if the call does not write it the caller's previous value stays.
                SetPMDError(PMDGetBufferStart(axisHandle.GetHandle(), bufferID, ref address));
                ProcessCmdResult("d", bufferID);
            }
        }

        protected void SetBufferLength(ushort bufferID, uint length)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetBufferLength(axisHandle.GetHandle(), bufferID, length));
                // Same pairing as SetBufferStart, with two format characters for buffer ID and
                // length.
                ProcessCmdResult("dd", bufferID, length);
            }
        }

        protected void GetBufferLength(ushort bufferID, ref uint length)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetBufferLength(axisHandle.GetHandle(), bufferID, ref length));
                ProcessCmdResult("d", bufferID);
            }
        }

        protected void WriteBuffer(ushort bufferID, int data)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The signed 32-bit data word is passed unchanged, together with the buffer ID, to
                // result handling.
                SetPMDError(PMDWriteBuffer(axisHandle.GetHandle(), bufferID, data));
                ProcessCmdResult("dx", bufferID, data);
            }
        }

        protected int ReadBuffer(ushort bufferID)
        {
            lock (LockObject)
            {
                int data = 0;

                InitCmdTimer();
                SetPMDError(PMDReadBuffer(axisHandle.GetHandle(), bufferID, ref data));

                // The value just read is passed along with the buffer ID, unlike most getters,
                // which pass only their inputs.
                ProcessCmdResult("dx", bufferID, data);
                return data;
            }
        }

        protected void SetBufferWriteIndex(ushort bufferID, uint index)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetBufferWriteIndex(axisHandle.GetHandle(), bufferID, index));
                // The buffer index commands pass an empty format string while still passing their
                // values.
                ProcessCmdResult("", bufferID, index);
            }
        }

        protected void GetBufferWriteIndex(ushort bufferID, ref uint index)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetBufferWriteIndex(axisHandle.GetHandle(), bufferID, ref index));
                ProcessCmdResult("", bufferID);
            }
        }

        protected void SetBufferReadIndex(ushort bufferID, uint index)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetBufferReadIndex(axisHandle.GetHandle(), bufferID, index));
                ProcessCmdResult("", bufferID, index);
            }
        }

        protected void GetBufferReadIndex(ushort bufferID, ref uint index)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetBufferReadIndex(axisHandle.GetHandle(), bufferID, ref index));
                ProcessCmdResult("", bufferID);
            }
        }

        //*******************
        // Trace commands
        //*******************
        protected void SetTraceMode(ushort mode)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetTraceMode(axisHandle.GetHandle(), mode));
                // The trace commands likewise pass an empty format string with their values.
                ProcessCmdResult("", mode);
            }
        }

        protected ushort GetTraceMode()
        {
            lock (LockObject)
            {
                ushort mode = 0;

                InitCmdTimer();
                SetPMDError(PMDGetTraceMode(axisHandle.GetHandle(), ref mode));

                ProcessCmdResult();
                return mode;
            }
        }

        protected void SetTracePeriod(ushort tracePeriod)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetTracePeriod(axisHandle.GetHandle(), tracePeriod));
                ProcessCmdResult("", tracePeriod);
            }
        }

        protected ushort GetTracePeriod()
        {
            lock (LockObject)
            {
                ushort tracePeriod = 0;

                InitCmdTimer();
                SetPMDError(PMDGetTracePeriod(axisHandle.GetHandle(), ref tracePeriod));

                ProcessCmdResult();
                return tracePeriod;
            }
        }

        protected void SetTraceVariable(ushort variableNumber, ushort traceAxis, ushort variable)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The ushort variable is cast to byte, so only its low 8 bits reach the
                // controller: 0x0123 is sent as 0x23. ProcessCmdResult still receives the full
                // ushort.
                SetPMDError(PMDSetTraceVariable(axisHandle.GetHandle(), variableNumber, traceAxis, (byte)variable));
                ProcessCmdResult("", variableNumber, traceAxis, variable);
            }
        }

        protected void GetTraceVariable(ushort variableNumber, ref ushort traceAxis, ref ushort variable)
        {
            lock (LockObject)
            {
                // The native call reports the variable as a byte, which is widened into the
                // caller's ushort after result handling.
                byte var = 0;

                InitCmdTimer();
                SetPMDError(PMDGetTraceVariable(axisHandle.GetHandle(), variableNumber, ref traceAxis, ref var));

                ProcessCmdResult("", variableNumber);
                variable = var;
            }
        }

        protected void SetTraceStart(short triggerAxis, short condition, short bit, short state)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // In the default unchecked context a negative triggerAxis wraps on the cast to
                // ushort, so -1 becomes 65535. condition, bit and state keep only their low 8
                // bits, so 300 becomes 44.
                SetPMDError(PMDSetTraceStart(axisHandle.GetHandle(), (ushort)triggerAxis, (byte)condition, (byte)bit, (byte)state));
                ProcessCmdResult("", triggerAxis, condition, bit, state);
            }
        }

        protected void GetTraceStart(ref ushort triggerAxis, ref ushort _condition, ref ushort _bit, ref ushort _state)
        {
            lock (LockObject)
            {
                byte bit = 0;
                byte state = 0;
                byte condition = 0;

                InitCmdTimer();
                // triggerAxis is filled directly through the caller's ref, while the three byte
                // fields go through locals and are widened afterwards.
                SetPMDError(PMDGetTraceStart(axisHandle.GetHandle(), ref triggerAxis, ref condition, ref bit, ref state));

                ProcessCmdResult();

                // The byte results are copied into the caller's ushort variables only after
                // ProcessCmdResult returns.
                _bit = bit;
                _state = state;
                _condition = condition;
            }
        }

        protected void SetTraceStop(short triggerAxis, short condition, short bit, short state)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The same narrowing casts as SetTraceStart apply to the stop trigger.
                SetPMDError(PMDSetTraceStop(axisHandle.GetHandle(), (ushort)triggerAxis, (byte)condition, (byte)bit, (byte)state));
                ProcessCmdResult("", triggerAxis, condition, bit, state);
            }
        }

        protected void GetTraceStop(ref ushort triggerAxis, ref ushort condition, ref ushort bit, ref ushort state)
        {
            lock (LockObject)
            {
                // All four outputs, including the axis, go through locals here, so none of the
                // caller's variables changes until after ProcessCmdResult.
                ushort axis = 0;
                byte bitt = 0;
                byte conditionn = 0;
                byte statee = 0;

                InitCmdTimer();
                SetPMDError(PMDGetTraceStop(axisHandle.GetHandle(), ref axis, ref conditionn, ref bitt, ref statee));

                ProcessCmdResult();

                triggerAxis = axis;
                condition = conditionn;
                bit = bitt;
                state = statee;
            }
        }

        protected ushort GetTraceStatus()
        {
            lock (LockObject)
            {
                ushort state = 0;

                InitCmdTimer();
                // The status word is read into a zeroed local, so 0 is returned if the native call
                // leaves it unwritten.
                SetPMDError(PMDGetTraceStatus(axisHandle.GetHandle(), ref state));

                ProcessCmdResult();
                return state;
            }
        }

        protected uint GetTraceCount()
        {
            lock (LockObject)
            {
                uint count = 0;

                InitCmdTimer();
                // The count is unsigned 32-bit and is returned after result handling.
                SetPMDError(PMDGetTraceCount(axisHandle.GetHandle(), ref count));

                ProcessCmdResult();
                return count;
            }
        }

        //*******************
        // I/O commands
        //*******************
        protected void WriteIO(ushort iAddress, ushort data)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDWriteIO(axisHandle.GetHandle(), iAddress, data));
                // Both the address and the data are passed to result handling with one format
                // character each.
                ProcessCmdResult("xx", iAddress, data);
            }
        }

        protected ushort ReadIO(ushort iAddress)
        {
            lock (LockObject)
            {
                ushort data = 0;

                InitCmdTimer();
                SetPMDError(PMDReadIO(axisHandle.GetHandle(), iAddress, ref data));

                // Only the address is passed with "x"; the value read is returned but not given to
                // result handling.
                ProcessCmdResult("x", iAddress);
                return data;
            }
        }

        protected ushort ReadAnalog(ushort portID)
        {
            lock (LockObject)
            {
                ushort data = 0;

                InitCmdTimer();
                // Same shape as ReadIO, with the port ID as the only value passed to result
                // handling.
                SetPMDError(PMDReadAnalog(axisHandle.GetHandle(), portID, ref data));

                ProcessCmdResult("x", portID);
                return data;
            }
        }

        //*******************
        // Miscellaneous commands
        //*******************
        protected void Reset()
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // Takes no parameters beyond the axis handle and follows the same timer, call and
                // result sequence.
                SetPMDError(PMDReset(axisHandle.GetHandle()));
                ProcessCmdResult();
            }
        }

        protected void NoOperation()
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDNoOperation(axisHandle.GetHandle()));
                ProcessCmdResult();
            }
        }

        protected void GetVersion(ref ushort family, ref ushort motorType, ref ushort numberAxes, ref ushort special_and_chip_count, ref ushort custom, ref ushort major, ref ushort minor)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // All seven outputs are filled by the native call through the caller's refs, and
                // none of them is zeroed first.
                SetPMDError(PMDGetVersion(axisHandle.GetHandle(), ref family, ref motorType, ref numberAxes, ref special_and_chip_count, ref custom, ref major, ref minor));
                ProcessCmdResult();
            }
        }

        protected uint GetVersion32()
        {
            lock (LockObject)
            {
                uint id = 0;

                InitCmdTimer();
                SetPMDError(PMDGetVersion32(axisHandle.GetHandle(), ref id));

                ProcessCmdResult();
                return id;
            }
        }

        protected void GetCMotionVersion(ref uint minorVer, ref uint majorVer)
        {
            lock (LockObject)
            {
                // Both outputs are zeroed before the call. The native call here takes no axis
                // handle, unlike every other command in this file.
                minorVer = majorVer = 0;
                InitCmdTimer();
                SetPMDError(PMDGetCMotionVersion(ref minorVer, ref majorVer));
                ProcessCmdResult();
            }
        }

        protected ushort GetInstructionError()
        {
            lock (LockObject)
            {
                ushort code = 0;

                InitCmdTimer();
                SetPMDError(PMDGetInstructionError(axisHandle.GetHandle(), ref code));

                ProcessCmdResult();
                return code;
            }
        }

        protected void SetSerialPortMode(PMDSerialBaud baud, PMDSerialParity parity, PMDSerialStopBits stopBits, short protocol, short multiDropID)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // Each enum and the two shorts are narrowed to byte for the native call, so any
                // value outside 0 to 255 loses its high bits.
                SetPMDError(PMDSetSerialPortMode(axisHandle.GetHandle(), (byte)baud, (byte)parity, (byte)stopBits, (byte)protocol, (byte)multiDropID));
                ProcessCmdResult();
            }
        }

        protected uint GetTime()
        {
            lock (LockObject)
            {
                uint time = 0;

                InitCmdTimer();
                // The time value is read into a zeroed local and returned after result handling.
                SetPMDError(PMDGetTime(axisHandle.GetHandle(), ref time));

                ProcessCmdResult();
                return time;
            }
        }

        protected uint GetChecksum()
        {
            lock (LockObject)
            {
                uint value = 0;

                InitCmdTimer();
                SetPMDError(PMDGetChecksum(axisHandle.GetHandle(), ref value));

                ProcessCmdResult();
                return value;
            }
        }

        protected void SetStepRange(ushort range)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The range value is passed to result handling under an empty format string.
                SetPMDError(PMDSetStepRange(axisHandle.GetHandle(), range));
                ProcessCmdResult("", range);
            }
        }

        protected ushort GetStepRange()
        {
            lock (LockObject)
            {
                ushort range = 0;

                InitCmdTimer();
                SetPMDError(PMDGetStepRange(axisHandle.GetHandle(), ref range));

                ProcessCmdResult();
                return range;
            }
        }

        private ushort GetDriveStatus()
        {
            lock (LockObject)
            {
                ushort status = 0;

                InitCmdTimer();
                SetPMDError(PMDGetDriveStatus(axisHandle.GetHandle(), ref status));

                // The status just read is passed with "x", so result handling sees the same value
                // the caller gets back.
                ProcessCmdResult("x", status);
                return status;
            }
        }

        protected void SetBreakpointUpdateMask(ushort breakpointID, ushort mask)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetBreakpointUpdateMask(axisHandle.GetHandle(), breakpointID, mask));
                // Both the breakpoint ID and the mask are passed with one format character each.
                ProcessCmdResult("xx", breakpointID, mask);
            }
        }

        protected ushort GetBreakpointUpdateMask(ushort breakpointID)
        {
            lock (LockObject)
            {
                ushort mask = 0;

                InitCmdTimer();
                SetPMDError(PMDGetBreakpointUpdateMask(axisHandle.GetHandle(), breakpointID, ref mask));

                // Only the breakpoint ID is passed; the mask read back is returned but not handed
                // to result handling.
                ProcessCmdResult("x", breakpointID);
                return mask;
            }
        }

        //*******************
        // Position loop control commands
        //*******************
        protected void SetPositionLoop(PMDPositionLoop parameter, int value)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The PMDPositionLoop enum is cast to its ushort code, which selects which loop
                // parameter the value sets.
                SetPMDError(PMDSetPositionLoop(axisHandle.GetHandle(), (ushort)parameter, value));
                ProcessCmdResult("", parameter, value);
            }
        }

        protected int GetPositionLoop(PMDPositionLoop parameter)
        {
            lock (LockObject)
            {
                int value = 0;

                InitCmdTimer();
                SetPMDError(PMDGetPositionLoop(axisHandle.GetHandle(), (ushort)parameter, ref value));
                // Retry the read if the amp is not running yet and we got a timeout
                if (IsLastCmdTimeoutErrorRetry(true))
                {
                    // This is the same single retry as in InitializePhase, with the same
                    // parameter. It writes into the same value variable, so the caller gets
                    // whatever the later attempt left there.
                    SetPMDError(PMDGetPositionLoop(axisHandle.GetHandle(), (ushort)parameter, ref value));
                }
                ProcessCmdResult("", parameter);
                return value;
            }
        }

        protected int GetPositionLoopValue(PMDPositionLoopValueNode parameter)
        {
            lock (LockObject)
            {
                int value = 0;

                InitCmdTimer();
                // Unlike GetPositionLoop, this read has no timeout retry.
                SetPMDError(PMDGetPositionLoopValue(axisHandle.GetHandle(), (ushort)parameter, ref value));

                ProcessCmdResult("", parameter);
                return value;
            }
        }

        public void SetOperatingMode(PMDOperatingModeMask mode)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // This setter is public, unlike the others here. The mask is sent as its raw
                // ushort code.
                SetPMDError(PMDSetOperatingMode(axisHandle.GetHandle(), (ushort)mode));
                ProcessCmdResult("x", mode);
            }
        }

        protected PMDOperatingModeMask GetOperatingMode()
        {
            lock (LockObject)
            {
                ushort mode = 0;

                InitCmdTimer();
                SetPMDError(PMDGetOperatingMode(axisHandle.GetHandle(), ref mode));

                // The mode just read is passed with "x" and then cast back to the mask type,
                // keeping any bits the enum does not name.
                ProcessCmdResult("x", mode);
                return (PMDOperatingModeMask)mode;
            }
        }
    }
}
