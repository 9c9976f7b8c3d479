/*
 * Shows one jobsite (a named location) in a touch form, either as a read-only viewer or as an
 * editor, and creates a new jobsite when none is passed in. OnLoad starts a background thread that
 * calls ShowViewer or ShowEditor, and both of these marshal themselves back to the UI thread
 * before they fill the detail view and build the menu. The viewer's Edit item opens a second
 * instance of this form in editing mode and passes this form as its UpdateDelegate. When that
 * editor saves through IsDataValid and SaveAndClose, it calls back into updateDelegateUpdate,
 * which rebuilds this viewer and passes the notice on to its own delegate. The private fields hold
 * the values being shown or edited between SetCurrentValues, IsDataValid and SaveAndClose.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using garsaTra.CF.Gps;
using RalsaTix;
using Microsoft.WindowsCE.Forms;

namespace RalsaTix.Forms
{
    /// <summary>
    /// Implements UpdateDelegate so that an editor instance opened from this viewer can tell it to
    /// refresh after a save.
    /// </summary>
    public class JobsiteDetailForm : System.Windows.Forms.Form, UpdateDelegate
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu;
        private Panel panelContent;
        /// <summary>
        /// Holds every visible item, and items are looked up by the string keys used in ShowViewer
        /// and ShowEditor, so the keys must match across the add, read, focus and format code.
        /// </summary>
        private EDetailView detailView;
        /// <summary>
        /// Its EnabledChanged handler resizes panelContent, so the content shrinks while the soft
        /// keyboard is up and grows back when it is hidden.
        /// </summary>
        private InputPanel inputPanel;
        #endregion
        #region Vars
        /// <summary>
        /// The three flags make sure the first letter of name, contactName and comments is
        /// upper-cased at most once per focus. OnDetailViewItemLostFocus clears them.
        /// </summary>
        private bool _alreadyCapitalizedName = false;
        private bool _alreadyCapitalizedContactName = false;
        private bool _alreadyCapitalizedComments = false;

        /// <summary>
        /// Working copies of the jobsite's values. SetCurrentValues fills them from the stored
        /// entity, IsDataValid fills them from the editor, and SaveAndClose writes them back.
        /// </summary>
        private string name;
        private string idNumber;
        private string contactName;
        private string comments;
        private bool dst;
        private ArrayList jobClockAssignments;
        private string homePhone;
        private string mobilePhone;
        private string email;
        private string im;
        private string workPhone;
        private string fax;

        private string address1;
        private string address2;
        private string city;
        private string state;
        private string zip;
        private string country;
        /// <summary>
        /// Position as XML from GpsPosition.toXml, or whatever the stored address held. It is not
        /// an editor item, so only SetCurrentValues or AskToSetLocation change it.
        /// </summary>
        private string location;

        /// <summary>
        /// Null means a new jobsite is being added (see IsAdding). SaveAndClose assigns it after an
        /// insert.
        /// </summary>
        private Jobsite jobsite;
	    /// <summary>
	    /// Receives updateDelegateUpdate after a save or delete. The Guid passed is the saved
	    /// jobsite's, or Guid.Empty after a delete.
	    /// </summary>
	    private UpdateDelegate DelegateForm;

        /// <summary>
        /// Chooses ShowEditor over ShowViewer for an existing jobsite, and lets taps on text items
        /// raise the input panel.
        /// </summary>
        private Boolean isEditing;
        /// <summary>
        /// Set by any item change, and read only by Cancel to decide whether to offer saving.
        /// </summary>
        private Boolean _dirty;
        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposing the container also disposes the input panel, which the constructor adds to
            // it.
            if( disposing && (components != null) )
            {
                components.Dispose();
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
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.detailView = new garsaTra.CF.Controls.EDetailView();
            this.panelContent = new System.Windows.Forms.Panel();
            this.inputPanel.EnabledChanged += new System.EventHandler(this.OnInputPanelEnabledChanged);
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            //
            // detailView
            //
            this.detailView.DrawBottomBorder = false;
            this.detailView.DrawTopBorder = false;
            this.detailView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailView.KeyNavigation = true;
            this.detailView.LabelWidth = 75;
            this.detailView.Location = new System.Drawing.Point(0, 0);
            this.detailView.Name = "detailView";
            this.detailView.NoItemsMessage = null;
            this.detailView.PagingStyle = Resco.Controls.DetailView.RescoPageStyle.RescoPg_Outlook2000;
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
            this.panelContent.Controls.Add(this.detailView);
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            //
            // JobsiteDetailForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "JobsiteDetailForm";
            this.Text = "";
            this.panelContent.ResumeLayout( false );

            this.ResumeLayout( false );
        }

        #endregion

        /// <summary>
        /// Stays true only until SaveAndClose inserts a new jobsite and stores it in the jobsite
        /// field.
        /// </summary>
        private bool IsAdding()
        {
            return (jobsite == null);
        }

        /// <summary>
        /// The form's mode comes from two inputs: a null jobsite means adding, and a non-null
        /// jobsite with editing true opens the editor. No data is loaded here; OnLoad does that on
        /// a worker thread.
        /// </summary>
        public JobsiteDetailForm(Jobsite jobsite, UpdateDelegate delegateForm, Boolean editing)
        {
            this.isEditing = editing;
            this.DelegateForm = delegateForm;
            this.jobsite = jobsite;

            InitializeComponent();

            // Replaces the empty designer caption with the application name.
            this.Text = AppSettings.Instance.ApplicationName;

            if( this.components == null )
            {
                this.components = new Container();
            }
            this.components.Add( this.inputPanel );
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Needs a non-null jobsite, and callers hydrate it first. A contact or address part that
        /// is missing leaves its field at its earlier value rather than setting it to null.
        /// </summary>
        private void SetCurrentValues()
        {
            name = jobsite.Name;
            idNumber = jobsite.IdNumber;
            contactName = jobsite.ContactName;
            comments = jobsite.Comments;
            // Only a FollowsDst value of exactly 1 counts as following DST. Any other number reads
            // as No.
            dst = (jobsite.FollowsDst == 1);
            // Loads the devices assigned to this jobsite. ShowViewer shows the count as a link.
            jobClockAssignments = AssignedDevice.Get(null, jobsite.Guid);

            ContactInformation ci = jobsite.ContactInformation;
            if( ci != null )
            {
                Contact c;
                c = ci.GetContact(Contact.TYPE_PHONE);
                if( c != null )
                {
                    homePhone = c.Info;
                }
                c = ci.GetContact(Contact.TYPE_MOBILE);
                if( c != null )
                {
                    mobilePhone = c.Info;
                }
                c = ci.GetContact(Contact.TYPE_EMAIL);
                if( c != null )
                {
                    email = c.Info;
                }
                c = ci.GetContact(Contact.TYPE_IM);
                if( c != null )
                {
                    im = c.Info;
                }
                c = ci.GetContact(Contact.TYPE_WORK);
                if( c != null )
                {
                    workPhone = c.Info;
                }
                c = ci.GetContact(Contact.TYPE_FAX);
                if( c != null )
                {
                    fax = c.Info;
                }
            }
            Address a = jobsite.Address;
            if( a != null )
            {
                address1 = a.Address1;
                address2 = a.Address2;
                city = a.City;
                state = a.State;
                zip = a.Zip;
                country = a.Country;
                location = a.Location;
            }
        }

        /// <summary>
        /// Needs the editor's items to exist, since it reads each value by key. It returns false
        /// and shows a message when the name is blank or already belongs to another jobsite.
        /// </summary>
        public bool IsDataValid()
        {
            // Blank inputs become null, so an empty name fails the check below and blank contact
            // and address parts are stored as null. Every item the editor creates, including
            // workPhone, im, fax and country, is read here.
            name = Misc.NullIfEmpty(detailView.GetTextValueItemValue("name"));
            idNumber = Misc.NullIfEmpty(detailView.GetTextValueItemValue("idNumber"));
            contactName = Misc.NullIfEmpty(detailView.GetTextValueItemValue("contactName"));
            comments = Misc.NullIfEmpty(detailView.GetTextValueItemValue("comments"));
            homePhone = Misc.NullIfEmpty(detailView.GetTextValueItemValue("homePhone"));
            mobilePhone = Misc.NullIfEmpty(detailView.GetTextValueItemValue("mobilePhone"));
            email = Misc.NullIfEmpty(detailView.GetTextValueItemValue("email"));
            im = Misc.NullIfEmpty(detailView.GetTextValueItemValue("im"));
            workPhone = Misc.NullIfEmpty(detailView.GetTextValueItemValue("workPhone"));
            fax = Misc.NullIfEmpty(detailView.GetTextValueItemValue("fax"));
            address1 = Misc.NullIfEmpty(detailView.GetTextValueItemValue("address1"));
            address2 = Misc.NullIfEmpty(detailView.GetTextValueItemValue("address2"));
            city = Misc.NullIfEmpty(detailView.GetTextValueItemValue("city"));
            state = Misc.NullIfEmpty(detailView.GetTextValueItemValue("state"));
            zip = Misc.NullIfEmpty(detailView.GetTextValueItemValue("zip"));
            country = Misc.NullIfEmpty(detailView.GetTextValueItemValue("country"));

            if( name == null )
            {
                MessageBox.Show("Please enter a name", AppSettings.Instance.ApplicationName);
                return false;
            }
            // A match on the same Guid is the jobsite being edited, so keeping an unchanged name
            // passes. While adding, any existing match fails.
            Jobsite j = Jobsite.FetchWithName(name);
            if( j != null )
            {
                if( jobsite == null || j.Guid != jobsite.Guid)
                {
                    MessageBox.Show("A location with this name already exists", AppSettings.Instance.ApplicationName);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Call this only after IsDataValid returns true, because it saves the fields as they are.
        /// It builds a fresh contact set and a fresh address with a new Guid on every save, for
        /// both inserts and updates.
        /// </summary>
        public void SaveAndClose()
        {
            ContactInformation newContactInformation = new ContactInformation();
            // All six contact kinds are set even when their value is null, so a cleared field
            // replaces the old contact.
            newContactInformation.SetContact(Contact.TYPE_PHONE, new Contact(homePhone));
            newContactInformation.SetContact(Contact.TYPE_MOBILE, new Contact(mobilePhone));
            newContactInformation.SetContact(Contact.TYPE_EMAIL, new Contact(email));
            newContactInformation.SetContact(Contact.TYPE_IM, new Contact(im));
            newContactInformation.SetContact(Contact.TYPE_WORK, new Contact(workPhone));
            newContactInformation.SetContact(Contact.TYPE_FAX, new Contact(fax));

            Address newAddress = new Address();
            newAddress.Guid = Guid.NewGuid();
            newAddress.Address1 = address1;
            newAddress.Address2 = address2;
            newAddress.City = city;
            newAddress.State = state;
            newAddress.Zip = zip;
            newAddress.Country = country;
            // Keeps the stored position or one just taken from GPS, since the editor has no item
            // for it.
            newAddress.Location = location;
            if(IsAdding())
            {
                // The inserted entity becomes the form's jobsite. This makes the code below it
                // work for both adding and editing.
                this.jobsite = Jobsite.InsertNew(null, name,
                    contactName, idNumber, comments, AppSettings.Instance.EmployeeGuid, newContactInformation, newAddress, null);
                // Usage is counted only for new locations, not for edits.
                UsageStat.Instance.AddCount(UsageStat.Kind.Location, 1);
            }
            else
            {
                jobsite.Name = name;
                jobsite.IdNumber = idNumber;
                jobsite.ContactName = contactName;
                jobsite.Comments = comments;
                jobsite.ContactInformation = newContactInformation;
                jobsite.Address = newAddress;

                jobsite.Save(null);
            }
            
            // Re-sorts the cached jobsite list so the changed name appears in order.
            DataContext.Instance.SortEntity("Jobsite");

            // The entity is released before the form closes, and only its Guid is then passed to
            // the delegate.
            jobsite.Dehydrate();
            this.Close();
            DelegateForm.updateDelegateUpdate(this, jobsite.Guid);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Used only when adding. It asks about the current position only when the GPS fix has
        /// valid latitude and longitude, and it sets location only if the user answers Yes.
        /// </summary>
        private void AskToSetLocation()
        {
            GpsPosition P = GpsIntermediateDriver.Instance.GetPosition();
            if( P != null && P.LongitudeValid && P.LatitudeValid && MessageBox.Show("Do you want to use your current position for this location?", AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes )
            {
                location = P.toXml();
            }
        }

        /// <summary>
        /// Runs first on the background thread started by OnLoad. It re-invokes itself on the UI
        /// thread and returns, so the rest of the method always runs on the UI thread.
        /// </summary>
        private void ShowViewer()
        {

            if ( this.InvokeRequired )
            {
				this.Invoke(new MethodInvoker(delegate() { ShowViewer(); }));
                return;
            }


            // Reloads the entity each time, so a refresh through updateDelegateUpdate shows what
            // the editor saved.
            jobsite.Hydrate(null);
            SetCurrentValues();

            // Hiding the view while many items are added, then showing it again at the end, keeps
            // it from redrawing after each one.
            detailView.Hide();

            detailView.AddSpacerItem();
            string sName = jobsite.Name;
            // The name comes straight from the entity and is always listed. The other values below
            // get an item only when they are non-null.
            detailView.AddTextItem("name", "Name:", sName, sName.Length, true);
            if (idNumber != null)
            {
                detailView.AddTextItem("idNumber", "Number:", idNumber, idNumber.Length, true);
            }
            if (contactName != null)
            {
                detailView.AddTextItem("contactName", "Contact:", contactName, contactName.Length, true);
            }

            if(jobClockAssignments != null)
            {
                // The count is shown as text on a clickable link. A click opens the assignment
                // form (see OnDetailViewItemClick).
                String sCount = String.Format("{0}", jobClockAssignments.Count);
                detailView.AddLinkItem("jobClocks", "JobClocks:", sCount, true);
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


            String sDST = "No";
            if (dst)
            {
                sDST = "Yes";
            }

            // The DST row is always present and reads Yes or No from the dst flag.
            detailView.AddTextItem("dst", "DST:", sDST, sDST.Length, true);

            if (comments != null)
            {
                detailView.AddTextItem("comments", "Comments:", comments, comments.Length, true);
                // Makes the comments row five times its normal height so longer text fits.
                detailView.Items["comments"].Height = detailView.Items["comments"].Height * 5;
            }

            detailView.Show();

            MenuItem m;
            m = new MenuItem();
            m.Text = "Back";
            m.Click += new System.EventHandler(this.OnMenuItemBackClick);
            // Back is always the first top-level menu entry.
            mainMenu.MenuItems.Add(m);

            MenuItem mainMenuMenuItem = new MenuItem();
            mainMenuMenuItem.Text = "Menu";

            // Set Position is offered only when the running application is the Productivity one.
            if(AppSettings.Instance.ApplicationId == AppSettings.Productivity)
            {
                MenuItem mi = new MenuItem();
                mi.Text = "Set Position";
                mi.Click += new System.EventHandler(this.OnMenuItemSetLocationClick);
                mainMenuMenuItem.MenuItems.Add(mi);
            }

            // Edit and Delete appear only when the entity is not read-only and the user has the
            // locations security option.
            if( ! jobsite.IsReadOnly() && SecurityOption.HasSecurityOption(SecurityOption.LOCATIONS) )
            {
                MenuItem mi = new MenuItem();
                mainMenuMenuItem.MenuItems.Add(mi);
                mi.Text = "Edit";
                mi.Click += new System.EventHandler(this.OnMenuItemEditClick);

                mi = new MenuItem();
                mainMenuMenuItem.MenuItems.Add(mi);
                mi.Text = "Delete";
                mi.Click += new System.EventHandler(this.OnMenuItemDeleteClick);
            }
            // The Menu entry is added only when at least one sub-item qualified. Otherwise the bar
            // shows only Back.
            if( mainMenuMenuItem.MenuItems.Count > 0 )
            {
                mainMenu.MenuItems.Add(mainMenuMenuItem);
            }
            
        }

        /// <summary>
        /// Runs on the OnLoad worker thread like ShowViewer and marshals itself to the UI thread.
        /// Every editable item is created whatever its value, so IsDataValid can read all of them
        /// by key.
        /// </summary>
        private void ShowEditor()
        {


            if ( this.InvokeRequired )
            {
				this.Invoke(new MethodInvoker(delegate() { ShowEditor(); }) );
                return;
            }

            // When adding, there is nothing to load, and the fields keep the nulls set in OnLoad.
            if( jobsite != null )
            {
                jobsite.Hydrate(null);
                SetCurrentValues();
            }

            detailView.Hide();

            detailView.AddSpacerItem();

            // Here the fourth argument is 50 for every item, while the viewer passes each value's
            // own length.
            detailView.AddTextItem("name", "Name:", name, 50, false);
            detailView.AddTextItem("idNumber", "Number:", idNumber, 50, false);
            detailView.AddTextItem("contactName", "Contact:", contactName, 50, false);
            detailView.AddTextItem("mobilePhone", "Mobile Phone:", mobilePhone, 50, false);
            detailView.AddTextItem("homePhone", "Home Phone:", homePhone, 50, false);
            detailView.AddTextItem("email", "Email:", email, 50, false);
            detailView.AddTextItem("im", "Im:", im, 50, false);
            detailView.AddTextItem("workPhone", "Work Phone:", workPhone, 50, false);
            detailView.AddTextItem("fax", "Fax:", fax, 50, false);
            detailView.AddTextItem("address1", "Address 1:", address1, 50, false);
            detailView.AddTextItem("address2", "Address 2:", address2, 50, false);
            detailView.AddTextItem("city", "City:", city, 50, false);
            detailView.AddTextItem("state", "State:", state, 50, false);
            detailView.AddTextItem("zip", "Zip:", zip, 50, false);
            detailView.AddTextItem("country", "Country:", country, 50, false);
            detailView.AddTextItem("comments", "Comments:", comments, 50, false);
            detailView.SetTextItemFixedHeight("comments");

            // Focus goes to the name item first, since the name is the one required field.
            detailView.Items["name"].SetFocus();

            detailView.Show();

            MenuItem m = new MenuItem();
            m.Text = "Save";
            m.Click += new System.EventHandler(this.OnMenuItemSaveClick);
            mainMenu.MenuItems.Add(m);

            m = new MenuItem();
            m.Text = "Cancel";
            m.Click += new System.EventHandler(this.OnMenuItemCancelClick);
            // Save and Cancel replace the viewer's menu for the lifetime of this editor form.
            mainMenu.MenuItems.Add(m);
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// Called by the editor opened from OnMenuItemEditClick after it saves. Items and menu are
        /// cleared first, because ShowViewer only appends and would otherwise duplicate them.
        /// </summary>
        public void updateDelegateUpdate(object sender, object obj)
        {
            detailView.Items.Clear();
            mainMenu.MenuItems.Clear();
            ShowViewer();
            // Passes the notice up the chain so the form that opened this viewer can refresh as
            // well.
            DelegateForm.updateDelegateUpdate(this, obj);
        }
        protected override void OnLoad(System.EventArgs e)
        {
            // A new jobsite starts with every editable field set to null. The GPS prompt runs on
            // the UI thread before the editor is built.
            if (IsAdding())
            {
                name = null;
                idNumber = null;
                contactName = null;
                comments = null;
                homePhone = null;
                mobilePhone = null;
                email = null;
                im = null;
                workPhone = null;
                fax = null;
                address1 = null;
                address2 = null;
                city = null;
                state = null;
                zip = null;
                country = null;
                AskToSetLocation();
                // The background thread at below-normal priority lets OnLoad return and the form
                // appear before the items are filled in.
                Thread t = new Thread(ShowEditor);
                t.IsBackground = true;
                t.Priority = ThreadPriority.BelowNormal;
                t.Start();
            }
            else
            {
                // An existing jobsite opens straight in the editor only when the form was created
                // with editing set to true.
                Thread t = (isEditing) ? new Thread(ShowEditor) : new Thread(ShowViewer);
                t.IsBackground = true;
                t.Priority = ThreadPriority.BelowNormal;
                t.Start();
            }
            base.OnLoad(e);
        }      

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Hiding the input panel fires OnInputPanelEnabledChanged, which gives panelContent
            // back its height before the form goes away.
            this.inputPanel.Enabled = false;
            // Takes this form off the form stack that ShowForm put it on.
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        private void OnDetailViewItemLostFocus(object sender, Resco.Controls.DetailView.ItemEventArgs e)
        {
            // Phone formatting happens when focus leaves the item, so the user can type freely and
            // the text is normalized afterwards.
            switch(e.item.Name)
            {
                // Only mobilePhone, homePhone and fax are run through FormatPhoneNumber.
                case "mobilePhone":
                    this.detailView.Items["mobilePhone"].Text = Misc.FormatPhoneNumber(this.detailView.Items["mobilePhone"].Text);
                    break;
                case "homePhone":
                    {
                        this.detailView.Items["homePhone"].Text = Misc.FormatPhoneNumber(this.detailView.Items["homePhone"].Text);
                        break;
                    }
                case "fax":
                    {
                        this.detailView.Items["fax"].Text = Misc.FormatPhoneNumber(this.detailView.Items["fax"].Text);
                        break;
                    }
                // Clearing the flag lets the next visit to the item capitalize a new first
                // character again.
                case "name":
                    {
                        _alreadyCapitalizedName = false;
                        break;
                    }
                case "contactName":
                    {
                        _alreadyCapitalizedContactName = false;
                        break;
                    }
                case "comments":
                    {
                        _alreadyCapitalizedComments = false;
                        break;
                    }
                default:
                    break;
            }
            return;
        }

        /// <summary>
        /// When the text of name, contactName or comments first reaches length 1, that single
        /// character is upper-cased. For example, typing "a" into an empty name gives "A".
        /// </summary>
        private void OnDetailViewItemChanged(object sender, Resco.Controls.DetailView.ItemEventArgs e)
        {
            _dirty = true;
            if (e.item.Name == "name"
                && _alreadyCapitalizedName == false
                && this.detailView.Items["name"].Text.Length == 1)
            {
                // Setting the flag keeps a later one-character text, such as after deleting back
                // to one letter, from being changed again until the item loses focus.
                this.detailView.Items["name"].Text = this.detailView.Items["name"].Text.ToUpper();
                _alreadyCapitalizedName = true;
            }
            if (e.item.Name == "contactName"
                && _alreadyCapitalizedContactName == false
                && this.detailView.Items["contactName"].Text.Length == 1)
            {
                this.detailView.Items["contactName"].Text = this.detailView.Items["contactName"].Text.ToUpper();
                _alreadyCapitalizedContactName = true;
            }
            if (e.item.Name == "comments"
                && _alreadyCapitalizedComments == false
                && this.detailView.Items["comments"].Text.Length == 1)
            {
                this.detailView.Items["comments"].Text = this.detailView.Items["comments"].Text.ToUpper();
                _alreadyCapitalizedComments = true;
            }
        }


        /// <summary>
        /// The jobClocks link exists only in the viewer, so the first branch is a viewer action,
        /// and the keyboard branch applies only to the editor.
        /// </summary>
        private void OnDetailViewItemClick(object sender, Resco.Controls.DetailView.ItemEventArgs e)
        {
            if(e.item.Name == "jobClocks")
            {
                FormStack.Instance.ShowForm(new AssignmentForm(this.jobsite));
            }
            else if (isEditing)
            {
                // show SIP if item is a textbox
                if (e.item is Resco.Controls.DetailView.ItemTextBox &&
                    AppSettings.Instance.AutoShowSip)
                {
                    // Raising the keyboard here triggers the panel resize in
                    // OnInputPanelEnabledChanged.
                    this.inputPanel.Enabled = true;
                }
            }
        }

        private void OnMenuItemSaveClick(object sender, System.EventArgs e)
        {
            if (IsDataValid())
            {
                // Validation failures leave the editor open with the user's input intact.
                SaveAndClose();
            }
        }


        /// <summary>
        /// Works on the stored entity directly, not on the form's fields, and saves right away
        /// without opening the editor.
        /// </summary>
        private void OnMenuItemSetLocationClick(object sender, System.EventArgs e)
        {
            GpsPosition P = GpsIntermediateDriver.Instance.GetPosition();
            if( P == null || ! P.LongitudeValid || ! P.LatitudeValid )
            {
                MessageBox.Show("Unable to determine current position, the location's position has not been changed", AppSettings.Instance.ApplicationName);
            }
            else if( MessageBox.Show("Do you want to set this location's position with your current GPS position?", AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes )
            {
                // A jobsite with no address gets a new one with its own Guid, so the position has
                // somewhere to be stored.
                if( jobsite.Address == null )
                {
                    jobsite.Address = new garsaTra.CF.Data.Address();
                    jobsite.Address.Guid = System.Guid.NewGuid();
                }
                jobsite.Address.Location = P.toXml();
                // Recomputes the entity's latitude and longitude from the address location that
                // was just set.
                jobsite.UpdateLatLongFromAddress();
                // Marks the record as edited and clears the Sent bit, leaving every other status
                // bit as it was.
                jobsite.Status |= EntityStatus.Edited;
                jobsite.Status &= ~EntityStatus.Sent;
                jobsite.Save(null);
                MessageBox.Show("The location's position has been updated", AppSettings.Instance.ApplicationName);
            }
        }

        private void OnMenuItemCancelClick(object sender, System.EventArgs e)
        {
            // Cancel prompts only when some item changed. Answering Yes with invalid data leaves
            // the form open, because neither save nor close runs.
            if(_dirty == true)
            {
                if (MessageBox.Show("Do you want to save your changes?",
                    AppSettings.Instance.ApplicationName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    if (IsDataValid())
                    {
                        SaveAndClose();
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

        private void OnMenuItemBackClick(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void OnMenuItemEditClick(object sender, System.EventArgs e)
        {
            // Opens a separate editor instance with this viewer as its delegate, so a save comes
            // back through updateDelegateUpdate.
            JobsiteDetailForm f = new JobsiteDetailForm(jobsite, this, true);
            FormStack.Instance.ShowForm(f);
        }

        private void OnMenuItemDeleteClick(object sender, System.EventArgs e)
        {
            // The keyboard is hidden before the confirmation box appears.
            this.inputPanel.Enabled = false;
            if( MessageBox.Show("Are you sure you want to permanently delete this location?", AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No )
            {
                return;
            }

            // Deletes by Guid. The delegate then gets Guid.Empty to mark that nothing is left to
            // select.
            Jobsite.Remove(null, jobsite.Guid);
			DelegateForm.updateDelegateUpdate(this, Guid.Empty);
            this.Close();


        }

        /// <summary>
        /// Shrinks panelContent by the keyboard's height plus a gap when the keyboard appears, and
        /// adds the same amount back when it hides. The gap is 20 pixels scaled by DPI, so at 96
        /// DPI it is 20 and at 192 DPI it is (int)(20 × 2) = 40. The two changes must come in
        /// pairs, or the panel's height will drift.
        /// </summary>
        private void OnInputPanelEnabledChanged(object sender, System.EventArgs e)
        {
            int gapHeight = (int)(20.0 * (this.CurrentAutoScaleDimensions.Height / 96.0));
            if (this.inputPanel.Enabled)
            {
                this.panelContent.Size = new System.Drawing.Size(this.panelContent.Size.Width,
                    this.panelContent.Size.Height - (inputPanel.Bounds.Height + gapHeight));
            }
            else
            {
                this.panelContent.Size = new System.Drawing.Size(this.panelContent.Size.Width,
                    this.panelContent.Size.Height + (inputPanel.Bounds.Height + gapHeight));
            }
        }
        #endregion

        /// <summary>
        /// Lets ShowViewer and ShowEditor pass a parameterless call to Invoke when they need to
        /// move onto the UI thread.
        /// </summary>
        private delegate void MethodInvoker();
    }
}
