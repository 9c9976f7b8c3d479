using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using garsaTra.AddIns;
using garsaTra.DataLayer;
using garsaTra.Desktop;
using garsaTra.Resources;
using garsaTra.VKD.UI;
using MitaTo.DependencyResolution;
using Xunit;

namespace Desktop.Tests
{
    /// <summary>
    /// The host form with a UIAddIns.xml that lists two test screens.
    /// </summary>
    public class ScreenHostTests
    {
        [Fact]
        public void Host_ShowsTheFirstListedScreen_AndSwitchesOnAScreenChangeRequest()
        {
            // The host takes the file path in its constructor, so each test writes its own
            // temporary file and deletes it in the finally block.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<settings><screen name=\"Times\" type=\"Desktop.Tests.TimesScreen, Desktop.Tests\" />" +
                "<screen name=\"Totals\" type=\"Desktop.Tests.TotalsScreen, Desktop.Tests\" /></settings>");
            try
            {
                using (ScreenHost host = new ScreenHost(file))
                {
                    host.Show();
                    // DoEvents runs the form's pending messages so the screen has been placed and
                    // loaded before the controls are read.
                    Application.DoEvents();
                    // The host's parts are found by control name: "body" holds the current screen,
                    // "header" shows its title, and the status text is the "status" item of the
                    // single StatusStrip.
                    Control body = host.Controls["body"];
                    Label header = (Label)host.Controls["header"];
                    ToolStripItem status = host.Controls.OfType<StatusStrip>().Single().Items["status"];

                    // Single proves the body holds exactly one screen, the first one listed in the
                    // file.
                    TimesScreen times = Assert.IsType<TimesScreen>(body.Controls.Cast<Control>().Single());
                    Assert.True(times.Loaded);
                    Assert.Equal("Times", header.Text);
                    // Raise calls the public delegate fields directly; the host filled them by
                    // subscribing through IScreen's explicit event accessors.
                    times.Raise(times.HeaderChanged, "Times of week 12");
                    times.Raise(times.StatusChanged, "3 employees");
                    Assert.Equal("Times of week 12", header.Text);
                    Assert.Equal("3 employees", status.Text);

                    // A screen that does not let go, and a name the file does not list, keep the host where it is.
                    times.Valid = false;
                    // With Valid false, ValidateScreen returns false, so this request must leave
                    // the Times screen in place.
                    times.Request("Totals", null);
                    Application.DoEvents();
                    times.Valid = true;
                    // The screen now validates, but "Missing" is not a name in the file, so this
                    // request must also leave the Times screen in place.
                    times.Request("Missing", null);
                    Application.DoEvents();
                    // The same instance must still be the body's first control, so neither refused
                    // request replaced the screen.
                    Assert.Same(times, body.Controls[0]);

                    XmlDocument config = new XmlDocument();
                    times.Request("Totals", config);
                    Application.DoEvents();
                    TotalsScreen totals = Assert.IsType<TotalsScreen>(body.Controls.Cast<Control>().Single());
                    Assert.True(times.Closed && times.IsDisposed);
                    Assert.Same(config, totals.Config);
                    Assert.True(totals.Loaded);
                    Assert.Equal("Totals", header.Text);
                    Assert.Equal(string.Empty, status.Text);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Host_OffersTheVKDScreenAndItsCommands_AndItsConnectCommandReadsTheDevice()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<settings><screen name=\"Times\" type=\"Desktop.Tests.TimesScreen, Desktop.Tests\" />" +
                "<screen name=\"VKD\" type=\"garsaTra.VKD.UI.VirtualKeytabScreen, garsaTra.VKD\" /></settings>");
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                // The VKD object is started before the host is shown, and its serial number is
                // what the Connect command must log.
                using (VKDDevice.VKD device = new VKDDevice.VKD())
                using (ScreenHost host = new ScreenHost(file))
                {
                    // The program's data module, with the database at a port of this machine where nothing listens.
                    IoC.AddModule<TimeSummitDataDependencyModule>();
                    // Binding port 0 makes the system pick a free loopback port; stopping the
                    // listener leaves that port with nothing listening, so the one-second connect
                    // timeout fails quickly with a SqlException.
                    TcpListener unused = new TcpListener(IPAddress.Loopback, 0);
                    unused.Start();
                    Connections.ApplicationsConnection = $"Data Source=127.0.0.1,{((IPEndPoint)unused.LocalEndpoint).Port};Initial Catalog=garsaTra;User ID=garsaTra;Password=none;Connect Timeout=1";
                    unused.Stop();
                    // Up-to-date firmware: no update is offered on connecting.
                    device.Firmware = garsaTra.VKD.Firmware.Version.CyclopsLatestVersion;
                    device.Start(0, 0);
                    host.Show();
                    Application.DoEvents();
                    ToolStripMenuItem screens = (ToolStripMenuItem)host.MainMenuStrip.Items["screens"];
                    // The Screens menu lists the screen names in the order the file gives them.
                    Assert.Equal(new[] { "Times", "VKD" }, screens.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));

                    // The screen is shown with its commands, then loads its employees from the database, which is not there.
                    Assert.Throws<SqlException>(() => screens.DropDownItems[1].PerformClick());
                    Assert.IsType<VirtualKeytabScreen>(host.Controls["body"].Controls.Cast<Control>().Single());
                    // The tasks menu is taken by position: it is the item just after the Screens
                    // menu once the VKD screen is shown.
                    ToolStripMenuItem tasks = (ToolStripMenuItem)host.MainMenuStrip.Items[1];
                    Assert.Equal("FastTrakker Tasks", tasks.Text);
                    Assert.Equal(new[] { "Cost Code Sets", "Connect to FastTrakker", "FastTrakker Options" }, tasks.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                    ToolStrip toolbar = (ToolStrip)host.Controls["toolbar"];
                    Assert.Equal(new[] { "Assign Cost Code Set", "Cost Code Sets", "Connect to FastTrakker", "FastTrakker Options" }, toolbar.Items.Cast<ToolStripItem>().Select(i => i.Text));

                    // Connect reads the device, then looks its serial up in the database.
                    Assert.Throws<SqlException>(() => toolbar.Items["VKDSearch"].PerformClick());
                    // X8 formats the serial as eight uppercase hex digits; for example, 0x12AB
                    // gives "000012AB".
                    Assert.Contains("VKD Connected: " + device.SerialNumber.ToString("X8"), log.ToString());
                }
            }
            finally
            {
                // The listener is removed even on failure, so later tests do not write into this
                // test's log.
                Trace.Listeners.Remove(listener);
                File.Delete(file);
            }
        }

