/*
 * Runs the built AppUpdater.exe as a separate process against a staged working folder and
 * SyncCenter data folder, then checks the files and the module store it leaves behind.
 * InSetAsideFolders moves any existing App and SyncCenter folders out of the way, passes the two
 * paths to the test body, and restores them in a finally block. RunAppUpdater starts the
 * executable, through mono when running on Mono, and waits for it to exit. Before starting the
 * updater, each test writes ModuleInfoStore.xml and an update zip named after CoreGuid.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Ionic.Zip;
using Xunit;

namespace Foundation.Tests
{
    public class AppUpdaterTests
    {
        /// <summary>
        /// Names both the update zip and the module entry in ModuleInfoStore.xml; only this
        /// module's flag is expected to change.
        /// </summary>
        private const string CoreGuid = "483F90BF-77D0-4E10-AFD1-826CE46B5DB3";

        /// <summary>
        /// AppUpdater runs where the build places it, beside SyncCenter.exe in 029's output, whose App folder is set aside
        /// for the run and put back after. It works in CommonApplicationData (/usr/share under Mono, which no variable
        /// moves), so an existing MitaTo/SyncCenter folder is set aside too.
        /// </summary>
        [Fact]
        public void UpdateZipReplacesAppMovesPipelineAndClearsTheUpdateFlag()
        {
            InSetAsideFolders((work, syncCenter) =>
            {
                // A stale file in App that must be gone afterwards shows that App is replaced
                // rather than merged.
                Directory.CreateDirectory(Path.Combine(work, "App"));
                File.WriteAllText(Path.Combine(work, "App", "old.dll"), "old");

                Directory.CreateDirectory(Path.Combine(syncCenter, "Updates"));
                // The old Pipeline file checks that Pipeline is replaced as well, so afterwards
                // only the add-in view from the zip remains.
                Directory.CreateDirectory(Path.Combine(syncCenter, "Pipeline", "AddInViews"));
                File.WriteAllText(Path.Combine(syncCenter, "Pipeline", "AddInViews", "old.dll"), "old");
                string store = Path.Combine(syncCenter, "ModuleInfoStore.xml");
                // The second module, with the empty GUID, must keep updateAvailable="true", which
                // shows that the flag is cleared by GUID and not for every module.
                File.WriteAllText(store, "<modules><module guid=\"" + CoreGuid + "\" updateAvailable=\"true\" />" +
                    "<module guid=\"" + Guid.Empty + "\" updateAvailable=\"true\" /></modules>");
                string update = Path.Combine(syncCenter, "Updates", CoreGuid + ".zip");
                using (var zip = new ZipFile())
                {
                    zip.AddEntry("App/AppCore.dll", "new");
                    // Both native folders are packed; only the one matching the OS bitness is
                    // expected to land directly in App as native.dll, and neither Native folder
                    // may remain.
                    zip.AddEntry("App/Native64/native.dll", "64");
                    zip.AddEntry("App/Native32/native.dll", "32");
                    // App/Pipeline inside the zip is expected to end up under syncCenter/Pipeline
                    // rather than under work/App.
                    zip.AddEntry("App/Pipeline/AddInViews/ModuleAddInViews.dll", "new");
                    zip.Save(update);
                }

                RunAppUpdater(work);

                Assert.False(File.Exists(Path.Combine(work, "App", "old.dll")));
                Assert.Equal("new", File.ReadAllText(Path.Combine(work, "App", "AppCore.dll")));
                // Environment.Is64BitOperatingSystem decides which payload, "64" or "32", is
                // expected.
                Assert.Equal(Environment.Is64BitOperatingSystem ? "64" : "32", File.ReadAllText(Path.Combine(work, "App", "native.dll")));
                // Sorting the full paths ordinally puts AppCore.dll before native.dll; the exact
                // list proves that no other file or folder is left in App.
                Assert.Equal(new[] { Path.Combine(work, "App", "AppCore.dll"), Path.Combine(work, "App", "native.dll") },
                    Directory.GetFileSystemEntries(Path.Combine(work, "App")).OrderBy(entry => entry));
                Assert.Equal(new[] { Path.Combine(syncCenter, "Pipeline", "AddInViews", "ModuleAddInViews.dll") },
                    Directory.GetFiles(Path.Combine(syncCenter, "Pipeline"), "*", SearchOption.AllDirectories));
                var modules = new XmlDocument();
                modules.Load(store);
                Assert.Equal("false", modules.SelectSingleNode("//module[@guid='" + CoreGuid + "']/@updateAvailable").Value);
                Assert.Equal("true", modules.SelectSingleNode("//module[@guid='" + Guid.Empty + "']/@updateAvailable").Value);
                // The update zip is expected to be deleted once it has been applied.
                Assert.False(File.Exists(update));
            });
        }

        /// <summary>
        /// A zip entry that cannot be extracted (here a file already beside AppUpdater.exe, which DotNetZip will not
        /// overwrite) leaves the core marked as needing its update, so it is offered again.
        /// </summary>
        [Fact]
        public void FailedExtractionKeepsTheUpdateFlag()
        {
            InSetAsideFolders((work, syncCenter) =>
            {
                Directory.CreateDirectory(Path.Combine(work, "App"));
                Directory.CreateDirectory(Path.Combine(syncCenter, "Updates"));
                string store = Path.Combine(syncCenter, "ModuleInfoStore.xml");
                File.WriteAllText(store, "<modules><module guid=\"" + CoreGuid + "\" updateAvailable=\"true\" /></modules>");
                using (var zip = new ZipFile())
                {
                    zip.AddEntry("App/AppCore.dll", "new");
                    // An entry at the archive root with the updater's own name clashes with the
                    // existing AppUpdater.exe beside it, so extraction fails.
                    zip.AddEntry("AppUpdater.exe", "new");
                    zip.Save(Path.Combine(syncCenter, "Updates", CoreGuid + ".zip"));
                }

                RunAppUpdater(work);

                var modules = new XmlDocument();
                modules.Load(store);
                // With only one module in the store, the unqualified XPath finds the core module's
                // attribute.
                Assert.Equal("true", modules.SelectSingleNode("//module/@updateAvailable").Value);
            });
        }

        /// <summary>
        /// Runs the test with 029's built App folder and MitaTo/SyncCenter set aside, and puts them back after.
        /// </summary>
        private static void InSetAsideFolders(Action<string, string> test)
        {
            // CommonApplicationData is the machine-wide location the updater works in, so these
            // tests touch real folders there and must restore them.
            string mitaTo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo");
            string syncCenter = Path.Combine(mitaTo, "SyncCenter");
            // A random suffix keeps the set-aside name from colliding with an existing folder or
            // one left by an earlier run.
            string aside = syncCenter + ".test-" + Guid.NewGuid().ToString("N");
            // TrimEnd drops the trailing separator so that Name and Parent start from the
            // configuration folder rather than an empty last segment.
            DirectoryInfo bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // For ROOT/tests/Foundation.Tests/bin/Debug, four parents up give ROOT, so work
            // becomes ROOT/029_SyncCenter/bin/Debug.
            string work = Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "029_SyncCenter", "bin", bin.Name);
            string builtApp = Path.Combine(work, "App"), builtAside = builtApp + ".test-" + Guid.NewGuid().ToString("N");
            string logs = Path.Combine(mitaTo, "Logs");
            // Existence is recorded before anything moves, so cleanup removes only what the test
            // or the updater created.
            bool hadMitaTo = Directory.Exists(mitaTo), hadSyncCenter = Directory.Exists(syncCenter), hadLogs = Directory.Exists(logs);
            bool hadApp = Directory.Exists(builtApp);
            if (hadSyncCenter) Directory.Move(syncCenter, aside);
            if (hadApp) Directory.Move(builtApp, builtAside);
            try
            {
                test(work, syncCenter);
            }
            finally
            {
                // The App folder made by the test is deleted before the original moves back, and
                // SyncCenter is deleted before the set-aside copy returns, because Directory.Move
                // fails when the target exists.
                if (Directory.Exists(builtApp)) Directory.Delete(builtApp, true);
                if (hadApp) Directory.Move(builtAside, builtApp);
                // If MitaTo did not exist, the whole tree is removed, including any Logs folder
                // the updater wrote; otherwise only SyncCenter and a newly created Logs folder are
                // removed.
                if (!hadMitaTo) Directory.Delete(mitaTo, true);
                else
                {
                    if (Directory.Exists(syncCenter)) Directory.Delete(syncCenter, true);
                    if (!hadLogs && Directory.Exists(logs)) Directory.Delete(logs, true);
                }
                if (hadSyncCenter) Directory.Move(aside, syncCenter);
            }
        }

        private static void RunAppUpdater(string work)
        {
            string exe = Path.Combine(work, "AppUpdater.exe");
            // The Mono.Runtime type exists only under Mono, where the exe is passed to the mono
            // launcher with its path quoted.
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : "") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process updater = Process.Start(start))
            {
                // Standard output is drained before waiting so the child cannot block on a full
                // pipe; the 60-second wait fails the test if the updater hangs.
                updater.StandardOutput.ReadToEnd();
                Assert.True(updater.WaitForExit(60000));
            }
        }
    }
}
