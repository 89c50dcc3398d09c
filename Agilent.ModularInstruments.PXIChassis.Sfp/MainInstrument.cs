/*
 * Ties the chassis soft front panel into the common instrument framework. The constructor only
 * creates the DriverWrapper, which writes into the inherited command log that GetHistory reads.
 * DoStartInstr, called by WindowMain after a successful open, builds the menu and the panel,
 * installs the panel in the main window and does a first refresh. After that, menu choices arrive
 * through MenuHandler, which either refreshes once, toggles a one-second refresh timer, or opens
 * the fan or alarm dialog.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using Agilent.ModularInstruments.Common.Sfp;
using Agilent.ModularInstruments.Common.Sfp.Ivi;

namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
    /// <summary>
    /// The chassis instrument: one DriverWrapper logging into this instrument's command history,
    /// the chassis panel, and the chassis menu.
    /// </summary>
    public class MainInstrument : CommonInstrument
    {
        private DriverWrapper mDriverWrapper;
        private ChassisPanel mPanel;
        private DispatcherTimer mContinuousTimer;

        /// <summary>
        /// The main window keeps the generic instrument and the store itself; the chassis needs
        /// neither.
        /// </summary>
        public MainInstrument(GenericInstrument gInstr, AgilentIviConfigStore configStore)
        {
            mDriverWrapper = new DriverWrapper(mCommandLog);
        }

        #region CommonInstrument members

        /// <summary>
        /// History holds at most 100 lines. CallLogTests shows that after 105 logged calls, only
        /// the newest 100 remain.
        /// </summary>
        public override int MaxHistoryBufferSize
        {
            get { return 100; }
        }

        public override string Description
        {
            get { return "PXI Chassis Soft Front Panel"; }
        }

        // No help files or support site come with the program.
        public override string HelpDirectory
        {
            get { return string.Empty; }
        }

        public override string HelpFile
        {
            get { return string.Empty; }
        }

        public override string DriverHelpDirectory
        {
            get { return string.Empty; }
        }

        public override string DriverHelpFile
        {
            get { return string.Empty; }
        }

        public override string SupportSite
        {
            get { return string.Empty; }
        }

        public override bool IsMultiDevicesSupported
        {
            get { return false; }
        }

        /// <summary>
        /// The connection dialog lists the saved instrument connections too.
        /// </summary>
        public override bool ShowLogicalInstruments
        {
            get { return true; }
        }

        /// <summary>
        /// The same wrapper is handed to the panel and the fan dialog, so every driver call from
        /// the UI goes through one object and one log.
        /// </summary>
        public override IInstr Driver
        {
            get { return mDriverWrapper; }
        }

        #endregion

        public override bool DoStartInstr()
        {
            try
            {
                mMenu = new ChassisMenu();
                // The panel needs the wrapper, which the constructor has already created. Refresh
                // runs only after mPanel is set here and the panel is installed, so the first
                // readings fill the visible panel.
                mPanel = new ChassisPanel(mDriverWrapper);
                Globals.mainWindow.InstrumentPanel = mPanel;
                Refresh();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure while building is reported and turned into false, which makes
                // WindowMain.DoStartup return false.
                ErrorReporter.ReportError("Unexpected exception: " + MethodBase.GetCurrentMethod(), ex);
                return false;
            }
        }

        /// <summary>
        /// Called by the single-refresh item, the continuous timer and the main window's Reset
        /// item. mPanel stays null until DoStartInstr has run.
        /// </summary>
        public override void Refresh()
        {
            mPanel.Refresh();
        }

        /// <summary>
        /// Acts on a chassis menu item; false for an item that carries no ActionItemTags value.
        /// </summary>
        public override bool MenuHandler(object selectedObject)
        {
            // WindowMain passes e.OriginalSource from a handler attached to the top-level items.
            // Because Click bubbles, that source is the submenu item actually chosen. A top-level
            // item has no tag, so it returns false.
            MenuItem selectedItem = (MenuItem)selectedObject;
            if (!(selectedItem.Tag is ActionItemTags))
                return false;

            switch ((ActionItemTags)selectedItem.Tag)
            {
                case ActionItemTags.ButtonSingle:
                    Refresh();
                    break;

                case ActionItemTags.ButtonContinuous:
                    // Refreshes every second until the item is chosen again.
                    if (mContinuousTimer == null)
                    {
                        mContinuousTimer = new DispatcherTimer();
                        mContinuousTimer.Interval = TimeSpan.FromSeconds(1);
                        mContinuousTimer.Tick += ContinuousTimer_Tick;
                    }
                    // The first choice creates and starts the timer and checks the item. The next
                    // choice stops the timer and unchecks the item, and the timer object is kept
                    // for reuse.
                    mContinuousTimer.IsEnabled = !mContinuousTimer.IsEnabled;
                    selectedItem.IsChecked = mContinuousTimer.IsEnabled;
                    break;

                case ActionItemTags.ConfigureNominalTemperature:
                    FanControlDialog fanControlDialog = new FanControlDialog(mDriverWrapper);
                    fanControlDialog.Owner = Globals.mainWindow;
                    fanControlDialog.ShowDialog();
                    break;

                case ActionItemTags.ConfigureSettings1:
                    AlarmSetting alarmSetting = new AlarmSetting();
                    alarmSetting.Owner = Globals.mainWindow;
                    alarmSetting.ShowDialog();
                    break;

                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread that created it, so Refresh
        /// touches the panel on the UI thread.
        /// </summary>
        private void ContinuousTimer_Tick(object sender, EventArgs e)
        {
            Refresh();
        }
    }
}
