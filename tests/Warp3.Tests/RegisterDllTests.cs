/*
 * Tests RegisterDll.Main with one file argument. It must throw COMException when the file cannot
 * be loaded, and also when the loaded library has no DllRegisterServer export.
 */
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace Warp3.Tests
{
    public class RegisterDllTests
    {
        [Fact]
        public void Main_StopsOnAFileThatCannotLoad()
        {
            string missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dll");

            var e = Assert.Throws<COMException>(() => RegisterDll.Main(new[] { missing }));
            Assert.Contains("Unable to load '" + missing + "'", e.Message);
        }

        [Fact]
        public void Main_LoadsABareFileNameFromTheCurrentFolder_AndStopsWithoutDllRegisterServer()
        {
            string library = "Warp3.umbin.dll";
            Assert.True(File.Exists(library));

            // A bare file name is loaded from the current folder, and the message quotes the name
            // exactly as it was given.
            var e = Assert.Throws<COMException>(() => RegisterDll.Main(new[] { library }));
            Assert.Contains("Unable to load 'DllRegisterServer' from '" + library + "'", e.Message);
        }
    }
}
