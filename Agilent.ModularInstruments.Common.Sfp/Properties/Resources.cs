/*
 * Supplies a fixed status string for the instrument reset message.
 */
namespace Agilent.ModularInstruments.Common.Sfp.Properties
{
    internal static class Resources
    {
        internal static string WindowMainStatusReset
        {
            get { return "Instrument reset"; }
        }
    }
}
