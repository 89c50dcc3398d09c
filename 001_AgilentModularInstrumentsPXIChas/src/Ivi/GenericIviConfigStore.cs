using System;
using System.IO;
using Agilent.ModularInstruments.Common.Sfp.Ivi;

namespace Agilent.ModularInstruments.PXIChassis.Sfp.Ivi
{
    /// <summary>
    /// The configuration store the program uses, in a file under the user's application data.
    /// </summary>
    public class GenericIviConfigStore : AgilentIviConfigStore
    {
        public GenericIviConfigStore()
            : base(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                "PXIChassisSfp", "IviConfigStore.xml"))
        {
        }
    }
}
