/*
 * Keeps a computer id and a running serial number in an XML file under the common application data
 * folder, and loads it the first time a member needs it. When the file does not exist, an
 * in-memory document with both values at 0 is used instead. Changes made through the ComputerId
 * setter and GetNextSerialNumber stay in memory until Save writes the document to disk.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace garsaTra.VKD.Business.Xml
{
    public class VKDXmlSettings
    {
        private XDocument xmlDocument = null;
        private string _fullPath = string.Empty;

        private void Load()
        {
            if (xmlDocument == null)
            {
                SetFullPath();
                if (!CheckFileExists())
                {
                    xmlDocument = new XDocument
                    (
                        new XElement("vkdSettings",
                            new XElement("computerId", "0"),
                            new XElement("serialNumber", "0")
                        )
                    );
                }
                else
                {
                    xmlDocument = XDocument.Load(_fullPath);
                }
            }
        }

        public virtual bool CheckFileExists()
        {
            return File.Exists(_fullPath);
        }

        public virtual void Save()
        {
            Load();
            xmlDocument.Save(_fullPath);
        }

        private void SetFullPath()
        {
            // Works out the path only once; building it also creates the folder, so Save can write
            // the file there.
            if (_fullPath.Length == 0)
            {
                var basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "SyncCenter");
                CreateDirectory(basePath);
                _fullPath = Path.Combine(basePath, "VKDSettings.xml");
            }
        }

        public virtual void CreateDirectory(string Path)
        {
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path);
            }
        }

        public virtual ushort ComputerId
        {
            get
            {
                Load();
                return ushort.Parse(xmlDocument.Element("vkdSettings").Element("computerId").Value);
            }
            set
            {
                Load();
                xmlDocument.Element("vkdSettings").Element("computerId").SetValue(value);
            }
        }

        /// <summary>
        /// Returns the stored value and keeps value plus Increment: with 100 stored and Increment
        /// 5, the call returns 100 and leaves 105.
        /// </summary>
        public virtual uint GetNextSerialNumber(int Increment)
        {
            Load();
            uint value = uint.Parse(xmlDocument.Element("vkdSettings").Element("serialNumber").Value);
            xmlDocument.Element("vkdSettings").Element("serialNumber").SetValue(value + Increment);
            return value;
        }
    }
}
