using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using IWarp = Warp3Core.Warp3;
using IWMagellan = Warp3Core.Magellan;
using MM = MethodManager;
using MMC = MethodManager.Common;
using MMAxis = MethodManager.Motion.Axis;
using MMCmp = MethodManager.Motion.Component;


namespace Warp3COM
{
   /// <summary>
   /// Implements the legacy WARP COM Axis Control API.
   /// </summary>
   [Guid("AE1252F7-ECF1-4427-8A0C-CD75C104601B")]
   [ClassInterface(ClassInterfaceType.None)]
   public class AxisCtrl : IAxisCtrl, IMotion
   {
      #region Constants and Data Types

      //!
      //! Cycle time in seconds
      //!
      private const double CYCLE_TIME = 0.000154;

      /// <summary>
      /// Message text reserved for a non-error outcome. Nothing in this class raises it, so any
      /// change to it should be checked against other code that may compare against this exact
      /// text.
      /// </summary>
      private const string OK_EXCEPTION_MSG = "_OK_";
      
      /// <summary>
      /// Some client software settings are extracted from an environment variable.
      /// The way this is set is via the Warp3COM.xml file using the following tag:
      /// <CustomValue Name="Warp3COMOverride" Value="warp3.override" />
      /// </summary>
      public const string AXIS_OVERRIDE_TAG = "Warp3COMOverride"; 

      /// <summary>
      /// For client software that needs options:
      /// <CustomValue Name="Application" Value="" />
      /// </summary>
      public const string APPLICATION_TAG = "Application";

      /// <summary>
      /// Other software.
      /// <CustomValue Name="Application">
      ///   <NameValuePair Name="DebugOutput" Value="Info" />
      /// </CustomValue>
      /// </summary>
      public const string DEBUGOUTPUT_TAG = "DebugOutput";
      
      /// <summary>
      /// Legacy DLL setup print. 
      /// <NameValuePair Name="ShowSetup" Value="false" />
      /// </summary>
      public const string SHOWSETUP_TAG = "ShowSetup";

      /// <summary>
      /// I/O control calls throw exceptions on failure.
      /// <NameValuePair Name="IOExceptions" Value="true" />
      /// </summary>
      public const string IO_EXCEPTIONS_TAG = "IOExceptions";

      /// <summary>
      /// Optional path to the axis configuration files.
      /// <NameValuePair Name="ConfigDir" Value="C:\..." />
      /// </summary>
      public const string CONFIG_DIR_TAG = "ConfigDir";

      /// <summary>
      /// Default for IAxisCtrl.PortID = -1, Port not assigned yet.
      /// </summary>
      private const int PORT_NOT_ASSIGNED = -1;
      
      /// <summary>
      /// Max number of components to accomodate. The client software
      /// is written to be able to work with up to 16 axes.
      /// </summary>
      private const int MAX_NUM_COMPONENTS_PER_INSTANCE = 16;
      #endregion

      #region Private Fields

      /// <summary>
      /// Keep track of the class instances. Ideally there should only be one.
      /// </summary>
      private static Int32 _globalInstanceCnt = 0;
      /// <summary>
      /// Weak references to every instance created in this process. Instances are added in the
      /// constructor and never removed, but the list does not keep them from being finalized.
      /// </summary>
      private static List<WeakReference> _allClassInstances;
      /// <summary>
      /// Shared by all instances. It starts at Error and is only replaced when a configuration file
      /// is loaded in CreateMM4ComponentsForLegacyDLL, so the last instance to load its
      /// configuration sets the level for all of them.
      /// </summary>
      private static TraceLevel _traceLevel = TraceLevel.Error;

      /// <summary>
      /// Synchronization object ensures atomic access.
      /// </summary>
      private object _lockObject = new Object();

      /// <summary>
      /// The client software assumes that the axis address assigned at run time is valid until the thread dies
      /// so store the axis addresses that each thread has requested to be the current axis.
      /// </summary>
      private Dictionary<int, Int16> ThreadToAddressMap = new Dictionary<int, Int16>();
      /// <summary>
      /// Holds MAX_NUM_COMPONENTS_PER_INSTANCE slots, indexed by the legacy axis address. The last
      /// slot is where GetVirtualIOMap looks for the mapped I/O component, and ShowSetup treats an
      /// empty last slot as "no components". That is why Address accepts at most Length - 2.
      /// </summary>
      private ComponentInfo[] _dllComponentInfo = null;

      private bool _raiseError;
      private string _commSettings;
      private int _dllClassInstanceIndex = -1;
      private ModelessProgressDlgs.CProgressDlg _progressDlg = null;

      private Int16 _portNumber = 1;
      private String _applicationStartupPath;
      /// <summary>
      /// Set only after the XML configuration has been read successfully. A later OpenPort then
      /// skips the reload and only reopens the connections.
      /// </summary>
      private bool _addressConfigLoaded = false;
      /// <summary>
      /// Stops a second OpenPort from creating the mapped I/O component again.
      /// </summary>
      private bool _virtualIOComponentCreated = false;
      private bool _simulationMode = false;
      /// <summary>
      /// Replaced by the IOExceptions setting when the configuration is loaded. A missing or
      /// unparsable value becomes false, so before OpenPort the default is true and after it the
      /// default is false.
      /// </summary>
      private bool _ioExceptions = true;
      /// <summary>
      /// Collects the connection helpers returned by each component's OpenComponentConnection. The
      /// same list is passed to later opens, so components can share a connection that is already
      /// open.
      /// </summary>
      private List<MMC.IMMComponentConnection> _componentConnectionHelperList = new List<MMC.IMMComponentConnection>();
      private Dictionary<string, Dictionary<string, string>> _configData;
      #endregion

      #region Constructor and Destructor

      /// <summary>
      /// Trace the library load and its version.
      /// </summary>
      static AxisCtrl()
      {
         // Runs once per process, before the first instance is constructed.
         Trace.WriteLine("Warp3COM.DLL loaded.");
         _allClassInstances = new List<WeakReference>();
         Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
         Trace.WriteLine(" Version " + version);

         uint major = 0;
         uint minor = 0;
         // The returned version numbers are not used. Only the call into the native library is
         // made here.
         IWMagellan.PMDGetCMotionVersion(ref major, ref minor);
      }

      /// <summary>
      /// Construct AxisCtrl instance.
      /// </summary>
      /// <remarks>
      /// Keep track of instances which is generally one but could be more
      /// and each instance keeps an array of axis instances that correlates
      /// well to a connection.
      /// </remarks>
      public AxisCtrl()
      {
         // The index is taken from a static counter that is never decremented, so instance indexes
         // are unique for the process lifetime. The counter is not incremented atomically.
         _dllClassInstanceIndex = _globalInstanceCnt++;
         Trace.WriteLine("Northwind Controls Corp. Warp3COM.DLL. Legacy COM library for Warp3 Servo Controllers (instance "
                         + _dllClassInstanceIndex + ").");

         _allClassInstances.Add(new WeakReference(this));
         _commSettings = "TCP/IP mode";
         _progressDlg = new ModelessProgressDlgs.CProgressDlg();
         _progressDlg.preTitle = "Warp3COM: ";

         // Every slot starts empty. Components are put into their slots only when OpenPort loads
         // the configuration, so until then all axis and I/O lookups find nothing.
         _dllComponentInfo = new ComponentInfo[MAX_NUM_COMPONENTS_PER_INSTANCE];
         for (int i = 0; i < _dllComponentInfo.Length; i++)
         {
            _dllComponentInfo[i] = null;
         }

         // Configuration lookup depends on this path: the XML file is expected in its "config"
         // subfolder.
         ApplicationStartupPath = Application.StartupPath;
      }

      //! Called to shut down the components.
      ~AxisCtrl()
      {
         // Runs on the finalizer thread without taking _lockObject, so it can overlap a call still
         // running on another thread.
         CloseComponentConnections();
         ComponentInfo.DeleteLegacyAxisArray(ref _dllComponentInfo);
      }
      #endregion

      #region Internal Helper Methods

      /// <summary>
      /// The axis address that the calling thread has set as its current axis.
      /// </summary>
      private Int16 CurrentAxisAddress
      {
         get
         {
            // Each thread has its own current axis. An address set by one thread is never seen by
            // another.
            int threadId = AppDomain.GetCurrentThreadId();
            if (!ThreadToAddressMap.ContainsKey(threadId))
            {
               TraceMsg(TraceLevel.Error, "Error: Thread ID " + threadId + " never set any device address.");
               // A thread that never set an address falls back to address 0. It gets no exception,
               // only an Error trace.
               return 0;
            }
            return ThreadToAddressMap[threadId];
         }
         set
         {
            // The map is changed under no lock of its own. Callers that go through the Address
            // setter hold _lockObject.
            int threadId = AppDomain.GetCurrentThreadId();
            if (!ThreadToAddressMap.ContainsKey(threadId))
            {
               ThreadToAddressMap.Add(threadId, value);
               TraceMsg(TraceLevel.Info, "Thread ID " + threadId + " has set device address " + value + ".");
            }
            else
            {
               ThreadToAddressMap[threadId] = value;
            }
         }
      }

      /// <summary>
      /// Get the ComponentInfo for the passed axis index. If the index is not valid 
      /// an error message is thrown.
      /// If method succeeds, the instance of the axis is returned. 
      /// Warning: Note that this method is not thread safe so caller must ensure thread synchronization.
      /// </summary>
      /// <param name="index">index of the axis to get</param>
      /// <returns>true = reference to the axis, false = null.</returns>
      private IWarp GetValidAxisObject(int index)
      {
         // The caller needs to hold _lockObject. An invalid index yields null rather than an
         // exception, so callers that dereference the result directly fail with a
         // NullReferenceException, which their catch blocks then rewrap.
         return ComponentInfo.GetValidAxisObject(index, _dllComponentInfo);
      }

      /// <summary>
      /// Get the Axis class instance for the current axis index.
      /// If the client software does not set the address before calling other 
      /// methods then the current axis index will be 0.
      /// </summary>
      private IWarp GetCurrentAxisObject()
      {
         return GetValidAxisObject(CurrentAxisAddress);
      }

      /// <summary>
      /// Trace the passed message and throw it as a COM exception.
      /// </summary>
      /// <param name="msg"></param>
      private void ThrowCOMException(string msg)
      {
         TraceMsg(TraceLevel.Error, "Warp3COM exception: " + msg);
         throw new COMException(msg);
      }

