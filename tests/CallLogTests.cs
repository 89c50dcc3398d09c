/*
 * Checks the driver-call history for a simulated chassis: which wrapper calls are logged, the cap
 * on its length and clearing. It also checks fallback values and error reports from an
 * uninitialized driver, and the address join and split helpers.
 */
using System;
using Agilent.AgM9018.Interop;
using Agilent.ModularInstruments.Common.Sfp;
using Xunit;

namespace Agilent.ModularInstruments.PXIChassis.Sfp.Tests
{
    public class CallLogTests
    {
        [Fact]
        public void SettersAreLoggedOutsideRefreshAndTheLogKeepsTheNewestLines()
        {
            AgM9018Class driver = new AgM9018Class();
            MainInstrument instrument = TestDriver.OpenSimulated(driver, "M9018A");
            DriverWrapper wrapper = (DriverWrapper)instrument.Driver;

            wrapper.SetAlarmFanSpeedLimit(1000);
            Assert.Equal("Alarm.MinRPM(Fan, 1000)", instrument.GetHistory());

            // With IsRefreshState set, the setter still reaches the driver but adds no history
            // line, so the history keeps only the 1000 entry.
            wrapper.IsRefreshState = true;
            wrapper.SetAlarmFanSpeedLimit(1200);
            wrapper.IsRefreshState = false;
            Assert.Equal(1200, driver.Fans.Alarm.MinRPM);
            Assert.Equal("Alarm.MinRPM(Fan, 1000)", instrument.GetHistory());

            // This makes 105 setter calls against a cap of 100. The lines for values 0 to 4 are
            // dropped, so the oldest kept line carries 5.
            for (int i = 0; i < instrument.MaxHistoryBufferSize + 5; i++)
                wrapper.SetFanControlTemperature(i);
            string[] lines = instrument.GetHistory().Split(Environment.NewLine);
            Assert.Equal(instrument.MaxHistoryBufferSize, lines.Length);
            Assert.Equal("Control.MaxRPMTemp(Fan, 5)", lines[0]);

            instrument.ClearHistory();
            Assert.Equal("", instrument.GetHistory());
        }

        [Fact]
        public void ReadsOnAnUninitializedDriverReturnFallbacksAndAreReported()
        {
            // CreateInstrument without opening leaves the driver uninitialized.
            MainInstrument instrument = TestDriver.CreateInstrument(new AgM9018Class());
            DriverWrapper wrapper = (DriverWrapper)instrument.Driver;

            Assert.Equal(0, wrapper.GetFanSpeed(FanName.FAN1));
            Assert.Equal("1x8", wrapper.GetPCIeLink());
            Assert.True(wrapper.GetAlarmStatus(AlarmFunctionName.Fan));
            // Each of the three reads adds one error to the static ErrorReporter, so the count of
            // 3 assumes it held none beforehand.
            Assert.Equal(3, ErrorReporter.Errors.Count);
            Assert.Contains("not initialized", ErrorReporter.Errors[0]);

            ErrorReporter.ClearErrors();
            Assert.Empty(ErrorReporter.Errors);
        }

        [Fact]
        public void AddressListsJoinAndSplitOnSemicolons()
        {
            Assert.Equal("a;b", CommonInstrument.GetAddressList(new string[] { "a", "b" }));
            Assert.Equal("", CommonInstrument.GetAddressList(null));
            Assert.Equal(new string[] { "a", "b" }, CommonInstrument.GetAddressArray("a;b"));
            // A null list joins to the empty string, and a null string splits into one empty
            // address rather than an empty array.
            Assert.Equal(new string[] { "" }, CommonInstrument.GetAddressArray(null));
        }
    }
}
