/*
 * Shows and edits the chassis fan settings through a DriverWrapper. The instrument constructor
 * reads the current fan mode and maximum temperature into the controls, and each change to the
 * temperature control is written straight back to the instrument.
 */
using System.Linq;
using System.Windows.Controls;
using Agilent.ModularInstruments.Common.Sfp;

namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
    /// <summary>
    /// Interaction logic for FanControlDialog.xaml
    /// </summary>
    public partial class FanControlDialog : BaseDialog
    {
        private DriverWrapper mInstr;

        // dialog box title for this pane
        private string mTitle = "Configure Fan Control";

        /// <summary>
        /// With this constructor mInstr stays unset and no settings are read.
        /// </summary>
        public FanControlDialog()
        {
            InitializeComponent();
            SetTitle(mTitle);
        }

        public FanControlDialog(DriverWrapper instr)
        {
            InitializeComponent();
            SetTitle(mTitle);
            mInstr = instr;
            // Runs after mInstr is assigned because both checks read from it.
            InitializeConfiguration();
        }

        /// <summary>
        /// Initialize the configuration dialog from the existing configuration
        /// </summary>
        private void InitializeConfiguration()
        {
            CheckMode();
            CheckTemperatureMax();
        }

        private void CheckMode()
        {
            bool fan_mode = mInstr.GetFanControlMode();
            // True is shown as AUTO and false as Manual.
            if (fan_mode)
            {
                txAutoMode.Text = "AUTO";
            }
            else
            {
                txAutoMode.Text = "Manual";
            }
        }

        private void CheckTemperatureMax()
        {
            numericTempMax.Value = mInstr.GetFanControlTemperature();
        }


        private void numericTempMax_eventValueChanged(double value)
        {
            // The int cast truncates toward zero, so 45.7 is sent as 45.
            mInstr.SetFanControlTemperature((int)value);
        }
    }
}
