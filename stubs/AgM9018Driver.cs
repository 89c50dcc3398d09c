// Stand-in for the chassis' IVI-COM driver, which talks to the chassis hardware and is not on
// these machines. It holds plain nominal readings and settings in the object, with members of its
// own to change a reading or queue an error, so that the program's code runs without a chassis.
// Every call before a successful Initialize throws, and without "simulate=true" Initialize
// refuses a resource that the VISA stand-in does not list. A logical name saved in the
// configuration store stand-in's own file stands for its resource, as the driver resolves it.
using System;
using System.Collections.Generic;
using System.Linq;
using Ivi.ConfigStore;

namespace Agilent.AgM9018.Interop
{
    public enum AgM9018RefClockSourceEnum
    {
        AgM9018RefClockSrcInternal = 1,
        AgM9018RefClockSrcExternal = 2,
        AgM9018RefClockSrcTimingModule = 3
    }

    public enum AgM9018TrigBusEnum
    {
        AgM9018TrigNone = 0,
        AgM9018TrigBus0,
        AgM9018TrigBus1,
        AgM9018TrigBus2,
        AgM9018TrigBus3,
        AgM9018TrigBus4,
        AgM9018TrigBus5,
        AgM9018TrigBus6
    }

    public interface AgM9018
    {
        AgM9018Identity Identity { get; }
        AgM9018System System { get; }
        AgM9018Utility Utility { get; }
        AgM9018Fans Fans { get; }
        AgM9018TemperatureSensors TemperatureSensors { get; }
        AgM9018VoltageRails VoltageRails { get; }
        AgM9018ReferenceClock ReferenceClock { get; }
        string PCIeLink { get; }
        AgM9018TriggerBus TriggerBus { get; }
        void Initialize(string ResourceName, bool IdQuery, bool Reset, string OptionString);
        void Close();
    }

    public interface IAgM9018Fan
    {
        int RPM { get; set; }
    }

    public interface IAgM9018TemperatureSensor
    {
        double Temperature { get; set; }
    }

    public interface IAgM9018VoltageRail
    {
        double Voltage { get; set; }
        AgM9018RailAlarm Alarm { get; }
    }

    public class AgM9018Class : AgM9018
    {
        private bool mInitialized;
        private AgM9018Identity mIdentity = new AgM9018Identity();
        private AgM9018System mSystem = new AgM9018System();
        private AgM9018Utility mUtility;
        private AgM9018Fans mFans;
        private AgM9018TemperatureSensors mTemperatureSensors;
        private AgM9018VoltageRails mVoltageRails;
        private AgM9018ReferenceClock mReferenceClock;
        private AgM9018TriggerBus mTriggerBus;

        public AgM9018Class()
        {
            mUtility = new AgM9018Utility(this);
            Defaults();
        }

        /// <summary>
        /// Readings and settings as a chassis has them after power-up or a reset.
        /// </summary>
        internal void Defaults()
        {
            mFans = new AgM9018Fans();
            mTemperatureSensors = new AgM9018TemperatureSensors();
            mVoltageRails = new AgM9018VoltageRails();
            mReferenceClock = new AgM9018ReferenceClock();
            mTriggerBus = new AgM9018TriggerBus();
        }

        private T Checked<T>(T value)
        {
            if (!mInitialized)
                throw new InvalidOperationException("The driver is not initialized.");
            return value;
        }

        public AgM9018Identity Identity { get { return Checked(mIdentity); } }
        public AgM9018System System { get { return Checked(mSystem); } }
        public AgM9018Utility Utility { get { return Checked(mUtility); } }
        public AgM9018Fans Fans { get { return Checked(mFans); } }
        public AgM9018TemperatureSensors TemperatureSensors { get { return Checked(mTemperatureSensors); } }
        public AgM9018VoltageRails VoltageRails { get { return Checked(mVoltageRails); } }
        public AgM9018ReferenceClock ReferenceClock { get { return Checked(mReferenceClock); } }
        public AgM9018TriggerBus TriggerBus { get { return Checked(mTriggerBus); } }
        public string PCIeLink { get { return Checked("1x4"); } }

