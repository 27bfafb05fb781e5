/*
 * Reads a component configuration XML file and sorts each child of its root element into one of
 * four outputs: component nodes parsed into MMComponentConfiguration objects, device-specific
 * dictionaries, custom data dictionaries keyed by element name, or childless element names under
 * an empty key. ValidateComponentConfigurations then checks the parsed list for missing or
 * duplicate names and shared connection settings, and TryGetCustomValue reads the custom data
 * back. The remaining static members are standalone utilities: field copying, a check for fields
 * absent from an XML file, and a conditional file copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Reflection;
using MethodManager.Common;

namespace MethodManager.Motion.Component
{
    public class MMComponentConfigurationFileReader
    {
        /// <summary>
        /// Key added to each device-specific dictionary, holding the name of the element it came
        /// from.
        /// </summary>
        public const string CATEGORY_TAG = "CATEGORY";
        private const string PRIMARY_NODE_NAME = "AlteVio.Components";
        private const string PRIMARY_NODE_NAME_OLD = "Warp3COM";
        /// <summary>
        /// Element whose comma-separated text names extra categories to treat as components; the
        /// element itself is skipped during sorting.
        /// </summary>
        private const string CUSTOM_COMPONENTS_NODE_NAME = "CustomComponents";

        // categories and deviceSpecificCategories should be NodeNames (ex: Axis, SquirrelPump, etc).
        public static List<MMComponentConfiguration> LoadComponentConfigurations(string configFileName, string[] componentCategories, 
            Dictionary<string, Dictionary<string, string>> customData, string[] deviceSpecificCategories = null, 
            List<Dictionary<string, string>> deviceSpecificEntries = null)
        {
            List<XmlNode> nodeList = new List<XmlNode>();
            XmlDocument xmlFile = new XmlDocument();
            xmlFile.XmlResolver = null;
            xmlFile.Load(configFileName);

            List<string> categoryList = new List<string>(componentCategories);
            // The leading // finds the first CustomComponents element anywhere in the file, not
            // only under the root. Text such as "Pump, Gripper," adds Pump and Gripper, and the
            // trailing empty piece is skipped.
            XmlNode customCategories = xmlFile.SelectSingleNode("//" + CUSTOM_COMPONENTS_NODE_NAME);
            if (customCategories != null)
            {
                string[] cats = customCategories.InnerText.ToString().Split(',');
                foreach (var cat in cats)
                {
                    if (cat.Length > 0)
                    {   // could be blank entries in list
                        categoryList.Add(cat.Trim());
                    }
                }
            }

            List<string> lookForCategories = new List<string>();       // a category is a unique NodeName 
            // Device-specific sorting needs both arrays; with either null, no element reaches the
            // device-specific branch.
            if (deviceSpecificCategories != null && deviceSpecificEntries != null)
            {
                lookForCategories = new List<string>(deviceSpecificCategories);
            }

            // Without a leading slash this matches the document element only.
            XmlNode configurationSettings = xmlFile.SelectSingleNode(PRIMARY_NODE_NAME);        // name is different in syringe pump
            // The newer root name is tried first, then the older one; a file with neither throws.
            if (configurationSettings == null)
            {
                configurationSettings = xmlFile.SelectSingleNode(PRIMARY_NODE_NAME_OLD);        // name is different in syringe pump
            }
            if (configurationSettings == null)
            {
                throw new Exception(string.Format("'{0}' has neither a {1} nor a {2} root element.", configFileName, PRIMARY_NODE_NAME, PRIMARY_NODE_NAME_OLD));
            }
            XmlNodeList categoryNodes = configurationSettings.ChildNodes;

            // elements without children are collected under the empty key.
            customData[""] = new Dictionary<string, string>();
            // customData must not be null. Its empty-key entry is replaced by a fresh dictionary
            // on every call, so names from a previous call do not carry over.
            foreach (XmlNode categoryNode in categoryNodes)
            {
                XmlNodeList nodeElements = categoryNode.ChildNodes;

                // support arbitrary custom data elements (including nesting) - if this category has children, then need a new dictionary to store in and one less item in the overall list (since this reader doesn't pull them out). 
                if (categoryNode.Name == CUSTOM_COMPONENTS_NODE_NAME)
                {
                    continue;
                }
                // An element holding only text still has a text child node, so only empty elements
                // and comments land here.
                if (nodeElements.Count == 0)
                {
                    // Two childless elements (or comments) with the same name make one entry.
                    customData[""][categoryNode.Name] = "";
                }
                else if (categoryList.Contains(categoryNode.Name))
                {
                    // Component categories are checked before device-specific ones, so a name in
                    // both lists is parsed as a component.
                    nodeList.Add(categoryNode);
                }
                else if (lookForCategories.Contains(categoryNode.Name))
                {
                    Dictionary<string, string> configData = MMComponentConfiguration.ParseXmlNodeToDictionary(categoryNode);
                    // Add throws ArgumentException if the element already has a CATEGORY child.
                    configData.Add(CATEGORY_TAG, categoryNode.Name);            // a fake value to get the ComponentType right.
                    deviceSpecificEntries.Add(configData);
                }
                else
                {
                    // A repeated custom element replaces the earlier one's data, and so does a
                    // repeated child inside one element.
                    customData[categoryNode.Name] = new Dictionary<string, string>();
                    XmlNodeList cNodes = categoryNode.ChildNodes;
                    if (cNodes != null)
                    {
                        foreach (XmlNode cn in cNodes)
                        {
                            string tagName = cn.Name.Trim();
                            string tagValue = cn.InnerText.Trim();
                            customData[categoryNode.Name][tagName] = tagValue;
                        }
                    }
                }
            }
            // Component nodes are parsed in file order.
            return ParseXmlComponentList(nodeList);
        }

        // if can't find the custom data, return the default value.
        public static string TryGetCustomValue(Dictionary<string, Dictionary<string, string>> customData, string nodeName, string elementName, string defaultValue = "")
        {
            string value = "";
            Dictionary<string, string> nodeData = new Dictionary<string, string>();
            // Both the element's dictionary and the key inside it must exist, otherwise
            // defaultValue is returned; for childless elements pass an empty nodeName with the
            // element name, which returns an empty string.
            if (customData.TryGetValue(nodeName, out nodeData) && nodeData.TryGetValue(elementName, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Clears errorList, then checks each configuration in list order. Names and normalised
        /// connection keys are stored in one dictionary mapping each to the category that first
        /// used it. Returns false when any error was recorded.
        /// </summary>
        public static bool ValidateComponentConfigurations(List<MMComponentConfiguration> componentConfigurationList, List<string> errorList)
        {

            Dictionary<string, string> findDupNamesDictionary = new Dictionary<string, string>();
            errorList.Clear();
            string savedCategory = "";
            foreach (var config in componentConfigurationList)
            {
                // An empty name is reported, but its connection settings are still checked.
                if (string.IsNullOrEmpty(config.Name))
                {
                    errorList.Add(string.Format("Missing Name: A category of '{0}' is missing a name.", config.Category));
                }
                else if (findDupNamesDictionary.TryGetValue(config.Name, out savedCategory))
                {
                    errorList.Add(string.Format("Duplicate Name: At least two entries, category '{0}' and '{1}', have the same name '{2}'.", savedCategory, config.Category, config.Name));
                }
                else
                {
                    findDupNamesDictionary.Add(config.Name, config.Category);
                }
                // check the connection settings for duplicate usage.
                if (config.ConnectionType != MMComponentConnectionType.UndefinedComponentConnectionType)
                {
                    string compareKey = "";
                    string errorKey = "";
                    // Connection "COM 3" gives a key of "com3/" plus the lowercased type name, so
                    // "COM3" with the same type counts as a duplicate; the error message shows the
                    // key before lowercasing.
                    compareKey = config.Connection + "/" + config.ConnectionType.ToString();
                    errorKey = compareKey.ToLower().Replace(" ", "");
                    if (findDupNamesDictionary.TryGetValue(errorKey, out savedCategory))
                    {
                        errorList.Add(string.Format("Duplicate Connection Information: At least two entries, category '{0}' and '{1}', have the same connection settings '{2}'.", 
                            savedCategory, config.Category, compareKey));
                    }
                    else
                    {
                        findDupNamesDictionary.Add(errorKey, config.Category);
                    }
                }
            }

            if (errorList.Count > 0)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Each node gets a fresh configuration object, so the alreadyParsed guard never blocks
        /// parsing here.
        /// </summary>
        private static List<MMComponentConfiguration> ParseXmlComponentList(List<XmlNode> nodeList)
        {
            List<MMComponentConfiguration> node = new List<MMComponentConfiguration>();
            MMComponentConfiguration axisElement = null;
            foreach (XmlNode n in nodeList)
            {
                axisElement = new MMComponentConfiguration();
                axisElement.ParseXmlNode(n);
                node.Add(axisElement);
            }
            return node;
        }

        /// <summary>
        /// Copies as ConfigurationHelper&lt;T&gt;.CopyFields does: fields are read from the
        /// destination's runtime type and copied only when their declaring type is an instance of
        /// the source.
        /// </summary>
        public static void CopyFields<T>(T destinationCopy, T sourceCopy, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public)
        {
            FieldInfo[] fieldInfo = destinationCopy.GetType().GetFields(bindingFlags);
            foreach (var field in fieldInfo)
            {
                if (field.DeclaringType.IsInstanceOfType(sourceCopy))
                {
                    field.SetValue(destinationCopy, field.GetValue(sourceCopy));
                }
            }
        }

        /// <summary>
        /// ignorePrefix must be non-null; pass an empty string to skip no fields. missingParams is
        /// appended to, so earlier entries also make the result true.
        /// </summary>
        public static bool TestForMissingParams<T>(T classType, string filename, List<string> missingParams, string ignorePrefix, 
            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public)
        {
            FieldInfo[] fieldInfo = classType.GetType().GetFields(bindingFlags);
            string filedName = "";
            XmlDocument xmlFile = new XmlDocument();
            xmlFile.XmlResolver = null;
            xmlFile.Load(filename);
            XmlNode itemNode = null;
            // look for each field name in the file, if not found add it to the list.
            foreach (var field in fieldInfo)
            {
                filedName = field.Name;
                if (ignorePrefix.Length > 0 && filedName.StartsWith(ignorePrefix))
                {
                    continue;
                }
                // Matches the field-named element at any depth beneath any element named after the
                // runtime class.
                itemNode = xmlFile.SelectSingleNode("//" + classType.GetType().Name + "//" + filedName);
                // most items won't be found, but should not be of concern. Values are often added as the platform progresses.
                if (itemNode == null)
                {
                    missingParams.Add(filedName);
                }
            }
            return missingParams.Count > 0;
        }

        /// <summary>
        /// Returns false only when sourceFile is missing, and then copies nothing.
        /// destinationExists reports whether the destination existed before any copy. With
        /// overwrite true (the default) the source is always copied; with false it is copied only
        /// when the destination is absent, so true can come back without a copy.
        /// </summary>
        public static bool CopyIfDestinationNotFound(string destinationFile, string sourceFile, string fileDescription, out bool destinationExists, bool overwrite = true)
        {
            destinationExists = File.Exists(destinationFile);
            
            // need to have a valid sourceFile available.
            if (!File.Exists(sourceFile))
            {
                return false;
            }

            if (!destinationExists || overwrite)
            {
                File.Copy(sourceFile, destinationFile, overwrite);
            }

            return true;
        }
    }
}
