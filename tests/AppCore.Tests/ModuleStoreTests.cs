/*
 * Tests ModuleStore in two ways: loading ModuleInfoStore.xml and writing it back, and unpacking an
 * add-in update zip through the private UpdateAddIns step. Each test begins from an emptied
 * SyncCenter folder that holds only the three-module Store file. Tests then either start a store
 * and read it, or change an item, save it, and read the XML or a second store back. The DataFolder
 * collection puts these tests in the same collection as the other data-folder tests, so xunit runs
 * them one after another rather than side by side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml;
using SyncCenter;
using Xunit;

namespace AppCore.Tests
{
	/// <summary>
	/// Under Mono, ModuleStore.Start reads ModuleInfoStore.xml and then stops at the merge with the
	/// built-in default list, which is read through WPF's Application.GetResourceStream (Start logs
	/// the failure). The add-in update step that Start runs next is called directly.
	/// </summary>
	[Collection("DataFolder")]
	public class ModuleStoreTests
	{
		/// <summary>
		/// These two guids match the A and B entries in Store.
		/// </summary>
		static readonly Guid ModuleA = new Guid("11111111-0000-0000-0000-00000000000A");
		static readonly Guid ModuleB = new Guid("11111111-0000-0000-0000-00000000000B");

		static readonly string StorePath = Path.Combine(DataFolder.SyncCenter, "ModuleInfoStore.xml");

		/// <summary>
		/// The listPosition values are 0 for SyncCenter, 5 for A and 2 for B. B has no
		/// requiresActivation attribute and no licenseName element, so it must read back as false
		/// and null.
		/// </summary>
		const string Store =
			"<modules>" +
			"<module guid=\"483F90BF-77D0-4E10-AFD1-826CE46B5DB3\" version=\"1.0.0.0\" installed=\"true\" enabled=\"true\" canDisable=\"false\" updateAvailable=\"false\" listPosition=\"0\"><name>SyncCenter</name><path></path><type></type></module>" +
			"<module guid=\"11111111-0000-0000-0000-00000000000A\" version=\"2.0.0.0\" installed=\"true\" enabled=\"true\" canDisable=\"true\" updateAvailable=\"false\" requiresActivation=\"true\" listPosition=\"5\"><name>A</name><licenseName>LicA</licenseName><path>A/A.dll</path><type>A.Module</type></module>" +
			"<module guid=\"11111111-0000-0000-0000-00000000000B\" version=\"1.2.0.0\" installed=\"false\" enabled=\"false\" canDisable=\"true\" updateAvailable=\"false\" listPosition=\"2\"><name>B</name><path>B/B.dll</path><type>B.Module</type></module>" +
			"</modules>";

		/// <summary>
		/// Xunit creates a new instance for each test, so every test starts with a freshly emptied
		/// folder and this exact file.
		/// </summary>
		public ModuleStoreTests()
		{
			DataFolder.Reset();
			File.WriteAllText(StorePath, Store);
		}

		static ModuleStore StartStore()
		{
			var store = new ModuleStore();
			store.Start();
			return store;
		}

		[Fact]
		public void LoadsInListOrderAndSavesEveryAttribute()
		{
			ModuleStore store = StartStore();

			// The order follows listPosition (0, 2, 5), not the order of the elements in the file.
			Assert.Equal(new[] { "SyncCenter", "B", "A" }, store.Select(m => m.Name).ToArray());
			ModuleItem a = store.ItemWithGuid(ModuleA);
			ModuleItem b = store.ItemWithGuid(ModuleB);
			Assert.True(a.RequiresActivation);
			Assert.Equal("LicA", a.LicenseName);
			Assert.False(b.RequiresActivation);
			Assert.Null(b.LicenseName);
			Assert.Equal(new Version(1, 2, 0, 0), b.Version);

			b.IsUpdateAvailable = true;
			store.Save();

			var doc = new XmlDocument();
			doc.Load(StorePath);
			// XPath matching is case-sensitive and ModuleB prints in lower case. So this finds the
			// element only if Save writes guids in Guid's own format, not in the upper case used
			// in Store.
			var saved = (XmlElement)doc.SelectSingleNode("/modules/module[@guid='" + ModuleB + "']");
			Assert.Equal("True", saved.GetAttribute("updateAvailable"));
			// The attribute was missing from the loaded file but is still written on save, as
			// False.
			Assert.Equal("False", saved.GetAttribute("requiresActivation"));
			Assert.Equal("2", saved.GetAttribute("listPosition"));
			Assert.Equal("B/B.dll", saved.SelectSingleNode("path").InnerText);
			// A new store started from the saved file reads the flag back.
			Assert.True(StartStore().ItemWithGuid(ModuleB).IsUpdateAvailable);
		}

		[Fact]
		public void UpdateExtractsOnlyEntriesInsideTheAddInFolder()
		{
			string updates = Path.Combine(DataFolder.SyncCenter, "Updates");
			Directory.CreateDirectory(updates);
			string zipPath = Path.Combine(updates, ModuleB + ".zip");
			// One entry lies inside B's folder. The other two use "../" paths that would land
			// beside the AddIns folder.
			using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
			{
				foreach (string name in new[] { "B/B.dll", "../escape.txt", "../AddInsOld/x.dll" })
				{
					using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
						writer.Write(name);
				}
			}

			ModuleStore store = StartStore();
			// UpdateAddIns is private, so the test calls it by reflection. It returns the guids of
			// the modules it updated.
			var updated = (List<Guid>)typeof(ModuleStore).GetMethod("UpdateAddIns", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(store, null);

			Assert.Equal(new[] { ModuleB }, updated);
			Assert.True(File.Exists(Path.Combine(DataFolder.SyncCenter, "AddIns", "B", "B.dll")));
			// This is where the "../escape.txt" entry would resolve if it were extracted relative
			// to AddIns.
			Assert.False(File.Exists(Path.Combine(DataFolder.SyncCenter, "escape.txt")));
			Assert.False(Directory.Exists(Path.Combine(DataFolder.SyncCenter, "AddInsOld")));
			// The zip is deleted once its add-in has been applied.
			Assert.False(File.Exists(zipPath));
			// B was neither installed nor enabled in Store, so the update itself sets both flags.
			Assert.True(store.ItemWithGuid(ModuleB).IsInstalled);
			Assert.True(store.ItemWithGuid(ModuleB).IsEnabled);
		}
	}
}
