/*
 * Runs one step of a pick-from-a-list flow on a small-screen device. An ArrayList of module kinds
 * drives the flow, and each ChooserForm shows either the groups of one kind or the entities inside
 * a group, narrowed by a filter text box. OnLoad starts Start on a background thread, and Start
 * marshals back to the UI thread with Invoke to call ReloadData, which fetches rows from
 * DataContext, builds the list once through SetupList and binds it. When a row is picked,
 * SelectItem writes into a ChooserSelection shared by every form in the chain, then showNextStep
 * either opens a child ChooserForm or closes the chain and calls
 * Delegate.OnChooserSelectionComplete. Steps must be set through AddStep or SetSteps before the
 * form loads, because Start indexes steps[stepIndex].
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Gps;
using garsaTra.CF.Util;
using OpenNETCF.Drawing.Imaging;
using garsaTra.CF.Images;
using Microsoft.WindowsCE.Forms;
using Resco.Controls.AdvancedList;
using System.Threading;

namespace RalsaTix.Forms
{
    /// <summary>
    /// Implements UpdateDelegate so that a detail form opened from the New menu item receives this
    /// form and can report back through updateDelegateUpdate.
    /// </summary>
    public class ChooserForm : Form, UpdateDelegate
    {
        /// <summary>
        /// Module kind this form is picking, read by Start from steps[stepIndex]. It still holds
        /// its default value during OnLoad, which is why Start calls SetFilterBoxMessage a second
        /// time.
        /// </summary>
        private int chooserKind;
        /// <summary>
        /// Entity type name passed to DataContext.FetchEntityForGroup when entities are loaded.
        /// </summary>
        private string entityName;
        /// <summary>
        /// Result object handed from form to form along the chain, so each step adds its own fields
        /// to the same instance.
        /// </summary>
        public ChooserSelection chooserSelection;
        public string Title;
        /// <summary>
        /// Form that opened this one; Close(true) follows this link upward to close the whole
        /// chain.
        /// </summary>
        public ChooserForm ParentToClose;
        /// <summary>
        /// When true, a picked group is the answer itself: no "All" row is added and no child form
        /// is opened for the group.
        /// </summary>
        public bool ChooseGroup;
        /// <summary>
        /// Guid.Empty means the list starts at the groups of the kind; Constants.GUID_ALL means
        /// every entity; any other value means the entities of that one group.
        /// </summary>
        public Guid GroupGuid;
        public short GroupKind;
        public ChooserDelegate Delegate;
        /// <summary>
        /// Ordered module kinds for the whole flow; the reference is shared between the forms of a
        /// chain by SetSteps.
        /// </summary>
        private ArrayList steps;
        /// <summary>
        /// Position in steps that this form handles; a child for the next kind gets stepIndex + 1.
        /// </summary>
        private int stepIndex;
        public bool ShowAddOption;
        public bool AllowChooseGroup;
        public bool AllowMultipleSelection;
        /// <summary>
        /// When true, the last group picked per kind is saved in AppSettings and reopened directly
        /// the next time.
        /// </summary>
        public bool StickyGroups;
        /// <summary>
        /// Entity rows when a group (or all) is open; takes precedence over groups when ReloadData
        /// binds the list.
        /// </summary>
        private ArrayList entities;
        /// <summary>
        /// Group rows when the form is showing groups; being non-null is the test most methods use
        /// to tell group mode from entity mode.
        /// </summary>
        private ArrayList groups;
        /// <summary>
        /// Multi-select equipment picks, keyed by Guid with the row's ListTitle as value; survives
        /// reloads so checkmarks persist while filtering.
        /// </summary>
        private Hashtable selectedItems;

        /// <summary>
        /// Set when ReloadData skipped the group list by opening a sticky group; Back then rebuilds
        /// the group list instead of just closing.
        /// </summary>
        private bool _jumpedToStickyEmployee;
        private bool _jumpedToStickyJobsite;
        private bool _jumpedToStickyActivity;
        private bool _jumpedToStickyEquipment;
        /// <summary>
        /// Guards the one-time row template and menu setup in SetupList, and tells the filter box
        /// whether loading has finished.
        /// </summary>
        private bool _listIsSetup;
        /// <summary>
        /// True once the text box holds a user filter rather than the hint text; ReloadData uses
        /// the text as a constraint only while this is set.
        /// </summary>
        private bool _listFilterActive;

        private IContainer components;
        private EList list;
        private Label labelTitle;
        private InputPanel inputPanel;
        private TextBox textBoxFilter;
        private Button buttonClearFilter;

        /// <summary>
        /// Parameterless delegate used with Control.Invoke to run anonymous blocks on the UI
        /// thread.
        /// </summary>
        private delegate void MethodInvoker();

        /// <summary>
        /// Appends a module kind to the flow; must be called before the form loads, since Start
        /// reads the list.
        /// </summary>
        public void AddStep(int step)
        {
            this.steps.Add(step);
        }

        /// <summary>
        /// Stores the caller's list by reference, so a child form shares the parent's steps rather
        /// than a copy.
        /// </summary>
        public void SetSteps(ArrayList steps, int stepIndex)
        {
            this.steps = steps;
            this.stepIndex = stepIndex;
        }


        public ChooserForm()
        {
            this.InitializeComponent();

            this.Text = AppSettings.Instance.ApplicationName;
            
            // Starts with an empty step list so AddStep can be used on a freshly created form.
            steps = new ArrayList();

            if (components == null)
            {
                components = new Container();
            }

            // Puts the input panel into components so that Dispose releases it with the form.
            components.Add(this.inputPanel);

            // Placeholder shown while the background thread is still loading; SetListEmptyText
            // replaces it after the data is bound.
            this.list.NoItemsMessage = "Loading...";

            // Widens the filter box over the space of the hidden clear button;
            // OnTextBoxFilterGotFocus and OnButtonClearFilterClick shrink and widen it again as
            // the button is shown and hidden.
            this.textBoxFilter.Width += this.buttonClearFilter.Width;
            this.buttonClearFilter.Visible = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Sets a hint now; chooserKind has not been read from steps yet, so Start repeats this
            // once it has.
            this.SetFilterBoxMessage();

            // An empty menu is attached here because SetupList later adds Back, New and Done
            // directly to Menu.MenuItems.
            MainMenu mainMenu = new MainMenu();
            this.Menu = mainMenu;

            // Loading runs off the UI thread at below-normal priority so the form can paint its
            // "Loading..." state first; as a background thread it will not keep the process alive.
            Thread backgrounder = new Thread(new ThreadStart(this.Start));
            backgrounder.IsBackground = true;
            backgrounder.Priority = ThreadPriority.BelowNormal;
            backgrounder.Start();
        }

        /// <summary>
        /// Writes a kind-specific hint straight into the filter box Text. The resulting TextChanged
        /// is ignored while _listFilterActive is false, so callers must clear that flag before
        /// calling this.
        /// </summary>
        private void SetFilterBoxMessage()
        {
            switch (chooserKind)
            {
                case AppModule.EMPLOYEE:
                    this.textBoxFilter.Text = "Enter a name or ID...";
                    break;

                case AppModule.JOBSITE:
                    this.textBoxFilter.Text = "Enter a location or number...";
                    break;

                case AppModule.ACTIVITY:
                    this.textBoxFilter.Text = "Enter a cost code or ID...";
                    break;

                case AppModule.EQUIPMENT:
                    this.textBoxFilter.Text = "Enter a name or ID...";
                    break;
            }
        }

        /// <summary>
        /// Disabling the input panel fires OnInputPanelEnabledChanged, which gives the list its
        /// height back before the form is removed from FormStack.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            this.inputPanel.Enabled = false;
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        public void setChooserSelection(ChooserSelection aChooserSelection)
        {
            chooserSelection = aChooserSelection;
        }

        /// <summary>
        /// Number of rows the list holds: the group count (including any "All" row already
        /// inserted), 3 or 4 fixed rows for the kind chooser, otherwise the entity count.
        /// ReloadData uses it to spot a list with a single real group.
        /// </summary>
        private int itemCount()
        {
            if (groups != null)
            {
                return groups.Count;
            }
            else if (chooserKind == AppModule.CHOICE)
            {
                // Matches the CHOICE branch of ReloadData, which adds the Equipment row under the
                // same mask test.
                if (AppModule.HasEquipment(AppSettings.Instance.EmployeeApplicationMask))
                {
                    return 4;
                }
                else
                {
                    return 3;
                }
            }
            else
            {
                return entities.Count;
            }
        }

        /// <summary>
        /// Decides whether rows get a second line for the ID number; group lists and the kind
        /// chooser never do, while entity lists follow the per-kind display setting (ID only or
        /// both).
        /// </summary>
        private bool ShowIdNumber()
        {
            if (groups != null)
            {
                return false;
            }
            
            switch (chooserKind)
            {
                case AppModule.EMPLOYEE:
                    return AppSettings.Instance.EmployeeShow == PersonViewValues.PersonShowIdNumberOnly ||
                        AppSettings.Instance.EmployeeShow == PersonViewValues.PersonShowBoth;
                case AppModule.JOBSITE:
                    return AppSettings.Instance.JobsiteShow == JobsiteViewValues.JobsiteShowIdNumberOnly ||
                        AppSettings.Instance.JobsiteShow == JobsiteViewValues.JobsiteShowBoth;
                case AppModule.ACTIVITY:
                    return AppSettings.Instance.ActivityShow == ActivityViewValues.ActivityShowIdNumberOnly ||
                        AppSettings.Instance.ActivityShow == ActivityViewValues.ActivityShowBoth;
                case AppModule.EQUIPMENT:
                    return AppSettings.Instance.EquipmentShow == EquipmentViewValues.EquipmentShowIdNumberOnly ||
                        AppSettings.Instance.EquipmentShow == EquipmentViewValues.EquipmentShowBoth;
                case AppModule.CHOICE:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Builds two image lists, one for the normal and one for the selected row template, each
        /// with index 0 unchecked and index 1 checked. This matches the ListImageIndex values that
        /// ReloadData and SelectItem assign to Equipment rows.
        /// </summary>
        private void LoadListImages()
        {
            ImageList normalList = new ImageList();
            normalList.ImageSize = new Size(this.list.ImageSize, this.list.ImageSize);
            this.list.ImageCellNormal.ImageList = normalList;

            ImageList selectedList = new ImageList();
            selectedList.ImageSize = new Size(this.list.ImageSize, this.list.ImageSize);
            this.list.ImageCellSelected.ImageList = selectedList;

            // Each icon is drawn onto the back color of template 0 for normal rows and template 1
            // for selected rows, so the icon blends with whichever state the row is in.
            IImage imageBox = ImageStore.FetchImage("CheckmarkOff.png", Draw.AlphaEnabled);
            normalList.Images.Add(Draw.CreateBitmap(imageBox, this.list.ImageSize, this.list.Templates[0].BackColor, Draw.AlphaEnabled));
            selectedList.Images.Add(Draw.CreateBitmap(imageBox, this.list.ImageSize, this.list.Templates[1].BackColor, Draw.AlphaEnabled));

            imageBox = ImageStore.FetchImage("CheckmarkOn.png", Draw.AlphaEnabled);
            normalList.Images.Add(Draw.CreateBitmap(imageBox, this.list.ImageSize, this.list.Templates[0].BackColor, Draw.AlphaEnabled));
            selectedList.Images.Add(Draw.CreateBitmap(imageBox, this.list.ImageSize, this.list.Templates[1].BackColor, Draw.AlphaEnabled));
        }

        /// <summary>
        /// Entry point of the background thread. It touches only fields before handing all control
        /// work to the UI thread through Invoke.
        /// </summary>
        private void Start()
        {
            // Multi-select picks start empty for every new form; they are not carried from a
            // parent.
            selectedItems = new Hashtable();

            // A form opened by a parent already has the shared selection; only the first form in a
            // chain creates one.
            if (chooserSelection == null)
            {
                chooserSelection = new ChooserSelection();
            }

            // Throws if steps has no entry at stepIndex, which is why steps must be set before the
            // form is shown.
            this.chooserKind = (int) steps[stepIndex];
            
            switch (chooserKind)
            {
                case AppModule.EMPLOYEE:
                    entityName = "Employee";
                    // A child form opened for a group already has the group name as Title from
                    // showNextStep, so the generic heading is used only when no group is set.
                    if (GroupGuid == Guid.Empty) {
                        Title = LocaleHelper.Get("EMPLOYEES");
                    }
                    break;
                case AppModule.JOBSITE:
                    entityName = "Jobsite";
                    if (GroupGuid == Guid.Empty) {
                        Title = LocaleHelper.Get("LOCATIONS");
                    }
                    break;
                case AppModule.ACTIVITY:
                    entityName = "Activity";
                    if (GroupGuid == Guid.Empty) {
                        Title = LocaleHelper.Get("COST_CODES");
                    }
                    break;
                case AppModule.EQUIPMENT:
                    entityName = "Equipment";
                    if (GroupGuid == Guid.Empty) {
                        Title = LocaleHelper.Get("EQUIPMENT");
                    }
                    break;
                case AppModule.CHOICE:
                    Title = "Kinds";
                    break;
            }

            // Invoke blocks this thread until the UI work below has finished on the UI thread.
            Invoke(new MethodInvoker(delegate() {
                this.labelTitle.Text = this.Title;

                // Do stuff that needs to happen before we start loading
                SetFilterBoxMessage();
                // The kind chooser has no filter, so the list is moved up and stretched by the
                // text box height to fill the freed space.
                if (chooserKind == AppModule.CHOICE)
                {
                    textBoxFilter.Visible = false;
                    this.list.Height += this.textBoxFilter.Height;
                    this.list.Location = new Point(this.list.Location.X, this.list.Location.Y - this.textBoxFilter.Height);
                }

                // Load stuff
                ReloadData();

                // Do stuff that needs to wait until after we've loaded
                if (groups != null)
                {
                    // If groups survived ReloadData the form is in group mode, so the heading
                    // switches to the group-list name. A sticky jump sets groups to null and keeps
                    // the sticky group name instead.
                    switch (chooserKind) {
                        case AppModule.EMPLOYEE:
                            this.labelTitle.Text = LocaleHelper.Get("Crews");
                            break;
                        case AppModule.JOBSITE:
                            this.labelTitle.Text = LocaleHelper.Get("LOCATION_GROUPS");
                            break;
                        case AppModule.ACTIVITY:
                            this.labelTitle.Text = LocaleHelper.Get("COST_CODE_GROUPS");
                            break;
                        case AppModule.EQUIPMENT:
                            this.labelTitle.Text = LocaleHelper.Get("EQUIPMENT_GROUPS");
                            break;
                    }
                }

                // Preselection by GPS applies only to entity lists of locations that have at least
                // one row.
                if (entities != null && entities.Count > 0 && chooserKind == AppModule.JOBSITE)
                {
                    this.autoSelectClosestJobsite();
                }
            }));
        }

        /// <summary>
        /// Picks the location nearest to the current GPS fix and makes it the active row. Only
        /// locations with a valid position and a distance under 2.0, in the unit selected by 'M',
        /// qualify. For example, distances of 3.1, 1.4 and 0.8 select the row at 0.8, while 2.5 and
        /// 4.0 select nothing and leave the active row as ReloadData set it.
        /// </summary>
        private void autoSelectClosestJobsite()
        {
            GpsPosition pos = GpsIntermediateDriver.Instance.GetPosition();
            if (pos != null && pos.LatitudeValid && pos.LongitudeValid)
            {
                double closestDistance = double.MaxValue;
                int closestIndex = -1;
                // Walks the bound DataSource, which ReloadData set to the entities list, so each
                // index lines up with a list row.
                ArrayList dataRows = (ArrayList)this.list.DataSource;
                for (int i = 0; i < dataRows.Count; i++)
                {
                    Jobsite jobsite = (Jobsite)dataRows[i];
                    if (jobsite.LocationValid())
                    {
                        double distance = GpsPosition.CalculateDistance(
                            jobsite.Latitude, 
                            jobsite.Longitude, 
                            pos.Latitude, 
                            pos.Longitude, 
                            'M');
                        if (distance < closestDistance && distance < 2.0)
                        {
                            closestDistance = distance;
                            closestIndex = i;
                        }
                    }
                }

                if (closestIndex >= 0)
                {
                    this.list.ActiveRowIndex = closestIndex;
                }
            }
        }

        /// <summary>
        /// Inserts a synthetic group with Constants.GUID_ALL at row 0. Picking it opens a child
        /// form whose GroupGuid is GUID_ALL, so ReloadData there fetches every entity of the kind.
        /// </summary>
        private void addSpecialAllGroup()
        {
            string allGroupName = null;
            switch (chooserKind)
            {
                case AppModule.EMPLOYEE:
                    allGroupName = LocaleHelper.Get("ALL_EMPLOYEES");
                    break;
                case AppModule.JOBSITE:
                    allGroupName = LocaleHelper.Get("ALL_LOCATIONS");
                    break;
                case AppModule.ACTIVITY:
                    allGroupName = LocaleHelper.Get("ALL_COST_CODES");
                    break;
                case AppModule.EQUIPMENT:
                    allGroupName = LocaleHelper.Get("ALL_EQUIPMENT");
                    break;
            }

            Group group = new Group();
            group.Guid = Constants.GUID_ALL;
            group.Kind = 0;
            group.ListPosition = 0;
            group.Name = allGroupName;
            this.groups.Insert(0, group);
        }

        /// <summary>
        /// Inserts a synthetic entity at row 0 with Guid Constants.GUID_ENTIRE_GROUP; SelectItem
        /// recognises that Guid and records the open group instead of an entity. The label goes
        /// into the name or the ID field depending on which one the view setting displays, so the
        /// row reads correctly in either layout.
        /// </summary>
        private void addSpecialThisGroupEntity()
        {
            string thisGroupEntityName = null;
            BasicEntity thisGroupEntity = null;
            switch (chooserKind)
            {
                case AppModule.EMPLOYEE:
                    thisGroupEntityName = LocaleHelper.Get("THIS_CREW");
                    Employee someEmployee = new Employee();
                    if (AppSettings.Instance.EmployeeShow == PersonViewValues.PersonShowNameOnly ||
                        AppSettings.Instance.EmployeeShow == PersonViewValues.PersonShowBoth)
                    {
                        someEmployee.FirstName = thisGroupEntityName;
                        someEmployee.LastName = "";
                        someEmployee.IdNumber = " ";
                    }
                    else
                    {
                        someEmployee.FirstName = "";
                        someEmployee.LastName = "";
                        someEmployee.IdNumber = thisGroupEntityName;
                    }
                    thisGroupEntity = someEmployee;
                    break;
                case AppModule.JOBSITE:
                    thisGroupEntityName = LocaleHelper.Get("THIS_GROUP");
                    Jobsite someJobsite = new Jobsite();
                    if (AppSettings.Instance.JobsiteShow == JobsiteViewValues.JobsiteShowNameOnly ||
                        AppSettings.Instance.JobsiteShow == JobsiteViewValues.JobsiteShowBoth)
                    {
                        someJobsite.Name = thisGroupEntityName;
                        someJobsite.IdNumber = " ";
                    }
                    else
                    {
                        someJobsite.Name = " ";
                        someJobsite.IdNumber = thisGroupEntityName;
                    }
                    thisGroupEntity = someJobsite;
                    break;
                case AppModule.ACTIVITY:
                    thisGroupEntityName = LocaleHelper.Get("THIS_GROUP");
                    Activity someActivity = new Activity();
                    if (AppSettings.Instance.ActivityShow == ActivityViewValues.ActivityShowNameOnly ||
                        AppSettings.Instance.ActivityShow == ActivityViewValues.ActivityShowBoth)
                    {
                        someActivity.Name = thisGroupEntityName;
                        someActivity.IdNumber = "";
                    }
                    else
                    {
                        someActivity.Name = "";
                        someActivity.IdNumber = thisGroupEntityName;
                    }
                    thisGroupEntity = someActivity;
                    break;
                case AppModule.EQUIPMENT:
                    thisGroupEntityName = LocaleHelper.Get("THIS_GROUP");
                    Equipment someEquipment = new Equipment();
                    if (AppSettings.Instance.EquipmentShow == EquipmentViewValues.EquipmentShowNameOnly ||
                        AppSettings.Instance.EquipmentShow == EquipmentViewValues.EquipmentShowBoth)
                    {
                        someEquipment.Name = thisGroupEntityName;
                        someEquipment.IdNumber = "";
                    }
                    else
                    {
                        someEquipment.Name = "";
                        someEquipment.IdNumber = thisGroupEntityName;
                    }
                    thisGroupEntity = someEquipment;
                    break;
            }
            ((IGuid)thisGroupEntity).Guid = Constants.GUID_ENTIRE_GROUP;
            this.entities.Insert(0, thisGroupEntity);
        }

        /// <summary>
        /// Constants.GUID_ALL counts as existing even though it is not a stored group, so a sticky
        /// "All" choice stays valid. Other Guids are found by a linear scan of every stored group,
        /// fetched afresh on each call.
        /// </summary>
        private bool GroupExists(Guid groupGuid)
        {
            if (groupGuid == Constants.GUID_ALL)
            {
                return true;
            }
            else
            {
                ArrayList groups = DataContext.Instance.FetchEntity("Group");
                for (int i = 0; i < groups.Count; i++)
                {
                    Group group = (Group)groups[i];
                    if (group.Guid == groupGuid)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the saved sticky employee group if it still exists. A stale Guid is wiped from
        /// AppSettings so the lookup is not repeated on later loads; Guid.Empty means "no sticky
        /// group".
        /// </summary>
        private Guid GetMostRecentEmployeeGroupGuid()
        {
            Guid groupGuid = AppSettings.Instance.MostRecentEmployeeGroupGuid;
            if (groupGuid == Guid.Empty)
            {
                return Guid.Empty;
            }
            else if (GroupExists(groupGuid))
            {
                return groupGuid;
            }
            else
            {
                AppSettings.Instance.MostRecentEmployeeGroupGuid = Guid.Empty;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Same rule as the employee version, applied to the saved location group setting.
        /// </summary>
        private Guid GetMostRecentJobsiteGroupGuid()
        {
            Guid groupGuid = AppSettings.Instance.MostRecentJobsiteGroupGuid;
            if (groupGuid == Guid.Empty)
            {
                return Guid.Empty;
            }
            else if (GroupExists(groupGuid))
            {
                return groupGuid;
            }
            else
            {
                AppSettings.Instance.MostRecentJobsiteGroupGuid = Guid.Empty;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Same rule as the employee version, applied to the saved cost-code group setting.
        /// </summary>
        private Guid GetMostRecentActivityGroupGuid()
        {
            Guid groupGuid = AppSettings.Instance.MostRecentActivityGroupGuid;
            if (groupGuid == Guid.Empty)
            {
                return Guid.Empty;
            }
            else if (GroupExists(groupGuid))
            {
                return groupGuid;
            }
            else
            {
                AppSettings.Instance.MostRecentActivityGroupGuid = Guid.Empty;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Same rule as the employee version, applied to the saved equipment group setting.
        /// </summary>
        private Guid GetMostRecentEquipmentGroupGuid()
        {
            Guid groupGuid = AppSettings.Instance.MostRecentEquipmentGroupGuid;
            if (groupGuid == Guid.Empty)
            {
                return Guid.Empty;
            }
            else if (GroupExists(groupGuid))
            {
                return groupGuid;
            }
            else
            {
                AppSettings.Instance.MostRecentEquipmentGroupGuid = Guid.Empty;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Called from every ReloadData after the fetch. The "Loading..." text is reset here and
        /// then overwritten by SetListEmptyText at the end of the same reload.
        /// </summary>
        private void SetupList()
        {
            this.list.NoItemsMessage = "Loading...";
            this.list.Refresh();

            // The template and menu are built only on the first reload, so the line count and
            // checkbox template reflect the mode at that moment. Later reloads reuse them even if
            // the filter changes the data.
            if (!_listIsSetup)
            {
                short nNumberOfLines;
                if (ShowIdNumber())
                {
                    nNumberOfLines = 2;
                }
                else
                {
                    nNumberOfLines = 1;
                }

                // The checkbox template (1) with its images is used only for multi-select
                // equipment entity rows; every other list uses template 0.
                if (AllowMultipleSelection &&
                    chooserKind == AppModule.EQUIPMENT &&
                    groups == null)
                {
                    list.AddRowTemplate(1, nNumberOfLines, (double)CurrentAutoScaleDimensions.Height, true);
                    LoadListImages();
                }
                else
                {
                    list.AddRowTemplate(0, nNumberOfLines, (double)CurrentAutoScaleDimensions.Height, true);
                }

                _listIsSetup = true;

                // Back is always added; New appears only with ShowAddOption; Done appears for
                // multi-select equipment, even while the group list is showing.
                MenuItem miBackOrCancel = new MenuItem();
                miBackOrCancel.Text = "Back";
                miBackOrCancel.Click += new EventHandler(OnMenuItemBackClick);
                Menu.MenuItems.Add(miBackOrCancel);
                if (ShowAddOption)
                {
                    MenuItem miAdd = new MenuItem();
                    miAdd.Text = "New";
                    miAdd.Click += new EventHandler(OnMenuItemNewClick);
                    Menu.MenuItems.Add(miAdd);
                }
                if (AllowMultipleSelection &&
                    chooserKind == AppModule.EQUIPMENT)
                {
                    MenuItem miDone = new MenuItem();
                    miDone.Text = "Done";
                    miDone.Click += new EventHandler(OnMenuItemDoneClick);
                    Menu.MenuItems.Add(miDone);
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows for the current kind, group and filter, then binds them. Calls from
        /// another thread are forwarded to the UI thread and the original call returns immediately.
        /// </summary>
        private void ReloadData()
        {
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate()
                {
                    ReloadData();
                }));
                return;
            }

            string constraint = null;
            // The hint text in the box is never used as a filter; a null constraint is passed
            // unless the user is actually filtering.
            if (_listFilterActive)
            {
                constraint = this.textBoxFilter.Text;
            }

            switch (chooserKind)
            {
                case AppModule.EMPLOYEE:
                    // Group stage, entered only while no group is set. Because GroupGuid is
                    // changed on the form itself, later reloads (for example while typing a
                    // filter) skip this stage once a group has been chosen.
                    if (GroupGuid == Guid.Empty)
                    {
                        // The groups are fetched with the filter, but the existence test below
                        // ignores it, so a filter matching no group shows an empty group list
                        // rather than falling through to all entities.
                        groups = DataContext.Instance.FetchGroupsWithKind(chooserKind, constraint);
                        if (!Group.ThereAreGroupsWithKind(chooserKind))
                        {
                            // With no groups of this kind at all, the form goes straight to every
                            // entity: GroupGuid becomes GUID_ALL and group mode is turned off.
                            this.GroupGuid = Constants.GUID_ALL;
                            this.groups = null;
                        }
                        else if (this.StickyGroups)
                        {
                            // A still-valid saved group skips the group list and opens that group
                            // directly, recording the jump so Back can return to the groups.
                            Guid stickyGroupGuid = this.GetMostRecentEmployeeGroupGuid();
                            if (stickyGroupGuid != Guid.Empty)
                            {
                                this.GroupGuid = stickyGroupGuid;
                                this.groups = null;
                                this._jumpedToStickyEmployee = true;

                                Group stickyGroup = (Group)DataContext.Instance.FetchEntityWithGuid("Group", this.GroupGuid);
                                if (stickyGroup != null)
                                {
                                    this.Title = stickyGroup.Name;
                                    this.labelTitle.Text = stickyGroup.Name;
                                }
                            }
                        }
                    }
                    // Entity stage. It also runs right after the group stage when that stage set
                    // GroupGuid to GUID_ALL or to a sticky group.
                    if (GroupGuid != Guid.Empty)
                    {
                        entities = DataContext.Instance.FetchEntityForGroup(entityName, GroupGuid, constraint);
                        // The "this crew/group" row is offered only inside a real group and only
                        // when picking a whole group is allowed.
                        if (GroupGuid != Constants.GUID_ALL && AllowChooseGroup)
                        {
                            addSpecialThisGroupEntity();
                        }
                    }
                    break;

                case AppModule.JOBSITE:
                    if (GroupGuid == Guid.Empty)
                    {
                        groups = DataContext.Instance.FetchGroupsWithKind(chooserKind, constraint);
                        if (!Group.ThereAreGroupsWithKind(chooserKind))
                        {
                            this.GroupGuid = Constants.GUID_ALL;
                            this.groups = null;
                        }
                        else if (this.StickyGroups)
                        {
                            Guid stickyGroupGuid = this.GetMostRecentJobsiteGroupGuid();
                            if (stickyGroupGuid != Guid.Empty)
                            {
                                this.GroupGuid = stickyGroupGuid;
                                this.groups = null;
                                this._jumpedToStickyJobsite = true;

                                Group stickyGroup = (Group)DataContext.Instance.FetchEntityWithGuid("Group", this.GroupGuid);
                                if (stickyGroup != null)
                                {
                                    this.Title = stickyGroup.Name;
                                    this.labelTitle.Text = stickyGroup.Name;
                                }
                            }
                        }
                    }
                    if (GroupGuid != Guid.Empty)
                    {
                        entities = DataContext.Instance.FetchEntityForGroup(entityName, GroupGuid, constraint);
                        if (GroupGuid != Constants.GUID_ALL && AllowChooseGroup)
                        {
                            addSpecialThisGroupEntity();
                        }
                    }
                    break;

                case AppModule.ACTIVITY:
                    if (GroupGuid == Guid.Empty)
                    {
                        groups = DataContext.Instance.FetchGroupsWithKind(chooserKind, constraint);
                        if (!Group.ThereAreGroupsWithKind(chooserKind))
                        {
                            this.GroupGuid = Constants.GUID_ALL;
                            this.groups = null;
                        }
                        else if (this.StickyGroups)
                        {
                            Guid stickyGroupGuid = this.GetMostRecentActivityGroupGuid();
                            if (stickyGroupGuid != Guid.Empty)
                            {
                                this.GroupGuid = stickyGroupGuid;
                                this.groups = null;
                                this._jumpedToStickyActivity = true;

                                Group stickyGroup = (Group)DataContext.Instance.FetchEntityWithGuid("Group", this.GroupGuid);
                                if (stickyGroup != null)
                                {
                                    this.Title = stickyGroup.Name;
                                    this.labelTitle.Text = stickyGroup.Name;
                                }
                            }
                        }
                    }
                    if (GroupGuid != Guid.Empty)
                    {
                        entities = DataContext.Instance.FetchEntityForGroup(entityName, GroupGuid, constraint);
                        if (GroupGuid != Constants.GUID_ALL && AllowChooseGroup)
                        {
                            addSpecialThisGroupEntity();
                        }
                    }
                    break;

                case AppModule.EQUIPMENT:
                    if (GroupGuid == Guid.Empty)
                    {
                        groups = DataContext.Instance.FetchGroupsWithKind(chooserKind, constraint);
                        if (!Group.ThereAreGroupsWithKind(chooserKind))
                        {
                            this.GroupGuid = Constants.GUID_ALL;
                            this.groups = null;
                        }
                        else if (this.StickyGroups)
                        {
                            Guid stickyGroupGuid = this.GetMostRecentEquipmentGroupGuid();
                            if (stickyGroupGuid != Guid.Empty)
                            {
                                this.GroupGuid = stickyGroupGuid;
                                this.groups = null;
                                this._jumpedToStickyEquipment = true;

                                Group stickyGroup = (Group)DataContext.Instance.FetchEntityWithGuid("Group", this.GroupGuid);
                                if (stickyGroup != null)
                                {
                                    this.Title = stickyGroup.Name;
                                    this.labelTitle.Text = stickyGroup.Name;
                                }
                            }
                        }
                    }
                    if (GroupGuid != Guid.Empty)
                    {
                        entities = DataContext.Instance.FetchEntityForGroup(entityName, GroupGuid, constraint);
                        // Restores each equipment row's checkmark from selectedItems, because a
                        // reload fetches fresh objects with no image index set.
                        for (int i = 0; i < entities.Count; i++)
                        {
                            if (selectedItems[((Equipment)entities[i]).Guid] == null)
                            {
                                ((Equipment)entities[i]).ListImageIndex = 0;
                            }
                            else
                            {
                                ((Equipment)entities[i]).ListImageIndex = 1;
                            }
                        }
                        if (GroupGuid != Constants.GUID_ALL && AllowChooseGroup)
                        {
                            addSpecialThisGroupEntity();
                        }
                    }
                    break;

                case AppModule.CHOICE:
                    // The Equipment row is built only when the employee mask has equipment,
                    // matching the count that itemCount reports.
                    entities = new ArrayList();
                    entities.Add(new EntityItem() { ListTitle = "Employees", Kind = AppModule.EMPLOYEE });
                    entities.Add(new EntityItem() { ListTitle = "Locations", Kind = AppModule.JOBSITE });
                    entities.Add(new EntityItem() { ListTitle = "Cost Codes", Kind = AppModule.ACTIVITY });
                    if (AppModule.HasEquipment(AppSettings.Instance.EmployeeApplicationMask))
                    {
                        entities.Add(new EntityItem() { ListTitle = "Equipment", Kind = AppModule.EQUIPMENT });
                    }
                    break;
            }

            // SetupList must run before binding, since the row template it adds on the first
            // reload is used to render the DataSource.
            this.SetupList();

            bool addedAllGroup = false;
            // The "All" row goes in only for browse-style group lists. groups is refetched on
            // every reload, so the row is never inserted twice.
            if (groups != null && !ChooseGroup)
            {
                this.addSpecialAllGroup();
                addedAllGroup = true;
            }

            // Entities take precedence over groups. If neither is set, the previous DataSource
            // stays bound.
            if (entities != null)
            {
                this.list.DataSource = entities;
            }
            else if (groups != null)
            {
                this.list.DataSource = groups;
            }

            // One real group plus the inserted "All" row gives a count of 2, and row 1 (the real
            // group) is preselected. Any other count clears the active row to -1, which SelectItem
            // ignores.
            if (addedAllGroup && this.itemCount() == 2)
            {
                this.list.ActiveRowIndex = 1;
            }
            else
            {
                this.list.ActiveRowIndex = -1;
            }

            this.SetListEmptyText();
        }

        /// <summary>
        /// Hands the whole multi-select table (Guid to title) to the shared selection, closes this
        /// form and every parent, and then notifies the delegate.
        /// </summary>
        private void OnMenuItemDoneClick(object sender, EventArgs e)
        {
            chooserSelection.Equipments = selectedItems;
            Close(true);
            Delegate.OnChooserSelectionComplete(chooserSelection);
        }

        /// <summary>
        /// Decides where to go after a pick in row. A browse-mode group row opens a child form for
        /// that group at the same step. A kind-chooser row opens a child at the next step. An
        /// entity row opens the next kind if steps remain. In every other case the chain finishes.
        /// </summary>
        private void showNextStep(int row)
        {
            bool done = true;
            if (groups != null)
            {
                if (!ChooseGroup)
                {
                    Group group = (Group)groups[row];

                    done = false;

                    // The child copies the flow settings and shared selection and points
                    // ParentToClose here, so finishing inside it also closes this group list.
                    ChooserForm cf = new ChooserForm();
                    cf.Title = group.Name;
                    cf.GroupGuid = group.Guid;
                    cf.GroupKind = group.Kind;
                    cf.SetSteps(this.steps, this.stepIndex);
                    cf.AllowChooseGroup = this.AllowChooseGroup;
                    cf.AllowMultipleSelection = this.AllowMultipleSelection;
                    cf.Tag = this.Tag;
                    cf.setChooserSelection(this.chooserSelection);
                    cf.Delegate = this.Delegate;
                    cf.StickyGroups = this.StickyGroups;
                    cf.ParentToClose = this;

                    FormStack.Instance.ShowForm(cf);
                }
            }
            else
            {
                switch (chooserKind)
                {
                    case AppModule.CHOICE:
                        done = false;

                        // Replaces this form's steps with a fresh two-entry flow of CHOICE then
                        // the picked kind, so the child at stepIndex + 1 handles only that kind.
                        // Rows 0 to 3 map to kinds in the order ReloadData added them.
                        ChooserForm choiceCf = new ChooserForm();
                        steps = new ArrayList();
                        steps.Add(AppModule.CHOICE);
                        if (row == 0)
                        {
                            steps.Add(AppModule.EMPLOYEE);
                        }
                        else if (row == 1)
                        {
                            steps.Add(AppModule.JOBSITE);
                        }
                        else if (row == 2)
                        {
                            steps.Add(AppModule.ACTIVITY);
                        }
                        else if (row == 3)
                        {
                            steps.Add(AppModule.EQUIPMENT);
                        }
                        choiceCf.SetSteps(steps, stepIndex + 1);
                        choiceCf.AllowChooseGroup = this.AllowChooseGroup;
                        choiceCf.Tag = this.Tag;
                        choiceCf.chooserSelection = this.chooserSelection;
                        choiceCf.Delegate = this.Delegate;
                        choiceCf.StickyGroups = this.StickyGroups;
                        choiceCf.ParentToClose = this;
                        FormStack.Instance.ShowForm(choiceCf);
                        break;

                    default:
                        // More kinds remain: the child starts with no GroupGuid, so its ReloadData
                        // begins at that kind's group list. On the last step done stays true.
                        if (stepIndex < steps.Count - 1)
                        {
                            done = false;

                            ChooserForm cf = new ChooserForm();
                            cf.SetSteps(this.steps, this.stepIndex + 1);
                            cf.AllowChooseGroup = this.AllowChooseGroup;
                            cf.AllowMultipleSelection = this.AllowMultipleSelection;
                            cf.Tag = this.Tag;
                            cf.chooserSelection = this.chooserSelection;
                            cf.Delegate = this.Delegate;
                            cf.StickyGroups = this.StickyGroups;
                            cf.ParentToClose = this;
                            FormStack.Instance.ShowForm(cf);
                        }
                        break;
                }
            }

            // Finishing copies the form's Tag into the selection, closes the chain from this form
            // upward and only then notifies the delegate; Tag must be a string or null for the
            // cast.
            if (done)
            {
                chooserSelection.Tag = (string)this.Tag;
                Close(true);
                Delegate.OnChooserSelectionComplete(chooserSelection);
            }
        }

        /// <summary>
        /// KeyPreview is on, so the form sees keys first and letters or digits typed anywhere are
        /// redirected into the filter. For example, pressing "b" while the hint shows clears the
        /// hint silently (the filter is still inactive), activates filtering, appends "b" and
        /// triggers a reload filtered by "b".
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char character = e.KeyChar;
            if (Char.IsLetterOrDigit(character) && !this.textBoxFilter.Focused)
            {
                // Focus raises OnTextBoxFilterGotFocus, which may already clear the hint and set
                // the flag once loading is done; the check below keeps the typed text from being
                // wiped a second time.
                this.textBoxFilter.Focus();
                if (!this._listFilterActive)
                {
                    this.textBoxFilter.Text = "";
                    this._listFilterActive = true;
                }
                this.textBoxFilter.Text += character;
                // Programmatic appends leave the caret at the start, so it is moved to the end for
                // the next keystroke.
                this.textBoxFilter.SelectionStart = this.textBoxFilter.Text.Length;
            }
            else
            {
                base.OnKeyPress(e);
            }
        }

        /// <summary>
        /// Entering a row (tap or key) is the only path that turns a list row into a selection.
        /// </summary>
        private void OnListRowEntered(object sender, RowEnteredEventArgs e)
        {
            SelectItem();
        }

        /// <summary>
        /// Shows "No X found" while filtering and "No X available" otherwise, naming groups or
        /// entities by kind. For example, filtering employees with no match gives "No employees
        /// found", and an empty crew list gives "No crews available". A non-empty list clears the
        /// message.
        /// </summary>
        private void SetListEmptyText()
        {
            if (list.DataRows.Count == 0)
            {
                String emptyDataString = "";
                switch (chooserKind)
                {
                    case AppModule.EMPLOYEE:
                        if (groups != null)
                        {
                            emptyDataString = "crews";
                        }
                        else
                        {
                            emptyDataString = "employees";
                        }
                        break;
                    case AppModule.JOBSITE:
                        if (groups != null)
                        {
                            emptyDataString = "groups";
                        }
                        else
                        {
                            emptyDataString = "locations";
                        }
                        break;
                    case AppModule.ACTIVITY:
                        if (groups != null)
                        {
                            emptyDataString = "groups";
                        }
                        else
                        {
                            emptyDataString = "cost codes";
                        }
                        break;
                    case AppModule.EQUIPMENT:
                        if (groups != null)
                        {
                            emptyDataString = "groups";
                        }
                        else
                        {
                            emptyDataString = "equipment";
                        }
                        break;
                }
                if (_listFilterActive)
                {
                    list.NoItemsMessage = String.Format("No {0} found", emptyDataString);
                }
                else
                {
                    list.NoItemsMessage = String.Format("No {0} available", emptyDataString);
                }
            }
            else
            {
                list.NoItemsMessage = "";
            }
        }

        private void SelectItem()
        {
            // -1 is the cleared state ReloadData and multi-select leave behind, so nothing happens
            // for it.
            int i = this.list.ActiveRowIndex;
            if (i < 0)
            {
                return;
            }

            // Multi-select equipment only toggles the row in selectedItems and flips its
            // checkmark. It returns without advancing, and the Done menu item finishes the flow.
            if (AllowMultipleSelection &&
                chooserKind == AppModule.EQUIPMENT &&
                groups == null)
            {
                BasicEntity entity = (BasicEntity)entities[i];
                if (selectedItems[((IGuid)entity).Guid] == null)
                {
                    selectedItems[((IGuid)entity).Guid] = entity.ListTitle;
                    ((Equipment)entity).ListImageIndex = 1;
                }
                else
                {
                    selectedItems.Remove(((IGuid)entity).Guid);
                    ((Equipment)entity).ListImageIndex = 0;
                }
                // Clears the active row right after the toggle, leaving no row active after a tap.
                this.list.ActiveRowIndex = -1;
                return;
            }

            // Handle the groups
            if (groups != null)
            {
                // In group mode i indexes groups, which includes the "All" row at 0 when it was
                // added.
                Group selectedGroup = (Group)groups[i];
                // If we're only allowed to select a group, then do that
                if (ChooseGroup)
                {
                    // Group-only mode records the group and relies on showNextStep to finish the
                    // chain.
                    chooserSelection.GroupName = selectedGroup.Name;
                    chooserSelection.GroupGuid = selectedGroup.Guid;
                }
                else
                {
                    // Set the sticky group, if that's kosher
                    if (StickyGroups)
                    {
                        // The Guid saved here is read back by the GetMostRecent...GroupGuid
                        // methods when a later form with StickyGroups loads this kind.
                        if (chooserKind == AppModule.EMPLOYEE)
                        {
                            AppSettings.Instance.MostRecentEmployeeGroupGuid = selectedGroup.Guid;
                        }
                        if (chooserKind == AppModule.JOBSITE)
                        {
                            AppSettings.Instance.MostRecentJobsiteGroupGuid = selectedGroup.Guid;
                        }
                        if (chooserKind == AppModule.ACTIVITY)
                        {
                            AppSettings.Instance.MostRecentActivityGroupGuid = selectedGroup.Guid;
                        }
                        if (chooserKind == AppModule.EQUIPMENT)
                        {
                            AppSettings.Instance.MostRecentEquipmentGroupGuid = selectedGroup.Guid;
                        }
                    }
                }
            }
            else
            {
                switch (chooserKind)
                {
                    // The kind chooser records nothing; showNextStep uses the row index to build
                    // the next flow.
                    case AppModule.CHOICE:
                        break;

                    case AppModule.EMPLOYEE:
                        Employee selectedEmployee = (Employee)entities[i];
                        // The synthetic row means "the whole group", so the group is recorded in
                        // place of an employee.
                        if (selectedEmployee.Guid == Constants.GUID_ENTIRE_GROUP)
                        {
                            // Title holds the open group's name, set by showNextStep or by a
                            // sticky jump in ReloadData.
                            chooserSelection.GroupName = Title;
                            chooserSelection.GroupGuid = GroupGuid;
                            chooserSelection.GroupKind = (short)AppModule.EMPLOYEE;
                        }
                        else
                        {
                            chooserSelection.EmployeeName = selectedEmployee.TitleSingle;
                            chooserSelection.EmployeeGuid = selectedEmployee.Guid;
                        }
                        break;

                    case AppModule.JOBSITE:
                        Jobsite selectedJobsite = (Jobsite)entities[i];
                        if (selectedJobsite.Guid == Constants.GUID_ENTIRE_GROUP)
                        {
                            chooserSelection.GroupName = Title;
                            chooserSelection.GroupGuid = GroupGuid;
                            chooserSelection.GroupKind = (short)AppModule.JOBSITE;
                        }
                        else
                        {
                            chooserSelection.JobsiteName = selectedJobsite.TitleSingle;
                            chooserSelection.JobsiteGuid = selectedJobsite.Guid;
                        }
                        break;

                    case AppModule.ACTIVITY:
                        Activity selectedActivity = (Activity)entities[i];
                        if (selectedActivity.Guid == Constants.GUID_ENTIRE_GROUP)
                        {
                            chooserSelection.GroupName = Title;
                            chooserSelection.GroupGuid = GroupGuid;
                            chooserSelection.GroupKind = (short)AppModule.ACTIVITY;
                        }
                        else
                        {
                            chooserSelection.ActivityName = selectedActivity.TitleSingle;
                            chooserSelection.ActivityGuid = selectedActivity.Guid;
                        }
                        break;
                    case AppModule.EQUIPMENT:
                        Equipment selectedEquipment = (Equipment)entities[i];
                        if (selectedEquipment.Guid == Constants.GUID_ENTIRE_GROUP)
                        {
                            chooserSelection.GroupName = Title;
                            chooserSelection.GroupGuid = GroupGuid;
                            chooserSelection.GroupKind = (short)AppModule.EQUIPMENT;

                        }
                        else
                        {
                            // A single equipment pick replaces any earlier table with a new one
                            // holding just this item.
                            chooserSelection.Equipments = new Hashtable();
                            chooserSelection.Equipments[selectedEquipment.Guid] = selectedEquipment.TitleSingle;
                        }
                        break;
                }
            }


            // Reached for every non-multi-select pick, including group rows.
            this.showNextStep(i);
        }

        /// <summary>
        /// Closes this form and, with closeAll, each ancestor through ParentToClose, stopping at
        /// the first form whose ParentToClose is null. Each Close runs OnClosing, which removes
        /// that form from FormStack.
        /// </summary>
        public void Close(bool closeAll)
        {
            base.Close();
            if (closeAll && ParentToClose != null)
            {
                ParentToClose.Close(true);
            }
        }

        private void OnTextBoxFilterGotFocus(object sender, EventArgs e)
        {
            // Until the first load finishes, focus is bounced back to the list so nothing can be
            // typed into the hint.
            if (!_listIsSetup)
            {
                this.list.Focus();
            }
            else
            {
                if (!this.buttonClearFilter.Visible)
                {
                    // Showing the clear button takes its width back from the filter box, undoing
                    // the widening done in the constructor.
                    this.textBoxFilter.Width -= this.buttonClearFilter.Width;
                    this.buttonClearFilter.Show();
                }
                // The hint is cleared while the flag is still false, so that change does not
                // trigger a reload; only text typed afterwards filters.
                if (!this._listFilterActive)
                {
                    this.textBoxFilter.Text = "";
                    this._listFilterActive = true;
                }
                if (AppSettings.Instance.AutoShowSip)
                {
                    this.inputPanel.Enabled = true;
                }
            }
        }

        private void OnTextBoxFilterTextChanged(object sender, EventArgs e)
        {
            // Hint text written by SetFilterBoxMessage arrives here too and is ignored because
            // filtering is inactive.
            if (this._listFilterActive)
            {
                ReloadData();
            }
        }

        /// <summary>
        /// Shrinks the list by the soft input panel height when it opens and restores it when it
        /// closes. This relies on enabled and disabled states alternating; two shrinks in a row
        /// would not be undone by one restore.
        /// </summary>
        private void OnInputPanelEnabledChanged(object sender, EventArgs e)
        {
            if (this.inputPanel.Enabled)
            {
                this.list.Size = new Size(this.list.Size.Width, this.list.Size.Height - this.inputPanel.Bounds.Height);
            }
            else
            {
                this.list.Size = new Size(this.list.Size.Width, this.list.Size.Height + this.inputPanel.Bounds.Height);
            }
        }

        private void OnMenuItemBackClick(object sender, EventArgs e)
        {
            // Going back forgets the sticky group of this kind, so the next form for the kind
            // starts at the group list.
            if (StickyGroups)
            {
                if (chooserKind == AppModule.EMPLOYEE)
                {
                    AppSettings.Instance.MostRecentEmployeeGroupGuid = Guid.Empty;
                }
                else if (chooserKind == AppModule.JOBSITE)
                {
                    AppSettings.Instance.MostRecentJobsiteGroupGuid = Guid.Empty;
                }
                else if (chooserKind == AppModule.ACTIVITY)
                {
                    AppSettings.Instance.MostRecentActivityGroupGuid = Guid.Empty;
                }
                else if (chooserKind == AppModule.EQUIPMENT)
                {
                    AppSettings.Instance.MostRecentEquipmentGroupGuid = Guid.Empty;
                }
            }


            // A form that jumped to a sticky group is replaced by a fresh form at the same step
            // with no GroupGuid. Because the sticky setting was just cleared, that form shows the
            // group list. It inherits this form's parent, and SwitchForm swaps it in place of this
            // form.
            if (_jumpedToStickyEmployee || _jumpedToStickyJobsite || _jumpedToStickyActivity || _jumpedToStickyEquipment)
            {
                ChooserForm cf = new ChooserForm();
                cf.SetSteps(this.steps, this.stepIndex);
                cf.AllowChooseGroup = this.AllowChooseGroup;
                cf.AllowMultipleSelection = this.AllowMultipleSelection;
                cf.Tag = this.Tag;
                cf.GroupGuid = Guid.Empty;
                cf.StickyGroups = this.StickyGroups;
                cf.chooserSelection = this.chooserSelection;
                cf.Delegate = this.Delegate;
                cf.ParentToClose = this.ParentToClose;
                FormStack.Instance.SwitchForm(cf);
                }
            else
            {
                // Otherwise only this form closes, revealing the form that opened it.
                Close();
            }
        }

        /// <summary>
        /// Opens the detail form for a new item of the current kind, passing this form as the
        /// second argument.
        /// </summary>
        private void OnMenuItemNewClick(object sender, EventArgs e)
        {
            switch (chooserKind)
            {
                case AppModule.EMPLOYEE:
                    FormStack.Instance.ShowForm(new EmployeeDetailForm(null, this, true));
                    break;
                case AppModule.JOBSITE:
                    FormStack.Instance.ShowForm(new JobsiteDetailForm(null, this, true));
                    break;
                case AppModule.ACTIVITY:
                    FormStack.Instance.ShowForm(new ActivityDetailForm(null, this, true));
                    break;
                case AppModule.EQUIPMENT:
                    FormStack.Instance.ShowForm(new EquipmentDetailForm(null, this, true));
                    break;
            }
        }

        #region UpdateDelegate Members

        /// <summary>
        /// Reloads the list after an outside change, clearing any filter first since that also
        /// reloads. When obj carries a Guid, the matching row is made active and selected as if
        /// tapped, so a newly created item completes the step; obj must be a boxed Guid.
        /// </summary>
        public void updateDelegateUpdate(object sender, object obj)
        {
            if (_listFilterActive)
            {
                OnButtonClearFilterClick(null, null);
            }
            else
            {
                ReloadData();
            }

            if (obj != null)
            {
                Guid guid = (Guid)obj;
                ArrayList dataRows = (ArrayList)this.list.DataSource;
                for (int i = 0; i < dataRows.Count; i++)
                {
                    IGuid entityWithGuid = (IGuid)dataRows[i];
                    if (entityWithGuid.Guid == guid)
                    {
                        this.list.ActiveRowIndex = i;
                        this.SelectItem();
                        return;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Restores the filter box width, hides the soft input panel when it auto-shows, and turns
        /// filtering off before writing the hint back so that write does not reload. The final
        /// reload then fetches without a constraint.
        /// </summary>
        private void OnButtonClearFilterClick(object sender, EventArgs e)
        {
            if (this.buttonClearFilter.Visible)
            {
                this.textBoxFilter.Width += this.buttonClearFilter.Width;
                this.buttonClearFilter.Hide();
            }
            if (AppSettings.Instance.AutoShowSip)
            {
                this.inputPanel.Enabled = false;
            }
            this._listFilterActive = false;
            this.SetFilterBoxMessage();
            ReloadData();
        }

        /// <summary>
        /// Disposing components also releases the input panel registered in the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the 240x320 form: title label at the top, filter box and clear button below it,
        /// and the list filling the rest. It also turns on KeyPreview, which OnKeyPress depends on,
        /// and wires the row, text, focus, click and input panel events to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.list = new EList();
            this.labelTitle = new Label();
            this.inputPanel = new InputPanel(this.components);
            this.textBoxFilter = new TextBox();
            this.buttonClearFilter = new Button();
            this.SuspendLayout();
            // 
            // list
            // 
            this.list.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.list.BackColor = Color.White;
            this.list.DataRows.Clear();
            this.list.DataSource = null;
            this.list.DrawBottomBorder = false;
            this.list.DrawTopBorder = true;
            this.list.GridColor = Color.WhiteSmoke;
            this.list.KeyNavigation = true;
            this.list.Location = new Point(0, 40);
            this.list.Name = "list";
            this.list.NoItemsMessage = "No Items";
            this.list.ScrollbarWidth = 32;
            this.list.Size = new Size(240, 280);
            this.list.TabIndex = 0;
            this.list.TouchScrolling = true;
            this.list.RowEntered += new RowEnteredEventHandler(this.OnListRowEntered);
            // 
            // labelTitle
            // 
            this.labelTitle.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.labelTitle.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.labelTitle.ForeColor = SystemColors.HighlightText;
            this.labelTitle.Location = new Point(3, 4);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(236, 18);
            this.labelTitle.TextAlign = ContentAlignment.TopRight;
            // 
            // inputPanel
            // 
            this.inputPanel.EnabledChanged += new EventHandler(this.OnInputPanelEnabledChanged);
            // 
            // textBoxFilter
            // 
            this.textBoxFilter.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.textBoxFilter.BackColor = Color.White;
            this.textBoxFilter.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.textBoxFilter.ForeColor = Color.Black;
            this.textBoxFilter.Location = new Point(2, 22);
            this.textBoxFilter.MaxLength = 30;
            this.textBoxFilter.Multiline = true;
            this.textBoxFilter.Name = "textBoxFilter";
            this.textBoxFilter.Size = new Size(204, 16);
            this.textBoxFilter.TabIndex = 4;
            this.textBoxFilter.Text = "Enter a name or ID";
            this.textBoxFilter.TextChanged += new EventHandler(this.OnTextBoxFilterTextChanged);
            this.textBoxFilter.GotFocus += new EventHandler(this.OnTextBoxFilterGotFocus);
            // 
            // buttonClearFilter
            // 
            this.buttonClearFilter.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonClearFilter.Location = new Point(205, 22);
            this.buttonClearFilter.Name = "buttonClearFilter";
            this.buttonClearFilter.Size = new Size(33, 16);
            this.buttonClearFilter.TabIndex = 6;
            this.buttonClearFilter.Text = "x";
            this.buttonClearFilter.Click += new EventHandler(this.OnButtonClearFilterClick);
            // 
            // ChooserForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Highlight;
            this.ClientSize = new Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.buttonClearFilter);
            this.Controls.Add(this.textBoxFilter);
            this.Controls.Add(this.list);
            this.Controls.Add(this.labelTitle);
            this.KeyPreview = true;
            this.Location = new Point(0, 0);
            this.MinimizeBox = false;
            this.Name = "ChooserForm";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }
    }
}