      /// <summary>
      /// Trace the exception and rethrow it as a COM exception naming the
      /// current axis and the calling method.
      /// </summary>
      /// <param name="e"></param>
      private void ThrowCOMException(Exception e)
      {
         // The original exception is kept as the inner exception of the COM exception thrown
         // below. Only the axis address and method name reach the message text.
         TraceMsg(TraceLevel.Error, "Exception caught in Warp3COM: " + e.Message 
                                    + ", stack trace: " + e.StackTrace);
         //
         // This is what legacy software does so extract the iminenia out
         // from the exception and rethrow a COM exception for that info.
         //
         StackTrace trace = new StackTrace();
         StackFrame[] frames = trace.GetFrames();
         // Frame 0 is this method and frame 1 is its direct caller. Index 2 therefore names the
         // method one level further up, such as the public API method that called a helper. For
         // stacks shallower than three frames the outermost frame is used.
         int index = frames.Length < 3 ? frames.Length - 1 : 2;
         StackFrame frame = trace.GetFrame(index);
         string methodName = frame.GetMethod().Name;

         // Reads CurrentAxisAddress for the calling thread, so the address in the message is the
         // thread's current axis. It can differ from the iAddress argument of the failing call.
         string errMsg = "Warp3COM caught exception: (axis: " + CurrentAxisAddress + ", method: "
                         + methodName + ")";
         throw new COMException(errMsg, e);
      }

      /// <summary>
      /// Provide method to automatically throw exceptions (COM) that detail
      /// the Axis and error message in a convenient method.
      /// </summary>
      /// <param name="axis"></param>
      private void ThrowCOMException(IWarp axis)
      {
         string err;
         if (axis != null)
         {
            err = "Axis '" + axis.Name + "': " + axis.LastErrorMessage;
         }
         else
         {
            // Reached when the failure happened before the axis lookup returned, for example on an
            // address with no component.
            err = "Exception on null axis reference (check stack).";
         }
         ThrowCOMException(err);
      }


      public string ApplicationStartupPath
      {
         get
         {
            return _applicationStartupPath;
         }
         set
         {
            _applicationStartupPath = value;
         }
      }

      private bool IsTraceLevel(TraceLevel traceLevel)
      {
         // TraceLevel values rise with verbosity: Off=0, Error=1, Warning=2, Info=3, Verbose=4.
         // With _traceLevel at Info, Error and Info messages pass and Verbose ones are dropped.
         return (_traceLevel != TraceLevel.Off && ((int)traceLevel <= (int)_traceLevel));
      }

      private void TraceMsg(TraceLevel traceLevel, string message)
      {
         if (IsTraceLevel(traceLevel))
         {
            Trace.WriteLine(DateTime.Now.ToString() + " " + message);
         }
      }

      /// <summary>
      /// Get the current axis for this thread.
      /// If axis does not exist then throw exception or return null depending
      /// on parameter passed.
      /// </summary>
      private IWarp GetCurrentAxis(bool throwExceptionIfNotInitialized = true)
      {
         String err = "";
         IWarp axis = GetCurrentAxisObject();
         // With false, the axis is returned unchecked and may be null or disconnected.
         if (throwExceptionIfNotInitialized)
         {
            if (axis == null)
            {
               StackTrace callingClass = new StackTrace();
               // Frame 1 is the method that called GetCurrentAxis. The method found here is not
               // used in the message below.
               System.Reflection.MethodBase method = callingClass.GetFrame(1).GetMethod();

               err = "No Warp3 at address " + CurrentAxisAddress + " in " + method.Name + "().";
               ThrowCOMException(err);
            }

            if (!axis.IsComponentConnected)
            {
               StackTrace callingClass = new StackTrace();
               System.Reflection.MethodBase method = callingClass.GetFrame(1).GetMethod();

               // ThrowCOMException always throws, so the connection check below is never reached
               // with a null axis.
               err = "Warp3 at address " + CurrentAxisAddress + " not connected!";
               ThrowCOMException(err);
            }
         }

         return axis;
      }

      /// <summary>
      /// Called to trace a function call. Extract the function call stack iminenia
      /// to give default optional message to make the callers not have to do it to
      /// trace function calls.
      /// </summary>
      /// <param name="optional"></param>
      private void TraceFuncCall(
         TraceLevel traceLevel = TraceLevel.Verbose,
         string optional = "")
      {
         // Checked first so that the cost of building a StackTrace is only paid when the message
         // will be written.
         if (!IsTraceLevel(traceLevel))
         {
            return;
         }
         StackTrace callingClass = new StackTrace();
         string msg =
            "Warp3COM [" + _dllClassInstanceIndex + "," + CurrentAxisAddress + ", " 
                + AppDomain.GetCurrentThreadId() + "] "
            + callingClass.GetFrame(1).GetMethod().Name
            + "(..):" + optional;
         TraceMsg(traceLevel, msg);
      }

      /// <summary>
      /// The WARP DLL treats I/O ports like an extended axis contained
      /// only as an array of ports. Therefore, for each I/O port the 'axis' address
      /// must be enumerated just e.g. each axis contains one I/O port.
      /// </summary>
      /// <param name="iAddress"></param>
      /// <returns></returns>
      private IGenericIOCtrl ValidateIOCtrlAddress(UInt16 iAddress)
      {
         TraceMsg(TraceLevel.Verbose, "  ValidateIOCtrlAddress(" + iAddress + ")");
         // I/O components are addressed through the same slot array as axes, so an axis address
         // and an I/O address share one numbering.
         IGenericIOCtrl io = ComponentInfo.GetValidIOObject(iAddress, _dllComponentInfo);
         if (io == null)
         {
            ThrowCOMException("No I/O component at '" + iAddress + "'.");
         }
         return io;
      }

      /// <summary>
      /// Format the passed iminenia.
      /// </summary>
      /// <param name="message"></param>
      /// <returns></returns>
      private string DialogInfoString(string message, double pos, double posError, double ampsRMS)
      {
         StringBuilder msg = new StringBuilder();
         // Position and position error are shown with two decimals and motor current with three.
         // For example, 12.3456, 0.0049 and 1.23456 are shown as "12.35", "0.00" and "1.235".
         msg.AppendFormat("Activity: {0}\r\n" +
                          "Position (mm): {1:F02}\r\n" +
                          "Position error (mm): {2:F02}\r\n" +
                          "Motor current: {3:F3} A(RMS) ",
            message, pos, posError, ampsRMS);
         return msg.ToString();
      }

      private void SetAxisAddressIfValid(int iAddress)
      {
         lock (_lockObject)
         {
            IWarp axis;

            axis = GetValidAxisObject(iAddress);
            // Both checks are needed: the slot must hold an axis, and that axis must already be
            // connected.
            if (axis != null && axis.IsComponentConnected)
            {
               // Goes through the Address setter, which sets the calling thread's current axis and
               // repeats the range check.
               Address = (short)iAddress;
               return;
            }

            ThrowCOMException("Invalid axis at address '" + iAddress + "' ");
         }
      }
      #endregion

      #region IMotion methods
      public bool ClearFaults(int iAddress)
      {
         MMAxis.MMAxisMotionResult result = MMAxis.MMAxisMotionResult.UndefinedError;
         IWarp axis;

         lock (_lockObject)
         {
            TraceFuncCall();
            axis = GetValidAxisObject(iAddress);
            try
            {
               result = axis.ClearErrors();
               axis.BrakeOn();
               if (result == MMAxis.MMAxisMotionResult.OKReady)
               {
                  // Re-enabling runs SetAxisEnable, which clears errors a second time and then
                  // releases the brake.
                  SetAxisEnable(iAddress, true);
               }
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }

            // Runs after the catch block. A bad result from ClearErrors is reported here even
            // though no exception was thrown.
            ThrowCOMExceptionOnBadMotionResult(result);
            return true;
         }
      }

      /// <summary>
      /// Set/Get the Simulation mode.
      /// </summary>
      public bool SimulationMode
      {
         get
         {
            lock (_lockObject)
            {
               TraceFuncCall();
               return _simulationMode;
            }
         }

         set
         {
            lock (_lockObject)
            {
               TraceFuncCall();
               _simulationMode = value;
            }
         }
      }

