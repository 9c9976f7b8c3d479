/*
 * Exercises the mobile data layer against a real SQL Server Compact file. A collection fixture
 * moves the current directory into a new temp folder and starts the DataContext singleton once
 * with a Settings object, and every class in the "DataContext" collection shares that database.
 * Tests insert entities through their InsertNew factories, call Start again to reload the lists
 * from the file, and fetch by GUID to compare what came back. Because the database is shared,
 * tests look rows up by the GUIDs they created and, where they count, check only a lower bound.
 */
using System;
using System.Collections;
using System.Data.SqlServerCe;
using System.IO;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using Xunit;

namespace MobileData.Tests
{
    /// <summary>
    /// ISettings holder handed to DataContext.Start; the tests leave every property at its default,
    /// Guid.Empty or zero.
    /// </summary>
    public class Settings : ISettings
    {
        public Guid EmployeeGuid { get; set; }
        public int EmployeeLanguage { get; set; }
        public int EmployeeShow { get; set; }
        public int JobsiteShow { get; set; }
        public int ActivityShow { get; set; }
        public int EquipmentShow { get; set; }
        public int EmployeeDisplayOrder { get; set; }
    }

    /// <summary>
    /// DataContext keeps its database at "\Application Data\Mitato\AppData.sdf", which on Linux is a folder of that
    /// name below the current directory: the tests run in a temp folder, removed after.
    /// </summary>
    public class DataContextFixture : IDisposable
    {
        /// <summary>
        /// A field initializer runs before the constructor body, so this holds the directory from
        /// before the fixture changes it, for Dispose to restore.
        /// </summary>
        private readonly string _oldDirectory = Environment.CurrentDirectory;

        public DataContextFixture()
        {
            // A random name under the temp path gives each run a folder of its own, with no
            // database from an earlier run in it.
            Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Folder);
            // Order matters: Start comes after this line, so the database is created inside the
            // temp folder and goes away when Dispose deletes the folder.
            Environment.CurrentDirectory = Folder;
            Settings = new Settings();
            // The result is kept, not asserted, so a failed start shows up as a failing test
            // rather than as an exception in the fixture constructor.
            Started = DataContext.Instance.Start(Settings);
        }

        public string Folder { get; private set; }
        public Settings Settings { get; private set; }
        public bool Started { get; private set; }

