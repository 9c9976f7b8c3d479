/*
 * Shows one equipment record read-only, or lets the user add a new record or edit an existing one,
 * on a Windows Mobile form. OnLoad starts ShowViewer or ShowEditor on a background thread, and
 * each re-enters itself on the UI thread through Invoke before it fills the detail view and the
 * menu. Private fields hold the working copy of every value: SetCurrentValues loads them from the
 * record, IsDataValid reloads them from the detail view items, and SaveAndClose writes them back,
 * stores the photo, closes the form and notifies the delegate form. Edit opens a second instance
 * of this form with the viewer as its delegate, and the viewer rebuilds itself when that editor
 * reports back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsMobile.Status;
using Resco.Controls.DetailView;
using garsaTra.CF.Data;
using garsaTra.CF.Controls;
using garsaTra.CF.Util;

namespace RalsaTix.Forms
{
	/// <summary>
	/// Implements UpdateDelegate so an editor opened from the viewer can call back into it, and
	/// ChooserDelegate so it receives the jobsite picked in the chooser.
	/// </summary>
	public class EquipmentDetailForm : Form, UpdateDelegate, ChooserDelegate
	{
		private Container components = null;
		private MainMenu mainMenu;
		
		private Panel panelContent;
		private EDetailView detailView;
		private InputPanel inputPanel;
		private PictureBox pictureBox1;
		
		/// <summary>
		/// Auto-capitalize flags, one per text field; each is cleared when its field loses focus,
		/// so the first character is capitalized again on the next visit.
		/// </summary>
		private bool _alreadyCapitalizedName;
		private bool _alreadyCapitalizedDetails;
		private bool _alreadyCapitalizedComments;
		
		private string name;
		private string idNumber;
		private string alternateNumber;
		/// <summary>
		/// double.NaN stands for "no rate" throughout: set on add, on empty input and on
		/// unparseable input.
		/// </summary>
		private double rate;
		private string details;
		private string comments;
		private Guid jobsiteGuid;
		private Guid typeGuid;
		private byte[] photo;
		
		/// <summary>
		/// Built by GenerateTypeArray each time the editor is shown; the type combo box's selected
		/// index indexes this array directly, with the "Choose" placeholder at 0.
		/// </summary>
		private EquipmentType[] typeChoices;
		
		/// <summary>
		/// Null means a new record is being added (see IsAdding).
		/// </summary>
		private Equipment equipment;
		
		/// <summary>
		/// Notified after a save with the saved record's Guid, or after a delete with Guid.Empty.
		/// </summary>
		private UpdateDelegate DelegateForm;
		
		private bool isEditing;
		/// <summary>
		/// Set by any item change; Cancel offers to save only when this is true.
		/// </summary>
		private bool _dirty;

		/// <summary>
		/// Lets the parameterless ShowViewer and ShowEditor be passed to Invoke.
		/// </summary>
		private delegate void MethodInvoker();

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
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
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.detailView = new garsaTra.CF.Controls.EDetailView();
            this.panelContent = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // inputPanel
            // 
            this.inputPanel.EnabledChanged += new System.EventHandler(this.OnInputPanelEnabledChanged);
            // 
            // detailView
            // 
            this.detailView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.detailView.DrawBottomBorder = false;
            this.detailView.DrawTopBorder = false;
            this.detailView.KeyNavigation = true;
            this.detailView.LabelWidth = 75;
            this.detailView.Location = new System.Drawing.Point(0, 0);
            this.detailView.Name = "detailView";
            this.detailView.NoItemsMessage = null;
            this.detailView.PagingStyle = Resco.Controls.DetailView.RescoPageStyle.Classic;
            this.detailView.ScrollbarWidth = 32;
            this.detailView.Size = new System.Drawing.Size(240, 268);
            this.detailView.TabIndex = 14;
            this.detailView.ItemLostFocus +=new Resco.Controls.DetailView.ItemEventHandler(this.OnDetailViewItemLostFocus);
            this.detailView.ItemClick +=new Resco.Controls.DetailView.ItemEventHandler(this.OnDetailViewItemClick);
            this.detailView.ItemChanged +=new Resco.Controls.DetailView.ItemEventHandler(this.OnDetailViewItemChanged);
            // 
            // panelContent
            // 
            this.panelContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.panelContent.Controls.Add(this.pictureBox1);
            this.panelContent.Controls.Add(this.detailView);
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(74, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(80, 80);
            this.pictureBox1.Visible = false;
            //
            // EquipmentDetailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "EquipmentDetailForm";
            this.Text = "";
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

		private bool IsAdding()
		{
			return equipment == null;
		}

		/// <summary>
		/// When anEquipment is null, OnLoad always shows the editor, whatever editing says.
		/// </summary>
		public EquipmentDetailForm(Equipment anEquipment, UpdateDelegate delegateForm, bool editing)
		{
			isEditing = editing;
			DelegateForm = delegateForm;
			equipment = anEquipment;
			
			InitializeComponent();
			Text = AppSettings.Instance.ApplicationName;
			
			if (components == null)
				components = new Container();

			components.Add(inputPanel);
		}

		private void SetCurrentValues()
		{
			this.name = equipment.Name;
			this.idNumber = equipment.IdNumber;
			this.alternateNumber = equipment.AlternateIdNumber;
			this.rate = equipment.Rate;
			this.details = equipment.Details;
			this.comments = equipment.Comments;
			this.jobsiteGuid = equipment.JobsiteGuid;
			this.typeGuid = equipment.EquipmentTypeGuid;

			// Only the first returned item becomes the photo; when none is returned, photo keeps
			// its previous value. The same kind value 2 is passed to Media.Set in SaveAndClose, so
			// the two calls must agree.
			ArrayList equipmentPhotos = global::garsaTra.CF.Data.Media.Get(null, this.equipment.Guid, 2);
			if(equipmentPhotos.Count > 0)
				this.photo = (byte[])equipmentPhotos[0];
		}

		public bool IsDataValid()
		{
			// Item names here must match those added in ShowEditor; blank text is stored as null.
			name = Misc.NullIfEmpty(detailView.GetTextValueItemValue("name"));
			idNumber = Misc.NullIfEmpty(detailView.GetTextValueItemValue("idNumber"));
			alternateNumber = Misc.NullIfEmpty(detailView.GetTextValueItemValue("alternateNumber"));
			details = Misc.NullIfEmpty(detailView.GetTextValueItemValue("details"));
			comments = Misc.NullIfEmpty(detailView.GetTextValueItemValue("comments"));
			
            // A negative combo index leaves Guid.Empty; otherwise the index maps straight into
            // typeChoices, so the combo's entries must keep GenerateTypeArray's order.
            typeGuid = Guid.Empty;
			if(detailView.HasItemWithName("type") && detailView.GetComboBoxItemValue("type") >= 0)
				typeGuid = typeChoices[detailView.GetComboBoxItemValue("type")].Guid;
			
			// A leading "$" is dropped, so "$12.50" parses to 12.5; a failed parse is only logged
			// and leaves NaN, which saves as no rate rather than rejecting the form.
			rate = double.NaN;
			string s = Misc.NullIfEmpty(detailView.GetTextValueItemValue("rate"));
			if (s != null) 
			{
				if (s.StartsWith("$"))
					s = s.Substring(1);
				
				try 
				{
					rate = double.Parse(s);
				}
				catch (Exception e) 
				{
					LogFile.Instance.AddException(e);
				}
			}
			
			// 99999999.99 is accepted and 100000000 is rejected; NaN skips the check.
			if (!double.IsNaN(rate) && rate > 99999999.99d)
			{
				MessageBox.Show("Rate must be less than 100 million", AppSettings.Instance.ApplicationName);
				return false;
			}
						
			if(name == null)
			{
				MessageBox.Show("Please enter a name", AppSettings.Instance.ApplicationName);
				return false;
			}
			
			// Names must be unique: a match by name is allowed only when it is the record being
			// edited (same Guid); when adding, any match rejects.
			Equipment anotherEquipment = Equipment.FetchWithName(name);

			if ((anotherEquipment != null) && ((equipment == null) || (Guid.Equals(anotherEquipment.Guid, equipment.Guid) == false))) {
				MessageBox.Show("Equipment with this name already exists", AppSettings.Instance.ApplicationName);
				return false;
			}

			
			return true;
		}
		
		/// <summary>
		/// Expects IsDataValid to have just returned true, so the fields hold the validated values.
		/// New records are inserted with the current employee; existing ones get ModifiedDate set
		/// to now before saving.
		/// </summary>
		public void SaveAndClose()
		{
			if(IsAdding())
			{
				this.equipment = Equipment.InsertNew(null, this.name, this.idNumber, this.alternateNumber, this.details, this.jobsiteGuid, this.typeGuid, this.rate, this.comments, AppSettings.Instance.EmployeeGuid);
                UsageStat.Instance.AddCount(UsageStat.Kind.Equipment, 1);
			}
			else
			{
				this.equipment.Name = name;
				this.equipment.IdNumber = idNumber;
				this.equipment.Details = details;
				this.equipment.Comments = comments;
				this.equipment.JobsiteGuid = jobsiteGuid;
				this.equipment.EquipmentTypeGuid = typeGuid;
				this.equipment.AlternateIdNumber = alternateNumber;
				this.equipment.Rate = rate;
				this.equipment.ModifiedDate = DateTime.Now;
				this.equipment.Save(null);
			}			

			// With no photo an empty list is passed to Media.Set.
			ArrayList photos = new ArrayList();
			if(this.photo != null)
				photos.Add(this.photo);

			global::garsaTra.CF.Data.Media.Set(null, photos, this.equipment.Guid, 2);

			DataContext.Instance.SortEntity("Equipment");

			// The delegate is notified only after Close, with the record's Guid.
			equipment.Dehydrate();
			Close();

			DelegateForm.updateDelegateUpdate(this, equipment.Guid);
		}
		
		/// <summary>
		/// Returns null when no jobsite is set or the lookup finds nothing; callers substitute
		/// "Unknown" or "Choose".
		/// </summary>
		private string GetJobsiteName()
		{
            Jobsite j = null;
			
			if(jobsiteGuid != Guid.Empty)
				j = (Jobsite)DataContext.Instance.FetchEntityWithGuid("Jobsite", jobsiteGuid);
			
			if(j != null)
				return j.TitleSingle;
			
			return null;
		}
	
		private string getEquipmentTypeName()
		{
			EquipmentType type = EquipmentType.Get(null, typeGuid);
			if(type != null)
				return type.Name;
				
			return null;
		}
		
		/// <summary>
		/// Puts a "Choose" entry in front of all types. Example: types A and B give [Choose, A, B],
		/// so index 0 means no choice and B sits at index 2.
		/// </summary>
		private EquipmentType[] GenerateTypeArray()
		{
			ArrayList types = EquipmentType.GetAll(null);

			EquipmentType defaultType = new EquipmentType();
			defaultType.Name = "Choose";			
			types.Insert(0, defaultType);
			
			EquipmentType[] a = new EquipmentType[types.Count];
				
			for(int i = 0; i < types.Count; i++)
				a[i] = (EquipmentType)types[i];

			return a;
		}

		/// <summary>
		/// Falls back to index 0, the placeholder, for an empty or unmatched Guid.
		/// </summary>
		private int FindTypeIndex(Guid equipmentTypeGuid)
		{
			if(equipmentTypeGuid == Guid.Empty)
				return 0;
			
			for(int i = 0; i < typeChoices.Length; i++)
				if(typeChoices[i].Guid.Equals(equipmentTypeGuid))
					return i;
				
			return 0;
		}
		
		/// <summary>
		/// Needs a non-null equipment because it calls Hydrate, so it is only used for existing
		/// records. Only fields that have a value get a row.
		/// </summary>
		private void ShowViewer()
		{
			if(InvokeRequired)
			{
                Invoke(new MethodInvoker(ShowViewer));
				return;
			}
			
			equipment.Hydrate(null);
			SetCurrentValues();

			detailView.Hide();
			detailView.AddSpacerItem();
			
			// The full image is displayed stretched, and the 80×60 scaled copy supplies only the
			// box size. Centering example: client width 240 and box width 80 give x = 80. The
			// detail view moves down by the picture height and shrinks by the same amount.
			if(photo != null && photo.Length > 0)
			{
				Bitmap image = new Bitmap(new MemoryStream(photo));
				pictureBox1.Image = image;

				image = Draw.ScaleBitmap(image, 80, 60);
				pictureBox1.Width = image.Width;
				pictureBox1.Height = image.Height;
				pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
				pictureBox1.Location = new Point(this.ClientRectangle.Width / 2 - pictureBox1.Width / 2, pictureBox1.Location.Y);
				
				detailView.Location = new Point(0, pictureBox1.Height);
				detailView.Size = new Size(detailView.Width, panelContent.Height - pictureBox1.Height);
				
				pictureBox1.Visible = true;
			}
			
			string s = equipment.Name;
			detailView.AddTextItem("name", "Name:", s, s.Length, true);
			
			if(idNumber != null)
				detailView.AddTextItem("idNumber", "Number:", idNumber, idNumber.Length, true);

			if(alternateNumber != null)
				detailView.AddTextItem("alternateNumber", "Alt:", alternateNumber, alternateNumber.Length, true);

			if(jobsiteGuid != Guid.Empty)
			{
				s = GetJobsiteName();
				if(s == null)
					s = "Unknown";
				detailView.AddTextItem("jobsiteGuid", "Location:", s, s.Length, true);
			}
			
			if(typeGuid != Guid.Empty)
			{
				s = getEquipmentTypeName();
				if(s == null)
					s = "Unknown";
				detailView.AddTextItem("type", "Type:", s, s.Length, true);
			}

			if(details != null)
				detailView.AddTextItem("details", "Details:", details, details.Length, true);

			if(!double.IsNaN(rate))
			{
				s = rate.FormatCurrency();
				detailView.AddTextItem("rate", "Rate:", s, s.Length, true);
			}
			
			if(comments != null)
				detailView.AddTextItem("comments", "Comments:", comments, comments.Length, true);
			
			detailView.Show();
			
			MenuItem mDone = new MenuItem();
			mDone.Text = "Back";
			mDone.Click += new EventHandler(OnMenuItemBackClick);
			mainMenu.MenuItems.Add(mDone);
			
			// Edit and Delete are offered only when ApplicationId is 1 and the record is not
			// read-only; otherwise only Back appears.
			if(AppSettings.Instance.ApplicationId == 1 && !equipment.IsReadOnly())
			{
				MenuItem mMenu = new MenuItem();
				MenuItem mEdit = new MenuItem();
				MenuItem mDelete = new MenuItem();
				
				mainMenu.MenuItems.Add(mMenu);
				mMenu.MenuItems.Add(mEdit);
				mMenu.MenuItems.Add(mDelete);
				
				mMenu.Text = "Menu";
				
				mEdit.Text = "Edit";
				mEdit.Click += new EventHandler(OnMenuItemEditClick);
				
				mDelete.Text = "Delete";
				mDelete.Click += new EventHandler(OnMenuItemDeleteClick);
			}
		}

		/// <summary>
		/// When adding, equipment is null, so the fields keep the values OnLoad reset them to. Item
		/// names added here are the ones IsDataValid and the event handlers look up.
		/// </summary>
		private void ShowEditor()
		{
			if(InvokeRequired)
			{
				Invoke(new MethodInvoker(ShowEditor));
				return;
			}
			
			if(equipment != null)
			{
				equipment.Hydrate(null);
				SetCurrentValues();
			}

			detailView.Hide();
			detailView.AddSpacerItem();
			detailView.AddTextItem("name", "Name:", name, 100, false);
			detailView.AddTextItem("idNumber", "ID:", idNumber, 50, false);
			detailView.AddTextItem("alternateNumber", "Alt:", alternateNumber, 50, false);
			
			string jobsiteName = GetJobsiteName();
			if(jobsiteName == null)
				jobsiteName = "Choose";
			
			detailView.AddLinkItem("jobsite", "Location:", jobsiteName, false);
			
			typeChoices = GenerateTypeArray();
			if(typeChoices.Length > 0)
			{
				string[] a = new string[typeChoices.Length];
				for(int i = 0; i < typeChoices.Length; i++)
					a[i] = typeChoices[i].Name;
				detailView.AddComboBoxItem("type", "Type:", a, FindTypeIndex(typeGuid), false);
			}

			detailView.AddTextItem("details", "Desc:", details, 4000, false);
			
			string rateString = "";
			// The rate is shown as a plain number here and becomes currency text only when the
			// field loses focus.
			if(!double.IsNaN(rate))
				rateString = rate.ToString();
			detailView.AddTextItem("rate", "Rate:", rateString, 11, false);

			// The "photo" item exists only on devices with a camera; OnPhotoClick writes to it.
			if(SystemState.CameraPresent)
			{
				string s;
				if(photo != null && photo.Length > 0)
					s = "Change Photo";
				else
					s = "Take Photo";
				detailView.AddLinkItem("photo", "Photo:", s, true);
			}
			
			detailView.AddTextItem("comments", "Comments:", comments, 4000, false);
			detailView.SetTextItemFixedHeight("comments");
			
			detailView.Items["name"].SetFocus();
			detailView.Show();

			MenuItem mSave = new MenuItem();
			mSave.Text = "Save";
			mSave.Click += new EventHandler(OnMenuItemSaveClick);
			mainMenu.MenuItems.Add(mSave);
			
			MenuItem mCancel = new MenuItem();
			mCancel.Text = "Cancel";
			mCancel.Click += new EventHandler(OnMenuItemCancelClick);
			mainMenu.MenuItems.Add(mCancel);
		}
		
		/// <summary>
		/// Called by the editor this viewer opened, after it saves. Items and menu are cleared
		/// first so ShowViewer does not add them twice; the update is then passed on to this form's
		/// own delegate.
		/// </summary>
		public void updateDelegateUpdate(Object sender, Object obj)
		{
			detailView.Items.Clear();
			mainMenu.MenuItems.Clear();
			ShowViewer();
			
			DelegateForm.updateDelegateUpdate(this, obj);
		}
		
		/// <summary>
		/// Fields are reset here for a new record because SetCurrentValues is never called when
		/// adding. base.OnLoad runs while the background thread may still be building the view.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if(IsAdding())
			{
				this.name = null;
				this.idNumber = null;
				this.alternateNumber = null;
				this.rate = double.NaN;
				this.details = null;
				this.comments = null;
				this.jobsiteGuid = Guid.Empty;
				this.typeGuid = Guid.Empty;
				this.photo = null;
				
				new Thread(new ThreadStart(ShowEditor)){IsBackground = true, Priority=ThreadPriority.BelowNormal}.Start();
			}
			else
			{
				Thread t;
				
				if(isEditing)
					t = new Thread(new ThreadStart(ShowEditor));
				else
					t = new Thread(new ThreadStart(ShowViewer));
				
				t.IsBackground = true;
				t.Priority = ThreadPriority.BelowNormal;
				t.Start();
			}
			
			base.OnLoad(e);
		}
		
		/// <summary>
		/// Hides the soft input panel before the form is removed from the form stack.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			inputPanel.Enabled = false;
			FormStack.Instance.CloseForm(this);
			
			base.OnClosing(e);
		}
				
		/// <summary>
		/// On leaving the rate field, parseable text is rewritten as currency; unparseable text is
		/// left as typed and later saves as no rate.
		/// </summary>
		private void OnDetailViewItemLostFocus(object sender, Resco.Controls.DetailView.ItemEventArgs e)
		{
			switch(e.item.Name)
			{
				case "rate":
					try
					{
						double d = double.Parse(detailView.Items["rate"].Text);
						detailView.Items["rate"].Text = d.FormatCurrency();
					}
					catch(Exception)
					{
					}
					break;
				case "name":
					_alreadyCapitalizedName = false;
					break;
				case "details":
					_alreadyCapitalizedDetails = false;
					break;
				case "comments":
					_alreadyCapitalizedComments = false;
					break;
			}
		}
		
		/// <summary>
		/// When a name, details or comments field reaches exactly one character, that character is
		/// uppercased ("a" becomes "A"). The flag then stays set until focus leaves, so the field
		/// is not capitalized again during the same visit.
		/// </summary>
		private void OnDetailViewItemChanged(object sender, Resco.Controls.DetailView.ItemEventArgs e)
		{
			_dirty = true;
			
			if((e.item.Name == "name") && (_alreadyCapitalizedName == false) && (this.detailView.Items["name"].Text.Length == 1))
			{
				this.detailView.Items["name"].Text = this.detailView.Items["name"].Text.ToUpper();
				_alreadyCapitalizedName = true;
			}
			
			if((e.item.Name == "details") && (_alreadyCapitalizedDetails == false) && (this.detailView.Items["details"].Text.Length == 1))
			{
				this.detailView.Items["details"].Text = this.detailView.Items["details"].Text.ToUpper();
				_alreadyCapitalizedDetails = true;
			}
			
			if((e.item.Name == "comments") && (_alreadyCapitalizedComments == false) && (this.detailView.Items["comments"].Text.Length == 1))
			{
				this.detailView.Items["comments"].Text = this.detailView.Items["comments"].Text.ToUpper();
				_alreadyCapitalizedComments = true;
			}
		}
		
		/// <summary>
		/// A camera error shows a message and leaves fileName null; a null or empty name leaves the
		/// photo unchanged. A capture is scaled with 74 and 98 before being stored as bytes.
		/// </summary>
		private void OnPhotoClick()
		{
			string fileName = null;
			
			try
			{
				using(CameraCaptureDialog cameraCaptureDialog = new CameraCaptureDialog())
				{
					cameraCaptureDialog.ShowDialog();
					fileName = cameraCaptureDialog.FileName;
				}
			}
			catch(InvalidOperationException e)
			{
				LogFile.Instance.AddException(e);
				MessageBox.Show("The camera on this device is not supported.", AppSettings.Instance.ApplicationName);
			}

			if(fileName != null && fileName.Length > 0)
			{
				Bitmap scaled = Draw.ScaleBitmap(fileName, 74, 98);
				this.photo = Draw.GetByteArrayFromBitmap(scaled);
				this.detailView.Items["photo"].Text = "Change Photo";
			}
		}

		/// <summary>
		/// A selection with an empty jobsite Guid is ignored; the "jobsite" item exists only in the
		/// editor.
		/// </summary>
		public void OnChooserSelectionComplete(ChooserSelection selection)
		{
			if(selection.JobsiteGuid != Guid.Empty)
			{
				this.jobsiteGuid = selection.JobsiteGuid;
				this.detailView.Items["jobsite"].Text = selection.JobsiteName;
			}
		}

		/// <summary>
		/// Item clicks act only when the form was constructed with editing true.
		/// </summary>
		private void OnDetailViewItemClick(object sender, ItemEventArgs e)
		{
			if(!isEditing)
				return;
			
			if(e.item.Name == "photo")
				OnPhotoClick();

			if(e.item.Name == "jobsite")
			{
				ChooserForm chooserForm = new ChooserForm();
				chooserForm.Delegate = this;
				chooserForm.AddStep(ChooserStep.Jobsite);
				FormStack.Instance.ShowForm(chooserForm);
			}
			
			if(e.item.Name == "type")
			{
				// Opening the type list closes the soft input panel first. Text boxes open the
				// panel and date items close it, but only when AutoShowSip is on.
				inputPanel.Enabled = false;
				ItemComboBox item = (ItemComboBox)e.item;
				item.DroppedDown = true;
			}
			
			if (e.item is ItemTextBox)
			{
				if (AppSettings.Instance.AutoShowSip == true) 
				{
					inputPanel.Enabled = true;					
				}
			}
			
			if (e.item is ItemTouchDateTime)
			{
				if (AppSettings.Instance.AutoShowSip == true) 
				{
					inputPanel.Enabled = false;					
				}				
			}
		}

		#region OnMenu...
		private void OnMenuItemSaveClick(object sender, EventArgs e)
		{
			if(IsDataValid())
				SaveAndClose();
		}
		
		/// <summary>
		/// Save path: when validation fails, the form stays open. Answering No, or having made no
		/// changes, closes without saving.
		/// </summary>
		private void OnMenuItemCancelClick(object sender, EventArgs e)
		{
			if(this._dirty && MessageBox.Show("Do you want to save your changes?", AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				if(IsDataValid())
					SaveAndClose();
			}
			else
				Close();
		}
		
		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The viewer stays open underneath and rebuilds itself through updateDelegateUpdate after
		/// the editor saves.
		/// </summary>
		private void OnMenuItemEditClick(object sender, EventArgs e)
		{
			FormStack.Instance.ShowForm(new EquipmentDetailForm(equipment, this, true));
		}
		
		/// <summary>
		/// After the user confirms, the record is removed, the delegate is told with Guid.Empty,
		/// and the form closes.
		/// </summary>
		private void OnMenuItemDeleteClick(object sender, EventArgs e)
		{
			inputPanel.Enabled = false;
			
			DialogResult dr = MessageBox.Show("Are you sure you want to permanently delete this equipment?", AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if(dr == DialogResult.No)
				return;
			
			Equipment.Remove(null, equipment.Guid);
			
			DelegateForm.updateDelegateUpdate(this, Guid.Empty);
			
			Close();
		}
		#endregion
		
		/// <summary>
		/// Shrinks the content panel by the input panel height plus a 20-pixel margin scaled by DPI
		/// when the input panel opens, and grows it back by the same amount when it closes. At 192
		/// DPI the margin is 40.
		/// </summary>
		private void OnInputPanelEnabledChanged(object sender, System.EventArgs e)
		{
			int extra = (int)(20d * ((double)base.CurrentAutoScaleDimensions.Height / 96d));
			
			if(inputPanel.Enabled)
				panelContent.Size = new Size(panelContent.Size.Width, panelContent.Size.Height - (inputPanel.Bounds.Height + extra));
			else
				panelContent.Size = new Size(panelContent.Size.Width, panelContent.Size.Height + (inputPanel.Bounds.Height + extra));
		}
		
	}	
}
