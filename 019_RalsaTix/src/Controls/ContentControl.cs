using System.Windows.Forms;

namespace RalsaTix.Controls
{
    /// <summary>
    /// A screen that MenuForm hosts in its client area, one at a time. Start hands it the shared
    /// soft-key menu and the delegate it reports to; MenuForm passes on activation, key presses,
    /// resizing and closing.
    /// </summary>
    public class ContentControl : UserControl
    {
        public virtual string GetId()
        {
            return null;
        }

        public virtual void Start(MainMenu mainMenu, ContentControlDelegate contentDelegate)
        {
        }

        public virtual void HandleKeyDown(KeyEventArgs e)
        {
        }

        public virtual void OnActivated()
        {
        }

        public virtual void OnDeactivated()
        {
        }

        public virtual void OnClosing()
        {
        }

        public virtual void OnResize()
        {
        }
    }
}
