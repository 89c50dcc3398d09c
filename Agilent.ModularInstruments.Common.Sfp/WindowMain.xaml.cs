/*
 * Main window of the soft front panel. The constructor stores the factory and the config store and
 * builds a GenericInstrument from the resource filter and id map. It also registers the window in
 * Globals.mainWindow, so the instrument can install its panel, and subscribes to reported errors
 * to show them in the status bar. DoStartup must run next: it creates the instrument and loops
 * through the connection dialog until a connection opens or the user cancels. It then lets the
 * instrument build its panel and merges the instrument's menu into the menu bar. The remaining
 * handlers forward menu commands to the instrument and save or delete named connections in the
 * config store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Agilent.ModularInstruments.Common.Sfp.Ivi;

namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// The main window: connects the instrument at startup, hosts its panel, and holds the menu
    /// bar and the status bar.
    /// </summary>
    public partial class WindowMain : BaseWindow
    {
        /// <summary>
        /// The field is static, so the Application property returns the application passed to the
        /// most recently constructed window.
        /// </summary>
        private static Application mApplication;
        private IInstrumentFactory mFactory;
        private AgilentIviConfigStore mConfigStore;
        private GenericInstrument mGenericInstrument;
        private CommonInstrument mInstrument;
        private string mConnectedAddress = "";

        private const int MaxErrors = 20;

        public WindowMain(Application application, IInstrumentFactory factory, AgilentIviConfigStore configStore,
            string resourceFilter, Dictionary<string, string> vidPidToModelMap)
        {
            InitializeComponent();
            mApplication = application;
            mFactory = factory;
            mConfigStore = configStore;
            mGenericInstrument = new GenericInstrument(resourceFilter, vidPidToModelMap);
            Globals.mainWindow = this;
            ErrorReporter.ErrorReported += ErrorReporter_ErrorReported;
        }

        public static Application Application
        {
            get { return mApplication; }
        }

        #region Status bar and panel

        public string InstrumentStatus
        {
            set { textInstrumentStatus.Text = value; }
        }

        public bool ErrorStatus
        {
            // Hidden, unlike Collapsed, keeps the indicator's space in the layout, so the status
            // bar doesn't shift when it toggles.
            set { textErrorStatus.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }

        public UIElement InstrumentPanel
        {
            set { panelHost.Content = value; }
        }

        /// <summary>
        /// Every reported error replaces the status text and shows the error indicator.
        /// </summary>
        private void ErrorReporter_ErrorReported(string message)
        {
            InstrumentStatus = message;
            ErrorStatus = true;
        }

        #endregion

        #region Startup

        /// <summary>
        /// Creates the instrument and connects it: to the start addresses at once when skipDialog
        /// is true and an address was given, else to what the connection dialog returns. A failed
        /// connection is shown and the dialog comes back; a cancelled dialog returns false.
        /// </summary>
        public bool DoStartup(string startString1, string startString2, bool skipDialog)
        {
            mInstrument = mFactory.CreateInstrument(mGenericInstrument);
            List<string> models = mGenericInstrument.SupportedModels;
            List<string> addresses = new List<string>();
            // Null or empty start strings are dropped, so addresses holds zero, one or two
            // entries.
            foreach (string start in new string[] { startString1, startString2 })
            {
                if (!String.IsNullOrEmpty(start))
                    addresses.Add(start);
            }
            // The dialog is skipped only when skipDialog is set and at least one address survived.
            // For example, skipDialog true with both strings empty still shows the dialog.
            bool showDialog = !(skipDialog && addresses.Count > 0);
            bool simulation = false;
            // Without the dialog, simulation stays off and the full supported-model list is passed
            // as the simulation models.
            List<string> simulationModels = models;
            string options = "";

            while (true)
            {
                if (showDialog)
                {
                    DeviceFinder finder = new DeviceFinder(mGenericInstrument.ResourceFilter, mGenericInstrument.VidPidToModelMap, mConfigStore);
                    ControlInstrumentSelect dialog = new ControlInstrumentSelect(finder, mInstrument.IsMultiDevicesSupported,
                        mInstrument.ShowDevicesInSimulationEnabled, mInstrument.ShowLogicalInstruments,
                        mInstrument.ShowAdvanceOptionsForConnection, mInstrument.QuickStartHelpPath);
                    dialog.Owner = this;
                    dialog.UpdateOptions("");
                    // The dialog is prefilled with the current addresses, so after a failed
                    // attempt it shows the addresses that were just tried.
                    dialog.UpdateInstrumentList(models, addresses, false);
                    dialog.ShowDialog();

                    SelectedDevices selected = dialog.SelectedDevices();
                    if (selected.IsCancelled)
                        return false;
                    addresses = selected.Address;
                    simulation = selected.Simulation;
                    simulationModels = selected.Model;
                    options = selected.Options;
                }

                // The driver is started again before every attempt, including retries.
                mInstrument.StartDriver();
                Exception error;
                if (mInstrument.Open(addresses.ToArray(), simulation, simulationModels.ToArray(), options, out error))
                    break;
                InfoMessage.ShowMessage("Connection Failed", error.Message, InfoMessage.ButtonType.OK, this);
                // A failed open always brings the dialog back, even when the first attempt skipped
                // it.
                showDialog = true;
            }

            if (!mInstrument.DoStartInstr())
                return false;
            // The instrument's menu exists only after DoStartInstr has run. Each item's Click goes
            // to menuInstrument_Click, which hands the clicked item to MenuHandler.
            foreach (MenuItem item in mInstrument.MainMenu)
            {
                item.Click += menuInstrument_Click;
                menuMain.Items.Add(item);
            }
            // Addresses are joined with semicolons; for example, a and b give a;b. This joined
            // string is the address that Save Connection stores.
            mConnectedAddress = CommonInstrument.GetAddressList(addresses.ToArray());
            // Example: the status reads "Connected to a;b (model)", or starts with "Simulating"
            // when simulation was chosen in the dialog.
            InstrumentStatus = (simulation ? "Simulating " : "Connected to ") + mConnectedAddress + " (" + mInstrument.ModelNumber + ")";
            return true;
        }

        #endregion

        #region Menu

        private void menuInstrument_Click(object sender, RoutedEventArgs e)
        {
            mInstrument.MenuHandler(e.OriginalSource);
        }

        private void menuSaveConnection_Click(object sender, RoutedEventArgs e)
        {
            SaveLogicalNameDialog dialog = new SaveLogicalNameDialog(mConfigStore);
            dialog.Owner = this;
            // ShowDialog returns true only when OK passed the name check and the subclass's
            // Confirm. Before a successful startup, mConnectedAddress is still empty.
            if (dialog.ShowDialog() == true)
                mConfigStore.SaveLogicalName(dialog.LogicalName, dialog.Description, mConnectedAddress);
        }

        private void menuDeleteConnection_Click(object sender, RoutedEventArgs e)
        {
            DeleteLogicalNameDialog dialog = new DeleteLogicalNameDialog(mConfigStore);
            dialog.Owner = this;
            if (dialog.ShowDialog() == true)
                mConfigStore.DeleteLogicalName(dialog.LogicalName);
        }

        private void menuExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void menuReset_Click(object sender, RoutedEventArgs e)
        {
            // The instrument is reset first and then refreshed, so the panel shows the values the
            // reset restored.
            mInstrument.ResetInstr();
            mInstrument.Refresh();
        }

        private void menuSelfTest_Click(object sender, RoutedEventArgs e)
        {
            int result = 0;
            string message = "";
            mInstrument.SelfTest(ref result, ref message);
            InfoMessage.ShowMessage("Self Test", "Result: " + result + Environment.NewLine + message, InfoMessage.ButtonType.OK, this);
        }

        private void menuErrorQuery_Click(object sender, RoutedEventArgs e)
        {
            int count = 0;
            // Both arrays are sized to MaxErrors before the call, and only the first count entries
            // are read afterwards.
            int[] codes = new int[MaxErrors];
            string[] messages = new string[MaxErrors];
            mInstrument.GetErrors(ref count, ref codes, ref messages);

            List<string> lines = new List<string>();
            for (int i = 0; i < count; i++)
                lines.Add(codes[i] + ": " + messages[i]);
            // Example: two queued errors give lines such as "-100: first" joined by newlines,
            // while a count of 0 shows "No errors".
            string text = (count == 0) ? "No errors" : String.Join(Environment.NewLine, lines);
            InfoMessage.ShowMessage("Error Query", text, InfoMessage.ButtonType.OK, this);
        }

        private void menuCallLog_Click(object sender, RoutedEventArgs e)
        {
            InfoMessage.ShowMessage("Driver Call Log", mInstrument.GetHistory(), InfoMessage.ButtonType.OK, this);
        }

        private void menuClearCallLog_Click(object sender, RoutedEventArgs e)
        {
            mInstrument.ClearHistory();
        }

        #endregion

        private void WindowMain_Closing(object sender, CancelEventArgs e)
        {
            // mInstrument is null if the window closes before DoStartup has run. The instrument
            // receives the event args, and the tests show it closes the driver only when e.Cancel
            // is false.
            if (mInstrument != null)
                mInstrument.ApplicationClosing(e);
        }
    }
}
