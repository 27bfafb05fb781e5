/*
 * Declares the numeric codes the Magellan class uses as nested enums: command arguments,
 * status-register bit masks and bit indices, trace variable codes, and codes for resources,
 * actions and values. Most enums take a ushort base, so each of their values fits in 16 bits; the
 * rest default to int, except PMDMemoryType (uint) and the indexer bit masks (byte). Several enums
 * come in pairs where an index enum gives a bit position and a mask enum holds 1 << position, as
 * with PMDEventBitIndex and PMDEventMask. PMDResetEventMask holds the 16-bit complement of each
 * PMDEventMask bit. Enums without an access modifier are private to Magellan, and the connection
 * helper builds its I/O handles from PMDIndexerIO.
 */
using System;

namespace Warp3Core
{
    public abstract partial class Magellan
    {
        /// <summary>
        /// Native values of SetActualPositionUnits (StepsOrCounts is PMDPositionUnitsEncoder).
        /// </summary>
        public enum PMDActualPositionUnits : ushort
        {
            StepsOrCounts = 0
        }
        /// <summary>
        /// Values are not contiguous: 1 and 4 have no member, so casting a raw 1 or 4 gives an
        /// unnamed value whose ToString prints the number.
        /// </summary>
        public enum PMDEventAction : ushort
        {
            None = 0,
            AbruptStop = 2,
            SmoothStop = 3,
            DisablePositionLoop = 5,
            DisableCurrentLoop = 6,
            DisableMotorOutput = 7,
            AbruptStopWithPositionErrorClear = 8
        }
        public enum PMDEventActionEvent : ushort
        {
            Immediate = 0,
            PositiveLimit = 1,
            NegativeLimit = 2,
            MotionError = 3,
            CurrentFoldback = 4
        }
        /// <summary>
        /// Implicit values count up from 0, so CurrentFoldback is 12; Breakpoint2 is set to 14 so
        /// that 1 &lt;&lt; 14 equals its PMDEventMask value 16384, leaving index 13 unnamed.
        /// </summary>
        public enum PMDEventBitIndex
        {
            MotionComplete,
            WrapAround,
            Breakpoint1,
            CaptureReceived,
            MotionError,
            PositiveLimit,
            NegativeLimit,
            InstructionError,
            DriveDisabled,
            OvertemperatureFault,
            BusVoltageFault,
            CommutationError,
            CurrentFoldback,
            Breakpoint2 = 14
        }
        /// <summary>
        /// With [Flags], values combine with | and ToString lists the set names, e.g.
        /// MotionComplete | MotionError = 1 | 16 = 17 prints "MotionComplete, MotionError"; bit 13
        /// (8192) has no member, and a word with that bit set prints as a plain number.
        /// </summary>
        [Flags]
        public enum PMDEventMask : ushort
        {
            None = 0,
            MotionComplete = 1,
            WrapAround = 2,
            Breakpoint1 = 4,
            CaptureReceived = 8,
            MotionError = 16,
            InPositiveLimit = 32,
            InNegativeLimit = 64,
            InstructionError = 128,
            DriveDisabled = 256,
            OvertemperatureFault = 512,
            BusVoltageFault = 1024,
            CommutationError = 2048,
            CurrentFoldback = 4096,
            Breakpoint2 = 16384
        }
        public enum PMDFOC : ushort
        {
            PMDFOCDirect,
            PMDFOCQuadrature,
            PMDFOCBoth
        }
        public enum PMDFOCParameter : ushort
        {
            PMDFOCProportionalGain,
            PMDFOCIntegralGain,
            PMDFOCIntegralSumLimit
        }
        /// <summary>
        /// Values 4 and 9 have no member; after the explicit 6, FOCOutput and ActualCurrent
        /// continue as 7 and 8.
        /// </summary>
        public enum PMDFOCValueNode : ushort
        {
            PMDFOCValueNodeReference,
            PMDFOCValueNodeFeedback,
            PMDFOCValueNodeError,
            PMDFOCValueNodeIntegratorSum,
            PMDFOCValueNodeIntegralContribution = 5,
            PMDFOCValueNodeOutput = 6,
            PMDFOCValueNodeFOCOutput,
            PMDFOCValueNodeActualCurrent,
            PMDFOCValueNodeI2tEnergy = 10
        }
        /// <summary>
        /// Navigator and Pilot follow FirstGen as 2 and 3; 4, 6 and 8 have no member.
        /// </summary>
        public enum PMDFamily
        {
            PMDFamilyFirstGen = 1,
            PMDFamilyNavigator,
            PMDFamilyPilot,
            PMDFamilyMagellan = 5,
            PMDFamilyMotorControl = 7,
            PMDFamilyMagellanION = 9
        }
        public enum PMDFoldbackCurrent
        {
            PMDFoldbackContinuousCurrentLimit,
            PMDFoldbackI2tThreshold
        }
        public enum PMDGearMaster : ushort
        {
            Master = 0
        }
        /// <summary>
        /// TypeB is 0 and TypeA is 1, so declaration order is not numeric order.
        /// </summary>
        public enum PMDIONType
        {
            PMDIONTypeA = 1,
            PMDIONTypeB = 0,
            PMDIONTypeD = 2,
            PMDIONTypeCME = 3
        }
        /// <summary>
        /// The values are 64, 80 and 96; the connection helper passes _DI and _DO when it builds
        /// its input and output peripheral handles.
        /// </summary>
        public enum PMDIndexerIO
        {
            PMDIndexerIO_AI = 64,
            PMDIndexerIO_DI = 80,
            PMDIndexerIO_DO = 96
        }
        /// <summary>
        /// Each member is one bit of a byte, In0 = 1 &lt;&lt; 0 through In7 = 1 &lt;&lt; 7; without
        /// [Flags], a combined value prints as a number, not as a list of names.
        /// </summary>
        public enum PMDIndexerInputBitMask : byte
        {
            In0 = 1,
            In1 = 2,
            In2 = 4,
            In3 = 8,
            In4 = 16,
            In5 = 32,
            In6 = 64,
            In7 = 128
        }
        /// <summary>
        /// Bits 2 and 3 (values 4 and 8) have no member here.
        /// </summary>
        public enum PMDIndexerOutputBitMask : byte
        {
            Out0 = 1,
            Out1 = 2,
            Out4 = 16,
            Out5 = 32,
            Out6 = 64,
            Out7 = 128
        }
        public enum PMDMemoryType : uint
        {
            PMDMemoryType_DPRAM,
            PMDMemoryType_NVRAM
        }
        public enum PMDMotionCompleteMode
        {
            CommandedPosition,
            ActualPosition
        }
        public enum PMDMotorMode
        {
            PMDMotorOff,
            PMDMotorOn
        }
        public enum PMDMotorOutputMode
        {
            PMDMotorOutputBipolarDAC,
            PMDMotorOutputPWMSignMagnitude,
            PMDMotorOutputPWM5050Magnitude,
            PMDMotorOutputSPIDACOffsetBinary,
            PMDMotorOutputUnipolarDAC,
            PMDMotorOutputSPIDAC2sComplement
        }
        public enum PMDMotorType
        {
            BrushlessDC3Phase,
            BrushlessDC2Phase,
            Microstep3Phase,
            Microstep2Phase,
            Stepper,
            DCBrush = 7
        }
        /// <summary>
        /// Stepping follows MicroStepping as 5 and AnyMotor follows AllMotor as 9; 2, 6 and 7 have
        /// no member.
        /// </summary>
        public enum PMDMotorTypeVersion
        {
            PMDMotorTypeVersionBrushedServo = 1,
            PMDMotorTypeVersionBrushlessServo = 3,
            PMDMotorTypeVersionMicroStepping = 4,
            PMDMotorTypeVersionStepping,
            PMDMotorTypeVersionAllMotor = 8,
            PMDMotorTypeVersionAnyMotor
        }
        /// <summary>
        /// After AxisOff 0, AxisOn 1 and OutputEnabled 2, each value is a bit set that contains a
        /// smaller one: CurrentControlEnabled 7 = 1|2|4, PositionLoopWithNoOutput 21 = 1|4|16,
        /// PositionLoopEnabled 23 = 21|2, TrajectoryEnabled 55 = 23|32. OutputEnabled does not
        /// include the AxisOn bit.
        /// </summary>
        public enum PMDOperatingModeMask : ushort
        {
            AxisOff,
            AxisOn,
            OutputEnabled,
            CurrentControlEnabled = 7,
            PositionLoopWithNoOutput = 21,
            PositionLoopEnabled = 23,
            TrajectoryEnabled = 55
        }
        public enum PMDPhase
        {
            PMDPhaseA,
            PMDPhaseB,
            PMDPhaseC
        }
        public enum PMDPhaseCorrectionMode : ushort
        {
            PMDPhaseCorrectionModeDisabled,
            PMDPhaseCorrectionModeEnabled
        }
        public enum PMDPhaseInitializeMode : ushort
        {
            PMDPhaseInitializeModeAlgorithmic,
            PMDPhaseInitializeModeHallBased
        }
        public enum PMDPhasePrescaleMode
        {
            PMDPhasePrescaleOff,
            PMDPhasePrescale64,
            PMDPhasePrescale128,
            PMDPhasePrescale256
        }
        /// <summary>
        /// Implicit values run from 0 to 21; the biquad groups cover 8 to 14 and 15 to 21, so each
        /// Biquad2 member equals its Biquad1 counterpart plus 7.
        /// </summary>
        public enum PMDPositionLoop
        {
            PMDPL_Kp,
            PMDPL_Ki,
            PMDPL_ILim,
            PMDPL_Kd,
            PMDPL_DTime,
            PMDPL_Kout,
            PMDPL_Kvff,
            PMDPL_Kaff,
            PMDPL_Biquad1EnableFilter,
            PMDPL_Biquad1B0,
            PMDPL_Biquad1B1,
            PMDPL_Biquad1B2,
            PMDPL_Biquad1A1,
            PMDPL_Biquad1A2,
            PMDPL_Biquad1K,
            PMDPL_Biquad2EnableFilter,
            PMDPL_Biquad2B0,
            PMDPL_Biquad2B1,
            PMDPL_Biquad2B2,
            PMDPL_Biquad2A1,
            PMDPL_Biquad2A2,
            PMDPL_Biquad2K
        }
        public enum PMDPositionLoopValueNode
        {
            PMDPL_ValueNodeIntegratorSum,
            PMDPL_ValueNodeIntegralContribution,
            PMDPL_ValueNodeDerivative,
            PMDPL_ValueNodeBiquad1Input,
            PMDPL_ValueNodeBiquad2Input
        }
        public enum PMDProductType
        {
            PMDProductTypeUnknown,
            PMDProductTypeProdigy,
            PMDProductTypeProdigyCME,
            PMDProductTypeMagellan,
            PMDProductTypeION
        }
        public enum PMDProfileMode : ushort
        {
            Trapezoidal,
            VelocityContouring,
            SCurve,
            ElectronicGear
        }
        /// <summary>
        /// Each value is a single bit, 1 &lt;&lt; 10 (1024) through 1 &lt;&lt; 15 (32768); there is
        /// no [Flags] attribute, so a word holding several causes matches no single member.
        /// </summary>
        public enum PMDResetCause
        {
            PMDResetCauseException = 1024,
            PMDResetCauseSysWatchdog = 2048,
            PMDResetCauseHardReset = 4096,
            PMDResetCauseUnderVoltage = 8192,
            PMDResetCauseExternal = 16384,
            PMDResetCauseWatchdog = 32768
        }
        /// <summary>
        /// Each value is 0xFFFF with one PMDEventMask bit cleared, e.g. MotionCompleteBit 65534 =
        /// 65535 - 1 and Breakpoint2Bit 49151 = 65535 - 16384. ANDing one of these with a status
        /// word keeps every bit except that event's bit.
        /// </summary>
        public enum PMDResetEventMask : ushort
        {
            MotionCompleteBit = 65534,
            WrapAroundBit = 65533,
            Breakpoint1Bit = 65531,
            CaptureReceivedBit = 65527,
            MotionErrorBit = 65519,
            PositiveLimitBit = 65503,
            NegativeLimitBit = 65471,
            InstructionErrorBit = 65407,
            DriveDisabledBit = 65279,
            OvertemperatureFaultBit = 65023,
            BusVoltageFaultBit = 64511,
            CommutationErrorBit = 63487,
            CurrentFoldbackBit = 61439,
            Breakpoint2Bit = 49151,
            /// <summary>
            /// Zero clears every bit when ANDed, the opposite of the single-bit members above.
            /// </summary>
            PMDEventAll = 0
        }
        public enum PMDSSIFrequency
        {
            PMDSSIFreq1100000,
            PMDSSIFreq550000,
            PMDSSIFreq275000,
            PMDSSIFreq137500
        }
        public enum PMDSSIResolution
        {
            PMDSSIRes10,
            PMDSSIRes12,
            PMDSSIRes13,
            PMDSSIRes25
        }
        public enum PMDSerialBaud
        {
            PMDSerialBaud1200,
            PMDSerialBaud2400,
            PMDSerialBaud9600,
            PMDSerialBaud19200,
            PMDSerialBaud57600,
            PMDSerialBaud115200,
            PMDSerialBaud230400,
            PMDSerialBaud460800
        }
        public enum PMDSerialParity
        {
            PMDSerialParityNone,
            PMDSerialParityOdd,
            PMDSerialParityEven
        }
        /// <summary>
        /// Having no access modifier, this nested enum is private to Magellan, as are the other
        /// unmodified enums below.
        /// </summary>
        enum PMDSerialPortEnum
        {
            PMDSerialPort1,
            PMDSerialPort2
        }
        enum PMDSerialProtocol
        {
            PMDSerialProtocolPoint2Point,
            PMDSerialProtocolMultiDropUsingIdleLineDetection,
            PMDSerialProtocolMultiDropUsingAddressBit,
            PMDSerialProtocolMultiDropUsingIdleLineDetectionOld
        }
        public enum PMDSerialStopBits
        {
            PMDSerialStopBits1,
            PMDSerialStopBits2
        }
        /// <summary>
        /// Index n pairs with PMDSignalMask value 1 &lt;&lt; n, e.g. PMDSignalHallABit 7 with HallA
        /// 128; bit 15 (EmergencyStop) has no index member.
        /// </summary>
        public enum PMDSignalBitIndex
        {
            PMDSignalEncoderABit,
            PMDSignalEncoderBBit,
            PMDSignalEncoderIndexBit,
            PMDSignalEncoderHomeBit,
            PMDSignalPositiveLimitBit,
            PMDSignalNegativeLimitBit,
            PMDSignalAxisInBit,
            PMDSignalHallABit,
            PMDSignalHallBBit,
            PMDSignalHallCBit,
            PMDSignalAxisOutBit,
            PMDSignalStepOutputBit,
            PMDSignalMotorDirectionBit,
            PMDSignalEnableInBit,
            PMDSignalFaultOutBit
        }
        /// <summary>
        /// Every bit of the ushort has a member, so any nonzero status word prints under [Flags] as
        /// a list of names, with no leftover number.
        /// </summary>
        [Flags]
        public enum PMDSignalMask : ushort
        {
            None = 0,
            EncoderA = 1,
            EncoderB = 2,
            EncoderIndex = 4,
            CaptureInput = 8,
            PositiveLimit = 16,
            NegativeLimit = 32,
            AxisIn = 64,
            HallA = 128,
            HallB = 256,
            HallC = 512,
            AxisOut = 1024,
            StepOutputInvert = 2048,
            MotorDirection = 4096,
            EnableIn = 8192,
            FaultOut = 16384,
            EmergencyStop = 32768
        }
        /// <summary>
        /// NoStop 0, AbruptStop 1 and SmoothStop 2 differ from PMDEventAction's AbruptStop 2 and
        /// SmoothStop 3, so a cast between the two enums changes meaning.
        /// </summary>
        public enum PMDStopMode : ushort
        {
            NoStop,
            AbruptStop,
            SmoothStop
        }
        /// <summary>
        /// Numbering starts at 1, so 0 has no task state name.
        /// </summary>
        enum PMDTaskStateEnum
        {
            PMD_TaskState_NoCode = 1,
            PMD_TaskState_NotStarted,
            PMD_TaskState_Running,
            PMD_TaskState_Aborted
        }
        public enum PMDTraceCondition
        {
            PMDTraceConditionImmediate,
            PMDTraceConditionNextUpdate,
            PMDTraceConditionEventStatus,
            PMDTraceConditionActivityStatus,
            PMDTraceConditionSignalStatus,
            PMDTraceConditionDriveStatus
        }
        public enum PMDTraceMode
        {
            PMDTraceModeOneTime,
            PMDTraceModeRollingBuffer
        }
        public enum PMDTraceStatusMask
        {
            PMDTraceStatusMode = 1,
            PMDTraceStatusActivity = 2,
            PMDTraceStatusDataWrap = 4
        }
        public enum PMDTraceTriggerState
        {
            PMDTraceTriggerStateLow,
            PMDTraceTriggerStateHigh
        }
        /// <summary>
        /// Members are grouped by signal rather than sorted by value; the codes used are 0 to 27,
        /// 29 to 57 and 64 to 68, leaving 28 and 58 to 63 unnamed.
        /// </summary>
        public enum PMDTraceVariable
        {
            PMDTraceNone = 0,
            PMDTracePositionError = 1,
            PMDTraceCommandedPosition = 2,
            PMDTraceCommandedVelocity = 3,
            PMDTraceCommandedAcceleration = 4,
            PMDTraceActualPosition = 5,
            PMDTraceActualVelocity = 6,
            PMDTraceActiveMotorCommand = 7,
            PMDTraceMotionProcessorTime = 8,
            PMDTraceCaptureRegister = 9,
            PMDTracePositionLoopIntegralSum = 10,
            PMDTracePositionLoopIntegralContribution = 57,
            PMDTracePositionLoopDerivative = 11,
            PMDTracePIDOutput = 64,
            PMDTraceBiquad1Output = 65,
            PMDTraceEventStatusRegister = 12,
            PMDTraceActivityStatusRegister = 13,
            PMDTraceSignalStatusRegister = 14,
            PMDTracePhaseAngle = 15,
            PMDTracePhaseOffset = 16,
            PMDTracePhaseACommand = 17,
            PMDTracePhaseBCommand = 18,
            PMDTracePhaseCCommand = 19,
            PMDTraceAnalogInput0 = 20,
            PMDTraceAnalogInput1 = 21,
            PMDTraceAnalogInput2 = 22,
            PMDTraceAnalogInput3 = 23,
            PMDTraceAnalogInput4 = 24,
            PMDTraceAnalogInput5 = 25,
            PMDTraceAnalogInput6 = 26,
            PMDTraceAnalogInput7 = 27,
            PMDTracePhaseAngleScaled = 29,
            PMDTraceCurrentLoopAReference = 66,
            PMDTraceCurrentLoopAError = 30,
            PMDTraceCurrentLoopActualCurrentA = 31,
            PMDTraceCurrentLoopAIntegratorSum = 32,
            PMDTraceCurrentLoopAIntegralContribution = 33,
            PMDTraceCurrentLoopAOutput = 34,
            PMDTraceCurrentLoopBReference = 67,
            PMDTraceCurrentLoopBError = 35,
            PMDTraceCurrentLoopActualCurrentB = 36,
            PMDTraceCurrentLoopBIntegratorSum = 37,
            PMDTraceCurrentLoopBIntegralContribution = 38,
            PMDTraceCurrentLoopBOutput = 39,
            PMDTraceFOCDReference = 40,
            PMDTraceFOCDError = 41,
            PMDTraceFOCDFeedback = 42,
            PMDTraceFOCDIntegratorSum = 43,
            PMDTraceFOCDIntegralContribution = 44,
            PMDTraceFOCDOutput = 45,
            PMDTraceFOCQReference = 46,
            PMDTraceFOCQError = 47,
            PMDTraceFOCQFeedback = 48,
            PMDTraceFOCQIntegratorSum = 49,
            PMDTraceFOCQIntegralContribution = 50,
            PMDTraceFOCQOutput = 51,
            PMDTraceFOCAlphaOutput = 52,
            PMDTraceFOCBetaOutput = 53,
            /// <summary>
            /// These two reuse 31 and 36 from the current-loop actual-current members, so each of
            /// those codes has two names and Enum.ToString may return either.
            /// </summary>
            PMDTraceFOCActualCurrentA = 31,
            PMDTraceFOCActualCurrentB = 36,
            PMDTraceBusVoltage = 54,
            PMDTraceTemperature = 55,
            PMDTraceI2tEnergy = 68,
            PMDTraceDriveStatus = 56
        }
        public enum PMDTraceVariableNumber
        {
            PMDTraceVariableNumber1,
            PMDTraceVariableNumber2,
            PMDTraceVariableNumber3,
            PMDTraceVariableNumber4
        }
        /// <summary>
        /// The members use bits 0, 1 and 3, so 4 has no member; with no [Flags], a combination such
        /// as 1 | 2 = 3 is an unnamed value.
        /// </summary>
        public enum PMDUpdateMask : ushort
        {
            PMDUpdateTrajectoryMask = 1,
            PMDUpdatePositionLoopMask = 2,
            PMDUpdateCurrentLoopMask = 8
        }
        public enum PMDVoltageLimit : ushort
        {
            PMDOvervoltageLimit,
            PMDUndervoltageLimit
        }
        enum PMD_ActionCodesEnum
        {
            PMD_Action_NOP,
            PMD_Action_Reset,
            PMD_Action_Command,
            PMD_Action_Open,
            PMD_Action_Close,
            PMD_Action_Send,
            PMD_Action_Receive,
            PMD_Action_Write,
            PMD_Action_Read,
            PMD_Action_Set,
            PMD_Action_Get
        }
        enum PMD_CommandCodesEnum
        {
            PMD_Command_TaskControl = 1,
            PMD_Command_Flash
        }
        enum PMD_CommandFlashCodesEnum
        {
            PMD_Flash_Start = 1,
            PMD_Flash_Data,
            PMD_Flash_End,
            PMD_Flash_Erase
        }
        enum PMD_CommandTaskControlEnum
        {
            PMD_TaskControl_StartAll = 1,
            PMD_TaskControl_StopAll
        }
        /// <summary>
        /// Resource opens take 0 to 3 and peripheral opens start at 16; ISA through UDP follow PAR
        /// as 19 to 23, and 17 has no member.
        /// </summary>
        enum PMD_OpenCodesEnum
        {
            PMD_Open_Device,
            PMD_Open_CMotionEngine,
            PMD_Open_MotionProcessor,
            PMD_Open_Memory,
            PMD_Open_PeriphNone = 16,
            PMD_Open_PeriphPAR = 18,
            PMD_Open_PeriphISA,
            PMD_Open_PeriphCOM,
            PMD_Open_PeriphCAN,
            PMD_Open_PeriphTCP,
            PMD_Open_PeriphUDP
        }
        enum PMD_PRPStatusEnum
        {
            PMD_PRPStatus_OK,
            PMD_PRPStatus_Error,
            PMD_PRPStatus_Outgoing
        }
        /// <summary>
        /// Device through Memory hold the same values, 0 to 3, as the first four PMD_OpenCodesEnum
        /// members.
        /// </summary>
        enum PMD_ResourceEnum
        {
            PMD_Resource_Device,
            PMD_Resource_CMotionEngine,
            PMD_Resource_MotionProcessor,
            PMD_Resource_Memory,
            PMD_Resource_Peripheral
        }
        /// <summary>
        /// Codes run from 1 to 9, so 0 names no value.
        /// </summary>
        enum PMD_ValueCodesEnum
        {
            PMD_Value_Version = 1,
            PMD_Value_Default,
            PMD_Value_ResetCause,
            PMD_Value_Console,
            PMD_Value_TaskState,
            PMD_Value_FileName,
            PMD_Value_FileDate,
            PMD_Value_FileChecksum,
            PMD_Value_FileVersion
        }
    }
}
