/*
 * Drives the app's start on the shared RalsaTixApp fixture. Each test closes stacked forms, puts
 * the settings into the state it needs and has MenuForm update on its UI thread through Run. It
 * then checks which content control MenuForm shows and clicks its soft keys. The first test walks
 * the first start from cleared settings; the reader tests write reader-mode flags to the test
 * registry and reach CollectPanel through StartReader.
 */
using System.IO;
using System.Windows.Forms;
using garsaTra.CF.Data;
using Microsoft.Win32;
using RalsaTix.Controls;
using RalsaTix.Forms;
using Xunit;

namespace RalsaTix.Tests
{
    /// <summary>
    /// The collection shares one running app, so these tests run one at a time and each resets the
    /// settings it relies on.
    /// </summary>
    [Collection("RalsaTix")]
    public class StartTests
    {
        private readonly RalsaTixApp _app;

        public StartTests(RalsaTixApp app)
        {
            _app = app;
        }

        [Fact]
        public void FirstStartWarnsThenAsksForTheTimeThenForASyncToEnableFeatures()
        {
            // As on a device never set up: the program's own reset of its settings.
            _app.CloseStackedForms();
            _app.Run(() =>
            {
                AppSettings.Instance.ClearAll();
                _app.Menu.updateDelegateUpdate(null, null);
            });
            // Cutting the Data Source= prefix leaves the database file path, which must exist
            // after the reset.
            Assert.True(File.Exists(DataContext.Instance.ConnectionString.Substring("Data Source=".Length)));

            // Each Accept sets its acknowledgement before the next panel appears: the drive
            // warning, then the data-usage warning, then the time wizard.
            Assert.NotNull(_app.Content<DriveWarning>());
            _app.Click(_app.Menu, "Accept");
            Assert.True(AppSettings.Instance.AckedDriveWarning);

            Assert.NotNull(_app.Content<DataUsageWarning>());
            _app.Click(_app.Menu, "Accept");
            Assert.True(AppSettings.Instance.AckedDataUsage);

            Assert.NotNull(_app.Content<ChooseTimeWizard>());
            _app.Click(_app.Menu, "Yes");

            // With no mode flag set, the activation panel shows and the first soft key is Exit.
            ActivationPanel activation = _app.Content<ActivationPanel>();
            Assert.NotNull(activation);
            Assert.Equal(0, AppSettings.Instance.EnablePocketClock);
            Assert.Equal("Exit", _app.Run(() => _app.Menu.Menu.MenuItems[0].Text));
        }

        /// <summary>Reader mode, by the flag the server's licence data sets, written here into the test's own registry.</summary>
        private CollectPanel StartReader()
        {
            _app.CloseStackedForms();
            // Registry.SetValue writes the values that AppSettings.Read then loads, and the other
            // mode's flag is written as 0.
            foreach (string name in new[] { "AckedDriveWarning", "AckedDataUsage", "AckedDateTime", "EnableJobClockReader" })
                Registry.SetValue(RalsaTixApp.PrefsKey, name, 1, RegistryValueKind.DWord);
            Registry.SetValue(RalsaTixApp.PrefsKey, "EnablePocketClock", 0, RegistryValueKind.DWord);
            _app.Run(() =>
            {
                AppSettings.Instance.Read();
                // The mode the flags give (a PocketClock test before may have left mode 1 in memory).
                MenuForm.SetAppFromSettings();
                _app.Menu.updateDelegateUpdate(null, null);
            });
            // Reader mode asks once for the time before collecting.
            if (_app.Content<ChooseTimeWizard>() != null)
                _app.Click(_app.Menu, "Yes");
            // This is null when MenuForm shows another panel; the first reader test asserts that
            // it is not.
            return _app.Content<CollectPanel>();
        }

        [Fact]
        public void JobClockReaderModeShowsTheReaderNotConnected()
        {
            CollectPanel collect = StartReader();
            Assert.NotNull(collect);
            Assert.Equal("JobClock Reader", _app.Run(() => _app.Menu.Text));
            Assert.StartsWith("Not connected", _app.Run(() => RalsaTixApp.Field<Label>(collect, "labelStatus").Text));
        }

        [Fact]
        public void TheReaderMenuOpensTheReaderHomeWhoseBackReturnsToTheReader()
        {
            StartReader();
            // Home pushes HomeJrForm onto FormStack. Back closes it, the stack empties, and
            // MenuForm still shows CollectPanel.
            _app.Click(_app.Menu, "Home");
            RalsaTixApp.WaitFor(() => _app.Top is HomeJrForm);
            _app.Click(_app.Top, "Back");
            RalsaTixApp.WaitFor(() => _app.Top == null);
            Assert.NotNull(_app.Content<CollectPanel>());
        }
    }
}
