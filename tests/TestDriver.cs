using System;
using Agilent.AgM9018.Interop;
using Agilent.ModularInstruments.Common.Sfp;
using Agilent.ModularInstruments.PXIChassis.Sfp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Agilent.ModularInstruments.PXIChassis.Sfp.Tests
{
    /// <summary>
    /// Makes the chassis instrument as App.CreateInstrument does. DriverWrapper.Start cannot run
    /// on Linux, so where the program calls StartDriver the driver goes into mDriver directly.
    /// </summary>
    static class TestDriver
    {
        public static MainInstrument CreateInstrument(AgM9018Class driver)
        {
            MainInstrument instrument = new MainInstrument(
                new GenericInstrument("PXI?*INSTR", DriverWrapper.VidPidToModelMap), null);
            ((DriverWrapper)instrument.Driver).mDriver = driver;
            ErrorReporter.ClearErrors();
            return instrument;
        }

        public static MainInstrument OpenSimulated(AgM9018Class driver, string model)
        {
            MainInstrument instrument = CreateInstrument(driver);
            Exception error;
            Assert.True(instrument.Open(new string[] { model }, true, new string[] { model }, "", out error));
            return instrument;
        }
    }
}
