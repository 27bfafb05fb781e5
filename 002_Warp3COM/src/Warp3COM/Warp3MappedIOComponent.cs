/*
 * Presents several Warp3 devices as one flat bank of digital I/O through the IGenericIOCtrl
 * interface. Devices are appended by AddWarp3ToVirtualIO, and each one occupies five consecutive
 * bit indexes in registration order. Bit reads and writes split the flat index into a device
 * position and a local I/O number, then call that Warp3's input or output methods. The label
 * arrays are rebuilt from the devices' own name lists after each registration. The port and analog
 * members return fixed values or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using MethodManager.Common;
using Warp3Core;

namespace Warp3COM
{
    public class Warp3MappedIOComponent : IGenericIOCtrl
    {
        /// <summary>
        /// Registration order here defines the virtual numbering: the device at position k serves
        /// bits 5k to 5k+4.
        /// </summary>
        private List<ComponentInfo> mappedWarp3IODeviceIndexes = null;
        private string[] outputLabels = null;
        private string[] inputLabels = null;

        private static string versionString = "1.0.0";
        /// <summary>
        /// A value of -1 means no address has been set yet, and SetAddress accepts a value only
        /// while it is still -1.
        /// </summary>
        private short address = -1;

        private GenericIOCtrlError enumLastError = GenericIOCtrlError.OK;
        private string lastErrorMessage = "";

        public Warp3MappedIOComponent()
        {
            mappedWarp3IODeviceIndexes = new List<ComponentInfo>();
        }

        /// <summary>
        /// Only allows the address to be set one time.
        /// </summary>
        public void SetAddress(object address)
        {
            if (!this.IsAddressSet())
            {
                // The object must be a boxed short; any other boxed type makes the unboxing cast
                // throw InvalidCastException.
                this.address = (short)address;
            }
        }

        public bool IsAddressSet()
        {
            return address > -1;
        }

        private short GetAddress()
        {
            return this.address;
        }

        /// <summary>
        /// Needs no setup, because devices are registered directly through AddWarp3ToVirtualIO.
        /// </summary>
        public bool Initialize()
        {
            return true;
        }

        #region IIOCtrl interface methods 
        //implementation of IIO methods

        /// <summary>
        /// Gets the last IOCtrlError.
        /// </summary>
        public GenericIOCtrlError GetLastIOCtrlError()
        {
            return this.enumLastError;
        }

        /// <summary>
        /// Gets the last error message.
        /// </summary>
        public string GetLastErrorMessage()
        {
            return this.lastErrorMessage;
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public string GetVersion()
        {
            return versionString;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string GetDescription()
        {
            return "Warp3 Virtual I/O (" + this.GetNumIOs() + ").";
        }

        /// <summary>
        /// Always reports failure, and nothing is reset.
        /// </summary>
        public bool Reset()
        {
            return false;
        }

        /// <summary>
        /// Splits the flat index by five. For example, index 12 gives device 2 and local I/O 2.
        /// With three devices registered, index 15 gives device 3, and the method returns null. The
        /// local index is set even when null is returned.
        /// </summary>
        public Warp3 GetMappedWarp3(ushort ioIndex, out byte warpIoIndex)
        {
            var deviceIndex = (ushort) (ioIndex / 5);
            warpIoIndex = (byte) (ioIndex % 5);
            if (deviceIndex >= mappedWarp3IODeviceIndexes.Count)
            {
                return null;
            }
            return mappedWarp3IODeviceIndexes.ElementAt(deviceIndex).Warp3Component;
        }

        /// <summary>
        /// Gets the state of a bit.
        /// </summary>
        /// <param name="bitIndex">The IO bit index (0-39).</param>
        public bool GetIOBit(ushort bitIndex, out bool bitValue)
        {
            byte warpIoIndex = 0;
            var bitState = MMIOState.Unknown;
            bitValue = false;
            var componentObj = GetMappedWarp3(bitIndex, out warpIoIndex);
            // Any index beyond the registered devices reports failure and leaves bitValue false.
            if (componentObj == null)
            {
                return false;
            }

            // The bit is read through the device's input state, and a failed read returns false.
            if (componentObj.GetInputState(warpIoIndex, out bitState) == MMIOResult.OK)
            {
                // Any state other than Volatile_ioOn reads as false.
                bitValue = (bitState == MMIOState.Volatile_ioOn);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the state of a bit.
        /// </summary>
        /// <param name="bitIndex">The IO bit index (0-39)</param>
        /// <param name="bitState">The state of the IO bit.</param>
        public bool SetIOBit(ushort bitIndex, bool bitState)
        {
            byte warpIoIndex = 0;
            var componentObj = GetMappedWarp3(bitIndex, out warpIoIndex);
            if (componentObj == null)
            {
                return false;
            }
            // true maps to Volatile_ioOn and false to Volatile_ioOff. Success means the device
            // returned OK.
            return (componentObj.SetOutputState(warpIoIndex, bitState ? MMIOState.Volatile_ioOn : MMIOState.Volatile_ioOff) == MMIOResult.OK);
        }

        public bool GetIOPortBit(ushort portIndex, byte bitIndex)
        {
            return false;
        }

        public void SetIOPortBit(ushort portIndex, byte bitIndex, bool bitState)
        {
        }

        public byte GetIOPort(ushort portAddress)
        {
            return 0;
        }

        public void SetIOPort(ushort portAddress, byte portState)
        {
        }

        public ushort GetIOAnalog(ushort portAddress)
        {
            return 0;
        }

        public void SetIOAnalog(ushort portAddress, ushort dacValue)
        {
        }

        /// <summary>
        /// List.Contains compares these entries by reference, so a duplicate means the same
        /// ComponentInfo object registered twice. The new device is added before the return value
        /// is computed, so it stays registered even when false is returned.
        /// </summary>
        public bool AddWarp3ToVirtualIO(ComponentInfo deviceInfo)
        {
            if (this.mappedWarp3IODeviceIndexes.Contains(deviceInfo))
            {
                throw new COMException("Attempted to register duplicate Warp3IO device index for virtual I/O controller.");
            }
            this.mappedWarp3IODeviceIndexes.Add(deviceInfo);
            // Both label arrays are rebuilt from every registered device in order, so each
            // device's names follow those of the devices before it.
            this.inputLabels = this.mappedWarp3IODeviceIndexes.SelectMany(d => d.Warp3Component.GetInputNames()).ToArray();
            this.outputLabels = this.mappedWarp3IODeviceIndexes.SelectMany(d => d.Warp3Component.GetOutputNames()).ToArray();
            return mappedWarp3IODeviceIndexes.Last().Warp3Component.ConfiguredAsIO;
        }

        /// <summary>
        /// Counts five I/O per registered device, so the description of the wrapper in the last
        /// slot shows, for example, "(10)" after two registrations.
        /// </summary>
        public int GetNumIOs()
        {
            if (mappedWarp3IODeviceIndexes == null)
            {
                return 0;
            }
            return mappedWarp3IODeviceIndexes.Count * 5;
        }

        /// <summary>
        /// Indexes into the concatenated label array. That array is null before the first
        /// registration, and its length follows the names each device returns rather than
        /// GetNumIOs.
        /// </summary>
        public string GetOutputLabel(int num)
        {
            return this.outputLabels[num];
        }

        public string GetInputLabel(int num)
        {
            return this.inputLabels[num];
        }
        #endregion
    }
}
