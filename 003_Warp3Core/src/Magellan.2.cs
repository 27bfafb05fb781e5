/*
 * Loads the embedded motion-control library and wraps its per-axis calls with locking, error
 * capture, optional timeout retry and verbose timing. The static constructor runs
 * UnpackMagellianBinaryToTempFolder once. That method copies the first manifest resource ending in
 * Magellan.dll into a new, randomly named temp folder, loads it and registers the handle with
 * StaticLibraryDisposal; if this fails, the type cannot be used. Each command method then works
 * under the instance's LockObject in a fixed order: InitCmdTimer, the native call with its status
 * passed to SetPMDError, in most methods a single retry decided by IsLastCmdTimeoutErrorRetry, and
 * then ProcessCmdResult, which throws on any nonzero status. LastCommandError,
 * LastCommandErrorMessage and LastCommandErrorFuncName are instance state that these steps share
 * and that every command overwrites.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Warp3Core
{
    /// <summary>
    /// Abstract helper base class for Magellan motion library methods and settings wrapping.
    /// Mainly it ensures the library is properly loaded with its static method:
    /// <see cref="UnpackMagellianBinaryToTempFolder(ref string)"/>
    /// </summary>
    public abstract partial class Magellan
    {
        /// <summary>
        /// Handle of the motion library loaded from the temporary folder
        /// </summary>
        static protected IntPtr magellanLibraryHandle = IntPtr.Zero;

        /// <summary>
        /// Points to the temporary folder where the motion library is unpacked into
        /// </summary>
        static protected string tempUMBinPath = "";

        /// <summary>
        /// Unpacks the Magellian motion control library (DLL in this state) to the user's temp
        /// folder path and loads it. The temp folder name holds a random token, so that each
        /// unpacking gets its own copy of the library. No guarantee is made that the path is not
        /// hijacked and replaced with a false or malware version of the library there.
        /// </summary>
        /// <param name="outputPath">if pass, gets the output path of the extracted and loaded DLL</param>
        /// <returns>true if successful, false if not</returns>
        static protected bool UnpackMagellianBinaryToTempFolder(ref string outputPath)
        {
            // Cleared first, so when no resource matches and the method returns false, the
            // caller's variable is left as an empty string.
            outputPath = "";

            var systemAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            string[] cminstLibraryResourcenames = systemAssembly.GetManifestResourceNames();

            // Only the first resource in manifest order whose name matches is used, because the
            // method returns from inside the loop once it has loaded it.
            foreach (var resname in cminstLibraryResourcenames)
            {

                // The match ignores case: with a null culture, EndsWith compares using the current
                // culture.
                if (resname.EndsWith("Magellan.dll", true, null))
                {
                    // The loop draws new random tokens until the path names neither an existing
                    // directory nor an existing file, so each unpack gets its own fresh folder.
                    do
                    {
                        tempUMBinPath = Path.Combine(Path.GetTempPath(), "Warp3."
                            + NewFolderToken());
                    }
                    while (Directory.Exists(tempUMBinPath) || File.Exists(tempUMBinPath));

                    // The target file name comes from UMBIN_FILENAME, not from the resource name,
                    // so the loaded file name is the same whichever resource matched.
                    Directory.CreateDirectory(tempUMBinPath);

                    string targetFile = Path.Combine(tempUMBinPath,
                        UMBIN_FILENAME);
                    // Because outputPath is a ref parameter, the caller's variable already names
                    // the target file even if the copy or the load below throws.
                    outputPath = targetFile;

                    // Resource need unpacking
                    var stm = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resname);

                    // Copy the assembly to the temporary file
                    try
                    {

                        // The copy uses 4096-byte chunks; for example, a 10000-byte resource is
                        // written as 4096, 4096 and 1808 bytes.
                        using (Stream outFile = File.Create(targetFile))
                        {
                            const int sz = 4096;
                            byte[] buf = new byte[sz];
                            while (true)
                            {
                                int nRead = stm.Read(buf, 0, sz);
                                // Read returns 0 at the end of the stream, which ends the loop;
                                // any positive count is written out exactly as read.
                                if (nRead < 1)
                                {
                                    break;
                                }

                                outFile.Write(buf, 0, nRead);
                            }

                            outFile.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        // The warning is traced and the same exception is rethrown with its
                        // original stack, so the caller, normally the static constructor, still
                        // fails; the finally block disposes the resource stream either way.
                        Trace.WriteLine("Warning: Could not unpack resources: " + e.Message);
                        throw;
                    }
                    finally
                    {
                        if (stm != null)
                        {
                            stm.Dispose();
                        }
                    }

                    magellanLibraryHandle = IntPtr.Zero;
                    // If LoadLibrary fails, the field holds zero, which the check below turns into
                    // an exception carrying the hex Win32 error code and the target path.
                    magellanLibraryHandle = LoadLibrary(targetFile);

                    if (IntPtr.Zero == magellanLibraryHandle)
                    {
                        var errmsg = "Failed to unpack resources (0x"
                            + Marshal.GetLastWin32Error().ToString("X") + ") " + targetFile;
                        Trace.WriteLine(errmsg);
                        throw new Exception(errmsg);
                    }

                    uint major = 0;
                    uint minor = 0;

                    // This is the first call through the newly loaded library; the version numbers
                    // are only written to the trace.
                    PMDGetCMotionVersion(ref major, ref minor);
                    Trace.WriteLine((string.Format("Warp3 core library ver {0}.{1} loaded successfully.", major, minor)));
                    // The handle, file name and folder are handed to the StaticLibraryDisposal
                    // singleton, which also supplies the LockCount that the finalizer traces.
                    StaticLibraryDisposal.Instance.LibraryHandle = magellanLibraryHandle;
                    StaticLibraryDisposal.Instance.LibraryName = UMBIN_FILENAME;
                    StaticLibraryDisposal.Instance.LibraryPath = tempUMBinPath;
                    return true;
                }
            }

            // Reached only when no manifest resource name ends in Magellan.dll; nothing is created
            // or loaded in that case.
            return false;
        }

        /// <summary>
        /// Eight bytes from the cryptographic random generator are read as a UInt64 and written in
        /// decimal, so the token is 1 to 20 digits long and goes after "Warp3." in the folder name.
        /// </summary>
        private static string NewFolderToken()
        {
            var bytes = new byte[8];
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }

            return BitConverter.ToUInt64(bytes, 0).ToString();
        }

        protected string LastCommandErrorMessage { get; private set; }
        /// <summary>
        /// Written only when a command fails, from the stack frame two levels above
        /// UpdateCmdResult; successful commands leave the previous value in place.
        /// </summary>
        protected string LastCommandErrorFuncName { get; private set; }
        protected MagellanErrorCode LastCommandError { get; set; }
        /// <summary>
        /// Updated only when verbose axis tracing is on and a stopwatch was running; otherwise it
        /// keeps its last measured value.
        /// </summary>
        public long LastCommandDurationMs { get; protected set; }
        public int MaxComTransactionTimeMs { get; protected set; }

        /// <summary>
        /// Lock object for object derivatives of the <see cref="Magellan"/> API helper to ensure a
        /// given derived instance can only execute one command at a time.
        /// </summary>
        protected object LockObject { get; set; }

        /// <summary>
        /// Starts as "?" from the instance constructor and appears in traces, in the hard-fault
        /// message and in FormatTimespanAndName.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// If true, then invoke a timeout error retry sequence in cases where a command timeout
        /// occurs to a direct command where that makes sense at the API layer (prefer limited,
        /// configured retry attempts along with halt and logging). Such direct commands would be
        /// those expected to report the specified error and do not read program state. If false,
        /// then a higher level of situational or operation-specific retry management is presumed to
        /// be in use.
        /// </summary>
        public bool RetryOnTimeout { get; set; }

        /// <summary>
        /// Public and not readonly, so any code can change this value for all instances at once.
        /// </summary>
        public static uint DEFAULT_ETHERNET_PORT = 40100;

        /// <summary>
        /// Assigned once, when the type is initialized, and shared by every instance;
        /// FormatTimespanAndName measures elapsed seconds from this moment.
        /// </summary>
        protected static DateTime ctorDateTime = DateTime.Now;

        /// <summary>
        /// Static constructor for <see cref="Magellan"/>. Ensures that the core library is unpacked and loaded
        /// </summary>
        static Magellan()
        {
            Trace.WriteLine("Marshaling Warp3 resources.");

            var stgScratch = "";
            // This runs once, before the first use of the type. If it throws, the runtime wraps
            // the exception in a TypeInitializationException, and every later access to Magellan
            // fails the same way.
            if (UnpackMagellianBinaryToTempFolder(ref stgScratch))
            {
                Trace.WriteLine("  Core library unpacked successfully: " + stgScratch);
            }

            else
            {
                // stgScratch is always empty here, because the unpack returns false only after
                // clearing it and finding no matching resource.
                throw new Exception("Failed on static CWarp3() resources, intended output: "
                    + stgScratch);
            }

            var assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            Trace.WriteLine("Warp3Core.DLL Version " + assemblyVersion);
        }

        protected Magellan()
        {
            // A null stopwatch means no command is being timed; InitCmdTimer creates one only when
            // verbose axis tracing is on.
            commandStopwatch = null;
            // The lock object belongs to this instance, so commands are serialized per instance;
            // two separate instances can call into the native library at the same time.
            LockObject = new object();
            Name = "?";
            RetryOnTimeout = false;
        }

        /// <summary>
        /// Clears the lock object and traces the instance name together with
        /// StaticLibraryDisposal's current LockCount at verbose axis level.
        /// </summary>
        ~Magellan()
        {
            LockObject = null;
            TraceMsg(MagellanTraceMsgLevel.AxisVerbose, "Magellan core instance '{0}' (lock count {1}) finalizing.",
                Name, StaticLibraryDisposal.Instance.LockCount);
        }

        /// <summary>
        /// Initialization of timer if command timing enabled
        /// </summary>
        protected void InitCmdTimer()
        {
            // Timing is skipped entirely unless verbose axis tracing is on, so an existing
            // stopwatch is not restarted at other trace levels.
            if (!IsTraceLevelAxisVerbose())
            {
                return;
            }

            if (commandStopwatch == null)
            {
                // A new stopwatch is created when none exists, which happens after every
                // UpdateCmdResult that reported a duration, because that call sets the field back
                // to null.
                commandStopwatch = new Stopwatch();
            }

            commandStopwatch.Reset();
            commandStopwatch.Start();
        }

        public void SetPMDError(uint funcRet)
        {
            // Only the low 16 bits of the native status are kept; for example, 0x10005 becomes 5.
            // Enum.GetName returns null for a value the enum does not define.
            LastCommandError = (MagellanErrorCode)(ushort)funcRet;
            LastCommandErrorMessage = Enum.GetName(typeof(MagellanErrorCode), LastCommandError);
        }

        public bool IsThisLastCmdError(MagellanErrorCode testCode)
        {
            return testCode == LastCommandError;
        }

        /// <summary>
        /// Identify timeout errors, potentially retry the last operation if enabled, and return
        /// true if the last command was a timeout condition
        /// </summary>
        /// <returns>true if last command was some sort of time-out condition</returns>
        public bool IsLastCmdTimeoutErrorRetry(bool prepareForRetry = true)
        {
            // Six status codes count as timeouts: event poll, transmit, receive, command status,
            // wait-ready and sync.
            var timeoutError = LastCommandError == MagellanErrorCode.EventPollTimeout ||
                LastCommandError == MagellanErrorCode.XmitTimeout ||
                LastCommandError == MagellanErrorCode.RcvTimeout ||
                LastCommandError == MagellanErrorCode.CmdStatusTimeout ||
                LastCommandError == MagellanErrorCode.WaitReadyTimeout ||
                LastCommandError == MagellanErrorCode.SyncTimeout;

            if (timeoutError)
            {
                // Passing prepareForRetry as false skips the logging, the wait and the timer
                // restart, but the method returns the same value.
                if (prepareForRetry && RetryOnTimeout)
                {
                    // Called with an empty format so that it records the failing function name and
                    // stops the stopwatch; this fills LastCommandDurationMs for the message below
                    // when verbose timing ran.
                    UpdateCmdResult("");
                    TraceMsg(MagellanTraceMsgLevel.Info,
                        "Timeout on " + LastCommandErrorFuncName + ", "
                        + LastCommandDurationMs + " ms, " + LastCommandErrorMessage);

                    // Waits _retryWaitMs and then restarts the command timer, so the retried call
                    // is timed on its own.
                    System.Threading.Thread.Sleep(_retryWaitMs);
                    InitCmdTimer();
                }
            }

            // Returns true only for a timeout while RetryOnTimeout is set. Callers then reissue
            // the native call exactly once, and the second status replaces the first through
            // SetPMDError.
            return timeoutError && RetryOnTimeout;
        }
        /// <summary>
        /// Any status other than MagellanErrorCode.OK counts as an error, including codes that have
        /// no enum name.
        /// </summary>
        public bool IsLastCmdError()
        {
            return !IsThisLastCmdError(MagellanErrorCode.OK);
        }

        /// <summary>
        /// Each character of formatCode controls the argument at the same position: only 'X' or 'x'
        /// gives hex, and every other character, such as 'd', gives the plain default format.
        /// </summary>
        protected string DefaultParamString(string formatCode, params object[] args)
        {
            var result = "";
            var formatParam = false;

            // Arguments beyond the length of formatCode get the plain format, and extra format
            // characters are ignored. For example, "X" with (255, 7) builds " 0x{0:X} {1}", which
            // yields " 0xFF 7".
            for (int i = 0; i < args.Length; i++)
            {
                formatParam = false;
                if (formatCode.Length > i)
                {
                    if (formatCode[i] == 'X' || formatCode[i] == 'x')
                    {
                        formatParam = true;
                    }
                }

                if (formatParam)
                {
                    result = result + " 0x{" + i + ":X}";
                }

                else
                {
                    result = result + " {" + i + "}";
                }
            }

            // With no arguments the format string is empty and the result is "". Each piece starts
            // with a space so it can be appended directly after a function name.
            return string.Format(result, args);
        }

        protected string FormatTimespanAndName()
        {
            // Gives the seconds elapsed since type initialization, formatted by TIMESTAMP_FORMAT,
            // followed by the instance name in quotes.
            return (DateTime.Now - ctorDateTime).TotalSeconds.ToString(TIMESTAMP_FORMAT)
                + " Warp3 '" + Name +"'";
        }

        /// <summary>
        /// Records the calling function name on error and, with verbose axis tracing enabled,
        /// emits the command timing and result
        /// </summary>
        /// <param name="formatCode">
        /// one letter per arg; 'X' or 'x' formats that arg as hex. Used as the text itself when
        /// no args are given</param>
        /// <param name="args">passed to base DefaultParamString in order and parsing codes as given</param>
        /// <returns></returns>
        protected StackTrace UpdateCmdResult(string formatCode = "", params object[] args)
        {
            StackTrace trace = null;
            if (LastCommandError != 0)
            {
                // The stack trace is built only on error. Frame 0 is this method and frame 1 is
                // ProcessCmdResult or IsLastCmdTimeoutErrorRetry, so frame 2 is the command
                // method, such as SetPosition.
                trace = new StackTrace();
                var m = trace.GetFrame(2).GetMethod();
                LastCommandErrorFuncName = m.Name;
            }

            // Verbose timing enablement
            if (!IsTraceLevelAxisVerbose())
            {
                // Without verbose axis tracing this returns null, even when a stack trace was just
                // built for the error.
                return null;
            }

            string durationString = "";
            // The stopwatch is consumed here and set to null, so each timed command reports its
            // duration once, and a second call without InitCmdTimer reports no duration.
            if (commandStopwatch != null)
            {
                commandStopwatch.Stop();
                LastCommandDurationMs = commandStopwatch.ElapsedMilliseconds;
                durationString = (LastCommandDurationMs).ToString() + " ms, ";
                commandStopwatch = null;
            }

            // Emit command processing timing-specific verbose trace for motion lib calls
            TraceMsg(MagellanTraceMsgLevel.AxisVerbose, LastCommandErrorFuncName +
                (((args != null) && (args.Length > 0)) ? DefaultParamString(formatCode, args) : formatCode)
                + ", " + durationString + LastCommandErrorMessage);
            return trace; // allow deriv classes to dig into the stack as needed
        }

        /// <summary>
        /// To process command results given the format param code of the called command, e.g.
        /// "d" for decimal or "X" for hex output.
        /// </summary>
        /// <param name="formatCode"></param>
        /// <param name="args"></param>
        /// <returns>true, in event success when directly called at the end of a given command
        /// method</returns>
        protected bool ProcessCmdResult(string formatCode = "", params object[] args)
        {
            // The status must already be stored by SetPMDError, because this only reads
            // LastCommandError and never calls the library for a status.
            UpdateCmdResult(formatCode, args);

            // Standard command status checking error handling and logging
            if (LastCommandError != 0)
            {
                // The Win32 error code is read before the hard-fault query and the tracing, so
                // those later calls cannot change it.
                var winerr = Marshal.GetLastWin32Error().ToString("X");
                const string format = "Controller '{0}'" +
                    " encountered a hard fault and will need to be power-cycled to clear it: {1}";

                // Special necessarley case for hard fault, for which it needs power cycling. This
                // description text is traced before the standard error is thrown below
                if (LastCommandError == MagellanErrorCode.MP_HardFault)
                {
                    // For a hard fault, the value from GetDriveFaultStatus is formatted into an
                    // error trace before the general exception below is thrown.
                    var statusmask = GetDriveFaultStatus();
                    var errmsg = String.Format(format, Name, statusmask);
                    TraceMsg(MagellanTraceMsgLevel.Error, errmsg);
                }

                if (LastCommandErrorMessage == null)
                {
                    LastCommandErrorMessage = "<none>";
                }

                // The exception text combines the error name, the failing function, the Win32 code
                // and the local time. The method therefore returns true only on success and throws
                // in every other case.
                throw new Exception("Error: " + LastCommandErrorMessage +
                    ", Func: " + LastCommandErrorFuncName +
                    ", Win32: " + winerr + ", Date: " +  DateTime.Now + " ");
            }

            return true;
        }

        protected static uint PMD_IP4_ADDR(byte a, byte b, byte c, byte d)
        {
            // Packs four bytes with a in bits 24 to 31 and d in bits 0 to 7. The & 255u masks
            // change nothing for byte inputs, so the result equals CreateIPAddress.
            return ((a & 255u) << 24) | ((b & 255u) << 16) | ((c & 255u) << 8) | (d & 255u);
        }

        protected static void GET_SERIALPORTMODE(ushort serialmode, ref ushort baud,
            ref ushort parity, ref ushort stopbits, ref ushort protocol, ref ushort address)
        {
            // Splits the word into bit fields: baud in bits 0 to 3, parity in bits 4 and 5,
            // stopbits in bit 6, protocol in bits 7 and 8, and address in bits 11 to 15. For
            // example, 4179 gives baud 3, parity 1, stopbits 1, protocol 0 and address 2.
            baud = (ushort)(serialmode & 0x0F);
            parity = (ushort)((serialmode & 0x30) >> 4);
            stopbits = (ushort)((serialmode & 0x40) >> 6);
            protocol = (ushort)((serialmode & 0x180) >> 7);
            address = (ushort)((serialmode & 0xF800) >> 11);
        }

        protected static void SET_SERIALPORTMODE(ref ushort serialmode, ushort baud, ushort parity, ushort stopbits,
            ushort protocol, ushort address)
        {
            // Reverses GET_SERIALPORTMODE without masking, so each value must already fit its
            // field width. For example, baud 3, parity 1, stopbits 1, protocol 0 and address 2
            // give 3 + 16 + 64 + 4096 = 4179.
            serialmode = (ushort)((baud) | (parity << 4) | (stopbits << 6) | (protocol << 7) | (address << 11));
        }

        protected internal static uint CreateIPAddress(byte a, byte b, byte c, byte d)
        {
            return (uint)a << 24 | (uint)b << 16 | (uint)c << 8 | d;
        }

        protected internal static uint CreateIPAddress(byte[] baAddr)
        {
            // Uses the first four elements only. A shorter array throws IndexOutOfRangeException,
            // and any extra elements are ignored.
            return CreateIPAddress(baAddr[0], baAddr[1], baAddr[2], baAddr[3]);
        }

        public void SetProfileMode(PMDProfileMode mode)
        {
            // This is the shared command pattern: lock, start the timer, store the status, retry
            // once if IsLastCmdTimeoutErrorRetry allows it, and let ProcessCmdResult throw on a
            // remaining error. The "X" code traces the mode in hex.
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetProfileMode(axisHandle.GetHandle(), (ushort)mode));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetProfileMode(axisHandle.GetHandle(), (ushort)mode));
                ProcessCmdResult("X", mode);
            }
        }

        protected PMDProfileMode GetProfileMode()
        {
            ushort profilemode;
            lock (LockObject)
            {
                // The out value starts at zero so the trace and the cast have a defined value even
                // if the native call writes nothing.
                profilemode = 0;
                InitCmdTimer();
                SetPMDError(PMDGetProfileMode(axisHandle.GetHandle(), ref profilemode));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetProfileMode(axisHandle.GetHandle(), ref profilemode));
                ProcessCmdResult("X", profilemode);

                // The raw 16-bit value is cast to PMDProfileMode as read, with no check that it
                // names a defined member.
                return ((PMDProfileMode)profilemode);
            }
        }

        protected void SetPosition(int position)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetPosition(axisHandle.GetHandle(), position));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetPosition(axisHandle.GetHandle(), position));
                // The code "d" has no special meaning in DefaultParamString, so the position is
                // traced in plain decimal.
                ProcessCmdResult("d", position);
            }
        }

        public int GetPosition()
        {
            lock (LockObject)
            {
                Int32 position;
                position = 0;
                InitCmdTimer();
                SetPMDError(PMDGetPosition(axisHandle.GetHandle(), ref position));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetPosition(axisHandle.GetHandle(), ref position));
                // An empty format code with one argument traces the position in the plain format,
                // after the same single-retry sequence.
                ProcessCmdResult("", position);
                return position;
            }
        }

        protected void SetVelocity(int velocity)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetVelocity(axisHandle.GetHandle(), velocity));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetVelocity(axisHandle.GetHandle(), velocity));
                // Like SetPosition, this retries once on a timeout and throws through
                // ProcessCmdResult if the second attempt also fails.
                ProcessCmdResult("d", velocity);
            }
        }

        protected int GetVelocity()
        {
            lock (LockObject)
            {
                Int32 velocity;
                velocity = 0;
                InitCmdTimer();
                SetPMDError(PMDGetVelocity(axisHandle.GetHandle(), ref velocity));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetVelocity(axisHandle.GetHandle(), ref velocity));
                // The retried call writes into the same local, so the value returned is the one
                // from the last attempt.
                ProcessCmdResult("d", velocity);
                return velocity;
            }
        }

        protected void SetStartVelocity(uint velocity)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                SetPMDError(PMDSetStartVelocity(axisHandle.GetHandle(), velocity));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetStartVelocity(axisHandle.GetHandle(), velocity));
                // The unsigned start velocity goes to the trace in decimal, since 'd' is not a hex
                // code.
                ProcessCmdResult("d", velocity);
            }
        }

        protected uint GetStartVelocity()
        {
            lock (LockObject)
            {
                UInt32 velocity;
                velocity = 0;
                InitCmdTimer();
                // Same pattern as GetVelocity, but for an unsigned value; zero is returned only if
                // the library wrote zero, because any failure throws first.
                SetPMDError(PMDGetStartVelocity(axisHandle.GetHandle(), ref velocity));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetStartVelocity(axisHandle.GetHandle(), ref velocity));
                ProcessCmdResult("", velocity);
                return velocity;
            }
        }

        protected void SetAcceleration(uint acceleration)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The acceleration is passed as unsigned, so a caller converting a negative int
                // must handle the sign before this call.
                SetPMDError(PMDSetAcceleration(axisHandle.GetHandle(), acceleration));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetAcceleration(axisHandle.GetHandle(), acceleration));
                ProcessCmdResult("d", acceleration);
            }
        }

        protected uint GetAcceleration()
        {
            lock (LockObject)
            {
                UInt32 acceleration;
                acceleration = 0;
                InitCmdTimer();
                // One retry on a timeout while RetryOnTimeout is set; otherwise a timeout surfaces
                // as an exception.
                SetPMDError(PMDGetAcceleration(axisHandle.GetHandle(), ref acceleration));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetAcceleration(axisHandle.GetHandle(), ref acceleration));
                ProcessCmdResult("", acceleration);
                return acceleration;
            }
        }

        protected void SetDeceleration(uint deceleration)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // Mirrors SetAcceleration for deceleration, including the single timeout retry.
                SetPMDError(PMDSetDeceleration(axisHandle.GetHandle(), deceleration));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetDeceleration(axisHandle.GetHandle(), deceleration));
                ProcessCmdResult("d", deceleration);
            }
        }

        protected uint GetDeceleration()
        {
            lock (LockObject)
            {
                UInt32 deceleration;
                deceleration = 0;
                InitCmdTimer();
                // Reads deceleration into a zeroed local under the instance lock, so no other
                // command on this instance runs in between.
                SetPMDError(PMDGetDeceleration(axisHandle.GetHandle(), ref deceleration));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetDeceleration(axisHandle.GetHandle(), ref deceleration));
                ProcessCmdResult("", deceleration);
                return deceleration;
            }
        }

        protected void SetJerk(uint jerk)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // Jerk is sent as unsigned and traced in decimal after the usual single retry.
                SetPMDError(PMDSetJerk(axisHandle.GetHandle(), jerk));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetJerk(axisHandle.GetHandle(), jerk));
                ProcessCmdResult("d", jerk);
            }
        }

        protected uint GetJerk()
        {
            lock (LockObject)
            {
                UInt32 jerk;
                jerk = 0;
                InitCmdTimer();
                // Returns the jerk from the last attempt, or throws if both attempts failed.
                SetPMDError(PMDGetJerk(axisHandle.GetHandle(), ref jerk));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetJerk(axisHandle.GetHandle(), ref jerk));
                ProcessCmdResult("", jerk);
                return jerk;
            }
        }

        protected void SetGearRatio(int ratio)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The gear ratio is signed here, unlike the unsigned acceleration and jerk values.
                SetPMDError(PMDSetGearRatio(axisHandle.GetHandle(), ratio));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetGearRatio(axisHandle.GetHandle(), ratio));
                ProcessCmdResult("d", ratio);
            }
        }

        protected int GetGearRatio()
        {
            lock (LockObject)
            {
                Int32 ratio;
                ratio = 0;
                InitCmdTimer();
                // Follows the standard getter sequence with one retry on a timeout.
                SetPMDError(PMDGetGearRatio(axisHandle.GetHandle(), ref ratio));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetGearRatio(axisHandle.GetHandle(), ref ratio));
                ProcessCmdResult("", ratio);
                return ratio;
            }
        }

        protected void SetGearMaster(ushort masterAxis, byte source)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // This call is made once with no timeout retry, so a timeout goes straight to
                // ProcessCmdResult and throws. Both arguments are traced in decimal.
                SetPMDError(PMDSetGearMaster(axisHandle.GetHandle(), masterAxis, source));
                ProcessCmdResult("dd", masterAxis, source);
            }
        }

        protected void GetGearMaster(ref ushort masterAxis, ref ushort source)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The caller's ref variables receive the values directly and are traced after the
                // call. They are not reset first, so they keep their old contents if the library
                // writes nothing.
                SetPMDError(PMDGetGearMaster(axisHandle.GetHandle(), ref masterAxis, ref source));
                ProcessCmdResult("", masterAxis, source);
            }
        }

        protected void SetStopMode(PMDStopMode mode)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The enum is cast to UInt16 for the native call; the trace shows the mode in hex.
                SetPMDError(PMDSetStopMode(axisHandle.GetHandle(), (UInt16)mode));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetStopMode(axisHandle.GetHandle(), (UInt16)mode));
                ProcessCmdResult("X", mode);
            }
        }

        protected PMDStopMode GetStopMode()
        {
            UInt16 stopMode;
            lock (LockObject)
            {
                stopMode = 0;
                InitCmdTimer();
                // This getter makes a single attempt with no timeout retry. Lowercase "x" still
                // produces uppercase hex, because both cases map to the same format.
                SetPMDError(PMDGetStopMode(axisHandle.GetHandle(), ref stopMode));
                ProcessCmdResult("x", stopMode);
                return ((PMDStopMode)stopMode);
            }
        }

        protected int GetCommandedPosition()
        {
            lock (LockObject)
            {
                Int32 position;
                position = 0;
                InitCmdTimer();
                // Reads the commanded position, retrying once on a timeout when RetryOnTimeout is
                // set.
                SetPMDError(PMDGetCommandedPosition(axisHandle.GetHandle(), ref position));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetCommandedPosition(axisHandle.GetHandle(), ref position));
                ProcessCmdResult("", position);
                return position;
            }
        }

        protected int GetCommandedVelocity()
        {
            lock (LockObject)
            {
                Int32 velocity;
                velocity = 0;
                InitCmdTimer();
                // This call is made once: a timeout is not retried here and becomes an exception.
                SetPMDError(PMDGetCommandedVelocity(axisHandle.GetHandle(), ref velocity));
                ProcessCmdResult("", velocity);
                return velocity;
            }
        }

        protected int GetCommandedAcceleration()
        {
            lock (LockObject)
            {
                Int32 acceleration;
                acceleration = 0;
                InitCmdTimer();
                // Same single-attempt sequence as GetCommandedVelocity.
                SetPMDError(PMDGetCommandedAcceleration(axisHandle.GetHandle(), ref acceleration));
                ProcessCmdResult("", acceleration);
                return acceleration;
            }
        }

        public void SetMotorLimit(ushort limit)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // A public setter with the single timeout retry; the 16-bit limit is traced in
                // decimal.
                SetPMDError(PMDSetMotorLimit(axisHandle.GetHandle(), limit));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetMotorLimit(axisHandle.GetHandle(), limit));
                ProcessCmdResult("d", limit);
            }
        }

        public UInt16 GetMotorLimit()
        {
            lock (LockObject)
            {
                UInt16 limit;
                limit = 0;
                InitCmdTimer();
                // Reads the 16-bit motor limit, with one retry on a timeout.
                SetPMDError(PMDGetMotorLimit(axisHandle.GetHandle(), ref limit));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetMotorLimit(axisHandle.GetHandle(), ref limit));
                ProcessCmdResult("", limit);
                return limit;
            }
        }

        protected void SetMotorBias(short bias)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The signed bias is sent once, and any error, timeouts included, throws from
                // ProcessCmdResult.
                SetPMDError(PMDSetMotorBias(axisHandle.GetHandle(), bias));
                ProcessCmdResult("d", bias);
            }
        }

        protected short GetMotorBias()
        {
            lock (LockObject)
            {
                Int16 bias;
                bias = 0;
                InitCmdTimer();
                // This getter makes a single attempt with no timeout retry.
                SetPMDError(PMDGetMotorBias(axisHandle.GetHandle(), ref bias));
                ProcessCmdResult("", bias);
                return bias;
            }
        }

        public void SetPositionErrorLimit(uint limit)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // A public setter for the position error limit, with the single timeout retry.
                SetPMDError(PMDSetPositionErrorLimit(axisHandle.GetHandle(), limit));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDSetPositionErrorLimit(axisHandle.GetHandle(), limit));
                ProcessCmdResult("d", limit);
            }
        }

        public uint GetPositionErrorLimit()
        {
            lock (LockObject)
            {
                UInt32 limit;
                limit = 0;
                InitCmdTimer();
                // Returns the limit from the last attempt; a failure on that attempt throws
                // instead.
                SetPMDError(PMDGetPositionErrorLimit(axisHandle.GetHandle(), ref limit));
                if (IsLastCmdTimeoutErrorRetry())
                    SetPMDError(PMDGetPositionErrorLimit(axisHandle.GetHandle(), ref limit));
                ProcessCmdResult("", limit);
                return limit;
            }
        }

        protected void SetSettleTime(UInt16 time)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The settle time is sent once, with no timeout retry.
                SetPMDError(PMDSetSettleTime(axisHandle.GetHandle(), time));
                ProcessCmdResult("d", time);
            }
        }

        protected UInt16 GetSettleTime()
        {
            lock (LockObject)
            {
                UInt16 time;
                time = 0;
                InitCmdTimer();
                // Reads the settle time in a single attempt.
                SetPMDError(PMDGetSettleTime(axisHandle.GetHandle(), ref time));
                ProcessCmdResult("", time);
                return time;
            }
        }

        protected void SetSettleWindow(UInt16 window)
        {
            lock (LockObject)
            {
                InitCmdTimer();
                // The settle window is sent once; a timeout is not retried here and throws from
                // ProcessCmdResult.
                SetPMDError(PMDSetSettleWindow(axisHandle.GetHandle(), window));
                ProcessCmdResult("d", window);
            }
        }

    }
}
