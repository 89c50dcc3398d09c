using System;
using System.Collections.Generic;
using Ivi.ConfigStore;

namespace Agilent.ModularInstruments.Common.Sfp.Ivi
{
    /// <summary>
    /// The saved instrument connections: logical names, each with a description and the resource
    /// it connects to, kept in the IVI configuration store file given.
    /// </summary>
    public class AgilentIviConfigStore
    {
        private IviConfigStore mStore;

        public AgilentIviConfigStore(string fileName)
        {
            mStore = new IviConfigStore(fileName);
        }

        public List<string> LogicalNameItems
        {
            get { return mStore.LogicalNames; }
        }

        public string GetDescription(string logicalName)
        {
            return mStore.Description(logicalName);
        }

        /// <summary>
        /// Adds the connection, or replaces the one saved under the same name.
        /// </summary>
        public void SaveLogicalName(string logicalName, string description, string resource)
        {
            try
            {
                mStore.Add(logicalName, description, resource);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Saving the instrument connection failed.", ex);
            }
        }

        public void DeleteLogicalName(string logicalName)
        {
            try
            {
                mStore.Remove(logicalName);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError("Deleting the instrument connection failed.", ex);
            }
        }
    }
}
