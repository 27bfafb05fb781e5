/*
 * Reflection helpers for configuration objects: one copies public field values between two
 * instances, the other checks an XML file for an element per field and collects the names it
 * cannot find.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace MethodManager.Motion.Component
{
    public static class ConfigurationHelper<T>
    {
        /// <summary>
        /// Fields come from the destination's runtime type and are copied only when their declaring
        /// type is an instance of the source, so with a subclass destination and a base-class
        /// source only base-declared fields are copied; properties are never touched.
        /// </summary>
        public static void CopyFields(T destinationCopy, T sourceCopy, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public)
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

        public static bool TestForMissingParams(T classType, string filename, List<string> missingParams, string ignorePrefix,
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
                // For a class Foo with field Bar the path is //Foo//Bar, matching a Bar element at
                // any depth below any Foo element.
                itemNode = xmlFile.SelectSingleNode("//" + classType.GetType().Name + "//" + filedName);
                if (itemNode == null)
                {
                    missingParams.Add(filedName);
                }
            }
            // missingParams is appended to, not cleared, so entries already in it also make the
            // result true.
            return missingParams.Count > 0;
        }
    }
}
