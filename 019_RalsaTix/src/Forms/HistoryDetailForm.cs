/*
 * Shows one time record (a KnownEvent) either as a read-only viewer or as an editor, and writes
 * edits back to it. The constructor stores the event, the caller to notify and the editing flag.
 * OnLoad then copies the event's values into working fields, or blanks them when adding, and
 * builds the rows on a background thread that hands the work back to the UI thread. In the editor,
 * tapping a row opens a chooser or date picker, whose callbacks update the working fields. Save
 * copies those fields onto the event, stores and re-sorts it, and notifies the caller. The
 * viewer's Edit item opens a second instance of this form, which reports back through
 * updateDelegateUpdate so the viewer can rebuild itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;
using Resco.Controls.DetailView;

using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Util;

namespace RalsaTix.Forms
{
	/// <summary>
	/// Implements the three callback interfaces so that choosers, the date picker and a child
	/// editor form can report back to this form.
	/// </summary>
	public class HistoryDetailForm : Form, UpdateDelegate, ChooserDelegate, DateTimePickerDelegate
	{
		/// <summary>
		/// Working copies of the event's fields. Pickers change only these; they reach knownEvent
		/// only in Save.
		/// </summary>
		private Guid jobsiteGuid;
		private Guid activityGuid;
		private ArrayList equipmentGuids;
		private DateTime touchDate;
		/// <summary>
		/// Null means a new record is being added (see IsAdding).
		/// </summary>
		private KnownEvent knownEvent;
		/// <summary>
		/// Notified after a save, after a delete, and when a child editor reports a change.
		/// </summary>
		private UpdateDelegate DelegateForm;
		/// <summary>
		/// Chooses editor or viewer on load, and gates row taps in OnDetailViewItemClick.
		/// </summary>
		private bool isEditing;

		#region Private methods
		private bool IsAdding()
		{
			return knownEvent == null;
		}

		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.Panel panelContent;
		private EDetailView detailView;
		private InputPanel inputPanel;

		/// <summary>
		/// Used with Invoke to run ShowViewer or ShowEditor on the UI thread when they are started
		/// from a background thread.
		/// </summary>
		private delegate void MethodInvoker();

		#region Public methods
		public HistoryDetailForm(KnownEvent aknownEvent, UpdateDelegate delegateForm, bool editing)
		{
			isEditing = editing;
			DelegateForm = delegateForm;
			knownEvent = aknownEvent;

			InitializeComponent();

			this.Text = AppSettings.Instance.ApplicationName;

			// Makes sure the input panel is in components, so Dispose releases it along with the
			// form.
			if (components == null)
			{
				components = new System.ComponentModel.Container();
			}

			components.Add(inputPanel);
		}

		/// <summary>
		/// Called on load and again after a child editor saves, so the working fields and the
		/// rebuilt viewer match the stored event.
		/// </summary>
		private void SetCurrentValues()
		{
			jobsiteGuid = knownEvent.JobsiteGuid;
			activityGuid = knownEvent.ActivityGuid;
			equipmentGuids = knownEvent.EquipmentGuids;
			touchDate = knownEvent.TouchDate;
		}

		/// <summary>
		/// Always true, so Save runs on every Save click.
		/// </summary>
		public bool IsDataValid()
		{
			return true;
		}

		/// <summary>
		/// The order matters: fields are written first, then the event is stored and the KnownEvent
		/// set is re-sorted. The caller is notified last, so it sees the saved, sorted data.
		/// </summary>
		public void Save()
		{
			knownEvent.JobsiteGuid = jobsiteGuid;
			knownEvent.ActivityGuid = activityGuid;
			knownEvent.EquipmentGuids = equipmentGuids;
			knownEvent.TouchDate = touchDate;

			KnownEvent.Update(null, knownEvent);

			DataContext.Instance.SortEntity("KnownEvent");

			DelegateForm.updateDelegateUpdate(this, knownEvent.Guid);
		}

		#endregion

		#region Private methods
		/// <summary>
		/// An empty guid, or a guid the lookup does not resolve, falls back to "(not known)".
		/// </summary>
		private string GetEmployeeName()
		{
			Employee employee = null;
			if (knownEvent.EmployeeGuid != Guid.Empty)
			{
				employee = (Employee) DataContext.Instance.FetchEntityWithGuid("Employee", knownEvent.EmployeeGuid);
			}
			if (employee != null)
			{
				return employee.TitleSingle;
			}
			return "(not known)";
		}

		private string GetJobsiteName()
		{
			Jobsite jobsite = null;
			if (knownEvent.JobsiteGuid != Guid.Empty)
			{
				jobsite = (Jobsite) DataContext.Instance.FetchEntityWithGuid("Jobsite", knownEvent.JobsiteGuid);
			}
			if (jobsite != null)
			{
				return jobsite.TitleSingle;
			}
			return "(not known)";
		}

		/// <summary>
		/// The clock-out guid is shown as "Out" without a lookup. Other guids resolve like the
		/// employee and jobsite names.
		/// </summary>
		private string GetActivityName()
		{
			if (knownEvent.ActivityGuid == Constants.GUID_CLOCK_OUT)
			{
				return "Out";
			}
			Activity activity = null;
			if (knownEvent.ActivityGuid != Guid.Empty)
			{
				activity = (Activity) DataContext.Instance.FetchEntityWithGuid("Activity", knownEvent.ActivityGuid);
			}
			if (activity != null)
			{
				return activity.TitleSingle;
			}
			return "(not known)";
		}

		/// <summary>
		/// A null list gives "None". If no guid resolves, including an empty list, the result is
		/// "Unknown". Otherwise the titles are joined and the last ", " is cut off: "A, B, " has
		/// length 6, and Substring(0, 4) gives "A, B".
		/// </summary>
		private string GetEquipmentName()
		{
			if (knownEvent.EquipmentGuids == null)
			{
				return "None";
			}
			StringBuilder equipmentBuilder = new StringBuilder();
			for (int i = 0; i < knownEvent.EquipmentGuids.Count; i++)
			{
				Guid guid = (Guid) knownEvent.EquipmentGuids[i];
				Equipment equipment = (Equipment) DataContext.Instance.FetchEntityWithGuid("Equipment", guid);
				if (equipment != null)
				{
					equipmentBuilder.Append(equipment.ListTitle).Append(", ");
				}
			}
			if (equipmentBuilder.Length == 0)
			{
				return "Unknown";
			}
			return equipmentBuilder.ToString().Substring(0, equipmentBuilder.Length - 2);
		}

		/// <summary>
		/// When started from OnLoad's thread, the method re-enters itself through Invoke on the UI
		/// thread. When called from updateDelegateUpdate, it runs directly.
		/// </summary>
		private void ShowViewer()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.ShowViewer));
				return;
			}

			// The view stays hidden while its rows are added and is shown once they are all in
			// place.
			detailView.Hide();
			detailView.AddSpacerItem();

			// employee
			string employeeName = GetEmployeeName();
			detailView.AddTextItem("employeeName", "Employee:", employeeName, employeeName.Length, true);

			// jobsite
			if (knownEvent.JobsiteGuid != Guid.Empty)
			{
				string jobsiteName = GetJobsiteName();
				detailView.AddTextItem("jobsiteName", "Location:", jobsiteName, jobsiteName.Length, true);
			}

			// activity
			string activityName = GetActivityName();
			detailView.AddTextItem("activityName", "Cost Code:", activityName, activityName.Length, true);

			// equipment
			if (knownEvent.EquipmentGuids != null)
			{
				string equipmentName = GetEquipmentName();
				detailView.AddTextItem("equipmentName", "Equipment:", equipmentName, equipmentName.Length, true);
			}

			// touchDate
			string dateString = touchDate.ToString();
			detailView.AddTextItem("touchDate", "Date:", dateString, dateString.Length, true);

			detailView.Show();

			// Back is always offered. The Edit/Delete submenu appears only for events that are not
			// read-only and when the user holds the History_List_Edit option.
			MenuItem menuItemBack = new MenuItem();
			menuItemBack.Text = "Back";
			menuItemBack.Click += new EventHandler(this.OnMenuItemBackClick);
			mainMenu.MenuItems.Add(menuItemBack);

			EmployeePermissions permissions = AppSettings.Instance.EmployeePermissions;
			
			if (!knownEvent.IsReadOnly()
				&& SecurityOption.HasSecurityOption(SecurityOption.ops.History_List_Edit))
			{
				MenuItem menuItem = new MenuItem();
				MenuItem menuItemEdit = new MenuItem();
				MenuItem menuItemDelete = new MenuItem();

				mainMenu.MenuItems.Add(menuItem);
				menuItem.MenuItems.Add(menuItemEdit);
				menuItem.MenuItems.Add(menuItemDelete);

				menuItem.Text = "Menu";
				menuItemEdit.Text = "Edit";
				menuItemEdit.Click += new EventHandler(this.OnMenuItemEditClick);
				menuItemDelete.Text = "Delete";
				menuItemDelete.Click += new EventHandler(this.OnMenuItemDeleteClick);
			}
		}

		/// <summary>
		/// Unlike the viewer, the editor uses link rows that can be tapped. In add mode, every name
		/// is a placeholder and the date shows DateTime.MinValue until one is picked.
		/// </summary>
		private void ShowEditor()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.ShowEditor));
				return;
			}

			detailView.AddSpacerItem();

			string employeeName = IsAdding() ? "(not known)" : GetEmployeeName();
			detailView.AddTextItem("employeeName", "Employee:", employeeName, employeeName.Length, true);

			string jobsiteName = IsAdding() ? "(not known)" : GetJobsiteName();
			detailView.AddLinkItem("jobsiteName", "Location:", jobsiteName, false);

			string activityName = IsAdding() ? "(not known)" : GetActivityName();
			detailView.AddLinkItem("activityName", "Cost Code:", activityName, false);

			// The equipment row exists only when the employee's application mask includes
			// equipment. That is the only way to open the equipment chooser.
			if (AppModule.HasEquipment(AppSettings.Instance.EmployeeApplicationMask))
			{
				string equipmentName = IsAdding() ? "None" : GetEquipmentName();
				detailView.AddLinkItem("equipmentName", "Equipment:", equipmentName, false);
			}

			detailView.AddLinkItem("touchDate", "Date:", touchDate.ToString(), false);

			MenuItem menuItemSave = new MenuItem();
			menuItemSave.Text = "Save";
			menuItemSave.Click += new EventHandler(this.OnMenuItemSaveClick);
			mainMenu.MenuItems.Add(menuItemSave);

			MenuItem menuItemCancel = new MenuItem();
			menuItemCancel.Text = "Cancel";
			menuItemCancel.Click += new EventHandler(this.OnMenuItemCancelClick);
			mainMenu.MenuItems.Add(menuItemCancel);
		}
		#endregion

		#region UpdateDelegate methods
		/// <summary>
		/// Called by the child editor after it saves. Rows and menu items are cleared first,
		/// because ShowViewer only appends. The event is re-read before the rebuild, and obj is
		/// then passed up so the caller's list refreshes too.
		/// </summary>
		public void updateDelegateUpdate(object sender, object obj)
		{
			detailView.Items.Clear();
			mainMenu.MenuItems.Clear();

			SetCurrentValues();
			ShowViewer();

			DelegateForm.updateDelegateUpdate(this, obj);
		}
		#endregion


		#region DateTimePickerDelegate methods
		/// <summary>
		/// Updates only the working field and its row. Nothing is stored until Save.
		/// </summary>
		public void OnDateTimePicked(object sender, DateTime dateTime)
		{
			touchDate = dateTime;
			detailView.Items["touchDate"].Text = touchDate.ToString();
		}
		#endregion

		#region EForm implementations
		protected override void OnLoad(System.EventArgs e)
		{
			// The rows are built on a below-normal background thread, so base.OnLoad runs without
			// waiting for them.
			if (IsAdding())
			{
				jobsiteGuid = Guid.Empty;
				activityGuid = Guid.Empty;
				equipmentGuids = null;
				touchDate = DateTime.MinValue;

				Thread thread = new Thread(new ThreadStart(ShowEditor));
				thread.IsBackground = true;
				thread.Priority = ThreadPriority.BelowNormal;
				thread.Start();
			}
			else
			{
				SetCurrentValues();

				Thread thread;
				if (isEditing)
				{
					thread = new Thread(new ThreadStart(ShowEditor));
				}
				else
				{
					thread = new Thread(new ThreadStart(ShowViewer));
				}
				thread.IsBackground = true;
				thread.Priority = ThreadPriority.BelowNormal;
				thread.Start();
			}
			base.OnLoad(e);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Disables the input panel and removes this form from FormStack before the base
			// closing logic runs.
			inputPanel.Enabled = false;

			FormStack.Instance.CloseForm(this);

			base.OnClosing(e);	
		}
		#endregion

		#region ChooserDelegate methods
		/// <summary>
		/// Only the first non-empty part of the selection is applied, checked in this order:
		/// jobsite, activity, equipment. Equipment maps each guid to a display string. For example,
		/// entries "Loader" and "Truck" give "Loader, Truck". An empty map sets equipmentGuids to
		/// null and shows "Unknown".
		/// </summary>
		public void OnChooserSelectionComplete(ChooserSelection selection)
		{
			if (selection.JobsiteGuid != Guid.Empty)
			{
				jobsiteGuid = selection.JobsiteGuid;
				detailView.Items["jobsiteName"].Text = selection.JobsiteName;
			}
			else if (selection.ActivityGuid != Guid.Empty)
			{
				activityGuid = selection.ActivityGuid;
				detailView.Items["activityName"].Text = selection.ActivityName;
			}
			else if (selection.Equipments != null)
			{
				ArrayList equipmentList = new ArrayList();
				foreach (Guid guid in selection.Equipments.Keys)
				{
					equipmentList.Add(guid);
				}
				// No equipment, send back null to caller
				if (equipmentList.Count == 0)
				{
					equipmentList = null;
				}

				string equipmentName = "Unknown";
				if (selection.Equipments != null)
				{
					StringBuilder equipmentBuilder = new StringBuilder();
					foreach (Guid guid in selection.Equipments.Keys)
					{
						string equipmentString = (string) selection.Equipments[guid];
						equipmentBuilder.Append(equipmentString).Append(", ");
					}
					if (equipmentBuilder.Length > 0)
					{
						equipmentName = equipmentBuilder.ToString().Substring(0, equipmentBuilder.Length - 2);
					}
				}
				equipmentGuids = equipmentList;
				detailView.Items["equipmentName"].Text = equipmentName;
			}
		}
		#endregion

		#region Events

		private void OnDetailViewItemClick(object sender, ItemEventArgs e)
		{
			// In the viewer, taps on rows do nothing.
			if (!isEditing)
			{
				return;
			}
			if (e.item.Name == "jobsiteName")
			{
				// Each row opens a chooser with its own step number. Only the equipment chooser
				// allows more than one selection.
				ChooserForm form = new ChooserForm();
				form.Delegate = this;
				form.AddStep(2);
				FormStack.Instance.ShowForm(form);
			}
			if (e.item.Name == "activityName")
			{
				ChooserForm form = new ChooserForm();
				form.Delegate = this;
				form.AddStep(3);
				FormStack.Instance.ShowForm(form);
			}
			if (e.item.Name == "equipmentName")
			{
				ChooserForm form = new ChooserForm();
				form.Delegate = this;
				form.AddStep(4);
				form.AllowMultipleSelection = true;
				FormStack.Instance.ShowForm(form);
			}
			if (e.item.Name == "touchDate")
			{
				// Dates can be picked only from the last 14 days up to now, starting from the
				// current touchDate.
				DateTimePickerForm form = new DateTimePickerForm(this, touchDate, DateTime.Now.Subtract(new TimeSpan(14, 0, 0, 0)), DateTime.Now);
				FormStack.Instance.ShowForm(form);
			}
		}
		
		/// <summary>
		/// The form closes only after Save has stored the record and notified the caller.
		/// </summary>
		private void OnMenuItemSaveClick(object sender, EventArgs e)
		{
			if (IsDataValid())
			{
				Save();
				Close();
			}
		}

		private void OnMenuItemCancelClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnMenuItemEditClick(object sender, EventArgs e)
		{
			// Opens an editor for the same event with this viewer as its delegate. This form stays
			// open and is rebuilt through updateDelegateUpdate.
			HistoryDetailForm form = new HistoryDetailForm(knownEvent, this, true);
			FormStack.Instance.ShowForm(form);
		}

		private void OnMenuItemDeleteClick(object sender, EventArgs e)
		{
			inputPanel.Enabled = false;

			// The default button is Yes. Choosing No leaves the record and the form untouched.
			DialogResult result = MessageBox.Show("Are you sure you want to permanently delete this time record?",
						AppSettings.Instance.ApplicationName,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1);
			if (result == DialogResult.No)
			{
				return;
			}

			KnownEvent.Remove(null, knownEvent.Guid);

			// Guid.Empty tells the caller that no record remains to select.
			DelegateForm.updateDelegateUpdate(this, Guid.Empty);

			Close();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only when disposing is true are managed components released, including the input
			// panel.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.detailView = new garsaTra.CF.Controls.EDetailView();
			this.panelContent = new System.Windows.Forms.Panel();
			this.panelContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// detailView
			// 
			this.detailView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.detailView.KeyNavigation = true;
			this.detailView.LabelWidth = 58;
			this.detailView.SeparatorWidth = 5;
			this.detailView.Location = new System.Drawing.Point(0, 0);
			this.detailView.Name = "detailView";
			this.detailView.PagingStyle = Resco.Controls.DetailView.RescoPageStyle.MultiPage;
			this.detailView.ScrollbarWidth = 32;
			this.detailView.Size = new System.Drawing.Size(240, 268);
			this.detailView.TabIndex = 14;
			this.detailView.ItemClick += new Resco.Controls.DetailView.ItemEventHandler(this.OnDetailViewItemClick);
			// 
			// panelContent
			// 
			this.panelContent.Controls.Add(this.detailView);
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Location = new System.Drawing.Point(0, 0);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(240, 268);
			// 
			// HistoryDetailForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panelContent);
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "HistoryDetailForm";
			this.Text = "";
			this.panelContent.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
