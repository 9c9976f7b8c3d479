/*
 * Shows one employee record on a Windows Mobile form, either as a read-only list or as editable
 * fields, and writes edits back to the employee store. The constructor stores the employee (null
 * means a new one is being added), the form to notify afterwards, and whether to open in edit
 * mode. OnLoad starts a background thread that runs ShowViewer or ShowEditor; both re-invoke
 * themselves on the UI thread, load the employee into the private fields, and build the detail
 * view items and menu from those fields. On Save, IsDataValid copies the items back into the same
 * fields and checks them, and SaveAndClose writes the fields to a new or existing employee,
 * closes, and notifies the caller. Edit from the viewer opens a second instance with this form as
 * its delegate, and that child's save calls back into updateDelegateUpdate here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Data.SqlServerCe;
using Resco.Controls.DetailView;
using Microsoft.WindowsCE.Forms;
using garsaTra.CF.Controls;
using garsaTra.CF.Util;
using garsaTra.CF.Data;
using OpenNETCF.Drawing;
using Microsoft.WindowsMobile;
using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsMobile.Status;

namespace RalsaTix.Forms
{
	/// <summary>
	/// This form handles both viewing and editing of employee details.
	/// </summary>
	public class EmployeeDetailForm : Form, UpdateDelegate
	{
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu;
		private garsaTra.CF.Controls.EDetailView detailView;

		private InputPanel inputPanel;

		private Panel panelContent;
		private PictureBox pictureBox1;

		/// <summary>
		/// Set once a field's first typed character has been upper-cased, and cleared when that
		/// field loses focus, so each visit to a field capitalizes at most once.
		/// </summary>
		private bool _alreadyCapitalizedFirstName = false;
		private bool _alreadyCapitalizedMiddleName = false;
		private bool _alreadyCapitalizedLastName = false;
		private bool _alreadyCapitalizedComments = false;

		#region Employee Properties
		/// <summary>
		/// Working copies of the employee's values, shared by both modes: SetCurrentValues or
		/// OnLoad fills them, ShowViewer and ShowEditor read them, IsDataValid overwrites them from
		/// the items, and SaveAndClose writes them out.
		/// </summary>
		private String firstName;
		private String idNumber;
		private String middleName;
		private String lastName;
		private String suffix;
		private String pin;
		private DateTime hireDate;
		private DateTime birthDate;
		private Int16 language;
		private String comments;
		private Byte[] photo;
		/// <summary>
		/// Filled from AssignedDevice.Get for this employee; the viewer shows only its Count, as a
		/// link item.
		/// </summary>
		private ArrayList keytabAssignments;

		private String homePhone;
		private String mobilePhone;
		private String email;
		private String im;

		private String workPhone;
		private String fax;
		private String address1;
		private String address2;
		private String city;
		private String state;
		private String zip;
		private String country;
		#endregion
		/// <summary>
		/// Null while adding a new employee; IsAdding and the duplicate checks in IsDataValid
		/// depend on this, and SaveAndClose assigns the inserted record here.
		/// </summary>
		private Employee employee;
		/// <summary>
		/// Receives updateDelegateUpdate after a save or delete so the calling form can refresh.
		/// </summary>
		private UpdateDelegate DelegateForm;

		private bool isEditing;
		/// <summary>
		/// Set by any item change; Cancel asks whether to save only when this is true.
		/// </summary>
		private bool _dirty;

		/// <summary>
		/// Lets ShowViewer and ShowEditor pass themselves to Control.Invoke when called from the
		/// loader thread.
		/// </summary>
		private delegate void MethodInvoker();

		#region Windows Form Designer generated code

		/// <summary>
		/// Disposes the components container, which holds the input panel, before the base form is
		/// disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the controls: a content panel holding a hidden 80x80 picture box at the top and
		/// the detail view filling the panel, with item focus, click and change events and the
		/// input panel's enabled event wired to this form's handlers.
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
            this.detailView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.detailView.DrawBottomBorder = false;
            this.detailView.DrawTopBorder = false;
            this.detailView.KeyNavigation = true;
            this.detailView.LabelWidth = 75;
            this.detailView.Location = new System.Drawing.Point(0, 0);
            this.detailView.Name = "detailView";
            this.detailView.NoItemsMessage = null;
            this.detailView.PagingStyle = Resco.Controls.DetailView.RescoPageStyle.Rescoisoft;
            this.detailView.ScrollbarWidth = 32;
            this.detailView.Size = new System.Drawing.Size(240, 268);
            this.detailView.TabIndex = 14;
            this.detailView.ItemLostFocus += new Resco.Controls.DetailView.ItemEventHandler(this.OnDetailViewItemLostFocus);
            this.detailView.ItemClick += new Resco.Controls.DetailView.ItemEventHandler(this.OnDetailViewItemClick);
            this.detailView.ItemChanged += new Resco.Controls.DetailView.ItemEventHandler(this.OnDetailViewItemChanged);
            // 
            // panelContent
            // 
            this.panelContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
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
            // EmployeeDetailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "EmployeeDetailForm";
            this.Text = "";
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		
		/// <summary>
		/// True when no employee was passed in, which is the add-new case.
		/// </summary>
		private bool IsAdding()
		{
			return employee == null ? true : false;
		}

		/// <summary>
		/// The fields are stored before InitializeComponent, so nothing built there can see a
		/// half-set form; the container is re-created if missing so the input panel is registered
		/// for disposal.
		/// </summary>
		public EmployeeDetailForm(Employee anEmployee, UpdateDelegate delegateForm, bool editing)
		{
			isEditing = editing;
			this.DelegateForm = delegateForm;
			this.employee = anEmployee;

			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;

			if (components == null)
			{
				components = new System.ComponentModel.Container();
			}
			this.components.Add(inputPanel);
		}

		/// <summary>
		/// Copies every displayed property off a hydrated employee; the stored PIN is
		/// Base64-decoded here and re-encoded in SaveAndClose.
		/// </summary>
		private void SetCurrentValues()
		{
			this.firstName = employee.FirstName;
			this.idNumber = employee.IdNumber;
			this.middleName = employee.MiddleName;
			this.lastName = employee.LastName;
			this.suffix = employee.Suffix;
			this.pin = Misc.Base64Decode(employee.Pin);
			this.hireDate = employee.HireDate;
			this.birthDate = employee.BirthDate;
			this.language = employee.Language;
			this.comments = employee.Comments;
			this.photo = employee.Photo;
			this.keytabAssignments = AssignedDevice.Get(null, employee.Guid);

			// Contact types or an address that are absent leave the matching fields at their
			// previous value, which is null for a fresh form.
			ContactInformation info = employee.ContactInformation;
			if (info != null)
			{
				Contact contact;

				contact = info.GetContact(Contact.TYPE_PHONE);
				if (contact != null) { this.homePhone = contact.Info; }

				contact = info.GetContact(Contact.TYPE_MOBILE);
				if (contact != null) { this.mobilePhone = contact.Info; }
				
				contact = info.GetContact(Contact.TYPE_EMAIL);
				if (contact != null) { this.email = contact.Info; }

				contact = info.GetContact(Contact.TYPE_IM);
				if (contact != null) { this.im = contact.Info; }

				contact = info.GetContact(Contact.TYPE_WORK);
				if (contact != null) { this.workPhone = contact.Info; }

				contact = info.GetContact(Contact.TYPE_FAX);
				if (contact != null) { this.fax = contact.Info; }
			}

			Address address = employee.Address;
			if (address != null)
			{
				this.address1 = address.Address1;
				this.address2 = address.Address2;
				this.city = address.City;
				this.state = address.State;
				this.zip = address.Zip;
				this.country = address.Country;
			}
		}

		/// <summary>
		/// Reads every item back into the fields before checking, so the fields are overwritten
		/// even when validation fails. Values pass through Misc.NullIfEmpty, and the checks below
		/// treat null as missing.
		/// </summary>
		public bool IsDataValid()
		{
			this.firstName = Misc.NullIfEmpty(detailView.GetTextValueItemValue("firstName"));
			this.idNumber = Misc.NullIfEmpty(detailView.GetTextValueItemValue("idNumber"));
			this.middleName = Misc.NullIfEmpty(detailView.GetTextValueItemValue("middleName"));
			this.lastName = Misc.NullIfEmpty(detailView.GetTextValueItemValue("lastName"));
			this.suffix = SuffixIndexToString(detailView.GetComboBoxItemValue("suffix"));
			this.pin = Misc.NullIfEmpty(detailView.GetTextValueItemValue("pin"));
			this.hireDate = detailView.GetDateTimeItemValue("hireDate");
			this.birthDate = detailView.GetDateTimeItemValue("birthDate");
			// The language combo's selected index is stored directly as the language code, so the
			// order of the languages array in ShowEditor defines the codes.
			this.language = (Int16)detailView.GetComboBoxItemValue("language");
			this.comments = Misc.NullIfEmpty(detailView.GetTextValueItemValue("comments"));
			this.homePhone = Misc.NullIfEmpty(detailView.GetTextValueItemValue("homePhone"));
			this.mobilePhone = Misc.NullIfEmpty(detailView.GetTextValueItemValue("mobilePhone"));
			this.email = Misc.NullIfEmpty(detailView.GetTextValueItemValue("email"));
			this.im = Misc.NullIfEmpty(detailView.GetTextValueItemValue("im"));
			this.workPhone = Misc.NullIfEmpty(detailView.GetTextValueItemValue("workPhone"));
			this.fax = Misc.NullIfEmpty(detailView.GetTextValueItemValue("fax"));
			this.address1 = Misc.NullIfEmpty(detailView.GetTextValueItemValue("address1"));
			this.address2 = Misc.NullIfEmpty(detailView.GetTextValueItemValue("address2"));
			this.city = Misc.NullIfEmpty(detailView.GetTextValueItemValue("city"));
			this.state = Misc.NullIfEmpty(detailView.GetTextValueItemValue("state"));
			this.zip = Misc.NullIfEmpty(detailView.GetTextValueItemValue("zip"));
			this.country = Misc.NullIfEmpty(detailView.GetTextValueItemValue("country"));

			// Validate data
			if (this.firstName == null)
			{
				// Checks run in order and stop at the first failure, showing one message box and
				// returning false.
				MessageBox.Show("Please enter a first name", AppSettings.Instance.ApplicationName);
				return false;
			}
			if (this.lastName == null)
			{
				MessageBox.Show("Please enter a last name", AppSettings.Instance.ApplicationName);
				return false;
			}

			// An empty PIN is allowed; a non-empty one must be at least four characters, so "123"
			// is rejected and "1234" passes.
			if ((this.pin != null) && (this.pin.Length < 4))
			{
				MessageBox.Show("The PIN must be at least 4 digits", AppSettings.Instance.ApplicationName);
				return false;
			}

			// A PIN already held by another employee is rejected; finding the same Guid as the
			// record being edited is allowed.
			bool locked;
			Employee pinEmployee = Employee.FetchWithPin(this.pin, out locked);
			if (pinEmployee != null)
			{
				// If editing, check that we didn't find our own record
				if ((employee == null) || (pinEmployee.Guid != this.employee.Guid))
				{
					MessageBox.Show("Please choose a different PIN", AppSettings.Instance.ApplicationName);
					return false;
				}
			}

			// Same rule for the first and last name pair: a match is a conflict unless it is this
			// employee.
			Employee nameEmployee = Employee.FetchWithName(this.firstName, this.lastName);
			if (nameEmployee != null)
			{			
				if ((employee == null) || (nameEmployee.Guid != this.employee.Guid))
				{
					MessageBox.Show("An employee with this name already exists", AppSettings.Instance.ApplicationName);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Maps the suffix combo index to the stored string, following the order of the suffix
		/// array in ShowEditor; index 0 (a blank entry) and any index outside 0 to 5 give null.
		/// </summary>
		private static String SuffixIndexToString(int index)
		{
			switch (index)
			{
				case 0:
					return null;
				case 1:
					return "I";
				case 2:
					return "II";
				case 3:
					return "III";
				case 4:
					return "Jr.";
				case 5:
					return "Sr.";
			}
			return null;
		}

		/// <summary>
		/// Inverse of SuffixIndexToString, used to preselect the combo; null, empty, or any
		/// unrecognized string gives 0, so an unknown stored suffix is saved back as null.
		/// </summary>
		private static int SuffixStringToIndex(String suffix)
		{
			if (suffix == null) { return 0; }
			if (suffix == "") { return 0; }
			if (suffix == "I") { return 1; }
			if (suffix == "II") { return 2; }
			if (suffix == "III") { return 3; }
			if (suffix == "Jr.") { return 4; }
			if (suffix == "Sr.") { return 5; }

			return 0;
		}

		/// <summary>
		/// Call only after IsDataValid has succeeded, since it writes the fields as they stand. It
		/// inserts or updates, re-sorts the Employee entity, dehydrates the record, closes this
		/// form, and only then notifies DelegateForm with the employee's Guid.
		/// </summary>
		public void SaveAndClose()
		{
			// Do the Contact Information
			ContactInformation contactInformation = new ContactInformation();
			// A new ContactInformation is built on every save and replaces the old one, with a
			// Contact for each of the six types even when its value is null.
			contactInformation.SetContact(Contact.TYPE_PHONE, new Contact(this.homePhone));
			contactInformation.SetContact(Contact.TYPE_MOBILE, new Contact(this.mobilePhone));
			contactInformation.SetContact(Contact.TYPE_EMAIL, new Contact(this.email));
			contactInformation.SetContact(Contact.TYPE_IM, new Contact(this.im));
			contactInformation.SetContact(Contact.TYPE_WORK, new Contact(this.workPhone));
			contactInformation.SetContact(Contact.TYPE_FAX, new Contact(this.fax));

			// Do the Address
			Address address = new Address();
			// The address also gets a fresh Guid on each save and replaces the existing one rather
			// than updating it in place.
			address.Guid = System.Guid.NewGuid();
			address.Address1 = this.address1;
			address.Address2 = this.address2;
			address.City = this.city;
			address.State = this.state;
			address.Zip = this.zip;
			address.Country = this.country;

			// The insert path encodes the PIN and records one usage count for the new record.
			if (IsAdding())
			{
				this.employee = Employee.InsertNew(null, firstName, middleName, lastName, suffix, idNumber, Misc.Base64Encode(pin), hireDate, birthDate, language, comments, contactInformation, address, null, AppSettings.Instance.EmployeeGuid, photo);
				UsageStat.Instance.AddCount(UsageStat.Kind.EmployeeRecord, 1);
			}
			else
			{
				// Update only the fields shown, any hidden ones will be left as-is.
				// Security/Keytab assignments are handled outside of this form, so we won't worry about them here.
				employee.FirstName = firstName;
				employee.MiddleName = middleName;
				employee.LastName = lastName;
				employee.Suffix = suffix;
				employee.IdNumber = idNumber;
				// Don't update the pin if it hasn't changed
				if ((pin != null) && (pin.Contains("*") == false))
				{
					// ShowEditor fills the PIN item with asterisks for an existing PIN, so text
					// containing "*" means the PIN was left alone; a null PIN also leaves the
					// stored value unchanged.
					employee.Pin = Misc.Base64Encode(pin);
				}
				employee.HireDate = hireDate;
				employee.BirthDate = birthDate;
				employee.Language = language;
				employee.Comments = comments;
				employee.ContactInformation = contactInformation;
				employee.Address = address;
				employee.Photo = photo;
				// Only the update path calls Save here.
				employee.Save(null);
			}

			// Sort Employee entity
			DataContext.Instance.SortEntity("Employee");

			// Dehydrate employee to save CE memory
			employee.Dehydrate();

			// Close the form
			this.Close();

			// Refresh list
			this.DelegateForm.updateDelegateUpdate(this, employee.Guid);
		}

		/// <summary>
		/// Builds the read-only view; when run on the loader thread it re-invokes itself on the UI
		/// thread and returns.
		/// </summary>
		private void ShowViewer()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(ShowViewer));
				return;
			}

			// Hydrate the employee and get all its properties
			employee.Hydrate(null);
			// The employee must be non-null here, so the viewer is never used for the add case.
			SetCurrentValues();

			// The view stays hidden while items are added and is shown once all are in place.
			detailView.Hide();
			detailView.AddSpacerItem();

			// View the details
			if (photo != null && photo.Length > 0)
			{
				// The photo bytes are decoded as a bitmap and the picture box takes the bitmap's
				// exact size.
				Bitmap bitmap = new Bitmap(new MemoryStream(photo));
				pictureBox1.Image = bitmap;
				pictureBox1.Width = bitmap.Width;
				pictureBox1.Height = bitmap.Height;
				// Centers the photo horizontally; for example, a client width of 240 and a
				// 74-pixel-wide photo give x = 120 - 37 = 83. The detail view is then moved below
				// the photo and shortened by the photo height.
				pictureBox1.Location = new Point((this.ClientRectangle.Width / 2) - (pictureBox1.Width / 2), pictureBox1.Location.Y);
				detailView.Location = new Point(0, (pictureBox1.Height));
				detailView.Size = new Size(detailView.Width, panelContent.ClientSize.Height - pictureBox1.Height);
				pictureBox1.Visible = true;
			}

			// Each optional field is added only when non-null; dates equal to DateTime.MinValue
			// are treated as unset and skipped.
			String fullName = employee.FullName;
			detailView.AddTextItem("name", "Name:", fullName, fullName.Length, true);

			if (idNumber != null)
			{
				detailView.AddTextItem("idNumber", "Number:", idNumber, idNumber.Length, true);
			}

			if (pin != null)
			{
				// The real PIN is never shown, only five asterisks.
				detailView.AddTextItem("pin", "PIN:", "*****", 5, true);
			}

			if (hireDate != DateTime.MinValue)
			{
				detailView.AddTextItem("hireDate", "Hire Date:", hireDate.ToShortDateString(), hireDate.ToShortDateString().Length, true);
			}

			if (birthDate != DateTime.MinValue)
			{
				detailView.AddTextItem("birthDate", "Birth Date:", birthDate.ToShortDateString(), birthDate.ToShortDateString().Length, true);
			}

			// Language codes 1 and 2 show Spanish and French, and any other value shows English,
			// matching the editor's combo order.
			switch (language)
			{
				case 1:
					detailView.AddTextItem("language", "Language:", "Spanish", "Spanish".Length, true);
					break;
				case 2:
					detailView.AddTextItem("language", "Language:", "French", "French".Length, true);
					break;
				default:
					detailView.AddTextItem("language", "Language:", "English", "English".Length, true);
					break;
			}

			if (keytabAssignments != null)
			{
				// Shown as a link item, so clicking it reaches OnDetailViewItemClick and opens the
				// assignment form.
				String text = String.Format("{0}", keytabAssignments.Count);
				detailView.AddLinkItem("keytabs", "Keytabs:", text, true);
			}

			if (workPhone != null)
			{
				detailView.AddTextItem("workPhone", "Work Phone:", workPhone, workPhone.Length, true);
			}

			if (mobilePhone != null)
			{
				detailView.AddTextItem("mobilePhone", "Mobile Phone:", mobilePhone, mobilePhone.Length, true);
			}

			if (homePhone != null)
			{
				detailView.AddTextItem("homePhone", "Home Phone:", homePhone, homePhone.Length, true);
			}

			if (email != null)
			{
				detailView.AddTextItem("email", "Email:", email, email.Length, true);
			}

			if (im != null)
			{
				detailView.AddTextItem("im", "Im:", im, im.Length, true);
			}

			if (fax != null)
			{
				detailView.AddTextItem("fax", "Fax:", fax, fax.Length, true);
			}

			if (address1 != null)
			{
				detailView.AddTextItem("address1", "Address 1:", address1, address1.Length, true);
			}

			if (address2 != null)
			{
				detailView.AddTextItem("address2", "Address 2:", address2, address2.Length, true);
			}

			if (city != null)
			{
				detailView.AddTextItem("city", "City:", city, city.Length, true);
			}

			if (state != null)
			{
				detailView.AddTextItem("state", "State:", state, state.Length, true);
			}

			if (zip != null)
			{
				detailView.AddTextItem("zip", "Zip:", zip, zip.Length, true);
			}

			if (comments != null)
			{
				detailView.AddTextItem("comments", "Comments:", comments, comments.Length, true);
			}

			detailView.Show();

			// The viewer always has a Back command.
			MenuItem backMenuItem = new MenuItem();
			backMenuItem.Text = "Back";
			backMenuItem.Click += new EventHandler(OnMenuItemBackClick);
			this.mainMenu.MenuItems.Add(backMenuItem);

			// If not 'read-only', add the edit and delete commands
			if (AppSettings.Instance.ApplicationId == 1 && employee.IsReadOnly() == false && SecurityOption.HasSecurityOption(1))
			{
				// Edit and Delete appear only when ApplicationId is 1, the employee is not
				// read-only, and security option 1 is granted.
				MenuItem menuMenuItem = new MenuItem();
				MenuItem editMenuItem = new MenuItem();
				MenuItem deleteMenuItem = new MenuItem();
				this.mainMenu.MenuItems.Add(menuMenuItem);
				menuMenuItem.MenuItems.Add(editMenuItem);
				menuMenuItem.MenuItems.Add(deleteMenuItem);

				menuMenuItem.Text = "Menu";

				editMenuItem.Text = "Edit";
				editMenuItem.Click += new EventHandler(OnMenuItemEditClick);

				deleteMenuItem.Text = "Delete";
				deleteMenuItem.Click += new EventHandler(OnMenuItemDeleteClick);
			}
		}

		/// <summary>
		/// Builds the editable item list for both adding and editing; each item name must match the
		/// names IsDataValid reads back.
		/// </summary>
		private void ShowEditor()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(ShowEditor));
				return;
			}

			// Hydrate the employee and get all its properties
			if (employee != null)
			{
				// When adding there is no employee to load, so the fields reset in OnLoad are used
				// as defaults.
				employee.Hydrate(null);
				SetCurrentValues();
			}

			detailView.Hide();
			detailView.AddSpacerItem();

			// Show the details in their editable form, or the default
			detailView.AddTextItem("firstName", "First Name:", firstName, 50, false);
			detailView.AddTextItem("middleName", "Middle Name:", middleName, 50, false);
			detailView.AddTextItem("lastName", "Last Name:", lastName, 50, false);
			// Entry 0 is a single space so the combo has a blank choice, which SuffixIndexToString
			// turns into null.
			string[] suffix = {" ", "I", "II", "III", "Jr.", "Sr."};
			detailView.AddComboBoxItem("suffix", "Suffix:", suffix, SuffixStringToIndex(this.suffix), false);
			detailView.AddTextItem("idNumber", "Number:", idNumber, 50, false);
			// An existing PIN is masked as asterisks; SaveAndClose relies on that "*" to skip
			// rewriting it.
			if (pin == null)
			{
				detailView.AddTextItem("pin", "PIN:", pin, 10, false);
			}
			else
			{
				detailView.AddTextItem("pin", "PIN:", "*****", 10, false);
			}
			// Digit-only input is enforced on the PIN item through OnItemPinValidating.
			detailView.Items["pin"].Validating += new Resco.Controls.DetailView.ItemValidatingEventHandler(OnItemPinValidating);
			// The photo link is added only on devices with a camera, so OnPhotoClick's "photo"
			// item exists only then.
			if (SystemState.CameraPresent)
			{
				String photoItemText;
				if (photo != null && photo.Length > 0)
				{
					photoItemText = "Change Photo";
				}
				else
				{
					photoItemText = "Take Photo";
				}
				detailView.AddLinkItem("photo", "Photo:", photoItemText, true);
			}
			// Both date pickers are limited to the last 36500 days up to now.
			detailView.AddDateTimeItem("hireDate", "Hire Date:", hireDate, false, DateTime.Now.Subtract(new TimeSpan(36500,0,0,0)), DateTime.Now, true);
			detailView.AddDateTimeItem("birthDate", "Birth Date:", birthDate, false, DateTime.Now.Subtract(new TimeSpan(36500, 0, 0, 0)), DateTime.Now, true);
			string[] languages = {"English", "Spanish", "French"};
			// The stored language code is used directly as the combo index.
			detailView.AddComboBoxItem("language", "Language:", languages, this.language, false);
			
			detailView.AddTextItem("workPhone", "Work Phone:", this.workPhone, 50, false);
			detailView.AddTextItem("mobilePhone", "Mobile Phone:", this.mobilePhone, 50, false);
			detailView.AddTextItem("homePhone", "Home Phone:", this.homePhone, 50, false);
			detailView.AddTextItem("email", "Email:", this.email, 50, false);
			detailView.AddTextItem("im", "Im:", this.im, 50, false);
			detailView.AddTextItem("fax", "Fax:", this.fax, 50, false);

			detailView.AddTextItem("address1", "Address 1:", this.address1, 50, false);
			detailView.AddTextItem("address2", "Address 2:", this.address2, 50, false);
			detailView.AddTextItem("city", "City:", this.city, 50, false);
			detailView.AddTextItem("state", "State:", this.state, 50, false);
			detailView.AddTextItem("zip", "Zip:", this.zip, 50, false);
			detailView.AddTextItem("country", "Country:", this.country, 50, false);

			detailView.AddTextItem("comments", "Comments:", comments, 4000, false);
			// Comments accept up to 4000 characters in a fixed-height item.
			detailView.SetTextItemFixedHeight("comments");

			// Focus starts in the first name, which is the first required field.
			detailView.Items["firstName"].SetFocus();

			detailView.Show();

			MenuItem saveMenuItem = new MenuItem();
			saveMenuItem.Text = "Save";
			saveMenuItem.Click += new EventHandler(OnMenuItemSaveClick);
			this.mainMenu.MenuItems.Add(saveMenuItem);

			MenuItem cancelMenuItem = new MenuItem();
			cancelMenuItem.Text = "Cancel";
			cancelMenuItem.Click += new EventHandler(OnMenuItemCancelClick);
			this.mainMenu.MenuItems.Add(cancelMenuItem);
		}

		/// <summary>
		/// Called by a child edit form opened from this viewer once it has saved. It clears the
		/// current items and menu so ShowViewer does not add duplicates, rebuilds the view from the
		/// reloaded employee, then forwards the same object to this form's own DelegateForm so the
		/// list behind it refreshes too.
		/// </summary>
		public void updateDelegateUpdate(object sender, object obj)
		{
			// Clear out properties
			detailView.Items.Clear();
			this.mainMenu.MenuItems.Clear();

			// Now update view
			ShowViewer();

			// Let the caller know that this update already happened
			this.DelegateForm.updateDelegateUpdate(this, obj);
		}

		/// <summary>
		/// Cancels the change when the new PIN text contains any non-digit; an empty string passes.
		/// </summary>
		private void OnItemPinValidating(object sender, Resco.Controls.DetailView.ValidatingEventArgs e)
		{
			string text = e.NewText;
			for (int i = 0; i < text.Length; i++)
			{
				// if not digit, cancel the event
				if (!Char.IsDigit(text[i]))
				{
					e.Cancel = true;
					return;
				}
			}
		}
	
		protected override void OnLoad(EventArgs e)
		{
			// For a new employee all fields are cleared, both dates default to now, and language 0
			// selects English before the editor is built.
			if (IsAdding() == true)
			{
				this.firstName = null;
				this.idNumber = null;
				this.middleName = null;
				this.lastName = null;
				this.suffix = null;
				this.pin = null;
				this.hireDate = DateTime.Now;
				this.birthDate = DateTime.Now;
				this.language = 0;
				this.comments = null;
				this.photo = null;
				this.homePhone = null;
				this.mobilePhone = null;
				this.email = null;
				this.im = null;
				this.workPhone = null;
				this.fax = null;
				this.address1 = null;
				this.address2 = null;
				this.city = null;
				this.state = null;
				this.zip = null;
				this.country = null;

				// The form builds its items on a below-normal background thread; ShowEditor and
				// ShowViewer marshal their UI work back through Invoke.
				Thread thread = new Thread(new ThreadStart(ShowEditor));
				thread.IsBackground = true;
				thread.Priority = ThreadPriority.BelowNormal;
				thread.Start();
			}
			else
			{
				Thread thread;
				if (isEditing == true)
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

			// The base OnLoad runs after the builder thread has been started, not after the items
			// exist.
			base.OnLoad(e);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Hides the soft input panel before the form is removed from the form stack.
			inputPanel.Enabled = false;
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void OnDetailViewItemLostFocus(object sender, Resco.Controls.DetailView.ItemEventArgs e)
		{
			// On leaving a field, mobile, home and fax numbers are reformatted by
			// Misc.FormatPhoneNumber, and the name and comment fields have their capitalize-once
			// flag reset.
			switch (e.item.Name)
			{
			   case "mobilePhone":
					detailView.Items["mobilePhone"].Text = Misc.FormatPhoneNumber(detailView.Items["mobilePhone"].Text);
					break;
				case "homePhone":
					detailView.Items["homePhone"].Text = Misc.FormatPhoneNumber(detailView.Items["homePhone"].Text);
					break;
				case "fax":
					detailView.Items["fax"].Text = Misc.FormatPhoneNumber(detailView.Items["fax"].Text);
					break;
				case "firstName":
					_alreadyCapitalizedFirstName = false;
					break;
				case "middleName":
					_alreadyCapitalizedMiddleName = false;
					break;
				case "lastName":
					_alreadyCapitalizedLastName = false;
					break;
				case "comments":
					_alreadyCapitalizedComments = false;
					break;
			}
		}

		private void OnDetailViewItemChanged (object sender, Resco.Controls.DetailView.ItemEventArgs e)
		{
			// Any change marks the form dirty, including programmatic text changes made by these
			// handlers.
			_dirty = true;

			// When a name or comment field's text becomes a single character, it is upper-cased
			// once; for example, typing "j" becomes "J", and deleting back to one character does
			// not re-trigger until focus leaves the field.
			if (e.item.Name == "firstName" && !_alreadyCapitalizedFirstName && detailView.Items["firstName"].Text.Length == 1)
			{ 
				detailView.Items["firstName"].Text = detailView.Items["firstName"].Text.ToUpper();
				_alreadyCapitalizedFirstName = true;
			}

			if (e.item.Name == "middleName" && !_alreadyCapitalizedMiddleName && detailView.Items["middleName"].Text.Length == 1)
			{ 
				detailView.Items["middleName"].Text = detailView.Items["middleName"].Text.ToUpper();
				_alreadyCapitalizedMiddleName = true;
			}

			if (e.item.Name == "lastName" && !_alreadyCapitalizedLastName && detailView.Items["lastName"].Text.Length == 1)
			{ 
				detailView.Items["lastName"].Text = detailView.Items["lastName"].Text.ToUpper();
				_alreadyCapitalizedLastName = true;
			}

			if (e.item.Name == "comments" && !_alreadyCapitalizedComments && detailView.Items["comments"].Text.Length == 1)
			{ 
				detailView.Items["comments"].Text = detailView.Items["comments"].Text.ToUpper();
				_alreadyCapitalizedComments = true;
			}
		}

		private void OnPhotoClick()
		{
			// Camera failures are logged and reported; the filename then stays null and the photo
			// is left unchanged.
			String filename = null;
			try
			{
				using (CameraCaptureDialog dialog = new CameraCaptureDialog())
				{
					dialog.ShowDialog();
					filename = dialog.FileName;
				}
			}
			catch (InvalidOperationException e)
			{
				LogFile.Instance.AddException(e);
				MessageBox.Show("The camera on this device is not supported.", AppSettings.Instance.ApplicationName);
			}

			if (filename != null && filename.Length > 0)
			{
				// File is scaled to 74w x 98h
				Bitmap scaledBitmap = Draw.ScaleBitmap(filename, 74, 98);

				// Save it for later
				this.photo = Draw.GetByteArrayFromBitmap(scaledBitmap);

				// The scaled photo is kept only in the photo field until SaveAndClose writes it.
				detailView.Items["photo"].Text = "Change Photo";
			}
		}

		private void OnDetailViewItemClick(object sender, Resco.Controls.DetailView.ItemEventArgs e)
		{
			// Keytabs opens the assignment form in either mode; every other click is handled only
			// while editing.
			if (e.item.Name == "keytabs")
			{
				AssignmentForm assignmentForm = new AssignmentForm(employee);
				FormStack.Instance.ShowForm(assignmentForm);
			}
			else if (isEditing)
			{
				// Date and language items hide the soft input panel, and the language combo is
				// opened straight away.
				if (e.item.Name == "photo")
				{
					OnPhotoClick();
				}

				if (e.item.Name == "hireDate" || e.item.Name == "birthDate")
				{
					inputPanel.Enabled = false;
				}
				if (e.item.Name == "language")
				{
					inputPanel.Enabled = false;
					ItemComboBox comboBox = (ItemComboBox)e.item;
					comboBox.DroppedDown = true;
				}
				
				// Text boxes show the soft input panel and touch date items hide it, but only when
				// AutoShowSip is on.
				if (e.item is ItemTextBox)
				{
					if (AppSettings.Instance.AutoShowSip)
					{
						inputPanel.Enabled = true;
					}
				}

				if (e.item is ItemTouchDateTime)
				{
					if (AppSettings.Instance.AutoShowSip)
					{
						inputPanel.Enabled = false;
					}
				}
			}
		}

		private void OnMenuItemSaveClick(object sender, EventArgs e)
		{
			// The form stays open with the user's edits when validation fails.
			if (this.IsDataValid())
			{
				this.SaveAndClose();
			}
		}

		private void OnMenuItemCancelClick(object sender, EventArgs e)
		{
			// Unchanged forms close without asking; answering Yes still has to pass validation,
			// otherwise the form stays open.
			if (_dirty)
			{
				DialogResult res = MessageBox.Show("Do you want to save your changes?", AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
				if (res == DialogResult.Yes)
				{
					if (this.IsDataValid())
					{
						this.SaveAndClose();
					}
				}
				else
				{
					this.Close();
				}
			}
			else
			{
				this.Close();
			}
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			this.Close();
		}

		private void OnMenuItemEditClick(object sender, EventArgs e)
		{
			// The editor is a separate instance that reports back through updateDelegateUpdate on
			// this viewer.
			FormStack.Instance.ShowForm(new EmployeeDetailForm(this.employee, this, true));
		}

		private void OnMenuItemDeleteClick(object sender, EventArgs e)
		{
			// Deletion needs explicit confirmation; answering No leaves everything as it was.
			inputPanel.Enabled = false;
			if (MessageBox.Show("Are you sure you want to permanently delete this employee?", AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
			{
				return;
			}

			// After removal the caller is notified with Guid.Empty, since no record remains to
			// select, and this form closes.
			Employee.Remove(null, employee.Guid);

			// Refresh the list
			DelegateForm.updateDelegateUpdate(this, Guid.Empty);

			// Go back to the list
			this.Close();
		}

		private void OnInputPanelEnabledChanged(object sender, EventArgs e)
		{
			// Padding is 20 pixels at 96 DPI, scaled by the current DPI; at 192 DPI it becomes 40.
			// The panel shrinks by the input panel height plus padding when it appears and grows
			// by the same amount when it hides, so these calls must alternate to keep the size
			// correct.
			int padding = (int)(20 * (CurrentAutoScaleDimensions.Height / 96.0));
			if (inputPanel.Enabled)
				panelContent.Size = new Size(panelContent.Size.Width, panelContent.Size.Height - (inputPanel.Bounds.Height + padding));
			else
				panelContent.Size = new Size(panelContent.Size.Width, panelContent.Size.Height + (inputPanel.Bounds.Height + padding));
		}

		#region ThreadMethods
		/// <summary>
		/// Thread-start wrapper for the viewer builder, which handles its own switch to the UI
		/// thread.
		/// </summary>
		private void OpenEmployeesViewerThreadMethod()
		{
			this.ShowViewer();
		}

		/// <summary>
		/// Thread-start wrapper for the editor builder, with the same UI-thread switch inside
		/// ShowEditor.
		/// </summary>
		private void OpenEmployeesEditorThreadMethod()
		{
			this.ShowEditor();
		}
		#endregion
	}
}
