/*
 * Combo box that reports a trigger-bus choice for one trigger line through eventSelectionChanged,
 * turning the selected index into a bus enum value from mTrigBuses.
 */
using System.Windows.Controls;
using Agilent.AgM9018.Interop;

namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
    /// <summary>
    /// Chooses the trigger bus for one trigger line: index 0 is none and 1 to 7 are bus 0 to 6,
    /// the inverse of ChassisPanel.GetTriggerBusIndex.
    /// </summary>
    public class TriggerButton : ComboBox
    {
        private static readonly AgM9018TrigBusEnum[] mTrigBuses = {
            AgM9018TrigBusEnum.AgM9018TrigNone, AgM9018TrigBusEnum.AgM9018TrigBus0,
            AgM9018TrigBusEnum.AgM9018TrigBus1, AgM9018TrigBusEnum.AgM9018TrigBus2,
            AgM9018TrigBusEnum.AgM9018TrigBus3, AgM9018TrigBusEnum.AgM9018TrigBus4,
            AgM9018TrigBusEnum.AgM9018TrigBus5, AgM9018TrigBusEnum.AgM9018TrigBus6 };

        public event selectionChangedDelegate eventSelectionChanged;

        public TriggerButton()
        {
            Items.Add("None");
            // The bound is Length - 1 because index 0 is already None. With eight entries, this
            // adds Bus 0 through Bus 6, keeping each item index equal to its array index.
            for (int bus = 0; bus < mTrigBuses.Length - 1; bus++)
                Items.Add("Bus " + bus);
            SelectionChanged += TriggerButton_SelectionChanged;
        }

        public void SetTriggerBusDirection(int index)
        {
            SelectedIndex = index;
        }

        /// <summary>
        /// SelectedIndex is -1 when the selection is cleared, which would fall outside the table,
        /// so that case is skipped. Setting the index through SetTriggerBusDirection also raises
        /// SelectionChanged and therefore this event.
        /// </summary>
        private void TriggerButton_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedIndex >= 0 && eventSelectionChanged != null)
                eventSelectionChanged(sender, e, mTrigBuses[SelectedIndex]);
        }
    }
}
