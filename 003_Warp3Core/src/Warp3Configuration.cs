/*
 * Holds one axis's compensator, current-loop, limit, cycle and homing settings as public fields
 * and moves them to and from XML files. WriteAxisParamFile serializes the whole object with
 * XmlSerializer. ReadAxisParamFile deserializes a file into a second instance and passes it to
 * ConfigurationHelper to copy into this one. It then sorts the names of absent fields into
 * required ones and ones listed in VariablesThatCanUseDefault, which the constructor fills. After
 * reading, motion and homing rates are made non-negative and capped by the MAX_ constants, while
 * InitDefaults reassigns the fields to a fixed set of values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

using MethodManager.Motion;
using MethodManager.Motion.Axis;
using MethodManager.Motion.Component;

namespace Warp3Core
{
    /// <summary>
    /// All parameter to configure an axis (and a rack?) using PWM5/5B amplifiers with a Magellan DSP
    /// </summary>
    public class Warp3Configuration
    {
        #region Trapezoidal move control

        /// Constants
        // MAX_VELOCITY as argument of >= 5000 for PMDSetMoveProfileTrajectory will error as
        // falsely above 6500
        // MAX_ACCELERATION truncated to uint16 and divided by 16M equals 2-counts/cycle @ 5000 rounded max
        public const double MAX_VELOCITY = 5000.0;
        public const double MAX_ACCELERATION = 5000.0;
        /// <summary>
        /// The MAX_ caps are applied only inside ReadAxisParamFile, after the file's values are
        /// copied in; values assigned in code or by InitDefaults are not capped.
        /// </summary>
        public const double MAX_JERK = 50000.0;

        public const double MAX_HOMEVELOCITY = 100.0;
        public const double MAX_HOMEACCELERATION = 1000.0;
        public const double MAX_HOMEDECELERATION = 1000.0;

        #endregion
        #region Compensator tuning

        // Nondefault initialization?
        public Int16 Kp = 100;	// default for most axes
        public Int16 Ki = 0;
        public Int32 Ilim = 100;	// default for most axes
        public Int16 Kd = 0;
        public Int16 Dtime = 1;
        public Int16 Kaff = 0;
        public Int16 Kvff = 0;
        public Int16 Kout = 100;	// default for most axes

        public double MotorBias = 0.0; // (3.69) DAC Volts bias for all motion commands
        // FOC Current Loop
        public UInt16 KiCurrentFOC = 0;		// FOC Ki
        public UInt16 IlimCurrentFOC = 0;		// FOC Ilimit

        // Phase initialize only
        public UInt16 KiCurrentPhaseAB = 0;		// PhaseAB Ki
        public UInt16 IlimCurrentPhaseAB = 0;	// PhaseAB Ilimit
        #endregion

        /// <summary>
        /// A file-read instance keeps this initializer value, not InitDefaults' 50.0, when the
        /// MotorLimit element is absent, because XmlSerializer builds it with the parameterless
        /// constructor.
        /// </summary>
        public Double MotorLimit = 95.0;	// Equal to SF in Motor_Limit_Volts
        public Double I2CurrentLimit = 8.0;
        public Double I2EnergyThreshold = 440.0;

        public Boolean FOCCurrentLoop = true;
        public UInt16 KpCurrentFOC = 17;

        public UInt16 KpCurrentPhaseAB = 14;
        public Boolean SinusoidalCommutation = true;
        public Boolean PhaseCorrectionOn = false;
        public UInt16 PhasePrescaleOn = 0;
        public Double PhaseInitializeTime = 3.0;
        public UInt16 PhaseCounts = 8000;
        public Boolean PosLimitActiveLow = true;
        public Boolean NegLimitActiveLow = true;
        public Boolean HallActiveLow = false;
        public Boolean PWMFrequency20KHZ = true;
        public UInt16 OverVoltageLimit = 58;		// +External_Vbus_Bias is the FactorySetup level
        public UInt16 UnderVoltageLimit = 45;
        public UInt16 OverTemperatureLimit = 60;
        /// <summary>
        /// CountsPerMM is not in VariablesThatCanUseDefault, so a file lacking it puts the name in
        /// requiredMissingParams.
        /// </summary>
        public Double CountsPerMM = 1600.0;

        #region Cycle Control

        // PWM Control: [1:25], was / 25k to through Kp/Ki/Kd from PmdBase::SetLoopCompensatorOptions()
        public UInt16 CycleTimeMultiplier = 2;
        /// <summary>
        /// _ClientCycleTime is the only field whose name starts with "_", the string
        /// ReadAxisParamFile passes to TestForMissingParams.
        /// </summary>
        public Double _ClientCycleTime = 1.0;
        #endregion

        #region Error Limits

        /// <summary>
        /// PosnErrorLimit must be present in a file, while HomePosnErrorLimit may be omitted.
        /// </summary>
        public Double PosnErrorLimit = 1.5;
        public Double SettleTime = 0.01;
        public Double SettleWindow = 0.15;
        public Double TrackingWindow = 1.25;

        #endregion

        #region Trapezoidal move control

        /// <summary>
        /// MaxVelocity, MaxAccel and MaxJerk are made positive and capped after each read, e.g. a
        /// file value of -6000 becomes Math.Min(6000, 5000) = 5000.
        /// </summary>
        public Double MaxVelocity = 1500.0;
        public Double MaxAccel = 2000.0;
        public Double MaxJerk = 12000.0;

        #endregion

        #region Homing Control

        public Double HomeVelocity = 40.0;
        public Double HomeAccel = 200.0;
        public Double HomeDecel = 200.0;

        public UInt16 HomeTimeout = 60;
        public double HomePosnErrorLimit = 0.5;
        public Boolean HomeAbruptStop = true;
        public MMAxisHomeTo HomeMethod = MMAxisHomeTo.LimitThenIndex;
        #endregion

        public Boolean LimitsEnabled = false;
        /// <summary>
        /// HomeToPositive, unlike most of the homing fields, is not in the defaultable list and so
        /// is required in a file.
        /// </summary>
        public Boolean HomeToPositive = false;
        public MMAxisGeometry Geometry = MMAxisGeometry.Linear;
        public Boolean ResetOnInit = false;
        public Boolean InitializePhaseOnInit = false;

        // Defaults that can be omitted
        public Warp3Configuration()
        {
            // Names must match public field names exactly, since ReadAxisParamFile compares them
            // with missing names and fetches values with GetField; names left out, such as Kp,
            // PhaseCounts or I2CurrentLimit, are reported as required when a file lacks them.
            List<string> variablesThatCanUseDefault = new List<string>();
            variablesThatCanUseDefault.Add("MotorLimit");
            variablesThatCanUseDefault.Add("MotorBias");
            variablesThatCanUseDefault.Add("FOCCurrentLoop");
            variablesThatCanUseDefault.Add("KpCurrentPhaseAB");
            variablesThatCanUseDefault.Add("KiCurrentPhaseAB");
            variablesThatCanUseDefault.Add("IlimCurrentPhaseAB");
            variablesThatCanUseDefault.Add("SinusoidalCommutation");
            variablesThatCanUseDefault.Add("PhaseCorrectionOn");
            variablesThatCanUseDefault.Add("PhasePrescaleOn");
            variablesThatCanUseDefault.Add("PhaseInitializeTime");
            variablesThatCanUseDefault.Add("PosLimitActiveLow");
            variablesThatCanUseDefault.Add("NegLimitActiveLow");
            variablesThatCanUseDefault.Add("HallActiveLow");
            variablesThatCanUseDefault.Add("PWMFrequency20KHZ");
            variablesThatCanUseDefault.Add("OverVoltageLimit");
            variablesThatCanUseDefault.Add("UnderVoltageLimit");
            variablesThatCanUseDefault.Add("OverTemperatureLimit");
            variablesThatCanUseDefault.Add("CycleTimeMultiplier");
            variablesThatCanUseDefault.Add("SettleTime");
            variablesThatCanUseDefault.Add("SettleWindow");
            variablesThatCanUseDefault.Add("TrackingWindow");
            variablesThatCanUseDefault.Add("MaxVelocity");
            variablesThatCanUseDefault.Add("MaxAccel");
            variablesThatCanUseDefault.Add("MaxJerk");
            variablesThatCanUseDefault.Add("LimitsEnabled");
            variablesThatCanUseDefault.Add("HomeVelocity");
            variablesThatCanUseDefault.Add("HomeAccel");
            variablesThatCanUseDefault.Add("HomeDecel");
            variablesThatCanUseDefault.Add("HomeTimeout");
            variablesThatCanUseDefault.Add("HomeAbruptStop");
            variablesThatCanUseDefault.Add("HomeMethod");
            variablesThatCanUseDefault.Add("HomePosnErrorLimit");
            variablesThatCanUseDefault.Add("Geometry");
            variablesThatCanUseDefault.Add("ResetOnInit");
            variablesThatCanUseDefault.Add("InitializePhaseOnInit");

            this.VariablesThatCanUseDefault = variablesThatCanUseDefault;
        }

        /// <summary>
        /// Several values here differ from the field initializers: MotorLimit 50 vs 95,
        /// UnderVoltageLimit 35 vs 45, SettleTime 0.1 vs 0.01, TrackingWindow 5 vs 1.25, HomeAccel
        /// 80 vs 200, HomeTimeout 50 vs 60, and the PhaseAB Kp/Ki/Ilim 1/1/1 vs 14/0/0.
        /// </summary>
        public void InitDefaults()
        {
            // Nondefault initialization?
            this.Kp = 100;	// default for most axes
            this.Ki = 0;
            this.Ilim = 100;	// default for most axes
            this.Kd = 0;
            this.Dtime = 1;
            this.Kaff = 0;
            this.Kvff = 0;
            this.Kout = 100;	// default for most axes
            this.MotorLimit = 50.0;		// Equal to SF in Motor_Limit_Volts?
            this.MotorBias = 0.0; // (3.69) DAC Volts bias for all motion commands
            this.I2CurrentLimit = 8.0;
            this.I2EnergyThreshold = 440.0;

            this.FOCCurrentLoop = true;
            this.KpCurrentFOC = 17;
            this.KiCurrentFOC = 0;		// FOC Ki
            this.IlimCurrentFOC = 0;		// FOC Ilimit

            this.KpCurrentPhaseAB = 1;
            this.KiCurrentPhaseAB = 1;		// PhaseAB Ki
            this.IlimCurrentPhaseAB = 1;	// PhaseAB Ilimit

            this.SinusoidalCommutation = true;
            this.PhaseCorrectionOn = false;
            this.PhasePrescaleOn = 0;
            this.PhaseInitializeTime = 2.0;
            this.PhaseCounts = 8000;
            this.PosLimitActiveLow = true;
            this.NegLimitActiveLow = true;
            this.HallActiveLow = false;
            this.PWMFrequency20KHZ = true;
            this.OverVoltageLimit = 58;
            this.UnderVoltageLimit = 35;
            this.OverTemperatureLimit = 60;
            this.CountsPerMM = 1600.0;

            // Cycle Control
            this.CycleTimeMultiplier = 2;		// PWM Control: [1:25], was / 25k to through Kp/Ki/Kd from PmdBase::SetLoopCompensatorOptions()
            this._ClientCycleTime = 1.0;

            // Error Limits
            this.PosnErrorLimit = 1.5;
            this.SettleTime = 0.1;
            this.SettleWindow = 0.5;
            this.TrackingWindow = 5.0;

            // Trapezoidal move control
            this.MaxVelocity = 1500.0;
            this.MaxAccel = 2000.0;
            this.MaxJerk = 12000.0;

            // Limits
            this.LimitsEnabled = false;

            // Homing Control
            this.HomeVelocity = 40.0;
            this.HomeAccel = 80.0;
            this.HomeDecel = 200.0;
            this.HomeTimeout = 50;
            this.HomeToPositive = false;
            this.HomePosnErrorLimit = 0.5;
            this.HomeAbruptStop = true;
            this.HomeMethod = MMAxisHomeTo.LimitThenIndex;

            this.Geometry = MMAxisGeometry.Linear;
            this.ResetOnInit = false;
            this.InitializePhaseOnInit = false;
        }

        // Template for "passing through" defaults to Axis or trigger error
        public List<string> VariablesThatCanUseDefault { get; private set; }

        // Guarded file I/O
        public bool WriteAxisParamFile(string filename)
        {
            // Either returns true or rethrows, so callers see failure only as an exception; the
            // finally still closes the writer on the throwing path.
            bool success = false;
            StreamWriter sw = null;

            try
            {
                // Serialize
                sw = new StreamWriter(filename);
                XmlSerializer s = new XmlSerializer(typeof(Warp3Configuration));
                s.Serialize(sw, this);

                // Okay?
                success = true;
            }
            catch (Exception)
            {
                success = false;
                throw;
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }

            return success;
        }

        // Guarded file I/O
        public bool ReadAxisParamFile(string filename
            , List<string> requiredMissingParams
            , Dictionary<string, string> defaultedMissingParams)
        {
            // Clear input arguments
            requiredMissingParams.Clear();
            // Both lists are cleared first, so they hold only this file's results and stay empty
            // if reading throws below; neither may be null.
            defaultedMissingParams.Clear();

            Trace.WriteLine(@"ReadAxisParamFile(" + filename + ")");

            // Opening the reader before the try lets a missing or locked file throw straight out;
            // once open, the finally closes it whether deserializing succeeds or not.
            StreamReader sr = new StreamReader(filename);
            XmlSerializer s = new XmlSerializer(typeof(Warp3Configuration));
            Warp3Configuration deserialized = null;

            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // Prohibiting DTDs and clearing the resolver makes a file with a DOCTYPE fail and
                // keeps the reader from fetching external resources.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader xr = XmlReader.Create(sr, settings))
                    deserialized = (Warp3Configuration)s.Deserialize(xr);
            }
            catch
            {
                // Deserialization errors are rethrown unchanged; no field of this instance has
                // been touched yet.
                throw;
            }
            finally
            {
                sr.Close();
            }

            // Separate key for missing keys
            List<string> paramsMissing = new List<string>();

            // Set new config from deserialized
            ConfigurationHelper<Warp3Configuration>.CopyFields(this, deserialized, BindingFlags.Public | BindingFlags.Instance);

            // Identify required parameters missing
            ConfigurationHelper<Warp3Configuration>.TestForMissingParams(this, filename, paramsMissing, "_", BindingFlags.Public | BindingFlags.Instance);

            // Sort for response by Axis: "defaulted" means a default is sent back
            foreach (String fieldName in paramsMissing)
            {
                // Defaultable names are reported with the value this instance now holds, as text
                // (HomeTimeout holding 60 is reported as "60"); GetField finds only public fields,
                // and Dictionary.Add throws if a name appears twice in paramsMissing.
                if (this.VariablesThatCanUseDefault.Contains(fieldName))
                    defaultedMissingParams.Add(fieldName, this.GetType().GetField(fieldName).GetValue(this).ToString());
                else
                    requiredMissingParams.Add(fieldName);
            }

            // Check user absolute limits here:
            this.MaxVelocity = Math.Min(Math.Abs(this.MaxVelocity), MAX_VELOCITY);
            this.MaxAccel = Math.Min(Math.Abs(this.MaxAccel), MAX_ACCELERATION);
            this.MaxJerk = Math.Min(Math.Abs(this.MaxJerk), MAX_JERK);

            // The caps run after missing parameters are reported, so a reported value is the
            // pre-cap one; e.g. a HomeVelocity of 250 ends as Math.Min(250, 100) = 100.
            this.HomeVelocity = Math.Min(Math.Abs(this.HomeVelocity), MAX_HOMEVELOCITY);
            this.HomeAccel = Math.Min(Math.Abs(this.HomeAccel), MAX_HOMEACCELERATION);
            this.HomeDecel = Math.Min(Math.Abs(this.HomeDecel), MAX_HOMEACCELERATION);

            // True when XmlSerializer produced an object; malformed files come out as exceptions
            // rather than false.
            return (deserialized != null);
        }
    }
}
