using System.Windows;
using System.Windows.Controls;

using Agilent.ModularInstruments.Common.Sfp;
using Agilent.ModularInstruments.Common.Sfp.Ivi;
using Agilent.ModularInstruments.PXIChassis.Sfp.Ivi;

namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IInstrumentFactory
    {
        public WindowMain mainWindow;
        private AgilentIviConfigStore mConfigStore;

        public void app_Startup(object sender, StartupEventArgs e)
        {
            // Start arguments are two resource session strings and an optional
            // flag that is passed on to the startup.
            string startString1 = "";
            string startString2 = "";
            bool skipDialog = false;

            // Arguments are read by position; a missing one leaves its empty string or false
            // default, and any beyond the third are ignored.
            if (e.Args.Length > 0)
            {
                startString1 = e.Args[0];
            }
            if (e.Args.Length > 1)
            {
                startString2 = e.Args[1];
            }
            if (e.Args.Length > 2)
            {
                // bool.Parse accepts only "True" or "False" in any letter case and throws on any
                // other third argument, so startup stops there.
                skipDialog = bool.Parse(e.Args[2]);
            }

            mConfigStore = new GenericIviConfigStore();

            // The app passes itself twice, as Application and as the instrument factory, so
            // CreateInstrument below builds every instrument the window opens.
            mainWindow = new WindowMain(this, this, mConfigStore, "PXI?*INSTR", DriverWrapper.VidPidToModelMap);

            // Start the configuration, hardware setup, and driver init process.
            mainWindow.Show();
            // The window is shown before DoStartup so the startup steps have a visible owner; a
            // false result closes it again.
            if ( ! mainWindow.DoStartup(startString1, startString2, skipDialog) )
            {
                mainWindow.Close();
            }

        }

        /// <summary>
        /// Creates the chassis instrument for the given generic instrument.
        /// </summary>
        /// <param name="gInstr"></param>
        /// <returns></returns>
        public CommonInstrument CreateInstrument(GenericInstrument gInstr)
        {
            // The config store is set in app_Startup, so this must not run before startup has
            // begun.
            return new MainInstrument(gInstr, mConfigStore);
        }
    }
}
