using Agilent.ModularInstruments.Common.Sfp.Ivi;
using Ivi.ConfigStore;

namespace Agilent.ModularInstruments.PXIChassis.Sfp.Ivi
{
    /// <summary>
    /// The configuration store the program uses: the store's own file under the user's
    /// application data, where the driver finds the saved names too.
    /// </summary>
    public class GenericIviConfigStore : AgilentIviConfigStore
    {
        public GenericIviConfigStore()
            : base(IviConfigStore.DefaultFileName)
        {
        }
    }
}
