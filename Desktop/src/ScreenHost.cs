/*
 * The constructor loads the screen list once and builds the Screens menu from it. OnLoad shows the
 * first entry, and every later switch, whether from a menu click or from a screen's
 * ScreenChangeRequest, goes through ShowScreen. The current IScreen is the only state the members
 * share. ShowScreen asks it to validate, closes it, unhooks its events and disposes its control,
 * then creates the next screen by type name. ShowCommands, the Click handlers and OnFormClosing
 * all act on whichever screen is current when they run.
 */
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
    /// The Screens menu lists them all; the shown screen's Menu items follow as menus and its Toolbar items as
    /// buttons, set anew for each screen, each handed to its ProcessMenuEvent (help items, which no screen handles,
    /// are left out).
    /// </summary>
    public class ScreenHost : Form
    {
        /// <summary>
        /// Holds the loaded UIAddIns.xml for the form's lifetime; ShowScreen searches it again on
        /// each switch.
        /// </summary>
        private readonly XmlDocument _screens = new XmlDocument();
        private readonly Label _header = new Label { Name = "header", Dock = DockStyle.Top, Height = 32, Font = new System.Drawing.Font("Segoe UI", 12F) };
        private readonly Panel _body = new Panel { Name = "body", Dock = DockStyle.Fill };
        private readonly StatusStrip _statusStrip = new StatusStrip();
        private readonly ToolStripStatusLabel _status = new ToolStripStatusLabel { Name = "status" };
        private readonly MenuStrip _menuStrip = new MenuStrip();
        private readonly ToolStripMenuItem _screenMenu = new ToolStripMenuItem("Screens") { Name = "screens" };
        private readonly ToolStrip _toolbar = new ToolStrip { Name = "toolbar" };
        private IScreen _screen;

        public ScreenHost(string uiAddInsFile)
        {
            _screens.Load(uiAddInsFile);
            Text = ApplicationSettings.ApplicationName;
            Size = new System.Drawing.Size(900, 600);
            _statusStrip.Items.Add(_status);
            foreach (XmlElement screen in _screens.SelectNodes("/settings/screen"))
            {
                string name = screen.GetAttribute("name");
                // name is a new local on each pass, so each menu item's lambda captures its own
                // screen name.
                _screenMenu.DropDownItems.Add(name, null, (sender, e) => ShowScreen(name, null));
            }
            _menuStrip.Items.Add(_screenMenu);
            MainMenuStrip = _menuStrip;
            // WinForms lays out docked controls from the last one added to the first. The strips
            // therefore take the outer edges, the header sits below the toolbar, and _body, added
            // first, fills what is left; changing the order of these lines changes the layout.
            Controls.Add(_body);
            Controls.Add(_header);
            Controls.Add(_toolbar);
            Controls.Add(_menuStrip);
            Controls.Add(_statusStrip);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // SelectSingleNode gives the first entry in document order; with no entries the body
            // stays empty.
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
            // The loop does not stop at a match, so when two entries share a name the last one
            // wins.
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
                // A screen that fails validation cancels the switch; nothing has been unhooked or
                // disposed yet, so it stays as it was.
                if (!_screen.ValidateScreen()) return;
                _screen.Closing();
                _screen.ScreenChangeRequest -= Screen_ScreenChangeRequest;
                _screen.HeaderChanged -= Screen_HeaderChanged;
                _screen.StatusChanged -= Screen_StatusChanged;
                _screen.UserControl.Dispose();
            }

            // The type attribute is an assembly-qualified name; with throwOnError true, a name
            // that cannot be resolved throws instead of giving null.
            _screen = (IScreen)Activator.CreateInstance(Type.GetType(entry.GetAttribute("type"), true));
            _screen.ScreenChangeRequest += Screen_ScreenChangeRequest;
            _screen.HeaderChanged += Screen_HeaderChanged;
            _screen.StatusChanged += Screen_StatusChanged;
            // Config and parent are set before Initialize and LoadData run, so the screen can use
            // both there. configXML is null when the switch comes from the Screens menu or from
            // OnLoad.
            _screen.ConfigXML = configXML;
            _screen.UserControl.Dock = DockStyle.Fill;
            _screen.ParentControl = _body;
            // Menus and toolbar are rebuilt before Initialize, from the new screen's Menu and
            // Toolbar strings.
            ShowCommands();
            _screen.Initialize();
            _screen.LoadData();
            // Header is read after LoadData, so the value it has once loading has run is what
            // shows.
            _header.Text = _screen.Header;
            _header.Visible = _screen.DisplayMainHeader;
            // The handlers were hooked before Initialize and LoadData, so this also overwrites any
            // status the new screen raised while loading.
            _status.Text = string.Empty;
        }

        private void ShowCommands()
        {
            while (_menuStrip.Items.Count > 1) _menuStrip.Items.RemoveAt(1);
            foreach (XmlElement menu in Items(_screen.Menu, "/menus/menu"))
            {
                ToolStripMenuItem entry = new ToolStripMenuItem(menu.GetAttribute("name"));
                foreach (XmlElement item in menu.SelectNodes("items/item[not(@type='help')]")) entry.DropDownItems.Add(Command(item, new ToolStripMenuItem()));
                _menuStrip.Items.Add(entry);
            }
            _toolbar.Items.Clear();
            // Toolbar uses the same /menus/menu shape as Menu; the items of all its menus become
            // one flat row of buttons.
            foreach (XmlElement item in Items(_screen.Toolbar, "/menus/menu/items/item[not(@type='help')]")) _toolbar.Items.Add(Command(item, new ToolStripButton()));
        }

        private static XmlNodeList Items(string xml, string path)
        {
            XmlDocument document = new XmlDocument();
            // A null or empty string leaves the document empty, so SelectNodes finds nothing and
            // no commands are added.
            if (!string.IsNullOrEmpty(xml)) document.LoadXml(xml);
            return document.SelectNodes(path);
        }

        private ToolStripItem Command(XmlElement item, ToolStripItem command)
        {
            string id = item.GetAttribute("id");
            command.Name = id;
            // name is a child element, not an attribute; an item without one makes item["name"]
            // null and this line throws.
            command.Text = item["name"].InnerText;
            // _screen is read at click time; since ShowCommands rebuilds every item on each
            // switch, that is the screen whose XML built the item.
            command.Click += (sender, e) => _screen.ProcessMenuEvent(id);
            return command;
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
                // Uses the same rule as a switch: a screen that fails validation keeps the form
                // open, and Closing runs only when it passes.
                e.Cancel = !_screen.ValidateScreen();
                if (!e.Cancel) _screen.Closing();
            }
            base.OnFormClosing(e);
        }
    }
}
