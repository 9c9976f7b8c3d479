/*
 * Keeps the list of sync modules as an observable collection, saves it to an XML store file, and
 * runs each enabled module as a System.AddIn add-in. The list is read from the store file and then
 * topped up from a default list built into the application resources. Start must run first: it
 * sets the store path, loads and merges the list, applies pending zip updates, then activates and
 * starts the enabled add-ins. RefreshFromGateway merges release information into the same items.
 * Modules call back through IModuleCallback, and UI work is sent to the dispatcher captured in the
 * constructor, so the store must be built on the UI thread.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Xml;
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO.Compression;
using System.AddIn.Hosting;
using ModuleHostViews;


namespace SyncCenter
{
	/// <summary>
	/// Items read from the store file or added from releases are placed by ListPosition. Running
	/// modules get this instance as their callback and use it to request actions, report results
	/// and exchange data.
	/// </summary>
	public class ModuleStore : ObservableCollection<ModuleItem>, IModuleCallback
	{
		/// <summary>
		/// Stays null until Start sets it, so Load, Save and CreateStoreFile depend on Start having
		/// run first.
		/// </summary>
		private string _path;
		/// <summary>
		/// Module start and stop, notifications, UI pages and ItemsChanged are all run through this
		/// dispatcher, so they stay on the thread that built the store.
		/// </summary>
		private Dispatcher _mainThreadDispatcher;
		/// <summary>
		/// Pipeline root handed to AddInStore.Update and AddInStore.FindAddIn.
		/// </summary>
		private string _pipelinePath;
		/// <summary>
		/// Each module's Path is relative to this folder, and update zips are extracted into it.
		/// </summary>
		private string _addInPath;
		
		public delegate void ItemsChangedEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Raised through OnChanged on the dispatcher thread after a gateway refresh or an enable
		/// change, so listeners can reorder bound views. This is separate from the collection's own
		/// change notifications.
		/// </summary>
		public event ItemsChangedEventHandler ItemsChanged;

		protected virtual void OnChanged(EventArgs e)
		{
			if (this.ItemsChanged != null)
				this.ItemsChanged(this, e);
		}

		/// <summary>
		/// Key passed to PresentInForeground and DismissForeground, so that a module page can later
		/// be dismissed on its own.
		/// </summary>
		private const string MODULE_UI_ID = "196A546C-281A-4F95-B56F-A83CDEED8F4C";
		
		/// <summary>
		/// Both folders are created if missing, so later add-in discovery and extraction can rely
		/// on them existing.
		/// </summary>
		public ModuleStore()
		{
			this._pipelinePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "SyncCenter", "Pipeline");
			this._addInPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "SyncCenter", "AddIns");
			
			LogFile.Instance.Info("ModuleStore:AddIn:" + this._addInPath);
			LogFile.Instance.Info("ModuleStore:Pipeline:" + this._pipelinePath);
			
			if (!Directory.Exists(this._pipelinePath))
				Directory.CreateDirectory(this._pipelinePath);
			
			if (!Directory.Exists(this._addInPath))
				Directory.CreateDirectory(this._addInPath);

			// Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread, which
			// ties this store to the thread that constructs it.
			this._mainThreadDispatcher = Dispatcher.CurrentDispatcher;
		}

		/// <summary>
		/// The payload format is Category,Action,Label[,Value]. "Cat,Act,Lbl,5" splits into 4 parts
		/// and tracks value 5. "Cat,Act,Lbl" tracks with a null value. A comma inside any field
		/// changes the count, so such a message is logged and dropped.
		/// </summary>
		private void SendAnalytics(string content)
		{
			string[] parts = content.Split(new char[] {','});
			if (parts.Length != 3 && parts.Length != 4)
			{
				LogFile.Instance.Error("Received bad analytics info from module: " + content);
				return;
			}
			if (parts.Length == 3)
				AnalyticsHelper.Instance.TrackEventAsync(parts[0], parts[1], parts[2], null);
			else
				AnalyticsHelper.Instance.TrackEventAsync(parts[0], parts[1], parts[2], int.Parse(parts[3]));
		}
		
		/// <summary>
		/// Each step depends on the one before it: the path must be set before Load, the list must
		/// exist before updates are applied, and updated files must be in place before the add-ins
		/// load. Any exception ends the rest of the sequence and is only logged.
		/// </summary>
		public void Start()
		{
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "FeatureUsage", "Start", null);
			
			try
			{
				this._path = Path.Combine(AppSettingsHelper.Instance.PathToCommonDataFolder, "ModuleInfoStore.xml");

				Load();

				// Update SyncCenter's version
				ItemWithGuid(Constants.MODULE_GUID_SYNC_CENTER).Version = Assembly.GetAssembly(this.GetType()).GetName().Version;

				// Load All current add-ins
				List<Guid> updatedGuids = UpdateAddIns();
				// The new files for these modules are already extracted, so their pending-update
				// flag is cleared before loading.
				foreach (Guid guid in updatedGuids)
				{
					ModuleItem item = ItemWithGuid(guid);
					item.IsUpdateAvailable = false;
				}
				LoadAddIns();

			}
			catch (Exception exc)
			{
				LogFile.Instance.Exception(exc);
			}
		}

		/// <summary>
		/// Only running modules are sent "stop". IsEnabled is left as it is and nothing is saved,
		/// so the same modules start again next time.
		/// </summary>
		public void StopAll()
		{
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "FeatureUsage", "Stop", null);

			foreach (ModuleItem item in this.Items)
			{
				if (item.IsEnabled)
					this.StopModule(item.Guid);
			}
		}
		
		/// <summary>
		/// Linear search that returns the first match. It returns null after logging a warning, and
		/// RefreshFromGateway and MergeModules rely on that null to detect modules the store lacks.
		/// </summary>
		public ModuleItem ItemWithGuid(Guid moduleGuid)
		{
			foreach (ModuleItem item in this.Items)
			{
				if (item.Guid == moduleGuid)
					return item;
			}

			LogFile.Instance.Warning("Module not found in ModuleStore.ItemWithGuid");
			
			return null;
		}

		/// <summary>
		/// The check time is recorded before contacting the server, so a failed check still counts
		/// as a check. Unknown releases are added as not installed and not enabled. Known ones get
		/// their license name, update flag and activation flag refreshed. The method returns false
		/// after logging if anything throws, and changes made before that point stay in memory.
		/// </summary>
		public bool RefreshFromGateway()
		{
			LogFile.Instance.Info("Refreshing module update status");
			
			AppSettings.Instance.LastUpdateCheckDate = DateTime.Now;
			
			try
			{
				var updateHelper = new UpdateHelper();
				foreach (var info in updateHelper.GetReleaseList())
				{
					LogFile.Instance.Info("Found release: " + info);
					var moduleInfoItem = this.ItemWithGuid(info.Guid);

					// New module in release
					if (moduleInfoItem == null)
					{
						LogFile.Instance.Info("Found new module: " + info.Name);
						
						var newItem = new ModuleItem()
						{
							Guid = info.Guid,
							Name = info.Name,
							LicenseName = info.LicenseName,
							Path = info.Path,
							Type = info.Type,
							Version = info.Version,
							CanDisable = info.CanDisable,
							RequiresActivation = info.RequiresActivation,
							ListPosition = info.ListPosition,
							IsInstalled = false,
							IsEnabled = false,
							IsUpdateAvailable = false
						};

						// A new module is placed by its ListPosition and saved at once, before the
						// rest of the release list is processed.
						int index = this.FindInsertPosition(newItem);
						this.InsertItem(index, newItem);

						this.Save();
					}
					// Existing module
					else
					{
						moduleInfoItem.LicenseName = info.LicenseName;
						
						// Need to update the availability
						bool updateAvailability = info.IsUpdateAvailableForVersion(moduleInfoItem.Version);

						// A notification is queued only when the stored flag differs from the
						// computed one, so repeated refreshes with no change stay silent.
						if (moduleInfoItem.IsUpdateAvailable != updateAvailability)
						{
							LogFile.Instance.Info("Found update: " + info.Name + "(available:" + info.Version + ", current:" + moduleInfoItem.Version + ")");
							moduleInfoItem.IsUpdateAvailable = updateAvailability;
							
							// Post notification
							LogFile.Instance.Info("ModuleStore adding notification");
							// Invoke blocks until the UI thread has added the notification, so
							// NotificationCollection is only touched on that thread.
							this._mainThreadDispatcher.Invoke(new Action(
							() => {
								try
								{
									App.NotificationCollection.Add(NotificationItem.Create(SyncCenter.Constants.MODULE_GUID_SYNC_CENTER, SyncCenter.Constants.NOTIFICATION_KIND_NOTIFY, "Update available for " + moduleInfoItem.Name));
								}
								catch (Exception exc)
								{
									LogFile.Instance.Exception(exc);
								}
							}));
						}

						// Need to update whether an activation code is required
						var requiresActivation = moduleInfoItem.RequiresActivation;
						// RequiresActivation is copied from the release every refresh; LoadAddIns
						// later uses it to disable modules that are not activated.
						var result = info.RequiresActivation;
						if (requiresActivation != result)
						{
							LogFile.Instance.Info("Activation requirement changed for: " + info.Name + " to " + info.RequiresActivation);
							moduleInfoItem.RequiresActivation = result;
						}
					}
				}

				LogFile.Instance.Info("Calling ModuleStore.OnChanged()");
				
				// ItemsChanged is raised on the UI thread so that handlers can touch bound
				// controls directly.
				this._mainThreadDispatcher.Invoke(
					new Action(() => 
					{
						try
						{
							this.OnChanged(new EventArgs());
						}
						catch (Exception exc)
						{
							LogFile.Instance.Exception(exc);
						}
					}));

				// This single save covers the flag and license changes made to existing items in
				// the loop.
				this.Save();
			}
			catch (Exception exc)
			{
				LogFile.Instance.Exception(exc);
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Copies the built-in default store into _path in 1 KB chunks. FileMode.Create replaces
		/// any existing file, so a corrupt store is overwritten rather than repaired.
		/// </summary>
		private void CreateStoreFile()
		{
			var file = new FileStream(this._path, FileMode.Create);
			StreamResourceInfo sri = Application.GetResourceStream(new Uri(@"pack://application:,,,/AppCore;component/Resources/DefaultModuleInfoStore.xml", UriKind.Absolute));
			byte[] dataBuffer = new byte[1024];
			int bytesRead = 0;

			while ((bytesRead = sri.Stream.Read(dataBuffer, 0, 1024)) > 0)
				file.Write(dataBuffer, 0, bytesRead);

			file.Close();
			sri.Stream.Close();
		}

		/// <summary>
		/// The collection is cleared before parsing. If an element fails to parse, the modules read
		/// so far stay in the list; Load then rewrites the file from the defaults and reads it
		/// again, which clears them. The attributes guid, version, installed, enabled, canDisable
		/// and updateAvailable are required, and so are the name, path and type elements;
		/// Convert.ToBoolean throws on the empty string that GetAttribute returns for a missing
		/// attribute.
		/// </summary>
		private void ReadStoreFile()
		{
			var doc = new XmlDocument();
			doc.Load(this._path);
				
			this.Clear();
			
			XmlNode nodes = doc.SelectSingleNode("//modules");
			if (nodes.HasChildNodes)
			{
				// The XPath //modules//module matches module elements at any depth below modules.
				foreach (XmlElement node in doc.SelectNodes("//modules//module"))
				{
					var item = new ModuleItem()
					{
						Guid = Guid.Parse(node.GetAttribute("guid")),
						Name = node.SelectSingleNode("name").InnerXml,
						Path = node.SelectSingleNode("path").InnerXml,
						Type = node.SelectSingleNode("type").InnerXml,
						Version = new Version(node.GetAttribute("version")),
						IsInstalled = Convert.ToBoolean(node.GetAttribute("installed")),
						IsEnabled = Convert.ToBoolean(node.GetAttribute("enabled")),
						CanDisable = Convert.ToBoolean(node.GetAttribute("canDisable")),
						IsUpdateAvailable = Convert.ToBoolean(node.GetAttribute("updateAvailable"))
					};

					// licenseName, requiresActivation and listPosition are optional, so stores
					// without them still load and those items keep ModuleItem's defaults.
					var licenseNameNode = node.SelectSingleNode("licenseName");
					if (licenseNameNode != null)
						item.LicenseName = licenseNameNode.InnerXml;

					if (node.HasAttribute("requiresActivation"))
						item.RequiresActivation = Convert.ToBoolean(node.GetAttribute("requiresActivation"));

					if (node.HasAttribute("listPosition"))
						item.ListPosition = Convert.ToInt32(node.GetAttribute("listPosition"));

					// Each item goes after every item with an equal or smaller ListPosition, so
					// items with equal positions keep their file order.
					int index = this.FindInsertPosition(item);
					this.InsertItem(index, item);
				}
			}
		}

		/// <summary>
		/// Returns the index of the first item whose ListPosition is greater than the new one,
		/// which keeps an already sorted list sorted. With positions [1,3,3,5] and a new item at 3,
		/// the loop passes 1, 3 and 3 (index becomes 3) and stops at 5, so the item is inserted at
		/// index 3.
		/// </summary>
		private int FindInsertPosition(ModuleItem item)
		{
			int index = 0;
			foreach (ModuleItem curItem in this.Items)
			{
				if (curItem.ListPosition.CompareTo(item.ListPosition) > 0)
					break;
				
				++index;
			}

			return index;
		}
		
		/// <summary>
		/// A missing or unreadable store is replaced by the default file and read again. A second
		/// failure is only logged. MergeModules runs in every case.
		/// </summary>
		private void Load()
		{
			var found = false;

			if (File.Exists(this._path))
			{
				try
				{
					this.ReadStoreFile();
					found = true;
				}
				catch (Exception ex)
				{
					LogFile.Instance.Exception(ex);
				}
			}

			if (!found)
			{
				this.CreateStoreFile();

				try
				{
					this.ReadStoreFile();
				}
				catch (Exception ex)
				{
					LogFile.Instance.Exception(ex);
				}
			}
			
			this.MergeModules();
		}

		/// <summary>
		/// Adds every module from the built-in default list whose guid the store lacks, so new
		/// bundled modules show up in existing installs. These items are placed by Name rather than
		/// ListPosition, and their optional fields are not read here.
		/// </summary>
		private void MergeModules()
		{
			var sri = Application.GetResourceStream(new Uri(@"pack://application:,,,/AppCore;component/Resources/DefaultModuleInfoStore.xml", UriKind.Absolute));
			var memStream = new MemoryStream();
			byte[] dataBuffer = new byte[1024];
			int bytesRead = 0;

			while ((bytesRead = sri.Stream.Read(dataBuffer, 0, 1024)) > 0)
				memStream.Write(dataBuffer, 0, bytesRead);

			sri.Stream.Close();
			memStream.Seek(0, SeekOrigin.Begin);

			var doc = new XmlDocument();
			doc.Load(memStream);

			// The store is saved only if the count grew, which avoids rewriting the file on every
			// start.
			int origCount = this.Items.Count;
			
			XmlNode nodes = doc.SelectSingleNode("//modules");
			if (nodes.HasChildNodes)
			{
				foreach (XmlElement node in doc.SelectNodes("//modules//module"))
				{
					var guid = Guid.Parse(node.GetAttribute("guid"));
					
					if (this.ItemWithGuid(guid) == null)
					{
						LogFile.Instance.Info("Discovered new module: " + guid);

						var item = new ModuleItem()
						{
							Guid = Guid.Parse(node.GetAttribute("guid")),
							Name = node.SelectSingleNode("name").InnerXml,
							Path = node.SelectSingleNode("path").InnerXml,
							Type = node.SelectSingleNode("type").InnerXml,
							Version = new Version(node.GetAttribute("version")),
							IsInstalled = Convert.ToBoolean(node.GetAttribute("installed")),
							IsEnabled = Convert.ToBoolean(node.GetAttribute("enabled")),
							CanDisable = Convert.ToBoolean(node.GetAttribute("canDisable")),
							IsUpdateAvailable = Convert.ToBoolean(node.GetAttribute("updateAvailable")),
						};

						// Inserted before the first item whose name sorts after it. With names
						// [Alpha, Delta] and a new item Beta, Alpha compares lower (index 1) and
						// Delta compares higher, so Beta goes at index 1. String.CompareTo uses
						// the current culture.
						var index = 0;
						foreach (ModuleItem curItem in this.Items)
						{
							if (curItem.Name.CompareTo(item.Name) > 0)
								break;
							
							++index;
						}
						
						// insert the item
						this.InsertItem(index, item);
					}
				}
			}

			if (origCount != this.Items.Count)
				this.Save();
		}
		
		/// <summary>
		/// Rewrites the whole file from the current items, including the optional attributes, so
		/// the next ReadStoreFile gets them. Booleans are written as "True"/"False", which
		/// Convert.ToBoolean reads back.
		/// </summary>
		public void Save()
		{
			var doc = new XmlDocument();
			XmlElement allModules = doc.CreateElement("modules");
			doc.AppendChild(allModules);
			
			foreach (ModuleItem item in this.Items)
			{
				var module = doc.CreateElement("module");
				module.SetAttribute("guid", item.Guid.ToString());
				module.SetAttribute("version", item.Version.ToString());
				module.SetAttribute("installed", Convert.ToString(item.IsInstalled));
				module.SetAttribute("enabled", Convert.ToString(item.IsEnabled));
				module.SetAttribute("canDisable", Convert.ToString(item.CanDisable));
				module.SetAttribute("updateAvailable", Convert.ToString(item.IsUpdateAvailable));
				module.SetAttribute("requiresActivation", Convert.ToString(item.RequiresActivation));
				module.SetAttribute("listPosition", Convert.ToString(item.ListPosition));

				XmlElement el;
				el = doc.CreateElement("name");
				el.InnerText = item.Name;
				module.AppendChild(el);

				el = doc.CreateElement("licenseName");
				el.InnerText = item.LicenseName;
				module.AppendChild(el);

				el = doc.CreateElement("path");
				el.InnerText = item.Path;
				module.AppendChild(el);
				
				el = doc.CreateElement("type");
				el.InnerText = item.Type;
				module.AppendChild(el);
				
				allModules.AppendChild(module);
			}
			
			doc.Save(this._path);
		}

		/// <summary>
		/// Moves each file that sits directly inside path\folderName up into path, deleting any
		/// file of the same name first. Sub-folders are not moved, and the caller's non-recursive
		/// Directory.Delete needs the folder to be empty afterwards.
		/// </summary>
		static void MoveFiles(string path, string folderName)
		{
			foreach (var file in Directory.EnumerateFiles(Path.Combine(path, folderName)))
			{
				var targetFile = Path.Combine(path, Path.GetFileName(file));
				if (File.Exists(targetFile))
				{
					LogFile.Instance.Info(String.Format("Deleting file: {0}", targetFile));
					File.Delete(targetFile);
				}
				LogFile.Instance.Info(String.Format("Moving file from {0} to {1}", file, targetFile));
				File.Move(file, targetFile);
			}
		}

		/// <summary>
		/// Resolves the entry against the base folder and accepts it only if the result still lies
		/// under that folder. With base C:\A\AddIns, "Mod\x.dll" resolves to C:\A\AddIns\Mod\x.dll
		/// and passes, while "..\x.dll" resolves to C:\A\x.dll and fails. The appended separator
		/// stops C:\A\AddInsX from matching. Any path exception counts as outside.
		/// </summary>
		private static bool IsInsideFolder(string baseFolder, string entryName)
		{
			try
			{
				string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
				return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// For each module other than SyncCenter, looks for &lt;guid&gt;.zip in that module's
		/// updates folder and extracts it into the add-in root. It then flattens the Native64 and
		/// Native32 folders into the module folder and marks a first-time install as installed and
		/// enabled. The returned list holds every guid whose zip was found, even if extraction
		/// failed.
		/// </summary>
		private List<Guid> UpdateAddIns()
		{
			List<Guid> updated = new List<Guid>();
			// IntPtr.Size is 8 in a 64-bit process, and that decides which native files are kept.
			bool is64Bit = IntPtr.Size == 8;

			foreach(ModuleItem curItem in this.Items)
			{
				if (curItem.Guid != SyncCenter.Constants.MODULE_GUID_SYNC_CENTER)
				{
					Guid guid = curItem.Guid;
					String sourcePath = Path.Combine(UpdateHelper.GetUpdatesFolder(guid), guid.ToString() + ".zip");

					if (File.Exists(sourcePath))
					{
						updated.Add(guid);

						LogFile.Instance.Info("Applying update for module " + curItem.Name);

						try
						{
							// The module folder is the directory part of its relative Path: a Path
							// of "Mod\Mod.dll" gives <add-in root>\Mod.
							string targetPath = Path.Combine(this._addInPath, Path.GetDirectoryName(curItem.Path));

							LogFile.Instance.Info("Update path: " + targetPath);

							if (!Directory.Exists(targetPath))
							{
								LogFile.Instance.Info("Creating module install folder");
								Directory.CreateDirectory(targetPath);
							}

							// delete only those .tmp which could be present
							LogFile.Instance.Info("Deleting temporary files");
							Directory.GetFiles(targetPath, "*.tmp").ToList().ForEach(file => File.Delete(file));

							// sleep here for a second due to this code being called so early and 
							// same folder being used to extract old and new version
							Thread.Sleep(1000);
							
							// extract to folder
							var zip = new Ionic.Zip.ZipFile(sourcePath);
							foreach (var e in zip.Entries)
							{
								// extract only for 32-bit or 64-bit
								if (e.FileName.Contains("Native32") && is64Bit)
									continue;
								if (e.FileName.Contains("Native64") && !is64Bit)
									continue;

								if (!IsInsideFolder(this._addInPath, e.FileName))
								{
									LogFile.Instance.Error("Skipping zip entry outside add-in folder: " + e.FileName);
									continue;
								}

								LogFile.Instance.Info("Extracting file: " + e);
								try
								{
									// Entries are extracted relative to the add-in root rather
									// than targetPath. The Native folders are only found below
									// when entry names start with the module's folder. A failing
									// entry is logged and extraction carries on with the next one.
									e.Extract(this._addInPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
								}
								catch (Exception exc)
								{
									LogFile.Instance.Exception(exc);
								}
							}

							// We need to close the zip here to free up the folder so we can move the Native64 and Native32
							zip.Dispose();

							// move Native64 files from sub-folder
							if (Directory.Exists(Path.Combine(targetPath, "Native64")))
							{
								MoveFiles(targetPath, "Native64");
								Directory.Delete(Path.Combine(targetPath, "Native64"));
							}
							// move Native32 files from sub-folder
							if (Directory.Exists(Path.Combine(targetPath, "Native32")))
							{
								MoveFiles(targetPath, "Native32");
								Directory.Delete(Path.Combine(targetPath, "Native32"));
							}

							// set the module to active if it has never been installed
							if (curItem.IsInstalled == false)
							{
								curItem.IsInstalled = true;
								curItem.IsEnabled = true;
							}
							
						}
						catch (Exception exc)
						{
							LogFile.Instance.Exception(exc);
						}
						finally
						{
							// The zip is deleted whether or not extraction succeeded, so the next
							// Start does not apply it again.
							try
							{
								File.Delete(sourcePath);
							}
							catch (Exception exc)
							{
								LogFile.Instance.Exception(exc);
							}
						}
					}
				}
			}

			return updated;
		}
		
		/// <summary>
		/// Same lookup as ItemWithGuid but returns null without logging.
		/// </summary>
		public string NameForModuleGuid(Guid moduleGuid)
		{
			foreach (ModuleItem item in this.Items)
			{
				if (item.Guid == moduleGuid)
					return item.Name;
			}

			return null;
		}
			
		/// <summary>
		/// AddInStore.Update rebuilds the pipeline cache, and its returned warnings are logged.
		/// Each enabled module with a path is then activated and started and asked to prepare its
		/// UI. A module that needs activation but is not activated, or that throws, is disabled in
		/// memory only; this method does not save, so the change persists only if a later Save
		/// runs.
		/// </summary>
		internal void LoadAddIns()
		{
			// First thing's first. Update the pipeline.
			string[] results = AddInStore.Update(this._pipelinePath);
			foreach (var result in results)
			{
				LogFile.Instance.Info(result);
			}

			foreach (ModuleItem item in this.Items)
			{
				try
				{
					// Item path can be empty which needs to be handled properly by not loading item
					// Item can also be disabled manually
					if (string.IsNullOrEmpty(item.Path) || !item.IsEnabled)
						continue;

					if (item.RequiresActivation && !ActivationSettings.Instance.IsModuleActivated(item.Guid))
					{
						item.IsEnabled = false;
						continue;
					}

					LogFile.Instance.Info("Loading module " + item.Name + " from " + item.Path);
					
					Stopwatch watch = new Stopwatch();
					watch.Start();
					LoadAndStartAddIn(item);
					LogFile.Instance.Info("ModuleLoadStartMS:" + watch.ElapsedMilliseconds);

					watch = new Stopwatch();
					watch.Start();
					item.Module.PerformAction("prepareUi", null, null);
					LogFile.Instance.Info("ModulePrepareUIMS:" + watch.ElapsedMilliseconds);
				}
				catch (Exception exc)
				{
					LogFile.Instance.Exception(exc);
					LogFile.Instance.Error(String.Format("Failed to load module {0} so disabling it", item.Guid));
					item.IsEnabled = false;
				}
			}
		}

		private IModule LoadAndStartAddIn(ModuleItem moduleItem)
		{
			string relPath = moduleItem.Path;
			string typeName = moduleItem.Type;
			// FindAddIn searches the module's add-in file for the stored type name. Indexing [0]
			// throws when nothing matches, and the callers catch that.
			AddInToken token = AddInStore.FindAddIn(typeof (IModule), _pipelinePath, Path.Combine(this._addInPath, relPath), typeName)[0];

			// Activate with a security level loads the add-in in its own application domain.
			IModule module = token.Activate<IModule>(AddInSecurityLevel.FullTrust);

			// Name, version and icon are taken from the running module, so they replace what the
			// store file or release list held.
			moduleItem.Name = module.ModuleName;
			moduleItem.Version = module.ModuleVersion;
			moduleItem.ModuleImageBytes = module.ModuleIcon;

			// "start" runs on the UI thread with this store as the callback. Module is assigned
			// only after start returns, so a start that throws leaves the item's previous Module
			// in place.
			this._mainThreadDispatcher.Invoke(
				new Action(() =>
				{
					module.PerformAction("start", null, this);
				})
			);
				
			moduleItem.Module = module;
			return module;
		}
		
		/// <summary>
		/// Asks the module for its foreground UI and shows it under MODULE_UI_ID, logging the time
		/// taken. An unknown guid or an unloaded module throws, and the exception is only logged.
		/// </summary>
		public void ShowModule(Guid moduleGuid)
		{
			try
			{
				Stopwatch watch = new Stopwatch();
				watch.Start();

				var item = this.ItemWithGuid(moduleGuid);
				var mw = (MainWindow)App.Current.MainWindow;
				var ui = item.Module.PerformAction("foreground", null, this) as FrameworkElement;
				mw.GetPagesManager().PresentInForeground(ui, MODULE_UI_ID);

				LogFile.Instance.Info("ModuleShowUIMS:" + watch.ElapsedMilliseconds);
			}
			catch (Exception exc)
			{
				LogFile.Instance.Exception(exc);
			}
		}


		#region SyncCenter API
		
		/// <summary>
		/// Looks the module up through App.ModuleCollection; an unknown guid throws, which is
		/// caught and reported as false.
		/// </summary>
		public bool ModuleIsEnabled(Guid moduleGuid)
		{
			try
			{
				return App.ModuleCollection.ItemWithGuid(moduleGuid).IsEnabled;
			}
			catch (Exception exc)
			{
				LogFile.Instance.Exception(exc);
				return false;
			}
		}

		/// <summary>
		/// Runs synchronously on the UI thread. IsEnabled is changed and saved only when the start
		/// or stop succeeded, but ItemsChanged is raised in every case.
		/// </summary>
		public void SetModuleEnabled(Guid moduleGuid, bool enabled)
		{
			this._mainThreadDispatcher.Invoke(
				new Action(() => 
				{
					try
					{
						var item = App.ModuleCollection.ItemWithGuid(moduleGuid);

						if (enabled)
						{
							if (App.ModuleCollection.StartModule(moduleGuid))
							{
								item.IsEnabled = true;
								App.ModuleCollection.Save();
							}
						}
						else
						{
							if (App.ModuleCollection.StopModule(moduleGuid))
							{
								item.IsEnabled = false;
								App.ModuleCollection.Save();
							}
						}

						// With the way the ModulesControl binds this we need to signal the collection needs reordering
						this.OnChanged(new EventArgs());
					}
					catch (Exception exc)
					{
						LogFile.Instance.Exception(exc);
					}
				})
			);

		}

		/// <summary>
		/// Returns true once the add-in is activated and started. It does not set IsEnabled;
		/// SetModuleEnabled does that.
		/// </summary>
		public bool StartModule(Guid moduleGuid)
		{
			try
			{
				var item = App.ModuleCollection.ItemWithGuid(moduleGuid);
				this.LoadAndStartAddIn(item);

				return true;
			}
			catch (Exception exc)
			{
				LogFile.Instance.Exception(exc);
				return false;
			}
		}

		/// <summary>
		/// Returns true even for an unknown guid or a module that was never loaded. item.Module
		/// stays set after "stop".
		/// </summary>
		public bool StopModule(Guid moduleGuid)
		{
			try
			{
				var item = App.ModuleCollection.ItemWithGuid(moduleGuid);
				
				if (item != null)
				{
					// Stop the module
					this._mainThreadDispatcher.Invoke(
						new Action(() =>
						{
							if (item.Module != null)
							{
								item.Module.PerformAction("stop", null, this);
							}
						})
					);
				}

				return true;
			}
			catch (Exception exc)
			{
				LogFile.Instance.Exception(exc);
				return false;
			}

		}
		#endregion


		#region Module Callback API

		/// <summary>
		/// Only acts when App.ForegroundActive is false. The UI is built later by BeginInvoke, so
		/// true is returned before the module has produced its page, and errors inside that
		/// callback are not caught here.
		/// </summary>
		private bool PerformActionForeground(Guid moduleGuid, string actionCode, string actionExtras)
		{
			if (!App.ForegroundActive)
			{
				var item = this.ItemWithGuid(moduleGuid);

				this._mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal,
					new Action(() =>
					{
						var ui = item.Module.PerformAction(actionCode, actionExtras, this) as FrameworkElement;
						var mw = (MainWindow)App.Current.MainWindow;
						mw.GetPagesManager().PresentInForeground(ui, MODULE_UI_ID);

					})
				);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Extras are "width,height", clamped to 340–1024 and 440–768: "300,900" becomes 340 by
		/// 768. Null extras are ignored, and true is returned even when parsing fails.
		/// </summary>
		private bool PerformActionWindowSize(Guid moduleGuid, string actionCode, string actionExtras)
		{
			this._mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal,
				new Action(() =>
				{
					if (actionExtras != null)
					{
						try
						{
							var values = actionExtras.Split(new char[] { ',' });
							int width = int.Parse(values[0]);
							int height = int.Parse(values[1]);
							if (width < 340)
								width = 340;
							if (height < 440)
								height = 440;
							if (width > 1024)
								width = 1024;
							if (height > 768)
								height = 768;

							var mw = (MainWindow)App.Current.MainWindow;
							mw.AnimateWindowSize(width, height);
						}
						catch (Exception exc)
						{
							LogFile.Instance.Exception(exc);
						}
					}
				})
			);

			return true;
		}

		/// <summary>
		/// Shows a "Sending" page synchronously, then sends on a background thread so the UI stays
		/// responsive. AutoSync is stopped around the send. The result goes back to the UI thread
		/// through OnSyncCompleted, and the thread is a background thread so it does not keep the
		/// process alive.
		/// </summary>
		private bool PerformActionSendActivity(Guid moduleGuid, string actionCode, string actionExtras)
		{
			this._mainThreadDispatcher.Invoke(
				new Action(() =>
				{
					var wc = new Common.WaitControl();
					wc.UpdateMessage("Sending");
					var mw = (MainWindow)App.Current.MainWindow;
					mw.GetPagesManager().PresentInForeground(wc);
				})
			);

			var thread = new Thread(new ThreadStart(() => 
			{
				AutoSync.Instance.Stop();
				var errorCode = GatewayClient.SendToGateway();
				AutoSync.Instance.Start();
				this._mainThreadDispatcher.Invoke(new Action(() => 
				{
					this.OnSyncCompleted(errorCode);
				}));

			}));

			thread.IsBackground = true;
			thread.Name = "HttpThread";
			thread.Start();

			return true;
		}

		/// <summary>
		/// Removes the "Sending" page first, then reports the result. On failure the user also gets
		/// a prompt with the message for the error code.
		/// </summary>
		private void OnSyncCompleted(int errorCode)
		{
			var mw = (MainWindow)App.Current.MainWindow;
			mw.GetPagesManager().DismissForeground();

			if (errorCode == Constants.ERROR_NONE)
			{
				App.NotificationCollection.Add(NotificationItem.Create(SyncCenter.Constants.MODULE_GUID_SYNC_CENTER, SyncCenter.Constants.NOTIFICATION_KIND_INFO, "Successfully synced with Cloud Service"));
			}
			else
			{
				var message = Misc.ErrorMessageForCode(errorCode);
				var mainWindow = (MainWindow)App.Current.MainWindow;
				mainWindow.GetPagesManager().PresentPrompt(message, false, null);
				App.NotificationCollection.Add(NotificationItem.Create(SyncCenter.Constants.MODULE_GUID_SYNC_CENTER, SyncCenter.Constants.NOTIFICATION_KIND_ERROR, "Failed to sync with Cloud Service. " + message));
			}
		}

		/// <summary>
		/// Code "failure" maps to an error notification and every other code to info. A null list
		/// adds nothing.
		/// </summary>
		private void StoreMessages(Guid moduleGuid, IList<ModuleMessage> messages)
		{
			if (messages != null)
			{
				foreach (var m in messages)
				{
					int type = Constants.NOTIFICATION_KIND_INFO;
					switch (m.Code)
					{
						case "failure":
							type = Constants.NOTIFICATION_KIND_ERROR;
							break;
					}

					App.NotificationCollection.Add(NotificationItem.Create(moduleGuid, type, m.Text));
				}
			}
		}

		/// <summary>
		/// The work is queued and true is returned at once. Only "foreground" and "messages" have
		/// any effect; other action codes are accepted without action.
		/// </summary>
		public bool ActionCompleted(Guid moduleGuid, string actionCode, string resultCode, IList<ModuleMessage> messages)
		{
			// because calls on controls from the module can be asynchronous
			// and a call to dismissforeground can come at the same time controls are being added or removed
			this._mainThreadDispatcher.BeginInvoke(DispatcherPriority.Normal,
				new Action(() =>
				{
					// Foreground actions are concluded and any messages that are stored should be added to the log
					if (actionCode == "foreground")
					{
						AppSettings.Instance.ActiveModuleGuid = null;
						StoreMessages(moduleGuid, messages);
						var mw = (MainWindow)App.Current.MainWindow;
						mw.GetPagesManager().DismissForeground(MODULE_UI_ID);
					}

					// Messages can also be submitted on their own
					if (actionCode == "messages")
					{
						StoreMessages(moduleGuid, messages);
					}
				})
			);

			return true;
		}

		/// <summary>
		/// Sends each known action code to its handler and returns that handler's result. Unknown
		/// codes are logged and return false.
		/// </summary>
		public bool RequestAction(Guid moduleGuid, string actionCode, string actionExtras)
		{
			bool retVal;
			switch (actionCode)
			{
				// Bring the module to the foreground
				case "foreground":
					retVal = this.PerformActionForeground(moduleGuid, actionCode, actionExtras);
					break;

				case "windowSize":
					retVal = this.PerformActionWindowSize(moduleGuid, actionCode, actionExtras);
					break;

				case "sendActivity":
					retVal = this.PerformActionSendActivity(moduleGuid, actionCode, actionExtras);
					break;

				default:
					LogFile.Instance.Info("Received unknown action request: " + moduleGuid + ", " + actionCode);
					retVal = false;
					break;
			}

			return retVal;
		}
		
		/// <summary>
		/// "activity" data is decoded as UTF-8 XML and stored for the next gateway send. Unknown
		/// codes are logged, yet the method returns true in every case.
		/// </summary>
		public bool SetData(Guid moduleGuid, string dataCode, byte[] data)
		{
			switch (dataCode)
			{
				case "activity":
					XmlStore.Instance.AddActivityXml(moduleGuid, Encoding.UTF8.GetString(data));
					AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "FeatureUsage", "Activity-Collect", null);
					break;
				// format: Category,Action,Label[,Value];
				case "analytics":
					SendAnalytics(Encoding.UTF8.GetString(data));
					break;
				default:
					LogFile.Instance.Error("Invalid data code '" + dataCode + "' for '" + moduleGuid + "' in ModuleStore.SetData");
					break;
			}
			return true;
		}

		/// <summary>
		/// Returns the requested value as UTF-8 bytes, or null when the setting is unset or the
		/// code is unknown. gatewayDeviceId maps to ConnectToken, and gatewayUrl is looked up from
		/// the configured server name.
		/// </summary>
		public byte[] GetData(Guid moduleGuid, string dataCode)
		{
			byte[] retVal = null;
			switch (dataCode)
			{
				case "refresh":
					var doc = XmlStore.Instance.GetRefreshXml();
					if (doc != null)
						retVal = Encoding.UTF8.GetBytes(doc.InnerXml);
					break;
			
				case "gatewayUsername":
					{
						if (AppSettings.Instance.GatewayUsername != null)
							retVal = Encoding.UTF8.GetBytes(AppSettings.Instance.GatewayUsername);
					}
					break;
			
				case "gatewayPassword":
					{
						if (AppSettings.Instance.GatewayPassword != null)
							retVal = Encoding.UTF8.GetBytes(AppSettings.Instance.GatewayPassword);
					}
					break;
			
				case "gatewayDeviceId":
					{
						if (AppSettings.Instance.ConnectToken != null)
							retVal = Encoding.UTF8.GetBytes(AppSettings.Instance.ConnectToken);
					}
					break;
			
				case "gatewayNickname":
					{
						if (AppSettings.Instance.GatewayNickname != null)
							retVal = Encoding.UTF8.GetBytes(AppSettings.Instance.GatewayNickname);
					}
					break;
			
				case "gatewayUrl":
					{
						if (WebService.GetUrlForServer(AppSettings.Instance.GatewayServer) != null)
							retVal = Encoding.UTF8.GetBytes(WebService.GetUrlForServer(AppSettings.Instance.GatewayServer));
					}
					break;
			
				default:
					LogFile.Instance.Warning("ModuleStore: Request for unknown data code: " + dataCode);
					break;
			}
			
			return retVal;
		}

		#endregion

	}
}
