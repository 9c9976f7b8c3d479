/*
 * Base class for per-application settings kept in an XML file named "<ApplicationName>
 * Settings.xml". The constructor picks the folder and loads the document once. If the file does
 * not exist yet, it is first seeded from an embedded default. Properties are read and written in
 * memory by XPath through XML.GetNode and XML.UpdateNode, and nothing reaches disk until Save.
 * Dispose drops the document; reads and writes then fail until LoadData runs again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;

namespace garsaTra.Common
{
    /// <summary>
    /// Application settings stored in an XML file.
    /// </summary>
    public abstract class XmlSettings : IDisposable
    {
        private XmlDocument _DOM;

        public string ApplicationName { get; private set; }

        protected string _Settings = string.Empty;
        private string _fullPath = string.Empty;

        /// <summary>
        /// This constructor stores the file under SystemSettings.CommonPath; the one-argument
        /// constructor uses SystemSettings.ApplicationDataPath. LoadData runs here, before any
        /// derived constructor body.
        /// </summary>
        public XmlSettings(string ApplicationName, string Path)
        {
            this.ApplicationName = ApplicationName;
            _Settings = SystemSettings.CommonPath;
            _fullPath = System.IO.Path.Combine(_Settings, string.Format("{0} Settings.xml", ApplicationName));
            LoadData();
        }

        public XmlSettings(string ApplicationName)
        {
            this.ApplicationName = ApplicationName;
            _Settings = SystemSettings.ApplicationDataPath;
            _fullPath = System.IO.Path.Combine(_Settings, string.Format("{0} Settings.xml", ApplicationName));
            LoadData();
        }

        /// <summary>
        /// Synchronized locks on the instance, so LoadData and Save calls on one object run one at
        /// a time. Once _DOM is set, later calls do nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected void LoadData()
        {
            if (_DOM == null)
            {
                if (File.Exists(_fullPath))
                {
                    _DOM = new XmlDocument();
                    _DOM.Load(_fullPath);
                    return;
                }

                if (!Directory.Exists(_Settings))
                {
                    Directory.CreateDirectory(_Settings);
                }

                //no settings file yet, start from the embedded default
                _DOM = new XmlDocument();
                Assembly resources = Assembly.GetAssembly(typeof(garsaTra.Resources.Initialize));
                // The default is the resource "garsaTra.Resources.XML.<ApplicationName>
                // Settings.xml". It is saved at once, so later runs load the file instead.
                _DOM.Load(resources.GetManifestResourceStream(string.Format("garsaTra.Resources.XML.{0} Settings.xml", ApplicationName)));
                resources = null;
                _DOM.Save(_fullPath);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Save()
        {
            try
            {
                if (_DOM != null)
                {
                    _DOM.Save(_fullPath);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only permission failures are caught and shown, with the settings folder named in
                // the message. Other IO errors propagate.
                MessageBox.Show(string.Format("Unable to save your changes.\r\nPlease check the security permissions on the file:\r\n{0}\r\n\r\nPlease make sure \"Users\" has \"Full Control\" on this file.", _Settings), "Settings Permission Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        public string GetPropertyValue(string PropertyName, string Default)
        {
            // A blank or missing value falls back to Default. Default must not be null, because
            // the value from GetNode is turned into text with ToString.
            string value = XML.GetNode(_DOM, PropertyName, Default).ToString().Trim();
            if (value.Length == 0)
            {
                value = Default;
            }
            return value;
        }

        public void SetPropertyValue(string PropertyName, string Value)
        {
            XML.UpdateNode(_DOM, PropertyName, Value.Trim());
        }

        public T CastPropertyValue<T>(string PropertyName, string Default)
        {
            string value = GetPropertyValue(PropertyName, Default);
            T retval;
            if (value.Length > 0)
            {
                // Convert.ChangeType uses the current culture: "42" as int gives 42, and text that
                // cannot be converted throws.
                retval = (T)Convert.ChangeType(value, typeof(T));
            }
            else
            {
                retval = (T)Convert.ChangeType(Default, typeof(T));
            }
            return retval;
        }

        public void Dispose()
        {
            _DOM = null;
        }
    }
}
