using System.Windows.Controls;

namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
    /// <summary>
    /// One measurement's alarm indicator and clear button on the monitor tab and on the alarm tab.
    /// </summary>
    public class MeasurementFunction
    {
        private RadioButton mMonitorIndicator;
        private Button mMonitorClear;
        private RadioButton mAlarmIndicator;
        private Button mAlarmClear;

        public MeasurementFunction(RadioButton monitorIndicator, Button monitorClear, RadioButton alarmIndicator, Button alarmClear)
        {
            mMonitorIndicator = monitorIndicator;
            mMonitorClear = monitorClear;
            mAlarmIndicator = alarmIndicator;
            mAlarmClear = alarmClear;
        }
    }
}
