/*
 * Tests the configuration reader and its helpers. They check how LoadComponentConfigurations
 * splits a file into component entries, custom data and device-specific entries, and how
 * configurations are validated. They also check how missing parameters are found, how fields are
 * copied, how LibPaths extends assembly probing, and how Warp3Configuration writes, reads and
 * enforces axis parameter files. Most inputs are written to temporary files with WriteTemp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using MethodManager.Common;
using MethodManager.Motion.Axis;
using MethodManager.Motion.Component;
using Warp3Core;
using Xunit;

namespace Warp3.Tests
{
    public class ComponentConfigurationTests
    {
        /// <summary>
        /// The XML mixes several cases: an Axis entry with Enabled true and one with no Enabled
        /// element, a Pump entry whose category is listed in CustomComponents, an Application block
        /// with comments and a repeated ShowSetup, and two empty Flag elements.
        /// </summary>
        private const string ConfigXml =
            "<Warp3COM>" +
            "<CustomComponents>Pump, ,Gripper</CustomComponents>" +
            "<Application><!--folder--><ConfigDir>axes</ConfigDir><!--setup--><ShowSetup>false</ShowSetup><ShowSetup>true</ShowSetup></Application>" +
            "<Axis><Name>X</Name><Type>Warp3Core.Warp3</Type><Enabled>true</Enabled><ConnectionType>TCP</ConnectionType><Connection>127.0.0.1</Connection></Axis>" +
            "<Axis><Name>Y</Name><Type>Warp3Core.Warp3</Type><ConnectionType>RS232</ConnectionType><Connection>3</Connection></Axis>" +
            "<Pump><Name>P</Name></Pump>" +
            "<Flag/><Flag/>" +
            "</Warp3COM>";

        private static string WriteTemp(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void LoadComponentConfigurations_ReadsComponentsCustomCategoriesAndCustomData()
        {
            var customData = new Dictionary<string, Dictionary<string, string>>();
            var configs = MMComponentConfigurationFileReader.LoadComponentConfigurations(WriteTemp(ConfigXml), new[] { "Axis" }, customData);

            // X and Y come from the Axis category. P is kept because Pump is listed in
            // CustomComponents. The blank item between the commas adds no entry.
            Assert.Equal(new[] { "X", "Y", "P" }, configs.ConvertAll(c => c.Name).ToArray());
            Assert.Equal(MMComponentConnectionType.TCP, configs[0].ConnectionType);
            Assert.True(configs[0].Enabled);
            Assert.Equal(MMComponentConnectionType.RS232, configs[1].ConnectionType);
            // Y has no Enabled element, so Enabled reads as false.
            Assert.False(configs[1].Enabled);
            Assert.Equal("Pump", configs[2].Category);
            Assert.Equal("axes", MMComponentConfigurationFileReader.TryGetCustomValue(customData, "Application", "ConfigDir"));
            Assert.Equal("none", MMComponentConfigurationFileReader.TryGetCustomValue(customData, "Application", "Missing", "none"));
            // ShowSetup appears twice, and the later value "true" is the one kept.
            Assert.Equal("true", MMComponentConfigurationFileReader.TryGetCustomValue(customData, "Application", "ShowSetup"));
            // Top-level elements that belong to no category, such as Flag, are collected under the
            // key "".
            Assert.True(customData[""].ContainsKey("Flag"));
        }

        [Fact]
        public void LoadComponentConfigurations_CollectsDeviceSpecificEntries()
        {
            var entries = new List<Dictionary<string, string>>();
            // Naming Application as a device-specific category yields one dictionary per
            // Application element, with its category stored under CATEGORY_TAG. The component list
            // still holds the same three entries.
            var configs = MMComponentConfigurationFileReader.LoadComponentConfigurations(WriteTemp(ConfigXml), new[] { "Axis" },
                new Dictionary<string, Dictionary<string, string>>(), new[] { "Application" }, entries);

            Assert.Equal(3, configs.Count);
            Assert.Single(entries);
            Assert.Equal("Application", entries[0][MMComponentConfigurationFileReader.CATEGORY_TAG]);
            Assert.Equal("axes", entries[0]["ConfigDir"]);
        }

        [Fact]
        public void ValidateComponentConfigurations_ReportsMissingNameDuplicateNameAndDuplicateConnection()
        {
            // Each entry is built to raise one error: the second has no name, and the third
            // repeats both the name and the TCP connection of the first.
            var configs = new List<MMComponentConfiguration>
            {
                new MMComponentConfiguration("A", "T", MMComponentConnectionType.TCP, "127.0.0.1"),
                new MMComponentConfiguration("", "T", MMComponentConnectionType.RS232, "2"),
                new MMComponentConfiguration("A", "T", MMComponentConnectionType.TCP, "127.0.0.1"),
            };
            // The list starts with a stale item, and the count must be exactly 3, so validation
            // clears the list before it adds errors.
            var errors = new List<string> { "stale" };

            Assert.False(MMComponentConfigurationFileReader.ValidateComponentConfigurations(configs, errors));
            Assert.Equal(3, errors.Count);
            Assert.StartsWith("Missing Name", errors[0]);
            Assert.StartsWith("Duplicate Name", errors[1]);
            Assert.StartsWith("Duplicate Connection Information", errors[2]);

            // A single valid entry must return true and leave the list empty.
            Assert.True(MMComponentConfigurationFileReader.ValidateComponentConfigurations(configs.GetRange(0, 1), errors));
            Assert.Empty(errors);
        }

        public class Params
        {
            public double Speed;
            public double Accel;
            public double _Hidden;
        }

        [Fact]
        public void TestForMissingParams_NamesFieldsTheFileLacks()
        {
            string file = WriteTemp("<Root><Params><Speed>1</Speed></Params></Root>");
            var missing = new List<string>();

            // The file holds only Speed. With "_" as the last argument, _Hidden is not reported;
            // with "" it is. Both helpers return true in this case.
            Assert.True(MMComponentConfigurationFileReader.TestForMissingParams(new Params(), file, missing, "_"));
            Assert.Equal(new[] { "Accel" }, missing.ToArray());

            missing.Clear();
            Assert.True(ConfigurationHelper<Params>.TestForMissingParams(new Params(), file, missing, ""));
            Assert.Equal(new[] { "Accel", "_Hidden" }, missing.ToArray());
        }
    

        [Fact]
        public void CopyIfDestinationNotFound_NeedsASource_AndKeepsAnExistingDestinationUnlessOverwriting()
        {
            string source = WriteTemp("new");
            string destination = WriteTemp("old");
            bool destinationExists;

            // A missing source returns false before the destination is considered.
            Assert.False(MMComponentConfigurationFileReader.CopyIfDestinationNotFound(destination, source + ".missing", "axis", out destinationExists));
            // With overwrite false, an existing destination is kept and destinationExists is true.
            // The call without that argument overwrites, as the final read shows.
            Assert.True(MMComponentConfigurationFileReader.CopyIfDestinationNotFound(destination, source, "axis", out destinationExists, false));
            Assert.True(destinationExists);
            Assert.Equal("old", File.ReadAllText(destination));
            Assert.True(MMComponentConfigurationFileReader.CopyIfDestinationNotFound(destination, source, "axis", out destinationExists));
            Assert.Equal("new", File.ReadAllText(destination));
        }

        [Fact]
        public void CopyFields_CopiesPublicFields()
        {
            var source = new Params { Speed = 3, Accel = 4 };
            var viaHelper = new Params();
            var viaReader = new Params();

            // Each copy helper is checked on one field: Accel is 4 on viaHelper and Speed is 3 on
            // viaReader.
            ConfigurationHelper<Params>.CopyFields(viaHelper, source);
            MMComponentConfigurationFileReader.CopyFields(viaReader, source);

            Assert.Equal(4, viaHelper.Accel);
            Assert.Equal(3, viaReader.Speed);
        }

        [Fact]
        public void LibPaths_ResolveAnAssemblyThatOnlyThatFolderHolds()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string name = "LibPathsOnly" + Path.GetFileNameWithoutExtension(folder);
            // Compiles a tiny assembly under a unique name into a new folder, so default probing
            // cannot find it.
            var compiled = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                new System.CodeDom.Compiler.CompilerParameters { OutputAssembly = Path.Combine(folder, name + ".dll") }, "public class Probe {}");
            Assert.Empty(compiled.Errors);

            // Constructing a configuration with a LibPaths setting is enough to register the
            // folder; the object itself is not kept.
            new MMComponentConfiguration("L", "T", MMComponentConnectionType.TCP, "127.0.0.1",
                new Dictionary<string, string> { { "LibPaths", folder } });

            // Loading by simple name must resolve to the file in that folder.
            Assert.Equal(Path.Combine(folder, name + ".dll"), System.Reflection.Assembly.Load(name).Location);
        }

        [Fact]
        public void TestForTcpDevice_AnswersForThisMachine()
        {
            // Expects TestForTcpDevice to find a listener on loopback port 40100.
            Assert.True(MMComponentConnectionHelper.TestForTcpDevice(IPAddress.Loopback, 40100));
        }

        [Fact]
        public void Warp3Configuration_WritesAndReadsAnAxisFile_AndReportsMissingParameters()
        {
            string file = Path.GetTempFileName();
            var written = new Warp3Configuration();
            written.Kp = 321;
            written.HomeMethod = MMAxisHomeTo.StopThenIndex;
            // Writes Kp 321 and HomeMethod StopThenIndex, then reads them into a new object, so
            // both the number and the enum value must come back unchanged.
            written.WriteAxisParamFile(file);
            var read = new Warp3Configuration();
            var required = new List<string>();
            var defaulted = new Dictionary<string, string>();

            Assert.True(read.ReadAxisParamFile(file, required, defaulted));
            Assert.Equal(321, read.Kp);
            Assert.Equal(MMAxisHomeTo.StopThenIndex, read.HomeMethod);
            Assert.Empty(required);

            // Removing Kp must add it to required. Removing MotorLimit must only add it to
            // defaulted. The Replace relies on the written default being exactly
            // "<MotorLimit>95</MotorLimit>".
            File.WriteAllText(file, File.ReadAllText(file).Replace("<Kp>321</Kp>", "").Replace("<MotorLimit>95</MotorLimit>", ""));
            read.ReadAxisParamFile(file, required, defaulted);
            Assert.Equal(new[] { "Kp" }, required.ToArray());
            Assert.True(defaulted.ContainsKey("MotorLimit"));
        }

        [Fact]
        public void Warp3_RefusesAnAxisFileThatLacksARequiredParameter()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // Copies the shipped Axis0.XML, without its Kd element, into a temporary folder, and
            // IniFileFolder points the configuration at that folder.
            File.WriteAllText(Path.Combine(folder, "Axis0.XML"), File.ReadAllText(Path.Combine("config", "Axis0.XML")).Replace("<Kd>50</Kd>", ""));
            var configuration = new MMComponentConfiguration("X", "Warp3Core.Warp3", MMComponentConnectionType.TCP, "127.0.0.1",
                new Dictionary<string, string> { { "Enabled", "true" }, { "IniFile", "Axis0.XML" } });
            configuration.IniFileFolder = folder;

            // Assert.Throws needs exactly Exception, not a subclass. The message must end with a
            // colon followed by the missing names, here only Kd.
            var e = Assert.Throws<Exception>(() => new Warp3Core.Warp3().SetComponentConfiguration(configuration));
            Assert.Contains("required configuration parameters were missing", e.Message);
            Assert.EndsWith(": Kd", e.Message);
        }
    }
}
