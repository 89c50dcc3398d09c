/*
 * Tests the connection life cycle of MainInstrument over a simulated driver object: identity after
 * opening, a failed open, device discovery with saved connections, error query, self-test, reset
 * and closing. Most tests open through the TestDriver helper, then act on the instrument and
 * inspect the same driver object to compare state. The finder test builds its own resource list
 * file and config store in a fresh temp folder and points the resource manager at the file through
 * an environment variable. The finally block clears the variable and deletes the folder again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Agilent.AgM9018.Interop;
using Agilent.ModularInstruments.Common.Sfp;
using Agilent.ModularInstruments.Common.Sfp.Ivi;
using Xunit;

namespace Agilent.ModularInstruments.PXIChassis.Sfp.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void OpeningASimulatedChassisReadsItsIdentityFromTheDriver()
        {
            AgM9018Class driver = new AgM9018Class();
            MainInstrument instrument = TestDriver.OpenSimulated(driver, "M9018B");

            // ModelNumber comes from the model passed to OpenSimulated. SupportedModels is a
            // one-entry list holding the driver's whole supported-models string.
            Assert.Equal("M9018B", instrument.ModelNumber);
            Assert.Equal(new List<string> { driver.Identity.SupportedInstrumentModels }, instrument.SupportedModels);
            Assert.Equal(driver.System.SerialNumber, instrument.SerialNumber);
            Assert.Empty(ErrorReporter.Errors);
        }

        [Fact]
        public void OpeningAResourceNotOnTheBusFailsWithTheError()
        {
            MainInstrument instrument = TestDriver.CreateInstrument(new AgM9018Class());
            Exception error;

            // Open returns false and passes the driver's error out. WindowMain shows that message
            // and then reopens its dialog.
            Assert.False(instrument.Open(new string[] { "PXI0::9-0.0::INSTR" }, false, new string[] { "" }, "", out error));
            Assert.Contains("Resource not found", error.Message);
        }

        [Fact]
        public void FinderListsMatchingModulesAndSavedConnections()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string resources = Path.Combine(folder, "resources.txt");
            File.WriteAllLines(resources, new string[] {
                "PXI0::1-0.0::INSTR 15BC:123C",
                "PXI0::2-0.0::INSTR 15BC:9999",
                "USB0::0x15BC::0x123C::INSTR 15BC:123C" });
            AgilentIviConfigStore store = new AgilentIviConfigStore(Path.Combine(folder, "store.xml"));
            // One logical name is saved, pointing at the first listed resource, so LogicalNames is
            // expected to hold exactly that entry.
            store.SaveLogicalName("Bench", "bench chassis", "PXI0::1-0.0::INSTR");
            // The variable is process-wide, which is why finally clears it as well as deleting the
            // folder.
            Environment.SetEnvironmentVariable(Visa.ResourceManager.ResourcesVariable, resources);
            try
            {
                DeviceFinder finder = new DeviceFinder("PXI?*INSTR", DriverWrapper.VidPidToModelMap, store);
                // Of the three listed resources, only the first is expected back, with its model
                // taken from the id-pair map.
                finder.Find(new List<string> { "M9018A" });

                Module module = Assert.Single(finder.Modules);
                Assert.Equal("PXI0::1-0.0::INSTR", module.ResourceName);
                Assert.Equal("M9018A", module.Model);
                Assert.Equal("Bench", Assert.Single(finder.LogicalNames).ResourceName);
            }
            finally
            {
                Environment.SetEnvironmentVariable(Visa.ResourceManager.ResourcesVariable, null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ErrorQueryReadsQueuedErrorsUntilCodeZero()
        {
            AgM9018Class driver = new AgM9018Class();
            MainInstrument instrument = TestDriver.OpenSimulated(driver, "M9018A");
            driver.Utility.QueueError(-100, "first");
            driver.Utility.QueueError(-200, "second");
            driver.Utility.QueueError(-300, "third");
            int count = 0;
            int[] codes = new int[20];
            string[] messages = new string[20];

            // Three queued errors give a count of 3. The slot after them keeps code 0 and a null
            // message, so reading stopped after the queued entries.
            instrument.GetErrors(ref count, ref codes, ref messages);

            Assert.Equal(3, count);
            Assert.Equal(new int[] { -100, -200, -300, 0 }, codes[0..4]);
            Assert.Equal(new string[] { "first", "second", "third", null }, messages[0..4]);
        }

        [Fact]
        public void SelfTestReturnsTheDriversResult()
        {
            AgM9018Class driver = new AgM9018Class();
            MainInstrument instrument = TestDriver.OpenSimulated(driver, "M9018A");
            // Raising one rail to 6.0 puts it past its limit, so the self-test result becomes 1
            // and the message names that rail.
            driver.VoltageRails["VPLUS_5_0"].Voltage = 6.0;
            int result = 0;
            string message = "";

            instrument.SelfTest(ref result, ref message);

            Assert.Equal(1, result);
            Assert.Equal("Past limit: VPLUS_5_0", message);
        }

        [Fact]
        public void ResetRestoresTheChassisDefaultsAndIsLogged()
        {
            AgM9018Class driver = new AgM9018Class();
            MainInstrument instrument = TestDriver.OpenSimulated(driver, "M9018A");
            DriverWrapper wrapper = (DriverWrapper)instrument.Driver;
            driver.Fans["FAN1"].RPM = 3000;
            wrapper.SetFanControlTemperature(60);

            // Reset goes straight through the IInstr driver. The fan speed and control temperature
            // return to 2000 and 50, and the reset is the last history line.
            instrument.Driver.Reset();

            Assert.Equal(2000, wrapper.GetFanSpeed(FanName.FAN1));
            Assert.Equal(50, wrapper.GetFanControlTemperature());
            Assert.EndsWith("Utility.Reset()", instrument.GetHistory());
            Assert.Empty(ErrorReporter.Errors);
        }

        [Fact]
        public void ClosingClosesTheDriverOnlyWhenNotCancelled()
        {
            MainInstrument instrument = TestDriver.OpenSimulated(new AgM9018Class(), "M9018A");
            DriverWrapper wrapper = (DriverWrapper)instrument.Driver;

            // A cancelled close leaves the driver open: reads still give 2000 and no errors
            // appear. An uncancelled close shuts it, so the next read falls back to 0 and reports
            // one not-initialized error.
            instrument.ApplicationClosing(new CancelEventArgs(true));
            Assert.Equal(2000, wrapper.GetFanSpeed(FanName.FAN1));
            Assert.Empty(ErrorReporter.Errors);

            instrument.ApplicationClosing(new CancelEventArgs(false));
            Assert.Equal(0, wrapper.GetFanSpeed(FanName.FAN1));
            Assert.Contains("not initialized", Assert.Single(ErrorReporter.Errors));
        }
    }
}
