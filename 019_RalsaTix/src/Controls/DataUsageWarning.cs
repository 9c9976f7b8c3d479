/*
 * Shows a warning about data charges in the host's content area and replaces the host's menu with
 * Accept and Exit items. Start must run first: it keeps the menu and delegate that both click
 * handlers use later. Accept records the acknowledgement in the app settings and reports the
 * control closed, while Exit reports an exit request.
 */
namespace RalsaTix.Controls
{
    using System;
    using System.Windows.Forms;

    public class DataUsageWarning : ContentControl
    {
        /// <summary>
        /// GetId returns this fixed value for every instance.
        /// </summary>
        public const string Id = "FA912980-9E1B-448f-8689-6E6062A60DF8";

        private ContentControlDelegate _delegate;
        private System.Windows.Forms.MainMenu _mainMenu;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelMessage;

        public override string GetId()
        {
            return Id;
        }

        public DataUsageWarning()
        {
            InitializeComponent();
        }

        public override void Start(System.Windows.Forms.MainMenu mainMenu, ContentControlDelegate contentDelegate)
        {
            // The click handlers read these fields, and the menu items are only wired up below, so
            // a handler can never run before the fields are set.
            _mainMenu = mainMenu;
            _delegate = contentDelegate;
            // Remove buttons from menu
            _mainMenu.MenuItems.Clear();
            MenuItem menuItemAccept = new MenuItem();
            menuItemAccept.Text = "Accept";
            menuItemAccept.Click += new EventHandler(OnMenuItemAcceptClick);
            _mainMenu.MenuItems.Add(menuItemAccept);
            MenuItem menuItemExit = new MenuItem();
            menuItemExit.Text = "Exit";
            menuItemExit.Click +=
                new EventHandler(OnMenuItemExitClick);
            _mainMenu.MenuItems.Add(menuItemExit);

            this.Show();
        }

        private void OnMenuItemAcceptClick(object sender, EventArgs e)
        {
            // Do not show warning again
            AppSettings.Instance.AckedDataUsage = true;
            // The setting is written before the delegate is told, so it is already set when the
            // host reacts to the close.
            this.Hide();

            _delegate.ContentControlClosed(this);
        }

        private void OnMenuItemExitClick(object sender, EventArgs e)
        {
            this.Hide();
            // Exit leaves AckedDataUsage unchanged, so the warning is not marked as accepted.
            _delegate.ContentControlExit();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // InitializeComponent never assigns components, so it stays null and only base.Dispose
            // runs.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(17, 24);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(207, 116);
            this.labelMessage.Text = "You may be charged for data usage by your operator. An unlimited data plan is recommended when using RalsaTix.\r\n\r\nPress \'Accept\' to continue, or \'Exit\' to quit RalsaTix.";
            this.labelMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // DataUsageWarning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.labelMessage);
            this.Name = "DataUsageWarning";
            this.Size = new System.Drawing.Size(240, 165);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
