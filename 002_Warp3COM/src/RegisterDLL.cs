/*
 * Registers each DLL named on the command line by loading it into this process with LoadLibraryEx,
 * finding its exported DllRegisterServer function and calling it through a delegate. Main handles
 * the arguments in order and passes each to RegisterCOMDll. A load failure, a missing export or a
 * nonzero result throws a COMException, which is not caught, so the files after it are not
 * processed.
 */
using System;
using System.Runtime.InteropServices;


/// <summary>
/// Registration tool
/// 
/// Registers all dlls passed in as arguments by loading each one and calling its DllRegisterServer function.
/// </summary>
[ComVisible(false)]
public class RegisterDll
{   
    /// <summary>
    /// Program entry point
    /// </summary>
    /// <param name="args">Arguments with names of the dlls</param>
    static public void Main(string[] args)
    {    
        foreach (string file in args)
        {
            Console.WriteLine("Registering {0}", file);
            RegisterCOMDll(file);
        }

        Console.WriteLine("Done!");
    }


    /// <summary>
    /// Uses Win32 calls to load the dll and invoke its registration function.
    /// </summary>
    /// <param name="file">file to register</param>
    static private void RegisterCOMDll(string file)
    {
        // A flags value of 0 requests a normal load, so the DLL's code can run.
        IntPtr pDll = LoadLibraryEx(file, IntPtr.Zero, 0);

        if (pDll == IntPtr.Zero)
        {
            // The error code is available because the import sets SetLastError, and it is read
            // right after the failing call.
            string errmsg = "Unable to load '" + file + "' error is " + Marshal.GetLastWin32Error().ToString();
            throw new COMException(errmsg);
        }

        IntPtr pDllFunc = GetProcAddress(pDll, "DllRegisterServer");
        
        if (pDllFunc == IntPtr.Zero)
        {
            int error = Marshal.GetLastWin32Error();
            string errmsg = "Unable to load 'DllRegisterServer' from '" + file + "' error is " + error.ToString();
            throw new COMException(errmsg);
        }


        // Wraps the native function pointer in a delegate with the parameterless, uint-returning
        // signature declared below.
        DllRegisterServer RegServer = (DllRegisterServer)Marshal.GetDelegateForFunctionPointer(pDllFunc, typeof(DllRegisterServer));


        uint result = RegServer();


        // The uint holds an HRESULT; only 0 passes, so any other value throws, including a nonzero
        // success code such as 1.
        if (result != 0)
        {
            string errmsg = "Error " + result.ToString() + " returned from DllRegisterServer in " + file;
            throw new COMException(errmsg);  
        }

        FreeLibrary(pDll);
    }



    internal delegate uint DllRegisterServer();



    #region Using Win32 calls to load dlls and to get the proc address

    [Flags]
    public enum LoadLibraryFlags : uint
    {
        DONT_RESOLVE_DLL_REFERENCES = 0x00000001,
        LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x00000010,
        LOAD_LIBRARY_AS_DATAFILE = 0x00000002,
        LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    static protected extern bool FreeLibrary(IntPtr hModule);

    /// <summary>
    /// Binds the wide-character LoadLibraryExW export and marshals the path as UTF-16, so non-ASCII
    /// file names reach it unchanged.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "LoadLibraryExW", SetLastError=true, CharSet=CharSet.Unicode)]
    static protected extern IntPtr LoadLibraryEx([MarshalAs(UnmanagedType.LPWStr)] string lpFileName, IntPtr hFile, [MarshalAs(UnmanagedType.U4)] LoadLibraryFlags dwFlags);

    /// <summary>
    /// GetProcAddress takes its export name as an ANSI string, so the import uses Ansi marshalling
    /// and ExactSpelling.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
    static protected extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

    #endregion
}
