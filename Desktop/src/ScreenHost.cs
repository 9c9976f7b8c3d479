using System;
using System.Windows.Forms;
using System.Xml;
using garsaTra.AddIns;
using garsaTra.Logging;
using ApplicationSettings = garsaTra.Common.SystemSettings;

namespace garsaTra.Desktop
{
    /// <summary>
    /// Shows the screens that UIAddIns.xml lists (&lt;screen name="ScreenName" type="type, assembly" /&gt;), one at a
    /// time, the first one first: its header above, its status below, and another screen when it asks for one.
    /// </summary>
    public class ScreenHost : Form
    {
        private readonly XmlDocument _screens = new XmlDocument();
        private readonly Label _header = new Label { Name = "header", Dock = DockStyle.Top, Height = 32, Font = new System.Drawing.Font("Segoe UI", 12F) };
        private readonly Panel _body = new Panel { Name = "body", Dock = DockStyle.Fill };
        private readonly StatusStrip _statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel _status = new ToolStripStatusLabel { Name = "status" };
        private IScreen _screen;

        public ScreenHost(string uiAddInsFile)
        {
            _screens.Load(uiAddInsFile);
            Text = ApplicationSettings.ApplicationName;
            Size = new System.Drawing.Size(900, 600);
            _statusStrip.Items.Add(_status);
            Controls.Add(_body);
            Controls.Add(_header);
            Controls.Add(_statusStrip);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            XmlElement first = (XmlElement)_screens.SelectSingleNode("/settings/screen");
            if (first != null)
            {
                ShowScreen(first.GetAttribute("name"), null);
            }
        }

        /// <summary>
        /// Replaces the current screen with the one listed under the name, if the current one lets go.
        /// </summary>
        public void ShowScreen(string name, XmlDocument configXML)
        {
            XmlElement entry = null;
            foreach (XmlElement screen in _screens.SelectNodes("/settings/screen"))
            {
                if (screen.GetAttribute("name") == name) entry = screen;
            }
            if (entry == null)
            {
                Log.Warning("UIAddIns.xml lists no screen named {0}", name);
                return;
            }

            if (_screen != null)
            {
                if (!_screen.ValidateScreen()) return;
                _screen.Closing();
                _screen.ScreenChangeRequest -= Screen_ScreenChangeRequest;
                _screen.HeaderChanged -= Screen_HeaderChanged;
                _screen.StatusChanged -= Screen_StatusChanged;
                _screen.UserControl.Dispose();
            }

            _screen = (IScreen)Activator.CreateInstance(Type.GetType(entry.GetAttribute("type"), true));
            _screen.ScreenChangeRequest += Screen_ScreenChangeRequest;
            _screen.HeaderChanged += Screen_HeaderChanged;
            _screen.StatusChanged += Screen_StatusChanged;
            _screen.ConfigXML = configXML;
            _screen.UserControl.Dock = DockStyle.Fill;
            _screen.ParentControl = _body;
            _screen.Initialize();
            _screen.LoadData();
            _header.Text = _screen.Header;
            _header.Visible = _screen.DisplayMainHeader;
            _status.Text = string.Empty;
        }

        // The request comes from inside the screen's own handler: the switch waits until that has returned.
        private void Screen_ScreenChangeRequest(object sender, ScreenChangeRequestEventArgs e)
        {
            BeginInvoke(new MethodInvoker(() => ShowScreen(e.ScreenName, e.ConfigXML)));
        }

        private void Screen_HeaderChanged(object sender, string message)
        {
            _header.Text = message;
        }

        private void Screen_StatusChanged(object sender, string message)
        {
            _status.Text = message;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (_screen != null)
            {
                e.Cancel = !_screen.ValidateScreen();
                if (!e.Cancel) _screen.Closing();
            }
            base.OnFormClosing(e);
        }
    }
}
