/*
 * Builds the two lists the connection dialog shows: modules found on the bus whose VID:PID maps to
 * a requested model, and the connections saved in the configuration store. Find rebuilds both
 * lists on each call, and the two properties return whatever the last call built, which is empty
 * until Find runs.
 */
using System.Collections.Generic;
using Agilent.ModularInstruments.Common.Sfp.Ivi;

namespace Agilent.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// Finds the modules on the bus and the saved connections for the connection dialog.
    /// </summary>
    public class DeviceFinder
    {
        private string mResourceFilter;
        private Dictionary<string, string> mVidPidToModelMap;
        private AgilentIviConfigStore mConfigStore;
        private List<Module> mModules = new List<Module>();
        private List<Module> mLogicalNames = new List<Module>();

        public DeviceFinder(string resourceFilter, Dictionary<string, string> vidPidToModelMap, AgilentIviConfigStore configStore)
        {
            mResourceFilter = resourceFilter;
            mVidPidToModelMap = vidPidToModelMap;
            mConfigStore = configStore;
        }

        public List<Module> Modules
        {
            get { return mModules; }
        }

        public List<Module> LogicalNames
        {
            get { return mLogicalNames; }
        }

        /// <summary>
        /// Lists each resource matching the filter whose VID:PID maps to one of the models, and
        /// each saved connection by its name.
        /// </summary>
        public void Find(List<string> models)
        {
            Visa.ResourceManager resourceManager = new Visa.ResourceManager();
            // The list is replaced rather than cleared, so a list a caller took from Modules
            // earlier keeps its old entries.
            mModules = new List<Module>();
            foreach (string resource in resourceManager.Find(mResourceFilter))
            {
                string model;
                // A resource is skipped unless its VID:PID is in the map and the mapped model is
                // among the requested models.
                if (mVidPidToModelMap.TryGetValue(resourceManager.VidPid(resource), out model) && models.Contains(model))
                {
                    Module module = new Module();
                    module.ResourceName = resource;
                    module.Model = model;
                    mModules.Add(module);
                }
            }

            mLogicalNames = new List<Module>();
            foreach (string name in mConfigStore.LogicalNameItems)
            {
                Module module = new Module();
                // A saved connection keeps its logical name in ResourceName, and its Model stays
                // at the empty default.
                module.ResourceName = name;
                mLogicalNames.Add(module);
            }
        }
    }
}
