/*
 * Shows sync log entries in a list on a Windows CE form. The constructor builds the row templates
 * and their circle images. OnLoad starts a background thread that fetches the entries and hands
 * them to the list on the UI thread. Entering a row opens a LogDetailForm for that entry, and
 * closing the form goes through the shared FormStack.
 */
using System;
using System.Reflection;
using System.Web;
using System.Web.Services.Protocols;
using System.Windows.Forms;

namespace RalsaTix.Forms
{
	class LogListForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
		private System.Windows.Forms.MenuItem menuItemBack;
		private garsaTra.CF.Controls.EList list;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.list = new garsaTra.CF.Controls.EList();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			// 
			// menuItemBack
			// 
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
			// 
			// list
			// 
			this.list.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.list.DataRows.Clear();
			this.list.Dock = System.Windows.Forms.DockStyle.Fill;
			this.list.DrawTopBorder = false;
			this.list.GridColor = System.Drawing.Color.WhiteSmoke;
			this.list.KeyNavigation = true;
			this.list.Location = new System.Drawing.Point(0, 0);
			this.list.Name = "list";
			this.list.NoItemsMessage = "There are no log entries";
			this.list.ScrollbarWidth = 32;
			this.list.SelectedTemplateIndex = 1;
			this.list.Size = new System.Drawing.Size(240, 268);
			this.list.TabIndex = 0;
			this.list.TouchScrolling = true;
			this.list.RowEntered += new Resco.Controls.AdvancedList.RowEnteredEventHandler(this.OnListRowEntered);
			// 
			// LogListForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.list);
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "LogListForm";
			this.Text = "Cloud Service";
			this.ResumeLayout(false);

		}
		#endregion



		public LogListForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;

			list.AddRowTemplate(1, 2, CurrentAutoScaleDimensions.Height, true);

			LoadImages();

			if (components == null) components = new System.ComponentModel.Container();
			components.Add(inputPanel);

			// This message stays until PopulateListWorker sets the data source and restores the
			// empty-list message.
			list.NoItemsMessage = "Loading...";
		}

		private void LoadImages()
		{
			var imgGreen = (Resco.Controls.AdvancedList.ImageCell)list.Templates[0].CellTemplates[0];
			var imgRed = (Resco.Controls.AdvancedList.ImageCell)list.Templates[1].CellTemplates[0];
			int height = imgGreen.Size.Height;
			// Circles are drawn at 60% of the image cell height, so a 40-pixel cell gives 24-pixel
			// images.
			int size = (int)(height * 0.6);

			var imagesG = new System.Windows.Forms.ImageList();
			imagesG.ImageSize = new System.Drawing.Size(size, size);
			var imagesR = new System.Windows.Forms.ImageList();
			imagesR.ImageSize = new System.Drawing.Size(size, size);

			var iimage = garsaTra.CF.Images.ImageStore.FetchImage("CircleGreen.png", true);
			// Both image lists hold green at index 0 and red at index 1, each drawn onto its own
			// template's background colour.
			imagesG.Images.Add(garsaTra.CF.Util.Draw.CreateBitmap(iimage, size, list.Templates[0].BackColor, true));
			imagesR.Images.Add(garsaTra.CF.Util.Draw.CreateBitmap(iimage, size, list.Templates[1].BackColor, true));

			iimage = garsaTra.CF.Images.ImageStore.FetchImage("CircleRed.png", true);
			imagesG.Images.Add(garsaTra.CF.Util.Draw.CreateBitmap(iimage, size, list.Templates[0].BackColor, true));
			imagesR.Images.Add(garsaTra.CF.Util.Draw.CreateBitmap(iimage, size, list.Templates[1].BackColor, true));

			imgGreen.ImageList = imagesG;
			imgRed.ImageList = imagesR;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Loading on a background thread keeps the form responsive, and the thread does not
			// keep the process alive.
			var thrd = new System.Threading.Thread(PopulateListWorker);
			thrd.IsBackground = true;
			thrd.Priority = System.Threading.ThreadPriority.BelowNormal;
			thrd.Start();
		}

		delegate void MethodInvoker();
		private void PopulateListWorker()
		{
			Net.SyncLog syncLog = new Net.SyncLog();
			var items = syncLog.GetItems();
			// If the form is disposed before Invoke runs, the exceptions below are swallowed and
			// the list is left untouched.
			try
			{
				if (!list.IsDisposed) Invoke(new MethodInvoker(() =>
					{
						list.DataSource = items;
						// -1 means no active row, which OnListRowEntered ignores.
						list.ActiveRowIndex = -1;
						list.NoItemsMessage = "There are no log entries";
					}));
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The form is removed from the shared form stack before normal closing handling.
			garsaTra.CF.Util.FormStack.Instance.CloseForm(this);

			base.OnClosing(e);
		}
    
		private void OnListRowEntered(object sender, Resco.Controls.AdvancedList.RowEnteredEventArgs e)
		{
			if (list.ActiveRowIndex < 0) return;
			
			// ActiveRowIndex indexes straight into the ArrayList that PopulateListWorker assigned.
			var items = (System.Collections.ArrayList)list.DataSource;
			var item = (Net.SyncLogItem)items[list.ActiveRowIndex];

			garsaTra.CF.Util.FormStack.Instance.ShowForm(new LogDetailForm(item));
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			this.Close();
		}
	}
}
