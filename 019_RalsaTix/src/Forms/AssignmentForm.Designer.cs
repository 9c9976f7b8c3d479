namespace RalsaTix.Forms
{
	partial class AssignmentForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemBack;
		private garsaTra.CF.Controls.EList list;
		private System.Windows.Forms.Panel panelContent;
		private System.Windows.Forms.Label labelTitle;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;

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
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.list = new garsaTra.CF.Controls.EList();
			this.panelContent = new System.Windows.Forms.Panel();
			this.labelTitle = new System.Windows.Forms.Label();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.panelContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuItemBack
			// 
			this.menuItemBack.Text = "";
			// 
			// list
			// 
			this.list.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.list.BackColor = System.Drawing.Color.White;
			this.list.DataRows.Clear();
			this.list.DataSource = null;
			this.list.DrawBottomBorder = false;
			this.list.DrawTopBorder = true;
			this.list.GridColor = System.Drawing.Color.WhiteSmoke;
			this.list.Location = new System.Drawing.Point(0, 31);
			this.list.Name = "list";
			this.list.NoItemsMessage = null;
			this.list.ScrollbarWidth = 32;
			this.list.SelectionMode = Resco.Controls.AdvancedList.SelectionMode.NoSelect;
			this.list.Size = new System.Drawing.Size(240, 237);
			this.list.TabIndex = 0;
			// 
			// panelContent
			// 
			this.panelContent.BackColor = System.Drawing.SystemColors.Control;
			this.panelContent.Controls.Add(this.labelTitle);
			this.panelContent.Controls.Add(this.list);
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Location = new System.Drawing.Point(0, 0);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(240, 268);
			// 
			// labelTitle
			// 
			this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(3, 9);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(234, 20);
			this.labelTitle.Text = "Employee/Location Name";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// AssignmentForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panelContent);
			this.Menu = this.mainMenu;
			this.Name = "AssignmentForm";
			this.Text = "Assignments";
			this.panelContent.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