        /// <summary>
        /// The working directory is restored before its folder is deleted. The log file is cleared
        /// too, so lines written here do not carry over into other test classes.
        /// </summary>
        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
            Directory.Delete(Folder, true);
            LogFile.Instance.Delete();
        }
    }

    /// <summary>
    /// Binds the fixture to the collection name: xUnit builds one DataContextFixture for all
    /// classes marked [Collection("DataContext")] and does not run them in parallel with each
    /// other.
    /// </summary>
    [CollectionDefinition("DataContext")]
    public class DataContextCollection : ICollectionFixture<DataContextFixture>
    {
    }

    [Collection("DataContext")]
    public class DataContextTests
    {
        private readonly DataContextFixture _fixture;

        public DataContextTests(DataContextFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Each address gets a fresh GUID. Location is the XML text that Jobsite reads its latitude
        /// and longitude from; it is null where no position is needed.
        /// </summary>
        private static Address NewAddress(string location)
        {
            Address address = new Address();
            address.Guid = Guid.NewGuid();
            address.City = "Springfield";
            address.Location = location;
            return address;
        }

        [Fact]
        public void CreatesDatabaseStoresAnEmployeeAJobsiteAndAPunchAndReadsThemBack()
        {
            Assert.True(_fixture.Started);
            // The connection string is expected to be "Data Source=" followed by the file path, so
            // cutting off that prefix leaves the path to check on disk.
            Assert.True(File.Exists(DataContext.Instance.ConnectionString.Substring("Data Source=".Length)));

            // The PIN is stored Base64-encoded. FetchWithPin is later given the plain "1234" and
            // must find this same employee.
            Employee employee = Employee.InsertNew(null, "Ann", "Marie", "Lee", null, "42", Misc.Base64Encode("1234"),
                new DateTime(2009, 4, 1), DateTime.MinValue, 1, "night shift", new ContactInformation(), NewAddress(null),
                null, Guid.Empty, new byte[] { 1, 2, 3 });
            Jobsite site = Jobsite.InsertNew(null, "North Yard", "Bob", "Y-7", null, Guid.Empty, new ContactInformation(), NewAddress("<latitude>45.5</latitude><longitude>-122.25</longitude>"), null);
            DateTime touch = new DateTime(2010, 3, 5, 14, 7, 9);
            KnownEvent punch = KnownEvent.InsertNew(null, employee.Guid, employee.Guid, site.Guid, Constants.GUID_CLOCK_OUT,
                null, touch, "<gps>here</gps>", Guid.Empty);

            // Start again: every list is read back from the file through TableDirect.
            Assert.True(DataContext.Instance.Start(_fixture.Settings));

            Employee e = (Employee)DataContext.Instance.FetchEntityWithGuid("Employee", employee.Guid);
            Assert.Equal("Ann", e.FirstName);
            Assert.Equal("Lee", e.LastName);
            Assert.Equal("42", e.IdNumber);
            Assert.Equal(1, e.Language);
            // A freshly inserted employee is expected to stay marked as edited even after the
            // reload, so the flag survives the trip through the file.
            Assert.True(e.IsEdited());
            bool anyPins;
            // Assert.Same, not Equal: the PIN lookup must return the very instance that
            // FetchEntityWithGuid returned from the reloaded list.
            Assert.Same(e, Employee.FetchWithPin("1234", out anyPins));

            Jobsite s = (Jobsite)DataContext.Instance.FetchEntityWithGuid("Jobsite", site.Guid);
            Assert.Equal("North Yard", s.Name);
            // 45.5 and -122.25 are exact in binary, so comparing the doubles needs no tolerance.
            Assert.Equal(45.5, s.Latitude);
            Assert.Equal(-122.25, s.Longitude);

            KnownEvent k = (KnownEvent)DataContext.Instance.FetchEntityWithGuid("KnownEvent", punch.Guid);
            // The touch time has whole seconds and no fractions, so it compares equal only if
            // storage keeps the time to the second.
            Assert.Equal(touch, k.TouchDate);
            Assert.Equal(employee.Guid, k.EmployeeGuid);
            Assert.Equal(site.Guid, k.JobsiteGuid);
            Assert.Equal(Constants.GUID_CLOCK_OUT, k.ActivityGuid);
            Assert.Equal("<gps>here</gps>", k.Location);
        }

        [Fact]
        public void MarksPunchesSentAndErasesOnlyOldSentOnes()
        {
            Guid who = Guid.NewGuid();
            // Punches 30 and 2 days old for the same employee. SetEntityAsSentAndReadOnly runs
            // after both exist, and oldUnsent is inserted only after that call, so it is expected
            // to remain unsent.
            KnownEvent oldSent = KnownEvent.InsertNew(null, who, who, Guid.Empty, Guid.NewGuid(), null, DateTime.Now.AddDays(-30), null, Guid.Empty);
            KnownEvent recentSent = KnownEvent.InsertNew(null, who, who, Guid.Empty, Guid.NewGuid(), null, DateTime.Now.AddDays(-2), null, Guid.Empty);
            DataContext.Instance.SetEntityAsSentAndReadOnly("KnownEvent");
            KnownEvent oldUnsent = KnownEvent.InsertNew(null, who, who, Guid.Empty, Guid.NewGuid(), null, DateTime.Now.AddDays(-30), null, Guid.Empty);
            Assert.True(oldSent.IsSent());
            Assert.False(oldUnsent.IsSent());

            // EraseOldData(false) must drop the 30-day-old sent punch but keep the 2-day-old sent
            // one and the old unsent one, so its cutoff falls between 2 and 30 days. Start then
            // reloads, so the checks read the file and not the lists in memory.
            DataContext.Instance.EraseOldData(false);
            Assert.True(DataContext.Instance.Start(_fixture.Settings));

            Assert.Null(DataContext.Instance.FetchEntityWithGuid("KnownEvent", oldSent.Guid));
            KnownEvent kept = (KnownEvent)DataContext.Instance.FetchEntityWithGuid("KnownEvent", recentSent.Guid);
            Assert.True(kept.IsSent() && kept.IsReadOnly());
            Assert.NotNull(DataContext.Instance.FetchEntityWithGuid("KnownEvent", oldUnsent.Guid));
        }

        [Fact]
        public void UnsentPunchesAreSentAsRawEventsOfOneSessionPerCreator()
        {
            // Four distinct GUIDs, so each can be found in its own place in the XML: creator in
            // the session attribute, employee as entityID, site as locationID, equipment as
            // equipGuid.
            Guid creator = Guid.NewGuid(), employee = Guid.NewGuid(), site = Guid.NewGuid(), equipment = Guid.NewGuid();
            KnownEvent punch = KnownEvent.InsertNew(null, creator, employee, site, Guid.NewGuid(),
                new ArrayList { equipment }, new DateTime(2010, 3, 5, 14, 7, 9), null, Guid.Empty);

            ArrayList employees = new ArrayList(), sites = new ArrayList(), activities = new ArrayList(), equipments = new ArrayList();
            int count;
            // The call fills the four lists with the GUIDs the sent punches refer to, and sets
            // count. Count is checked only as at least one, because punches from other tests in
            // the shared database may also be unsent.
            string xml = KnownEvent.GetKnownEventsToSendXml(new Version(1, 2), "Tom's <phone>", employees, sites, activities, equipments, out count);

            Assert.Contains(punch.ToXml(), xml);
            Assert.Contains("<rawEvent date=\"2010-03-05T14:07:09\"><entityID>" + employee + "</entityID><locationID>" + site + "</locationID>", punch.ToXml());
            Assert.Contains("<equipGuid>" + equipment + "</equipGuid>", punch.ToXml());
            Assert.Contains("createdByGuid=\"" + creator + "\"", xml);
            // The device name is XML-escaped, so the apostrophe and the angle brackets become
            // &apos;, &lt; and &gt;. The version is written as major.minor, here 1.2.
            Assert.Contains("<name>Tom&apos;s &lt;phone&gt;</name><version>1.2</version>", xml);
            // The cast makes the element type object, matching the object[] from
            // ArrayList.ToArray, so the boxed GUID is compared by value.
            Assert.Contains((object)employee, employees.ToArray());
            Assert.Contains((object)equipment, equipments.ToArray());
            Assert.True(count >= 1);
        }

        [Fact]
        public void MediaBlobsAreStoredWithAParameterInATableMadeOnFirstUse()
        {
            Guid owner = Guid.NewGuid();
            // The bytes 250 and 255 check that high byte values come back unchanged.
            byte[] photo = { 0, 1, 2, 250, 255 };

            Media.Set(null, new ArrayList { photo }, owner, (int)MediaKind.Equipment);

            ArrayList read = Media.Get(null, owner, (int)MediaKind.Equipment);
            Assert.Equal(photo, (byte[])Assert.Single(read));
            // The same owner under another MediaKind yields an empty list, so stored media are
            // keyed by kind as well as by owner.
            Assert.Empty(Media.Get(null, owner, (int)MediaKind.FieldNoteAttachment));
        }

        [Fact]
        public void AJobsiteIsSavedWithItsPositionOnADecimalCommaDevice()
        {
            System.Globalization.CultureInfo saved = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Under de-DE, 52.5 is formatted as 52,5. The round trip therefore only passes if the
            // position text is written and read without depending on the thread culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Jobsite site = Jobsite.InsertNew(null, "South Yard", "Eva", "Y-8", null, Guid.Empty, new ContactInformation(),
                    NewAddress("<latitude>52.5</latitude><longitude>13.25</longitude>"), null);

                Assert.True(DataContext.Instance.Start(_fixture.Settings));
                Jobsite s = (Jobsite)DataContext.Instance.FetchEntityWithGuid("Jobsite", site.Guid);
                Assert.Equal(52.5, s.Latitude);
                Assert.Equal(13.25, s.Longitude);
            }
            finally
            {
                // Restored in finally, so later tests on this thread do not run with the German
                // culture even if an assert fails.
                System.Threading.Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void CheckConnectionRefusesAFileThatIsNoDatabase()
        {
            string path = Path.Combine(_fixture.Folder, "broken.sdf");
            // The file exists but holds only text. Opening it as a database is expected to make
            // CheckConnection return false rather than throw.
            File.WriteAllText(path, "this is not a database file, it only has text in it to be long enough......");

            // The real database passes the same call with the same flag, so the false on the next
            // line comes from the file's contents.
            Assert.True(DataContext.CheckConnection(DataContext.Instance.ConnectionString, true));
            Assert.False(DataContext.CheckConnection("Data Source=" + path, true));
        }
    }
}