        /// <summary>
        /// Options are comma separated, e.g. "simulate=true,DriverSetup=Model=M9018A"; everything
        /// after "DriverSetup=" belongs to the driver setup.
        /// </summary>
        public void Initialize(string ResourceName, bool IdQuery, bool Reset, string OptionString)
        {
            mInitialized = false;
            bool simulate = false;
            string model = "M9018A";
            string[] parts = OptionString.Split(new string[] { "DriverSetup=" }, 2, StringSplitOptions.None);
            foreach (string option in parts[0].Split(','))
            {
                if (option.Trim().Equals("simulate=true", StringComparison.OrdinalIgnoreCase))
                    simulate = true;
            }
            if (parts.Length > 1)
            {
                foreach (string setup in parts[1].Split(','))
                {
                    if (setup.Trim().StartsWith("Model=") && setup.Trim().Length > 6)
                        model = setup.Trim().Substring(6);
                }
            }
            IviConfigStore store = new IviConfigStore(IviConfigStore.DefaultFileName);
            string resource = store.LogicalNames.Contains(ResourceName) ? store.Resource(ResourceName) : ResourceName;
            if (!simulate && new Visa.ResourceManager().VidPid(resource) == null)
                throw new ArgumentException("Resource not found: " + ResourceName);

            mIdentity.InstrumentModel = model;
            if (Reset)
                Defaults();
            mInitialized = true;
        }

        public void Close()
        {
            Checked(this);
            mInitialized = false;
        }

        /// <summary>
        /// What has readings past its alarm limits, whether the alarm is enabled or not: the fans,
        /// the temperature sensors, and each rail by name.
        /// </summary>
        internal List<string> ReadingsPastLimit()
        {
            List<string> names = new List<string>();
            if (mFans.Alarm.PastLimit())
                names.Add("Fans");
            if (mTemperatureSensors.Alarm.PastLimit())
                names.Add("TemperatureSensors");
            names.AddRange(mVoltageRails.Names.Where(name => mVoltageRails[name].Alarm.PastLimit()));
            return names;
        }
    }

    public class AgM9018Identity
    {
        public string Identifier { get { return "AgM9018"; } }
        public string Revision { get { return "1.0.0.0"; } }
        public string InstrumentFirmwareRevision { get { return "1.0"; } }
        public string InstrumentModel { get; internal set; }
        public string SupportedInstrumentModels { get { return "M9018A"; } }
    }

    public class AgM9018System
    {
        public string SerialNumber { get { return "SN00000001"; } }
    }

    public class AgM9018Utility
    {
        private AgM9018Class mDriver;
        private Queue<KeyValuePair<int, string>> mErrors = new Queue<KeyValuePair<int, string>>();

        internal AgM9018Utility(AgM9018Class driver)
        {
            mDriver = driver;
        }

        /// <summary>
        /// Stand-in's own member: puts an error in the queue that ErrorQuery reads.
        /// </summary>
        public void QueueError(int code, string message)
        {
            mErrors.Enqueue(new KeyValuePair<int, string>(code, message));
        }

        public void Reset()
        {
            mDriver.Defaults();
        }

        /// <summary>
        /// The test fails with the number of readings past their limits, and names them.
        /// </summary>
        public void SelfTest(ref int TestResult, ref string TestMessage)
        {
            List<string> failed = mDriver.ReadingsPastLimit();
            TestResult = failed.Count;
            TestMessage = (failed.Count == 0) ? "Self test passed" : "Past limit: " + string.Join(", ", failed);
        }

        /// <summary>
        /// Returns the oldest queued error, then code 0 once the queue is empty.
        /// </summary>
        public void ErrorQuery(ref int ErrorCode, ref string ErrorMessage)
        {
            KeyValuePair<int, string> error = (mErrors.Count > 0) ? mErrors.Dequeue() : new KeyValuePair<int, string>(0, "No error");
            ErrorCode = error.Key;
            ErrorMessage = error.Value;
        }
    }

    /// <summary>
    /// A repeated capability: the items by name; an unknown name throws.
    /// </summary>
    public class AgM9018Collection<T>
    {
        private Dictionary<string, T> mItems = new Dictionary<string, T>();

        internal void Add(string name, T item)
        {
            mItems.Add(name, item);
        }

        public T this[string name]
        {
            get { return mItems[name]; }
        }

        internal IEnumerable<string> Names
        {
            get { return mItems.Keys; }
        }
    }

    public class AgM9018Fans : AgM9018Collection<IAgM9018Fan>
    {
        private class Fan : IAgM9018Fan
        {
            public int RPM { get; set; }
        }

        public AgM9018Fans()
        {
            foreach (string name in new string[] { "FAN1", "FAN2", "FAN3" })
                Add(name, new Fan { RPM = 2000 });
            Control = new AgM9018FanControl();
            Alarm = new AgM9018FanAlarm(this);
        }

        public AgM9018FanControl Control { get; private set; }
        public AgM9018FanAlarm Alarm { get; private set; }
    }

    public class AgM9018FanControl
    {
        public bool Auto { get; set; } = true;
        public int MaxRPMTemp { get; set; } = 50;
    }

