using System.IO;
using System.Windows.Forms;
using garsaTra.CF.Data;
using RalsaTix.Controls;
using Xunit;

namespace RalsaTix.Tests
{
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
            Assert.True(File.Exists(DataContext.Instance.ConnectionString.Substring("Data Source=".Length)));

            Assert.NotNull(_app.Content<DriveWarning>());
            _app.Click(_app.Menu, "Accept");
            Assert.True(AppSettings.Instance.AckedDriveWarning);

            Assert.NotNull(_app.Content<DataUsageWarning>());
            _app.Click(_app.Menu, "Accept");
            Assert.True(AppSettings.Instance.AckedDataUsage);

            Assert.NotNull(_app.Content<ChooseTimeWizard>());
            _app.Click(_app.Menu, "Yes");

            ActivationPanel activation = _app.Content<ActivationPanel>();
            Assert.NotNull(activation);
            Assert.Equal(0, AppSettings.Instance.EnablePocketClock);
            Assert.Equal("Exit", _app.Run(() => _app.Menu.Menu.MenuItems[0].Text));
        }
    }
}
