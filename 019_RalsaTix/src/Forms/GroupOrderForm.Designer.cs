namespace RalsaTix.Forms
{
	partial class GroupOrderForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu;
		private garsaTra.CF.Controls.EList list;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.MenuItem menuItemMoveUp;
		private System.Windows.Forms.MenuItem menuItemMoveDown;
		private System.Windows.Forms.Panel panelContent;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemMoveUp = new System.Windows.Forms.MenuItem();
			this.menuItemMoveDown = new System.Windows.Forms.MenuItem();
			this.list = new garsaTra.CF.Controls.EList();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.panelContent = new System.Windows.Forms.Panel();
			this.panelContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemMoveUp);
			this.mainMenu.MenuItems.Add(this.menuItemMoveDown);
			// 
			// menuItemMoveUp
			// 
			this.menuItemMoveUp.Text = "Move Up";
			this.menuItemMoveUp.Click += new System.EventHandler(this.OnButtonUpClick);
			// 
			// menuItemMoveDown
			// 
			this.menuItemMoveDown.Text = "Move Down";
			this.menuItemMoveDown.Click += new System.EventHandler(this.OnButtonDownClick);
			// 
			// list
			// 
			this.list.BackColor = System.Drawing.Color.White;
			this.list.DataRows.Clear();
			this.list.Dock = System.Windows.Forms.DockStyle.Fill;
			this.list.GridColor = System.Drawing.Color.WhiteSmoke;
			this.list.Location = new System.Drawing.Point(0, 0);
			this.list.Name = "list";
			this.list.NoItemsMessage = "No groups";
			this.list.ScrollbarWidth = 32;
			this.list.SelectedTemplateIndex = 1;
			this.list.Size = new System.Drawing.Size(240, 268);
			this.list.TabIndex = 5;
			this.list.KeyNavigation = true;
			// 
			// panelContent
			// 
			this.panelContent.Controls.Add(this.list);
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Location = new System.Drawing.Point(0, 0);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(240, 268);
			// 
			// GroupOrderForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panelContent);
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "GroupOrderForm";
			this.Text = "";
			this.panelContent.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
