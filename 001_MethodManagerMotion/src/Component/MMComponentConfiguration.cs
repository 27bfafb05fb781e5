/*
 * Holds one component's configuration as a string dictionary of its XML child elements and lifts
 * the well-known keys into typed properties. Values arrive either from an XML node through
 * ParseXmlNode or from a ready dictionary in the third constructor; both read through
 * GetConfigurationValue, so missing keys fall back to defaults. ParseLibPaths keeps only existing
 * directories and registers them with AssemblyResolver. CreateComponentInstance loads the named
 * assembly from a folder, instantiates the configured type and hands it a configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Reflection;
using MethodManager.Common;

namespace MethodManager.Motion.Component
{
    public class MMComponentConfiguration : Dictionary<string, string>, IMMComponentConfiguration
    {
        public static readonly string[] DefaultComponentNodeNames = { "Component", "Axis", "Tool", "IOBoard", "MultiAxis", "PipetteTool", "BarcodeReader", "Gripper", "LightTower", "PlateReader", "PlateCarousel", "TipWash", "Pump", "PlateWash", "LIMS", "Imager", "Alerts", "Robot" };
        public const string NAME_ELEM = "Name";
        public const string TYPE_ELEM = "Type";
        public const string ENABLE_ELEM = "Enabled";
        public const string INIFILE_ELEM = "IniFile";
        public const string CONNECTION_ELEM = "Connection";
        public const string CONNECTIONTYPE_ELEM = "ConnectionType";
        public const string ASSEMBLY_ELEM = "Assembly";
        public const string DESCRIPTION_ELEM = "Description";
        public const string INITONCONN_ELEM = "InitializeOnConnect";         // if this is false, but InitialzeFromFile is true, the ini file won't be loaded on connect.
        public const string LIBPATHS_ELEM = "LibPaths";                      // , separated search paths

        public MMComponentConnectionType ConnectionType { get; protected set; }
        public bool Enabled { get; protected set; }
        public string IniFile { get; protected set; }
        public string Name { get; protected set; }
        public string Type { get; protected set; }
        public string Connection { get; protected set; }
        public string Category { get; protected set; }
        public string Assembly { get; protected set; }
        public string IniFileFolder { get; set; }
        public bool InitializeOnConnect { get; set; }
        public string Description { get; protected set; }
        public string[] LibPaths { get; protected set; }

        /// <summary>
        /// The dictionary starts empty until ParseXmlNode fills it, as ParseXmlComponentList does.
        /// </summary>
        public MMComponentConfiguration()
        {
            Enabled = true;
            InitializeOnConnect = true;
        }

        /// <summary>
        /// Enabled is set here, but ParseXmlNode replaces it with the parsed value, which defaults
        /// to false when the Enabled element is absent.
        /// </summary>
        public MMComponentConfiguration(XmlNode node)
        {
            Enabled = true;
            ParseXmlNode(node);
        }

        /// <summary>
        /// With a dictionary, entries are copied with the first occurrence of a key winning, and
        /// the remaining properties are read from them, so a dictionary without an Enabled key
        /// yields Enabled false. With no dictionary, Description, IniFile, Assembly and LibPaths
        /// stay unset. Category is not set by this constructor.
        /// </summary>
        public MMComponentConfiguration(string name, string type, MMComponentConnectionType connectionType, string connection,
            Dictionary<string, string> initDictionary = null)
        {
            Enabled = true;
            Name = name;
            Type = type;
            ConnectionType = connectionType;
            Connection = connection;
            if (initDictionary != null)
            {
                foreach (var entry in initDictionary)
                {
                    if (!ContainsKey(entry.Key))
                    {
                        Add(entry.Key, entry.Value);
                    }
                }
                Description = GetConfigurationValue(DESCRIPTION_ELEM);
                IniFile = GetConfigurationValue(INIFILE_ELEM);
                Enabled = bool.Parse(GetConfigurationValue(ENABLE_ELEM, "false"));
                Assembly = GetConfigurationValue(ASSEMBLY_ELEM);
                InitializeOnConnect = bool.Parse(GetConfigurationValue(INITONCONN_ELEM, "true"));
                ParseLibPaths();
            }
        }

        /// <summary>
        /// An absent LibPaths key splits into one empty entry that is skipped, so LibPaths becomes
        /// an empty array rather than null. Entries are used untrimmed.
        /// </summary>
        private void ParseLibPaths()
        {
            string pathsString = GetConfigurationValue(LIBPATHS_ELEM);
            string[] libPaths = pathsString.Split(',');
            List<string> existingPaths = new List<string>();
            foreach (var libPath in libPaths)
            {
                if (!string.IsNullOrEmpty(libPath) && Directory.Exists(libPath))
                {
                    existingPaths.Add(libPath);
                    AssemblyResolver.AddSearchPath(libPath);         // keep a record of paths we are explicitly searching
                }
            }
            LibPaths = existingPaths.ToArray();
        }

        // assumes the assembly is located in the componentPath. Could extend to support direct or resolved paths.
        public static IMMComponent CreateComponentInstance(IMMComponentConfiguration componentConfiguration, string componentPath,
           MMTraceMsgDelegate traceDelegate)
        {
            // Example: componentPath C:\Drivers and Assembly Foo give C:\Drivers\Foo.DLL; a
            // missing file throws before any load is attempted.
            string assemblyPath = componentPath + "\\" + componentConfiguration.Assembly + ".DLL";
            System.Reflection.Assembly assembly;
            if (!File.Exists(assemblyPath) || (assembly = System.Reflection.Assembly.LoadFrom(assemblyPath)) == null)
            {
                throw new Exception(string.Format("Unable to locate an assembly '{0}' in folder '{1}'", componentConfiguration.Assembly + ".DLL", componentPath));
            }

            // Type must be the namespace-qualified type name; GetType returns null otherwise, and
            // that is reported as an exception.
            System.Type type = assembly.GetType(componentConfiguration.Type);
            if (type == null)
            {
                throw new Exception(string.Format("Unable to locate component '{0}' in assembly '{1}'", componentConfiguration.Type, assemblyPath));
            }
            // The type needs a public parameterless constructor, and the cast throws
            // InvalidCastException if it does not implement IMMComponent.
            IMMComponent newComponent = (IMMComponent)Activator.CreateInstance(type);
            // The trace handler and error-level tracing are attached before
            // SetComponentConfiguration, so any trace raised while the component applies its
            // configuration already reaches traceDelegate.
            newComponent.TraceEvent += traceDelegate;
            newComponent.TraceMsgLevel = TraceMsgLevel.TraceErrors;
            newComponent.SetComponentConfiguration(componentConfiguration);
            // The component must take its name from the configuration; a mismatch throws and the
            // instance is not returned.
            if (newComponent.Name != componentConfiguration.Name)
            {
                throw new Exception(string.Format("Components must adopt configuration name. Type '{0}' is not using the name '{1}'.", type.Name, componentConfiguration.Name));
            }
            return newComponent;
        }

        /// <summary>
        /// A second call returns false and changes nothing. Category becomes the node's own element
        /// name, e.g. Axis for an Axis node. Children become entries keyed by trimmed element name
        /// with trimmed inner text; a repeated name keeps its first value, and keys already present
        /// are not overwritten.
        /// </summary>
        public bool ParseXmlNode(XmlNode node)
        {
            if (alreadyParsed)
            {
                return false;
            }
            Category = node.Name.Trim();
            XmlNodeList list = node.ChildNodes;
            string tagName;
            string tagValue;
            foreach (XmlNode n in list)
            {
                tagName = n.Name.Trim();
                tagValue = n.InnerText.Trim();
                if (!this.ContainsKey(tagName))
                {
                    this.Add(tagName, tagValue);
                }
            }

            Name = GetConfigurationValue(NAME_ELEM);
            Type = GetConfigurationValue(TYPE_ELEM);
            Description = GetConfigurationValue(DESCRIPTION_ELEM);
            Connection = GetConfigurationValue(CONNECTION_ELEM);
            string connectionType = GetConfigurationValue(CONNECTIONTYPE_ELEM);
            // An absent or empty ConnectionType leaves UndefinedComponentConnectionType; a
            // non-empty value must match an enum member name exactly in case, or Enum.Parse throws
            // ArgumentException.
            ConnectionType = MMComponentConnectionType.UndefinedComponentConnectionType;
            if (connectionType.Length > 0)
            {
                ConnectionType = (MMComponentConnectionType)Enum.Parse(typeof(MMComponentConnectionType), connectionType);
            }
            // bool.Parse accepts only true or false, ignoring case and surrounding whitespace, and
            // throws FormatException on anything else; Enabled defaults to false and
            // InitializeOnConnect to true.
            Enabled = bool.Parse(GetConfigurationValue(ENABLE_ELEM, "false"));
            IniFile = GetConfigurationValue(INIFILE_ELEM);
            Assembly = GetConfigurationValue(ASSEMBLY_ELEM);
            InitializeOnConnect = bool.Parse(GetConfigurationValue(INITONCONN_ELEM, "true"));
            ParseLibPaths();
            // The flag is set only after every value parsed, so a parse that throws leaves it
            // false.
            alreadyParsed = true;
            return true;
        }

        /// <summary>
        /// TryGetValue sets value to null on a miss, so the default is returned explicitly; a key
        /// present with empty text returns an empty string, not the default.
        /// </summary>
        public string GetConfigurationValue(string key, string defaultValue = "")
        {
            string value = defaultValue;
            if (this.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns this same instance, so changes made through the returned dictionary change this
        /// configuration.
        /// </summary>
        public Dictionary<string, string> GetConfigurationValues()
        {
            return this;
        }

        /// <summary>
        /// Like ParseXmlNode, a repeated child name (comments all share "#comment") keeps only its
        /// first value.
        /// </summary>
        public static Dictionary<string, string> ParseXmlNodeToDictionary(XmlNode node)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            XmlNodeList list = node.ChildNodes;
            string tagName;
            string tagValue;

            foreach (XmlNode n in list)
            {
                tagName = n.Name.Trim();
                tagValue = n.InnerText.Trim();
                if (!dictionary.ContainsKey(tagName))
                {
                    dictionary.Add(tagName, tagValue);
                }
            }
            return dictionary;
        }

        // used to guarantee parsing wont' occur multiple times in case the object gets passed up and back around to a new configuration object.
        private bool alreadyParsed;
    }
}
