/*
 * Keeps the set of activated module GUIDs in an XML file of activations/module elements with a
 * guid attribute. It re-reads the whole file on each query and rewrites it whole on each change.
 * Both public calls take one lock on the single shared instance, so the read-modify-write of a
 * change does not interleave with another call in this process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SyncCenter
{
	/// <summary>
	/// Which modules are activated, kept in ActivationSettings.xml in the common data folder. A
	/// module is activated only by SetModuleActivation (licences in the refresh XML, support codes).
	/// </summary>
	public class ActivationSettings
	{
		private static readonly ActivationSettings _instance = new ActivationSettings();
		private readonly object _lock = new object();

		public static ActivationSettings Instance
		{
			get { return _instance; }
		}

		private string FilePath
		{
			get { return Path.Combine(AppSettingsHelper.Instance.PathToCommonDataFolder, "ActivationSettings.xml"); }
		}

		private HashSet<Guid> Load()
		{
			var activated = new HashSet<Guid>();
			try
			{
				if (File.Exists(FilePath))
				{
					var doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(FilePath);
					foreach (XmlElement node in doc.SelectNodes("/activations/module"))
						activated.Add(new Guid(node.GetAttribute("guid")));
				}
			}
			catch (Exception exc)
			{
				// A missing file gives an empty set. A load or GUID parse failure is logged, and
				// the set returned holds only the GUIDs read before the failure.
				LogFile.Instance.Exception(exc);
			}
			return activated;
		}

		public bool IsModuleActivated(Guid moduleGuid)
		{
			lock (_lock)
			{
				return Load().Contains(moduleGuid);
			}
		}

		public void SetModuleActivation(Guid moduleGuid, bool activated)
		{
			lock (_lock)
			{
				// Because this is a set, activating a GUID twice or removing an absent one leaves
				// it unchanged before the rewrite.
				HashSet<Guid> modules = Load();
				if (activated)
					modules.Add(moduleGuid);
				else
					modules.Remove(moduleGuid);

				var doc = new XmlDocument();
				XmlElement root = doc.CreateElement("activations");
				doc.AppendChild(root);
				foreach (Guid guid in modules)
				{
					XmlElement el = doc.CreateElement("module");
					el.SetAttribute("guid", guid.ToString());
					root.AppendChild(el);
				}
				doc.Save(FilePath);
			}
		}
	}
}