        [Fact]
        public void UIAddIns_ListsScreensOfTheDesktopPartsUnderTheirScreenNames()
        {
            // The "N" format gives 32 hex digits with no hyphens, which makes a unique folder
            // name.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                // The file as the program's start writes it from 015's resource.
                Initialize.WriteXML(folder, "UIAddIns.xml");
                XmlDocument file = new XmlDocument();
                file.Load(Path.Combine(folder, "UIAddIns.xml"));
                XmlElement[] screens = file.SelectNodes("/settings/screen").Cast<XmlElement>().ToArray();

                // The resource lists exactly two screens, and in this order.
                Assert.Equal(new[] { "PolicyGroups", "VKD" }, screens.Select(s => s.GetAttribute("name")));
                foreach (XmlElement screen in screens)
                {
                    // Only the name is read: the screens load their data from SQL Server when made.
                    IScreen uninitialized = (IScreen)FormatterServices.GetUninitializedObject(Type.GetType(screen.GetAttribute("type"), true));
                    Assert.Equal(screen.GetAttribute("name"), uninitialized.ScreenName);
                }
            }
            finally
            {
                // The recursive delete also removes the written UIAddIns.xml.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>
    /// Test helper: a screen that records what its host asks of it and raises the events a screen raises.
    /// </summary>
    public class TimesScreen : UserControl, IScreen
    {
        /// <summary>
        /// Valid starts true, so the host may leave the screen unless a test sets it false.
        /// </summary>
        public bool Loaded, Closed, Valid = true;
        public XmlDocument Config;

        /// <summary>
        /// Request raises the same event the host listens to for switching screens.
        /// </summary>
        public void Request(string screen, XmlDocument config) => ScreenChangeRequest(this, new ScreenChangeRequestEventArgs(screen, config));
        public void Raise(MessageChangedEventHandler handler, string message) => handler(this, message);

        public bool DisplayMainHeader => true;
        /// <summary>
        /// The name is the type name without "Screen": TimesScreen gives "Times" and TotalsScreen
        /// gives "Totals".
        /// </summary>
        public string ScreenName => GetType().Name.Replace("Screen", "");
        public string ViewName => ScreenName;
        public UserControl UserControl => this;
        public Control ParentControl { set { Parent = value; } }
        public new Icon Icon => null;
        public string Header => ScreenName;
        public string State { get; set; }
        public XmlDocument ConfigXML { set { Config = value; } }
        public string Menu => null;
        public string Toolbar => null;
        public string RadioMenu => null;
        public string RadioMenuDefault => null;
        public bool IsSearchable => false;
        public bool HasFieldChooser => false;
        public void Initialize() { }
        public void LoadData() { Loaded = true; }
        public bool ValidateScreen() => Valid;
        public void Reload() { }
        public void Reload(bool force) { }
        public void Closing() { Closed = true; }
        public void PauseProcessing() { }
        public void ResumeProcessing() { }
        public bool ProcessMenuEvent(string key) => false;
        public void ProcessRadioMenuEvent(string tag) { }
        public void Search(string criteria) { }
        public void ShowFieldChooser() { }

        public event ScreenChangeRequest ScreenChangeRequest;
        public MessageChangedEventHandler HeaderChanged, StatusChanged;
        /// <summary>
        /// The explicit IScreen events store handlers in the public delegate fields, which lets
        /// Raise invoke them from the test.
        /// </summary>
        event MessageChangedEventHandler IScreen.HeaderChanged { add { HeaderChanged += value; } remove { HeaderChanged -= value; } }
        event MessageChangedEventHandler IScreen.StatusChanged { add { StatusChanged += value; } remove { StatusChanged -= value; } }
        public event RadioMenuChangedEventHandler RadioMenuChanged;
        public event StatusIconEventHandler StatusIconChanged;
        public event ChangeToolBarTextHandler ChangeToolBarText;
        public event ProcessURIEventHandler ProcessURI;
    }

    /// <summary>
    /// Inheriting every member means only the type name, and so ScreenName and Header, differs from
    /// TimesScreen.
    /// </summary>
    public class TotalsScreen : TimesScreen
    {
    }
}