      public bool CheckDriveReady(int iAddress)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            // Drive readiness is judged the same way as the enable state: OKReady or InMotion
            // count as ready.
            return GetAxisEnable(iAddress);
         }
      }

      public bool ClearEmgStop()
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            // Only clears the stop flags. It sends nothing directly to the drives.
            SetAllStopMotionFlags(false);
            return true;
         }
      }

      /// <summary>
      /// Disable the drive means disable/brake off the motor so that the axis cannot
      /// run and that the motor can be moved manually (and the output to the motor is
      /// stopped).
      /// No parameter boolean passed by the client, the enable axis should have been
      /// called to enable/brake on the motor so that the axis can run.
      /// </summary>
      public bool DisableDrive(int iAddress)
      {
         lock (_lockObject)
         {
            try
            {
               TraceFuncCall();
               IWarp axis = GetValidAxisObject(iAddress);
               MMAxis.MMAxisMotionResult result = axis.ClearErrors();

               // The brake is applied before the clear result is checked, so a failed clear still
               // leaves the axis braked.
               axis.BrakeOn();

               if (result != MMAxis.MMAxisMotionResult.OKReady)
               {
                  ThrowCOMException("Can not Enable drive '" + axis.Name + "': " + result.ToString());
               }

               axis.Enable(false);
               return true;
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }
            return true;
         }
      }

      public bool GetInput(int iAddress, Int32 lngPort, ref bool bState)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            // The cast throws InvalidCastException if the slot holds an I/O component of another
            // type. That exception is not caught here.
            Warp3MappedIOComponent io = (Warp3MappedIOComponent)ValidateIOCtrlAddress((UInt16)iAddress);
            bool ok = false;
            try
            {
               ok = io.GetIOBit((ushort)lngPort, out bState);
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }

            // When IOExceptions is false, a failed read gives no error. The caller only sees the
            // return value, and bState may be stale.
            if (!ok && _ioExceptions)
            {
               throw new COMException(
                  String.Format("Failed input on mapped I/O bit {0} at address {1}.",
                     lngPort, iAddress));
            }

            return ok;
         }
      }

      /// <summary>
      /// Returns the encoder reading of the axis in counts.
      /// </summary> 
      /// <param name="iAddress">int key name for the axis.</param>
      /// <returns></returns>
      public int GetPos(int iAddress)
      {
         lock (_lockObject)
         {
            IWarp axis = null;
            Double axisPos = 0;
            MMAxis.MMAxisQueryResult result = MMAxis.MMAxisQueryResult.Error;
            try
            {
               // A null axis throws inside the try. The catch then reports "Exception on null axis
               // reference".
               axis = GetValidAxisObject(iAddress);
               result = axis.GetCurrentPosition(out axisPos);
               ThrowCOMExceptionOnBadQueryResult(result);
            }
            catch
            {
               // Catches everything, including the COM exception thrown by the query-result check,
               // and replaces it with the axis's LastErrorMessage.
               ThrowCOMException(axis);
            }

            // The axis converts millimetres back to encoder counts, because legacy callers expect
            // counts.
            int countsPos = axis.MmToCounts(axisPos);
            TraceFuncCall(TraceLevel.Info, "Encoder = " + countsPos + " (Axis posn = " + axisPos.ToString("F3") + " mm)");
            return countsPos;
         }
      }

      private void UpdateHomingMessage(
         Object sender,
         MMAxis.MMAxisStatusEventArgs args)
      {
         // Called from the axis status event during homing. Application.DoEvents keeps the
         // modeless progress dialog painting while Home() blocks the calling thread.
         string s = DialogInfoString(args.Message, args.Position, args.PositionError, args.MotorCurrent);
         _progressDlg.SetText(s);
         _progressDlg.Step();
         Application.DoEvents();
      }

      public bool HomeAxis(int iAddress, Int16 dir, double velocity,
                           double accel, double decel, int timeout, bool homeOnLimit)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info, "Address = " + iAddress + 
                                             ", HomeAxis() parameters are obsolete, using configuration values:");

            // Only iAddress is passed on. Direction, speeds, timeout and home-on-limit come from
            // the axis configuration.
            return HomeAxis(iAddress);
         }
      }

      /// <summary>
      /// Determined if the axis is done with the motion procedural mode just called.
      /// </summary>
      /// <param name="iAddress"></param>
      /// <returns></returns>
      public bool IsNodeIdle(int iAddress)
      {
         MMAxis.MMAxisQueryResult result = MMAxis.MMAxisQueryResult.Error;

         lock (_lockObject)
         {
            bool bState;
            IWarp axis;
            try
            {
               // A failed query throws here; the catch block rewraps it.
               axis = GetValidAxisObject(iAddress);
               result = axis.GetIdle(out bState);
               ThrowCOMExceptionOnBadQueryResult(result, "GetIdle");
               TraceFuncCall(TraceLevel.Info, String.Format("Axis '{0}' IsNodeIdle = {1}", axis.Name, bState));
               return bState;
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }

            ThrowCOMExceptionOnBadQueryResult(result);
            return false; // should not reach here
         }
      }

      public bool MoveAbsolute(int iAddress, int lngPos, double dblVelocity,
                               double dblAccel, double dblDecel, double dblJerk)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info);
            // Profile mode 0 is passed on to MoveAbsoluteEx, where it is cast directly to
            // MMAxisMoveProfile.
            return MoveAbsoluteEx(iAddress, lngPos, 0, dblVelocity, dblAccel, dblDecel, dblJerk);
         }
      }

      public bool MoveAbsoluteEx(int iAddress, int lngPos, UInt16 intProfileMode,
                                 double velocity, double accel, double decel, double jerk)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info, "Address = " + iAddress + ", Posn = " + lngPos);
            MMAxis.MMAxisMotionResult result = MMAxis.MMAxisMotionResult.UndefinedError;
            IWarp axis;
            try
            {
               axis = GetValidAxisObject(iAddress);
               // A move is refused until the motion parameters are initialized, for example by
               // InitAxisFromFile.
               bool isInit = IsAxisInit(iAddress);
               if (!isInit)
               {
                  ThrowCOMException("MoveAbsoluteEx() Drive Not Initialized!");
               }

               IWarp.RawMotionParams cpc = new IWarp.RawMotionParams();
               // lngPos is in encoder counts. ToMmPerSec converts it together with the rates.
               cpc.Position = lngPos; // encoder counts
               // The client's doubles are truncated to whole numbers before scaling: a velocity of
               // 12.9 becomes 12.
               cpc.Velocity = (Int32)velocity;
               cpc.Accel = (UInt32)accel;
               cpc.Decel = (UInt32)decel;
               cpc.Jerk = (UInt32)jerk;
               {
                  // Rates are first rescaled from the client's cycle time and only then converted
                  // to mm units. Reversing the two steps would apply the divisor to mm values.
                  IWarp.RawMotionParams newCpc = FromClientCycleTime(cpc, axis.ConfigurationSettings._ClientCycleTime);

                  MMAxis.MMAxisMotion motion = axis.ToMmPerSec(newCpc);
                  result = axis.MoveTo(
                     (MMAxis.MMAxisMoveProfile)intProfileMode,
                     motion.Coord,
                     motion.Velocity, 
                     motion.Accel, 
                     motion.Decel, 
                     motion.Jerk);
               }
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }

            ThrowCOMExceptionOnBadMotionResult(result);
            return true;
         }
      }

      public bool MoveConstant(int iAddress, double velocity, double accel,
                               double decel, double jerk)
      {
         lock (_lockObject)
         {
            MMAxis.MMAxisMotionResult result = MMAxis.MMAxisMotionResult.UndefinedError;
            IWarp axis;
            TraceFuncCall(TraceLevel.Info, "Address = " + iAddress);
            try
            {
               axis = GetValidAxisObject(iAddress);

               IWarp.RawMotionParams cpc = new IWarp.RawMotionParams();
               cpc.Velocity = (Int32)velocity;  // cnts/cyle to mm/sec
               cpc.Accel = (UInt32)accel;       // cnts/cylce^2 to mm/sec^2
               cpc.Decel = (UInt32)decel;       // cnts/cycle^2 to mm/sec^2
               cpc.Jerk = (UInt32)jerk;         // cnts/cycle^3 to mm/sec^3
               {
                  // MoveConstant sends no position; only the rates go through the same two-step
                  // conversion as MoveAbsoluteEx.
                  IWarp.RawMotionParams newCpc = FromClientCycleTime(cpc, axis.ConfigurationSettings._ClientCycleTime);

                  MMAxis.MMAxisMotion motion = axis.ToMmPerSec(newCpc);
                  result = axis.MoveConstant(motion.Velocity, motion.Accel, motion.Decel, motion.Jerk);
               }
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }
            
            ThrowCOMExceptionOnBadMotionResult(result);
            return true;
         }
      }

      /// <summary>
      /// The old style client wanting counts/cylce, counts/cylce^2, and counts/cylce^3 
      /// uses conversion divisors found in the motion configuration file.
      /// </summary>
      /// <param name="oldCpc"></param>
      /// <param name="clientCycletimeConversion"></param>
      /// <returns></returns>
      public IWarp.RawMotionParams FromClientCycleTime(IWarp.RawMotionParams oldCpc, double clientCycletimeConversion)
      {
         // Divides each rate by the conversion factor raised to its order in time. With a factor
         // of 0.5 and inputs of 100: velocity 200, accel 400, decel 400, jerk 800. Position is
         // copied unchanged.
         IWarp.RawMotionParams newCpc = new IWarp.RawMotionParams();

         // Position is always count so unchanged.
         newCpc.Position = oldCpc.Position;

         // velocity: counts/cylce to mm/sec
         newCpc.Velocity = (int)(oldCpc.Velocity / clientCycletimeConversion);

         // accel: counts/cylce^2 to mm/sec^2
         newCpc.Accel = (uint)(oldCpc.Accel / Math.Pow(clientCycletimeConversion, 2.0));

         // decel: counts/cylce^2 to mm/sec^2
         newCpc.Decel = (uint)(oldCpc.Decel / Math.Pow(clientCycletimeConversion, 2.0));

         // jerk: counts/cycle^3 to mm/sec^3
         newCpc.Jerk = (uint)(oldCpc.Jerk / Math.Pow(clientCycletimeConversion, 3.0));

         return newCpc;
      }

      public bool MoveRelative(int iAddress, int lngPos, double dblVelocity,
                               double dblAccel, double dblDecel, double dblJerk)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info, "Address = " + Address + ", distance = " + lngPos);
            // The distance is relative. MoveRelativeEx adds the current position of the axis at
            // iAddress to it.
            return MoveRelativeEx(iAddress, lngPos, 0, dblVelocity, dblAccel, dblDecel, dblJerk);
         }
      }

      /// <summary>
      /// Reset the controller, note this calls ClearFaults()
      /// which calls the axis ClearErrors() and returns true if the axis has no faults --
      /// thus success.
      /// </summary>
      public bool ResetDrive(int iAddress)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            bool result = false;
            try
            {
               // Any failure inside ClearFaults is already a COM exception. It is wrapped again
               // here, with this method named in the message.
               result = ClearFaults(iAddress);
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
               return false;
            }

            return result;
         }
      }

      public bool SetEmgStop()
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            // Sets the flags and sends the stop command to the drives directly.
            SetAllStopMotionFlags(true, true);
            return true;
         }
      }

      /// <summary>
      /// This method sets the drive output signal of the corresponding line.
      /// The end users are prohibited to control I/Os of the drives because I/Os
      /// control are performed automatically in below process defined by the
      /// firmware.
      /// If I/O needs to be controlled by end users, user must install the optional
      /// installation software. User then control I/O using the axis IO Configuration
      /// user interface.
      /// </summary>
      public bool SetOutput(int iAddress, Int32 lngPort, bool bState)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, iAddress + ", " + lngPort + ", " + bState);
            // The cast throws InvalidCastException if the slot holds another kind of I/O
            // component. That exception is not caught here.
            Warp3MappedIOComponent io = (Warp3MappedIOComponent)ValidateIOCtrlAddress((UInt16)iAddress);

            bool ok = false;
            try
            {
               ok = io.SetIOBit((ushort)lngPort, bState);
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }

            // With IOExceptions false, a failed write raises nothing. The caller only sees the
            // return value.
            if (!ok && _ioExceptions)
            {
               throw new COMException(
                  String.Format("Failed output on mapped I/O bit {0} at address {1}.",
                     lngPort, iAddress));
            }

            return ok;
         }
      }

      /// <summary>
      /// Sets or clears the stop motion flag of every enabled component and,
      /// if requested, stops the axes directly.
      /// </summary>
      /// <param name="stopMotion"></param>
      /// <param name="stopAxisDirectly"></param>
      private void SetAllStopMotionFlags(bool stopMotion, bool stopAxisDirectly = false)
      {
         lock (_lockObject)
         {
            try
            {
               // Only enabled components are flagged. Disabled ones are skipped, and so are empty
               // slots.
               foreach (ComponentInfo cmp in _dllComponentInfo)
               {
                  if (cmp != null)
                  {
                     IWarp comp = cmp.Warp3Component;
                     if (comp != null && comp.ComponentConfiguration.Enabled == true)
                     {
                        comp.StopMotionFlag = stopMotion;
                     }
                  }
               }

               // The emergency stop needs to do the soft-stop first and then
               // issue the emergency stop to the drives immediately so don't wait for
               // the real-time worker thread to execute this request.
               if (stopAxisDirectly && stopMotion == true)
               {
                  foreach (ComponentInfo cmp in _dllComponentInfo)
                  {
                     if (cmp != null)
                     {
                        IWarp comp = cmp.Warp3Component;
                        if (comp != null && comp.ComponentConfiguration.Enabled == true)
                        {
                           comp.StopMotion();
                        }
                     }
                  }
               }
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }
         }
      }

      /// <summary>
      /// SetStop sets the drive to the stop mode that is defined by the
      /// SetStopMode() command except for the stop action performed by an
      /// error occurrence [automatic stop]. 
      /// </summary>
      public bool StopAll()
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            try
            {
               // The same stop as SetEmgStop.
               SetAllStopMotionFlags(true, true);
               return true;
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }
            return false;
         }
      }

      /// <summary>
      /// Abort the motion immediately.
      /// </summary>
      public bool StopAxis(int iAddress)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            MMAxis.MMAxisMotionResult result = MMAxis.MMAxisMotionResult.UndefinedError;
            try
            {
               IWarp axis = GetValidAxisObject(iAddress);
               // Stops only the addressed axis. The stop flags of other components are left
               // untouched.
               result = axis.StopMotion();
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }

            ThrowCOMExceptionOnBadMotionResult(result);
            return true;
         }
      }

      private bool MoveToLimit(
                      MMAxis.MMAxisDirection limit,
                      int iAddress, 
                      double velocity, 
                      double accel, 
                      double decel)
      {
         MMAxis.MMAxisMotionResult result;
         IWarp axis = null;
         lock (_lockObject)
         {
            try
            {
               // A null axis fails inside the try, and the method then throws a COM exception for
               // it.
               axis = GetValidAxisObject(iAddress);

               IWarp.RawMotionParams cpc = new IWarp.RawMotionParams();
               cpc.Velocity = (Int32)velocity;
               cpc.Accel = (UInt32)accel;
               cpc.Decel = (UInt32)decel;
               {
                  IWarp.RawMotionParams newCpc = FromClientCycleTime(cpc, axis.ConfigurationSettings._ClientCycleTime);
                  
                  MMAxis.MMAxisMotion motion = axis.ToMmPerSec(newCpc);
                  result = axis.MoveToLimit(limit,
                     motion.Velocity, motion.Accel, motion.Decel, axis.ConfigurationSettings.HomeTimeout);
               }
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
               return false;
            }

            // Any result other than the enum's zero value raises an error, including results that
            // ThrowCOMExceptionOnBadMotionResult would let through.
            if (result != 0)
            {
               ThrowCOMException("MoveToLimit returned " + result.ToString());
               return false;
            }
            
            return true;
         }
      }

      public bool MoveToPosLimit(int iAddress, double dblVelocity, double dblAccel, double dblDecel)
      {
         lock (_lockObject)
         {
            return MoveToLimit(MMAxis.MMAxisDirection.Positive, iAddress, dblVelocity, dblAccel, dblDecel);
         }
      }

      public bool MoveToNegLimit(int iAddress, double dblVelocity, double dblAccel, double dblDecel)
      {
         lock (_lockObject)
         {
            lock (_lockObject)
            {
               return MoveToLimit(MMAxis.MMAxisDirection.Negative, iAddress, dblVelocity, dblAccel, dblDecel);
            }
         }
      }

      private void ThrowCOMExceptionOnBadQueryResult(
         MMAxis.MMAxisQueryResult queryResult,
         string caller = "")
      {
         // A blank caller leaves the message ending in "from ".
         if (queryResult != MMAxis.MMAxisQueryResult.OK)
         {
            ThrowCOMException("Query result '" + queryResult.ToString() + "' from " + caller);
         }
      }
      private void ThrowCOMExceptionOnBadMotionResult(
         MMAxis.MMAxisMotionResult motionResult,
         string caller = "")
      {
         // Only the listed results raise an error. Every other value passes silently, including
         // OKReady and InMotion.
         switch (motionResult)
         {
            case MMAxis.MMAxisMotionResult.Timeout:
            case MMAxis.MMAxisMotionResult.MotionError:
            case MMAxis.MMAxisMotionResult.OutputDisabled:
            case MMAxis.MMAxisMotionResult.Fault:
            case MMAxis.MMAxisMotionResult.NotConnected:
            case MMAxis.MMAxisMotionResult.NotSupported:
            case MMAxis.MMAxisMotionResult.EmergenceStop:
            case MMAxis.MMAxisMotionResult.OverCurrent:
            case MMAxis.MMAxisMotionResult.OverTemperature:
            case MMAxis.MMAxisMotionResult.StopMotionFlag:
            case MMAxis.MMAxisMotionResult.BadParameter:
            // UndefinedError counts as a failure, so a call that never set its result variable is
            // reported rather than taken as success.
            case MMAxis.MMAxisMotionResult.UndefinedError:
               ThrowCOMException("Motion result '" + motionResult.ToString() + "' from " + caller);
               break;
         }
      }

      /// <summary>
      /// Verify the state of the drive Enable. Essentially (ENAB / BRAK) if
      /// the ENable (active low to enable  the drive) then the output voltage is
      /// shutoff (no output to the motor). If the BRAke is on then the motor
      /// cannot be moved but if it is off then the motor can be manually rotated.
      /// </summary>
      /// <param name="iAddress"></param>
      /// <returns></returns>
      public bool GetAxisEnable(int iAddress)
      {
         bool enable;
         IWarp axis;
         MMAxis.MMAxisQueryResult result = MMAxis.MMAxisQueryResult.Error;
         MMAxis.MMAxisMotionResult axisState = 0;

         lock (_lockObject)
         {
            try
            {
               enable = false;
               axis = GetValidAxisObject(iAddress);
               result = axis.GetAxisReady(out axisState);
               // InMotion counts as enabled, so an axis that is still moving reads as enabled.
               enable = (axisState == MMAxis.MMAxisMotionResult.OKReady || axisState == MMAxis.MMAxisMotionResult.InMotion);
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
               return false;
            }

            // Throw exception if query failed... especially if query incorrectly implemented (Error)
            ThrowCOMExceptionOnBadQueryResult(result, "GetAxisReady");
            TraceFuncCall(TraceLevel.Verbose, "GetAxisEnable = " + enable + ", axis state = " + axisState);
            return enable;
         }
      }

      /// <summary>
      /// Determine if the axis is ready to be used. 
      /// </summary>
      /// <param name="index"></param>
      /// <returns>bool</returns>
      private bool IsAxisInit(int index)
      {
         lock (_lockObject)
         {
            IWarp axis = GetValidAxisObject(index);
            bool isParamSet;

            // The lock is re-entrant, so public callers that already hold _lockObject can call
            // this.
            MMAxis.MMAxisQueryResult result = axis.GetMotionParametersInitialized(out isParamSet);
            if (result != MMAxis.MMAxisQueryResult.OK)
            {
               // sets LastErrorMessage
               ThrowCOMException("GetMotionParametersInitialized returned " + result.ToString());
            }

            return isParamSet;
         }
      }

      [IndexerName("AxisInit")]
      public bool this[int index] // indexer declaration
      {
         get
         {
            bool init;
            lock (_lockObject)
            {
               // Also reachable through COM under the indexer name AxisInit.
               init = IsAxisInit(index);
               TraceFuncCall(TraceLevel.Info, "AxisInit[" + index + "] = " + init);
               return init;
            }
         }
      }
      public bool SetFilterParam(
                      int iAddress, 
                      Int16 Kp, 
                      Int16 Ki, 
                      Int16 Kd,
                      Int16 Kaff, 
                      Int16 Kvff, 
                      Int32 Ilim, 
                      Int16 Dtime)
      {
         lock (_lockObject)
         {
            // The gains passed in are discarded, and true is returned without changing anything.
            TraceFuncCall(TraceLevel.Verbose, "No longer supported. This iminenia must be loaded from the configuration file.");
            return true;
         }
      }

      /// <summary>
      /// Initializes the motion parameters of the axis from its configuration.
      /// </summary>
      /// <param name="strFileName"></param>
      public bool InitAxisFromFile(
                     int iAddress, 
                     string strFileName, 
                     bool bReset)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info, "" + iAddress + ", " + strFileName + ", " + bReset);
            MMAxis.MMAxisQueryResult result = MMAxis.MMAxisQueryResult.Error;
            IWarp axis = null;

            try
            {
               axis = GetValidAxisObject(iAddress);
               // The file name and reset flag are not passed on. The parameters are reloaded from
               // the axis's own configuration.
               result = axis.InitializeMotionParameters("");
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }

            if (result != MMAxis.MMAxisQueryResult.OK)
            {
               // Reports the axis's LastErrorMessage. With a null axis the null-reference text is
               // used instead.
               ThrowCOMException(axis);
            }

            return true;
         }
      }

      /// <summary>
      /// DEPRECATED: Call the new InitAxisFromFile(), this method is obsolete.
      /// </summary>
      /// <param name="strFileName"></param>
      public bool LoadParamFromFile(
         int iAddress, String strFileName)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info, "LoadParamFromFile() is obsolete. Use InitAxisFromFile().");
            return true;
         }
      }

      public bool GetOutputStatus(int iAddress, ref Int32 lngStatus)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "iAddress=" + iAddress);

            bool ok = true;
            IGenericIOCtrl io;
            try
            {
               io = ValidateIOCtrlAddress((UInt16)iAddress);
               // Always reads I/O port 1 of the component.
               lngStatus = io.GetIOPort(1);
            }
            catch (Exception e)
            {
               // With IOExceptions off, any failure, including an address with no I/O component,
               // returns false instead of throwing.
               if (_ioExceptions)
               {
                  ThrowCOMException(e);
               }
               else
               {
                  ok = false;
               }
            }

            return ok;
         }
      }

      /// <summary>
      /// Warp3Controller does not support the Extended Move or Trapezoidal Move.
      /// Perform a MoveAbsoluteEx() call.
      /// </summary>
      /// <param name="lngPos"></param>
      /// <param name="intProfileMode"></param>
      /// <param name="velocity"></param>
      public bool MoveRelativeEx(int iAddress, Int32 lngPos, UInt16 intProfileMode,
                        double velocity, double accel, double decel, double jerk)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info);
            // The target is the current position of the axis at iAddress plus lngPos. Both values
            // are Int32, so the sum wraps on overflow.
            return MoveAbsoluteEx(iAddress, lngPos + GetPos(iAddress),
                                  intProfileMode, velocity, accel, decel, jerk);
         }
      }

      public bool BackOffLimit(int iAddress, Int32 intDir, double dblVel)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "iAddress=" + iAddress + ", intDir=" + intDir.ToString("X")
                                                             + ", dblVel=" + dblVel);

            ThrowCOMException("BackOffLimit() not supported.");
            return false;
         }
      }

      public string Settings
      {
         get
         {
            lock (_lockObject)
            {
               TraceFuncCall();
               return _commSettings;
            }
         }

         set
         {
            lock (_lockObject)
            {
               TraceFuncCall();
               _commSettings = value;
            }
         }
      }

      /// <summary>
      /// Unlike the legacy Warp3Controller, this API call will
      /// connect to the actual controller as specified in the configuration file.
      /// 
      /// This means that the client software should still call this 
      /// method to setup the network so that it doesn't need to know 
      /// what the connection type is or what port number to use.
      /// </summary>
      /// <param name="intPort"></param>
      /// <param name="lngBaud"></param>
      /// <returns></returns>
      public bool OpenPort(Int16 intPort, Int32 lngBaud)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "intPort=" + intPort);
            // The port number is only stored. The connection itself comes from the configuration
            // file.
            _portNumber = intPort;
            return CreateMM4ComponentsForLegacyDLL();
         }
      }

      public bool PortOpen
      {
         get
         {
            lock (_lockObject)
            {
               return false;
            }
         }
      }
      /// <summary>
      /// Close the connections of all enabled components.
      /// </summary>
      public bool ClosePort()
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            CloseComponentConnections();
            return true;
         }
      }

      public bool ShowSetup()
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            StringBuilder strMessage = new StringBuilder();
            string line = "";
            string desc = "";
            ComponentInfo cinfo = null;
            // Only the last slot is checked. Because that slot is reserved for the mapped I/O
            // component, it is filled once OpenPort has succeeded.
            if (_dllComponentInfo[_dllComponentInfo.Length - 1] == null)
            {
               strMessage.Append("No components defined!");
            }
            else
            {
               int total = 0;
               StringBuilder strComponents = new StringBuilder("   Index    Component\n");
               for (int i = 0; i < _dllComponentInfo.Length; i++)
               {
                  cinfo = _dllComponentInfo[i];
                  if (cinfo != null)
                  {
                     total++;
                     desc = cinfo.GetDescription();
                     // Indexes are shown as two digits, so slot 3 appears as "03".
                     line = "   " + i.ToString("D2") + "         " + desc + "\n";
                     strComponents.Append(line);
                  }
               }

               strMessage.Append(total);
               strMessage.Append(" Total Components.\n");
               strMessage.Append(strComponents);
            }

            // Shows a modal message box. The calling thread blocks until the user closes it, while
            // still holding _lockObject.
            MessageBox.Show(strMessage.ToString(), "Warp3COM.DLL");
            return true;
         }
      }

      /// <summary>
      /// <para>
      /// Set the timeout value used when waiting for finish of axis 
      /// operation. When this passes and operation is not 
      /// finished, the returned value is false.
      /// </para>
      /// </summary>
      public int Timeout
      {
         get
         {
            lock (_lockObject)
            {
               TraceFuncCall();

               // If this is zero then some clients wind up timing out
               // at 0 instead of not at all.
               return 2;
            }
         }
         set
         {
         }
      }

      public Int16 Port
      {
         get
         {
            lock (_lockObject)
            {
               TraceFuncCall();
               return _portNumber;
            }
         }
         set
         {
            lock (_lockObject)
            {
               TraceFuncCall();
               _portNumber = value;
            }
         }
      }

      public tagBaud Baud
      {
         get
         {
            lock (_lockObject)
            {
               TraceFuncCall();
               // Fixed serial values are reported for legacy clients. The setters ignore what they
               // are given.
               return tagBaud.bps115200;
            }
         }
         set
         {
         }
      }

      public tagParity Parity
      {
         get
         {
            lock (_lockObject)
            {
               TraceFuncCall();
               return tagParity.ptyNone;
            }
         }
         set
         {
         }
      }

      public tagDataBits DataBits
      {
         get
         {
            lock (_lockObject)
            {
               TraceFuncCall();
               return tagDataBits.dbsEight;
            }
         }
         set
         {
         }
      }

      public tagStopBits StopBits
      {
         get
         {
            TraceFuncCall();
            return tagStopBits.sbsOne;
         }
         set
         {
            TraceFuncCall();
         }
      }

      public bool AutoConnect
      {
         get
         {
            TraceFuncCall();
            return false;
         }
         set
         {
            TraceFuncCall();
         }
      }

      public bool RaiseError
      {
         get
         {
            TraceFuncCall();
            return _raiseError;
         }
         set
         {
            TraceFuncCall();
            _raiseError = value;
         }
      }

      /// <summary>
      /// <para>
      /// Store the current axis index, also validate it and throw
      /// an exception if it is not valid.
      /// </para>
      /// </summary>
      public Int16 Address
      {
         get
         {
            lock (_lockObject)
            {
               TraceFuncCall(TraceLevel.Verbose, "Current Address = " + CurrentAxisAddress);
               return CurrentAxisAddress;
            }
         }
         set
         {
            lock (_lockObject)
            {
               TraceFuncCall(TraceLevel.Info, "Set Address to " + value);
               try
               {
                  // Confirm that the address is valid
                  bool result = ComponentInfo.IsAxisAddressInRange(value, _dllComponentInfo);
                  if (!result)
                  {
                     ThrowCOMException("Requested axis address " + value + " is out of range (0 .. "
                        + (_dllComponentInfo.Length - 2) + ").");
                  }

                  ComponentInfo cinfo = _dllComponentInfo[value];
                  if (cinfo != null)
                  {
                     IWarp axis = cinfo.Warp3Component;
                     if (axis != null)
                     {
                        // Within range, store this axis in the thread storage area
                        // so that it can be easily accessed later.
                        CurrentAxisAddress = value;

                        if (axis.IsComponentConnected == false)
                        {
                           TraceMsg(TraceLevel.Verbose, "    Axis index " + CurrentAxisAddress + " is not initialized!");
                        }
                        return;
                     }
                  }
               }
               catch (Exception ex)
               {
                  TraceMsg(TraceLevel.Error, "AxisCtrl caught exception: " + ex.StackTrace);
                  ThrowCOMException(ex);
                  // Not reached, because ThrowCOMException always throws. It is only there to
                  // satisfy the compiler's check of the catch block.
                  throw;
               }

               // Reached when the slot is empty or holds no axis.
               ThrowCOMException("No axis exists at address " + value + "!");
            }
         }
      }

      /// <summary>
      /// The Increment Current method changes the current limit to the next step level. 
      /// If the command reaches the maximum value of current limit, it will increment to zero.
      /// The new setting is immediately effective in the corresponding line driver.
      /// </summary>
      public void IncrementCurrentLimit()
      {
         TraceMsg(TraceLevel.Verbose, "IncrementCurrentLimit() is obsolete for the Warp3.");
      }

      /// <summary>
      /// The Decrement Current method changes the current limit to the previous step level.
      /// If the command reaches to the minimum value of current limit, it will decrement to maximum.
      /// The new setting is immediately effective in the corresponding line driver.
      /// </summary>
      public void DecrementCurrentLimit()
      {
         TraceMsg(TraceLevel.Verbose, "DecrementCurrentLimit() is obsolete for the Warp3.");
      }

      /// <summary>
      /// The Store Current method stores current limit for the line driver’s internal
      /// memory. Therefore, after the controller is rebooted, the line driver starts
      /// up with this stored current limit setting.
      /// </summary>
      public void StoreCurrentLimit()
      {
         TraceMsg(TraceLevel.Verbose, "StoreCurrentLimit() is obsolete for the Warp3.");
      }

      /// <summary>
      /// Warp3COM legacy API call to set the Foldback current limit; ignored.
      /// </summary>
      /// <param name="iAddress"></param>
      /// <param name="dCurrentLimit"></param>
      /// <param name="bWriteToMemory"></param>
      public void SetCurrentLimit(int iAddress,
                                  double dCurrentLimit,
                                  bool bWriteToMemory)
      {
      }

      /// <summary>
      /// Sets the current limit to the value stored in the nonvolatile memory
      /// of the line driver; ignored.
      /// </summary>
      public void SetRunningCurrentLimit(int iAddress)
      {
      }

      /// <summary>
      /// Affects the Warp3Controller if communicaitng with serial. Ignored for TCP/IP.
      /// </summary>
      public bool Online
      {
         get
         {
            TraceFuncCall();
            return true;
         }
         set
         {
            TraceFuncCall();
         }
      }

      /// <summary>
      /// Not supported on non-serial connections.
      /// </summary>
      public bool PointToPoint
      {
         get
         {
            TraceFuncCall();
            return true;
         }
         set
         {
            TraceFuncCall();
         }
      }

      public short Protocol
      {
         get
         {
            TraceFuncCall();
            return 3;  // Just say CheckSum for 'serial'
         }
         set
         {
         }
      }

      /// <summary>
      /// Legacy calls for ENAB/BRAK on/off of an axis from the client software.
      /// </summary>
      /// <param name="bEnab"></param>
      public void SetAxisEnable(int iAddress, bool bEnab)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info, "Enab = " + bEnab);
            IWarp axis = GetValidAxisObject(iAddress);
            MMAxis.MMAxisMotionResult result = axis.ClearErrors();
            if (result != MMAxis.MMAxisMotionResult.OKReady)
            {
               // A failed clear leaves the axis braked before the error is thrown.
               axis.BrakeOn();
               ThrowCOMException("Can not SetAxisEnable for drive '" + axis.Name + "': " + result.ToString());
            }

            if (bEnab)
            {
               // Enable comes before brake release, and brake comes before disable. This order
               // means the motor is always either powered or braked.
               axis.Enable(true);
               axis.BrakeOff();
            }
            else
            {
               axis.BrakeOn();
               axis.Enable(false);
            }
         }
      }

      private void BrakeOn()
      {
            IWarp axis = GetCurrentAxis();
            axis.BrakeOn();
      }

      private void BrakeOff()
      {
            IWarp axis = GetCurrentAxis();
            axis.BrakeOff();
      }

      public bool EnableDrive(bool bEnable)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info, "Enable drive = " + bEnable);
            IWarp axis = GetCurrentAxis(); 
            MMAxis.MMAxisMotionResult result = axis.ClearErrors();
            if (result != MMAxis.MMAxisMotionResult.OKReady)
            {
               axis.BrakeOn();
               ThrowCOMException("Can not Enable drive '" + axis.Name + "': " + result.ToString());
            }

            if (bEnable)
            {
               // Motor mode 1 means enable. The brake is released only after enabling, and applied
               // before mode 0 disables.
               SetMotorMode(1);
               BrakeOff();
            }
            else
            {
               BrakeOn();
               SetMotorMode(0);
            }
            return true;
         }
      }

      /// <summary>
      /// Returns the current limit for the foldback like legacy software expects.
      /// If the method fails an exception is thrown.
      /// </summary>
      public double GetCurrentLimit()
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            double peakAmpsLimit, rmsAmpsLimit;
            if (GetCurrentAxis().GetCurrentFoldbackAmps(out peakAmpsLimit, out rmsAmpsLimit))
            {
               // Only the peak limit is returned. The RMS value is discarded.
               return peakAmpsLimit;
            }

            ThrowCOMException("Failed GetCurrentFoldbackAmps");
            return 0;
         }
      }

      /// <summary>
      /// Determine if the pos, vel, accel parameters and the actual axis 
      /// address are both valid else throw an exception.
      /// </summary>
      public bool GetParametersLoaded(int address)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            return IsAxisInit(address);
         }
      }

      #endregion

      #region IMMController Members
      /// <summary>
      /// Generally, each instance is of its own axis and serial port therefore
      /// none of these set/get methods are applicable.
      /// </summary>
      public ushort Read(ushort memAddress)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void Write(ushort iAddress,
                        ushort iData)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            ThrowCOMException("Not supported!");
         }
      }

      public void GetBufferFunction(short intFunction, ref short intBufferID)
      {
         TraceFuncCall();
         ThrowCOMException("Not supported!");
      }

      public void SetBufferFunction(short intFunction, short intBufferID)
      {
         TraceFuncCall();
         ThrowCOMException("Not supported!");
      }

      /// <summary>
      /// Return the present percent of full-scale output command from the axis’s compensation filter.
      /// </summary>
      /// <returns></returns>
      public short GetCurrentMotorCommand()
      {
         TraceFuncCall();
         ThrowCOMException("Not supported!");
         return 0;
      }

      public short GetMotorMode()
      {
         TraceFuncCall();
         ThrowCOMException("Not supported!");
         return 0;
      }

      /// <summary>
      /// motorMode is a bit field: Set of {disabled, Enabled} e.g. 
      /// 0 => (Disabled, Braked)
      /// 1 => (Enabled, Unbraked)
      /// 2 => (Enabled, Braked)
      /// 3, 4, 5 => Undefined
      /// </summary>
      /// <param name="motorMode"></param>
      public void SetMotorMode(ushort motorMode)
      {
         lock (_lockObject)
         {

            TraceFuncCall(TraceLevel.Verbose, "Motor Mode = " + motorMode);
            IWarp axis = GetCurrentAxis();
            // Any non-zero mode enables the axis. Mode 2 does the same as mode 1, because no brake
            // is set here.
            axis.Enable(motorMode == 0 ? false : true);
         }
      }

      /// <summary>
      /// Hostcomm does not support the GetIOError command.
      /// </summary>
      /// <returns></returns>
      public short GetHostIOError()
      {
         TraceFuncCall(TraceLevel.Verbose, "Not supported.");
         return 0;
      }

      public bool ConnectToAxis(short intAddress, ref Int32 lngBaud)
      {
         TraceFuncCall( TraceLevel.Verbose, "Not supported.");
         // Returns success without connecting. The connection is made by OpenPort.
         return true;
      }

      public void SetupAxisInterface()
      {
         TraceFuncCall(TraceLevel.Verbose, "Not supported.");
      }

      public void SetLimitSwitchMode(ushort newVal)
      {
         TraceFuncCall(TraceLevel.Verbose, "Not supported.");
      }

      public ushort GetLimitSwitchMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public int GetIntegrationLimit()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetIntegrationLimit(int newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public short GetDerivativeTime()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetDerivativeTime(short newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public short GetKaff()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetKaff(short newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public short GetKvff()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetKvff(short newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public short GetKi()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetKi(short newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public short GetKout()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetKout(short newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public short GetKp()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetKp(short newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public short GetKd()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetKd(short newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public UInt16 GetNumberPhases()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetNumberPhases(UInt16 newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetAxisOutSource(Int16 bit, Int16 sourceregister)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetAxisOutSource(ref Int16 bit, ref Int16 sourceregister)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetAxisMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetAxisMode(ushort axisMode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported: SetAxisMode() is obsolete, use SetOperatingMode().");
            ThrowCOMException("Not supported!");
         }
      }

      public int GetIntegral()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public short GetDerivative()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public ushort GetAutoStopMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      /// <summary>
      /// Since in the Warp3Controller the auto-stop mode is always on for 
      /// errors e.g. you don't want the drive to run away even if the client
      /// attempts to set it to 0.
      /// </summary>
      /// <param name="newVal"></param>
      public void SetAutoStopMode(ushort newVal)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported: This command is ignored, set this in the config file.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetProfileMode(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetProfileMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetPosition(int position)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public int GetPosition()
      {
         IWarp axis = null;
         int countsPos = 0;
         lock (_lockObject)
         {
            try
            {
               // A null or disconnected current axis throws inside the try, and the catch then
               // reports the null-axis message.
               axis = GetCurrentAxis();
               countsPos = axis.GetPosition();
            }
            catch
            {
               ThrowCOMException(axis);
            }

            TraceFuncCall(TraceLevel.Info, "Encoder = " + countsPos);
            return countsPos;
         }
      }

      public void SetVelocity(int velocity)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public int GetVelocity()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetStartVelocity(UInt32 velocity)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public UInt32 GetStartVelocity()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetAcceleration(UInt32 acceleration)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public UInt32 GetAcceleration()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetDeceleration(UInt32 deceleration)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public UInt32 GetDeceleration()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetJerk(UInt32 jerk)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public UInt32 GetJerk()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetGearRatio(int ratio)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public int GetGearRatio()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetGearMaster(
         ushort masterAxis,
         byte source)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetGearMaster(
         ref ushort masterAxis,
         ref byte source)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      /// <summary>
      /// The stop mode itself is not configurable for the Warp3; this call
      /// stops the motion of the current axis.
      /// </summary>
      /// <param name="mode"></param>
      public void SetStopMode(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            MMAxis.MMAxisMotionResult result = MMAxis.MMAxisMotionResult.UndefinedError;
            try
            {
               IWarp axis = GetCurrentAxis();
               // The mode is ignored. The call stops the thread's current axis, and a bad result
               // raises an error.
               result = axis.StopMotion();
            }
            catch (Exception e)
            {
               ThrowCOMException(e);
            }

            ThrowCOMExceptionOnBadMotionResult(result);
         }
      }
      public ushort GetStopMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public int GetCommandedPosition()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public int GetCommandedVelocity()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public int GetCommandedAcceleration()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetMotorLimit(ushort limit)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            GetCurrentAxis().SetMotorLimit(limit);
         }
      }

      public ushort GetMotorLimit()
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            return GetCurrentAxis().GetMotorLimit();
         }
      }

      public void SetMotorBias(short bias)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public short GetMotorBias()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetPositionErrorLimit(UInt32 limit)
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            GetCurrentAxis().SetPositionErrorLimit(limit);
         }
      }

      public UInt32 GetPositionErrorLimit()
      {
         lock (_lockObject)
         {
            TraceFuncCall();
            return GetCurrentAxis().GetPositionErrorLimit();
         }
      }

      public void SetSettleTime(UInt16 time)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public UInt16 GetSettleTime()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetSettleWindow(UInt16 window)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public UInt16 GetSettleWindow()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetTrackingWindow(UInt16 window)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public UInt16 GetTrackingWindow()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetMotionCompleteMode(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetMotionCompleteMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void ClearPositionError()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public int GetPositionError()
      {
         lock (_lockObject)
         {
            int error = GetCurrentAxis().GetPositionError();
            TraceFuncCall(TraceLevel.Info, "Posn error = " + error);
            return error;
         }
      }

      public void SetSampleTime(UInt16 time)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public UInt16 GetSampleTime()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetBreakpoint(Int16 breakpointID, Int16 sourceAxis, Int16 action, Int16 trigger)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetBreakpoint(Int16 breakpointID, ref Int16 _sourceAxis, ref Int16 _action, ref Int16 _trigger)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetBreakpointValue(ushort breakpointID, int value)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetBreakpointValue(ushort breakpointID, ref int value)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void Update()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void MultiUpdate(ushort mask)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetInterruptMask(ushort mask)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetInterruptMask()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void ClearInterrupt()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetInterruptAxis()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      private void ResetEventStatusMask(Warp3Core.Magellan.PMDResetEventMask status)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void ResetEventStatus(ushort status)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetEventStatus()
      {
         ushort eventStatus;
         lock (_lockObject)
         {
            IWarp axis = GetCurrentAxis();
            eventStatus = (UInt16)axis.GetEventStatus();
            TraceFuncCall(TraceLevel.Info, "Event status for '" + axis.Name
                                       + "': 0x" + eventStatus.ToString("X"));
            return eventStatus;
         }
      }

      public ushort GetActivityStatus()
      {
         ushort activityStatus;
         lock (_lockObject)
         {
            activityStatus = (UInt16)GetCurrentAxis().GetActivityStatus();
            TraceFuncCall(TraceLevel.Info, "Activity status = 0x" + activityStatus.ToString("X"));
            return activityStatus;
         }
      }

      public void SetSignalSense(ushort sense)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetSignalSense()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }
      private void GetSignalStatus(ref Warp3Core.Magellan.PMDSignalMask signalStatus)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetSignalStatus()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void AdjustActualPosition(int position)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetActualPosition(int position)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public int GetActualPosition()
      {
         lock (_lockObject)
         {
            IWarp axis = GetCurrentAxis();
            Double axisPos = 0;
            MMAxis.MMAxisQueryResult result = axis.GetCurrentPosition(out axisPos);
            if (result != MMAxis.MMAxisQueryResult.OK)
            {
               ThrowCOMException("GetCurrentPosition returned " + result.ToString());
               return 0;
            }

            int countsPos = axis.MmToCounts(axisPos);
            TraceFuncCall(TraceLevel.Info, "Encoder = " + countsPos + " (Axis posn = " + axisPos.ToString("F3") + " mm)");
            return countsPos;
         }
      }

      public void SetActualPositionUnits(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetActualPositionUnits()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetCaptureSource(ushort source)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetCaptureSource()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetEncoderSource(ushort source)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetEncoderSource()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetEncoderModulus(ushort modulus)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetEncoderModulus()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetEncoderToStepRatio(ushort counts, ushort steps)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetEncoderToStepRatio(ref ushort counts, ref ushort steps)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public int GetActualVelocity()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public int GetCaptureValue()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetAuxiliaryEncoderSource(byte mode,
                                            ushort auxillaryAxis)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetAuxiliaryEncoderSource(ref byte mode,
                                            ref ushort auxillaryAxis)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetMotorType(byte type)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public byte GetMotorType()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetMotorCommand(short motorCommand)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public short GetMotorCommand()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public short GetActiveMotorCommand()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetOutputMode(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetOutputMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetPWMFrequency(ushort frequency)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetPWMFrequency()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetCommutationMode(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetCommutationMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetPhaseInitializeMode(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetPhaseInitializeMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetPhasePrescale(ushort scale)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetPhasePrescale()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetPhaseCounts(ushort counts)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetPhaseCounts()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      /// <summary>
      /// Set amount of time to capture current feedback for (1's of ms).
      /// Only used when Phase Initialize Mode of Warp3Controller is 1.
      /// </summary>
      /// <param name="time"></param>
      public void SetPhaseInitializeTime(ushort time)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetPhaseInitializeTime()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetPhaseOffset(ushort offset)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetPhaseOffset()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetPhaseAngle(ushort angle)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetPhaseAngle()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetPhaseCorrectionMode(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetPhaseCorrectionMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void InitializePhase()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public Int16 GetPhaseCommand(ushort phase)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetBufferStart(ushort bufferID, UInt32 address)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetBufferStart(ushort bufferID, ref UInt32 address)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetBufferLength(ushort bufferID, UInt32 length)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetBufferLength(ushort bufferID, ref UInt32 length)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void WriteBuffer(ushort bufferID, UInt32 data)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void ReadBuffer(ushort bufferID, ref UInt32 data)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetBufferWriteIndex(ushort bufferID, UInt32 index)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetBufferWriteIndex(ushort bufferID, ref UInt32 index)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetBufferReadIndex(ushort bufferID, UInt32 index)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetBufferReadIndex(ushort bufferID, ref UInt32 index)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetTraceMode(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetTraceMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetTracePeriod(ushort tracePeriod)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetTracePeriod()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetTraceVariable(ushort variableNumber, ushort traceAxis, ushort variable)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetTraceVariable(ushort variableNumber, ref ushort traceAxis, ref ushort variable)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetTraceStart(Int16 triggerAxis, Int16 condition, Int16 bit, Int16 state)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetTraceStart(ref ushort triggerAxis, ref ushort condition, ref ushort bit, ref ushort state)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetTraceStop(Int16 triggerAxis, Int16 condition, Int16 bit, Int16 state)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void GetTraceStop(ref ushort triggerAxis, ref ushort condition, ref ushort bit, ref ushort state)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetTraceStatus()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public uint GetTraceCount()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }


      /// <summary>
      /// Not supported by the Warp3, I/O data is processed automatically.
      /// </summary>
      /// <param name="data"></param>
      public void WriteIO(ushort data)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Info, "WriteIO() is obsolete for the Warp3 controller.");
         }
      }

      /// <summary>
      /// <para>
      /// Returns the legacy I/O error flags of the current axis. The Warp3
      /// controller only reports the emergency stop flag.
      /// </para>
      /// 
      /// <para>
      /// Legacy flag layout:
      /// [Bit 0  Overload    (1=Yes, 0=No)
      ///  Bit 1  Short Circuit(1=Yes, 0=No)
      ///  Bit 2  Encoder Fault(1=Yes, 0=No)
      ///  Bit 3  Over temp    (1=Yes, 0=No)
      ///  Bit 4  Over heat    (1=Yes, 0=No)
      ///  Bit 5  Emg Stop     (1=Yes, 0=No)]
      /// </para>
      /// </summary>
      /// <returns></returns>
      public ushort ReadIO()
      {
         lock (_lockObject)
         {
            // Only EmgStop is ever set. The other flags are always 0.
            ReadIOErrorFlags ioflags = 0x0;
            String strBits = "";

            IWarp axis = GetCurrentAxis();

            bool bflag;
            ThrowCOMExceptionOnBadQueryResult(axis.GetEmergencyStop(out bflag));
            if (bflag)
            {
               ioflags |= ReadIOErrorFlags.EmgStop;
               strBits += "EStop ";
            }

            // For now we only report emergency stop but this object API can be extended with other error
            // flags.
            TraceFuncCall(TraceLevel.Info, "Axis '" + axis.Name + "' ReadIO() result: " + strBits);

            // Values fit in a byte. An emergency stop returns 0x20 (32), and no emergency stop
            // returns 0.
            return (byte)ioflags;
         }
      }
      public ushort ReadAnalog(ushort portID)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public bool Reset()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return false;
         }
      }

      public void NoOperation()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      private uint GetVersion32()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      /// <summary>
      /// Returns the version string of this library.
      /// </summary>
      /// <returns></returns>
      public string GetVersion()
      {
         // A fixed string that does not follow the assembly version traced at load.
         return "Warp3COM V1.0.0.1";
      }

      public ushort GetInstructionError()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetSerialPortMode(
         tagBaud baud,
         tagParity parity,
         tagStopBits stopBits,
         Int16 protocol,
         Int16 multiDropID)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public uint GetTime()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      /// <summary>
      /// Not supported for the Warp3 motion controller.
      /// </summary>
      /// <returns></returns>
      public uint GetChecksum()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetStepRange(ushort range)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetStepRange()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public ushort GetDriveStatus()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetBreakpointUpdateMask(ushort breakpointID, ushort mask)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetBreakpointUpdateMask(ushort breakpointID)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public int GetPositionLoopValue(Warp3Core.Magellan.PMDPositionLoopValueNode parameter)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public ushort GetActiveOperatingMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void RestoreOperatingMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public void SetCurrentControlMode(ushort mode)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetCurrentControlMode()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public ushort GetBusVoltage()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetOverTemperatureLimit(ushort limit)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetOverTemperatureLimit()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public ushort GetTemperature()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void ClearDriveFaultStatus()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetDriveFaultStatus()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetUpdateMask(ushort mask)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetUpdateMask()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }

      public void SetCurrentLoop(
         Warp3Core.Magellan.PMDCurrentLoop phase,
         Warp3Core.Magellan.PMDCurrentLoopParameter parameter,
         ushort value)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetCurrentLoop(Warp3Core.Magellan.PMDCurrentLoop phase,
                                   Warp3Core.Magellan.PMDCurrentLoopParameter parameter)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }
      private int GetCurrentLoopValue(
         Warp3Core.Magellan.PMDCurrentLoopValuePhase phase,
         Warp3Core.Magellan.PMDCurrentLoopValueNode node)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }
      public void SetDefault(ushort variable, uint value)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public uint GetDefault(ushort variable)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }
      private void SetFOC(
         Warp3Core.Magellan.PMDFOC loop,
         Warp3Core.Magellan.PMDFOCParameter parameter, 
         ushort value)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      private ushort GetFOC(Warp3Core.Magellan.PMDFOC loop,
                            Warp3Core.Magellan.PMDFOCParameter parameter)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }
      private int GetFOCValue(
         Warp3Core.Magellan.PMDFOC loop,
         Warp3Core.Magellan.PMDFOCValueNode node)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }
      public void SetFaultOutMask(Warp3Core.Magellan.PMDEventMask mask)
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
         }
      }

      public ushort GetFaultOutMask()
      {
         lock (_lockObject)
         {
            TraceFuncCall(TraceLevel.Verbose, "Not supported.");
            ThrowCOMException("Not supported!");
            return 0;
         }
      }
      #endregion IMMController Members

      protected Dictionary<string, Dictionary<string, string>> ConfigData
      {
         get
         {
            return _configData;
         }
         set
         {
            _configData = value;
         }
      }
      /// <summary>
      /// This is the first and main method to 'try' to load the axis configurations
      /// based on the Warp3COM.xml file which refers to the named file or default location
      /// path.
      /// </summary>
      /// <returns></returns>
      private bool CreateMM4ComponentsForLegacyDLL()
      {
         string configFile;
         List<MMCmp.MMComponentConfiguration> slaveList;
         string configPath, strooe, dbg;

         //
         // For now we can only assume one connection per instance couldn't use
         // Port as an array index since there are only twelve axis connections.
         //
         if (!_addressConfigLoaded)
         {
            // Get the location of Warp3COM.xml.
            configFile = ApplicationStartupPath + "\\config\\Warp3COM.XML";
            if (!File.Exists(configFile))
            {
               // A modal dialog is shown while _lockObject is held, and OpenPort then returns
               // false.
               MessageBox.Show("The required Warp3COM.XML configuration file '" + configFile
                                 + "' could not be found.",
                               "Warp3COM.DLL");
               return false;
            }
            Trace.WriteLine("Loading device configuration file '" + configFile + "'");

            // Create a dictionary to hold the custom settings, specifically the location
            // of the directory where the axis configuration files reside.
            ConfigData = new Dictionary<string, Dictionary<string, string>>();

            // No components and therefore no connections yet.
            // Load the slave iminenia from the xml.
            slaveList = MMCmp.MMComponentConfigurationFileReader.LoadComponentConfigurations(
               configFile, MMCmp.MMComponentConfiguration.DefaultComponentNodeNames, ConfigData);

            // Next load the axis configurations.
            Trace.WriteLine("Warp3COM.XML configuration file read.");

            configPath = MMCmp.MMComponentConfigurationFileReader.TryGetCustomValue(
                             ConfigData, APPLICATION_TAG, CONFIG_DIR_TAG);

            // An empty ConfigDir falls back to the startup config folder. A non-empty path that
            // does not exist fails the load instead.
            if (String.IsNullOrEmpty(configPath))
            {
               configPath = ApplicationStartupPath + "\\config";
               Trace.WriteLine("No path for the axis configuration files was specified in the Warp3COM.XML"
                                 + " configuration file so the default location will be used: " + configPath);
            }
            else
            {
               if (!Directory.Exists(configPath))
               {
                  Trace.WriteLine("The path for the axis configuration files specified in the Warp3COM.XML"
                                    + " configuration file does not exist: " + configPath);
                  return false;
               }
            }

            // Create the axis components.
            ComponentInfo.CreateLegacyAxisArray(slaveList, ref _dllComponentInfo, configPath);

            // And setup the other application level custom values
            string sI = MMCmp.MMComponentConfigurationFileReader.TryGetCustomValue(
                   ConfigData, APPLICATION_TAG, IO_EXCEPTIONS_TAG, "false").ToLower();

            bool bIE;
            // An IOExceptions value that does not parse turns exceptions off.
            if (!bool.TryParse(sI, out bIE))
            {
               bIE = false;
            }
            _ioExceptions = bIE;

            dbg = MMCmp.MMComponentConfigurationFileReader.TryGetCustomValue(
               ConfigData, APPLICATION_TAG, DEBUGOUTPUT_TAG);
            Trace.WriteLine("Parse trace level setting: " + dbg);
            // A missing or unparsable DebugOutput resets the shared trace level to Error for every
            // instance.
            if (!Enum.TryParse(dbg, out _traceLevel))
            {
               _traceLevel = TraceLevel.Error;
               Trace.WriteLine("Parsing trace level setting failed!");
            }

            // Set before the connections are opened. If opening fails, a retry reopens the
            // connections without reading the XML again.
            _addressConfigLoaded = true;

            TraceMsg(TraceLevel.Info, String.Format("Legacy network for {0} Axes/Components.",
                                                    slaveList.Count));

            // Print out a description of all axes loaded.
            foreach (ComponentInfo compInfo in _dllComponentInfo)
            {
               if (compInfo != null)
               {
                  TraceMsg(TraceLevel.Info, compInfo.GetDescription());
               }
            }
         }


         // Create the position mapped I/O component if it doesn't already exist.
         if (OpenComponentConnections())
         {
            if (!_virtualIOComponentCreated)
            {
               // Created only after every enabled component has connected. A failure here leaves
               // the flag false, so the next OpenPort tries again.
               if (ComponentInfo.CreateLegacyVirtualIO(_dllComponentInfo, useIOConfiguration: false))
               {
                  _virtualIOComponentCreated = true;
               }
               else
               {
                  return false;
               }
            }


            // Show the setup upon opening the port if requested
            strooe = MMCmp.MMComponentConfigurationFileReader.TryGetCustomValue(
                  ConfigData, APPLICATION_TAG, SHOWSETUP_TAG).ToLower();
            // Only the exact text "true", in any case, shows the setup.
            if (strooe == "true")
            {
               ShowSetup();
            }

            return true;
         }

         return false;
      }

      /// <summary>
      /// Open the connection of every enabled component; fails on the first
      /// component that cannot be connected.
      /// </summary>
      /// <returns></returns>
      private bool OpenComponentConnections()
      {
         // Stops at the first failure. Components before it stay connected and those after it are
         // not tried.
         foreach (ComponentInfo c in _dllComponentInfo)
         {
            if (c != null)
            {
               IWarp comp = c.Warp3Component;
               if (comp != null && comp.ComponentConfiguration.Enabled == true)
               {
                  string info = "'" + comp.ComponentConfiguration.Name + "' at " + comp.ComponentConfiguration.ConnectionType
                                       + "/" + comp.ComponentConfiguration.Connection;
                  // If the config file was not specific about the address of the file then assume the xml file
                  // directory is appropriate.
                  if (String.IsNullOrEmpty(comp.ComponentConfiguration.IniFileFolder))
                  {
                     // With no ConfigDir set, the folder comes from TryGetCustomValue's result for
                     // a missing value.
                     comp.ComponentConfiguration.IniFileFolder = MMCmp.MMComponentConfigurationFileReader.TryGetCustomValue(
                                                                    ConfigData, APPLICATION_TAG, CONFIG_DIR_TAG);

                  }
                  if (comp.OpenComponentConnection(_componentConnectionHelperList))
                  {
                     TraceMsg(TraceLevel.Verbose, "  Axis " + info + " connected.");
                     // If the helper returned is not null it can be added to the list if we have a reference,
                     // if we do not then this is a second attempt to call open.
                     MMC.IMMComponentConnection helper = comp.ComponentConnection;
                     // A null helper is not added to the list. The comment above says this happens
                     // on a second call to open.
                     if (helper != null)
                     {
                        _componentConnectionHelperList.Add(helper);
                     }
                  }
                  else
                  {
                     MessageBox.Show("Failed to connect to axis " + info + 
                                       ". Hint: " + comp.LastErrorMessage, "Warp3COM.DLL");
                     return false;
                  }
               }
            }
         }

         return true;
      }

      private void CloseComponentConnections()
      {
         // Tell each axis to close it's connection...in some cases 
         // it will not be the actual IP connection but an interface derived from 
         // the Warp3BridgeController such as the LegacyWarp3Controller so we don't
         // have to directly address that we shut down the line with the last axis.

         foreach (ComponentInfo c in _dllComponentInfo)
         {
            if (c != null)
            {
               IWarp comp = c.Warp3Component;
               // Only enabled components are closed, just as only enabled ones were opened.
               if (comp != null && comp.ComponentConfiguration.Enabled == true)
               {
                  comp.CloseComponentConnection();
               }
            }
         }
      }

      private int GetMaxNumComponents()
      {
         return _dllComponentInfo.Length;
      }

      public string[] GetVirtualIOMap()
      {
         string[] res = new string[] { };
         Warp3MappedIOComponent virtualIOComp = 
            (Warp3MappedIOComponent)ComponentInfo.GetValidIOObject(GetMaxNumComponents() - 1, _dllComponentInfo);
         if (virtualIOComp != null)
         {
            // Inputs come first and outputs second. With 4 I/Os, indexes 0 to 3 hold the input
            // labels and 4 to 7 the output labels.
            res = new string[virtualIOComp.GetNumIOs() * 2];
            for (int i = 0; i < virtualIOComp.GetNumIOs(); ++i)
            {
               res[i] = virtualIOComp.GetInputLabel(i);
               res[i + virtualIOComp.GetNumIOs()] = virtualIOComp.GetOutputLabel(i);
            }
         }

         return res;
      }

      /// <summary>
      /// During initialization Homing is required if the parameters are read
      /// from a file or supplied directly and not from the chip's non-volatile
      /// memory, and if absolute positions are required. 
      /// </summary>
      /// <returns></returns>
      public bool HomeAxis(int iAddress)
      {
         bool ok = false;
         string err = "";
         MMAxis.MMAxisStatusEventHandler statusEventHandler = null;
         MMAxis.MMAxisMotionResult action = MMAxis.MMAxisMotionResult.UndefinedError;
         IWarp axis = null;

         // Takes no lock, so another thread can run API calls while homing pumps messages.
         try
         {
            TraceFuncCall(TraceLevel.Info, "Address = " + iAddress);
            axis = GetValidAxisObject(iAddress);
            //
            // NOTE!!!  The old Warp3COM.DLL HomeAxis() command allowed various inputs to be
            // varied: short dir, double velocity, double accel, double decel, int timeout,
            // and bool useHomeOnLimit.  However, the new Warp3 HomeAxis() is configurable
            // using components with the motion configuration file so all of these settings
            // are ignored.
            //
            TraceMsg(TraceLevel.Verbose, "   HomeAxis() parameters are obsolete, using configuration values.");

            _progressDlg.Show("Home Axis '" + axis.Name + "'", false, 100);
            statusEventHandler = new MMAxis.MMAxisStatusEventHandler(UpdateHomingMessage);
            // The handler is detached below on every path. This keeps one UpdateHomingMessage
            // subscription per call.
            axis.axisStatusEventHandler += statusEventHandler;
            action = axis.Home();
            err = action.ToString();
            ok = (action == MMAxis.MMAxisMotionResult.OKReady);
         }
         catch (Exception e)
         {
            ok = false;
            err = e.Message;
         }

         if (axis != null && statusEventHandler != null)
         {
            axis.axisStatusEventHandler -= statusEventHandler;
         }
         // The dialog is closed even after a failure, and before the exception is thrown.
         _progressDlg.Close();

         if (!ok)
         {
            // Only the text is kept. The original exception object is not passed on.
            ThrowCOMException(err);
         }

         return true;
      }

      #region Axis Overrides
      private bool OverrideAxisSettingsFromEnvironmentVariable(
         IWarp axis,
         out double extraTimeoutValue,
         out int motorOutputLimit)
      {
         string overrideEnvVar = axis.ComponentConfiguration.GetConfigurationValue(AXIS_OVERRIDE_TAG);
         motorOutputLimit = 0;
         extraTimeoutValue = 0;
         if (!String.IsNullOrEmpty(overrideEnvVar))
         {
            // Get the string value of any environment variable.
            // Format e.g.  Warp3COMOverrideString = Warp3COMOverride,600.0,5000 
            string warp3COMOverrideString = Environment.GetEnvironmentVariable(overrideEnvVar);
            // A missing variable becomes an empty string, which splits into one part and is
            // rejected below.
            string[] substrings = (warp3COMOverrideString ?? "").Split(',');
            // The value needs exactly three comma-separated parts, with the tag first, for example
            // "Warp3COMOverride,600.0,5000" gives timeout 600.0 and limit 5000.
            if (substrings.Length == 3)
            {
               // The Override 'flag' must be first and then the extra timeout and the motor output limit...
               if (substrings[0] == AXIS_OVERRIDE_TAG)
               {
                  TraceMsg(TraceLevel.Verbose, "Parsing '" + axis.Name + "' environment variable override.");
                  // axis-specific request to extend timeout value for tuning
                  extraTimeoutValue = double.Parse(substrings[1]);

                  // axis-specific request to extend or retract the motor output DAC limit
                  motorOutputLimit = Int32.Parse(substrings[2]);

                  // Warp3COMOverride has been parsed successfully: return true
                  return true;
               }
            }
         }

         // Warp3COMOverride does not exist or properly formatted
         return false;
      }
      #endregion

      #region Private Structures
      /// <summary>
      /// Bit positions match the legacy layout described at ReadIO.
      /// </summary>
      [Flags]
      private enum ReadIOErrorFlags : byte
      {
         Overload    = 0x01,
         ShortCircuit= 0x02,
         EncoderFault= 0x04,
         OverTemp    = 0x08,
         OverHeat    = 0x10,
         EmgStop     = 0x20
      }
      #endregion
   }
}
