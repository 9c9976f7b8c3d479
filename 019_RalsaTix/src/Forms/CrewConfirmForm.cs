/*
 * Shows the members of one crew as a checklist so the user can pick who to clock in or out, then
 * reports the unchecked members back through a callback. On load the crew name goes into the
 * header, and a background thread starts the reload. The reload moves itself onto the UI thread,
 * sets up the menu, row template and checkmark images once, and binds one row per employee, each
 * starting checked. Tapping a row flips its image index between 0 and 1. Confirm gathers the Guids
 * of rows left at 0 into a CrewConfirmResult, hands it to the update delegate and closes; Cancel
 * only closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Resco.Controls.AdvancedList;
using Microsoft.WindowsCE.Forms;
using RalsaTix;
using RalsaTix.Forms;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using garsaTra.CF.Images;

namespace RalsaTix.Forms
{
	public class CrewConfirmForm : Form
	{
		/// <summary>
		/// Guid of the crew whose members are listed; it is also returned as the result's Guid.
		/// </summary>
		private Guid _crewGuid = Guid.Empty;
		/// <summary>
		/// Copied into the result unchanged; the form shows the same rows whether clocking in or
		/// out.
		/// </summary>
		private bool _clockingIn;
		private string _ListTitle;

		/// <summary>
		/// Receives the CrewConfirmResult when Confirm passes its check, before the form closes.
		/// </summary>
		UpdateDelegate _updateDelegate;

		private IContainer components;
		private MainMenu mainMenu;
		private EList list;
		private InputPanel inputPanel;
		private System.Windows.Forms.Label labelGroupName;
		private FilledArea filledArea1;
		private System.Windows.Forms.Label label1;
		private Panel panelContent;
		
		#region Constructor
		public CrewConfirmForm(bool clockingIn, string ListTitle, Guid crewGuid, UpdateDelegate updateDelegate)
			: base()
		{
			_clockingIn = clockingIn;
			_ListTitle = ListTitle;
			_crewGuid = crewGuid;
			_updateDelegate = updateDelegate;

			this.InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;
			if (this.components == null)
			{
				this.components = new Container();
			}
			// Registering the input panel in the container lets Dispose release it with the other
			// components.
			this.components.Add(this.inputPanel);
		}
		#endregion
		

		#region Private Methods
		private void SetListEmptyText()
		{
			if (list.DataRows.Count == 0)
			{
				list.NoItemsMessage = "There are no items";
			}
			else
			{
				list.NoItemsMessage = "";
			}
		}

		private void OnListCellClick(object sender, CellEventArgs e)
		{
			// Image index 0 shows CheckmarkOff and 1 shows CheckmarkOn, the order in which
			// LoadListImages adds them, so flipping the bound value toggles the checkbox; a row at
			// 1 becomes 0 and is then counted as an exception on Confirm.
			if (((int)e.DataRow["ListImageIndex"]) == 0)
			{
				//set the item to Checked
				e.DataRow["ListImageIndex"] = 1;
			}
			else
			{
				//set the item to Unchecked
				e.DataRow["ListImageIndex"] = 0;
			}
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			labelGroupName.Text = DataContext.Instance.FetchGroupWithGuid(_crewGuid).Name;
			// The reload starts on a low-priority background thread so OnLoad can return;
			// ReloadData then switches back to the UI thread itself.
			Thread thr = new Thread(new ThreadStart(ReloadDataWorker));
			thr.IsBackground = true;
			thr.Priority = ThreadPriority.BelowNormal;
			thr.Start();
		}

		private void LoadListImages()
		{
			// Normal
			ImageList imageListNormal = new ImageList();
			// Two image lists with matching indexes are built, one for each row template
			// background, so each bitmap is blended with the normal (template 0) or selected
			// (template 1) color.
			imageListNormal.ImageSize = new Size(this.list.ImageSize, this.list.ImageSize);
			this.list.ImageCellNormal.ImageList = imageListNormal;
			// Selected
			ImageList imageListSelected = new ImageList();
			imageListSelected.ImageSize = new Size(this.list.ImageSize, this.list.ImageSize);
			this.list.ImageCellSelected.ImageList = imageListSelected;

			OpenNETCF.Drawing.Imaging.IImage img = ImageStore.FetchImage("CheckmarkOff.png", Draw.AlphaEnabled);
			imageListNormal.Images.Add(Draw.CreateBitmap(img, this.list.ImageSize,
				(this.list as AdvancedList).Templates[0].BackColor, Draw.AlphaEnabled));
			imageListSelected.Images.Add(Draw.CreateBitmap(img, this.list.ImageSize,
				(this.list as AdvancedList).Templates[1].BackColor, Draw.AlphaEnabled));

			img = ImageStore.FetchImage("CheckmarkOn.png", Draw.AlphaEnabled);
			imageListNormal.Images.Add(Draw.CreateBitmap(img, this.list.ImageSize,
				(this.list as AdvancedList).Templates[0].BackColor, Draw.AlphaEnabled));
			imageListSelected.Images.Add(Draw.CreateBitmap(img, this.list.ImageSize,
				(this.list as AdvancedList).Templates[1].BackColor, Draw.AlphaEnabled));
		}
		
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The form is removed from FormStack before the base closing logic runs.
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}
		#endregion
		
		#region Private Methods
		#region SetupList
		private static bool ShowIdNumber()
		{
			// True when EmployeeShow is 1 or 2; those rows are made two lines high instead of one.
			return AppSettings.Instance.EmployeeShow == 2 || AppSettings.Instance.EmployeeShow == 1;
		}
		private bool _listIsSetup;
		private void SetupList()
		{
			list.NoItemsMessage = "Loading...";
			list.Refresh();
			// The guard stops the Confirm and Cancel items, the row template and the images from
			// being added again if ReloadData runs more than once.
			if (!_listIsSetup)
			{
				MenuItem item = new MenuItem();
				item.Text = "Confirm";
				item.Click += new EventHandler(this.OnMenuItemSaveClick);
				this.mainMenu.MenuItems.Add(item);
				
				MenuItem cancelItem = new MenuItem();
				cancelItem.Text = "Cancel";
				cancelItem.Click += new EventHandler(this.OnMenuItemCancelClick);
				this.mainMenu.MenuItems.Add(cancelItem);

				short rowHeight;
				if(ShowIdNumber())
					rowHeight = 2;
				else
					rowHeight = 1;
				this.list.AddRowTemplate(1, rowHeight, this.CurrentAutoScaleDimensions.Height, true);
				this.LoadListImages();
				
				_listIsSetup = true;
			}
		}
		#endregion
		
		private void ReloadDataWorker()
		{
			ReloadData();
		}
		
		struct ListItem 
		{
			public Guid Guid {get; set; }
			public string ListTitle {get; set; }
			public string ListSubtitle {get; set; }
			public int ListImageIndex {get; set; }

		}
		
		private void ReloadData()
		{
			// Need valid invokation
			if (this.InvokeRequired)
			{
				// Re-enters on the UI thread, because the list and menu are touched below; Invoke
				// blocks the worker until this finishes.
				base.Invoke(new MethodInvoker(delegate() { this.ReloadData(); }));
				return;
			}
			SetupList();
			
			List<ListItem> arr = new List<ListItem>(500);
			// ListItem is a struct, so each Add stores a copy and reusing one variable across
			// iterations gives independent rows.
			ListItem item = new ListItem();

			ArrayList employees = DataContext.Instance.FetchGroupWithGuid(_crewGuid).BasicEntities;
			for (int i = 0; i < employees.Count; i++)
			{
				Employee emp = (Employee)employees[i];

				item.Guid = emp.Guid;
				item.ListTitle = emp.ListTitle;
				item.ListSubtitle = emp.ListSubtitle;
				// Every employee starts checked (index 1), so by default the whole crew is
				// confirmed.
				item.ListImageIndex = 1;

				arr.Add(item);				
			}
			
			SetListEmptyText();
			list.DataSource = arr;
			// -1 leaves no row active after binding.
			list.ActiveRowIndex = -1;
		}
		#endregion
		
		private void OnMenuItemSaveClick(object sender, EventArgs e)
		{
			//collect the employees that are unchecked
			ArrayList uncheckedList = new ArrayList();
			// uncheckedList gathers the Guids of the unchecked rows, and those
			// become the exceptions.
			for (int i = 0; i < list.DataRows.Count; i++)
			{
				Row row = list.DataRows[i];
				if((int)row["ListImageIndex"] == 0)
				{
					uncheckedList.Add(row["Guid"]);
				}
			}
			
			//the user needs to select at least one employee to clock in or out
			if(uncheckedList.Count == list.DataRows.Count)
			{
				// Reached when every row is unchecked, including an empty list where both counts
				// are 0; the form stays open and nothing is sent.
				MessageBox.Show("At least one employee must be checked to clock in or out.", AppSettings.Instance.ApplicationName);
			}
			else
			{
				//create a CrewConfirmResult class and run the callback function
				CrewConfirmResult res = new CrewConfirmResult();
				res.ClockingIn = _clockingIn;
				res.Guid = _crewGuid;
				// The title comes from the header label, which OnLoad filled with the crew name.
				res.ListTitle = labelGroupName.Text;
				res.ExceptionList = uncheckedList;
				
				// With five rows of which two were unchecked, ExceptionList holds exactly those
				// two Guids.
				_updateDelegate.updateDelegateUpdate(this, res);
				
				//close out crew confirm form
				this.Close();
			}
		}

		private void OnMenuItemCancelClick(object sender, EventArgs e)
		{
			this.Close();
		}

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
			this.components = new Container();
			this.mainMenu = new MainMenu();
			this.list = new EList();
			this.inputPanel = new InputPanel(this.components);
			this.labelGroupName = new System.Windows.Forms.Label();
			this.filledArea1 = new FilledArea();
			this.label1 = new System.Windows.Forms.Label();
			this.panelContent = new Panel();
			this.panelContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// list
			// 
			this.list.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.list.BackColor = Color.White;
			this.list.DataRows.Clear();
			this.list.GridColor = Color.WhiteSmoke;
			this.list.Location = new Point(0, 40);
			this.list.Name = "list";
			this.list.NoItemsMessage = "There are no items";
			this.list.ScrollbarWidth = 32;
			this.list.SelectionMode = Resco.Controls.AdvancedList.SelectionMode.NoSelect;
			this.list.Size = new Size(240, 228);
			this.list.TabIndex = 0;
			this.list.DrawTopBorder = true;
			this.list.TouchScrolling = true;
			this.list.KeyNavigation = true;
			this.list.CellClick += new CellEventHandler(this.OnListCellClick);
			// 
			// labelGroupName
			// 
			this.labelGroupName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.labelGroupName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
			this.labelGroupName.Location = new Point(0, 3);
			this.labelGroupName.Name = "labelGroupName";
			this.labelGroupName.Size = new Size(240, 16);
			this.labelGroupName.Text = "Group Name";
			this.labelGroupName.TextAlign = ContentAlignment.TopCenter;
			// 
			// filledArea1
			// 
			this.filledArea1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.filledArea1.Location = new Point(69, 61);
			this.filledArea1.Name = "filledArea1";
			this.filledArea1.Size = new Size(240, 1);
			this.filledArea1.TabIndex = 7;
			// 
			// label1
			// 
			this.label1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
				| AnchorStyles.Right)));
			this.label1.Location = new Point(0, 20);
			this.label1.Name = "label1";
			this.label1.Size = new Size(240, 20);
			this.label1.Text = "Select the employees to clock in or out";
			this.label1.TextAlign = ContentAlignment.TopCenter;
			// 
			// panelContent
			// 
			this.panelContent.BackColor = SystemColors.Control;
			this.panelContent.Controls.Add(this.list);
			this.panelContent.Controls.Add(this.label1);
			this.panelContent.Controls.Add(this.labelGroupName);
			this.panelContent.Dock = DockStyle.Fill;
			this.panelContent.Location = new Point(0, 0);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new Size(240, 268);
			// 
			// CrewConfirmForm
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = SystemColors.Control;
			this.ClientSize = new Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panelContent);
			this.Controls.Add(this.filledArea1);
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.Name = "CrewConfirmForm";
			this.Text = "";
			this.panelContent.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		#region CrewConfirmResult
		/// <summary>
		/// Result handed to the update delegate; ExceptionList holds the Guids of the crew members
		/// left unchecked.
		/// </summary>
		public class CrewConfirmResult
		{
			public bool ClockingIn {get; set; }
			public string ListTitle {get; set; }
			public Guid Guid {get; set; }
			public ArrayList ExceptionList {get; set; }
			
		}
		#endregion

		/// <summary>
		/// Parameterless delegate used to pass ReloadData to Invoke.
		/// </summary>
		private delegate void MethodInvoker();
	}
}
