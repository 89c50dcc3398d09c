/*
 * Defines the enums that name the chassis's temperature sensors, voltage rails, fans, alarm
 * functions and trigger buses, and DriverWrapper, which fronts the IVI-COM chassis driver object.
 * Start must run first: it creates the driver on a separate MTA thread and blocks until that
 * thread ends. IInstr.Initialize then opens the session with an option string built from its
 * arguments. Each getter and setter wraps one driver property or call, reports any exception
 * through ErrorReporter and returns a fallback value instead of throwing. Setters record the
 * equivalent COM call in the shared CommandHistory unless IsRefreshState is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Agilent.ModularInstruments.Common.Sfp;
using Agilent.AgM9018.Interop;

namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
   
    /// <summary>
    /// Member names are lookup keys: GetTemperature passes name.ToString(), for example "TS3", as
    /// the index into the driver's TemperatureSensors collection, so renaming a member changes
    /// which sensor is read.
    /// </summary>
    public enum TempSensorName
    {
        TS1 = 0,
        TS2,
        TS3,
        TS4,
        TS5,
        TS6,
        TS7,
        TS8
    }

    /// <summary>
    /// As with the sensors, GetVoltage and the voltage limit methods use each member name, such as
    /// "VPLUS_12_0", as the key into the driver's VoltageRails collection.
    /// </summary>
    public enum VoltageRailName
    {
        VPLUS_3_3 = 0,
        VPLUS_5_0,
        VPLUS_12_0,
        VMINUS_12_0
    }

    /// <summary>
    /// GetFanSpeed uses the member name, such as "FAN2", as the key into the driver's Fans
    /// collection.
    /// </summary>
    public enum FanName
    {
        FAN1 = 0,
        FAN2,
        FAN3
    }

    /// <summary>
    /// The alarm methods handle Fan, Temperature and RefClock explicitly and send every other
    /// member to VoltageRails under fn.ToString(). The four voltage members therefore must keep
    /// exactly the same spelling as the matching VoltageRailName members.
    /// </summary>
    public enum AlarmFunctionName
    {
        Fan = 0,
        Temperature,
        VPLUS_3_3,
        VPLUS_5_0,
        VPLUS_12_0,
        VMINUS_12_0,
        RefClock
    }

    /// <summary>
    /// Explicit values run from 1000 to 1005, one per tag.
    /// </summary>
    public enum ActionItemTags
    {
        ViewData = 1000,
        ConfigureNominalTemperature = 1001,
        ConfigureSettings1 = 1002,
        ConfigureSettings2 = 1003,
        ButtonSingle = 1004,
        ButtonContinuous = 1005
    }

    public enum FunctionType
    {
        Temperature = 0,
        Voltage,
        Fan
    }

    public enum TriggerBusName
    {
        trigBus1 = 0,
        trigBus2,
        trigBus3,
        trigBus4,
        trigBus5,
        trigBus6,
        trigBus7,
        trigBus8
    }

    enum MeasType { Fan, Temperature, Voltage };
    enum MeasFunction { F1, T1, VPlus3, VPlus5, VPlus12, VMinus12, RefClock };
    enum BusNumber { Bus1 = 0, Bus2, Bus3 };
    enum ArrowFlowDirection { Towards1, Towards3, Null };

    /// <summary>
    /// Adds an AgM9018TrigBusEnum argument to the standard WPF selection-changed signature, so a
    /// handler also receives a trigger bus value along with the selection.
    /// </summary>
    public delegate void selectionChangedDelegate(object sender, System.Windows.Controls.SelectionChangedEventArgs e, AgM9018TrigBusEnum trigBus);

    public class DriverWrapper : IInstr
    {
        /// <summary>
        /// Stays null until Start has run; members that read it catch the resulting exception and
        /// fall back, and Initialize skips the driver call while it is null.
        /// </summary>
        public Agilent.AgM9018.Interop.AgM9018 mDriver;
        string mResourceDescriptor;
        CommandHistory mCommandLog;
        public DriverWrapper(CommandHistory theCommandLog)
        {
            this.mCommandLog = theCommandLog;
        }
        /// <summary>
        /// When true, setters still write to the driver but add nothing to the command history.
        /// </summary>
        bool m_isRefreshState = false;
        public bool IsRefreshState {
            get { return this.m_isRefreshState; }
            set { this.m_isRefreshState = value; }
        }

        /****************************************************/
        /* Driver methods start here                        */
        /******  Edit to add additional functionality *******/
        /******      using updated driver library     *******/
        /****************************************************/
        private string TestString;
        private int TestInt;

        /// <summary>
        /// SetApartmentState must be called before Start, because a thread's apartment can't be
        /// changed once it is running. Join makes this method return only after CreateDriver has
        /// finished, so mDriver is set when Start returns normally.
        /// </summary>
        public void Start()
        {
            Thread myThread = new Thread(CreateDriver);
            myThread.SetApartmentState(ApartmentState.MTA); // use MTA for free-threading
            myThread.Start(); // it's a new thread, so we use a delegate
            myThread.Join();
        }

        void CreateDriver()
        {
            // CreateDriver runs only on the thread built by Start; any other apartment gets the
            // exception instead of a driver.
            if(Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
            {
             mDriver = new AgM9018Class();
            }
            else
            {
                throw new Exception("Please create IVI-COM driver in a thread with ApartmentState.MTA");
            }
        }

        public string SoftwareModuleName
        {
            // Always returns null.
            get { return null; }
        }

        public string Id
        {
            get 
            {
                // Any exception, including a null mDriver before Start, yields the fixed name
                // "AgM9018" instead of an error.
                try
                {
                    return this.mDriver.Identity.Identifier;
                }
                catch
                {
                    return "AgM9018";
                }
            }
        }

        public string DriverRev
        {
            get 
            {
                // Falls back to "Unknown" when the identity read fails.
                try
                {
                    return this.mDriver.Identity.Revision;
                }
                catch {
                    return "Unknown";
                }
            }
        }

        public string HwRev
        {
            get
            {
                // Falls back to "Unknown" when the firmware revision can't be read.
                try
                {
                    return this.mDriver.Identity.InstrumentFirmwareRevision;
                }
                catch
                {
                    return "Unknown";
                }
            }
        }

        public string InstrumentModel
        {
            get {
                // Falls back to "AgM9018" when the model read fails.
                try {
                    return this.mDriver.Identity.InstrumentModel;
                }
                catch {
                    return "AgM9018";
                }
            }
        }

        public static Dictionary<string, string> VidPidToModelMap
        {
            // Each get builds a new dictionary holding the single "15BC:123C" to "M9018A" entry,
            // so a caller that changes it doesn't affect later callers.
            get {
                Dictionary<string, string> vidPidModelMap = new Dictionary<string, string>();

                vidPidModelMap.Add("15BC:123C", "M9018A");
                return vidPidModelMap;
            }
        }
        public string SupportedModels
        {
            get
            {
                try
                {
                    // Falls back to "AgM9018" when the model list can't be read.
                    return this.mDriver.Identity.SupportedInstrumentModels;
                }
                catch
                {
                    return "AgM9018";
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                // Falls back to "Unknown" when the serial number can't be read.
                try
                {
                    return this.mDriver.System.SerialNumber;
                }
                catch
                {
                    return "Unknown";
                }
            }
        }

        public void Reset()
        {
            try
            {
                // The call is logged before it runs, so the history shows Reset even when the
                // driver then throws.
                mCommandLog.AddComCall("Utility.Reset");
                this.mDriver.Utility.Reset();
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }

        /// <summary>
        /// Upper bound on ErrorQuery polls in GetErrors, and so the most entries it writes into the
        /// caller's arrays.
        /// </summary>
        private static int MAX_ERRORS = 20;

        public void SelfTest(ref int result, ref string message)
        {
            // Set default values
            result = 0;
            message = "";

            try
            {
                mCommandLog.AddComCall("Utility.SelfTest", "TestResult", "TestMessage");

                this.mDriver.Utility.SelfTest(ref result, ref message);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        } //SelfTest

        /// <summary>
        /// Polls ErrorQuery until it returns code 0 or MAX_ERRORS polls have run, storing each
        /// nonzero code and message at index count and then incrementing count. Example: the driver
        /// returns -100, then -200, then 0; count ends at 2 with errorCode[0] = -100 and
        /// errorCode[1] = -200. The arrays need room for up to 20 entries. If a query throws, count
        /// keeps the entries already stored.
        /// </summary>
        public void GetErrors(ref int count, ref int[] errorCode, ref string[] errorMessage)
        {
            // Set default values
            count = 0;
            int errCode = 0;
            string errMessage = "";
            int i;

            try
            {
                mCommandLog.AddComCall("Utility.ErrorQuery", "ErrorCode", "ErrorMessage");

                for (i = 0; i < MAX_ERRORS; i++)
                {
                    this.mDriver.Utility.ErrorQuery(ref errCode, ref errMessage);

                    // Break when no error detected
                    if (errCode == 0)
                    {
                        break;
                    }

                    errorCode[count] = errCode;
                    errorMessage[count++] = errMessage;
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }

        #region "IInstr Methods"

        /// <summary>
        /// Builds the IVI option string and opens the session. Example: simulation true, simModels
        /// {"X"}, optional "A=1" gives driverSetup "Model=X, A=1" and options
        /// "simulate=true,DriverSetup=Model=X, A=1". With simulation false and an empty simModels
        /// and optional, options stays empty. Unlike the other members, a failure is both reported
        /// and rethrown with a "Driver initialization failed." prefix.
        /// </summary>
        bool IInstr.Initialize(string resourceDescriptor, bool id, bool reset,
                    bool simulation, string[] simModels, string optional)
        {
            bool lRetVal = false;
            StringBuilder options = new StringBuilder();
            StringBuilder driverSetup = new StringBuilder();
            // Stored before the try, so ResourceDescriptor returns it even when initialization
            // fails.
            mResourceDescriptor = resourceDescriptor;
            try
            {
                if (this.mDriver != null)
                {
                    #region "Compute 'options' string"

                    if (simulation) options.Append("simulate=true");

                    // simModels must not be null; only its first element is used, and an empty
                    // array adds no Model entry.
                    if (simModels.Length > 0)
                    {
                        if(driverSetup.Length>0) driverSetup.Append(", ");
                        driverSetup.Append("Model=").Append(simModels[0]);
                    }

                    #endregion


                    #region "Compute 'driverSetup' string"

                    if (!String.IsNullOrEmpty(optional))
                    {
                        if (driverSetup.Length > 0) driverSetup.Append(", ");
                        driverSetup.Append(optional);
                    }

                    // driverSetup entries are joined with ", " and the DriverSetup entry with ",",
                    // and DriverSetup is added only when driverSetup is non-empty.
                    if (driverSetup.Length > 0)
                    {
                        if(options.Length>0) options.Append(",");
                        options.Append("DriverSetup=");
                        options.Append(driverSetup);
                    }

                    #endregion

                    this.mDriver.Initialize(resourceDescriptor, id, reset, options.ToString());
                }
                // Also reached when mDriver is null, so true doesn't prove the driver call ran.
                lRetVal = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Driver initialization failed. " + ex.Message, ex);
                throw new Exception("Driver initialization failed. " + ex.Message, ex);
            }

            return lRetVal;
        }


        public void Close()
        {
            try
            {
                // Failures are reported, not thrown, so callers can't tell from this method
                // whether the session closed.
                this.mDriver.Close();
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }
        #endregion

        public string ResourceDescriptor
        {
            get { return mResourceDescriptor; }
        }

        public string TestString1
        {
            set
            {
                TestString = value;
                Debug.Print("Wrapper TestString1 method, value=" + value);
            }

            get { return TestString; }
        }

        public int TestInt1
        {
            set
            {
                TestInt = value;
                Debug.Print("Wrapper TestInt1 method, value=" + value);
            }

            get { return TestInt; }
        }

        public object InstrumentConfiguration
        {
            // Always returns this fixed text.
            get { return "Example configuration information"; }
        }

        /*
         * Return the Fan speed for the specified FanName enum value
         * */

        public int GetFanSpeed(FanName name)
        {
            // Returns 0 if the lookup or read throws, so a reading of 0 RPM looks the same as a
            // failed read.
            int fanSpeed = 0;

            try
            {
                string string_enum_value = name.ToString();
                fanSpeed = ((IAgM9018Fan)mDriver.Fans[string_enum_value]).RPM;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
            return fanSpeed;
        }

        /*
       * Return the Temperature for the input TempSensorName 
       * */

        public double GetTemperature(TempSensorName name)
        {
            // Stays 0.0 when the sensor lookup or read throws.
            double tempVal = 0.0d;
            try
            {
                string string_enum_value = name.ToString();
                tempVal = ((IAgM9018TemperatureSensor)mDriver.TemperatureSensors[string_enum_value]).Temperature;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
            return tempVal;
        }

        /*
         * Return the voltage for the input VoltageRailName
         * */
        public double GetVoltage(VoltageRailName name)
        {
            // Stays 0.0 when the rail lookup or read throws.
            double voltage = 0.0d;
            try
            {
                string string_enum_value = name.ToString();
                voltage = ((IAgM9018VoltageRail)mDriver.VoltageRails[string_enum_value]).Voltage;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
            return voltage;
        }

        public AgM9018RefClockSourceEnum GetReferenceClockSource()
        {
            // Internal is what the caller gets when the driver read fails.
            AgM9018RefClockSourceEnum refClkSrc = AgM9018RefClockSourceEnum.AgM9018RefClockSrcInternal;
            try
            {
                refClkSrc = mDriver.ReferenceClock.Source;

            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
            return refClkSrc;
        }

        public string GetPCIeLink() 
        {
            // Returned as "1x8" when the driver can't report the link.
            string pcieLink = "1x8";
            try
            {
                pcieLink = mDriver.PCIeLink;
            }
            catch (Exception ex) 
            {
                ErrorReporter.ReportError(ex);
            }
            return pcieLink;
        }

        public bool GetFanControlMode()
        {
            // Reports automatic mode (true) when the read fails.
            bool fanControlMode = true;
            try
            {
                fanControlMode = mDriver.Fans.Control.Auto;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
            return fanControlMode;
        }

        public int GetFanControlTemperature()
        {
            // Stays 0 when the read fails.
            int fanControlTemperature = 0;
            try
            {
                fanControlTemperature = mDriver.Fans.Control.MaxRPMTemp;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }

            return fanControlTemperature;
        }

        public int GetAlarmFanSpeedLimit()
        {
            // Stays 0 when the read fails.
            int alarmFanSpeedLimit = 0;
            try
            {
                alarmFanSpeedLimit = mDriver.Fans.Alarm.MinRPM;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }

            return alarmFanSpeedLimit;

        }

        public AgM9018TrigBusEnum GetConnection(int triggerLine)
        { 
            // Holds the enum's zero value when the driver call fails.
            AgM9018TrigBusEnum enumValue = default(AgM9018TrigBusEnum);

            try
            {
                enumValue = mDriver.TriggerBus.Connection(triggerLine);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }

            return enumValue;
        }

        public int GetAlarmTemperatureLimit()
        {
            // Stays 0 when the read fails.
            int alarmTempLimit = 0;
            try
            {
                alarmTempLimit=mDriver.TemperatureSensors.Alarm.MaxTemp;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
            return alarmTempLimit;
        }

        public double GetMinVoltageLimit(VoltageRailName name)
        {
            // Stays 0.0 when the read fails; the rail name is computed outside the try because it
            // can't throw.
            double minVoltageLimit = 0.0;
            string string_enum_value = name.ToString();
            try
            {
                minVoltageLimit=((IAgM9018VoltageRail)mDriver.VoltageRails[string_enum_value]).Alarm.MinVoltage;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
            return minVoltageLimit;
        }

        public double GetMaxVoltageLimit(VoltageRailName name)
        {
            // Stays 0.0 when the read fails.
            double maxVoltageLimit = 0.0;
            string string_enum_value = name.ToString();
            try
            {
                maxVoltageLimit = ((IAgM9018VoltageRail)mDriver.VoltageRails[string_enum_value]).Alarm.MaxVoltage;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
            return maxVoltageLimit;
        }

        public bool GetAlarmControlEnableState(AlarmFunctionName fn)
        {
            // Reports enabled when the read fails. Example: fn = VPLUS_5_0 matches no case, so the
            // default branch reads VoltageRails["VPLUS_5_0"].
            bool alarmEnableState = true;
            try
            {
                switch (fn)
                {
                    case AlarmFunctionName.Fan:
                        alarmEnableState = mDriver.Fans.Alarm.Enabled;
                        break;

                    case AlarmFunctionName.Temperature:
                        alarmEnableState =mDriver.TemperatureSensors.Alarm.Enabled;
                        break;

                    case AlarmFunctionName.RefClock:
                        alarmEnableState = mDriver.ReferenceClock.Alarm.Enabled;
                        break;

                    default:
                        alarmEnableState = ((IAgM9018VoltageRail)mDriver.VoltageRails[fn.ToString()]).Alarm.Enabled;
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }

            return alarmEnableState;
        }

        public bool GetAlarmStatus(AlarmFunctionName fn)
        {
            // Defaults to true, so a failed read looks like an alarm that has occurred.
            bool alarmStatus = true;
            try
            {
                switch (fn)
                {
                    case AlarmFunctionName.Fan:
                        alarmStatus = mDriver.Fans.Alarm.Occurred;
                        break;

                    case AlarmFunctionName.Temperature:
                        alarmStatus = mDriver.TemperatureSensors.Alarm.Occurred;
                        break;

                    case AlarmFunctionName.RefClock:
                        alarmStatus = mDriver.ReferenceClock.Alarm.Occurred;
                        break;

                    default:
                        alarmStatus = ((IAgM9018VoltageRail)mDriver.VoltageRails[fn.ToString()]).Alarm.Occurred;
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
            return alarmStatus;
        }

        public void SetAlarmFanSpeedLimit(int speedLimit)
        {
            try
            {
                // Each setter writes to the driver first and logs only afterward, so a write that
                // throws leaves no history entry.
                mDriver.Fans.Alarm.MinRPM = speedLimit;
                if (!this.IsRefreshState)
                    mCommandLog.AddComCall("Alarm.MinRPM", AlarmFunctionName.Fan, speedLimit.ToString());
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
           
        }
        public void SetAlarmTemperatureLimit(int tempLimit)
        {
            try
            {
                // Logged as "Alarm.MaxTemp" under the Temperature alarm, only when not refreshing.
                mDriver.TemperatureSensors.Alarm.MaxTemp = tempLimit;
                if (!this.IsRefreshState)
                    mCommandLog.AddComCall("Alarm.MaxTemp", AlarmFunctionName.Temperature, tempLimit.ToString());
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }

        public void SetMinVoltageLimit(VoltageRailName name, double voltage)
        {
            string string_enum_value = name.ToString(); 
            try
            {
                ((IAgM9018VoltageRail)mDriver.VoltageRails[string_enum_value]).Alarm.MinVoltage = voltage;
                if (!IsRefreshState)
                    mCommandLog.AddComCall("Alarm.MinVoltage", string_enum_value, voltage.ToString());
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }
       
        public void SetMaxVoltageLimit(VoltageRailName name, double voltage)
        {
            string string_enum_value = name.ToString();
            try
            {
                ((IAgM9018VoltageRail)mDriver.VoltageRails[string_enum_value]).Alarm.MaxVoltage = voltage;
                if(!IsRefreshState)
                    mCommandLog.AddComCall("Alarm.MaxVoltage", string_enum_value, voltage.ToString());
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }

        public void SetFanControlTemperature(int val) 
        {
            try
            {
                // Logged under the Fan alarm name, the same as the fan speed limit.
                mDriver.Fans.Control.MaxRPMTemp = val;
                if (!this.IsRefreshState)
                    mCommandLog.AddComCall("Control.MaxRPMTemp", AlarmFunctionName.Fan, val.ToString());
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }

        public void TriggerBusConnect(int triggerLine, AgM9018TrigBusEnum busConfig)
        {
            try
            {
                // The history entry keeps triggerLine and busConfig as passed, not converted to
                // strings.
                mDriver.TriggerBus.Connect(triggerLine, busConfig);

                if (!IsRefreshState)
                    mCommandLog.AddComCall("TriggerBus.Connect", triggerLine, busConfig);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }

        public void DisconnectAll()
        {
            try
            {
                // Logged with empty strings because this call takes no arguments.
                mDriver.TriggerBus.DisconnectAll();
                if (!IsRefreshState)
                    mCommandLog.AddComCall("TriggerBus.DisconnectAll", string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }

        public void SetAlarmControlEnableState(AlarmFunctionName fn, bool state)
        {
            try
            {
                // Uses the same dispatch as GetAlarmControlEnableState, so both methods reach the
                // same driver property for a given fn.
                switch (fn)
                {
                    case AlarmFunctionName.Fan:
                        mDriver.Fans.Alarm.Enabled=state;
                        break;

                    case AlarmFunctionName.Temperature:
                        mDriver.TemperatureSensors.Alarm.Enabled = state;
                        break;

                    case AlarmFunctionName.RefClock:
                        mDriver.ReferenceClock.Alarm.Enabled = state;
                        break;

                    default:
                        ((IAgM9018VoltageRail)mDriver.VoltageRails[fn.ToString()]).Alarm.Enabled = state;
                        break;
                }
                // One "Alarm.Enabled" entry is logged whichever branch ran, with fn itself showing
                // which alarm was changed.
                if (!IsRefreshState)
                    mCommandLog.AddComCall("Alarm.Enabled", fn, state);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ex);
            }
        }
        }


    }
