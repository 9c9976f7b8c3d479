/*
 * Shows one group of entities (a crew, jobsite, activity or equipment group) as a checkable list
 * in edit mode or a plain member list in view mode. OnLoad starts a background thread whose only
 * job is to marshal ReloadData back onto the UI thread. ReloadData builds the menu and row
 * template once through SetupList, then binds the rows. In edit mode each row keeps both its
 * loaded and its current checkmark state, so Save can send only the differences to
 * Group.ProcessChanges and then tell the caller's UpdateDelegate. The form is also an
 * UpdateDelegate itself, so the edit and rename forms it opens can refresh it when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using garsaTra.CF.Communication;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Gps;
using garsaTra.CF.Images;
using garsaTra.CF.Util;
using Microsoft.WindowsCE.Forms;
using MenuItem = System.Windows.Forms.MenuItem;

namespace RalsaTix.Forms
{
    /// <summary>
    /// Implements UpdateDelegate so this form can be handed to the forms it opens; their callbacks
    /// land in updateDelegateUpdate, which reloads the list.
    /// </summary>
    public class GroupDetailForm : Form, UpdateDelegate
    {
        /// <summary>
        /// GUIDs of the group's members as read at the last ReloadData. Edit mode uses them to
        /// decide which rows start checked. The list is rebuilt on every reload.
        /// </summary>
        private ArrayList _originalMembers;
        /// <summary>
        /// Caller to notify after a save (with the group GUID) or a delete (with null).
        /// </summary>
        private UpdateDelegate _updateDelegate;

        /// <summary>
        /// Set after the first SetupList so the menu items and row template are added only once.
        /// ReloadData runs again whenever a child form calls back.
        /// </summary>
        private bool _listIsSetup = false;
        /// <summary>
        /// View-mode "Menu" item that holds Edit, Delete and Rename; it is never created in edit
        /// mode.
        /// </summary>
        private MenuItem _menuItemRightMenuView;


        /// <summary>
        /// Row shape for edit mode. OnListCellClick and Save read rows by these same names. Image
        /// index 0 is unchecked and 1 is checked, in the order LoadListImages adds the images.
        /// ListImageOrigIndex keeps the loaded state so changes can be detected.
        /// </summary>
        private struct ListItem
        {
            public Guid Guid { get; set; }
            public string ListTitle { get; set; }
            public string ListSubtitle { get; set; }
            public int ListImageIndex { get; set; }
            public int ListImageOrigIndex { get; set; }
        }

        #region Fields

        /// <summary>
        /// Guid.Empty marks a group not yet stored. Save then creates it, and the edit menu shows
        /// Back/Save instead of Save/Cancel.
        /// </summary>
        private Guid _groupGuid;
        /// <summary>
        /// A GroupKind value. It selects the entity type to list, the setting that decides the line
        /// count, and the wording of prompts.
        /// </summary>
        private short _groupKind;
        private string _groupName;
        private bool _isEditing;

        #endregion Fields

        private IContainer components;

        private MainMenu mainMenu;
        private EList list;
        private InputPanel inputPanel;
        private Label labelGroupName;
        private FilledArea filledArea1;
        private Panel panelContent;

        /// <summary>
        /// Stores the arguments before InitializeComponent. The cell click handler is attached only
        /// in edit mode, so taps in view mode never toggle checkmarks.
        /// </summary>
        public GroupDetailForm(UpdateDelegate updateDelegate, string groupName, Guid groupGuid, short groupKind, bool isEditing)
        {
            _groupGuid = groupGuid;
            _groupKind = groupKind;
            _groupName = groupName;
            _isEditing = isEditing;
            _updateDelegate = updateDelegate;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            if (_isEditing)
            {
                list.CellClick += OnListCellClick;
            }

            this.Text = AppSettings.Instance.ApplicationName;

            if (components == null)
                components = new Container();
            // Adding inputPanel to components means Dispose(true) releases it together with the
            // other designer components.
            this.components.Add(this.inputPanel);
        }

        #region Subroutines

        /// <summary>
        /// Noun used in the confirmation prompts: "crew" for Crew, "group" for every other kind.
        /// </summary>
        private string GetGroupText()
        {
            switch (_groupKind)
            {
                case (short)GroupKind.Crew:
                    return "crew";
                default:
                    return "group";
            }
        }

        /// <summary>
        /// Replaces the "Loading..." text; the empty message appears only when the list holds no
        /// rows.
        /// </summary>
        private void SetListEmptyText()
        {
            if (list.DataRows.Count == 0)
                list.NoItemsMessage = "There are no items";
            else
                list.NoItemsMessage = "";
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Flips the clicked row between checked (1) and unchecked (0); any value other than 0
        /// becomes 0. Save reads the resulting values later.
        /// </summary>
        private void OnListCellClick(object sender, Resco.Controls.AdvancedList.CellEventArgs e)
        {
            int listImageIndex = (int)e.DataRow["ListImageIndex"];

            if (listImageIndex == 0)
                e.DataRow["ListImageIndex"] = 1;
            else
                e.DataRow["ListImageIndex"] = 0;
        }

        /// <summary>
        /// The worker runs at below-normal priority and as a background thread, so it does not keep
        /// the process alive. It immediately hands the load back to the UI thread, letting the form
        /// paint "Loading..." first.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelGroupName.Text = _groupName;

            list.NoItemsMessage = "Loading...";
            Thread thread = new Thread(new ThreadStart(ReloadDataWorker));
            thread.IsBackground = true;
            thread.Priority = ThreadPriority.BelowNormal;
            thread.Start();
        }

        #region Helpers

        /// <summary>
        /// Builds one image list for normal rows, tinted with Templates[0]'s back color, and one
        /// for selected rows, tinted with Templates[1]'s. Each list adds CheckmarkOff then
        /// CheckmarkOn, so image indexes 0 and 1 match the ListImageIndex values.
        /// </summary>
        private void LoadListImages()
        {
            ImageList normalListImages = new ImageList();
            normalListImages.ImageSize = new Size(list.ImageSize, list.ImageSize);
            list.ImageCellNormal.ImageList = normalListImages;

            ImageList selectedListImages = new ImageList();
            selectedListImages.ImageSize = new Size(list.ImageSize, list.ImageSize);
            list.ImageCellSelected.ImageList = selectedListImages;

            OpenNETCF.Drawing.Imaging.IImage image;

            image = ImageStore.FetchImage("CheckmarkOff.png", Draw.AlphaEnabled);
            normalListImages.Images.Add(Draw.CreateBitmap(image, list.ImageSize, list.Templates[0].BackColor, Draw.AlphaEnabled));
            selectedListImages.Images.Add(Draw.CreateBitmap(image, list.ImageSize, list.Templates[1].BackColor, Draw.AlphaEnabled));

            image = ImageStore.FetchImage("CheckmarkOn.png", Draw.AlphaEnabled);
            normalListImages.Images.Add(Draw.CreateBitmap(image, list.ImageSize, list.Templates[0].BackColor, Draw.AlphaEnabled));
            selectedListImages.Images.Add(Draw.CreateBitmap(image, list.ImageSize, list.Templates[1].BackColor, Draw.AlphaEnabled));
        }

        #endregion

        #region Form Stuff

        /// <summary>
        /// Removes the form from FormStack before normal closing continues.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        #endregion

        #endregion

        /// <summary>
        /// True when the display setting for this kind includes the number (Name_and_Number or
        /// Number_Only); kinds not in the switch give false. The result sets rows to two lines
        /// instead of one.
        /// </summary>
        bool ShowIdNumber()
        {
            switch (_groupKind)
            {
                case (short)GroupKind.Crew:
                    return (AppSettings.Instance.EmployeeShow == (int)EmployeeShowValues.Name_and_Number || AppSettings.Instance.EmployeeShow == (int)EmployeeShowValues.Number_Only);
                case (short)GroupKind.Jobsite:
                    return (AppSettings.Instance.JobsiteShow == (int)JobsiteShowValues.Name_and_Number || AppSettings.Instance.JobsiteShow == (int)JobsiteShowValues.Number_Only);
                case (short)GroupKind.Activity:
                    return (AppSettings.Instance.ActivityShow == (int)ActivityShowValues.Name_and_Number || AppSettings.Instance.ActivityShow == (int)ActivityShowValues.Number_Only);
                case (short)GroupKind.Equipment:
                    return (AppSettings.Instance.EquipmentShow == (int)EquipmentShowValues.Name_and_Number || AppSettings.Instance.EquipmentShow == (int)EquipmentShowValues.Number_Only);
            }

            return false;
        }

        /// <summary>
        /// The first call adds mode-specific menus and the row template. Later calls only reset the
        /// empty-list text. The Refresh paints "Loading..." before the data fetch starts.
        /// </summary>
        private void SetupList()
        {
            list.NoItemsMessage = "Loading...";
            list.Refresh();

            if (_listIsSetup)
            {
                SetListEmptyText();
                return;
            }

            if (_isEditing)
            {
                MenuItem leftItem = new MenuItem();
                leftItem.Click += OnMenuItemLeftEditClick;
                mainMenu.MenuItems.Add(leftItem);

                MenuItem rightItem = new MenuItem();
                rightItem.Click += OnMenuItemRightEditClick;
                mainMenu.MenuItems.Add(rightItem);

                // A new group gets Back (left) and Save (right); an existing group gets Save
                // (left) and Cancel (right). Both click handlers branch on the same Guid.Empty
                // test.
                if (_groupGuid == Guid.Empty)
                {
                    leftItem.Text = "Back";
                    rightItem.Text = "Save";
                }
                else
                {
                    leftItem.Text = "Save";
                    rightItem.Text = "Cancel";
                }
            }
            else
            {
                MenuItem leftItem = new MenuItem();
                leftItem.Text = "Back";
                leftItem.Click += OnMenuItemBackViewClick;
                mainMenu.MenuItems.Add(leftItem);

                _menuItemRightMenuView = new MenuItem();
                _menuItemRightMenuView.Text = "Menu";
                mainMenu.MenuItems.Add(_menuItemRightMenuView);

                MenuItem menuItemEdit = new MenuItem();
                menuItemEdit.Text = "Edit";
                menuItemEdit.Click += OnMenuItemEditClick;
                _menuItemRightMenuView.MenuItems.Add(menuItemEdit);

                MenuItem menuItemDelete = new MenuItem();
                menuItemDelete.Text = "Delete";
                menuItemDelete.Click += OnMenuItemDeleteClick;
                _menuItemRightMenuView.MenuItems.Add(menuItemDelete);

                MenuItem menuItemRename = new MenuItem();
                menuItemRename.Text = "Rename";
                menuItemRename.Click += OnMenuItemRenameClick;
                _menuItemRightMenuView.MenuItems.Add(menuItemRename);
            }

            // Example: a Crew group with EmployeeShow set to Number_Only makes ShowIdNumber true,
            // so numLines is 2.
            short numLines;
            if (ShowIdNumber())
                numLines = 2;
            else
                numLines = 1;

            if (_isEditing)
            {
                // The edit-mode template is followed by LoadListImages, which reads the colors of
                // list.Templates[0] and [1] for the checkmark bitmaps.
                list.AddRowTemplate(1, numLines, (double)CurrentAutoScaleDimensions.Height, true);
                LoadListImages();
            }
            else
            {
                list.AddRowTemplate(0, numLines, (double)CurrentAutoScaleDimensions.Height, false);
            }

            _listIsSetup = true;

            SetListEmptyText();
        }

        /// <summary>
        /// Thread entry point; ReloadData moves the work onto the UI thread.
        /// </summary>
        private void ReloadDataWorker()
        {
            ReloadData();
        }

        /// <summary>
        /// Parameterless delegate used to pass ReloadData to Invoke.
        /// </summary>
        private delegate void MethodInvoker();

        private void ReloadData()
        {
            // When called off the UI thread, ReloadData re-runs itself through Invoke and waits.
            // The nested call sees InvokeRequired false and does the work, so every control access
            // below happens on the UI thread.
            if (this.InvokeRequired)
            {
                MethodInvoker d = null; 

                if (d == null)
                {
                    d = delegate {
                        ReloadData();
                    };
                }

                this.Invoke(d);
                return;
            }
            
            SetupList();

            // If no stored group is found, the list stays empty and every edit row starts
            // unchecked.
            _originalMembers = new ArrayList();
            Group group = DataContext.Instance.FetchGroupWithGuid(_groupGuid);
            if (group != null)
            {
                for (int i = 0; i < group.BasicEntities.Count; i++)
                    _originalMembers.Add(((BasicEntity)group.BasicEntities[i]).Guid);
            }

            // Stays null for a kind not listed in the switch.
            ArrayList basicEntities = null;
            switch (_groupKind)
            {
                case (short)GroupKind.Crew:
                    basicEntities = DataContext.Instance.FetchEntity(typeof(Employee).Name);
                    break;
                case (short)GroupKind.Jobsite:
                    basicEntities = DataContext.Instance.FetchEntity(typeof(Jobsite).Name);
                    break;
                case (short)GroupKind.Activity:
                    basicEntities = DataContext.Instance.FetchEntity(typeof(Activity).Name);
                    break;
                case (short)GroupKind.Equipment:
                    basicEntities = DataContext.Instance.FetchEntity(typeof(Equipment).Name);
                    break;
            }

            // Edit mode lists every entity of the kind and checks the current members. Example:
            // entities A, B, C with member B give image indexes 0, 1, 0, each with an equal
            // original index.
            if (_isEditing)
            {
                // ListItem is a struct, so each Add boxes a separate copy. Reusing one variable
                // across iterations therefore does not make rows share values.
                ListItem listItem = new ListItem();
                
                ArrayList dataSource = new ArrayList(500);
                for (int i = 0; i < basicEntities.Count; i++)
                {
                    Guid entityGuid = ((BasicEntity)basicEntities[i]).Guid;

                    string listTitle = ((BasicEntity)basicEntities[i]).ListTitle;
                    string listSubtitle = ((BasicEntity)basicEntities[i]).ListSubtitle;

                    int listImageIndex = 0;
                    if (_originalMembers.Contains(entityGuid))
                        listImageIndex = 1;

                    listItem.ListTitle = listTitle;
                    listItem.ListSubtitle = listSubtitle;
                    listItem.Guid = entityGuid;
                    listItem.ListImageIndex = listItem.ListImageOrigIndex = listImageIndex;
                    
                    dataSource.Add(listItem);
                }
                
                list.DataSource = dataSource;
            }
            else
            {
                // View mode binds only the entities that belong to this group.
                list.DataSource = DataContext.Instance.FetchEntityForGroup(_groupGuid);
            }

            // Leaves no row active after rebinding.
            list.ActiveRowIndex = -1;
        }

        /// <summary>
        /// Refuses to save unless at least one row is checked. A missing group is created first,
        /// with ListPosition set one past the current count of groups of its kind. Only rows whose
        /// state changed are then sent on.
        /// </summary>
        private void Save()
        {
            bool memberFound = false;
            foreach (Resco.Controls.AdvancedList.Row row in list.DataRows)
            {
                if ((int)row["ListImageIndex"] == 1)
                {
                    memberFound = true;
                    break;
                }
            }

            if (!memberFound)
            {
                MessageBox.Show("Please check at least one item.", AppSettings.Instance.ApplicationName);
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            Cursor.Show();

            Guid entityGuid;
            int listImageIndex, listImageOrigIndex;

            Group group = DataContext.Instance.FetchGroupWithGuid(_groupGuid);
            if (group == null)
            {
                group = new Group();
                group.Guid = CeGuid.NewGuid();
                group.Name = _groupName;
                group.Kind = _groupKind;
                group.BasicEntities = new ArrayList();
                group.ListPosition = DataContext.Instance.FetchGroupsWithKind(_groupKind).Count + 1;
                group.Save(null);
            }

            // Example: A (loaded 0, now 1) goes into added, B (loaded 1, now 0) goes into removed,
            // and an unchanged C goes into neither.
            List<Guid> addedGuids = new List<Guid>();
            List<Guid> removedGuids = new List<Guid>();
            foreach (Resco.Controls.AdvancedList.Row row in list.DataRows)
            {
                entityGuid = (Guid)row["Guid"];
                listImageIndex = (int)row["ListImageIndex"];
                listImageOrigIndex = (int)row["ListImageOrigIndex"];
                
                if (listImageIndex != listImageOrigIndex)
                {
                    if (listImageIndex == 1)
                        addedGuids.Add(entityGuid);
                    else
                        removedGuids.Add(entityGuid);
                }
            }

            Group.ProcessChanges(group.Guid, addedGuids, removedGuids);

            // Passes the new or existing group GUID so the caller can refresh before this form
            // closes.
            _updateDelegate.updateDelegateUpdate(this, group.Guid);

            Cursor.Hide();
            Cursor.Current = Cursors.Default;

            this.Close();
        }

        /// <summary>
        /// Closes without writing anything.
        /// </summary>
        private void Cancel()
        {
            this.Close();
        }

        #region Menu Event Handlers

        private void OnMenuItemBackViewClick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Warns when the last sync included groups, then opens an edit-mode copy of this form with
        /// this form as its delegate. Saving there refreshes this view through
        /// updateDelegateUpdate.
        /// </summary>
        private void OnMenuItemEditClick(object sender, EventArgs e)
        {
            if (AppSettings.Instance.LastSyncWithGroups)
            {
                if (MessageBox.Show(String.Format("Any changes to this {0} may be overwritten on the next sync. Do you still want to edit this {0}?", GetGroupText()),
                    AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    return;
            }

            FormStack.Instance.ShowForm(new GroupDetailForm(this, labelGroupName.Text,
                _groupGuid, _groupKind, true));
        }

        /// <summary>
        /// After a synced warning and a final confirmation, removes the group and notifies the
        /// caller with null.
        /// </summary>
        private void OnMenuItemDeleteClick(object sender, EventArgs e)
        {
            if (AppSettings.Instance.LastSyncWithGroups)
            {
                if (MessageBox.Show(String.Format("This {0} may be replaced on the next sync. Do you still want to remove this {0}?", GetGroupText()),
                    AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    return;
            }

            if (MessageBox.Show(String.Format("Are you sure you want to delete this {0}?", GetGroupText()),
                AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                return;

            Group.Remove(_groupGuid);
            _updateDelegate.updateDelegateUpdate(this, null);

            this.Close();
        }

        private void OnMenuItemRenameClick(object sender, EventArgs e)
        {
            if (AppSettings.Instance.LastSyncWithGroups)
            {
                if (MessageBox.Show(String.Format("Your changes may be overwritten on the next sync. Do you still want to rename this {0}?", GetGroupText()),
                    AppSettings.Instance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    return;
            }


            // This form is passed as the delegate, so a completed rename updates the label and
            // list here.
            FormStack.Instance.ShowForm(new GroupAddForm(_groupGuid, labelGroupName.Text, _groupKind, this, null));
        }

        /// <summary>
        /// For a new group, Back switches to GroupAddForm and carries the typed name and the
        /// original caller's delegate. For an existing group this button saves.
        /// </summary>
        private void OnMenuItemLeftEditClick(object sender, EventArgs e)
        {
            if (_groupGuid == Guid.Empty)
            {
                FormStack.Instance.SwitchForm(new GroupAddForm(Guid.Empty, null, _groupKind, _updateDelegate, _groupName));
                return;
            }

            Save();
        }

        private void OnMenuItemRightEditClick(object sender, EventArgs e)
        {
            if (_groupGuid == Guid.Empty)
            {
                Save();
                return;
            }

            Cancel();
        }

        #endregion

        /// <summary>
        /// Callback from child forms. A non-null obj is a group GUID whose current name replaces
        /// the label. ReloadData then runs directly on the UI thread and, with _listIsSetup already
        /// set, skips rebuilding the menu.
        /// </summary>
        public void updateDelegateUpdate(object sender, object obj)
        {
            if (obj != null)
            {
                Group group = DataContext.Instance.FetchGroupWithGuid((Guid)obj);
                labelGroupName.Text = group.Name;
            }

            ReloadData();
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components, including inputPanel, only on an explicit dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.mainMenu = new MainMenu();
            this.list = new EList();
            this.inputPanel = new InputPanel(components);
            this.labelGroupName = new Label();
            this.filledArea1 = new FilledArea();
            this.panelContent = new Panel();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // list
            // 
            this.list.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left |
                                AnchorStyles.Right | AnchorStyles.Top);
            this.list.BackColor = Color.White;
            this.list.DataRows.Clear();
            this.list.GridColor = Color.WhiteSmoke;
            this.list.Location = new Point(0, 28);
            this.list.Name = "list";
            this.list.NoItemsMessage = "There are no items";
            this.list.ScrollbarWidth = 32;
            this.list.Size = new Size(240, 240);
            this.list.TabIndex = 0;
            this.list.TouchScrolling = true;
            this.list.SelectionMode = Resco.Controls.AdvancedList.SelectionMode.SinglaCellSelect;
            // 
            // labelGroupName
            // 
            this.labelGroupName.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
                                | AnchorStyles.Right;
            this.labelGroupName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelGroupName.Location = new Point(0, 6);
            this.labelGroupName.Name = "labelGroupName";
            this.labelGroupName.Size = new Size(240, 16);
            this.labelGroupName.Text = "Group Name";
            this.labelGroupName.TextAlign = ContentAlignment.TopCenter;
            // 
            // filledArea1
            // 
            this.filledArea1.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
                                 | AnchorStyles.Right;
            this.filledArea1.Location = new Point(0, 27);
            this.filledArea1.Name = "filledArea1";
            this.filledArea1.Size = new Size(240, 1);
            this.filledArea1.TabIndex = 7;
            // 
            // panelContent
            // 
            this.panelContent.BackColor = SystemColors.Control;
            this.panelContent.Controls.Add(this.labelGroupName);
            this.panelContent.Controls.Add(this.filledArea1);
            this.panelContent.Controls.Add(this.list);
            this.panelContent.Dock = DockStyle.Fill;
            this.panelContent.Location = new Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new Size(240, 268);
            // 
            // GroupDetailForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.Name = "GroupDetailForm";
            this.Text = "";
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
