/*
 * Shows one cost-code record either as read-only text or as an editable form, and also creates new
 * records. OnLoad starts a background thread that marshals straight back to the UI thread to build
 * the viewer or the editor. Field values are buffered in private fields: `SetCurrentValues` fills
 * them from the record, `IsDataValid` reads them back from the detail view, and `SaveAndClose`
 * writes them. In the viewer, Edit opens a second instance with this form as its delegate. When
 * that instance saves, it calls `updateDelegateUpdate` here, which rebuilds the viewer and passes
 * the change on to this form's own delegate.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using Resco.Controls.DetailView;
using Microsoft.WindowsMobile;

namespace RalsaTix.Forms
{
    public class ActivityDetailForm : Form, UpdateDelegate
    {
        /// <summary>
        /// One flag per text field: it is set once that field's first character has been
        /// upper-cased, and cleared when the field loses focus.
        /// </summary>
        private bool _alreadyCapitalizedName;
        private bool _alreadyCapitalizedNameSpanish;
        private bool _alreadyCapitalizedNameFrench;
        private bool _alreadyCapitalizedComments;
        
        /// <summary>
        /// Buffered values. They are null when a field is empty, because `IsDataValid` normalises
        /// them through `NullIfEmpty`.
        /// </summary>
        private string name;
        private string idNumber;
        private string nameSpanish;
        private string nameFrench;
        private int color;
        private string comments;

        private Activity activity;
        /// <summary>
        /// Told when a save or delete finishes. For an editor opened from the viewer's Edit, this
        /// is the viewer form.
        /// </summary>
        private UpdateDelegate DelegateForm;
        private bool isEditing;
        private bool _dirty;
        
        private bool IsAdding()
        {
            // A null record means the form is creating a new cost code rather than showing an
            // existing one.
            if (activity == null)
                return true;
            return false;
        }

        public ActivityDetailForm(Activity anActivity, UpdateDelegate delegateForm, bool editing)
        {
            isEditing = editing;

            DelegateForm = delegateForm;
            activity = anActivity;

            InitializeComponent();

            this.Text = AppSettings.Instance.ApplicationName;
            if (components == null)
            {
                components = new Container();
            }
            // Registers the input panel with the container so that `Dispose` releases it with the
            // form.
            components.Add(inputPanel);
        }

        private void SetCurrentValues()
        {
            name = activity.Name;
            idNumber = activity.IdNumber;
            nameSpanish = activity.NameSpanish;
            nameFrench = activity.NameFrench;
            color = activity.Color;
            comments = activity.Comments;
        }

        /// <summary>
        /// Reads all five items from the detail view into the buffered fields, then checks them. A
        /// description is required. Another record may carry the same name only if it is the record
        /// being edited.
        /// </summary>
        public bool IsDataValid()
        {
            name = garsaTra.CF.Util.Misc.NullIfEmpty(detailView.GetTextValueItemValue("name"));
            idNumber = garsaTra.CF.Util.Misc.NullIfEmpty(detailView.GetTextValueItemValue("idNumber"));

            nameSpanish = garsaTra.CF.Util.Misc.NullIfEmpty(detailView.GetTextValueItemValue("nameSpanish"));
            nameFrench = garsaTra.CF.Util.Misc.NullIfEmpty(detailView.GetTextValueItemValue("nameFrench"));
            comments = garsaTra.CF.Util.Misc.NullIfEmpty(detailView.GetTextValueItemValue("comments"));

            if (name == null)
            {
                MessageBox.Show("Please enter a description", AppSettings.Instance.ApplicationName);
                return false;
            }

            Activity anotherActivity = Activity.FetchWithName(name);
            if (anotherActivity != null)
            {
                // For example, renaming record A to the name already used by record B is rejected
                // because the GUIDs differ. Saving A again under its own name passes.
                if (activity == null || anotherActivity.Guid != activity.Guid)
                {
                    MessageBox.Show("A cost code with this name already exists", AppSettings.Instance.ApplicationName);
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Expects `IsDataValid` to have just returned true, because it writes the buffered fields
        /// that method filled. A new record is inserted with a null first argument and the current
        /// employee's GUID, and is counted in the usage statistics.
        /// </summary>
        public void SaveAndClose()
        {
            if (IsAdding())
            {
                activity = Activity.InsertNew(null, name, nameSpanish, 
                    nameFrench, idNumber, comments, AppSettings.Instance.EmployeeGuid);
                UsageStat.Instance.AddCount(UsageStat.Kind.InsertActivity, 1);                
            }
            else
            {
                activity.Name = name;
                activity.NameSpanish = nameSpanish;
                activity.NameFrench = nameFrench;
                activity.IdNumber = idNumber;
                activity.Comments = comments;
                activity.Save(null);
            }

            // The Activity entity list is re-sorted after the insert or update, so a changed name
            // lands in its new place.
            DataContext.Instance.SortEntity("Activity");
            activity.Dehydrate();

            // The form closes before the delegate is told. When the delegate is the viewer, it
            // then rebuilds itself from the saved record.
            this.Close();
            DelegateForm.updateDelegateUpdate(this, activity.Guid);
        }

        delegate void MethodInvoker();

        private void ShowViewer()
        {
            // `OnLoad` runs this method on a worker thread. `Invoke` re-enters it on the UI
            // thread, where controls may be touched, and the worker waits until it finishes.
            if(this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate { this.ShowViewer(); }));
                return;
            }

            // `Hydrate` loads the record's full data before `SetCurrentValues` copies it.
            activity.Hydrate(null);
            
            SetCurrentValues();

            detailView.Hide();
            detailView.AddSpacerItem();
            
            string n = activity.Name;
                // The description row is always added. The rows below appear only for non-null
                // values, so empty fields are hidden in the viewer. Each row's maximum length
                // equals its text length, and the last argument marks it read-only.
                detailView.AddTextItem("name", "Description:", n, n.Length, true);
            
            if (idNumber != null)
                detailView.AddTextItem("idNumber", "Number:", idNumber, idNumber.Length, true);
            if(nameSpanish!=null)
                detailView.AddTextItem("nameSpanish","Spanish:", nameSpanish, nameSpanish.Length, true);
            if(nameFrench!=null)
                detailView.AddTextItem("nameFrench","French:", nameFrench, nameFrench.Length, true);
            if(comments != null)
            {
                detailView.AddTextItem("comments", "Comments:", comments, comments.Length, true);
                // The comments row is five times its normal height, to fit longer text.
                detailView.Items["comments"].Height *= 5;
            }
                
            
            
            
            detailView.Show();

            MenuItem backMenu = new MenuItem();
            backMenu.Text = "Back";
            backMenu.Click += new EventHandler(OnMenuItemBackClick);
            mainMenu.MenuItems.Add(backMenu);

            // Edit and Delete are offered only when the application id, the record's read-only
            // state and security option 3 all allow it. Otherwise the viewer offers only Back.
            if (AppSettings.Instance.ApplicationId == 1)
            {
                if (activity.IsReadOnly() == false)
                {
                    if (SecurityOption.HasSecurityOption(3))
                    {
                        MenuItem menuEdit = new MenuItem();
                        MenuItem menuDelete = new MenuItem();

                        MenuItem menuMenu = new MenuItem();
                        mainMenu.MenuItems.Add(menuMenu);
                        menuMenu.MenuItems.Add(menuEdit);
                        menuMenu.MenuItems.Add(menuDelete);

                        menuMenu.Text = "Menu";

                        menuEdit.Text = "Edit";
                        menuEdit.Click += new EventHandler(OnMenuItemEditClick);

                        menuDelete.Text = "Delete";
                        menuDelete.Click += new EventHandler(OnMenuItemDeleteClick);
                    }
                }
            }
        }

        private void ShowEditor()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate { this.ShowEditor(); }));
                return;
            }

            // For a new record there is nothing to load; `OnLoad` has already cleared the fields.
            if (activity != null)
            {
                activity.Hydrate(null);
                SetCurrentValues();
            }

            detailView.Hide();

            detailView.AddSpacerItem();
            // Every field is shown and editable, even when empty, with a limit of 50 characters
            // each.
            detailView.AddTextItem("name", "Description:", name, 50, false);
            
            detailView.AddTextItem("idNumber", "Number:", idNumber, 50, false);
            detailView.AddTextItem("nameSpanish", "Spanish:", nameSpanish, 50, false);
            detailView.AddTextItem("nameFrench", "French:", nameFrench, 50, false);
            detailView.AddTextItem("comments", "Comments:", comments, 50, false);
            detailView.Items["comments"].Height *= 5;
            detailView.SetTextItemFixedHeight("comments");
            
            // Focus starts on the description, the one required field.
            detailView.Items["name"].SetFocus();
            detailView.Show();

            MenuItem menuSave = new MenuItem();
            menuSave.Text = "Save";
            menuSave.Click += new EventHandler(OnMenuItemSaveClick);
            mainMenu.MenuItems.Add(menuSave);

            MenuItem menuCancel = new MenuItem();
            menuCancel.Text = "Cancel";
            menuCancel.Click += new EventHandler(OnMenuItemCancelClick);
            mainMenu.MenuItems.Add(menuCancel);
        }
        
        #region UpdateDelegate Members

        /// <summary>
        /// Called by an editor opened from this viewer after it saves. `ShowViewer` only appends
        /// items and menu entries, so both are cleared first to avoid duplicates. The update is
        /// then passed on with this form as sender.
        /// </summary>
        public void updateDelegateUpdate(object sender, object obj)
        {
            detailView.Items.Clear();
            mainMenu.MenuItems.Clear();
            ShowViewer();
            DelegateForm.updateDelegateUpdate(this, obj);
        }

        #endregion

        #region Form Members

        protected override void OnLoad(EventArgs e)
        {
            if (IsAdding())
            {
                // Clears the fields so the editor opens blank.
                name = null;
                idNumber = null;
                nameSpanish = null;
                nameFrench = null;
                comments = null;
                Thread thread = new Thread(ShowEditor);
                thread.IsBackground = true;
                thread.Priority = ThreadPriority.BelowNormal;
                thread.Start();
            }
            else
            {
                Thread thread;

                if (isEditing)
                {
                    thread = new Thread(ShowEditor);
                }
                else
                {
                    thread = new Thread(ShowViewer);
                }
                thread.IsBackground = true;
                thread.Priority = ThreadPriority.BelowNormal;
                thread.Start();
            }

            base.OnLoad(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Disabling the input panel fires `OnInputPanelEnabledChanged`, which gives the
            // content panel its height back before the form leaves the `FormStack`.
            inputPanel.Enabled = false;
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        #endregion

        #region Control Handlers

        private void OnDetailViewItemLostFocus(object sender, ItemEventArgs e)
        {
            switch (e.item.Name)
            {
                case "name":
                    // Clearing the flag lets the next first character typed in this field be
                    // capitalised again.
                    _alreadyCapitalizedName = false;
                    break;
                case "nameSpanish":
                    _alreadyCapitalizedNameSpanish = false;
                    break;
                case "nameFrench":
                    _alreadyCapitalizedNameFrench = false;
                    break;
                case "comments":
                    _alreadyCapitalizedComments = false;
                    break;
            }
        }

        private void OnDetailViewItemChanged(object sender, ItemEventArgs e)
        {
            // Any change marks the form dirty, which makes Cancel ask about saving. When a field
            // holds exactly one character, for example "a", that character becomes "A" and the
            // flag is set. Deleting it and typing again before the field loses focus then leaves
            // the lowercase letter.
            _dirty = true;

            if (e.item.Name == "name")
            {
                if (!_alreadyCapitalizedName && detailView.Items["name"].Text.Length == 1)
                {
                    detailView.Items["name"].Text = detailView.Items["name"].Text.ToUpper();
                    _alreadyCapitalizedName = true;
                }
            }
            if (e.item.Name == "nameSpanish")
            {
                if (!_alreadyCapitalizedNameSpanish && detailView.Items["nameSpanish"].Text.Length == 1)
                {
                    detailView.Items["nameSpanish"].Text = detailView.Items["nameSpanish"].Text.ToUpper();
                    _alreadyCapitalizedNameSpanish = true;
                }
            }
            if (e.item.Name == "nameFrench")
            {
                if (!_alreadyCapitalizedNameFrench && detailView.Items["nameFrench"].Text.Length == 1)
                {
                    detailView.Items["nameFrench"].Text = detailView.Items["nameFrench"].Text.ToUpper();
                    _alreadyCapitalizedNameFrench = true;
                }
            }
            if (e.item.Name == "comments")
            {
                if (!_alreadyCapitalizedComments && detailView.Items["comments"].Text.Length == 1)
                {
                    detailView.Items["comments"].Text = detailView.Items["comments"].Text.ToUpper();
                    _alreadyCapitalizedComments = true;
                }
            }
        }

        private void OnDetailViewItemClick(object sender, ItemEventArgs e)
        {
            // The on-screen keyboard opens automatically only in editing mode, only for text-box
            // items, and only when the setting allows it.
            if (!isEditing) return;

            if (!(e.item is ItemTextBox)) return;

            if (AppSettings.Instance.AutoShowSip)
                inputPanel.Enabled = true;
        }

        private void OnMenuItemSaveClick(object sender, EventArgs e)
        {
            if (IsDataValid())
                SaveAndClose();
        }

        private void OnMenuItemCancelClick(object sender, EventArgs e)
        {
            // With unsaved changes, Yes saves only if validation passes; on failure the message
            // has already been shown and the form stays open. No discards the changes. Without
            // changes, the form simply closes.
            if (_dirty)
            {
                if (MessageBox.Show("Do you want to save your changes?", AppSettings.Instance.ApplicationName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    if (IsDataValid())
                        SaveAndClose();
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
            ActivityDetailForm activityDetailForm = new ActivityDetailForm(activity, this, true);
            FormStack.Instance.ShowForm(activityDetailForm);
        }

        private void OnMenuItemDeleteClick(object sender, EventArgs e)
        {
            // The input panel is closed before the confirmation box appears.
            inputPanel.Enabled = false;

            if (MessageBox.Show("Are you sure you want to permanently delete this cost code?", AppSettings.Instance.ApplicationName,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                return;
            
            Activity.Remove(null, activity.Guid);
            // `Guid.Empty` is passed in place of the deleted record's GUID.
            DelegateForm.updateDelegateUpdate(this, Guid.Empty);
            this.Close();
        }

        private void OnInputPanelEnabledChanged(object sender, System.EventArgs e)
        {
            // The margin is 20 pixels scaled by DPI: 20 at 96 DPI, 30 at 144, 40 at 192. For
            // example, an 80-pixel keyboard at 96 DPI shrinks the panel by 100 when enabled and
            // grows it by 100 when disabled. The panel keeps its height only if enable and disable
            // events alternate.
            int screenScale = (int)(20 * (CurrentAutoScaleDimensions.Height / 96));
            if (inputPanel.Enabled)
            {
                this.panelContent.Size = new System.Drawing.Size(this.panelContent.Size.Width, this.panelContent.Size.Height - (inputPanel.Bounds.Height + screenScale));
            }
            else
            {
                this.panelContent.Size = new System.Drawing.Size(this.panelContent.Size.Width, this.panelContent.Size.Height + (inputPanel.Bounds.Height + screenScale));
            }
        }

        #endregion

        #region Required Windows Form Designer Code


        private IContainer components;
        private MainMenu mainMenu;
        private Panel panelContent;
        private EDetailView detailView;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;

        /// <summary>
        /// Disposes the container, which holds the input panel.
        /// </summary>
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
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(components);
            this.detailView = new EDetailView();
            this.panelContent = new Panel();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // inputPanel
            // 
            this.inputPanel.EnabledChanged += new System.EventHandler(this.OnInputPanelEnabledChanged);
            // 
            // detailView
            // 
            this.detailView.Dock = DockStyle.Fill;
            this.detailView.DrawBottomBorder = false;
            this.detailView.DrawTopBorder = false;
            this.detailView.KeyNavigation = true;
            this.detailView.LabelWidth = 75;
            this.detailView.Location = new System.Drawing.Point(0, 0);
            this.detailView.Name = "detailView";
            this.detailView.NoItemsMessage = null;
            this.detailView.PagingStyle = RescoPageStyle.Page;
            this.detailView.ScrollbarWidth = 32;
            this.detailView.Size = new System.Drawing.Size(240, 268);
            this.detailView.TabIndex = 14;
            this.detailView.ItemLostFocus += new ItemEventHandler(this.OnDetailViewItemLostFocus);
            this.detailView.ItemClick += new ItemEventHandler(this.OnDetailViewItemClick);
            this.detailView.ItemChanged += new ItemEventHandler(this.OnDetailViewItemChanged);
            //
            // panelContent
            //
            this.panelContent.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            this.panelContent.Controls.Add(this.detailView);
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            // 
            // ActivityDetailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.MinimizeBox = false;

            this.Menu = this.mainMenu;
            this.Name = "ActivityDetailForm";
            this.Text = "";
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
