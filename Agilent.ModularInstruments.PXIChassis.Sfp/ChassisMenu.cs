/*
 * Builds the chassis menu entries once, at construction. The Measure menu offers single or
 * continuous refresh, and the Configure menu opens the fan control and alarm dialogs. Each leaf
 * item's tag is the value MenuHandler switches on. Top-level items carry no tag, so MenuHandler
 * returns false for them.
 */
using System.Windows.Controls;
using Agilent.ModularInstruments.Common.Sfp;

namespace Agilent.ModularInstruments.PXIChassis.Sfp
{
    /// <summary>
    /// The chassis' menus; each item carries its ActionItemTags value as its tag for
    /// MainInstrument.MenuHandler.
    /// </summary>
    public class ChassisMenu : AbstractMainMenu
    {
        public ChassisMenu()
        {
            MenuItem measure = new MenuItem();
            measure.Header = "_Measure";
            measure.Items.Add(CreateItem("_Single Refresh", ActionItemTags.ButtonSingle));
            measure.Items.Add(CreateItem("_Continuous Refresh", ActionItemTags.ButtonContinuous));
            mMainMenu.Add(measure);

            MenuItem configure = new MenuItem();
            configure.Header = "_Configure";
            // The fan control item carries the nominal-temperature tag, which MenuHandler maps to
            // FanControlDialog.
            configure.Items.Add(CreateItem("_Fan Control...", ActionItemTags.ConfigureNominalTemperature));
            configure.Items.Add(CreateItem("_Alarm Settings...", ActionItemTags.ConfigureSettings1));
            mMainMenu.Add(configure);
        }

        private static MenuItem CreateItem(string header, ActionItemTags tag)
        {
            MenuItem item = new MenuItem();
            item.Header = header;
            item.Tag = tag;
            return item;
        }
    }
}
