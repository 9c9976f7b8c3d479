/*
 * Shows the master records of one entity kind in a filterable touch list, and opens a detail form
 * for the tapped row or for a new record. The list is filled by ReloadData, which first runs on a
 * background thread started from OnLoad and then marshals itself onto the UI thread with Invoke.
 * The first ReloadData also builds the row template, the images and the menu, then sets
 * _listIsSetup. _listFilterActive tells whether the filter box holds a real filter or only a
 * prompt. Detail forms receive this form, which implements UpdateDelegate; a call to
 * updateDelegateUpdate reloads the list.
 */
namespace RalsaTix.Forms
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Data;
	using System.Drawing;
	using System.ComponentModel;
	using System.Data.SqlServerCe;
	using System.Windows.Forms;

	using garsaTra.CF.Controls;
	using garsaTra.CF.Data;
	using garsaTra.CF.Images;
	using garsaTra.CF.Util;

	using Microsoft.WindowsCE.Forms;

	using OpenNETCF.Drawing;
	using OpenNETCF.Drawing.Imaging;

	using Resco.Controls.AdvancedList;

	#endregion

	public class EntityListForm : Form, UpdateDelegate
	{
		#region Instance Data

		private IContainer components;
		private MainMenu mainMenu;
		private TextBox textBoxFilter;
		private EList list;
		private InputPanel inputPanel;
		private Label labelTitle;
		private Button buttonClearFilter;

		/// <summary>
		/// Compared with the EntityKind constants everywhere, and with the literals 1, 2 and 3 in
		/// AllowEditing.
		/// </summary>
		private int _entityKind;
		/// <summary>
		/// When not null, adds a "Set Default" menu item that opens a DefaultsForm for this object.
		/// </summary>
		private DefaultEntity _defaultEntity;
		/// <summary>
		/// Set at the end of the first ReloadData; until then the row template and menu do not
		/// exist, and the filter box refuses focus.
		/// </summary>
		private bool _listIsSetup;
		/// <summary>
		/// Decided once in the constructor and read when the menu is built and when the empty-list
		/// text is chosen.
		/// </summary>
		private bool _allowNew;
		/// <summary>
		/// False while the box shows a prompt: reloads then pass a null filter and text changes are
		/// ignored.
		/// </summary>
		private bool _listFilterActive;

		#endregion

		#region Constructors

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
			this.textBoxFilter = new System.Windows.Forms.TextBox();
			this.list = new garsaTra.CF.Controls.EList();
			this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.labelTitle = new System.Windows.Forms.Label();
			this.buttonClearFilter = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// textBoxFilter
			//
			this.textBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxFilter.BackColor = System.Drawing.Color.White;
			this.textBoxFilter.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.textBoxFilter.ForeColor = System.Drawing.Color.Black;
			this.textBoxFilter.Location = new System.Drawing.Point(2, 22);
			this.textBoxFilter.Multiline = true;
			this.textBoxFilter.Name = "textBoxFilter";
			this.textBoxFilter.Size = new System.Drawing.Size(204, 16);
			this.textBoxFilter.TabIndex = 5;
			this.textBoxFilter.Text = "Enter a name or number...";
			this.textBoxFilter.TextChanged += new System.EventHandler(this.OnTextBoxFilterTextChanged);
			this.textBoxFilter.GotFocus += new System.EventHandler(this.OnTextBoxFilterGotFocus);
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
			this.list.KeyNavigation = true;
			this.list.Location = new System.Drawing.Point(0, 40);
			this.list.Name = "list";
			this.list.NoItemsMessage = "";
			this.list.ScrollbarWidth = 32;
			this.list.SelectedTemplateIndex = 1;
			this.list.Size = new System.Drawing.Size(240, 228);
			this.list.TabIndex = 3;
			this.list.TouchScrolling = true;
			this.list.RowEntered += new Resco.Controls.AdvancedList.RowEnteredEventHandler(this.OnListRowEntered);
			//
			// inputPanel
			//
			this.inputPanel.EnabledChanged += new System.EventHandler(this.OnInputPanelEnabledChanged);
			//
			// labelTitle
			//
			this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(3, 4);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(236, 18);
			this.labelTitle.Text = "Items";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			//
			// buttonClearFilter
			//
			this.buttonClearFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClearFilter.Location = new System.Drawing.Point(205, 22);
			this.buttonClearFilter.Name = "buttonClearFilter";
			this.buttonClearFilter.Size = new System.Drawing.Size(33, 16);
			this.buttonClearFilter.TabIndex = 7;
			this.buttonClearFilter.Text = "x";
			this.buttonClearFilter.Click += new System.EventHandler(this.OnButtonClearFilterClick);
			//
			// EntityListForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.buttonClearFilter);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.list);
			this.Controls.Add(this.textBoxFilter);
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "EntityListForm";
			this.Text = "";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Determine if the current user is allowed to edit the current entity type
		/// </summary>
		/// <returns>true if user is allowed to edit entity, false if not</returns>
		private bool AllowEditing()
		{
			// default to enabled
			bool bReturn = true;

			// Each of kinds 1 to 3 needs the security option with the same number; for example,
			// kind 2 without option 2 gives false. Any other kind is always allowed.
			if (this._entityKind == 1 && !SecurityOption.HasSecurityOption(1))
				bReturn = false;
			if (this._entityKind == 2 && !SecurityOption.HasSecurityOption(2))
				bReturn = false;
			if (this._entityKind == 3 && !SecurityOption.HasSecurityOption(3))
				bReturn = false;

			return bReturn;
		}

		public EntityListForm(int entityKind, DefaultEntity defaultEntity)
		{
			this._entityKind = entityKind;
			this._defaultEntity = defaultEntity;

			// Must run before any control below is touched, since it creates them all.
			this.InitializeComponent();

			// Set the app name
			Text = AppSettings.Instance.ApplicationName;

			// Determine if the form is allowed to create new instance of this type
			this._allowNew = false;

			// new allowable only in details mode...
			if (AppSettings.Instance.ApplicationId == 1)
			{
				// .. and only if user is supposed to be able to edit this entity type.
				if (this.AllowEditing())
					this._allowNew = true;
			}

			// new allowable in progress mode for job sites
			else if (entityKind == EntityKind.JOBSITE)
			{
				this._allowNew = true;
			}

			if (components == null)
			{
				components = new Container();
			}
			// Registered in components so that Dispose releases the input panel along with the
			// form.
			components.Add(inputPanel);

			// The x button starts hidden, so the text box takes over its width, here 204 + 33 =
			// 237; the focus and clear handlers give that width back and take it again in step
			// with Visible.
			textBoxFilter.Width += buttonClearFilter.Width;
			buttonClearFilter.Visible = false;

			// Use simple entity kind title since we're only dealing with masters
			switch (_entityKind)
			{
				case EntityKind.EMPLOYEE:
					labelTitle.Text = "Employees";
					break;
				case EntityKind.JOBSITE:
					labelTitle.Text = "Locations";
					break;
				case EntityKind.ACTIVITY:
					labelTitle.Text = "Cost Codes";
					break;
				case EntityKind.EQUIPMENT:
					labelTitle.Text = "Equipment";
					break;
			}
		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Replaces the designer's generic prompt with one for this entity kind.
			SetFilterBoxMessage();

			// Load on a back ground thread so the application form loads quickly
			System.Threading.Thread workerThread =
				new System.Threading.Thread(ReloadData);
			workerThread.IsBackground = true;
			workerThread.Priority = System.Threading.ThreadPriority.BelowNormal;
			// ReloadData finds InvokeRequired true and runs its work through Invoke, so the fetch
			// itself still runs on the UI thread; the thread only lets OnLoad return first.
			workerThread.Start();
		}

		private void SetFilterBoxMessage()
		{
			switch (_entityKind)
			{
				case EntityKind.EMPLOYEE:
					textBoxFilter.Text = "Enter a name or ID...";
					break;
				case EntityKind.JOBSITE:
					textBoxFilter.Text = "Enter a location or number...";
					break;
				case EntityKind.ACTIVITY:
					textBoxFilter.Text = "Enter a cost code or ID...";
					break;
				case EntityKind.EQUIPMENT:
					textBoxFilter.Text = "Enter a name or ID...";
					break;
			}
		}

		// show the ID for this entity?
		private bool ShowIdNumber()
		{
			// A setting of 1 or 2 shows the ID; any other value, or an unknown kind, hides it. The
			// result picks the row count passed to AddRowTemplate.
			switch (_entityKind)
			{
				case EntityKind.EMPLOYEE:
					return AppSettings.Instance.EmployeeShow == 2 ||
						AppSettings.Instance.EmployeeShow == 1;
				case EntityKind.JOBSITE:
					return AppSettings.Instance.JobsiteShow == 2 ||
						AppSettings.Instance.JobsiteShow == 1;
				case EntityKind.ACTIVITY:
					return AppSettings.Instance.ActivityShow == 2 ||
						AppSettings.Instance.ActivityShow == 1;
				case EntityKind.EQUIPMENT:
					return AppSettings.Instance.EquipmentShow == 2 ||
						AppSettings.Instance.EquipmentShow == 1;
			}

			return false;
		}

		public void updateDelegateUpdate(object sender, object obj)
		{
			// A null object reloads and restores the row that was active before the reload.
			if (obj == null)
			{
				ReloadData();
				return;
			}

			// Any other object must be a boxed Guid, which becomes the active row after the
			// reload.
			ReloadData((Guid)obj);
		}

		private void SelectItem()
		{
			int i = list.ActiveRowIndex;
			// A negative index means no row is active, so nothing opens.
			if (i < 0)
			{
				return;
			}

			list.Refresh();

			// The row index is used directly as an index into the ArrayList data source, and the
			// entry is cast to the concrete type for the kind.
			ArrayList items = (ArrayList) list.DataSource;
			BasicEntity item = (BasicEntity) items[i];

			switch (_entityKind)
			{
				case EntityKind.EMPLOYEE:
					// The last argument is false here and true from the New menu item.
					FormStack.Instance.ShowForm(new EmployeeDetailForm((Employee) item, this, false));
					break;
				case EntityKind.JOBSITE:
					FormStack.Instance.ShowForm(new JobsiteDetailForm((Jobsite) item, this, false));
					break;
				case EntityKind.ACTIVITY:
					FormStack.Instance.ShowForm(new ActivityDetailForm((Activity) item, this, false));
					break;
				case EntityKind.EQUIPMENT:
					FormStack.Instance.ShowForm(new EquipmentDetailForm((Equipment) item, this, false));
					break;
			}
		}

		private void SetListEmptyText()
		{
			// A filter that matched nothing comes first, then the hint to tap New, then a plain
			// "none available" message. A non-empty list clears the "Loading..." text set by
			// ReloadData.
			if (list.DataRows.Count == 0)
			{
				switch (_entityKind)
				{
					case EntityKind.EMPLOYEE:
						if (_listFilterActive)
						{
							list.NoItemsMessage = "No employees found";
						}
						else if (_allowNew)
						{
							list.NoItemsMessage = "Tap New to create a new employee";
						}
						else
						{
							list.NoItemsMessage = "No employees available";
						}
						break;
					case EntityKind.JOBSITE:
						if (_listFilterActive)
						{
							list.NoItemsMessage = "No locations found";
						}
						else if (_allowNew)
						{
							list.NoItemsMessage = "Tap New to create a new location";
						}
						else
						{
							list.NoItemsMessage = "No locations available";
						}
						break;
					case EntityKind.ACTIVITY:
						if (_listFilterActive)
						{
							list.NoItemsMessage = "No cost codes found";
						}
						else if (_allowNew)
						{
							list.NoItemsMessage = "Tap New to create a new cost code";
						}
						else
						{
							list.NoItemsMessage = "No cost codes available";
						}
						break;
					case EntityKind.EQUIPMENT:
						if (_listFilterActive)
						{
							list.NoItemsMessage = "No equipment found";
						}
						else if (_allowNew)
						{
							list.NoItemsMessage = "Tap New to create new equipment";
						}
						else
						{
							list.NoItemsMessage = "No equipment available";
						}
						break;
				}
			}
			else
			{
				list.NoItemsMessage = "";
			}
		}


		/// <summary>
		/// Each image is drawn twice, once on the background of template 0 for normal rows and once
		/// on that of template 1 for selected rows. Its order of addition gives it image index 0 or
		/// 1, which SetListImageIndices relies on.
		/// </summary>
		private void LoadListImages()
		{
			ImageList normalImages = new ImageList();
			normalImages.ImageSize = new Size(list.ImageSize, list.ImageSize);
			list.ImageCellNormal.ImageList = normalImages;

			ImageList selectedImages = new ImageList();
			selectedImages.ImageSize = new Size(list.ImageSize, list.ImageSize);
			list.ImageCellSelected.ImageList = selectedImages;

			// Active Job Clock
			IImage img1 = ImageStore.FetchImage("JobClock.LightNone.png", garsaTra.CF.Util.Draw.AlphaEnabled);
			normalImages.Images.Add(garsaTra.CF.Util.Draw.CreateBitmap(img1, list.ImageSize, list.Templates[0].BackColor, garsaTra.CF.Util.Draw.AlphaEnabled));
			selectedImages.Images.Add(garsaTra.CF.Util.Draw.CreateBitmap(img1, list.ImageSize, list.Templates[1].BackColor, garsaTra.CF.Util.Draw.AlphaEnabled));

			// Assigned to Equipment Device
			IImage img2 = ImageStore.FetchImage("KeytabPair.png", garsaTra.CF.Util.Draw.AlphaEnabled);
			normalImages.Images.Add(garsaTra.CF.Util.Draw.CreateBitmap(img2, list.ImageSize, list.Templates[0].BackColor, garsaTra.CF.Util.Draw.AlphaEnabled));
			selectedImages.Images.Add(garsaTra.CF.Util.Draw.CreateBitmap(img2, list.ImageSize, list.Templates[1].BackColor, garsaTra.CF.Util.Draw.AlphaEnabled));
		}

		private ArrayList SetListImageIndices(ArrayList items)
		{
			ArrayList elementsOnDevice = new ArrayList();

			// Reads every row of tb_AssignedDevice directly by table and index, with no query, and
			// collects the distinct Guids from column 4.
			using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
			{
				conn.Open();

				SqlCeCommand cmd = new SqlCeCommand();
				cmd.CommandType = CommandType.TableDirect;
				cmd.CommandText = "tb_AssignedDevice";
				cmd.IndexName = "pk_AssignedDevice";
				cmd.Connection = conn;

				SqlCeDataReader r = cmd.ExecuteReader();
				while (r.Read())
				{
					Guid guid = FormatSql.GuidFromSql(r[4]);
					if (!elementsOnDevice.Contains(guid))
						elementsOnDevice.Add(guid);
				}
				r.Close();

				conn.Close();
			}

			// Employees found in that set get image 1 and jobsites image 0; unmatched items keep
			// their index. The same list is returned.
			for (int i = 0; i < items.Count; i++)
			{
				if (_entityKind == EntityKind.EMPLOYEE)
				{
					Employee emp = (Employee)items[i];
					if (elementsOnDevice.Contains(emp.Guid))
						emp.ListImageIndex = 1;
				}
				else if (_entityKind == EntityKind.JOBSITE)
				{
					Jobsite jobsite = (Jobsite)items[i];
					if (elementsOnDevice.Contains(jobsite.Guid))
						jobsite.ListImageIndex = 0;
				}
			}

			return items;
		}

		private void ReloadData()
		{
			ReloadData(Guid.Empty);
		}

		private void ReloadData(Guid activeGuid)
		{
			if (this.InvokeRequired)
			{
				// Invoke blocks the calling thread until this call has finished on the UI thread.
				this.Invoke(new MethodInvoker(delegate() { this.ReloadData(activeGuid); }));
				return;
			}

			list.NoItemsMessage = "Loading...";
			// Refresh paints the "Loading..." text at once, before the fetch below ties up the UI
			// thread.
			list.Refresh();

			// Setup the list only once, even though we reload the data more than once
			if (_listIsSetup == false)
			{
				short i;
				// Setup templates
				if (ShowIdNumber())
				{
					i = 2;
				}
				else
				{
					i = 1;
				}
				// The second argument is 2 when IDs are shown and 1 otherwise; the height comes
				// from the form's current autoscale dimensions.
				list.AddRowTemplate(2, i, base.CurrentAutoScaleDimensions.Height, true);
				LoadListImages();

				// Setup buttons
				MenuItem menuItemBack = new MenuItem();
				menuItemBack.Text = "Back";
				menuItemBack.Click += new EventHandler(OnMenuItemBackClick);
				mainMenu.MenuItems.Add(menuItemBack);

				// The "Menu" item is added only when it would have at least one child.
				if (_allowNew || _defaultEntity != null)
				{
					MenuItem menuItemMenu = new MenuItem();
					menuItemMenu.Text = "Menu";
					mainMenu.MenuItems.Add(menuItemMenu);

					if (_allowNew)
					{
						MenuItem menuItemNew = new MenuItem();
						menuItemNew.Text = "New";
						menuItemNew.Click += new EventHandler(this.OnMenuItemNewClick);
						menuItemMenu.MenuItems.Add(menuItemNew);
					}
					if (_defaultEntity != null)
					{
						MenuItem menuItemSetDefault = new MenuItem();
						menuItemSetDefault.Text = "Set Default";
						menuItemSetDefault.Click += new EventHandler(this.OnMenuItemSetDefaultClick);
						menuItemMenu.MenuItems.Add(menuItemSetDefault);
					}
				}
				_listIsSetup = true;
			}

			// Remember the active item so it can be set active later
			list.RememberActiveGuid();

			// Load data
			string filterString = null;
			if (_listFilterActive)
			{
				filterString = textBoxFilter.Text;
			}

			switch (_entityKind)
			{
				case EntityKind.EMPLOYEE:
					list.DataSource = SetListImageIndices(DataContext.Instance.FetchBasicEntity("Employee", filterString));
					break;
				case EntityKind.JOBSITE:
					list.DataSource = SetListImageIndices(DataContext.Instance.FetchBasicEntity("Jobsite", filterString));
					break;
				case EntityKind.ACTIVITY:
					list.DataSource = DataContext.Instance.FetchBasicEntity("Activity", filterString);
					break;
				case EntityKind.EQUIPMENT:
					list.DataSource = DataContext.Instance.FetchBasicEntity("Equipment", filterString);
					// Every equipment row gets image index -1, so none of them shows an image.
					for (int i = 0; i < ((ArrayList)list.DataSource).Count; i++)
					{
						((Equipment)((ArrayList)list.DataSource)[i]).ListImageIndex = -1;
					}
					break;
			}

			// Set the previously active item as active again
			if (activeGuid != Guid.Empty)
			{
				list.SetActiveGuid(activeGuid);
			}
			else
			{
				list.RestoreActiveGuid();
			}

			// Runs last, because it tests the row count of the new data.
			SetListEmptyText();

		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			char keyChar = e.KeyChar;

			// A letter or digit typed anywhere else moves focus to the filter box and goes into
			// it. Once the list is set up, Focus fires OnTextBoxFilterGotFocus, which already
			// clears the prompt and turns the filter on. The branch below then matters only before
			// that.
			if (Char.IsLetterOrDigit(keyChar) && !this.textBoxFilter.Focused)
			{
				// Put focus on the filter textbox and start typing into it
				this.textBoxFilter.Focus();

				if (this._listFilterActive == false)
				{
					// Clearing while the flag is still false causes no reload; the next append
					// triggers the first filtered one.
					this.textBoxFilter.Text = "";
					_listFilterActive = true;
				}
				this.textBoxFilter.Text += keyChar;
				textBoxFilter.SelectionStart = textBoxFilter.Text.Length;

				//Don't call base.OnKeyPress(e); Let the text filtering do the rest
			}
			else
			{
				base.OnKeyPress(e);
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// This will force the SIP to roll away before closing so it can't be stuck open
			this.inputPanel.Enabled = false;

			FormStack.Instance.CloseForm(this);

			base.OnClosing(e);
		}

		private void OnMenuItemNewClick(object sender, EventArgs e)
		{
			switch (_entityKind)
			{
				case EntityKind.EMPLOYEE:
					FormStack.Instance.ShowForm(new EmployeeDetailForm(null, this, true));
					break;
				case EntityKind.JOBSITE:
					FormStack.Instance.ShowForm(new JobsiteDetailForm(null, this, true));
					break;
				case EntityKind.ACTIVITY:
					FormStack.Instance.ShowForm(new ActivityDetailForm(null, this, true));
					break;
				case EntityKind.EQUIPMENT:
					FormStack.Instance.ShowForm(new EquipmentDetailForm(null, this, true));
					break;
			}
		}

		private void OnListRowEntered(object sender, RowEnteredEventArgs e)
		{
			SelectItem();
		}

		private void OnMenuItemSetDefaultClick(object sender, EventArgs e)
		{
			FormStack.Instance.ShowForm(new DefaultsForm(_defaultEntity));
		}

		private void OnInputPanelEnabledChanged(object sender, EventArgs e)
		{
			// The list loses the panel's height when the panel shows and gets it back when the
			// panel hides; with an 80 pixel panel, 228 becomes 148 and then 228 again. This works
			// only while these calls keep alternating.
			if (inputPanel.Enabled)
			{
				list.Size = new Size(list.Size.Width, list.Size.Height - inputPanel.Bounds.Height);
			}
			else
			{
				list.Size = new Size(list.Size.Width, list.Size.Height + inputPanel.Bounds.Height);
			}
		}

		private void OnTextBoxFilterGotFocus(object sender, EventArgs e)
		{
			// Before the first load has finished, focus goes back to the list so that no filtering
			// starts without a template.
			if (!_listIsSetup)
			{
				this.list.Focus();
				return;
			}

			if (buttonClearFilter.Visible == false)
			{
				//Show the x button
				textBoxFilter.Width -= buttonClearFilter.Width;
				buttonClearFilter.Show();
			}
			// The prompt is cleared while the flag is still false, so that clearing does not
			// trigger a reload with the prompt as the filter.
			if (_listFilterActive == false)
			{
				textBoxFilter.Text = "";
				_listFilterActive = true;
			}

			if (AppSettings.Instance.AutoShowSip)
				inputPanel.Enabled = true;
		}

		private void OnTextBoxFilterTextChanged(object sender, EventArgs e)
		{
			// Runs a full database reload on every change to the text.
			if (_listFilterActive)
			{
				ReloadData();
			}
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			this.Close();
		}

		private void OnButtonClearFilterClick(object sender, EventArgs e)
		{
			// If we're not showing the x button then don't give its space back
			if (buttonClearFilter.Visible)
			{
				//Hide the x button
				textBoxFilter.Width += buttonClearFilter.Width;
				buttonClearFilter.Hide();
			}

			if (AppSettings.Instance.AutoShowSip)
				inputPanel.Enabled = false;

			// The flag is cleared before SetFilterBoxMessage, so that the prompt text it writes is
			// not taken as a filter; the reload then fetches everything.
			_listFilterActive = false;
			SetFilterBoxMessage();
			ReloadData();
		}

		/// <summary>
		/// Parameterless delegate that ReloadData hands to Invoke.
		/// </summary>
		private delegate void MethodInvoker();
	}
}