    public abstract class AgM9018Alarm
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// An alarm has occurred when it is enabled and its reading is past its limit.
        /// </summary>
        public bool Occurred
        {
            get { return Enabled && PastLimit(); }
        }

        internal abstract bool PastLimit();
    }

    public class AgM9018FanAlarm : AgM9018Alarm
    {
        private AgM9018Fans mFans;

        internal AgM9018FanAlarm(AgM9018Fans fans)
        {
            mFans = fans;
        }

        public int MinRPM { get; set; } = 500;

        internal override bool PastLimit()
        {
            return mFans.Names.Any(name => mFans[name].RPM < MinRPM);
        }
    }

    public class AgM9018TemperatureSensors : AgM9018Collection<IAgM9018TemperatureSensor>
    {
        private class Sensor : IAgM9018TemperatureSensor
        {
            public double Temperature { get; set; }
        }

        public AgM9018TemperatureSensors()
        {
            for (int i = 1; i <= 8; i++)
                Add("TS" + i, new Sensor { Temperature = 35.0 });
            Alarm = new AgM9018TemperatureAlarm(this);
        }

        public AgM9018TemperatureAlarm Alarm { get; private set; }
    }

    public class AgM9018TemperatureAlarm : AgM9018Alarm
    {
        private AgM9018TemperatureSensors mSensors;

        internal AgM9018TemperatureAlarm(AgM9018TemperatureSensors sensors)
        {
            mSensors = sensors;
        }

        public int MaxTemp { get; set; } = 70;

        internal override bool PastLimit()
        {
            return mSensors.Names.Any(name => mSensors[name].Temperature > MaxTemp);
        }
    }

    public class AgM9018VoltageRails : AgM9018Collection<IAgM9018VoltageRail>
    {
        private class Rail : IAgM9018VoltageRail
        {
            public double Voltage { get; set; }
            public AgM9018RailAlarm Alarm { get; set; }
        }

        /// <summary>
        /// Each rail starts at its nominal voltage, with limits 5 % either side of it.
        /// </summary>
        public AgM9018VoltageRails()
        {
            string[] names = { "VPLUS_3_3", "VPLUS_5_0", "VPLUS_12_0", "VMINUS_12_0" };
            double[] nominal = { 3.3, 5.0, 12.0, -12.0 };
            for (int i = 0; i < names.Length; i++)
            {
                Rail rail = new Rail { Voltage = nominal[i] };
                double margin = Math.Abs(nominal[i]) * 0.05;
                rail.Alarm = new AgM9018RailAlarm(rail) { MinVoltage = nominal[i] - margin, MaxVoltage = nominal[i] + margin };
                Add(names[i], rail);
            }
        }
    }

    public class AgM9018RailAlarm : AgM9018Alarm
    {
        private IAgM9018VoltageRail mRail;

        internal AgM9018RailAlarm(IAgM9018VoltageRail rail)
        {
            mRail = rail;
        }

        public double MinVoltage { get; set; }
        public double MaxVoltage { get; set; }

        internal override bool PastLimit()
        {
            return mRail.Voltage < MinVoltage || mRail.Voltage > MaxVoltage;
        }
    }

    public class AgM9018ReferenceClock
    {
        public AgM9018ReferenceClock()
        {
            Alarm = new AgM9018ClockAlarm(this);
        }

        public AgM9018RefClockSourceEnum Source { get; set; } = AgM9018RefClockSourceEnum.AgM9018RefClockSrcInternal;

        /// <summary>
        /// Stand-in's own member: false when the chassis has lost its reference clock.
        /// </summary>
        public bool Locked { get; set; } = true;

        public AgM9018ClockAlarm Alarm { get; private set; }
    }

    public class AgM9018ClockAlarm : AgM9018Alarm
    {
        private AgM9018ReferenceClock mClock;

        internal AgM9018ClockAlarm(AgM9018ReferenceClock clock)
        {
            mClock = clock;
        }

        internal override bool PastLimit()
        {
            return !mClock.Locked;
        }
    }

    /// <summary>
    /// The chassis' eight trigger lines, each routed to one of the trigger buses or to none.
    /// </summary>
    public class AgM9018TriggerBus
    {
        private AgM9018TrigBusEnum[] mLines = new AgM9018TrigBusEnum[8];

        public AgM9018TrigBusEnum Connection(int line)
        {
            return mLines[line];
        }

        public void Connect(int line, AgM9018TrigBusEnum bus)
        {
            mLines[line] = bus;
        }

        public void DisconnectAll()
        {
            for (int i = 0; i < mLines.Length; i++)
                mLines[i] = AgM9018TrigBusEnum.AgM9018TrigNone;
        }
    }
}
