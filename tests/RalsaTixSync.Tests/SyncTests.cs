/*
 * Runs the app's Synchronizer against a local GatewayServer that answers from files in the
 * fixture's DataFolder, then checks what the database, settings, sync log, update screens and
 * reader collection hold. SyncFixture snapshots the Prefs registry values, starts the server on a
 * free loopback port, points AppSettings at its ServiceUrl and starts DataContext. Dispose, or a
 * failed start, puts the directory and registry back. All tests share that fixture, so most tests
 * that rewrite a data file or set a licence flag put it back in finally. SyncTests implements
 * SynchronizerDelegate, whose SynchronizerSyncComplete hands back each sync's response code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using Microsoft.Win32;
using JobClockDevice;
using RalsaTix;
using RalsaTix.Controls;
using RalsaTix.Forms;
using RalsaTix.Net;
using Resco.Controls.AdvancedList;
using SyncGatewayServer;
using Xunit;
using ClockStandIn = JobClockDevice.JobClock;

namespace RalsaTixSync.Tests
{
    /// <summary>
    /// RalsaTix as its start leaves it (settings read, database started) with its custom server setting on the
    /// sync server replacement, which answers from a copy of Data/. The database lives below a temp folder made
    /// current; the registry values of RalsaTix's key are put back afterwards.
    /// </summary>
    public class SyncFixture : IDisposable
    {
        private const string PrefsKey = @"Software\Mitato\Mobile\Prefs";
        private readonly string _oldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// This is null when the Prefs key did not exist before the tests, and RestoreRegistry then
        /// leaves the key removed rather than rebuilt.
        /// </summary>
        private readonly Dictionary<string, object> _savedPrefs;

        public SyncFixture()
        {
            // The snapshot is taken before Start changes any setting.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PrefsKey))
                _savedPrefs = key == null ? null : key.GetValueNames().ToDictionary(n => n, n => key.GetValue(n));

            // A constructor that throws yields no fixture, so Dispose is never called for it. The
            // directory and registry are restored here before rethrowing.
            try
            {
                Start();
            }
            catch
            {
                Environment.CurrentDirectory = _oldDirectory;
                RestoreRegistry();
                throw;
            }
        }

        private void Start()
        {
            Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            DataFolder = Path.Combine(Folder, "server");
            Directory.CreateDirectory(DataFolder);
            // Copies the Data folder beside the test assembly, so tests can overwrite the copies
            // and restore them from the originals.
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
                File.Copy(file, Path.Combine(DataFolder, Path.GetFileName(file)));
            Environment.CurrentDirectory = Folder;

            int port;
            // Binding port 0 lets the system pick a free loopback port. The listener stops at once
            // so GatewayServer can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new GatewayServer(string.Format("http://127.0.0.1:{0}/", port), DataFolder);
            Server.Start();

            AppSettings settings = AppSettings.Instance;
            // ClearAll runs first, so no value from an earlier run remains in the settings.
            settings.ClearAll();
            settings.ApplicationName = "RalsaTix";
            settings.ApplicationVersion = typeof(AppSettings).Assembly.GetName().Version;
            settings.ApplicationDpi = 96;
            settings.Email = "office@example.com";
            settings.Password = "secret";
            settings.DeviceNickname = "Truck 7";
            settings.ServerKind = ServerKind.Custom;
            settings.ServerCustomUrl = Server.ServiceUrl;
            // Verify runs on the filled settings before DataContext starts with them.
            settings.Verify();
            DataContext.Instance.Start(settings);
        }

        public string Folder { get; private set; }
        public string DataFolder { get; private set; }
        public GatewayServer Server { get; private set; }

        public void Dispose()
        {
            // The database is stopped before Directory.Delete removes the folder it lives in.
            Server.Dispose();
            DataContext.Instance.Stop();
            Environment.CurrentDirectory = _oldDirectory;
            Directory.Delete(Folder, true);
            LogFile.Instance.Delete();
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Response.xml"));
            RestoreRegistry();
        }

        private void RestoreRegistry()
        {
            // Removes the whole Mobile subtree, with no error when it is absent. It then writes
            // the saved Prefs values back or, with none saved, deletes the parent key if it is
            // left empty.
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Mitato\Mobile", false);
            if (_savedPrefs != null)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PrefsKey))
                    foreach (KeyValuePair<string, object> value in _savedPrefs)
                        key.SetValue(value.Key, value.Value);
            }
            else
            {
                using (RegistryKey mitato = Registry.LocalMachine.OpenSubKey(@"Software\Mitato"))
                    if (mitato != null && mitato.SubKeyCount == 0 && mitato.ValueCount == 0)
                        Registry.LocalMachine.DeleteSubKey(@"Software\Mitato");
            }
        }
    }

    /// <summary>
    /// Every class in the Sync collection shares one SyncFixture, and so one database and one
    /// server copy.
    /// </summary>
    [CollectionDefinition("Sync")]
    public class SyncCollection : ICollectionFixture<SyncFixture>
    {
    }

    [Collection("Sync")]
    public class SyncTests : SynchronizerDelegate
    {
        private static readonly Guid Ann = new Guid("6E0B3C4A-1F2D-4B5A-9C11-0A1B2C3D4E01");
        private static readonly Guid Bob = new Guid("6E0B3C4A-1F2D-4B5A-9C11-0A1B2C3D4E02");
        private static readonly Guid NorthYard = new Guid("6E0B3C4A-1F2D-4B5A-9C11-0A1B2C3D4F01");
        private static readonly Guid Framing = new Guid("6E0B3C4A-1F2D-4B5A-9C11-0A1B2C3D4A01");

        private readonly SyncFixture _fixture;
        /// <summary>
        /// This stays null until SynchronizerSyncComplete reports. Sync clears it before each run,
        /// so the wait sees only that run's result.
        /// </summary>
        private int? _responseCode;

        public SyncTests(SyncFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Keeps only the response code, which the tests read as 0 for success and 103 for the
        /// malformed refresh.
        /// </summary>
        public void SynchronizerSyncComplete(int responseCode, int syncPhase, string messageText)
        {
            _responseCode = responseCode;
        }

        /// <summary>Runs RalsaTix's own Synchronizer (events and field notes, as SyncForm does) to its end.</summary>
        private int Sync()
        {
            Synchronizer synchronizer = new Synchronizer(true, true);
            synchronizer.Delegate = this;
            _responseCode = null;
            synchronizer.Sync();
            WaitFor(() => _responseCode.HasValue);
            return _responseCode.Value;
        }

        /// <summary>
        /// Pumps the message loop on the test thread with Application.DoEvents between checks,
        /// since the forms shown here live on that thread. After 60 s it checks once more and fails
        /// if the condition is still false.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(60);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The copy in DataFolder is what the server answers from on the next sync.
        /// </summary>
        private void WriteData(string file, string xml)
        {
            File.WriteAllText(Path.Combine(_fixture.DataFolder, file), xml);
        }

        /// <summary>The entries of the sync log, as LogListForm lists them.</summary>
        private static List<SyncLogItem> LogItems()
        {
            return new SyncLog().GetItems().Cast<SyncLogItem>().ToList();
        }

        [Fact]
        public void SyncStoresTheRefreshSendsAPunchAndDropsADeactivatedEmployee()
        {
            // First sync: a full refresh of employees, jobsites, cost codes and groups.
            Assert.Equal(0, Sync());
            Employee ann = Employee.Get(Ann);
            Assert.Equal("Lee", ann.LastName);
            Assert.Equal("E100", ann.IdNumber);
            Assert.True(ann.IsSent());
            // The PIN lookup returns the same object as Get; anyPins is not checked.
            Assert.Same(ann, Employee.FetchWithPin("1234", out bool anyPins));
            // Hydrate runs before the address and contact reads.
            ann.Hydrate(null);
            Assert.Equal("Springfield", ann.Address.City);
            Assert.Equal("555-0100", ann.ContactInformation.GetContact("phone").Info);
            Assert.Equal(1, AssignedDevice.GetCount(null, Ann));
            Jobsite site = Jobsite.Get(NorthYard);
            Assert.Equal("North Yard", site.Name);
            Assert.Equal(44.5, site.Latitude);
            Activity framing = Activity.Get(Framing);
            Assert.Equal("Framing", framing.Name);
            Assert.Equal("Estructura", framing.NameSpanish);
            Group crew = DataContext.Instance.FetchGroupWithName("Day crew");
            Assert.Equal(2, crew.BasicEntities.Count);
            Assert.Equal(1, AppSettings.Instance.EmployeeShow);
            // The refresh replaced FULL_REFRESH_DATE with another LastRefreshDate.
            Assert.NotEqual(Constants.FULL_REFRESH_DATE, AppSettings.Instance.LastRefreshDate);
            // The replacement carries no licences: both modes stay off.
            Assert.Equal(0, AppSettings.Instance.EnablePocketClock);
            Assert.Equal(0, AppSettings.Instance.EnableJobClockReader);
            // The sync log has a successful entry that received two employees.
            Assert.Contains(LogItems(), i => i.ResultCode == 0 && i.ReceiveCounts.Employee == 2);

            // A punch made after it goes out with the next sync, is marked sent, and the server holds it.
            DateTime touch = DateTime.Now.AddMinutes(-5);
            // The punch is set five minutes back. The server's Activity packets are searched for a
            // rawEvent with this employee and that time in FormatXml.FormatDateTime form.
            KnownEvent punch = KnownEvent.InsertNew(null, Ann, Ann, NorthYard, Framing, null, touch, null, Guid.Empty);
            Assert.Equal(0, Sync());
            Assert.True(KnownEvent.Get(punch.Guid).IsSent());
            Assert.Contains(_fixture.Server.Activity.SelectMany(packet => packet.Descendants("rawEvent")),
                e => (string)e.Element("entityID") == Ann.ToString() && (string)e.Attribute("date") == FormatXml.FormatDateTime(touch));

            // A refresh that deactivates Bob removes him from the lists and the crew.
            WriteData("employees.xml", "<employees schemaID=\"100\"><employee guid=\"" + Bob + "\" status=\"0\"><firstName>Bob</firstName><lastName>Ray</lastName></employee></employees>");
            Assert.Equal(0, Sync());
            Assert.Null(Employee.Get(Bob));
            Assert.DoesNotContain(DataContext.Instance.FetchEntity("Employee").Cast<Employee>(), e => e.Guid == Bob);
            Assert.NotNull(Employee.Get(Ann));
            Assert.Equal(1, DataContext.Instance.FetchGroupWithName("Day crew").BasicEntities.Count);
        }

        [Fact]
        public void AMalformedRefreshIsLoggedAndStoresNothing()
        {
            // A new Guid is used, so no earlier test can have stored this employee.
            Guid cy = Guid.NewGuid();
            DateTime lastRefresh = AppSettings.Instance.LastRefreshDate;
            // Earlier 103 entries are counted first, since the shared log keeps every sync of the
            // run.
            int failures = LogItems().Count(i => i.ResultCode == 103);
            // The employee element is never closed, so the XML is not well formed.
            WriteData("employees.xml", "<employees schemaID=\"100\"><employee guid=\"" + cy + "\"><firstName>Cy</firstName><lastName>Dunn</lastName></employees>");
            try
            {
                Assert.Equal(103, Sync());
                Assert.Null(Employee.Get(cy));
                // A failed refresh leaves LastRefreshDate as it was.
                Assert.Equal(lastRefresh, AppSettings.Instance.LastRefreshDate);
                Assert.Equal(failures + 1, LogItems().Count(i => i.ResultCode == 103));
            }
            finally
            {
                // Restores the original file over the copy even when an assert fails, so the tests
                // that follow see the normal data.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "employees.xml"), Path.Combine(_fixture.DataFolder, "employees.xml"), true);
            }
        }

        [Fact]
        public void TheSyncLogScreensShowEachSync()
        {
            // Makes sure the log has at least one entry.
            Assert.Equal(0, Sync());
            int syncs = LogItems().Count;
            LogListForm form = new LogListForm();
            FormStack.Instance.ShowForm(form);
            AdvancedList list = form.Controls.OfType<AdvancedList>().Single();
            // The list fills after the form shows, so the test waits until it has one row per log
            // entry.
            WaitFor(() => list.DataRows.Count == syncs);

            // A tap on the entry opens its detail.
            typeof(AdvancedList).GetMethod("ClickRow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { 0 });
            // Opening the entry pushes its LogDetailForm onto FormStack.
            LogDetailForm detail = Assert.IsType<LogDetailForm>(FormStack.Instance.Peek());
            // A worker hands the counts to the UI thread; the form is closed only once they are shown.
            Control view = detail.Controls.Find("detailView", true).Single();
            WaitFor(() => view.Visible && view.Controls.Count > 0);
            detail.Close();
            form.Close();
        }

        [Fact]
        public void TheUpdateCheckFindsTheNewerVersionOfTheManifestAndInstallDownloadsItsCab()
        {
            // The 1024 bytes come from i × 7 cast to byte, so the values wrap at 256, and a cut or
            // altered download fails the byte comparison.
            byte[] cab = Enumerable.Range(0, 1024).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(Path.Combine(_fixture.DataFolder, "RalsaTix.cab"), cab);
            // DownloadCab writes beside the app's assembly, and the finally block deletes the file
            // there.
            string local = Path.Combine(Path.GetDirectoryName(typeof(UpdateForm).Assembly.Location), "RalsaTix.cab");
            using (Form owner = new Form())
            {
                owner.Show();
                // Go runs the check with a shown owner form. The UpdateForm it pushes onto
                // FormStack is what the test waits for and drives.
                new UpdateChecker(true, owner).Go();
                WaitFor(() => FormStack.Instance.Peek() is UpdateForm);
                UpdateForm form = (UpdateForm)FormStack.Instance.Peek();
                try
                {
                    // Install's download step (the worker then asks to exit and starts the cab installer).
                    object[] args = { "" };
                    // DownloadCab is non-public. Reflection writes its by-reference string
                    // argument back into args, which holds the downloaded file name after the
                    // call.
                    Assert.True((bool)typeof(UpdateForm).GetMethod("DownloadCab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, args));
                    Assert.Equal("RalsaTix.cab", args[0]);
                    Assert.Equal(cab, File.ReadAllBytes(local));
                }
                finally
                {
                    form.Close();
                    File.Delete(local);
                }
            }
        }

        [Fact]
        public void AManifestWhoseReleaseHasAnEndTagIsRead()
        {
            // The release element has an explicit end tag rather than closing itself. ParseXml,
            // private and static, fills the VersionInfo in args[1], which is read back after the
            // call.
            object[] args = { "<?xml version=\"1.0\" encoding=\"utf-8\"?><versions><release version=\"9.9.0.0\" minversion=\"0.0.0.0\" maxversion=\"99.0.0.0\" filesize=\"1024\" filename=\"RalsaTix.cab\"></release></versions>", new VersionInfo() };
            typeof(UpdateChecker).GetMethod("ParseXml", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, args);
            VersionInfo info = (VersionInfo)args[1];
            Assert.Equal(new Version(9, 9, 0, 0), info.Version);
            Assert.Equal("RalsaTix.cab", info.Filename);
        }

        [Fact]
        public void ALicenceInTheRefreshTurnsItsModeOn()
        {
            // The licence entries in system.xml reach the app in the next sync.
            WriteData("system.xml", "<system><licenses><license application=\"PocketClock\" /><license application=\"Equipment\" /></licenses></system>");
            try
            {
                Assert.Equal(0, Sync());
                Assert.Equal(1, AppSettings.Instance.EnablePocketClock);
                Assert.Equal(0, AppSettings.Instance.EnableJobClockReader);
                // The equipment licence shows up in the employee's ApplicationMask.
                Assert.True(AppModule.HasEquipment(Employee.Get(Ann).ApplicationMask));
            }
            finally
            {
                // Removing the file and writing the flag back as 0 keeps the licence from reaching
                // later tests in the shared fixture.
                File.Delete(Path.Combine(_fixture.DataFolder, "system.xml"));
                AppSettings.Instance.EnablePocketClock = 0;
                AppSettings.Instance.Write();
            }
        }
    
        [Fact]
        public void ACollectionFromAJobClockBecomesASessionThatTheNextSyncSends()
        {
            // Two punches, at 7:00 and 16:00 today, carry the same tag; both must be collected.
            ClockStandIn clock = new ClockStandIn();
            clock.AddPunch(DateTime.Today.AddHours(7), "0100000A1B2C3D00");
            clock.AddPunch(DateTime.Today.AddHours(16), "0100000A1B2C3D00");
            // The current value of that variable is saved here and put back in finally.
            string devices = Environment.GetEnvironmentVariable(JobClockBluetooth.Setting);
            try
            {
                using (JobClockBluetooth radio = new JobClockBluetooth(clock))
                {
                    radio.Start(0);
                    // Reader mode comes with the refresh's licence, as it does on the device.
                    WriteData("system.xml", "<system><licenses><license application=\"JobClockReader\" /></licenses></system>");
                    Assert.Equal(0, Sync());
                    Assert.Equal(1, AppSettings.Instance.EnableJobClockReader);

                    using (Form form = new Form())
                    using (MainMenu menu = new MainMenu())
                    {
                        // The panel is started on the menu and its first item clicked, which
                        // starts the collection the waits below follow.
                        CollectPanel panel = new CollectPanel();
                        form.Controls.Add(panel);
                        form.Show();
                        panel.Start(menu, null);
                        menu.MenuItems[0].PerformClick();
                        // Waits in turn for every punch to be collected, then for ReadForm to
                        // leave FormStack, then for the success text.
                        WaitFor(() => clock.Punches.All(p => p.Collected));
                        WaitFor(() => !(FormStack.Instance.Peek() is ReadForm));
                        // No location has this JobClock assigned: the collection is still reported as a success.
                        WaitFor(() => panel.Controls["labelStatus"].Text == "2 records collected from JobClock " + clock.SerialNumber);
                    }
                }
                // The collection is stored as one Session with the clock's serial number, and
                // Hydrate loads its two events.
                Session session = DataContext.Instance.FetchEntity("Session").Cast<Session>().Single(s => s.JobClockSerialNumber == clock.SerialNumber);
                Assert.Equal(2, session.EventCount);
                session.Hydrate(null);
                Assert.Equal(2, session.RawEvents.Count);

                // The next sync sends the session and marks it sent. The server's packets hold it
                // with both raw events.
                Assert.Equal(0, Sync());
                Assert.True(Session.Get(session.Guid).IsSent());
                XElement sent = _fixture.Server.Activity.SelectMany(packet => packet.Descendants("session"))
                    .Single(e => (string)e.Element("clock").Element("serialNumber") == clock.SerialNumber);
                Assert.Equal(2, sent.Descendants("rawEvent").Count());
            }
            finally
            {
                // Puts the variable, the licence file and the reader flag back for the tests that
                // follow.
                Environment.SetEnvironmentVariable(JobClockBluetooth.Setting, devices);
                File.Delete(Path.Combine(_fixture.DataFolder, "system.xml"));
                AppSettings.Instance.EnableJobClockReader = 0;
                AppSettings.Instance.Write();
            }
        }
    }
}
