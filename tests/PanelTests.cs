/*
 * Runs the wrapper's reads and writes against a simulated chassis and compares them with the
 * driver object's own collections. xUnit creates a new class instance for every test, so the
 * constructor gives each test a fresh driver, instrument and wrapper.
 */
using System;
using Agilent.AgM9018.Interop;
using Agilent.ModularInstruments.Common.Sfp;
using Xunit;

namespace Agilent.ModularInstruments.PXIChassis.Sfp.Tests
{
    /// <summary>
    /// The wrapper calls ChassisPanel, FanControlDialog and the refresh make, on MainInstrument's
    /// wrapper over a simulated chassis.
    /// </summary>
    public class PanelTests
    {
        private AgM9018Class mDriver = new AgM9018Class();
        private MainInstrument mInstrument;
        private DriverWrapper mWrapper;

        public PanelTests()
        {
            mInstrument = TestDriver.OpenSimulated(mDriver, "M9018A");
            mWrapper = (DriverWrapper)mInstrument.Driver;
        }

        [Fact]
        public void ReadingsComeBackByName()
        {
            // Each enum's member names serve as keys into the driver's collections, so these loops
            // cover every fan, sensor and rail the enums name.
            foreach (FanName fan in Enum.GetValues(typeof(FanName)))
                Assert.Equal(mDriver.Fans[fan.ToString()].RPM, mWrapper.GetFanSpeed(fan));
            foreach (TempSensorName sensor in Enum.GetValues(typeof(TempSensorName)))
                Assert.Equal(mDriver.TemperatureSensors[sensor.ToString()].Temperature, mWrapper.GetTemperature(sensor));
            foreach (VoltageRailName rail in Enum.GetValues(typeof(VoltageRailName)))
                Assert.Equal(mDriver.VoltageRails[rail.ToString()].Voltage, mWrapper.GetVoltage(rail));
            Assert.Equal(mDriver.ReferenceClock.Source, mWrapper.GetReferenceClockSource());
            Assert.Equal(mDriver.PCIeLink, mWrapper.GetPCIeLink());
            Assert.Empty(ErrorReporter.Errors);

            // Changing driver values after the first pass shows the wrapper reads the current
            // values instead of ones captured at open.
            mDriver.Fans["FAN3"].RPM = 1234;
            mDriver.TemperatureSensors["TS8"].Temperature = 41.5;
            mDriver.VoltageRails["VMINUS_12_0"].Voltage = -11.9;
            mDriver.ReferenceClock.Source = AgM9018RefClockSourceEnum.AgM9018RefClockSrcExternal;
            Assert.Equal(1234, mWrapper.GetFanSpeed(FanName.FAN3));
            Assert.Equal(41.5, mWrapper.GetTemperature(TempSensorName.TS8));
            Assert.Equal(-11.9, mWrapper.GetVoltage(VoltageRailName.VMINUS_12_0));
            Assert.Equal(AgM9018RefClockSourceEnum.AgM9018RefClockSrcExternal, mWrapper.GetReferenceClockSource());
        }

        [Fact]
        public void AlarmLimitsAreSetAndLoggedAndAlarmsOccurPastThem()
        {
            mWrapper.SetAlarmFanSpeedLimit(1500);
            mWrapper.SetAlarmTemperatureLimit(60);
            mWrapper.SetMinVoltageLimit(VoltageRailName.VPLUS_5_0, 4.5);
            mWrapper.SetMaxVoltageLimit(VoltageRailName.VPLUS_5_0, 5.5);

            Assert.Equal(1500, mWrapper.GetAlarmFanSpeedLimit());
            Assert.Equal(60, mWrapper.GetAlarmTemperatureLimit());
            Assert.Equal(4.5, mWrapper.GetMinVoltageLimit(VoltageRailName.VPLUS_5_0));
            Assert.Equal(5.5, mWrapper.GetMaxVoltageLimit(VoltageRailName.VPLUS_5_0));
            // Each limit setter adds exactly one history line, in call order, joined by newlines.
            Assert.Equal(string.Join(Environment.NewLine,
                "Alarm.MinRPM(Fan, 1500)", "Alarm.MaxTemp(Temperature, 60)",
                "Alarm.MinVoltage(VPLUS_5_0, 4.5)", "Alarm.MaxVoltage(VPLUS_5_0, 5.5)"), mInstrument.GetHistory());

            // Each value lies past a limit just set: 1000 is below 1500 RPM, 65 is above 60, 5.6
            // is above 5.5, and the clock is unlocked. An enabled alarm therefore reports true,
            // and disabling it turns the status false.
            mDriver.Fans["FAN2"].RPM = 1000;
            mDriver.TemperatureSensors["TS4"].Temperature = 65;
            mDriver.VoltageRails["VPLUS_5_0"].Voltage = 5.6;
            mDriver.ReferenceClock.Locked = false;
            foreach (AlarmFunctionName alarm in new AlarmFunctionName[] { AlarmFunctionName.Fan,
                AlarmFunctionName.Temperature, AlarmFunctionName.VPLUS_5_0, AlarmFunctionName.RefClock })
            {
                mWrapper.SetAlarmControlEnableState(alarm, true);
                Assert.True(mWrapper.GetAlarmControlEnableState(alarm));
                Assert.True(mWrapper.GetAlarmStatus(alarm));

                mWrapper.SetAlarmControlEnableState(alarm, false);
                Assert.False(mWrapper.GetAlarmControlEnableState(alarm));
                Assert.False(mWrapper.GetAlarmStatus(alarm));
            }
            // This test left VPLUS_3_3 untouched, and it reports no alarm.
            Assert.False(mWrapper.GetAlarmStatus(AlarmFunctionName.VPLUS_3_3));
            Assert.Empty(ErrorReporter.Errors);
        }

        [Fact]
        public void TriggerLinesConnectAndDisconnect()
        {
            mWrapper.TriggerBusConnect(0, AgM9018TrigBusEnum.AgM9018TrigBus3);
            mWrapper.TriggerBusConnect(7, AgM9018TrigBusEnum.AgM9018TrigBus6);

            Assert.Equal(AgM9018TrigBusEnum.AgM9018TrigBus3, mWrapper.GetConnection(0));
            Assert.Equal(AgM9018TrigBusEnum.AgM9018TrigBus6, mWrapper.GetConnection(7));
            Assert.Equal(AgM9018TrigBusEnum.AgM9018TrigNone, mWrapper.GetConnection(1));

            // DisconnectAll returns every trigger line from 0 to 7 to None.
            mWrapper.DisconnectAll();
            for (int line = 0; line < 8; line++)
                Assert.Equal(AgM9018TrigBusEnum.AgM9018TrigNone, mWrapper.GetConnection(line));
            Assert.Empty(ErrorReporter.Errors);
        }

        [Fact]
        public void FanControlTemperatureAndMode()
        {
            mWrapper.SetFanControlTemperature(65);
            Assert.Equal(65, mWrapper.GetFanControlTemperature());

            // Auto mode is on in the freshly opened simulated driver, and the wrapper's mode
            // follows the driver's Auto flag.
            Assert.True(mWrapper.GetFanControlMode());
            mDriver.Fans.Control.Auto = false;
            Assert.False(mWrapper.GetFanControlMode());
        }
    }
}
