using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using garsaTra;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.DevXpress;
using MitaTo.DependencyResolution;
using Xunit;
using SiteEntity = garsaTra.EntityFramework.Entities.Site;

namespace Business.Tests
{
    /// <summary>
    /// Jobs of 003 that run without SQL Server: the serial-number checks, the user and machine
    /// settings files, the weather control against the weather service stand-in, the splash
    /// screen, and the check-box grid helper on the DevExpress stand-in.
    /// </summary>
    public class BusinessTests : IDisposable
    {
        static BusinessTests()
        {
            SystemSettings.ApplicationName = "BusinessTests";
        }

        /// <summary>
        /// Removes the settings files that a test made under this test application's name.
        /// </summary>
        public void Dispose()
        {
            typeof(UserSettings).GetField("_DOM", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(LocalSettings).GetField("m_xmlDOM", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            foreach (string folder in new[] { SystemSettings.UserDataPath, SystemSettings.ApplicationDataPath })
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                string parent = Path.GetDirectoryName(folder);
                if (Directory.Exists(parent) && Directory.GetFileSystemEntries(parent).Length == 0) Directory.Delete(parent);
            }
        }

        private static object Field(object target, Type type, string name) =>
            type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(target);

        private static bool PumpUntil(Func<bool> done, int milliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return done();
        }

        [Fact]
        public void SerialNumbers_ThatFailTheCheckAreRefusedAndNoneIsValidWithoutTheDatabase()
        {
            string body = "TSENT-25-0001";
            int crc = Convert.ToInt32(new garsaTra.Security.CRC32().GenerateCRC32("TSENT250001"), 16);
            using (garsaTra.SerialNumber serial = new garsaTra.SerialNumber())
            {
                // Refused by the check before anything is stored.
                Assert.False(serial.Add("JUNK"));
                Assert.False(serial.Add(body + "-" + (crc ^ 0x10).ToString("X8")));
            }

            // No serial can be read (no database on this port): the licence counts as not valid.
            IoC.AddModule<TimeSummitDataDependencyModule>();
            Connections.ApplicationsConnection = "Server=127.0.0.1,1;Database=garsaTra;UID=test;PWD=test;Connection Timeout=2";
            try
            {
                Assert.False(garsaTra.SerialNumber.AllValid);
            }
            finally
            {
                Connections.ApplicationsConnection = string.Empty;
            }
        }

        [Fact]
        public void UserAndLocalSettings_AreSavedAndReadBack()
        {
            string userFile = Path.Combine(SystemSettings.UserDataPath, "UserSettings.xml");
            // The user file is copied from the embedded defaults on first use.
            bool fahrenheit = !UserSettings.UseFahrenheit;
            UserSettings.UseFahrenheit = fahrenheit;
            UserSettings.Save();
            Assert.Contains($"<useFahrenheit>{fahrenheit}</useFahrenheit>", File.ReadAllText(userFile));
            typeof(UserSettings).GetField("_DOM", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.Equal(fahrenheit, UserSettings.UseFahrenheit);

            // The machine file is written by the start-up from the embedded defaults.
            garsaTra.Resources.Initialize.CreateXML(SystemSettings.ApplicationDataPath);
            Assert.True(LocalSettings.CheckForNewData);
            LocalSettings.CheckForNewData = false;
            LocalSettings.KeytabReaderPort = "COM3";
            LocalSettings.Save();
            typeof(LocalSettings).GetField("m_xmlDOM", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.False(LocalSettings.CheckForNewData);
            Assert.Equal("COM3", LocalSettings.KeytabReaderPort);
        }

        [Fact]
        public void LocalSettings_WithoutTheMachineFileAreReadFromTheDefaults()
        {
            string file = Path.Combine(SystemSettings.ApplicationDataPath, "LocalSettings.xml");
            if (File.Exists(file)) File.Delete(file);
            typeof(LocalSettings).GetField("m_xmlDOM", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.True(LocalSettings.CheckForNewData);
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void TimeEntry_AnOutOfRangeTimeIsNoValueRatherThanTheOldOne()
        {
            using (garsaTra.Controls.TimeEntry entry = new garsaTra.Controls.TimeEntry())
            {
                entry.Value = new DateTime(2020, 1, 6, 10, 0, 0);
                entry.Text = "25:00";
                Assert.Null(entry.Value);
            }
        }

        [Fact]
        public void Weather_ShowsTheForecastThatTheWeatherServiceReturns()
        {
            string cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "Weather");
            bool cacheExisted = Directory.Exists(cache);
            string cached = Path.Combine(cache, "USCA0001_90001.xml");
            string forecast = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "forecast.xml");
            // The control takes the service address from the appSetting "applications" (App.config). In
            // xunit's AppDomain (no entry assembly) Mono's settings provider drops the test's appSettings
            // once the proxy reads its Settings, so the setting is put back after that first read.
            new garsaTra.WeatherWS.Weather().Dispose();
            System.Configuration.ConfigurationManager.AppSettings["applications"] = "http://127.0.0.1:18082/";
            var weather = new garsaTra.Controls.Weather.Weather();
            using (WeatherServer.WeatherServer server = new WeatherServer.WeatherServer("http://127.0.0.1:18082/", forecast))
            using (Form form = new Form())
            {
                server.Start();
                form.Controls.Add(weather);
                form.Show();
                try
                {
                    weather.GetWeather("", "", "90001");
                    Assert.True(PumpUntil(() => weather.LinkText == "Springfield, CA"), weather.LinkText);
                    Assert.True(File.Exists(cached));
                    Assert.StartsWith(UserSettings.UseFahrenheit ? "54 " : "12 ", ((Label)Field(weather, weather.GetType(), "lblDay1Low")).Text);
                    Assert.StartsWith(UserSettings.UseFahrenheit ? "71 " : "22 ", ((Label)Field(weather, weather.GetType(), "lblDay1High")).Text);
                    // A blank day phrase falls back to the night phrase, and icon 86 to the night icon.
                    ToolTip tips = (ToolTip)Field(weather, weather.GetType(), "toolTip1");
                    Assert.Equal("Showers", tips.GetToolTip((Control)Field(weather, weather.GetType(), "pbDay2")));

                    // A place the service does not know leaves the prompt to pick a location.
                    weather.GetWeather("", "", "00000");
                    Assert.True(PumpUntil(() => weather.LinkText != "Springfield, CA"));
                    Assert.Equal("Click here to select a location...", weather.LinkText);
                }
                finally
                {
                    if (File.Exists(cached)) File.Delete(cached);
                    if (!cacheExisted && Directory.Exists(cache) && Directory.GetFileSystemEntries(cache).Length == 0) Directory.Delete(cache);
                }
            }
        }

        [Fact]
        public void SplashScreen_ShowsStepsOnItsOwnThreadAndCloses()
        {
            // Run as a program (SplashRun.exe) in its own AppDomain: the screen reads the entry assembly.
            AppDomain domain = AppDomain.CreateDomain("SplashRun", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Assert.Equal(0, domain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SplashRun.exe")));
                // A repeated step does not advance the bar.
                Assert.Equal(2, (int)domain.GetData("steps"));
                Assert.True((bool)domain.GetData("closed"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void GridHelpers_FindARowOfTheListTheGridIsBoundTo()
        {
            var sites = new List<SiteEntity>
            {
                new SiteEntity { SiteGUID = Guid.NewGuid(), Name = "North", SiteNumber = "S-1" },
                new SiteEntity { SiteGUID = Guid.NewGuid(), Name = "South", SiteNumber = "S-2" },
                new SiteEntity { SiteGUID = Guid.NewGuid(), Name = "West", SiteNumber = "S-3" },
            };
            using (Form form = new Form())
            {
                GridControl grid = new GridControl { Dock = DockStyle.Fill };
                GridView view = new GridView { GridControl = grid };
                form.Controls.Add(grid);
                XTraGrid.SetupGrid(view, string.Empty, null, false, false, false);
                Assert.Equal(0, XTraGrid.AddGridColumn(view, "Site", "Name"));
                XTraGrid.AddGridColumn(view, string.Empty, "SiteNumber", false, 0);
                XTraGrid.SetDataBinding(view, sites);
                form.Show();
                Application.DoEvents();

                Assert.Equal(" ", view.Columns["SiteNumber"].Caption);
                Assert.False(view.Columns["Name"].OptionsColumn.AllowEdit);
                Assert.Equal(2, XTraGrid.Search(view, "SiteNumber", "S-3"));
                Assert.Equal(2, view.FocusedRowHandle);
                Assert.Same(sites[2], view.GetRow(view.FocusedRowHandle));
                // Nothing found: a negative handle, and the focus stays where it was.
                Assert.True(XTraGrid.Search(view, "Name", "East") < 0);
                Assert.Equal(2, view.FocusedRowHandle);
            }
        }
    }
}
