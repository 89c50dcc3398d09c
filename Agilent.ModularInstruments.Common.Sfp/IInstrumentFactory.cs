/*
 * Lets the main window build the concrete instrument from the shared GenericInstrument.
 */
namespace Agilent.ModularInstruments.Common.Sfp
{
    public interface IInstrumentFactory
    {
        CommonInstrument CreateInstrument(GenericInstrument gInstr);
    }
}
