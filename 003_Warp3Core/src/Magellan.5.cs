/*
 * Wraps native PMD calls for one Magellan axis and its core device, and defines the enumerations
 * and small struct those calls and their callers use. Each wrapper that reaches native code
 * follows one sequence under LockObject: InitCmdTimer, the native call through axisHandle,
 * CoreDeviceHandle or a peripheral handle passed in, SetPMDError on the returned code, then
 * ProcessCmdResult or UpdateCmdResult with the command's arguments. Most getters read into a local
 * that starts at zero and return it only after the result has been processed. The peripheral and
 * device-default methods also marshal data through an unmanaged buffer that is allocated, filled
 * or read, and freed around the native call.
 */
using System;
using System.Runtime.InteropServices;

namespace Warp3Core
{
    public abstract partial class Magellan
    {
        #region PMD Methods

        /// <summary>
        /// Only this command retries: when IsLastCmdTimeoutErrorRetry(true) returns true, the
        /// native call is issued once more. Its error code and uiMode replace those of the first
        /// attempt, so ProcessCmdResult sees only the second outcome.
        /// </summary>
        protected PMDOperatingModeMask GetActiveOperatingMode()
        {
            // Starts at zero, so 0 is returned if the native call does not write it.
            ushort uiMode = 0;

            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetActiveOperatingMode(axisHandle.GetHandle(), ref uiMode));
                if (IsLastCmdTimeoutErrorRetry(true))
                {
                    //BIC reset due to timeout, repeat command
                    SetPMDError(PMDGetActiveOperatingMode(axisHandle.GetHandle(), ref uiMode));
                }
                // In this file each non-empty format string has one character per argument that
                // follows it: "x" with one value, "dx" with two, "dxxx" with four.
                ProcessCmdResult("x", uiMode);
                return (PMDOperatingModeMask)uiMode;
            }
        }

		protected void RestoreOperatingMode()
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDRestoreOperatingMode(axisHandle.GetHandle()));
                ProcessCmdResult("");
            }
        }

		protected void SetCurrentFoldback(PMDFoldbackCurrent parameter, UInt16 value)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // value is already UInt16, so only the enum cast changes anything here.
                SetPMDError(PMDSetCurrentFoldback(axisHandle.GetHandle(), (ushort)parameter, (ushort)value));
                ProcessCmdResult("", parameter, value);
            }
        }

        protected UInt16 GetCurrentFoldback(PMDFoldbackCurrent parameter)
        {
            UInt16 value = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetCurrentFoldback(axisHandle.GetHandle(), (ushort)parameter, ref value));
                // Only the requested parameter goes to ProcessCmdResult, not the value read back;
                // GetCurrentControlMode passes its read value instead.
                ProcessCmdResult("", parameter);
                return value;
            }
        }

		protected void SetCurrentControlMode(UInt16 mode)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetCurrentControlMode(axisHandle.GetHandle(), mode));
                ProcessCmdResult("", mode);
            }
        }

		protected UInt16 GetCurrentControlMode()
        {
            ushort uiMode = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetCurrentControlMode(axisHandle.GetHandle(), ref uiMode));
                ProcessCmdResult("", uiMode);
                return uiMode;
            }
        }

		protected void SetAxisOutMask(UInt16 sourceAxis, PMDAxisOutRegister sourceRegister, UInt16 selectionMask, UInt16 senseMask)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // PMDAxisOutRegister is byte-backed, so the byte cast is lossless. sourceAxis is
                // passed as a raw number, not as a PMDAxisIndex.
                SetPMDError(PMDSetAxisOutMask(axisHandle.GetHandle(), sourceAxis, (byte)sourceRegister, selectionMask, senseMask));
                ProcessCmdResult("dxxx", sourceAxis, sourceRegister, selectionMask, senseMask);
            }
        }

		protected void GetAxisOutMask(ref UInt16 sourceAxis, ref Byte sourceRegister, ref UInt16 selectionMask, ref UInt16 senseMask)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The caller's variables go straight to the native call and are overwritten. Their
                // incoming values are not read by this wrapper. sourceRegister comes back as a
                // Byte, which can be cast to PMDAxisOutRegister.
                SetPMDError(PMDGetAxisOutMask(axisHandle.GetHandle(), ref sourceAxis, ref sourceRegister, ref selectionMask, ref senseMask));
                ProcessCmdResult("dxxx", sourceAxis, sourceRegister, selectionMask, senseMask);
            }
        }

        protected void SetEventAction(PMDEventActionEvent eventAction, PMDEventAction action)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetEventAction(axisHandle.GetHandle(), (ushort)eventAction, (ushort)action));
                ProcessCmdResult("dx", eventAction, action);
            }
        }

		protected PMDEventAction GetEventAction(PMDEventActionEvent eventAction)
        {
            ushort uiAction = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetEventAction(axisHandle.GetHandle(), (ushort)eventAction, ref uiAction));
                ProcessCmdResult("", eventAction);
                return (PMDEventAction)uiAction;
            }
        }

		protected void SetBusVoltageLimits(PMDVoltageLimit parameter, UInt16 value)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetBusVoltageLimits(axisHandle.GetHandle(), (ushort)parameter, value));
                ProcessCmdResult("", parameter, value);
            }
        }

        /// <summary>
        /// Takes a raw UInt16 where SetBusVoltageLimits takes PMDVoltageLimit, so callers cast the
        /// limit themselves. The (ushort) cast below has no effect.
        /// </summary>
        protected UInt16 GetBusVoltageLimits(UInt16 parameter)
        {
            UInt16 uiValue = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetBusVoltageLimits(axisHandle.GetHandle(), (ushort)parameter, ref uiValue));
                ProcessCmdResult("", parameter);
                return uiValue;
            }
        }

		protected UInt16 GetBusVoltage()
        {
            ushort uiVoltage = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetBusVoltage(axisHandle.GetHandle(), ref uiVoltage));
                ProcessCmdResult("", uiVoltage);
                return uiVoltage;
            }
        }

		protected void SetOverTemperatureLimit(UInt16 limit)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetOvertemperatureLimit(axisHandle.GetHandle(), limit));
                ProcessCmdResult("", limit);
            }
        }

		protected UInt16 GetOverTemperatureLimit()
        {
            ushort uiLimit = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetOvertemperatureLimit(axisHandle.GetHandle(), ref uiLimit));
                ProcessCmdResult("", uiLimit);
                return uiLimit;
            }
        }

        protected UInt16 GetTemperature()
        {
            ushort uiTemperature = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetTemperature(axisHandle.GetHandle(), ref uiTemperature));
                ProcessCmdResult("", uiTemperature);
                return uiTemperature;
            }
        }

		protected void ClearDriveFaultStatus()
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDClearDriveFaultStatus(axisHandle.GetHandle()));
                ProcessCmdResult("");
            }
        }

		/// <summary>
		/// The cast keeps every bit the drive reports, including 0x8, which PMDDriveFaultStatusMask
		/// does not name. Test bits with &amp; or HasFlag, not with equality.
		/// </summary>
		protected PMDDriveFaultStatusMask GetDriveFaultStatus()
        {
            ushort mask = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetDriveFaultStatus(axisHandle.GetHandle(), ref mask));
                ProcessCmdResult("x", mask);
                return (PMDDriveFaultStatusMask)mask;
            }
        }

		protected void SetUpdateMask(UInt16 mask)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetUpdateMask(axisHandle.GetHandle(), mask));
                ProcessCmdResult("x", mask);
            }
        }

		protected UInt16 GetUpdateMask()
        {
            ushort updateMask = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetUpdateMask(axisHandle.GetHandle(), ref updateMask));
                // No value is passed to ProcessCmdResult here, unlike SetUpdateMask, which passes
                // the mask.
                ProcessCmdResult("");
                return updateMask;
            }
        }

		protected void SetCurrentLoop(PMDCurrentLoop phase, PMDCurrentLoopParameter parameter, UInt16 value)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // PMDCurrentLoop and PMDCurrentLoopParameter are ushort-backed but go to native
                // code as bytes. Their defined values 0 to 2 fit, for example PMDCurrentLoopBoth =
                // 2 becomes (byte)2.
                SetPMDError(PMDSetCurrentLoop(axisHandle.GetHandle(), (byte)phase, (byte)parameter, value));
                ProcessCmdResult("", phase, parameter, value);
            }
        }

		protected UInt16 GetCurrentLoop(PMDCurrentLoop phase, PMDCurrentLoopParameter parameter)
        {
            UInt16 value = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetCurrentLoop(axisHandle.GetHandle(), (byte)phase, (byte)parameter, ref value));
                ProcessCmdResult("", phase, parameter);
                return value;
            }
        }

		/// <summary>
		/// PMDCurrentLoopValuePhase has no Both member, so values are read one phase at a time. The
		/// result is a signed 32-bit value, unlike the 16-bit loop parameters.
		/// </summary>
		protected Int32 GetCurrentLoopValue(PMDCurrentLoopValuePhase phase, PMDCurrentLoopValueNode node)
        {
            Int32 value = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetCurrentLoopValue(axisHandle.GetHandle(), (byte)phase, (byte)node, ref value));
                ProcessCmdResult("", phase, node);
                return value;
            }
        }

        /// <summary>
        /// Goes through the axis handle with a 16-bit variable code and a 32-bit value.
        /// DeviceSetDefault instead uses CoreDeviceHandle and a byte buffer.
        /// </summary>
        protected void SetDefault(UInt16 variable, UInt32 value)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetDefault(axisHandle.GetHandle(), variable, value));
                ProcessCmdResult("", variable, value);
            }
        }

        protected UInt32 GetDefault(UInt16 variable)
        {
            UInt32 value = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetDefault(axisHandle.GetHandle(), variable, ref value));
                ProcessCmdResult("", variable);
                return value;
            }
        }

		protected void SetFOC(PMDFOC loop, PMDFOCParameter parameter, UInt16 value)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetFOC(axisHandle.GetHandle(), (byte)loop, (byte)parameter, value));
                ProcessCmdResult("", loop, parameter, value);
            }
        }

		protected UInt16 GetFOC(PMDFOC loop, PMDFOCParameter parameter)
        {
            UInt16 value = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetFOC(axisHandle.GetHandle(), (byte)loop, (byte)parameter, ref value));
                ProcessCmdResult("", loop, parameter);
                return value;
            }
        }

		/// <summary>
		/// FOC values come back as signed 32-bit numbers, while the FOC parameters above are
		/// 16-bit.
		/// </summary>
		protected Int32 GetFOCValue(PMDFOC loop, PMDFOCValueNode node)
        {
            Int32 value = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetFOCValue(axisHandle.GetHandle(), (byte)loop, (byte)node, ref value));
                ProcessCmdResult("", loop, node);
                return value;
            }
        }

		protected void SetFaultOutMask(PMDEventMask mask)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetFaultOutMask(axisHandle.GetHandle(), (ushort)mask));
                ProcessCmdResult("x", mask);
            }
        }

		protected UInt16 GetFaultOutMask()
        {
            ushort mask = 0;
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDGetFaultOutMask(axisHandle.GetHandle(), ref mask));
                ProcessCmdResult("");
                return mask;
            }
        }

		/// <summary>
		/// The handle comes from the caller, not axisHandle. A null data throws at data.Length
		/// before anything is allocated.
		/// </summary>
		protected void PeriphWrite(IntPtr hOutputPeriph, Int16[] data, UInt32 offset = 0, UInt32 length = 1)
        {
            lock (LockObject)
            {
                // Two bytes per Int16 element, so a 3-element array allocates 6 bytes. The whole
                // array is copied, and offset and length are passed to native code unchanged
                // without any check against data.Length.
                IntPtr unmanagedPointer = Marshal.AllocHGlobal(data.Length * 2);
                Marshal.Copy(data, 0, unmanagedPointer, data.Length);

                InitCmdTimer();
                SetPMDError(PMDPeriphWrite(hOutputPeriph, unmanagedPointer, offset, length));
                // Freed right after the native call and before ProcessCmdResult.
                Marshal.FreeHGlobal(unmanagedPointer);
                ProcessCmdResult("");
            }
        }

        protected Int16[] PeriphRead(IntPtr hInputPeriph, UInt32 offset = 0, UInt32 length = 1)
        {
            // length counts 16-bit words: length 4 allocates 8 bytes and returns an Int16[4]. This
            // buffer and the array are created before the lock is taken.
            IntPtr unmanagedPointer = Marshal.AllocHGlobal((int)length * 2);
            Int16[] managedArray = new Int16[length];
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDPeriphRead(hInputPeriph, unmanagedPointer, offset, length));
                // Copied and freed before the result is checked, so a throwing ProcessCmdResult
                // cannot leak the unmanaged buffer.
                Marshal.Copy(unmanagedPointer, managedArray, 0, (int)length);
                Marshal.FreeHGlobal(unmanagedPointer);
                ProcessCmdResult("");
                return managedArray;
            }
        }

        /// <summary>
        /// Takes the same lock as the other commands, so it cannot interleave with them.
        /// </summary>
        protected void DeviceSetDefault(PMDDefaultsEnum defaultToRead, byte[] data, uint length, bool skipProcessCmd = false)
        {
            lock (LockObject)
            {
                //Setup parameters
                var unmanagedPointer = Marshal.AllocHGlobal(data.Length);
                // The buffer is sized from data.Length. The separate length argument is what the
                // native call receives as the size, and the two are not compared here.
                Marshal.Copy(data, 0, unmanagedPointer, data.Length);

                InitCmdTimer();
                // Device defaults go through CoreDeviceHandle rather than the axis handle. The
                // enum is widened to uint for the call.
                SetPMDError(PMDDeviceSetDefault(CoreDeviceHandle.GetHandle(), (uint)defaultToRead, unmanagedPointer, length));
                Marshal.FreeHGlobal(unmanagedPointer);

                // skipProcessCmd only selects UpdateCmdResult in place of ProcessCmdResult. The
                // native error has already been recorded by SetPMDError either way.
                if (skipProcessCmd)
                    UpdateCmdResult("");
                else
                    ProcessCmdResult("");
            }
        }

        protected void DeviceSetDefault(PMDDefaultsEnum defaultToRead, uint data, bool skipProcessCmd = false)
        {
            //Setup parameters
            byte[] data2 = BitConverter.GetBytes(data);

            // PMDDataSize_32Bit is 4, which matches the 4 bytes produced above.
            DeviceSetDefault(defaultToRead, data2, (uint)PMDDataSize.PMDDataSize_32Bit, skipProcessCmd);
        }

        protected byte[] DeviceGetDefault(PMDDefaultsEnum defaultToRead, PMDDataSize dataSize, bool skipProcessCmd=false)
        {
            // The enum value is the byte count. PMDDataSize_16Bit allocates 2 bytes, returns a
            // byte[2] and tells the native call 2.
            var unmanagedPointer = Marshal.AllocHGlobal((int)dataSize);
            var managedArray = new byte[(int)dataSize];

            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDDeviceGetDefault(CoreDeviceHandle.GetHandle(), (uint)defaultToRead, unmanagedPointer, (uint)dataSize));
                // Copied and freed before the result is checked, so a throwing ProcessCmdResult
                // cannot leak the buffer. When skipProcessCmd is true the bytes are returned even
                // after a failed command, so they may be whatever the native side left there.
                Marshal.Copy(unmanagedPointer, managedArray, 0, (int)dataSize);
                Marshal.FreeHGlobal(unmanagedPointer);

                if(skipProcessCmd)
                    UpdateCmdResult("");
                else
                    ProcessCmdResult("");

                return managedArray;
            }
        }

        protected UInt32 DeviceGetDefaultUInt32(PMDDefaultsEnum defaultToRead, bool skipProcessCmd=false)
        {
            byte[] data = DeviceGetDefault(defaultToRead, PMDDataSize.PMDDataSize_32Bit, skipProcessCmd);

            // Reads bytes 0 to 3 in machine byte order, which mirrors the GetBytes conversion in
            // the uint overload of DeviceSetDefault.
            UInt32 result = BitConverter.ToUInt32(data, 0);
            return result;
        }

        #endregion //PMD Methods

        #region PMD Enumerations

        /// <summary>
        /// Codes group by range: MP_ names below 0x20, unprefixed names from 0x1000 to 0x1214, RP_
        /// names from 0x2000, UC_ names from 0x2100, and 0xFFFE on its own. Some numbers in a range
        /// are not named, for example 0x6 and 0xA. Casting such a code gives an unnamed value that
        /// ToString prints as a number.
        /// </summary>
        public enum MagellanErrorCode : ushort
        {
            OK = 0X0,
            MP_Reset = 0X1,
            MP_InvalidInstruction = 0X2,
            MP_InvalidAxis = 0X3,
            MP_InvalidParameter = 0X4,
            MP_TraceRunning = 0X5,
            MP_BlockOutOfBounds = 0X7,
            MP_TraceBufferZero = 0X8,
            MP_BadSerialChecksum = 0X9,
            MP_InvalidNegativeValue = 0XB,
            MP_InvalidParameterChange = 0XC,
            MP_LimitEventPending = 0XD,
            MP_InvalidMoveIntoLimit = 0XE,
            MP_InvalidOperatingModeRestore = 0X10,
            MP_InvalidOperatingModeForCommand = 0X11,
            MP_BadState = 0X12,
            MP_HardFault = 0X13,
            MP_AtlasNotDetected = 0X14,
            MP_BadSPIChecksum = 0X15,
            MP_InvalidSPIprotocol = 0X16,
            MP_InvalidTorqueCommand = 0X18,
            MP_BadFlashChecksum = 0X19,
            MP_InvalidFlashModeCommand = 0X1A,
            MP_ReadOnly = 0X1B,
            MP_InitializationOnlyCommand = 0X1C,
            Version = 0X1002,
            WriteError = 0X1005,
            ReadError = 0X1006,
            Cancelled = 0X1007,
            CommunicationsError = 0X1008,
            InsufficientDataReceived = 0X100A,
            UnexpectedDataReceived = 0X100B,
            Memory = 0X100C,
            Checksum = 0X100E,
            CommandError = 0X100F,
            MutexTimeout = 0X1010,
            EventPollTimeout = 0X1011,
            XmitTimeout = 0X1012,
            RcvTimeout = 0X1013,
            CmdStatusTimeout = 0X1014,
            WaitReadyTimeout = 0X1015,
            SyncTimeout = 0X1016,
            NotSupported = 0X1101,
            InvalidOperation = 0X1102,
            InvalidInterface = 0X1103,
            InvalidPort = 0X1104,
            InvalidBaud = 0X1105,
            InvalidHandle = 0X1106,
            InvalidDataSize = 0X1107,
            InvalidParameter = 0X1108,
            InvalidAddress = 0X1109,
            ParameterOutOfRange = 0X110A,
            ParameterAlignment = 0X110B,
            NotConnected = 0X1201,
            NotResponding = 0X1202,
            PortRead = 0X1203,
            PortWrite = 0X1204,
            OpeningPort = 0X1205,
            ConfiguringPort = 0X1206,
            InterfaceNotInitialized = 0X1207,
            Driver = 0X1208,
            AddressInUse = 0X1209,
            IPRouting = 0X120A,
            OutOfResources = 0X120B,
            QueueFull = 0X120C,
            SerialOverrun = 0X1211,
            SerialBreak = 0X1212,
            SerialParity = 0X1213,
            SerialFrame = 0X1214,
            RP_RemoteErrorMask = 0X2000,
            RP_Reset = 0X2001,
            RP_InvalidVersion = 0X2002,
            RP_InvalidResource = 0X2003,
            RP_InvalidAddress = 0X2004,
            RP_InvalidAction = 0X2005,
            RP_InvalidSubAction = 0X2006,
            RP_InvalidCommand = 0X2007,
            RP_InvalidParameter = 0X2008,
            RP_InvalidPacket = 0X2009,
            RP_Checksum = 0X200E,
            UC_Signature = 0X2101,
            UC_Version = 0X2102,
            UC_FileSize = 0X2103,
            UC_Checksum = 0X2104,
            UC_WriteError = 0X2105,
            UC_NotProgrammed = 0X2106,
            UC_TaskNotCreated = 0X2107,
            UC_TaskAlreadyRunning = 0X2108,
            UC_TaskNotFound = 0X2109,
            UC_StartupCode = 0X210A,
            MagellanClassErr = 0XFFFE,
        }

        /// <summary>
        /// Each index is the shift for the matching PMDActivityMask bit: InMotion index 10 gives 1
        /// &lt;&lt; 10 = 0x400.
        /// </summary>
        public enum PMDActivityBitIndex
        {
            PMDActivityPhasingInitializedBit = 0,
            PMDActivityAtMaximumVelocityBit = 1,
            PMDActivityTrackingBit = 2,

            /// <summary>
            /// Indexes 3 to 6 are skipped. PMDActivityMask uses bits 3 to 5 for ProfileModeA to C,
            /// and bit 6 (0x40) appears in neither enum.
            /// </summary>
            PMDActivityAxisSettledBit = 7,
            /// <summary>
            /// Bit 8 is named MotorMode here but PositionLoopEnab (0x100) in PMDActivityMask.
            /// </summary>
            PMDActivityMotorModeBit = 8,
            PMDActivityPositionCaptureBit = 9,
            PMDActivityInMotionBit = 10,
            PMDActivityInPositiveLimitBit = 11,
            PMDActivityInNegitiveLimitBit = 12
        }

        /// <summary>
        /// A combined status prints as a list of names: 0x402 gives "AtMaximumVelocity, InMotion".
        /// Bits 13 to 15 are ProfileSegmentA to C, and 0x40 has no name.
        /// </summary>
        [Flags]
        public enum PMDActivityMask : ushort
        {
            None = 0x0,
            PhasingInitialized = 0x1,
            AtMaximumVelocity = 0x2,
            Tracking = 0x4,
            ProfileModeA = 0x8,
            ProfileModeB = 0x10,
            ProfileModeC = 0x20,
            AxisSettled = 0x80,
            PositionLoopEnab = 0x100,
            PositionCapture = 0x200,
            InMotion = 0x400,
            InPositiveLimit = 0x800,
            InNegativeLimit = 0x1000,
            ProfileSegmentA = 0x2000,
            ProfileSegmentB = 0x4000,
            ProfileSegmentC = 0x8000,
        }

        /// <summary>
        /// The zero-based index maps to PMDAxisMask by shifting: PMDAxis3 = 2 gives 1 &lt;&lt; 2 =
        /// Axis3 = 4.
        /// </summary>
        public enum PMDAxisIndex
        {
            PMDAxis1 = 0,
            PMDAxis2,
            PMDAxis3,
            PMDAxis4,
        }

        public enum PMDAxisMask
        {
            /// <summary>
            /// Values are single bits, so masks combine with |: Axis1 | Axis3 = 5. NoAxis is 0.
            /// </summary>
            NoAxis = 0,
            Axis1 = 1,
            Axis2 = 2,
            Axis3 = 4,
            Axis4 = 8,
        }

        public enum PMDAxisMode
        {
            PMDAxisOff,
            PMDAxisOn,
        }

        /// <summary>
        /// Byte-backed to match the byte that PMDSetAxisOutMask takes. The values run from 0 to 4.
        /// </summary>
        public enum PMDAxisOutRegister : byte
        {
            PMDAxisOutRegisterNone = 0,
            PMDAxisOutRegisterEventStatus,
            PMDAxisOutRegisterActivityStatus,
            PMDAxisOutRegisterSignalStatus,
            PMDAxisOutRegisterDriveStatus,
        }

        /// <summary>
        /// Used with &amp;: 0x1234 &amp; byteMask = 0x34, and 0x1234 &amp; nibbleMask = 0x4.
        /// </summary>
        public enum PMDBitMasks
        {
            nibbleMask = 0xF,
            byteMask = 0xFF,
        }

        public enum PMDBreakpoint : byte
        {
            Breakpoint1 = 0,
            Breakpoint2,
        }

        /// <summary>
        /// Values are implicit from 0, so AbruptStopWithPositionErrorClear is 8.
        /// </summary>
        public enum PMDBreakpointAction : ushort
        {
            None = 0,
            Update,
            AbruptStop,
            SmoothStop,
            MotorOff,
            DisablePositionLoopAndHigherModules,    // Position Loop, Profiler, Trajectory, Triggers, Capture, Commutation, CFB, Motor Output 
            DisableCurrentLoopAndHigherModules,     // Current Loop, Position Loop, Profiler, Trajectory, Triggers, Capture, Commutation, CFB, Motor Output 
            DisableMotorOutputAndHigherModules,     // Zeros Output, Current Loop, Position Loop, Profiler, Trajectory, Triggers, Capture, Commutation, CFB, Motor Output 
            AbruptStopWithPositionErrorClear,       // Multiple PMDBreakpoints are enabled (and therefore supports this action) and configured for different action,
                                                    // createing a transient position error upon falling edge transistion of the PMDBreakpoint signal.  This PMDBreakpoint
                                                    // indicates an abrupt stop should be executed and the position error cleared.
        }

        /// <summary>
        /// Implicit values run from 0 to 11: Time is 7 and DriveStatus is 11.
        /// </summary>
        public enum PMDBreakpointTrigger : ushort
        {
            None = 0,
            GreaterOrEqualCommandedPosition,
            LessOrEqualCommandedPosition,
            GreaterOrEqualActualPosition,
            LessOrEqualActualPosition,
            CommandedPositionCrossed,
            ActualPositionCrossed,
            Time,
            EventStatus,
            ActivityStatus,
            SignalStatus,
            DriveStatus,
        }

        public enum PMDCMESSIFormat
        {
            PMDCMESSIFormatBinary,
            PMDCMESSIFormatGray,
        }

        /// <summary>
        /// The stored numbers differ from the frequencies in the names (PMDCMESSIFreq4M is 9), so
        /// pass the member itself and do not derive a value from the name.
        /// </summary>
        public enum PMDCMESSIFrequency
        {
            PMDCMESSIFreq4M = 9,
            PMDCMESSIFreq2M = 19,
            PMDCMESSIFreq1M = 39,
            PMDCMESSIFreq500K = 79,
            PMDCMESSIFreq100K = 399,
            PMDCMESSIFreq78K = 511,
        }

        /// <summary>
        /// Each value equals the number in its name.
        /// </summary>
        public enum PMDCMESSIResolution
        {
            PMDCMESSIRes10 = 10,
            PMDCMESSIRes12 = 12,
            PMDCMESSIRes13 = 13,
            PMDCMESSIRes25 = 25,
            PMDCMESSIRes31 = 31,
        }

        public enum PMDCaptureSource
        {
            Index = 0,
            Home,
            HSI,
        }

        public enum PMDCommutationMode : ushort
        {
            PMDCommutationModeSinusoidal = 0,
            PMDCommutationModeHallBased,
        }

        public enum PMDCurrentControlMode
        {
            PMDCurrentControlModeCurrentLoop,
            PMDCurrentControlModeFOC,
        }

        /// <summary>
        /// Backed by ushort, but SetCurrentLoop and GetCurrentLoop send it to native code as a
        /// byte.
        /// </summary>
        public enum PMDCurrentLoop : ushort
        {
            PMDCurrentLoopPhaseA,
            PMDCurrentLoopPhaseB,
            PMDCurrentLoopBoth,
        }

        public enum PMDCurrentLoopParameter : ushort
        {
            PMDCurrentLoopProportionalGain,
            PMDCurrentLoopIntegralGain,
            PMDCurrentLoopIntegralSumLimit,
        }

        /// <summary>
        /// Explicit values leave gaps: 4 and 7 to 9 are not named, and Output follows
        /// IntegralContribution at 6.
        /// </summary>
        public enum PMDCurrentLoopValueNode : byte
        {
            PMDCurrentLoopValueNodeReference,
            PMDCurrentLoopValueNodeActualCurrent,
            PMDCurrentLoopValueNodeError,
            PMDCurrentLoopValueNodeIntegratorSum,
            PMDCurrentLoopValueNodeIntegralContribution = 5,
            PMDCurrentLoopValueNodeOutput,
            PMDCurrentLoopValueNodeI2tEnergy = 10,
        }

        public enum PMDCurrentLoopValuePhase : byte
        {
            PMDPhaseA = 0,
            PMDPhaseB,
        }

         /// <summary>
         /// Each value is a byte count, which DeviceGetDefault uses directly as its buffer size.
         /// </summary>
         public enum PMDDataSize : uint
        {
            PMDDataSize_8Bit = 1,
            PMDDataSize_16Bit = 2,
            PMDDataSize_32Bit = 4,
        };

        /// <summary>
        /// Single-bit flags with 0x8 unnamed. GetDriveFaultStatus returns the raw register through
        /// this type.
        /// </summary>
        [Flags]
        public enum PMDDriveFaultStatusMask : ushort
        {
            None = 0x0,
            ShortCircuit = 0x1,
            GroundFault = 0x2,
            ExternalLogicFault = 0x4,
            InternalLogicFault = 0x10,
            OvervoltageFault = 0x20,
            UndervoltageFault = 0x40,
        }

        /// <summary>
        /// Values are single bits, but the type lacks [Flags]. Combined values still test correctly
        /// with &amp;, but ToString prints them as a number.
        /// </summary>
        public enum PMDDriveStatusMask : ushort
        {
            PMDDriveStatusInFoldbackMask = 0x2,
            PMDDriveStatusOvertemperature = 0x4,
            PMDDriveStatusInHolding = 0x10,
            PMDDriveStatusOvervoltage = 0x20,
            PMDDriveStatusUndervoltage = 0x40
        }

        public enum PMDEncoderSource
        {
            /// <summary>
            /// Implicit values run from 0 to 4, so PulseAndDirection is 4.
            /// </summary>
            PMDEncoderSourceIncremental,
            PMDEncoderSourceParallel,
            PMDEncoderSourceNone,
            PMDEncoderSourceLoopback,
            PMDEncoderSourcePulseAndDirection,
        }

        /// <summary>
        /// Pairs a 16-bit axis number with a raw 16-bit event code. A C# struct defaults to
        /// sequential layout, so the fields keep this order in memory.
        /// </summary>
        public struct PMDEvent
        {
            public UInt16 axis;
            public UInt16 pmdEvent;
        }
        #endregion //PMD Enumerations
}
}
