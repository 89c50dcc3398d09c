/*
 * Reads fan speeds, temperatures, voltage rail readings, reference clock source, link status,
 * trigger bus routing and alarm settings from the DriverWrapper, caches them in arrays and shows
 * them in the panel's controls. Refresh runs that path in two steps: GetCurrentReadingForAll fills
 * the cache, then UpdateAllUISetting writes it into the controls. The two steps share state only
 * through the cached arrays and RefClock. User edits flow the other way: the checkbox, trigger and
 * limit handlers update the controls and call the matching driver setter. A full-control checkbox
 * sets which editing controls are enabled, and SetEnableControl with the SetCheckBox overloads
 * keeps each alarm's controls in step: its checkbox, limit entries, two indicators and two clear
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Agilent.AgM9018.Interop;
using Agilent.ModularInstruments.Common.Sfp;

namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
    /// <summary>
    /// Interaction logic for ChassisMainPanel.xaml
    /// </summary>
    public partial class ChassisPanel : DockPanel
    {
        /// <summary>
        /// These counts size both the cached arrays and the control lists, and the loops index them
        /// as 0..count-1, so each constant must match the number of controls listed in
        /// InitializeMeasurementComponent.
        /// </summary>
        const int FanCount = 3;
        const int TemperatureCount = 8;
        /// <summary>
        /// The voltage loops run to VoltageCount / 2, that is 4 rails, matching the four voltage
        /// text boxes and the four pairs of limit entries, although the arrays are allocated with
        /// all 8 slots.
        /// </summary>
        const int VoltageCount = 8;
        const int TriggerBusCount = 8;
        /// <summary>
        /// Seven alarms, in the order the alarm loops use: fan, temperature, the four voltage
        /// rails, then the reference clock.
        /// </summary>
        const int AlarmCount = 7;

        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        private DriverWrapper mInstr;

        /// <summary>
        /// GetCurrentReadingForAll writes this cache and UpdateAllUISetting reads it. The public
        /// setters below swap the array reference, so any replacement must be at least as long as
        /// its count or the loops run past its end.
        /// </summary>
        private int[] m_fanSpeedArray = new int[FanCount];
        private double[] m_tempArray = new double[TemperatureCount];
        private double[] m_voltageArray = new double[VoltageCount];
        /// <summary>
        /// Per-alarm enabled flags, indexed by the AlarmFunctionName value cast to int.
        /// </summary>
        private bool[] m_checkBoxState = new bool[AlarmCount];
        /// <summary>
        /// Only slots whose alarm is enabled are refreshed, so a disabled alarm keeps whatever
        /// status it last had.
        /// </summary>
        private bool[] m_alarmStateArray = new bool[AlarmCount];
        private double[] m_minVoltageArray = new double[VoltageCount];
        private double[] m_maxVoltageArray = new double[VoltageCount];
        private AgM9018TrigBusEnum[] m_trigBusArray = new AgM9018TrigBusEnum[TriggerBusCount];

        /// <summary>
        /// InitializeMeasurementComponent fills these control arrays; they stay null after the
        /// parameterless constructor.
        /// </summary>
        private TextBox[] fanTextBoxList;
        private TextBox[] temperatureTextBoxList;
        private TextBox[] voltageTextBoxList;

        private TriggerButton[] trigButtonList;
        private NumericEntry[] voltMaxAlarmTextBoxList;
        private NumericEntry[] voltMinAlarmTextBoxList;

        /// <summary>
        /// These three lists are parallel: index i names the same alarm in each.
        /// EnableDisableEditFunction relies on this by pairing alarmButtonList[i] with
        /// btnClearAlarmList[i].
        /// </summary>
        private CheckBox[] alarmCheckBoxList;
        private RadioButton[] alarmButtonList;
        private Button[] btnClearAlarmList;
        /// <summary>
        /// One shared object per alarm. InitializeBindingGroup sets it as the DataContext of that
        /// alarm's indicator and clear button on both tabs.
        /// </summary>
        private BindData bindDataFan = new BindData();
        private BindData bindDataTemperature = new BindData();
        private BindData bindDataVPlus3 = new BindData();
        private BindData bindDataVPlus5 = new BindData();
        private BindData bindDataVPlus12 = new BindData();
        private BindData bindDataVMinus12 = new BindData();
        private BindData bindDataRefClock = new BindData();
        /// <summary>
        /// InitializeMeasurementFunction fills this map. Dictionary.Add throws ArgumentException
        /// when a key is added twice, so that method must run only once per instance.
        /// </summary>
        private Dictionary<MeasFunction, MeasurementFunction> functionList = new Dictionary<MeasFunction, MeasurementFunction>();

        /// <summary>
        /// Queries the driver on every read; nothing is cached.
        /// </summary>
        public string PCIeLink
        {
            get { return mInstr.GetPCIeLink(); }
        }

        private string m_refClock;
        public string RefClock
        {
            get
            {
                // The stored string is compared with enum member names, so it must hold the
                // ToString of a reference clock source enum value. For example, the external
                // member's name maps to "External Clock", while null or any unmatched text falls
                // through to "Internal Clock".
                if (m_refClock == AgM9018RefClockSourceEnum.AgM9018RefClockSrcExternal.ToString())
                    return "External Clock";
                else if (m_refClock == AgM9018RefClockSourceEnum.AgM9018RefClockSrcTimingModule.ToString())
                    return "Timing Module";
                else
                    return "Internal Clock";
            }
            set
            {
                // Stores the raw enum name; only the getter turns it into display text.
                m_refClock = value;
            }
        }
        public int[] FanSpeedArray
        {
            get { return m_fanSpeedArray; }
            set { m_fanSpeedArray = value; }
        }
        public double[] TemperatureArray
        {
            get { return m_tempArray; }
            set { m_tempArray = value; }
        }
        public double[] VoltageArray
        {
            get { return m_voltageArray; }
            set { m_voltageArray = value; }
        }
        public bool[] CheckBoxStateArray
        {
            get { return m_checkBoxState; }
            set { m_checkBoxState = value; }
        }
        public bool[] AlarmStateArray
        {
            get { return m_alarmStateArray; }
            set { m_alarmStateArray = value; }
        }
        public double[] MaxVoltageArray
        {
            get { return m_maxVoltageArray; }
            set { m_maxVoltageArray = value; }
        }
        public double[] MinVoltageArray
        {
            get { return m_minVoltageArray; }
            set { m_minVoltageArray = value; }
        }
        public AgM9018TrigBusEnum[] TrigBusArray
        {
            get { return m_trigBusArray; }
            set { m_trigBusArray = value; }
        }

        /// <summary>
        /// Builds only the controls and the function map. mInstr and the control arrays stay null,
        /// so Refresh and the handlers that call the driver need the other constructor.
        /// </summary>
        public ChassisPanel()
        {
            InitializeComponent(); 
            InitializeMeasurementFunction();
        }

        public ChassisPanel(DriverWrapper instr)
        {
            mInstr = instr;
            // InitializeComponent creates the named controls that every later step reads, so it
            // has to come first.
            InitializeComponent();
            InitializeMeasurementFunction();
            InitializeBindingGroup();
            InitializeMeasurementComponent();
            InitializeVoltageLabel();
            // Applies the full-control checkbox's current value once the control lists exist, so
            // the editing controls start in the matching enabled state. The handler does not read
            // its sender or args.
            this.cbFullControl_Checked(new object(), new RoutedEventArgs());
        }

        #region Initialize GUI component and data
        public void InitializeMeasurementComponent()
        {
            // The order inside each array is the index order the refresh loops use. For example,
            // voltage index 0 is the +3.3 V box and alarm index 6 is the reference clock.
            fanTextBoxList = new TextBox[FanCount] { this.tbSpeedF1,this.tbSpeedF2,this.tbSpeedF3 };
            temperatureTextBoxList = new TextBox[TemperatureCount] { this.tbTemp1,this.tbTemp2,this.tbTemp3,this.tbTemp4,
                                                                    this.tbTemp5, this.tbTemp6, this.tbTemp7, this.tbTemp8 };
            // Only four rails have boxes, so this array's length is VoltageCount / 2.
            voltageTextBoxList = new TextBox[VoltageCount / 2] { this.tbVPlus3, this.tbVPlus5, this.tbVPlus12, this.tbVMinus12 };

            trigButtonList = new TriggerButton[TriggerBusCount] { trigButton1, trigButton2, trigButton3, trigButton4,
                                                                  trigButton5,trigButton6, trigButton7, trigButton8 };
            voltMaxAlarmTextBoxList = new NumericEntry[VoltageCount / 2] { this.tbUpperVP3,this.tbUpperVP5, this.tbUpperVP12, this.tbUpperVM12 };
            voltMinAlarmTextBoxList = new NumericEntry[VoltageCount / 2] { this.tbLowerVP3,this.tbLowerVP5, this.tbLowerVP12, this.tbLowerVM12 };
            // This order must match the AlarmFunctionName numbering, because UpdateAllUISetting
            // casts its loop index to that enum and uses the same index into this list.
            alarmCheckBoxList = new CheckBox[AlarmCount] { cbEnableF1, cbEnableT1, cbEnableVP3,cbEnableVP5,cbEnableVP12, 
                                                           cbEnableVM12, cbAlarmEnableRefClock};
            alarmButtonList = new RadioButton[AlarmCount] { rbAlarmF1, rbAlarmT1, rbAlarmVPlus3, rbAlarmVPlus5, 
                                                            rbAlarmVPlus12,rbAlarmVMinus12, rbAlarmRefClock };
            btnClearAlarmList = new Button[AlarmCount] { btnClearF1, btnClearT1, btnClearVPlus3, btnClearVPlus5, btnClearVPlus12, btnClearVMinus12,
                                                                btnClearRfClock };
        }
        #endregion

        private void InitializeVoltageLabel()
        {
            // The decimal separator comes from the number format of the current culture, so a
            // label such as "+3.3V:" shows "+3,3V:" on a comma culture.
            string decimalSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            this.lbMonitorVplus3.Content = "+3" + decimalSep + "3V:";
            this.lbMonitorVplus5.Content = "+5" + decimalSep + "0V:";
            this.lbMonitorVplus12.Content = "+12" + decimalSep + "0V:";
            this.lbMonitorVMinus12.Content = "-12" + decimalSep + "0V:";

            // The alarm-tab labels get the same culture-formatted text as the monitor-tab labels
            // above.
            this.lbAlarmVplus3.Content = "+3" + decimalSep + "3V:";
            this.lbAlarmVplus5.Content = "+5" + decimalSep + "0V:";
            this.lbAlarmVplus12.Content = "+12" + decimalSep + "0V:";
            this.lbAlarmVMinus12.Content = "-12" + decimalSep + "0V:";
        }
        /// <summary>
        /// Sets the initial flags on each shared BindData, then gives one alarm's monitor-tab
        /// indicator, alarm-tab indicator and both clear buttons the same instance as DataContext.
        /// </summary>
        private void InitializeBindingGroup()
        {
            // Only the fan object has IsEnabled cleared here; the other objects keep their
            // default.
            bindDataFan.IsEnabled = false;
            bindDataFan.Checked = false;
            
            bindDataTemperature.Checked = false;
            bindDataVPlus3.Checked = false;
            bindDataVPlus5.Checked = false;
            bindDataVPlus12.Checked = false;
            bindDataVMinus12.Checked = false;
            bindDataRefClock.Checked = false;

            #region Fan
            this.rbAlarmF1.DataContext = bindDataFan;
            this.rbAlarmATabF1.DataContext = bindDataFan;
            this.btnClearF1.DataContext = bindDataFan;
            this.btnClearATabF1.DataContext = bindDataFan;
            #endregion

            #region Temperature
            this.rbAlarmT1.DataContext = bindDataTemperature;
            this.rbAlarmATabT1.DataContext = bindDataTemperature;
            this.btnClearT1.DataContext = bindDataTemperature;
            this.btnClearATabT1.DataContext = bindDataTemperature;
            #endregion

            #region VPLUS3_3
            this.rbAlarmVPlus3.DataContext = bindDataVPlus3;
            this.rbAlarmATabVPlus3.DataContext = bindDataVPlus3;
            this.btnClearVPlus3.DataContext = bindDataVPlus3;
            this.btnClearATabVPlus3.DataContext = bindDataVPlus3;
            #endregion

            #region VPLUS_5
            this.rbAlarmVPlus5.DataContext = bindDataVPlus5;
            this.rbAlarmATabVPlus5.DataContext = bindDataVPlus5;
            this.btnClearVPlus5.DataContext = bindDataVPlus5;
            this.btnClearATabVPlus5.DataContext = bindDataVPlus5;
            #endregion

            #region VPLUS_12
            this.rbAlarmVPlus12.DataContext = bindDataVPlus12;
            this.rbAlarmATabVPlus12.DataContext = bindDataVPlus12;
            this.btnClearVPlus12.DataContext = bindDataVPlus12;
            this.btnClearATabVPlus12.DataContext = bindDataVPlus12;
            #endregion

            #region VMINUS_12
            this.rbAlarmVMinus12.DataContext = bindDataVMinus12;
            this.rbAlarmATabVMinus12.DataContext = bindDataVMinus12;
            this.btnClearVMinus12.DataContext = bindDataVMinus12;
            this.btnClearATabVMinus12.DataContext = bindDataVMinus12;
            #endregion

            #region RF Clock
            this.rbAlarmRefClock.DataContext = bindDataRefClock;
            this.rbAlarmTabRefClock.DataContext = bindDataRefClock;
            this.btnClearRfClock.DataContext = bindDataRefClock;
            this.btnClearTabRfClock.DataContext = bindDataRefClock;
            #endregion
        }
        /// <summary>
        /// Maps each measurement function to a MeasurementFunction built, in this argument order,
        /// from its monitor-tab indicator and clear button, then its alarm-tab indicator and clear
        /// button. Both constructors call it.
        /// </summary>
        private void InitializeMeasurementFunction()
        {
            #region Fan
            this.functionList.Add(MeasFunction.F1, new MeasurementFunction(
                this.rbAlarmF1, this.btnClearF1,
                this.rbAlarmATabF1, this.btnClearATabF1));
            #endregion

            #region Temperature
            this.functionList.Add(MeasFunction.T1, new MeasurementFunction(
                this.rbAlarmT1, this.btnClearT1,
                this.rbAlarmATabT1, this.btnClearATabT1));
            #endregion

            #region Voltage VPLUS3_3
            this.functionList.Add(MeasFunction.VPlus3, new MeasurementFunction(
                this.rbAlarmVPlus3, this.btnClearVPlus3,
                this.rbAlarmATabVPlus3, this.btnClearATabVPlus3));
            #endregion

            #region Voltage VPLUS_5
            this.functionList.Add(MeasFunction.VPlus5, new MeasurementFunction(
                this.rbAlarmVPlus5, this.btnClearVPlus5,
                this.rbAlarmATabVPlus5, this.btnClearATabVPlus5));
            #endregion

            #region Voltage VPLUS_12
            this.functionList.Add(MeasFunction.VPlus12, new MeasurementFunction(
                this.rbAlarmVPlus12, this.btnClearVPlus12,
                this.rbAlarmATabVPlus12, this.btnClearATabVPlus12));
            #endregion

            #region Voltage VMINUS_12
            this.functionList.Add(MeasFunction.VMinus12, new MeasurementFunction(
                this.rbAlarmVMinus12, this.btnClearVMinus12,
                this.rbAlarmATabVMinus12, this.btnClearATabVMinus12));
            #endregion

            #region RF Clock
            this.functionList.Add(MeasFunction.RefClock, new MeasurementFunction(
                this.rbAlarmRefClock, this.btnClearRfClock,
                this.rbAlarmTabRefClock, this.btnClearTabRfClock));
            #endregion
        }

        #region enable diable control method
        #region EventHandler when radiButton was clicked -- SetStatusEnableTimeFunction
        /// <summary>
        /// Each enable handler first updates the alarm's controls through SetEnableControl, then
        /// sends the checkbox state to the driver. IsChecked.Value throws InvalidOperationException
        /// if the checkbox is ever indeterminate.
        /// </summary>
        private void cbEnableF1_Click(object sender, RoutedEventArgs e)
        {
            SetEnableControl(AlarmFunctionName.Fan);
            mInstr.SetAlarmControlEnableState(AlarmFunctionName.Fan, cbEnableF1.IsChecked.Value);
        }
        private void cbAlarmEnableT1_Click(object sender, RoutedEventArgs e)
        {
            SetEnableControl(AlarmFunctionName.Temperature);
            mInstr.SetAlarmControlEnableState(AlarmFunctionName.Temperature, cbEnableT1.IsChecked.Value);
        }
        private void cbEnableVP3_Click(object sender, RoutedEventArgs e)
        {
            SetEnableControl(AlarmFunctionName.VPLUS_3_3);
            mInstr.SetAlarmControlEnableState(AlarmFunctionName.VPLUS_3_3, cbEnableVP3.IsChecked.Value);
        }
        private void cbEnableVP5_Click(object sender, RoutedEventArgs e)
        {
            SetEnableControl(AlarmFunctionName.VPLUS_5_0);
            mInstr.SetAlarmControlEnableState(AlarmFunctionName.VPLUS_5_0, cbEnableVP5.IsChecked.Value);
        }
        private void cbEnableVP12_Click(object sender, RoutedEventArgs e)
        {
            SetEnableControl(AlarmFunctionName.VPLUS_12_0);
            mInstr.SetAlarmControlEnableState(AlarmFunctionName.VPLUS_12_0, cbEnableVP12.IsChecked.Value);
        }
        private void cbEnableVM12_Click(object sender, RoutedEventArgs e)
        {
            SetEnableControl(AlarmFunctionName.VMINUS_12_0);
            mInstr.SetAlarmControlEnableState(AlarmFunctionName.VMINUS_12_0, cbEnableVM12.IsChecked.Value);
        }
        private void cbAlarmEnableRefClock_Click(object sender, RoutedEventArgs e)
        {
            // Calls the overload without limit entries directly, which is the same path
            // SetEnableControl takes for RefClock.
            SetCheckBox(
                this.cbAlarmEnableRefClock, this.cbAlarmEnableRefClock.IsChecked.Value,
                this.rbAlarmRefClock, this.rbAlarmTabRefClock,
                this.btnClearRfClock, this.btnClearTabRfClock
                );

            mInstr.SetAlarmControlEnableState(AlarmFunctionName.RefClock, cbAlarmEnableRefClock.IsChecked.Value);
        }
        #endregion


        /// <summary>
        /// Set checkbox value and the alarm indicator on each tab
        /// </summary>
        private void SetCheckBox(CheckBox cb, bool enable, NumericEntry tb, RadioButton rbMonitor, RadioButton rb,
            Button btnClearMonitor, Button btnClear)
        {
            // The limit entry ends up enabled only when enable is true and the checkbox itself is
            // enabled. The test below decides the final value in every case.
            if (enable)
                tb.IsEnabled = cb.IsEnabled;

            if (cb.IsEnabled)
                tb.IsEnabled = enable;
            else
                tb.IsEnabled = false;

            // enable normally comes from cb.IsChecked, so this keeps the checkbox equal to the
            // value passed in.
            cb.IsChecked = enable;
            // Turning an alarm off disables both indicators and both clear buttons whatever the
            // alarm state.
            if (!enable)
            {
                rbMonitor.IsEnabled = enable;
                rb.IsEnabled = enable;
                btnClearMonitor.IsEnabled = enable;
                btnClear.IsEnabled = enable;
            }
            else
            {
                // When turning an alarm on, the indicators and clear buttons change only if the
                // alarm-tab indicator is checked; otherwise they keep their previous enabled
                // state. The clear buttons come on only under full control and only when the
                // monitor-tab indicator is checked. For example, full control on with rbMonitor
                // checked enables both buttons, and full control off disables both.
                if (rb.IsChecked == true)
                {
                    rbMonitor.IsEnabled = enable;
                    rb.IsEnabled = enable;
                    if (cbFullControl.IsChecked == true)
                    {
                        btnClear.IsEnabled = rbMonitor.IsChecked.Value;
                        btnClearMonitor.IsEnabled = rbMonitor.IsChecked.Value;
                    }
                    else
                    {
                        btnClear.IsEnabled = false;
                        btnClearMonitor.IsEnabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// Overload for an alarm with no limit entry, used for the reference clock. It applies the
        /// same indicator and clear-button rules as the other overloads.
        /// </summary>
        private void SetCheckBox(CheckBox cb, bool enable, RadioButton rbMonitor, RadioButton rb,
            Button btnClearMonitor, Button btnClear)
        {
            cb.IsChecked = enable;
            if (!enable)
            {
                rbMonitor.IsEnabled = enable;
                rb.IsEnabled = enable;
                btnClearMonitor.IsEnabled = enable;
                btnClear.IsEnabled = enable;
            }
            else
            {
                if (rb.IsChecked == true)
                {
                    rbMonitor.IsEnabled = enable;
                    rb.IsEnabled = enable;
                    if (cbFullControl.IsChecked == true)
                    {
                        btnClear.IsEnabled = rbMonitor.IsChecked.Value;
                        btnClearMonitor.IsEnabled = rbMonitor.IsChecked.Value;
                    }
                    else
                    {
                        btnClear.IsEnabled = false;
                        btnClearMonitor.IsEnabled = false;
                    }
                }
            }

        }
        /// <summary>
        /// Overload for the voltage rails, which have both a lower and an upper limit entry. Both
        /// entries follow enable only while the checkbox itself is enabled, so they stay disabled
        /// while full control is off.
        /// </summary>
        private void SetCheckBox(CheckBox cb, bool enable,
            NumericEntry tb, NumericEntry tb2,
            RadioButton rbMonitor, RadioButton rb,
            Button btnClearMonitor, Button btnClear)
        {
            if (cb.IsEnabled)
            {
                tb.IsEnabled = enable;
                tb2.IsEnabled = enable;
            }
            else
            {
                tb.IsEnabled = false;
                tb2.IsEnabled = false;
            }

            cb.IsChecked = enable;
            if (!enable)
            {
                rbMonitor.IsEnabled = enable;
                rb.IsEnabled = enable;
                btnClearMonitor.IsEnabled = enable;
                btnClear.IsEnabled = enable;
            }
            else
            {
                if (rb.IsChecked == true)
                {
                    rbMonitor.IsEnabled = enable;
                    rb.IsEnabled = enable;
                    if (cbFullControl.IsChecked == true)
                    {
                        btnClear.IsEnabled = rbMonitor.IsChecked.Value;
                        btnClearMonitor.IsEnabled = rbMonitor.IsChecked.Value;
                    }
                    else
                    {
                        btnClear.IsEnabled = false;
                        btnClearMonitor.IsEnabled = false;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Reads everything from the driver into the cached arrays first, then writes them into the
        /// controls. UpdateAllUISetting depends on the arrays that the first step filled.
        /// </summary>
        public void Refresh()
        {
            // IsRefreshState stays true while the readings are pushed into the controls. If either step
            // throws, it is never reset to false.
            mInstr.IsRefreshState = true;
            GetCurrentReadingForAll();
            UpdateAllUISetting();
            mInstr.IsRefreshState = false;
        }
        private void GetCurrentReadingForAll()
        {
            // With no driver attached it returns without touching the cache, so the previous
            // values stay in place.
            if (mInstr == null) return;

            // get fan speed
            for (int fanEnum = 0; fanEnum <= FanCount - 1; fanEnum++)
                FanSpeedArray[fanEnum] = mInstr.GetFanSpeed((FanName)fanEnum);

            // get temperature
            for (int tempEnum = 0; tempEnum <= TemperatureCount - 1; tempEnum++)
                TemperatureArray[tempEnum] = mInstr.GetTemperature((TempSensorName)tempEnum);

            // get voltage rail setting
            for (int voltageEnum = 0; voltageEnum <= VoltageCount / 2 - 1; voltageEnum++)
                VoltageArray[voltageEnum] = mInstr.GetVoltage((VoltageRailName)voltageEnum);

            // get reference clock source
            RefClock = mInstr.GetReferenceClockSource().ToString();

            // get PCIeLink
            this.txPCILink.Text = mInstr.GetPCIeLink();

            // The loop index goes to the driver as the trigger line number 0..7, the same
            // numbering the trigger handlers pass to TriggerBusConnect.
            for (int trigEnum = 0; trigEnum <= TriggerBusCount - 1; trigEnum++)
                TrigBusArray[trigEnum] = mInstr.GetConnection(trigEnum);

            // set fan speed alarm
            this.tbAlarmLimitF1.Value = mInstr.GetAlarmFanSpeedLimit();
            // set temperature alarm
            this.tbTempAlarm1.Value = mInstr.GetAlarmTemperatureLimit();

            // get voltage alarm setting
            for (int voltageEnum = 0; voltageEnum <= VoltageCount / 2 - 1; voltageEnum++)
            {
                // Each rail index is cast to VoltageRailName, so that enum must number the rails
                // in the same order as voltageTextBoxList and the limit entry arrays.
                MaxVoltageArray[voltageEnum] = mInstr.GetMaxVoltageLimit((VoltageRailName)voltageEnum);
                MinVoltageArray[voltageEnum] = mInstr.GetMinVoltageLimit((VoltageRailName)voltageEnum);
            }

            // get alarm control enable state and alarm status
            for (int i = 0; i <= AlarmCount - 1; i++)
            {
                // The cast relies on AlarmFunctionName values 0..6 following the order of
                // alarmCheckBoxList and alarmButtonList.
                AlarmFunctionName name = (AlarmFunctionName)i;
                CheckBoxStateArray[i] = mInstr.GetAlarmControlEnableState(name);
                // Status is read only for enabled alarms; a disabled alarm keeps its last cached
                // status.
                if (CheckBoxStateArray[i])
                {
                    AlarmStateArray[i] = mInstr.GetAlarmStatus(name);
                }
            }

        }
        /// <summary>
        /// Pushes the cache into the controls, then recomputes the two summary fields. Those
        /// summaries parse the fan and temperature text that this method writes first, so the order
        /// of the steps matters.
        /// </summary>
        private void UpdateAllUISetting()
        {
            // fan speed
            for (int fanEnum = 0; fanEnum <= FanCount - 1; fanEnum++)
                fanTextBoxList[fanEnum].Text = FanSpeedArray[fanEnum].ToString();

            // temperature
            for (int tempEnum = 0; tempEnum <= TemperatureCount - 1; tempEnum++)
                temperatureTextBoxList[tempEnum].Text = TemperatureArray[tempEnum].ToString();

            // voltage
            for (int voltEnum = 0; voltEnum <= VoltageCount / 2 - 1; voltEnum++)
                voltageTextBoxList[voltEnum].Text = VoltageArray[voltEnum].ToString();

            // RefClock returns display text here, not the raw enum name.
            this.txClockSource.Text = RefClock;
            // PCIeLink calls the driver again, so this text comes from a fresh query.
            this.txPCILink.Text = PCIeLink;

            // Trigger
            for (int i = 0; i <= TriggerBusCount - 1; i++)
                trigButtonList[i].SetTriggerBusDirection(GetTriggerBusIndex(TrigBusArray[i]));

            // alarm voltage
            for (int i = 0; i <= VoltageCount / 2 - 1; i++)
            {
                // Index i names the same rail as voltageTextBoxList[i].
                voltMaxAlarmTextBoxList[i].Value = MaxVoltageArray[i];
                voltMinAlarmTextBoxList[i].Value = MinVoltageArray[i];
            }

            // For each alarm, the checkbox is set from the cache, SetEnableControl derives the
            // other controls' enabled state from that checkbox, and the state is written back to
            // the driver.
            for (int i = 0; i <= AlarmCount - 1; i++)
            {
                AlarmFunctionName name = (AlarmFunctionName)i;
                bool checkBoxState = CheckBoxStateArray[i];
                // Must come before SetEnableControl, which reads cbEnable.IsChecked to choose the
                // enabled states.
                alarmCheckBoxList[i].IsChecked = checkBoxState;
                SetEnableControl(name);
                mInstr.SetAlarmControlEnableState(name, checkBoxState);
                // Indicators of disabled alarms are left as they were.
                if (checkBoxState)
                   alarmButtonList[i].IsChecked = AlarmStateArray[i];
            }
            // Example: fan texts "1200", "980" and "1500" give 980.
            this.txBoxAlarmFanSpeed.Text = Convert.ToString(GetLowestFanSpeed());

            // The temperature boxes were written with double.ToString in the current culture, and
            // double.Parse reads them back in the same culture, so the values round-trip.
            this.txBoxAlarmTemperature.Text = Convert.ToString(GetHighestTemperature());
        }

        #region Calculate alarm data method
        /// <summary>
        /// Reads the three fan text boxes directly and keeps the smallest value. double.Parse
        /// throws FormatException for an empty box or for non-numeric text.
        /// </summary>
        private double GetLowestFanSpeed()
        {
            double fSpeed1 = double.Parse(this.tbSpeedF1.Text);
            double fSpeed2 = double.Parse(this.tbSpeedF2.Text);
            double fSpeed3 = double.Parse(this.tbSpeedF3.Text);
            double fResult = fSpeed1;

            if (fSpeed2 < fResult)
                fResult = fSpeed2;

            if (fSpeed3 < fResult)
                fResult = fSpeed3;

            return fResult;
        }
        /// <summary>
        /// Starts from the first box, then scans all eight, including the first again. Example:
        /// 31.5, 40 and 28 give 40.
        /// </summary>
        private double GetHighestTemperature()
        {
            double d = double.Parse(temperatureTextBoxList[0].Text);

            foreach (TextBox t in temperatureTextBoxList)
            {
                double e = double.Parse(t.Text);
                if (e > d)
                    d = e;
            }
            return d;
        }
        /// <summary>
        /// Get trigger bus index
        /// </summary>
        /// <param name="trigBus">trigger bus selected</param>
        /// <returns>index on trigger bus combo box</returns>
        private int GetTriggerBusIndex(AgM9018TrigBusEnum trigBus)
        {
            // Maps a trigger bus value to its combo box position: none is 0 and bus n is n + 1, so
            // bus 3 gives 4. Any value not listed here also gives 0.
            switch (trigBus)
            {
                case AgM9018TrigBusEnum.AgM9018TrigNone:
                    return 0;
                case AgM9018TrigBusEnum.AgM9018TrigBus0:
                    return 1;
                case AgM9018TrigBusEnum.AgM9018TrigBus1:
                    return 2;
                case AgM9018TrigBusEnum.AgM9018TrigBus2:
                    return 3;
                case AgM9018TrigBusEnum.AgM9018TrigBus3:
                    return 4;
                case AgM9018TrigBusEnum.AgM9018TrigBus4:
                    return 5;
                case AgM9018TrigBusEnum.AgM9018TrigBus5:
                    return 6;
                case AgM9018TrigBusEnum.AgM9018TrigBus6:
                    return 7;
                default:
                    return 0;
            }
        }
        #endregion
        /// <summary>
        /// Picks one alarm's checkbox, limit entries, two indicators and two clear buttons, then
        /// calls the SetCheckBox overload that fits. RefClock has no limit entry, Fan and
        /// Temperature have one (passed as the lower entry), and the voltage rails have two.
        /// </summary>
        private void SetEnableControl(AlarmFunctionName name)
        {
            CheckBox cbEnable;
            // These start null so that only the cases which assign them move the call to a larger
            // overload.
            NumericEntry tbLower = null;
            NumericEntry tbUper = null;
            RadioButton rbIconInMonitorTab, rbIconInAlarmTab;
            Button clear1, clear2;
            switch (name)
            {
                case AlarmFunctionName.Fan:
                    cbEnable = this.cbEnableF1;
                    tbLower = this.tbAlarmLimitF1;
                    rbIconInMonitorTab = this.rbAlarmF1;
                    rbIconInAlarmTab = this.rbAlarmATabF1;
                    clear1 = this.btnClearF1;
                    clear2 = this.btnClearATabF1;
                    break;
                case AlarmFunctionName.Temperature:
                    cbEnable = this.cbEnableT1;
                    tbLower = this.tbTempAlarm1;
                    rbIconInMonitorTab = this.rbAlarmT1;
                    rbIconInAlarmTab = this.rbAlarmATabT1;
                    clear1 = this.btnClearT1;
                    clear2 = this.btnClearATabT1;
                    break;
                case AlarmFunctionName.VPLUS_3_3:
                    cbEnable = this.cbEnableVP3;
                    tbLower = this.tbLowerVP3;
                    tbUper = this.tbUpperVP3;
                    rbIconInMonitorTab = this.rbAlarmVPlus3;
                    rbIconInAlarmTab = this.rbAlarmATabVPlus3;
                    clear1 = this.btnClearVPlus3;
                    clear2 = this.btnClearATabVPlus3;
                    break;
                case AlarmFunctionName.VPLUS_5_0:
                    cbEnable = this.cbEnableVP5;
                    tbLower = this.tbLowerVP5;
                    tbUper = this.tbUpperVP5;
                    rbIconInMonitorTab = this.rbAlarmVPlus5;
                    rbIconInAlarmTab = this.rbAlarmATabVPlus5;
                    clear1 = this.btnClearVPlus5;
                    clear2 = this.btnClearATabVPlus5;
                    break;
                case AlarmFunctionName.VPLUS_12_0:
                    cbEnable = this.cbEnableVP12;
                    tbLower = this.tbLowerVP12;
                    tbUper = this.tbUpperVP12;
                    rbIconInMonitorTab = this.rbAlarmVPlus12;
                    rbIconInAlarmTab = this.rbAlarmATabVPlus12;
                    clear1 = this.btnClearVPlus12;
                    clear2 = this.btnClearATabVPlus12;
                    break;
                case AlarmFunctionName.VMINUS_12_0:
                    cbEnable = this.cbEnableVM12;
                    tbLower = this.tbLowerVM12;
                    tbUper = this.tbUpperVM12;
                    rbIconInAlarmTab = this.rbAlarmATabVMinus12;
                    rbIconInMonitorTab = this.rbAlarmVMinus12;
                    clear1 = this.btnClearVMinus12;
                    clear2 = this.btnClearATabVMinus12;
                    break;
                case AlarmFunctionName.RefClock:
                    cbEnable = this.cbAlarmEnableRefClock;
                    rbIconInMonitorTab = this.rbAlarmRefClock;
                    rbIconInAlarmTab = this.rbAlarmTabRefClock;
                    clear1 = this.btnClearRfClock;
                    clear2 = this.btnClearTabRfClock;
                    break;
                // An unknown name falls back to the fan controls. Every branch assigns all of the
                // locals, which the call below needs in order to compile.
                default:
                    cbEnable = this.cbEnableF1;
                    tbLower = this.tbAlarmLimitF1;
                    rbIconInMonitorTab = this.rbAlarmF1;
                    rbIconInAlarmTab = this.rbAlarmATabF1;
                    clear1 = this.btnClearF1;
                    clear2 = this.btnClearATabF1;
                    break;
            }

            // IsChecked.Value requires that the checkbox is not indeterminate.
            if (tbLower == null)
                this.SetCheckBox(cbEnable, cbEnable.IsChecked.Value, rbIconInMonitorTab, rbIconInAlarmTab, clear1, clear2);
            else if (tbUper == null)
                this.SetCheckBox(cbEnable, cbEnable.IsChecked.Value, tbLower, rbIconInMonitorTab, rbIconInAlarmTab, clear1, clear2);
            else
                this.SetCheckBox(cbEnable, cbEnable.IsChecked.Value, tbLower, tbUper, rbIconInMonitorTab, rbIconInAlarmTab, clear1, clear2);
        }
        #region EventHandler when clear button clicked
        /// <summary>
        /// Each clear handler unchecks the monitor-tab indicator and disables both clear buttons.
        /// It leaves the alarm-tab indicator and the driver untouched.
        /// </summary>
        private void btnClearVPlus3_Click(object sender, RoutedEventArgs e)
        {
            this.rbAlarmVPlus3.IsChecked = false;
            this.btnClearVPlus3.IsEnabled = false;
            this.btnClearATabVPlus3.IsEnabled = false;
        }

        private void btnClearF1_Click(object sender, RoutedEventArgs e)
        {
            this.rbAlarmF1.IsChecked = false;
            this.btnClearF1.IsEnabled = false;
            this.btnClearATabF1.IsEnabled = false;
        }

        private void btnClearT1_Click(object sender, RoutedEventArgs e)
        {
            this.rbAlarmT1.IsChecked = false;
            this.btnClearT1.IsEnabled = false;
            this.btnClearATabT1.IsEnabled = false;
        }

        private void btnClearVPlus5_Click(object sender, RoutedEventArgs e)
        {
            this.rbAlarmVPlus5.IsChecked = false;
            this.btnClearVPlus5.IsEnabled = false;
            this.btnClearATabVPlus5.IsEnabled = false;
        }

        private void btnClearVPlus12_Click(object sender, RoutedEventArgs e)
        {
            this.rbAlarmVPlus12.IsChecked = false;
            this.btnClearVPlus12.IsEnabled = false;
            this.btnClearATabVPlus12.IsEnabled = false;
        }

        private void btnClearVMinus12_Click(object sender, RoutedEventArgs e)
        {
            this.rbAlarmVMinus12.IsChecked = false;
            this.btnClearVMinus12.IsEnabled = false;
            this.btnClearATabVMinus12.IsEnabled = false;
        }

        private void btnClearRfClock_Click(object sender, RoutedEventArgs e)
        {
            this.rbAlarmRefClock.IsChecked = false;
            this.btnClearRfClock.IsEnabled = false;
            this.btnClearTabRfClock.IsEnabled = false;
        }
        #endregion

        // hanlder when trigger combo box number changed
        private void SetTriggerLine(int trigLine, AgM9018TrigBusEnum trigBus)
        {
            // Sends the choice straight to the driver. trigLine is 0-based, so button n passes n -
            // 1.
            mInstr.TriggerBusConnect(trigLine, trigBus);
        }
        /// <summary>
        /// Each trigger button handler hard-codes its own line index; the selected bus arrives as
        /// the third argument.
        /// </summary>
        private void trigButton1_eventSelectionChanged(object sender, SelectionChangedEventArgs e, AgM9018TrigBusEnum trigBus)
        {
            SetTriggerLine(0, trigBus);
        }

        private void trigButton2_eventSelectionChanged(object sender, SelectionChangedEventArgs e, AgM9018TrigBusEnum trigBus)
        {
            SetTriggerLine(1, trigBus);
        }

        private void trigButton3_eventSelectionChanged(object sender, SelectionChangedEventArgs e, AgM9018TrigBusEnum trigBus)
        {
            SetTriggerLine(2, trigBus);
        }

        private void trigButton4_eventSelectionChanged(object sender, SelectionChangedEventArgs e, AgM9018TrigBusEnum trigBus)
        {
            SetTriggerLine(3, trigBus);
        }

        private void trigButton5_eventSelectionChanged(object sender, SelectionChangedEventArgs e, AgM9018TrigBusEnum trigBus)
        {
            SetTriggerLine(4, trigBus);
        }

        private void trigButton6_eventSelectionChanged(object sender, SelectionChangedEventArgs e, AgM9018TrigBusEnum trigBus)
        {
            SetTriggerLine(5, trigBus);
        }

        private void trigButton7_eventSelectionChanged(object sender, SelectionChangedEventArgs e, AgM9018TrigBusEnum trigBus)
        {
            SetTriggerLine(6, trigBus);
        }

        private void trigButton8_eventSelectionChanged(object sender, SelectionChangedEventArgs e, AgM9018TrigBusEnum trigBus)
        {
            SetTriggerLine(7, trigBus);
        }
        // handler when limit changed
        #region EventHandler when parameter changed -- SetAlarmFanSpeedLimit,.... were called
        private void tbAlarmLimitF1_eventValueChanged(double value)
        {
            // Forwards the value only while the entry is enabled, so changes made while editing is
            // locked are not sent.
            if (tbAlarmLimitF1.IsEnabled)
            {
                // The int cast truncates toward zero, so 2500.9 becomes 2500.
                mInstr.SetAlarmFanSpeedLimit((int)value);
            }
            
        }
        private void tbTempAlarm1_eventValueChanged(double value)
        {
            if (tbTempAlarm1.IsEnabled)
            {
                // The same int truncation applies here, so 55.7 becomes 55.
                mInstr.SetAlarmTemperatureLimit((int)value);
            }
        }
        #region Voltage_VPlus3_3
        private void tbUpperVP3_eventValueChanged(double value)
        {
            if (tbUpperVP3.IsEnabled)
            {
                // Voltage limits are sent as double, with no rounding.
                mInstr.SetMaxVoltageLimit(VoltageRailName.VPLUS_3_3, value);
            }
        }

        private void tbLowerVP3_eventValueChanged(double value)
        {
            if (tbLowerVP3.IsEnabled)
            {
                mInstr.SetMinVoltageLimit(VoltageRailName.VPLUS_3_3, value);
            }
        }
        #endregion
        #region Voltage_VPlus_5
        private void tbUpperVP5_eventValueChanged(double value)
        {
            if (tbUpperVP5.IsEnabled)
            {
                mInstr.SetMaxVoltageLimit(VoltageRailName.VPLUS_5_0, value);
            }
        }

        private void tbLowerVP5_eventValueChanged(double value)
        {
            if (tbLowerVP5.IsEnabled)
            {
                mInstr.SetMinVoltageLimit(VoltageRailName.VPLUS_5_0, value);
            }
        }
        #endregion
        #region Voltage_VPlus_12
        private void tbUpperVP12_eventValueChanged(double value)
        {
            if (tbUpperVP12.IsEnabled)
            {
                mInstr.SetMaxVoltageLimit(VoltageRailName.VPLUS_12_0, value);
            }
        }

        private void tbLowerVP12_eventValueChanged(double value)
        {
            if (tbLowerVP12.IsEnabled)
            {
                mInstr.SetMinVoltageLimit(VoltageRailName.VPLUS_12_0, value);
            }
        }
        #endregion
        #region Voltage_VMinus_12
        private void tbUpperVM12_eventValueChanged(double value)
        {
            if (tbUpperVM12.IsEnabled)
            {
                mInstr.SetMaxVoltageLimit(VoltageRailName.VMINUS_12_0, value);
            }
        }

        private void tbLowerVM12_eventValueChanged(double value)
        {
            if (tbLowerVM12.IsEnabled)
            {
                mInstr.SetMinVoltageLimit(VoltageRailName.VMINUS_12_0, value);
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Reads IsChecked instead of assuming the box is checked, so every call gives the right
        /// state, including the one from the constructor.
        /// </summary>
        private void cbFullControl_Checked(object sender, RoutedEventArgs e)
        {
            this.EnableDisableEditFunction(cbFullControl.IsChecked.Value);
        }
        /// <summary>
        /// Sets the voltage limit entries, trigger buttons and alarm checkboxes to state. Turning
        /// state on enables only the monitor-tab clear buttons whose indicator is checked and
        /// leaves the rest as they were; turning it off disables all of them.
        /// </summary>
        private void EnableDisableEditFunction(bool state)
        {
            // Returns while the control lists are still unbuilt, as after the parameterless
            // constructor. All the lists are built together, so this one check covers them.
            if (voltMaxAlarmTextBoxList == null) return;

            // voltage limit
            foreach (NumericEntry t in this.voltMaxAlarmTextBoxList)
                t.IsEnabled = state;

            // The fan and temperature limit entries are not in these lists, so this method does
            // not change their state.
            foreach (NumericEntry t in this.voltMinAlarmTextBoxList)
                t.IsEnabled = state;

            // trigger
            foreach (TriggerButton tb in this.trigButtonList)
                tb.IsEnabled = state;

            // alarm check box		
            foreach (CheckBox checkBox in this.alarmCheckBoxList)
                checkBox.IsEnabled = state;

            // clear button alarm
            for (int i = 0; i < alarmButtonList.Length; i++)
                if (state)
                    if (alarmButtonList[i].IsChecked == true)
                        btnClearAlarmList[i].IsEnabled = true;
                    else
                    {
                    }
                else
                    btnClearAlarmList[i].IsEnabled = false;
        }
    }
}
