/*
 * Wraps one slot of a device table that holds either a Warp3 motion device or a generic I/O
 * device, and provides static helpers over an array of these slots. CreateLegacyAxisArray fills
 * the array from component configurations. Each enabled "warp3" entry goes into the slot named by
 * its Index value, and the last slot is reserved for a single Warp3MappedIOComponent.
 * CreateLegacyVirtualIO must run after that: it registers the I/O-capable Warp3 devices with the
 * wrapper in slot order, and that order becomes the virtual I/O numbering. DeleteLegacyAxisArray
 * releases the table again. All failures in the builders are rethrown as COMException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using MethodManager.Common;
using MethodManager.Motion;
using MethodManager.Motion.Component;
using Warp3Core;
using BindingFlags = System.Reflection.BindingFlags;

namespace Warp3COM
{
    /// <summary>
    /// A slot normally has only one of IOComponent and Warp3Component set; the description and
    /// status methods check the Warp3 device first.
    /// </summary>
    public class ComponentInfo
    {
        public string MotionParamOverrideFilename { get; private set; }

        /// <summary>
        ///     Generic I/O device wrapped by this component information.
        /// </summary>
        public IGenericIOCtrl IOComponent { get; private set; }

        /// <summary>
        ///     Warp3 motion device wrapped by this component information.
        /// </summary>
        public Warp3 Warp3Component { get; private set; }

        /// <summary>
        /// Only drops the two references; it does not close or dispose either device.
        /// </summary>
        ~ComponentInfo()
        {
            ClearAll();
        }

        public void ClearAll()
        {
            IOComponent = null;
            Warp3Component = null;
        }

        /// <summary>
        /// Replaces any previous Warp3 in this slot and returns the new instance with the given
        /// configuration attached.
        /// </summary>
        public Warp3 AllocateWarp3(MMComponentConfiguration deviceConfiguration)
        {
            Warp3Component = new Warp3();
            Warp3Component.SetComponentConfiguration(deviceConfiguration);
            Warp3Component.ReturnMotionExceptionsAsResults = false;
            return Warp3Component;
        }

        /// <summary>
        ///     Assigns an IO device object to this component information.
        /// </summary>
        /// <param name="newGenericIODevice">
        ///     The device object to wrap in this component information.
        /// </param>
        /// <returns>The assigned device object.</returns>
        public IGenericIOCtrl AssignGenericIODevice(IGenericIOCtrl newGenericIODevice)
        {
            IOComponent = newGenericIODevice;
            return IOComponent;
        }

        /// <summary>
        ///     Retrieves the description string for the motion device if allocated, otherwise the
        ///     description string for the IO device.
        /// </summary>
        /// <returns>string describing device</returns>
        public string GetDescription()
        {
            // For example, a device named X with hardware I/O and UseIO set gives "'X', Warp3IO @
            // <connection>, 5 I/O".
            if (Warp3Component != null)
            {
                var ioStr = "";
                if (Warp3Component.HasIO)
                {
                    ioStr = "IO";
                }
                var retStr = string.Format("'{0}', Warp3{1} @ {2}", Warp3Component.Name, ioStr,
                    Warp3Component.ComponentConfiguration.Connection);
                if (Warp3Component.UseIO)
                {
                    // Five is the same per-device I/O slot count that Warp3MappedIOComponent uses
                    // when it numbers virtual bits.
                    retStr += string.Format(", {0} I/O", 5);
                }

                return retStr;
            }
            if (IOComponent != null)
            {
                return IOComponent.GetDescription();
            }
            return "Undefined device!";
        }

        /// <summary>
        /// Returns "OK" for a connected Warp3 or an I/O device whose last error is OK. Otherwise it
        /// returns the Warp3's ToString text or the error's enum name, and "??" when the slot is
        /// empty.
        /// </summary>
        public string GetDeviceStatus()
        {
            var retStr = "??";
            if (Warp3Component != null)
            {
                if (Warp3Component.IsComponentConnected)
                {
                    retStr = "OK";
                }
                else
                {
                    retStr = Warp3Component.ToString();
                }
            }
            else if (IOComponent != null)
            {
                var lastIOCtrlError = IOComponent.GetLastIOCtrlError();
                if (lastIOCtrlError == GenericIOCtrlError.OK)
                {
                    retStr = "OK";
                }
                else
                {
                    retStr = Enum.GetName(typeof (GenericIOCtrlError), lastIOCtrlError);
                }
            }

            return retStr;
        }

        #region static helper functions

        /// <summary>
        /// Valid indexes run from 0 to Length - 1, so the reserved last slot also counts as in
        /// range. A null array is out of range for every index.
        /// </summary>
        public static bool IsAxisAddressInRange(int iAddress, ComponentInfo[] componentInfoArray)
        {
            if (componentInfoArray == null)
            {
                return false;
            }
            return iAddress > -1 && iAddress < componentInfoArray.Length;
        }

        /// <summary>
        /// Returns null both for an out-of-range index and for an in-range slot that holds null, so
        /// callers cannot tell the two cases apart.
        /// </summary>
        public static ComponentInfo GetValidDeviceInfo(int index, ComponentInfo[] componentInfoArray)
        {
            if (IsAxisAddressInRange(index, componentInfoArray))
            {
                return componentInfoArray[index];
            }
            return null;
        }

        /// <summary>
        /// Also returns null when the slot holds only an I/O device.
        /// </summary>
        public static Warp3 GetValidAxisObject(int index, ComponentInfo[] componentInfoArray)
        {
            var deviceInfo = GetValidDeviceInfo(index, componentInfoArray);
            if (deviceInfo != null)
            {
                return deviceInfo.Warp3Component;
            }
            return null;
        }

        /// <summary>
        /// Also returns null when the slot holds only a Warp3 device.
        /// </summary>
        public static IGenericIOCtrl GetValidIOObject(int index, ComponentInfo[] componentInfoArray)
        {
            var deviceInfo = GetValidDeviceInfo(index, componentInfoArray);
            if (deviceInfo != null)
            {
                return deviceInfo.IOComponent;
            }
            return null;
        }

        /// <summary>
        ///     Looks up a public instance field of the target object by name and formats its value
        ///     as a string.
        /// </summary>
        /// <param name="varName">Name of the field to read.</param>
        /// <param name="formattedValue">String to store the formatted value in</param>
        /// <param name="targetObj">object holding the field</param>
        /// <returns>True if the field was found, false otherwise</returns>
        public static bool GetFormattedParameters(string varName, ref string formattedValue, object targetObj)
        {
            // Only public instance fields are searched, not properties, and names must match
            // exactly, including case.
            var fieldInfoArr = targetObj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

            foreach (var fieldInfo in fieldInfoArr)
            {
                if (fieldInfo.Name == varName)
                {
                    if (fieldInfo.FieldType == typeof (string))
                    {
                        formattedValue = (string) fieldInfo.GetValue(targetObj);
                    }
                    else if (fieldInfo.FieldType == typeof (bool))
                    {
                        // Booleans are written as "1" or "0" rather than True or False.
                        formattedValue = (((bool) fieldInfo.GetValue(targetObj)) ? "1" : "0");
                    }
                    else
                    {
                        // A null value in a non-string field makes ToString throw. A null string
                        // field is returned as null with a result of true.
                        formattedValue = fieldInfo.GetValue(targetObj).ToString();
                    }
                    return true;
                }
            }
            return false;
        }

        private static bool _traceAxisArray = true;

        /// <summary>
        /// The caller allocates the array, sizing it for every device index plus one extra slot for
        /// the mapped I/O wrapper. The array's contents are replaced, but its length is kept. The
        /// method returns true or throws.
        /// </summary>
        public static bool CreateLegacyAxisArray(List<MMComponentConfiguration> componentConfigurationList,
            ref ComponentInfo[] componentInfoArray, string axisComponentConfigurationIniFileFolder)
        {
            Trace.WriteLine(string.Format("Create axis array from definitions.", componentConfigurationList.Count));

            try
            {
                // Validate the component configuration files before attempting to create a
                //  controller array using them.
                var errorMessages = new List<string>();
                // Validation runs before the array is touched, so a configuration that fails
                // validation leaves the existing contents in place.
                if (
                    !MMComponentConfigurationFileReader.ValidateComponentConfigurations(componentConfigurationList,
                        errorMessages))
                {
                    // All validation messages are numbered from 1 and combined into one exception
                    // text.
                    var errors = new System.Text.StringBuilder(
                        "There were " + errorMessages.Count + " error(s) detected in the axis configuration file:\n");
                    for (var iErr = 0; iErr < errorMessages.Count; iErr++)
                    {
                        errors.Append(string.Format("  Error {0}: {1}\n", iErr + 1, errorMessages[iErr]));
                    }
                    throw new COMException(errors.ToString());
                }

                // Trash any old existing data.
                for (var iAxis = 0; iAxis < componentInfoArray.Length; iAxis++)
                {
                    componentInfoArray[iAxis] = null;
                }

                // Add one unconfigured ComponentInfo to hold a single Warp3MappedIOComponent,
                // which will have all configured Warp3 devices registered to it.
                componentInfoArray[componentInfoArray.Length - 1] = new ComponentInfo();
                // The wrapper starts empty; CreateLegacyVirtualIO fills it later.
                var ioComponent = new Warp3MappedIOComponent();
                componentInfoArray[componentInfoArray.Length - 1].AssignGenericIODevice(ioComponent);

                var deviceIndex = -1;
                foreach (var componentConfiguration in componentConfigurationList)
                {
                    if (!componentConfiguration.Enabled)
                    {
                        continue;
                    }
                    // A non-empty folder overrides each enabled configuration's own IniFileFolder,
                    // and the configuration object is changed in place.
                    if (!string.IsNullOrEmpty(axisComponentConfigurationIniFileFolder))
                    {
                        componentConfiguration.IniFileFolder = axisComponentConfigurationIniFileFolder;
                    }

                    // A missing Index value falls back to "", which int.Parse rejects. The
                    // resulting FormatException reaches the catch below and becomes a
                    // COMException.
                    deviceIndex = int.Parse(componentConfiguration.GetConfigurationValue("Index", ""));
                    if (!IsAxisAddressInRange(deviceIndex, componentInfoArray))
                    {
                        throw new COMException("Component index '" + deviceIndex +
                                            "' is out of range. Hint: '" + componentConfiguration.Name + "'.");
                    }
                    // The reserved last slot is already filled, so an Index equal to Length - 1 is
                    // reported as a duplicate. For example, with length 9, indexes 0 to 7 are
                    // usable, and 8 fails here.
                    if (componentInfoArray[deviceIndex] != null)
                    {
                        throw new COMException("Component index '" + deviceIndex +
                                            "' is a duplicate index. Hint: '" +
                                            componentConfiguration.Name + "'.");
                    }

                    // The type match ignores case, so "Warp3" and "WARP3" are both accepted.
                    var typeString = componentConfiguration.Type.ToLower();
                    if (typeString.Equals("warp3"))
                    {
                        // Configure valid Warp3 device.
                        componentInfoArray[deviceIndex] = new ComponentInfo();
                        componentInfoArray[deviceIndex].AllocateWarp3(componentConfiguration);
                    }
                    else
                    {
                        // Unknown types are only logged, and their slot stays null.
                        Trace.WriteLine("Unknown component type for legacy Warp3 mapping: '" + typeString + "'.");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("CreateLegacyAxisArray exception: " + ex.Message);
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Expects the array built by CreateLegacyAxisArray. A null last slot or a last slot
        /// holding another device type fails, either through the null dereference or the cast, and
        /// surfaces as a COMException.
        /// </summary>
        public static bool CreateLegacyVirtualIO(ComponentInfo[] componentInfoArray, bool useIOConfiguration = false)
        {
            try
            {
                var wrapperComponent = (Warp3MappedIOComponent) componentInfoArray[componentInfoArray.Length - 1].IOComponent;
                if (wrapperComponent == null)
                {
                    throw new COMException("No virtual I/O component could be found in component array.");
                }
                // Scans every device slot except the reserved last one, in ascending index order.
                // That order fixes which Warp3 supplies virtual bits 0–4, 5–9 and so on.
                for (var i = 0; i < componentInfoArray.Length - 1; i++)
                {
                    var warp3DeviceObj = GetValidAxisObject(i, componentInfoArray);
                    if (warp3DeviceObj == null)
                    {
                        continue;
                    }

                    // A device is included when UseIO is set. When useIOConfiguration is true, a
                    // device with ConfiguredAsIO is also included.
                    if (!warp3DeviceObj.UseIO)
                    {
                        if (!useIOConfiguration || !warp3DeviceObj.ConfiguredAsIO)
                            continue;
                    }
                    // AddWarp3ToVirtualIO returns the new device's ConfiguredAsIO flag. A device
                    // included only through UseIO, without ConfiguredAsIO, therefore ends the
                    // whole build with an exception, and it is still left registered in the
                    // wrapper.
                    if (!(wrapperComponent.AddWarp3ToVirtualIO(componentInfoArray[i])))
                    {
                        throw new COMException("Failed to register a Warp3IO device for mapped I/O. Hint: '" +
                                               warp3DeviceObj.Name + "'.");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        /// <summary>
        /// Clears device references in every slot but leaves the array at the same length. Only the
        /// last slot is set to null; the other slots keep their emptied ComponentInfo objects.
        /// </summary>
        public static void DeleteLegacyAxisArray(ref ComponentInfo[] componentInfoArray)
        {
            var lastDeviceInfo = componentInfoArray[componentInfoArray.Length - 1];
            if (lastDeviceInfo != null)
            {
                // There will have been a Warp3MappedIOComponents in here on the last entry
                lastDeviceInfo.ClearAll();
            }
            componentInfoArray[componentInfoArray.Length - 1] = null;

            // The null-conditional call skips slots that were never filled, such as indexes with
            // unknown types.
            foreach (var ci in componentInfoArray)
            {
                ci?.ClearAll();
            }
        }


        #endregion
    }
}
