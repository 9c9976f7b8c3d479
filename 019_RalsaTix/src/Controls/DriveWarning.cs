/*
 * Shows the first-run driving warning as a ContentControl. Start replaces the shared soft-key menu
 * with Accept and Exit, and each choice hides the screen and hands control back to the host
 * delegate. Accept records the acknowledgement and reports the screen as closed, while Exit asks
 * the host to leave.
 */
namespace RalsaTix.Controls
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The first screen: a warning not to use the device while driving. Accept records the
    /// acknowledgement so it is not shown again; Exit leaves the program.
    /// </summary>
    public class DriveWarning : ContentControl
    {
        public const string Id = "0B6E0C52-3B8D-4F7A-9C1E-5D2A7F4E8B10";

        private ContentControlDelegate _delegate;
        private MainMenu _mainMenu;
        private Label labelMessage;

        public override string GetId()
        {
            return Id;
        }

        public DriveWarning()
        {
            InitializeComponent();
        }

        public override void Start(MainMenu mainMenu, ContentControlDelegate contentDelegate)
        {
            _mainMenu = mainMenu;
            _delegate = contentDelegate;
            // The menu is shared between screens, so clearing it first removes the previous
            // screen's soft keys.
            _mainMenu.MenuItems.Clear();

            MenuItem menuItemAccept = new MenuItem();
            menuItemAccept.Text = "Accept";
            menuItemAccept.Click += new EventHandler(OnMenuItemAcceptClick);
            _mainMenu.MenuItems.Add(menuItemAccept);
            MenuItem menuItemExit = new MenuItem();
            menuItemExit.Text = "Exit";
            menuItemExit.Click += new EventHandler(OnMenuItemExitClick);
            _mainMenu.MenuItems.Add(menuItemExit);

            this.Show();
        }

        private void OnMenuItemAcceptClick(object sender, EventArgs e)
        {
            // The acknowledgement is stored before the delegate is told the screen closed, so the
            // setting is already true when the host reacts.
            AppSettings.Instance.AckedDriveWarning = true;
            this.Hide();
            _delegate.ContentControlClosed(this);
        }

        private void OnMenuItemExitClick(object sender, EventArgs e)
        {
            this.Hide();
            // Exit leaves AckedDriveWarning unchanged.
            _delegate.ContentControlExit();
        }

        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.labelMessage.Location = new System.Drawing.Point(3, 10);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(234, 145);
            this.labelMessage.Text = "Do not use this program while driving. Stop in a safe place before you clock in or out.";
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.labelMessage);
            this.Name = "DriveWarning";
            this.Size = new System.Drawing.Size(240, 165);
            this.ResumeLayout(false);
        }
    }
}
