/*
 * Declares three COM interfaces. IAxisCtrl is the main contract: a client uses it to set up a
 * serial connection and to read and write axis settings, registers, buffers, traces and
 * breakpoints. IErrorEvents is a callback that a client implements to receive error reports.
 * IErrorEventsConnect lets a client attach or detach such a callback. The Guid, DispId and
 * declaration order make up the binary contract that compiled COM clients bind to. Renumbering,
 * reordering or changing a signature therefore breaks existing callers.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using MethodManager;

/// <summary>
/// The Guid is the interface ID that COM and type libraries use to find this contract. With no
/// InterfaceType attribute, interop treats it as a dual interface. Vtable callers depend on the
/// declaration order, and late-bound callers depend on the DispIds, so both must stay stable.
/// </summary>
[Guid("ED6ADA16-0856-4F85-80D4-57039D1FF2EB")]
public interface IAxisCtrl
{
	/// <summary>
	/// DispIds run from 1 upward, following declaration order through the whole interface. A
	/// late-bound caller turns a member name into this number, so a new member needs a fresh number
	/// rather than a shift of existing ones. The Description strings are metadata only and play no
	/// part in binding.
	/// </summary>
	[Description("method SetupAxisInterface")]
	[DispId(1)]
	void SetupAxisInterface();

	[Description("method Reset")]
	[DispId(2)]
	bool Reset();

	[Description("method GetVersion")]
	[DispId(3)]
	string GetVersion();

	/// <summary>
	/// A property carries one DispId shared by its getter and setter. Through IDispatch, COM tells
	/// a read from a write by the invoke kind, not by a second number.
	/// </summary>
	[DispId(4)]
	short Address
	{
		[Description("property Address")]
		get;
		[Description("property Address")]
		set;
	}

	/// <summary>
	/// OpenPort takes the port as a 16-bit short and the baud as a 32-bit int. Baud is also an int
	/// in ConnectToAxis, while the Baud property uses the tagBaud type.
	/// </summary>
	[Description("method OpenPort")]
	[DispId(5)]
	bool OpenPort(short intPort, int lngBaud);

	[Description("method WriteIO")]
	[DispId(6)]
	void WriteIO(ushort Data);

	[Description("method ReadIO")]
	[DispId(7)]
	ushort ReadIO();

	[DispId(8)]
	[Description("method NoOperation")]
	void NoOperation();

	[Description("method ReadAnalog")]
	[DispId(9)]
	ushort ReadAnalog(ushort analogID);

	[DispId(10)]
	[Description("method GetHostIOError")]
	short GetHostIOError();

	/// <summary>
	/// PointToPoint, RaiseError, AutoConnect and Online are bool properties. For COM callers, bool
	/// on an interface marshals as VARIANT_BOOL by default.
	/// </summary>
	[DispId(11)]
	bool PointToPoint
	{
		[Description("property PointToPoint")]
		get;
		[Description("property PointToPoint")]
		set;
	}

	[DispId(12)]
	[Description("method ShowSetup")]
	bool ShowSetup();

	[DispId(13)]
	bool RaiseError
	{
		[Description("property RaiseError")]
		get;
		[Description("property RaiseError")]
		set;
	}

	[DispId(14)]
	short Port
	{
		[Description("property Port")]
		get;
		[Description("property Port")]
		set;
	}

	/// <summary>
	/// Baud, Parity, DataBits and StopBits are typed with the tag* types instead of plain integers.
	/// Clients therefore see them with whatever type those declarations give in the type library.
	/// </summary>
	[DispId(15)]
	tagBaud Baud
	{
		[Description("property Baud")]
		get;
		[Description("property Baud")]
		set;
	}

	[DispId(16)]
	short Protocol
	{
		[Description("property Protocol")]
		get;
		[Description("property Protocol")]
		set;
	}

	[Description("method ClosePort")]
	[DispId(17)]
	bool ClosePort();

	[DispId(18)]
	int Timeout
	{
		[Description("property Timeout")]
		get;
		[Description("property Timeout")]
		set;
	}

	/// <summary>
	/// PortOpen declares only a getter, so it is read-only through both the vtable and IDispatch.
	/// </summary>
	[DispId(19)]
	bool PortOpen
	{
		[Description("property PortOpen")]
		get;
	}

	[DispId(20)]
	bool AutoConnect
	{
		[Description("property AutoConnect")]
		get;
		[Description("property AutoConnect")]
		set;
	}

	[DispId(21)]
	tagParity Parity
	{
		[Description("property Parity")]
		get;
		[Description("property Parity")]
		set;
	}

	[DispId(22)]
	tagDataBits DataBits
	{
		[Description("property DataBits")]
		get;
		[Description("property DataBits")]
		set;
	}

	[DispId(23)]
	tagStopBits StopBits
	{
		[Description("property StopBits")]
		get;
		[Description("property StopBits")]
		set;
	}

	/// <summary>
	/// Settings is the only string property in IAxisCtrl. For COM interfaces, strings marshal as
	/// BSTR by default.
	/// </summary>
	[DispId(24)]
	string Settings
	{
		[Description("property Settings")]
		get;
		[Description("property Settings")]
		set;
	}

	[DispId(25)]
	bool Online
	{
		[Description("property Online")]
		get;
		[Description("property Online")]
		set;
	}

	/// <summary>
	/// SetSerialPortMode sets several serial values in one call. It reuses the tag* types of the
	/// Baud, Parity and StopBits properties, and passes protocol and multiDropID as 16-bit signed
	/// values.
	/// </summary>
	[DispId(26)]
	[Description("method SetSerialPortMode")]
	void SetSerialPortMode(tagBaud baud, tagParity parity, tagStopBits stopbits, short protocol, short multiDropID);

	/// <summary>
	/// lngBaud is passed by ref, so COM marshals it as an in/out pointer. The callee can write a
	/// value back into the caller's variable, and callers must pass a variable, not a constant.
	/// </summary>
	[DispId(27)]
	[Description("method ConnectToAxis")]
	bool ConnectToAxis(short intAddress, ref int lngBaud);

	[DispId(28)]
	[Description("method AdjustActualPosition")]
	void AdjustActualPosition(int Position);

	/// <summary>
	/// From here on, most settings are exposed as separate Get and Set methods with consecutive
	/// DispIds rather than as properties. A late-bound client calls them as methods, for example
	/// GetActualPosition() and SetActualPosition(x), not through property syntax.
	/// </summary>
	[DispId(29)]
	[Description("method ActualPosition")]
	int GetActualPosition();

	/// <summary>
	/// This setter's Description repeats the getter's text. Binding uses the distinct DispId 30, so
	/// the shared description does not matter to callers.
	/// </summary>
	[Description("method ActualPosition")]
	[DispId(30)]
	void SetActualPosition(int newVal);

	[Description("method ActualPositionUnits")]
	[DispId(31)]
	ushort GetActualPositionUnits();

	[Description("method ActualPositionUnits")]
	[DispId(32)]
	void SetActualPositionUnits(ushort newVal);

	[DispId(33)]
	[Description("method CaptureSource")]
	ushort GetCaptureSource();

	[Description("method CaptureSource")]
	[DispId(34)]
	void SetCaptureSource(ushort newVal);

	[DispId(35)]
	[Description("method EncoderSource")]
	ushort GetEncoderSource();

	[DispId(36)]
	[Description("method EncoderSource")]
	void SetEncoderSource(ushort newVal);

	[Description("method EncoderModulus")]
	[DispId(37)]
	ushort GetEncoderModulus();

	[DispId(38)]
	[Description("method EncoderModulus")]
	void SetEncoderModulus(ushort newVal);

	/// <summary>
	/// Some values have only a getter and no matching setter here: GetActualVelocity,
	/// GetCaptureValue, and later GetCurrentMotorCommand, the Commanded* methods, GetDerivative,
	/// GetIntegral and GetPositionError. Clients can read them but not write them through this
	/// interface.
	/// </summary>
	[Description("method ActualVelocity")]
	[DispId(39)]
	int GetActualVelocity();

	[DispId(40)]
	[Description("method CaptureValue")]
	int GetCaptureValue();

	[Description("method OutputMode")]
	[DispId(41)]
	ushort GetOutputMode();

	[Description("method OutputMode")]
	[DispId(42)]
	void SetOutputMode(ushort newVal);

	[DispId(43)]
	[Description("method MotorMode")]
	short GetMotorMode();

	[DispId(44)]
	[Description("method MotorMode")]
	void SetMotorMode(ushort newVal);

	[Description("method MotorCommand")]
	[DispId(45)]
	short GetMotorCommand();

	[Description("method MotorCommand")]
	[DispId(46)]
	void SetMotorCommand(short newVal);

	[DispId(47)]
	[Description("method CurrentMotorCommand")]
	short GetCurrentMotorCommand();

	[Description("method Position")]
	[DispId(48)]
	int GetPosition();

	[Description("method Position")]
	[DispId(49)]
	void SetPosition(int newVal);

	[DispId(50)]
	[Description("method ProfileMode")]
	ushort GetProfileMode();

	[DispId(51)]
	[Description("method ProfileMode")]
	void SetProfileMode(ushort newVal);

	[DispId(52)]
	[Description("method Velocity")]
	int GetVelocity();

	[DispId(53)]
	[Description("method Velocity")]
	void SetVelocity(int newVal);

	/// <summary>
	/// Acceleration, Deceleration, Jerk and later PositionErrorLimit use uint, a 32-bit unsigned
	/// type. That differs from the signed int used for Position and Velocity.
	/// </summary>
	[DispId(54)]
	[Description("method Acceleration")]
	uint GetAcceleration();

	[DispId(55)]
	[Description("method Acceleration")]
	void SetAcceleration(uint newVal);

	[DispId(56)]
	[Description("method Deceleration")]
	uint GetDeceleration();

	[DispId(57)]
	[Description("method Deceleration")]
	void SetDeceleration(uint newVal);

	[Description("method Jerk")]
	[DispId(58)]
	uint GetJerk();

	[Description("method Jerk")]
	[DispId(59)]
	void SetJerk(uint newVal);

	[Description("method StopMode")]
	[DispId(60)]
	ushort GetStopMode();

	[Description("method StopMode")]
	[DispId(61)]
	void SetStopMode(ushort newVal);

	[Description("method CommandedPosition")]
	[DispId(62)]
	int GetCommandedPosition();

	[Description("method CommandedVelocity")]
	[DispId(63)]
	int GetCommandedVelocity();

	[Description("method CommandedAcceleration")]
	[DispId(64)]
	int GetCommandedAcceleration();

	/// <summary>
	/// Every Get and Set pair from GetKp through SetKout uses short for both the return value and
	/// the argument.
	/// </summary>
	[DispId(65)]
	[Description("method Kp")]
	short GetKp();

	[DispId(66)]
	[Description("method Kp")]
	void SetKp(short newVal);

	[DispId(67)]
	[Description("method Kd")]
	short GetKd();

	[Description("method Kd")]
	[DispId(68)]
	void SetKd(short newVal);

	[Description("method Ki")]
	[DispId(69)]
	short GetKi();

	[Description("method Ki")]
	[DispId(70)]
	void SetKi(short newVal);

	[Description("method Kvff")]
	[DispId(71)]
	short GetKvff();

	[DispId(72)]
	[Description("method Kvff")]
	void SetKvff(short newVal);

	[Description("method Kaff")]
	[DispId(73)]
	short GetKaff();

	[DispId(74)]
	[Description("method Kaff")]
	void SetKaff(short newVal);

	[Description("method Kout")]
	[DispId(75)]
	short GetKout();

	[DispId(76)]
	[Description("method Kout")]
	void SetKout(short newVal);

	/// <summary>
	/// IntegrationLimit uses a 32-bit int, unlike the short values of the pairs just above it.
	/// </summary>
	[Description("method IntegrationLimit")]
	[DispId(77)]
	int GetIntegrationLimit();

	[Description("method IntegrationLimit")]
	[DispId(78)]
	void SetIntegrationLimit(int newVal);

	[Description("method LimitSwitchMode")]
	[DispId(79)]
	ushort GetLimitSwitchMode();

	[DispId(80)]
	[Description("method LimitSwitchMode")]
	void SetLimitSwitchMode(ushort newVal);

	[DispId(81)]
	[Description("method MotorLimit")]
	ushort GetMotorLimit();

	[DispId(82)]
	[Description("method MotorLimit")]
	void SetMotorLimit(ushort newVal);

	[Description("method MotorBias")]
	[DispId(83)]
	short GetMotorBias();

	[DispId(84)]
	[Description("method MotorBias")]
	void SetMotorBias(short newVal);

	[Description("method PositionErrorLimit")]
	[DispId(85)]
	uint GetPositionErrorLimit();

	[DispId(86)]
	[Description("method PositionErrorLimit")]
	void SetPositionErrorLimit(uint newVal);

	[Description("method AutoStopMode")]
	[DispId(87)]
	ushort GetAutoStopMode();

	[DispId(88)]
	[Description("method AutoStopMode")]
	void SetAutoStopMode(ushort newVal);

	[DispId(89)]
	[Description("method DerivativeTime")]
	short GetDerivativeTime();

	[Description("method DerivativeTime")]
	[DispId(90)]
	void SetDerivativeTime(short newVal);

	[DispId(91)]
	[Description("method SettleTime")]
	ushort GetSettleTime();

	[DispId(92)]
	[Description("method SettleTime")]
	void SetSettleTime(ushort newVal);

	[Description("method SettleWindow")]
	[DispId(93)]
	ushort GetSettleWindow();

	[Description("method SettleWindow")]
	[DispId(94)]
	void SetSettleWindow(ushort newVal);

	[Description("method TrackingWindow")]
	[DispId(95)]
	ushort GetTrackingWindow();

	[Description("method TrackingWindow")]
	[DispId(96)]
	void SetTrackingWindow(ushort newVal);

	[DispId(97)]
	[Description("method MotionCompleteMode")]
	ushort GetMotionCompleteMode();

	[DispId(98)]
	[Description("method MotionCompleteMode")]
	void SetMotionCompleteMode(ushort newVal);

	/// <summary>
	/// ClearPositionError takes no arguments and returns nothing. Any effect has to be seen through
	/// another read, such as GetPositionError.
	/// </summary>
	[DispId(99)]
	[Description("method ClearPositionError")]
	void ClearPositionError();

	[Description("method Derivative")]
	[DispId(100)]
	short GetDerivative();

	[DispId(101)]
	[Description("method Integral")]
	int GetIntegral();

	[DispId(102)]
	[Description("method PositionError")]
	int GetPositionError();

	[Description("method SampleTime")]
	[DispId(103)]
	ushort GetSampleTime();

	[DispId(104)]
	[Description("method SampleTime")]
	void SetSampleTime(ushort newVal);

	[DispId(105)]
	[Description("method AxisMode")]
	ushort GetAxisMode();

	[DispId(106)]
	[Description("method AxisMode")]
	void SetAxisMode(ushort newVal);

	/// <summary>
	/// GetTime returns a 32-bit unsigned value and has no setter.
	/// </summary>
	[Description("method GetTime")]
	[DispId(107)]
	uint GetTime();

	[Description("method ResetEventStatus")]
	[DispId(108)]
	void ResetEventStatus(ushort Status);

	[DispId(109)]
	[Description("method GetEventStatus")]
	ushort GetEventStatus();

	[DispId(110)]
	[Description("method GetActivityStatus")]
	ushort GetActivityStatus();

	[DispId(111)]
	[Description("method SignalSense")]
	ushort GetSignalSense();

	[Description("method SignalSense")]
	[DispId(112)]
	void SetSignalSense(ushort newVal);

	[DispId(113)]
	[Description("method GetSignalStatus")]
	ushort GetSignalStatus();

	/// <summary>
	/// SetAxisOutSource passes both values in. Its partner GetAxisOutSource takes no input and
	/// returns both values through ref parameters.
	/// </summary>
	[DispId(114)]
	[Description("method SetAxisOutSource")]
	void SetAxisOutSource(short bit, short sourceregister);

	/// <summary>
	/// Many Get methods from here down hand back results through ref parameters rather than a
	/// return value. Callers must supply variables, and the callee writes into them.
	/// </summary>
	[Description("method GetAxisOutSource")]
	[DispId(115)]
	void GetAxisOutSource(ref short bit, ref short sourceregister);

	[Description("method CommutationMode")]
	[DispId(116)]
	ushort GetCommutationMode();

	[DispId(117)]
	[Description("method CommutationMode")]
	void SetCommutationMode(ushort newVal);

	[Description("method NumberPhases")]
	[DispId(118)]
	ushort GetNumberPhases();

	[DispId(119)]
	[Description("method NumberPhases")]
	void SetNumberPhases(ushort newVal);

	[Description("method PhaseInitializeMode")]
	[DispId(120)]
	ushort GetPhaseInitializeMode();

	[Description("method PhaseInitializeMode")]
	[DispId(121)]
	void SetPhaseInitializeMode(ushort newVal);

	[DispId(122)]
	[Description("method PhasePrescale")]
	ushort GetPhasePrescale();

	[Description("method PhasePrescale")]
	[DispId(123)]
	void SetPhasePrescale(ushort newVal);

	[Description("method PhaseCounts")]
	[DispId(124)]
	ushort GetPhaseCounts();

	[DispId(125)]
	[Description("method PhaseCounts")]
	void SetPhaseCounts(ushort newVal);

	[Description("method PhaseInitializeTime")]
	[DispId(126)]
	ushort GetPhaseInitializeTime();

	[DispId(127)]
	[Description("method PhaseInitializeTime")]
	void SetPhaseInitializeTime(ushort newVal);

	[DispId(128)]
	[Description("method PhaseOffset")]
	ushort GetPhaseOffset();

	[DispId(129)]
	[Description("method PhaseOffset")]
	void SetPhaseOffset(ushort newVal);

	[DispId(130)]
	[Description("method PhaseAngle")]
	ushort GetPhaseAngle();

	[Description("method PhaseAngle")]
	[DispId(131)]
	void SetPhaseAngle(ushort newVal);

	[Description("method PhaseCorrectionMode")]
	[DispId(132)]
	ushort GetPhaseCorrectionMode();

	[DispId(133)]
	[Description("method PhaseCorrectionMode")]
	void SetPhaseCorrectionMode(ushort newVal);

	[Description("method InitializePhase")]
	[DispId(134)]
	void InitializePhase();

	/// <summary>
	/// GetPhaseCommand is keyed by a ushort Phase argument and returns its result directly, unlike
	/// the ref-style getters around it.
	/// </summary>
	[DispId(135)]
	[Description("method GetPhaseCommand")]
	short GetPhaseCommand(ushort Phase);

	/// <summary>
	/// Every buffer method takes a ushort buffer ID first to pick the buffer. The Set versions pass
	/// a uint in, and the Get versions, plus ReadBuffer, return a uint through ref.
	/// </summary>
	[DispId(136)]
	[Description("method SetBufferStart")]
	void SetBufferStart(ushort intBufferID, uint lngBufferStart);

	[DispId(137)]
	[Description("method GetBufferStart")]
	void GetBufferStart(ushort intBufferID, ref uint lngBufferStart);

	[Description("method SetBufferLength")]
	[DispId(138)]
	void SetBufferLength(ushort intBufferID, uint lngBufferLength);

	[Description("method GetBufferLength")]
	[DispId(139)]
	void GetBufferLength(ushort intBufferID, ref uint lngBufferLength);

	[Description("method WriteBuffer")]
	[DispId(140)]
	void WriteBuffer(ushort intBufferID, uint lngData);

	[Description("method ReadBuffer")]
	[DispId(141)]
	void ReadBuffer(ushort intBufferID, ref uint lngData);

	[Description("method SetBufferWriteIndex")]
	[DispId(142)]
	void SetBufferWriteIndex(ushort intBufferID, uint lngWriteIndex);

	[DispId(143)]
	[Description("method GetBufferWriteIndex")]
	void GetBufferWriteIndex(ushort intBufferID, ref uint lngWriteIndex);

	[Description("method SetBufferReadIndex")]
	[DispId(144)]
	void SetBufferReadIndex(ushort intBufferID, uint lngReadIndex);

	[DispId(145)]
	[Description("method GetBufferReadIndex")]
	void GetBufferReadIndex(ushort intBufferID, ref uint lngReadIndex);

	/// <summary>
	/// SetBufferFunction takes a short function and a short buffer ID. GetBufferFunction keeps
	/// intFunction by value as the lookup key and returns the buffer ID through ref.
	/// </summary>
	[Description("method SetBufferFunction")]
	[DispId(146)]
	void SetBufferFunction(short intFunction, short intBufferID);

	[DispId(147)]
	[Description("method GetBufferFunction")]
	void GetBufferFunction(short intFunction, ref short intBufferID);

	[DispId(148)]
	[Description("method TraceMode")]
	ushort GetTraceMode();

	[Description("method TraceMode")]
	[DispId(149)]
	void SetTraceMode(ushort newVal);

	[DispId(150)]
	[Description("method TracePeriod")]
	ushort GetTracePeriod();

	[Description("method TracePeriod")]
	[DispId(151)]
	void SetTracePeriod(ushort newVal);

	[DispId(152)]
	[Description("method TraceCount")]
	uint GetTraceCount();

	[Description("method TraceStatus")]
	[DispId(153)]
	ushort GetTraceStatus();

	/// <summary>
	/// SetTraceVariable passes all three values in. GetTraceVariable keeps only intTraceID as input
	/// and returns the axis and variable through ref.
	/// </summary>
	[DispId(154)]
	[Description("method SetTraceVariable")]
	void SetTraceVariable(ushort intTraceID, ushort intTraceAxis, ushort intVariable);

	[Description("method GetTraceVariable")]
	[DispId(155)]
	void GetTraceVariable(ushort intTraceID, ref ushort intTraceAxis, ref ushort intVariable);

	/// <summary>
	/// SetTraceStart and SetTraceStop take four short values. Their Get partners take no input and
	/// return all four through ref as ushort.
	/// </summary>
	[DispId(156)]
	[Description("method SetTraceStart")]
	void SetTraceStart(short intTraceAxis, short intCondition, short intBit, short intState);

	[Description("method GetTraceStart")]
	[DispId(157)]
	void GetTraceStart(ref ushort intTraceAxis, ref ushort intCondition, ref ushort intBit, ref ushort intState);

	[DispId(158)]
	[Description("method SetTraceStop")]
	void SetTraceStop(short intTraceAxis, short intCondition, short intBit, short intState);

	[DispId(159)]
	[Description("method GetTraceStop")]
	void GetTraceStop(ref ushort intTraceAxis, ref ushort intCondition, ref ushort intBit, ref ushort intState);

	/// <summary>
	/// GetBreakpoint keeps intBreakPointID by value as the key and returns the other three values
	/// through ref. The BreakpointValue pair instead keys on a ushort ID and carries a signed
	/// 32-bit value.
	/// </summary>
	[DispId(160)]
	[Description("method SetBreakpoint")]
	void SetBreakpoint(short intBreakPointID, short intBreakAxis, short intAction, short intTrigger);

	[Description("method GetBreakpoint")]
	[DispId(161)]
	void GetBreakpoint(short intBreakPointID, ref short intBreakAxis, ref short intAction, ref short intTrigger);

	[DispId(162)]
	[Description("method SetBreakpointValue")]
	void SetBreakpointValue(ushort intBreakPointID, int lngBreakpointValue);

	[Description("method GetBreakpointValue")]
	[DispId(163)]
	void GetBreakpointValue(ushort intBreakPointID, ref int lngBreakpointValue);

	/// <summary>
	/// The ushort Address parameter of Write and Read is separate from the short Address property
	/// at DispId 4. The names match, but the types and roles differ.
	/// </summary>
	[DispId(164)]
	[Description("method Write")]
	void Write(ushort Address, ushort Data);

	[DispId(165)]
	[Description("method Read")]
	ushort Read(ushort Address);

	/// <summary>
	/// GetParametersLoaded, SetCurrentLimit and SetRunningCurrentLimit take an int Address, not the
	/// ushort address used by Write and Read.
	/// </summary>
	[DispId(166)]
	[Description("method GetParametersLoaded")]
	bool GetParametersLoaded(int Address);

	[Description("method Update")]
	[DispId(167)]
	void Update();

	/// <summary>
	/// SetCurrentLimit takes a double, which COM carries as an 8-byte float, and a bool flag,
	/// marshalled as VARIANT_BOOL. GetCurrentLimit takes no address and returns a double.
	/// </summary>
	[DispId(168)]
	[Description("method SetCurrentLimit")]
	void SetCurrentLimit(int Address, double dblCurrentLimit, bool bWriteToMemory);

	[DispId(169)]
	[Description("method SetRunningCurrentLimit")]
	void SetRunningCurrentLimit(int Address);

	[Description("method GetCurrentLimit")]
	[DispId(170)]
	double GetCurrentLimit();

	[Description("method StoreCurrentLimit")]
	[DispId(171)]
	void StoreCurrentLimit();

	[Description("method IncrementCurrentLimit")]
	[DispId(172)]
	void IncrementCurrentLimit();

	[DispId(173)]
	[Description("method DecrementCurrentLimit")]
	void DecrementCurrentLimit();

	/// <summary>
	/// EnableDrive holds DispId 174, the highest number used in IAxisCtrl. A new member should take
	/// 175 or higher so it does not collide with an existing DispId.
	/// </summary>
	[DispId(174)]
	[Description("method EnableDrive")]
	bool EnableDrive(bool bEnable);
}

/// <summary>
/// IErrorEvents derives only from IUnknown, so COM callers bind to it through its vtable, not by
/// name. The DispId on OnError has no effect for them, and the member's position fixes its slot. A
/// client supplies an object implementing it through IErrorEventsConnect.Advise.
/// </summary>
[Guid("2D5D24CE-F5AB-45C4-B22E-794D33EEEFEE")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IErrorEvents
{
	/// <summary>
	/// OnError delivers two 32-bit ints and three strings, and the strings marshal as BSTR by
	/// default. Because the interface is IUnknown-only, changing the parameter list or order
	/// changes the vtable signature that existing sinks were built against.
	/// </summary>
	[Description("method OnError")]
	[DispId(1)]
	void OnError(int lngReturnValue, int lngErrorCode, string strSource, string strFunction, string strDescription);
}

/// <summary>
/// IErrorEventsConnect is also IUnknown-only. Advise and Unadvise occupy vtable slots in
/// declaration order, so swapping them would break compiled clients.
/// </summary>
[Guid("FA74BFDD-CC0A-4B23-837F-5DC3231C832A")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IErrorEventsConnect
{
	/// <summary>
	/// Advise accepts the caller's IErrorEvents object and returns an int. Unadvise takes back an
	/// int named dwCookie, which matches the usual COM pattern of keeping the value from Advise and
	/// passing it to Unadvise to detach.
	/// </summary>
	[DispId(1)]
	[Description("method Advise")]
	int Advise(IErrorEvents pEvents);

	/// <summary>
	/// Unadvise returns void, so the caller gets no result value saying whether the cookie matched
	/// an attached callback.
	/// </summary>
	[Description("method Unadvise")]
	[DispId(2)]
	void Unadvise(int dwCookie);
}
