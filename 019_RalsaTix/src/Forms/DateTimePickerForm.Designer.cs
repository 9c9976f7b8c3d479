namespace RalsaTix.Forms
{
    partial class DateTimePickerForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuItemSave;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.Panel panelControls;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.ListBox listBoxAmPm;
        private System.Windows.Forms.ListBox listBoxMinute;
        private System.Windows.Forms.ListBox listBoxHour;
        private Resco.Controls.OutlookControls.OutlookMonthCalendar monthCalendar;
        private System.Windows.Forms.Panel panelContent;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemSave = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.panelControls = new System.Windows.Forms.Panel();
            this.monthCalendar = new Resco.Controls.OutlookControls.OutlookMonthCalendar();
            this.listBoxAmPm = new System.Windows.Forms.ListBox();
            this.listBoxMinute = new System.Windows.Forms.ListBox();
            this.listBoxHour = new System.Windows.Forms.ListBox();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.panelContent = new System.Windows.Forms.Panel();
            this.panelControls.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemSave);
            this.mainMenu.MenuItems.Add(this.menuItemCancel);
            // 
            // menuItemSave
            // 
            this.menuItemSave.Text = "Save";
            this.menuItemSave.Click += new System.EventHandler(this.OnMenuItemSaveClick);
            // 
            // menuItemCancel
            // 
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.OnMenuItemCancelClick);
            // 
            // panelControls
            // 
            this.panelControls.Controls.Add(this.monthCalendar);
            this.panelControls.Controls.Add(this.listBoxAmPm);
            this.panelControls.Controls.Add(this.listBoxMinute);
            this.panelControls.Controls.Add(this.listBoxHour);
            this.panelControls.Location = new System.Drawing.Point(0, 40);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(240, 180);
            // 
            // monthCalendar
            // 
            this.monthCalendar.Location = new System.Drawing.Point(3, 3);
            this.monthCalendar.Name = "monthCalendar";
            this.monthCalendar.Size = new System.Drawing.Size(161, 159);
            this.monthCalendar.TabIndex = 10;
            // 
            // listBoxAmPm
            // 
            this.listBoxAmPm.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.listBoxAmPm.Items.Add("AM");
            this.listBoxAmPm.Items.Add("PM");
            this.listBoxAmPm.Location = new System.Drawing.Point(213, 2);
            this.listBoxAmPm.Name = "listBoxAmPm";
            this.listBoxAmPm.Size = new System.Drawing.Size(24, 28);
            this.listBoxAmPm.TabIndex = 9;
            // 
            // listBoxMinute
            // 
            this.listBoxMinute.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.listBoxMinute.Items.Add("00");
            this.listBoxMinute.Items.Add("05");
            this.listBoxMinute.Items.Add("10");
            this.listBoxMinute.Items.Add("15");
            this.listBoxMinute.Items.Add("20");
            this.listBoxMinute.Items.Add("25");
            this.listBoxMinute.Items.Add("30");
            this.listBoxMinute.Items.Add("35");
            this.listBoxMinute.Items.Add("40");
            this.listBoxMinute.Items.Add("45");
            this.listBoxMinute.Items.Add("50");
            this.listBoxMinute.Items.Add("55");
            this.listBoxMinute.Location = new System.Drawing.Point(190, 2);
            this.listBoxMinute.Name = "listBoxMinute";
            this.listBoxMinute.Size = new System.Drawing.Size(24, 171);
            this.listBoxMinute.TabIndex = 8;
            // 
            // listBoxHour
            // 
            this.listBoxHour.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.listBoxHour.Items.Add("12");
            this.listBoxHour.Items.Add("1");
            this.listBoxHour.Items.Add("2");
            this.listBoxHour.Items.Add("3");
            this.listBoxHour.Items.Add("4");
            this.listBoxHour.Items.Add("5");
            this.listBoxHour.Items.Add("6");
            this.listBoxHour.Items.Add("7");
            this.listBoxHour.Items.Add("8");
            this.listBoxHour.Items.Add("9");
            this.listBoxHour.Items.Add("10");
            this.listBoxHour.Items.Add("11");
            this.listBoxHour.Location = new System.Drawing.Point(167, 2);
            this.listBoxHour.Name = "listBoxHour";
            this.listBoxHour.Size = new System.Drawing.Size(24, 171);
            this.listBoxHour.TabIndex = 7;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.panelControls);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            this.panelContent.Resize += new System.EventHandler(this.OnPanelContentResize);
            // 
            // DateTimePickerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "DateTimePickerForm";
            this.Text = "";
            this.panelControls.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
