/*
 * Names three selection styles: modules, saved instruments, or both together.
 */
namespace Agilent.ModularInstruments.Common.Sfp
{
    public enum SelectionStyleEnum
    {
        Modules,
        Saved_Instruments,
        Modules_and_Instruments
    }
}
