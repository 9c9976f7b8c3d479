/*
 * Exposes workstation settings kept in LocalSettings.xml in the application data folder, plus a
 * password kept in the registry. The XML is loaded once into a DOM shared by the whole process. A
 * missing file is first written out from the built-in resource, and a file that fails to parse is
 * deleted and rewritten the same way. Property getters and setters read and change DOM nodes by
 * XPath, and a change reaches the disk only when Save is called. LoadData and Save are
 * synchronized so that threads do not load or save at the same time.
 */
using System;
using System.IO;
using System.Timers;
using System.Xml;

using Microsoft.Win32;
using ApplicationSettings = garsaTra.Common.SystemSettings;

namespace garsaTra
{	
	/// <summary>
	/// Manage settings local to the workstation.
	/// </summary>
	public class LocalSettings
	{
		#region Data File Management

		private static string m_strSettings = Path.Combine(ApplicationSettings.ApplicationDataPath, "LocalSettings.xml");

		/// <summary>
		/// The settings DOM.
		/// </summary>
		private static System.Xml.XmlDocument m_xmlDOM = null;

		/// <summary>
		/// Load the data settings here to share the results
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		private static void LoadData()
		{
			// Loaded only once per process; after a failed load nothing is cached, so the next access
			// tries again, and the node lookups that follow will throw.
			if (m_xmlDOM == null)
			{
                // Only XmlException triggers the rebuild; an I/O or access error here propagates
                // to the caller.
                try
                {
                    if (!File.Exists(m_strSettings))
                        garsaTra.Resources.Initialize.WriteXML(ApplicationSettings.ApplicationDataPath, "LocalSettings.xml");
                    XmlDocument dom = new XmlDocument();
                    dom.Load(m_strSettings);
                    m_xmlDOM = dom;
                }
                catch (XmlException e)
                {
                    Logging.Log.Error("LocalSettings File Corrupt Reloading from Resource: {0}", false, e.Message);
                    try
                    {
                        if (File.Exists(m_strSettings)) File.Delete(m_strSettings);

                        garsaTra.Resources.Initialize.WriteXML(ApplicationSettings.ApplicationDataPath, "LocalSettings.xml");
                        m_xmlDOM = new XmlDocument();
                        m_xmlDOM.Load(m_strSettings);
                    }
                    catch
                    {
                        m_xmlDOM = null;
                    }
                }
			}
		}

		/// <summary>
		/// Writes the DOM to the settings file.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public static void Save()
		{
			// I/O and access errors are swallowed, so on failure the changes remain only in
			// memory; nothing is written if the DOM was never loaded.
			try
			{
                if (m_xmlDOM != null) m_xmlDOM.Save(m_strSettings);
			}
			catch (System.IO.IOException ) 
			{
			}
			catch (UnauthorizedAccessException ) 
			{
			}
		}

		public static bool Exists
		{
			// Checks the file on disk, not whether the DOM has loaded.
			get { return File.Exists(m_strSettings); }
		}
		#endregion

		#region Hardware Settings

		#region KeytabReader Settings
		public static string KeytabReaderAdapter
		{
			get
			{
				LoadData();
				// SelectSingleNode returns null for a missing node, so a file without this element
				// makes both accessors throw NullReferenceException.
				return m_xmlDOM.SelectSingleNode("/settings/keytabReader/adapter").InnerText;
			}
			set
			{
				LoadData();
				m_xmlDOM.SelectSingleNode("/settings/keytabReader/adapter").InnerText = value;
			}
		}
		public static string KeytabReaderPort
		{
			get
			{
				LoadData();
				return m_xmlDOM.SelectSingleNode("/settings/keytabReader/port").InnerText;
			}
			set
			{
				LoadData();
				m_xmlDOM.SelectSingleNode("/settings/keytabReader/port").InnerText = value;
			}
		}

		#endregion

		#region Check For New Version
		public static bool CheckForNewData
		{
            get
            {
                LoadData();
                // Defaults to true when the node is missing. Convert.ToBoolean accepts "True" or
                // "False" in any case and throws FormatException for other text.
                bool check = true;
                if (!(m_xmlDOM.SelectSingleNode("/settings/checkForNewData") == null))
                {
                    check = Convert.ToBoolean(m_xmlDOM.SelectSingleNode("/settings/checkForNewData").InnerText);
                }
                return check;
            }
            set
            {
                LoadData();

                Common.XML.UpdateNode(m_xmlDOM, "/settings/checkForNewData", value.ToString());
            }
		}
		#endregion

		#endregion

		#region Password
		public static string Password
		{
			get
			{
				string value = string.Empty;
				try
				{
					// A missing key makes OpenSubKey return null; the resulting exception is
					// caught, so the getter returns an empty string.
					value = Registry.LocalMachine.OpenSubKey("Software\\MitaTo\\" + ApplicationSettings.SystemApplicationName).GetValue("Password", "").ToString().Trim();
				}
				catch
				{}
				return value;
			}
			set
			{
				// CreateSubKey opens the key or creates it; writing under LocalMachine needs write
				// access to it, and any error propagates.
				RegistryKey regKey = Registry.LocalMachine.CreateSubKey("Software\\MitaTo\\" + ApplicationSettings.SystemApplicationName);
				regKey.SetValue("Password", value.Trim());
			}
		}
		#endregion
	}
}
