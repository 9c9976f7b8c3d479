/*
 * Contract between a host program and the screens it shows. The host reads a screen's name, view,
 * header, icon, menus and toolbar, pushes in its parent control and configuration, and calls
 * methods such as Initialize, LoadData, Reload and Closing. The screen reports back through its
 * events: asking for another screen, changing the header, status, radio menu, status icon or
 * toolbar text, or handing over a URI.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace garsaTra.AddIns
{
    /// <summary>
    /// Carries the requested screen's name and an XmlDocument that may be null.
    /// </summary>
    public delegate void ScreenChangeRequest(object sender, ScreenChangeRequestEventArgs e);
    /// <summary>
    /// HeaderChanged and StatusChanged both use this signature; the string is the new text.
    /// </summary>
    public delegate void MessageChangedEventHandler(object sender, string message);
    public delegate void RadioMenuChangedEventHandler(object sender, string tag);
    public delegate void StatusIconEventHandler(object sender, Icon icon);
    public delegate void ChangeToolBarTextHandler(object sender, string key, string text);
    public delegate void ProcessURIEventHandler(object sender, string uri);

    /// <summary>
    /// A screen asks its host to show another screen (by its ScreenName), with an optional configuration.
    /// </summary>
    public class ScreenChangeRequestEventArgs : EventArgs
    {
        public ScreenChangeRequestEventArgs(string screenName, XmlDocument configXML)
        {
            ScreenName = screenName;
            ConfigXML = configXML;
        }

        public string ScreenName { get; private set; }
        public XmlDocument ConfigXML { get; private set; }
    }

    /// <summary>
    /// A screen (a UserControl) that a host program lists in UIAddIns.xml and shows one at a time.
    /// </summary>
    public interface IScreen
    {
        bool DisplayMainHeader { get; }
        string ScreenName { get; }
        string ViewName { get; }
        UserControl UserControl { get; }
        /// <summary>
        /// ParentControl and ConfigXML are set-only: the host supplies them and the screen keeps
        /// what it needs.
        /// </summary>
        Control ParentControl { set; }
        Icon Icon { get; }
        string Header { get; }
        string State { get; set; }
        XmlDocument ConfigXML { set; }
        string Menu { get; }
        string Toolbar { get; }
        string RadioMenu { get; }
        string RadioMenuDefault { get; }
        /// <summary>
        /// IsSearchable and HasFieldChooser let the host tell whether Search and ShowFieldChooser
        /// apply to this screen.
        /// </summary>
        bool IsSearchable { get; }
        bool HasFieldChooser { get; }

        void Initialize();
        void LoadData();
        bool ValidateScreen();
        void Reload();
        void Reload(bool force);
        void Closing();
        void PauseProcessing();
        void ResumeProcessing();
        bool ProcessMenuEvent(string key);
        void ProcessRadioMenuEvent(string tag);
        void Search(string criteria);
        void ShowFieldChooser();

        event ScreenChangeRequest ScreenChangeRequest;
        event MessageChangedEventHandler HeaderChanged;
        event MessageChangedEventHandler StatusChanged;
        event RadioMenuChangedEventHandler RadioMenuChanged;
        event StatusIconEventHandler StatusIconChanged;
        event ChangeToolBarTextHandler ChangeToolBarText;
        event ProcessURIEventHandler ProcessURI;
    }
}
