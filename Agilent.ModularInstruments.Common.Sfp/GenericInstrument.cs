using System.Collections.Generic;
using System.Linq;

namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// What the main window knows before an instrument exists: the VISA filter for its modules and
    /// the map from a module's VID:PID to its model.
    /// </summary>
    public class GenericInstrument
    {
        private string mResourceFilter;
        private Dictionary<string, string> mVidPidToModelMap;

        public GenericInstrument(string resourceFilter, Dictionary<string, string> vidPidToModelMap)
        {
            mResourceFilter = resourceFilter;
            mVidPidToModelMap = vidPidToModelMap;
        }

        public string ResourceFilter
        {
            get { return mResourceFilter; }
        }

        public Dictionary<string, string> VidPidToModelMap
        {
            get { return mVidPidToModelMap; }
        }

        /// <summary>
        /// The models of the map, each once.
        /// </summary>
        public List<string> SupportedModels
        {
            get { return mVidPidToModelMap.Values.Distinct().ToList(); }
        }
    }
}
