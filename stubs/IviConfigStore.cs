// Stand-in for the IVI configuration store, the outside component that keeps the saved instrument
// connections (logical names). It keeps each logical name with its description and resource in
// an XML file whose path it is given; programs and drivers share the one at DefaultFileName.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Ivi.ConfigStore
{
    public class IviConfigStore
    {
        private string mFileName;
        private XElement mRoot;

        /// <summary>
        /// The store's own file, under the user's application data.
        /// </summary>
        public static string DefaultFileName
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IviConfigStore", "IviConfigStore.xml"); }
        }

        public IviConfigStore(string fileName)
        {
            mFileName = fileName;
            mRoot = File.Exists(fileName) ? XElement.Load(fileName) : new XElement("LogicalNames");
        }

        public List<string> LogicalNames
        {
            get { return mRoot.Elements("LogicalName").Select(e => (string)e.Attribute("Name")).ToList(); }
        }

        public string Description(string name)
        {
            return (string)Find(name).Attribute("Description");
        }

        public string Resource(string name)
        {
            return (string)Find(name).Attribute("Resource");
        }

        /// <summary>
        /// Adds the name, or replaces the entry already saved under it, and writes the file.
        /// </summary>
        public void Add(string name, string description, string resource)
        {
            XElement entry = mRoot.Elements("LogicalName").FirstOrDefault(e => (string)e.Attribute("Name") == name);
            if (entry == null)
            {
                entry = new XElement("LogicalName", new XAttribute("Name", name));
                mRoot.Add(entry);
            }
            entry.SetAttributeValue("Description", description);
            entry.SetAttributeValue("Resource", resource);
            Save();
        }

        public void Remove(string name)
        {
            Find(name).Remove();
            Save();
        }

        /// <summary>
        /// The entry saved under the name; an unknown name throws.
        /// </summary>
        private XElement Find(string name)
        {
            return mRoot.Elements("LogicalName").First(e => (string)e.Attribute("Name") == name);
        }

        private void Save()
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(mFileName));
            Directory.CreateDirectory(folder);
            mRoot.Save(mFileName);
        }
    }
}
