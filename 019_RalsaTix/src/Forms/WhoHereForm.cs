/*
 * Lists the employees who are currently clocked in, with each one's jobsite, cost code, optional
 * ID subtitle and equipment, narrowed by a filter the user picks. OnLoad sets a show-all filter
 * and starts a background thread on ReloadData, which immediately marshals itself onto the UI
 * thread with Invoke before touching any control. The filter button opens a ChooserForm with this
 * form as its delegate, and OnChooserSelectionComplete stores the choice in the _filter fields,
 * updates the button's icon and label, and reloads. ReloadData pairs each employee with their
 * first KnownEvent, applies the filter, and records the earliest and latest TouchDate;
 * UpdateDateRange and ListIsForOneDay use that range for the label and the time format.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Resco.Controls.AdvancedList;

using OpenNETCF.Drawing.Imaging;

using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Images;
using garsaTra.CF.Util;

namespace RalsaTix.Forms
{
    /// <summary>
    /// Summary description for WhoHereForm.
    /// </summary>
    public partial class WhoHereForm : Form, ChooserDelegate
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WhoHereForm()
        {
            // Must run first, because every later line uses controls that it creates.
            InitializeComponent();

            this.Text = AppSettings.Instance.ApplicationName;

            // Makes sure a container exists so the input panel can be added and then released by
            // Dispose along with the other components.
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            components.Add(inputPanel);

            // Initial button text; OnLoad changes only the filter fields, so this text stays until
            // a chooser selection replaces it.
            buttonFilter.UpdateLabel("Show All Clocked In");
        }

        /// <summary>
        /// Filter state read by ReloadData and SetListEmptyText. _filterGuid holds the chosen
        /// entity or group Guid, or Constants.GUID_ALL for no filter.
        /// </summary>
        private Guid _filterGuid;
        private string _filterName;
        private bool _filterIsGroup;
        /// <summary>
        /// 1 = employee or crew, 2 = jobsite or jobsite group, 3 = activity or activity group, 4 =
        /// equipment or equipment group, -1 = show all.
        /// </summary>
        private short _filterKind;

        /// <summary>
        /// Inverted sentinels: the first kept event lowers the minimum and raises the maximum, and
        /// UpdateDateRange reads them left unchanged as "no rows".
        /// </summary>
        private DateTime _minDateTime = DateTime.MaxValue;
        private DateTime _maxDateTime = DateTime.MinValue;

        /// <summary>
        /// Guards the one-time menu and row-template setup in ReloadData, which runs again on every
        /// filter change.
        /// </summary>
        bool _listIsSetup = false;

        /// <summary>
        /// Filter-button icons, each fetched from ImageStore the first time it is needed and reused
        /// after that.
        /// </summary>
        private IImage _imageEmployee;
        private IImage _imageJobsite;
        private IImage _imageActivity;
        private IImage _imageEquipment;

        private IImage _imageCrew;
        private IImage _imageJobsiteGroup;
        private IImage _imageActivityGroup;
        private IImage _imageEquipmentGroup;

        #region ChooserDelegate Members
        /// <summary>
        /// Handle chooser completion.
        /// </summary>
        /// <param name="selection">Details about the user's selection.</param>
        public void OnChooserSelectionComplete(ChooserSelection selection)
        {
            // Stays null for show-all and for any group kind outside 1 to 4, which leaves the
            // button without an icon.
            IImage image = null;

            // Check if we should show all records.
            if (selection.EmployeeGuid == Guid.Empty &&
                selection.JobsiteGuid == Guid.Empty &&
                selection.ActivityGuid == Guid.Empty &&
                selection.EquipmentGuid == Guid.Empty &&
                selection.GroupGuid == Guid.Empty)
            {
                                                    _filterGuid = Constants.GUID_ALL;
                                                    _filterName = "Show All Clocked In";
                                                    _filterIsGroup = false;
                                                    _filterKind = -1;
            }
                // Otherwise setup to group by what the user selected.
            else
            {
                // A group wins over individual choices, and the else-if order sets the priority
                // after that; a selection carrying both an employee and a jobsite Guid becomes an
                // employee filter of kind 1.
                if (selection.GroupGuid != Guid.Empty)
                {
                                                    _filterGuid = selection.GroupGuid;
                                                    _filterName = selection.GroupName;
                                                    _filterKind = selection.GroupKind;
                                                    _filterIsGroup = true;

                    // The group kind comes from the chooser; with no default case, any other value
                    // keeps _filterIsGroup true but shows no icon.
                    switch (_filterKind)
                    {
                        case 1:
                            if (_imageCrew == null)
                            {
                            _imageCrew = ImageStore.FetchImage("Crew.png", Draw.AlphaEnabled);
                            }
                            image = _imageCrew;
                            break;
                        case 2:
                            if (_imageJobsiteGroup == null)
                            {
                            _imageJobsiteGroup = ImageStore.FetchImage("JobsiteGroup.png", Draw.AlphaEnabled);
                            }
                            image = _imageJobsiteGroup;
                            break;
                        case 3:
                            if (_imageActivityGroup == null)
                            {
                            _imageActivityGroup = ImageStore.FetchImage("ActivityGroup.png", Draw.AlphaEnabled);
                            }
                            image = _imageActivityGroup;
                            break;
                        case 4:
                            if (_imageEquipmentGroup == null)
                            {
                            _imageEquipmentGroup = ImageStore.FetchImage("EquipmentGroup.png", Draw.AlphaEnabled);
                            }
                            image = _imageEquipmentGroup;
                            break;
                    }
                }
                else if (selection.EmployeeGuid != Guid.Empty)
                {
                                                    // Uses the same kind numbers as the group case, so
                                                    // ReloadData compares the event Guid that matches
                                                    // this number.
                                                    _filterKind = 1;
                                                    _filterGuid = selection.EmployeeGuid;
                                                    _filterName = selection.EmployeeName;
                                                    _filterIsGroup = false;

                    if (_imageEmployee == null)
                    {
                    _imageEmployee = ImageStore.FetchImage("Employee.png", Draw.AlphaEnabled);
                    }
                    image = _imageEmployee;
                }
                else if (selection.JobsiteGuid != Guid.Empty)
                {
                                                    _filterKind = 2;
                                                    _filterGuid = selection.JobsiteGuid;
                                                    _filterName = selection.JobsiteName;
                                                    _filterIsGroup = false;

                    if (_imageJobsite == null)
                {
                    _imageJobsite = ImageStore.FetchImage("Jobsite.png", Draw.AlphaEnabled);
                }
                    image = _imageJobsite;
                }
                else if (selection.ActivityGuid != Guid.Empty)
                {
                                                    _filterKind = 3;
                                                    _filterGuid = selection.ActivityGuid;
                                                    _filterName = selection.ActivityName;
                                                    _filterIsGroup = false;

                    if (_imageActivity == null)
                    {
                    _imageActivity = ImageStore.FetchImage("Activity.png", Draw.AlphaEnabled);
                    }
                    image = _imageActivity;
                }
                else if (selection.EquipmentGuid != Guid.Empty)
                {
                                                    _filterKind = 4;
                                                    _filterGuid = selection.EquipmentGuid;
                                                    _filterName = selection.EquipmentName;
                                                    _filterIsGroup = false;

                    if (_imageEquipment == null)
                    {
                    _imageEquipment = ImageStore.FetchImage("Equipment.png", Draw.AlphaEnabled);
                    }
                    image = _imageEquipment;
                }
            }

            // Update the button.
            buttonFilter.SetIImage(image, Draw.AlphaEnabled);
            // Clears the button's cached rendering so the new image is used, then the label is set
            // and the button redrawn.
            buttonFilter.ResetImages();
            buttonFilter.UpdateLabel(_filterName);
            buttonFilter.Refresh();

                                                    // Here the reload runs directly on the UI thread,
                                                    // because the chooser callback is not on the loader
                                                    // thread.
                                                    ReloadData();
        }
        #endregion

        /// <summary>
        /// Parameterless delegate used to hand ReloadData to Control.Invoke.
        /// </summary>
        private delegate void MethodInvoker();
        /// <summary>
        /// Reload the data on a secondary thread.
        /// </summary>
        void ReloadData()
        {
          // When called from the loader thread started in OnLoad, the whole reload is sent to the
          // UI thread, and Invoke blocks that thread until it finishes; the fetching and list
          // building therefore also run on the UI thread.
          if (this.InvokeRequired)
            {
              MethodInvoker d = new MethodInvoker( () => {ReloadData();});
              this.Invoke(d);
              return; 
            }

            // Shown while the data is fetched; SetListEmptyText replaces it before the list is
            // bound.
            list.NoItemsMessage = "Loading...";
            list.Refresh();

            // Reset so the range covers only the rows from this reload.
            _minDateTime = DateTime.MaxValue;
            _maxDateTime = DateTime.MinValue;

            if (!_listIsSetup)
            {
                // Added only once; without the _listIsSetup guard each reload would append another
                // Back item.
                MenuItem menuItemBack = new MenuItem();
                menuItemBack.Text = "Back";
                menuItemBack.Click += new EventHandler(OnMenuItemBackClick);
                mainMenu.MenuItems.Add(menuItemBack);

                // Four columns base, five when ID subtitles show, one more when the equipment
                // module is enabled; ID shown with equipment gives 6.
                short columns;
                if (ShowIdNumber()) columns = 5;
                else columns = 4;
                if (AppModule.HasEquipment(AppSettings.Instance.EmployeeApplicationMask)) columns++;
                list.AddRowTemplate(0, columns, this.CurrentAutoScaleDimensions.Height, false);

                _listIsSetup = true;
            }

            // Let the list know what to say if there are no items.
            SetListEmptyText();

            // Build data "WhoHere" records and store them in memory.
            ListItem listItem = new ListItem();
            // Starting capacity only; the ArrayList grows for more rows.
            ArrayList listItems = new ArrayList(50);

            // A group is fetched only for group filters; otherwise group stays null and the
            // single-entity checks apply.
            Group group = null;
            if (_filterIsGroup)
            {
                group = DataContext.Instance.FetchGroupWithGuid(_filterGuid);
            }

            // Both whole tables are loaded and matched in nested loops, so the work grows with
            // employees times events.
            ArrayList employees = DataContext.Instance.FetchEntity("Employee");
            ArrayList knownEvents = DataContext.Instance.FetchEntity("KnownEvent");

            // Loop through all employees.
            for (int i = 0; i < employees.Count; i++)
            {
                Employee employee = (Employee)employees[i];

                // For each employee, loop through all known events.
                for (int j = 0; j < knownEvents.Count; j++)
                {
                    KnownEvent knownEvent = (KnownEvent)knownEvents[j];

                    // Only the first event for an employee in fetch order is considered: every
                    // path inside this block ends in break.
                    if (employee.Guid == knownEvent.EmployeeGuid)
                    {
                        // Skip this one if the employee is clocked out.
                        if (knownEvent.ActivityGuid == Constants.GUID_CLOCK_OUT) break;

                        // Filter out any results we aren't interested in.
                        bool skipIt = false;
                        // A group filter is tested against the Guid that matches the kind of
                        // group chosen.
                        if (group != null)
                        {
                            // Membership is tested on the event Guid that matches the group kind;
                            // kind 1 (crew) falls to the last else and tests the employee Guid.
                            if (_filterKind == 2) { if (!group.HasBasicEntity(knownEvent.JobsiteGuid)) skipIt = true; }
                            else if (_filterKind == 3) { if (!group.HasBasicEntity(knownEvent.ActivityGuid)) skipIt = true; }
                            else if (_filterKind == 4)
                            {
                                // An equipment group matches when any one of the event's equipment
                                // Guids is in the group; an event with no equipment list never
                                // matches.
                                bool found = false;
                                if (knownEvent.EquipmentGuids != null)
                                {
                                    foreach (Guid guidGroupEquipment in knownEvent.EquipmentGuids)
                                    {
                                        if (group.HasBasicEntity(guidGroupEquipment)) found = true;
                                    }
                                }
                                if (!found) skipIt = true;
                            }
                            else if (!group.HasBasicEntity(knownEvent.EmployeeGuid)) skipIt = true;
                        }
                        else if (_filterGuid != Constants.GUID_ALL)
                        {
                            // Single-entity filter: the event's Guid for the chosen kind must
                            // equal _filterGuid exactly.
                            if (_filterKind == 1 && _filterGuid != knownEvent.EmployeeGuid) skipIt = true;
                            if (_filterKind == 2 && _filterGuid != knownEvent.JobsiteGuid) skipIt = true;
                            if (_filterKind == 3 && _filterGuid != knownEvent.ActivityGuid) skipIt = true;

                            // An event whose EquipmentGuids is null throws inside Contains, and
                            // the catch treats it as not matching.
                            try
                            {
                                if (_filterKind == 4 && !knownEvent.EquipmentGuids.Contains(_filterGuid)) skipIt = true;
                            }
                            catch (Exception)
                            {
                                skipIt = true;
                            }
                        }
                        // Break, not continue, so a filtered-out first event drops the employee
                        // rather than trying later events.
                        if (skipIt) break;

                        // Keep track of what the min/max dates are for the time span label.
                        if (knownEvent.TouchDate < _minDateTime) _minDateTime = knownEvent.TouchDate;
                        if (knownEvent.TouchDate > _maxDateTime) _maxDateTime = knownEvent.TouchDate;
                        // Kept on the row so the second pass can format it once the full date
                        // range is known.
                        listItem.TouchDate = knownEvent.TouchDate;

                        // Lookup and populate the jobsite info.
                        string jobsiteName = "(jobsite not known)";
                        // Lookup is skipped for an empty Guid; an unresolved jobsite keeps the
                        // placeholder text.
                        Jobsite jobsite = null;
                        if (knownEvent.JobsiteGuid != Guid.Empty)
                        {
                            jobsite = (Jobsite)DataContext.Instance.FetchEntityWithGuid("Jobsite", knownEvent.JobsiteGuid);
                        }
                        if (jobsite != null) jobsiteName = jobsite.TitleSingle;

                        // Lookup and populate the activity info.
                        string activityName = "(cost code not known)";
                        if (knownEvent.ActivityGuid == Constants.GUID_CLOCK_OUT)
                        {
                            activityName = "Out";
                        }
                        else
                        {
                            // Same pattern as the jobsite: empty Guid or failed lookup leaves
                            // "(cost code not known)".
                            Activity activity = null;
                            if (knownEvent.ActivityGuid != Guid.Empty)
                            {
                                activity = (Activity)DataContext.Instance.FetchEntityWithGuid("Activity", knownEvent.ActivityGuid);
                            }
                            if (activity != null) activityName = activity.TitleSingle;
                        }

                        // Finish the list item object.
                        listItem.ListTitle = employee.ListTitle;
                        // Layout with IDs: subtitle = employee subtitle, Detail1 = time (filled
                        // later), Detail2 jobsite, Detail3 activity, Detail4 equipment; without
                        // IDs every field moves up one, and the time goes into the subtitle.
                        if (ShowIdNumber())
                        {
                            listItem.ListSubtitle = employee.ListSubtitle;
                            listItem.ListDetail2 = jobsiteName;
                            listItem.ListDetail3 = activityName;
                        }
                        else
                        {
                            listItem.ListDetail1 = jobsiteName;
                            listItem.ListDetail2 = activityName;
                        }

                        // Lookup and populate the equipment info.
                        if (knownEvent.EquipmentGuids != null)
                        {
                            // Resolved names are joined with ", " and the trailing separator is
                            // cut: "Loader, Truck, " becomes "Loader, Truck". If none resolve, the
                            // placeholder stays.
                            string equipmentName = "(equipment not known)";
                            StringBuilder sb = new StringBuilder();
                            foreach (Guid guidEquipment in knownEvent.EquipmentGuids)
                            {
                                Equipment equipment = (Equipment)DataContext.Instance.FetchEntityWithGuid("Equipment", guidEquipment);
                                if (equipment != null) sb.Append(equipment.ListTitle).Append(", ");
                            }
                            if (sb.Length > 0) equipmentName = sb.ToString().Substring(0, sb.Length - 2);

                            if (ShowIdNumber()) listItem.ListDetail4 = equipmentName;
                            else listItem.ListDetail3 = equipmentName;
                        }

                        // Add the item to the list.
                        listItems.Add(listItem);

                        // Reset our struct for the next row (avoids GC)
                        listItem = new ListItem();

                        // Break and fetch next employee.
                        break;
                    }
                }
            }
            // Add the list items to the list (must do this via an extra array list for references to value types).
            for (int i = 0; i < listItems.Count; i++)
            {
                // Second pass is needed because the time format depends on the min and max over
                // all rows, which are known only after the first loop. ListItem is a struct, so
                // the unboxed copy must be written back.
                listItem = (ListItem)listItems[i];
                string touchDate = "";
                // All rows on one calendar day show only the short time; otherwise the short time
                // is followed by the short date.
                if (ListIsForOneDay())
                {
                    touchDate = listItem.TouchDate.ToShortTimeString();
                }
                else
                {
                    touchDate = listItem.TouchDate.ToShortTimeString() + " " + listItem.TouchDate.ToShortDateString();
                }
                if (ShowIdNumber())
                {
                    listItem.ListDetail1 = touchDate;
                }
                else
                {
                    listItem.ListSubtitle = touchDate;
                }
                listItems[i] = listItem;
            }
            // Binding the list replaces any previous rows.
            list.DataSource = listItems;

            // Update the date range label.
            UpdateDateRange();
        }

        /// <summary>
        /// Value type: storing it in the ArrayList boxes a copy, so edits to a local copy do
        /// nothing until it is assigned back into the list.
        /// </summary>
        private struct ListItem
        {
            public string ListTitle { get; set; }
            public string ListSubtitle { get; set; }
            public string ListDetail1 { get; set; }
            public string ListDetail2 { get; set; }
            public string ListDetail3 { get; set; }
            public string ListDetail4 { get; set; }

            public DateTime TouchDate { get; set; }
        }

        /// <summary>
        /// Set the text to be shown when the list is empty.
        /// </summary>
        private void SetListEmptyText()
        {
            // Stays null for kind -1, which selects the generic message. Group kinds 2 to 4 all
            // say "group", while a kind-1 group says "crew".
            string what = null;
            switch (_filterKind)
            {
                case 1:
                    if (_filterIsGroup)
                    {
                        what = "crew";
                    }
                    else
                    {
                        what = "employee";
                    }
                    break;
                case 2:
                    if (_filterIsGroup)
                    {
                        what = "group";
                    }
                    else
                    {
                        what = "location";
                    }
                    break;
                case 3:
                    if (_filterIsGroup)
                    {
                        what = "group";
                    }
                    else
                    {
                        what = "cost code";
                    }
                    break;
                case 4:
                    if (_filterIsGroup)
                    {
                        what = "group";
                    }
                    else
                    {
                        what = "equipment";
                    }
                    break;
            }
            if (what == null)
            {
                list.NoItemsMessage = "No one is clocked in";
            }
            else
            {
                list.NoItemsMessage = string.Format("No one is clocked in for this {0}", what);
            }
        }

        private void UpdateDateRange()
        {
            // Both sentinels moved only when at least one row was kept; otherwise the label is
            // blanked.
            if (_maxDateTime != DateTime.MinValue && _minDateTime != DateTime.MaxValue)
            {
                if (ListIsForOneDay())
                {
                    // Same day gives a single date; otherwise "min - max" using the same format.
                    labelTimeSpan.Text = string.Format("{0:M/dd/yyyy}", _minDateTime);
                }
                else
                {
                    labelTimeSpan.Text = string.Format("{0:M/dd/yyyy}", _minDateTime) + " - " + string.Format("{0:M/dd/yyyy}", _maxDateTime);
                }
            }
            else
            {
                labelTimeSpan.Text = "";
            }
        }

        /// <summary>
        /// Compares only the calendar parts, so 8:00 and 17:00 on one day return true. With no rows
        /// the sentinels differ, giving false.
        /// </summary>
        private bool ListIsForOneDay()
        {
            if (_maxDateTime.Month != _minDateTime.Month ||
                _maxDateTime.Day != _minDateTime.Day ||
                _maxDateTime.Year != _minDateTime.Year)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whether or not we should show ID numbers.
        /// </summary>
        /// <returns></returns>
        private bool ShowIdNumber()
        {
            // EmployeeShow values 1 or 2 turn on the subtitle column; any other value hides it,
            // and the column count and field layout in ReloadData follow this.
            return (AppSettings.Instance.EmployeeShow == (short)2 ||
                AppSettings.Instance.EmployeeShow == (short)1);
        }

        /// <summary>
        /// Tell the main form to close this one on closing.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Removal from FormStack runs after the Closing event handlers in base.OnClosing.
            base.OnClosing(e);
            FormStack.Instance.CloseForm(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Set the initial "Show All Records" filter.
            _filterGuid = Constants.GUID_ALL;
            // The filter fields match the show-all state from the chooser callback; this name is
            // not shown until a selection updates the button.
            _filterName = "All Time Records";
            _filterIsGroup = false;
            _filterKind = -1;

            // Set the initial filter label.
            labelTimeSpan.Text = "";

            // Create a separate data loader thread.  Must be a background thread so
            // that the user can close the app without having to wait to load data.
            Thread t = new Thread(new ThreadStart(this.ReloadData));
            // A background thread does not keep the process alive on exit; BelowNormal priority
            // applies only until ReloadData hands off to the UI thread.
            t.IsBackground = true;
            t.Priority = ThreadPriority.BelowNormal;
            t.Start();

            // Finish loading.
            base.OnLoad(e);
        }

        // Event handlers.

        /// <summary>
        /// Show a chooser form
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnButtonFilterClick(object sender, EventArgs e)
        {
            // Thin wrapper so the chooser can be opened without event arguments.
            HandleButtonFilterClick();
        }

        /// <summary>
        /// Show a chooser form
        /// </summary>
        private void HandleButtonFilterClick()
        {
            // This form is the chooser's delegate, so the selection comes back through
            // OnChooserSelectionComplete; groups may be chosen as well as single entities.
            ChooserForm chooser = new ChooserForm();
            chooser.Delegate = this;
            chooser.AddStep(10);
            chooser.AllowChooseGroup = true;
            FormStack.Instance.ShowForm(chooser);
        }

        /// <summary>
        /// Close the form.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnMenuItemBackClick(object sender, EventArgs e)
        {
            // Close raises OnClosing, which also removes this form from FormStack.
            Close();
        }
    }
}
