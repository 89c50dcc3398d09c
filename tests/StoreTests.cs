/*
 * Tests that logical names saved through AgilentIviConfigStore persist in the XML file. Saving the
 * same name twice should replace the first entry, and deleting a name should remove it. Both a
 * reopened store and a plain IviConfigStore should see only the final state.
 */
using System;
using System.IO;
using Agilent.ModularInstruments.Common.Sfp.Ivi;
using Ivi.ConfigStore;
using Xunit;

namespace Agilent.ModularInstruments.PXIChassis.Sfp.Tests
{
    public class StoreTests
    {
        [Fact]
        public void SavedConnectionsAreReplacedDeletedAndKeptInTheFile()
        {
            // A new GUID folder keeps each run apart, and the finally block deletes it
            // recursively.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string file = Path.Combine(folder, "store.xml");
            try
            {
                AgilentIviConfigStore store = new AgilentIviConfigStore(file);
                store.SaveLogicalName("Bench", "first", "PXI0::1-0.0::INSTR");
                store.SaveLogicalName("Spare", "second", "PXI0::2-0.0::INSTR");
                // This second save under Bench should leave exactly one Bench entry, now described
                // as "replaced".
                store.SaveLogicalName("Bench", "replaced", "PXI0::1-0.0::INSTR");
                store.DeleteLogicalName("Spare");

                // Reading through a new instance on the same path shows the changes reached the
                // file rather than staying in the first object.
                AgilentIviConfigStore reopened = new AgilentIviConfigStore(file);
                Assert.Equal(new string[] { "Bench" }, reopened.LogicalNameItems);
                Assert.Equal("replaced", reopened.GetDescription("Bench"));
                Assert.Equal("PXI0::1-0.0::INSTR", new IviConfigStore(file).Resource("Bench"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
