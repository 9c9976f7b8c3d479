/*
 * These tests drive the device update end to end against the VKDDevice.VKD object and a local HTTP
 * listener. The constructor moves the existing settings files aside, starts the listener on a free
 * loopback port, starts a thread that records each request body and gives every request the same
 * computer-id reply, and registers the XML dependency module. Dispose stops the listener and the
 * device, deletes what the run wrote and moves the originals back. The first fact builds a refresh
 * document, runs Process and then checks the device's settings, its activity records and the saved
 * activity document. The second fact runs the add-in Synchronizer with no refresh data and checks
 * only its completion message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using garsaTra.Common;
using garsaTra.VKD;
using garsaTra.VKD.Business;
using garsaTra.VKD.Business.Xml;
using garsaTra.VKD.UI;
using MitaTo.DependencyResolution;
using Xunit;

namespace VKD.Tests
{
    /// <summary>
    /// The device update that SyncCenter's add-in runs: SendActivitiesToVKD.Process over the refresh-XML repository
    /// (VKDXmlDependencyModule, registered as the add-in registers it), against the VKD device stand-in, with the
    /// computer id served over HTTP on 127.0.0.1 as the sync service's API gives it. The VKD settings file (under
    /// CommonApplicationData) and the user settings file that the run writes are set aside and put back.
    /// </summary>
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// These fixed ids link the refresh document to the assertions. Framing and Roofing are in
        /// the group, but Retired is not, so the keytab issued for Retired is expected to come back
        /// as returned.
        /// </summary>
        private static readonly Guid EmployeeGuid = new Guid("0A5D0F8E-3C67-4A0B-9B0E-6E2F5B4C1A01");
        private static readonly Guid GroupGuid = new Guid("7C1A9F20-6B0D-4E57-8F33-2D4C8B9E0A02");
        private static readonly Guid Framing = new Guid("B2E4C6A8-1D3F-4B5A-9C7E-0F1A2B3C4D03");
        private static readonly Guid Roofing = new Guid("C3F5D7B9-2E4A-4C6B-8D9F-1A2B3C4D5E04");
        private static readonly Guid Retired = new Guid("D4A6E8CA-3F5B-4D7C-9EAF-2B3C4D5E6F05");
        /// <summary>
        /// The listener serves this id. New serials start at ComputerId &lt;&lt; 32, which is
        /// 0x123400000000 and fills exactly the 12 hex digits that Serial writes.
        /// </summary>
        private const ushort ComputerId = 0x1234;

        /// <summary>
        /// Its SerialNumber goes into the employee's vkd element, so the employee is assigned to
        /// this device.
        /// </summary>
        private readonly VKDDevice.VKD _device = new VKDDevice.VKD();
        private readonly string _settingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "SyncCenter", "VKDSettings.xml");
        private readonly string _aside;
        private readonly string _userSettings = Path.Combine(SystemSettings.UserDataPath, "UserSettings.xml");
        private readonly HttpListener _service = new HttpListener();
        private readonly string _serviceUrl;
        private readonly List<string> _requests = new List<string>();

        public SyncTests()
        {
            _device.Start(0, 0);
            // The random suffix keeps the moved-aside copy from colliding with any existing file.
            _aside = _settingsFile + ".test-" + Guid.NewGuid().ToString("N");
            if (File.Exists(_settingsFile)) File.Move(_settingsFile, _aside);
            // The user settings file gets a fixed ".test" name, which Dispose moves back once it
            // has deleted the file the run wrote.
            if (File.Exists(_userSettings)) File.Move(_userSettings, _userSettings + ".test");

            // Binding to port 0 makes the OS pick a free port. The probe is then stopped so the
            // HttpListener prefix can claim that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _serviceUrl = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            _service.Prefixes.Add(_serviceUrl);
            _service.Start();
            // The thread is a background thread, so a GetContext call that is still blocked cannot
            // keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();

            IoC.AddModule<VKDXmlDependencyModule>();
        }

        public void Dispose()
        {
            // Closing the listener makes the pending GetContext in Serve throw, and that ends its
            // loop through the empty catch.
            _service.Close();
            _device.Dispose();
            // The run's file is deleted first because File.Move fails when the target already
            // exists.
            if (File.Exists(_settingsFile)) File.Delete(_settingsFile);
            if (File.Exists(_aside)) File.Move(_aside, _settingsFile);
            if (File.Exists(_userSettings)) File.Delete(_userSettings);
            if (File.Exists(_userSettings + ".test")) File.Move(_userSettings + ".test", _userSettings);
        }

        /// <summary>Answers a computer-id request with the company's id.</summary>
        private void Serve()
        {
            // Any exception ends the thread silently, including the one that closing the listener
            // causes.
            try
            {
                while (true)
                {
                    HttpListenerContext context = _service.GetContext();
                    using (var reader = new StreamReader(context.Request.InputStream))
                        lock (_requests) _requests.Add(reader.ReadToEnd());
                    // The reply does not depend on the request. String concatenation writes the id
                    // in decimal, so 0x1234 appears as 4660.
                    byte[] body = Encoding.UTF8.GetBytes("<jobClockNET><packet><company><computerID>" + ComputerId + "</computerID></company></packet></jobClockNET>");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The serial is the family code as two hex digits, then the activity serial as 12 hex
        /// digits, then the KeytabCRC of that text. For example, Serial(0x777) is "2A000000000777"
        /// followed by its CRC.
        /// </summary>
        private static string Serial(ulong activitySerial)
        {
            // The 0x2A here matches the VKDFamilyCode setting "2A" in the refresh document.
            string serial = string.Format("{0:X2}{1:X12}", 0x2A, activitySerial);
            return serial + new KeytabCRC().GenerateCRC(serial);
        }

        private XDocument Refresh()
        {
            // issuedDate is written in the current culture's default DateTime format.
            string issued = new DateTime(2026, 1, 5, 8, 0, 0).ToString();
            // The employee has keytabs for Framing (0x777) and Retired (0x778). The group lists
            // Roofing at display order 1 and Framing at 2. The delay settings are hex, so "1E" and
            // "05" are expected as 0x1E and 5.
            return new XDocument(new XElement("jobClockNET", new XElement("packet",
                new XElement("employees",
                    new XElement("employee", new XAttribute("guid", EmployeeGuid), new XAttribute("createdDate", "2025-01-01T00:00:00"), new XAttribute("status", "1"),
                        new XElement("firstName", "Ann"), new XElement("lastName", "Lee"), new XElement("languageID", "0"),
                        new XElement("vkd", new XAttribute("groupGuid", GroupGuid), new XAttribute("serialNumber", _device.SerialNumber), new XAttribute("modelNumber", "2")),
                        new XElement("assignedDevices",
                            new XElement("assignedDevice", new XAttribute("type", "Keytab"), new XAttribute("familyType", "Virtual Keytab Pro"),
                                new XAttribute("activityGuid", Framing), new XAttribute("issuedDate", issued), Serial(0x777)),
                            new XElement("assignedDevice", new XAttribute("type", "Keytab"), new XAttribute("familyType", "Virtual Keytab Pro"),
                                new XAttribute("activityGuid", Retired), new XAttribute("issuedDate", issued), Serial(0x778))))),
                new XElement("vkdGroups",
                    new XElement("vkdGroup", new XAttribute("guid", GroupGuid), new XElement("name", "Crew"),
                        new XElement("activities",
                            new XElement("activity", new XAttribute("guid", Framing), new XAttribute("displayOrder", "2")),
                            new XElement("activity", new XAttribute("guid", Roofing), new XAttribute("displayOrder", "1"))))),
                new XElement("activities",
                    Activity(garsaTra.Activities.OutGUID, "Out", "Out"), Activity(Framing, "Work", "Framing"),
                    Activity(Roofing, "Work", "Roofing"), Activity(Retired, "Work", "Siding")),
                new XElement("settings",
                    Setting("VKDFamilyCode", "2A"), Setting("VKDEmployee", "true"), Setting("VKDAutoNumber", "true"),
                    Setting("VKDSplashDelay", "1E"), Setting("VKDShutdownDelay", "05")))));
        }

        /// <summary>
        /// Every activity gets status "1" and a description child, and the device text is built
        /// from that description.
        /// </summary>
        private static XElement Activity(Guid guid, string type, string description)
        {
            return new XElement("activity", new XAttribute("guid", guid), new XAttribute("type", type), new XAttribute("status", "1"),
                new XElement("description", description));
        }

        /// <summary>
        /// The setting value is stored as element text, not as an attribute.
        /// </summary>
        private static XElement Setting(string name, string value)
        {
            return new XElement("setting", new XAttribute("name", name), value);
        }

        /// <summary>
        /// The assigned device gets its configuration, the employee's name as identifier and the group's cost codes
        /// (Out first, then by display order, numbered); cost codes that had keytabs keep their serials, new ones get
        /// serials from the computer id, and the outgoing activity document assigns the new keytabs and returns the
        /// keytab whose cost code left the group.
        /// </summary>
        [Fact]
        public void ProcessLoadsTheAssignedCostCodeSetOntoTheDevice()
        {
            // Each raised Saved event adds that VKDGroupAssignment's Activity, which can be null,
            // so the later lookup filters nulls out.
            var saved = new List<XDocument>();
            // Both objects are disposed before any assertion reads the device.
            using (var vkd = new garsaTra.VKD.VKD(ModelNumber.FastTrakker))
            using (var send = new SendActivitiesToVKD(Refresh(), vkd, _device.SerialNumber))
            {
                // Pointing URL at the local listener sends the computer-id request into _requests,
                // where the user name is later checked as the email element.
                send.URL = _serviceUrl;
                send.UserName = "user";
                send.Password = "secret";
                send.Saved += (sender, e) => saved.Add(((VKDGroupAssignment)sender).Activity);
                Assert.True(send.Process());
            }

            Assert.Equal((byte)(ConfigurationFlags.VKD | ConfigurationFlags.Cyclops), _device.Flags);
            Assert.Equal(0x2A, _device.FamilyCode);
            Assert.Equal(0x1E, _device.IdentifierTimer);
            Assert.Equal(5, _device.ShutdownDelay);
            Assert.Contains("Ann", Encoding.ASCII.GetString(_device.Identifier));

            // This is the first serial given out from the computer id: the id sits in bits 32 and
            // up, and the low bits count from zero.
            ulong first = ((ulong)ComputerId << 32);
            // Each record holds 50 bytes of NUL-padded text and then a 6-byte little-endian
            // serial. Two zero bytes pad the serial to the 8 bytes that ToUInt64 needs.
            var codes = _device.Activities.Select(a => new
            {
                Text = Encoding.ASCII.GetString(a, 0, 50).TrimEnd('\0'),
                Serial = BitConverter.ToUInt64(a.Skip(50).Take(6).Concat(new byte[2]).ToArray(), 0)
            }).ToList();
            // Out comes first, then the group's codes numbered in display order, so Roofing (1)
            // comes before Framing (2).
            Assert.Equal(new[] { "Out", "1. Roofing", "2. Framing" }, codes.Select(c => c.Text));
            // Framing already had keytab 0x777, so that serial is kept.
            Assert.Equal(0x777UL, codes[2].Serial);
            // Out and Roofing get first and first + 1, and the order between them is not fixed.
            Assert.Equal(new[] { first, first + 1 }, codes.Take(2).Select(c => c.Serial).OrderBy(s => s));
            Assert.Contains(_requests, r => r.Contains("COMPUTERID") && r.Contains("<email>user</email>"));

            // The last non-null document is taken, on the basis that it reflects the final
            // assignments.
            XDocument activity = saved.Last(d => d != null);
            XElement[] devices = activity.Descendants("assignedDevice").ToArray();
            // The new keytabs are matched by serial text and must carry type "keytab" in
            // lowercase, unlike the "Keytab" in the refresh document.
            Assert.Equal(new[] { Serial(first), Serial(first + 1) }.OrderBy(s => s),
                devices.Where(d => d.Attribute("familyType").Value == "Virtual Keytab Pro" && d.Attribute("type").Value == "keytab").Select(d => d.Value).OrderBy(s => s));
            // Retired's keytab 0x778 is returned, while Framing's 0x777 stays assigned.
            Assert.NotNull(devices.Single(d => d.Value == Serial(0x778)).Attribute("returnedDate"));
            Assert.Null(devices.Single(d => d.Value == Serial(0x777)).Attribute("returnedDate"));
        }

        /// <summary>
        /// Only the completion message is kept. The wait callbacks do nothing, and storing activity
        /// XML always reports success.
        /// </summary>
        private class SyncResult : ModuleAddIns.SynchronizerDelegate
        {
            public string Message;
            public void SynchronizerCompleted(int resultCode, string message, int batteryCode, bool resignForegroundAfter, IList<ModuleAddInViews.ModuleMessage> messages) { Message = message; }
            public string SynchronizerShowWait() { return "wait"; }
            public void SynchronizerHideWait(string id) { }
            public void SynchronizerWaitCancelDisable(string id) { }
            public void SynchronizerUpdateWaitStatus(string id, string message) { }
            public void SynchronizerUpdateWaitCaption(string id, string message) { }
            public bool SynchronizerStoreActivityXml(string activityXml) { return true; }
        }

        /// <summary>
        /// The add-in's sync (026's Synchronizer, as its HomeControl runs it) before SyncCenter holds refresh data:
        /// the plain model is found and read, nothing is sent, and the sync succeeds.
        /// </summary>
        [Fact]
        public void AddInSyncWithoutRefreshDataSucceeds()
        {
            // The device object's model is set to 1 before the sync reads it.
            _device.Model = 1;
            var result = new SyncResult();
            using (var vkd = new garsaTra.VKD.VKD(ModelNumber.FastTrakker))
            {
                // The sync's outcome is visible only through SynchronizerCompleted on result.
                new ModuleAddIns.Synchronizer(vkd, result).Sync(false, null, "Office", null, null, null, null, Guid.Empty, Guid.Empty);
            }
            Assert.Equal("No records need to be collected", result.Message);
        }
    }
}
