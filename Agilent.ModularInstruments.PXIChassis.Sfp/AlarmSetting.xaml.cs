/*
 * A WPF window that lets the user switch alarms on and off for three groups of readings: three fan
 * limits, nine temperature alarms and four voltage pairs, each voltage with an upper and a lower
 * limit. Each group has a master check box whose click handler pushes its state to every child
 * check box in that group and enables or disables the matching text boxes. Each child click
 * handler enables or disables its own text boxes, then calls ValidateEnabledAll for its group.
 * That call clears the master when any child is off. Every handler reads IsChecked.Value, so a
 * check box left indeterminate (null) throws InvalidOperationException.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
    /// <summary>
    /// Interaction logic for AlarmSetting.xaml
    /// </summary>
    public partial class AlarmSetting : System.Windows.Window
    {
        /// <summary>
        /// InitializeComponent builds the controls named in the XAML, so it must run before any
        /// handler below touches a check box or text box.
        /// </summary>
        public AlarmSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the fan master state to F1 through F3 and their limit boxes. For example,
        /// clearing the master unchecks all three fans and disables all three limits. Setting
        /// IsChecked in code does not raise Click, so the child handlers and ValidateEnabledAll do
        /// not run here.
        /// </summary>
        private void cbEnableAll_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbEnableF1, cbEnableAll.IsChecked.Value, tbAlarmLimitF1);
            SetCheckBox(cbEnableF2, cbEnableAll.IsChecked.Value, tbAlarmLimitF2);
            SetCheckBox(cbEnableF3, cbEnableAll.IsChecked.Value, tbAlarmLimitF3);
        }

        /// <summary>
        /// Setting the check box to its own value changes nothing; the call is used to enable or
        /// disable the limit box to match. The F2 and F3 handlers below follow the same two steps.
        /// </summary>
        private void cbEnableF1_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbEnableF1, cbEnableF1.IsChecked.Value, tbAlarmLimitF1);
            ValidateEnabledAll(MeasType.Fan);
        }

        private void cbEnableF2_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbEnableF2, cbEnableF2.IsChecked.Value, tbAlarmLimitF2);
            ValidateEnabledAll(MeasType.Fan);
        }

        private void cbEnableF3_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbEnableF3, cbEnableF3.IsChecked.Value, tbAlarmLimitF3);
            ValidateEnabledAll(MeasType.Fan);
        }

        /// <summary>
        /// Applies the temperature master state to all nine alarm check boxes and their text boxes.
        /// </summary>
        private void cbAlarmEnableAll_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT1, cbAlarmEnableAll.IsChecked.Value, tbTempAlarm1);
            SetCheckBox(cbAlarmEnableT2, cbAlarmEnableAll.IsChecked.Value, tbTempAlarm2);
            SetCheckBox(cbAlarmEnableT3, cbAlarmEnableAll.IsChecked.Value, tbTempAlarm3);
            SetCheckBox(cbAlarmEnableT4, cbAlarmEnableAll.IsChecked.Value, tbTempAlarm4);
            SetCheckBox(cbAlarmEnableT5, cbAlarmEnableAll.IsChecked.Value, tbTempAlarm5);
            SetCheckBox(cbAlarmEnableT6, cbAlarmEnableAll.IsChecked.Value, tbTempAlarm6);
            SetCheckBox(cbAlarmEnableT7, cbAlarmEnableAll.IsChecked.Value, tbTempAlarm7);
            SetCheckBox(cbAlarmEnableT8, cbAlarmEnableAll.IsChecked.Value, tbTempAlarm8);
            SetCheckBox(cbAlarmEnableT9, cbAlarmEnableAll.IsChecked.Value, tbTempAlarm9);
        }

        /// <summary>
        /// T1 through T9 each pair one check box with one text box and then revalidate the
        /// temperature group, in the same way as the fan handlers.
        /// </summary>
        private void cbAlarmEnableT1_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT1, cbAlarmEnableT1.IsChecked.Value, tbTempAlarm1);
            ValidateEnabledAll(MeasType.Temperature);
        }

        private void cbAlarmEnableT2_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT2, cbAlarmEnableT2.IsChecked.Value, tbTempAlarm2);
            ValidateEnabledAll(MeasType.Temperature);
        }

        private void cbAlarmEnableT3_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT3, cbAlarmEnableT3.IsChecked.Value, tbTempAlarm3);
            ValidateEnabledAll(MeasType.Temperature);
        }

        private void cbAlarmEnableT4_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT4, cbAlarmEnableT4.IsChecked.Value, tbTempAlarm4);
            ValidateEnabledAll(MeasType.Temperature);
        }

        private void cbAlarmEnableT5_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT5, cbAlarmEnableT5.IsChecked.Value, tbTempAlarm5);
            ValidateEnabledAll(MeasType.Temperature);
        }

        private void cbAlarmEnableT6_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT6, cbAlarmEnableT6.IsChecked.Value, tbTempAlarm6);
            ValidateEnabledAll(MeasType.Temperature);
        }

        private void cbAlarmEnableT7_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT7, cbAlarmEnableT7.IsChecked.Value, tbTempAlarm7);
            ValidateEnabledAll(MeasType.Temperature);
        }

        private void cbAlarmEnableT8_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT8, cbAlarmEnableT8.IsChecked.Value, tbTempAlarm8);
            ValidateEnabledAll(MeasType.Temperature);
        }

        private void cbAlarmEnableT9_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbAlarmEnableT9, cbAlarmEnableT9.IsChecked.Value, tbTempAlarm9);
            ValidateEnabledAll(MeasType.Temperature);
        }

        /// <summary>
        /// Voltage rows use the four-argument overload, so both the upper and the lower limit box
        /// follow the master.
        /// </summary>
        private void cbEnableAllVoltage_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbEnableVP3, cbEnableAllVoltage.IsChecked.Value, tbUpperVP3, tbLowerVP3);
            SetCheckBox(cbEnableVP5, cbEnableAllVoltage.IsChecked.Value, tbUpperVP5, tbLowerVP5);
            SetCheckBox(cbEnableVP12, cbEnableAllVoltage.IsChecked.Value, tbUpperVP12, tbLowerVP12);
            SetCheckBox(cbEnableVM12, cbEnableAllVoltage.IsChecked.Value, tbUpperVM12, tbLowerVM12);
        }

        /// <summary>
        /// Keeps both limit boxes of this voltage row in step with its check box, then revalidates
        /// the voltage group.
        /// </summary>
        private void cbEnableVP3_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbEnableVP3, cbEnableVP3.IsChecked.Value, tbUpperVP3, tbLowerVP3);
            ValidateEnabledAll(MeasType.Voltage);
        }

        private void cbEnableVP5_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbEnableVP5, cbEnableVP5.IsChecked.Value, tbUpperVP5, tbLowerVP5);
            ValidateEnabledAll(MeasType.Voltage);
        }

        private void cbEnableVP12_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbEnableVP12, cbEnableVP12.IsChecked.Value, tbUpperVP12, tbLowerVP12);
            ValidateEnabledAll(MeasType.Voltage);
        }

        private void cbEnableVM12_Click(object sender, RoutedEventArgs e)
        {
            SetCheckBox(cbEnableVM12, cbEnableVM12.IsChecked.Value, tbUpperVM12, tbLowerVM12);
            ValidateEnabledAll(MeasType.Voltage);
        }

        /// <summary>
        /// Both overloads set the check box first and then give each text box the same enabled
        /// state. A disabled limit box therefore always sits next to an unchecked box, as long as
        /// every change goes through these helpers.
        /// </summary>
        private void SetCheckBox(CheckBox cb, Boolean enable, TextBox tb)
        {
            cb.IsChecked = enable;
            tb.IsEnabled = enable;
        }

        /// <summary>
        /// Two-text-box form for voltage rows, where one check box governs the upper and lower
        /// limit together.
        /// </summary>
        private void SetCheckBox(CheckBox cb, Boolean enable, TextBox tb, TextBox tb2)
        {
            cb.IsChecked = enable;
            tb.IsEnabled = enable;
            tb2.IsEnabled = enable;
        }

        /// <summary>
        /// Examines only the group named by measType, because the three if blocks are independent.
        /// It can only clear a master check box, never set it. If F1 and F2 are checked and F3 is
        /// off, the fan master becomes false; if all three are checked, the master keeps whatever
        /// state it already had.
        /// </summary>
        private void ValidateEnabledAll(MeasType measType)
        {
            if (measType == MeasType.Fan)
            {
                // One unchecked fan is enough to clear the fan master.
                if ((!cbEnableF1.IsChecked.Value || !cbEnableF2.IsChecked.Value || !cbEnableF3.IsChecked.Value))
                    cbEnableAll.IsChecked = false;
            }

            if (measType == MeasType.Temperature)
            {
                // Any of the nine temperature alarms being off clears the temperature master.
                if (!cbAlarmEnableT1.IsChecked.Value || !cbAlarmEnableT2.IsChecked.Value ||
                    !cbAlarmEnableT3.IsChecked.Value || !cbAlarmEnableT4.IsChecked.Value ||
                    !cbAlarmEnableT5.IsChecked.Value || !cbAlarmEnableT6.IsChecked.Value ||
                    !cbAlarmEnableT7.IsChecked.Value || !cbAlarmEnableT8.IsChecked.Value ||
                    !cbAlarmEnableT9.IsChecked.Value)
                    cbAlarmEnableAll.IsChecked = false;
            }

            if (measType == MeasType.Voltage)
            {
                // Checks the four voltage rows; any unchecked row clears cbEnableAllVoltage.
                if ((!cbEnableVP3.IsChecked.Value || !cbEnableVP5.IsChecked.Value || !cbEnableVP12.IsChecked.Value || !cbEnableVM12.IsChecked.Value))
                    cbEnableAllVoltage.IsChecked = false;
            }
        }
    }
}
