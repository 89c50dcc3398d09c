// Stand-in for the VISA resource manager, which lists the instruments on the PXI bus. No VISA
// library is on these machines, so the modules come from a text file named by the environment
// variable SFP_VISA_RESOURCES: one "resource VID:PID" a line. With the variable unset, the bus
// is empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Visa
{
    public class ResourceManager
    {
        public const string ResourcesVariable = "SFP_VISA_RESOURCES";

        private Dictionary<string, string> mVidPids = new Dictionary<string, string>();

        public ResourceManager()
        {
            string fileName = Environment.GetEnvironmentVariable(ResourcesVariable);
            if (String.IsNullOrEmpty(fileName))
                return;

            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 2)
                    mVidPids[fields[0]] = fields[1];
            }
        }

        /// <summary>
        /// Lists the resources matching a VISA filter, where '?' stands for one character and '*'
        /// for any run of characters; the match ignores letter case.
        /// </summary>
        public List<string> Find(string filter)
        {
            string pattern = "^" + Regex.Escape(filter).Replace("\\?", ".").Replace("\\*", ".*") + "$";
            List<string> found = new List<string>();
            foreach (string resource in mVidPids.Keys)
            {
                if (Regex.IsMatch(resource, pattern, RegexOptions.IgnoreCase))
                    found.Add(resource);
            }
            return found;
        }

        /// <summary>
        /// The "VID:PID" of a listed resource, or null for one that is not on the bus.
        /// </summary>
        public string VidPid(string resource)
        {
            string vidPid;
            return mVidPids.TryGetValue(resource, out vidPid) ? vidPid : null;
        }
    }
}
