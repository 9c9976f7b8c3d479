/*
 * A screen that lists employees grouped by category, each with an editable policy-group drop-down.
 * Every edited row is written back at once through EmployeePolicyGroup.Assignment. LoadData loads
 * the policy groups and the employee assignments, binds them to the grid and fills the drop-down.
 * SelectionChanged records the current employee's GUID, which the host reads and writes through
 * State to restore the selection. The menu and toolbar items open DefinePolicyGroups, then reload
 * the data and reselect the remembered employee. Search keeps its position between calls in the
 * three search fields.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Janus.Windows.GridEX;

using garsaTra.AddIns;
using garsaTra.Common;
using garsaTra.Policies.DataLayer;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;
using EmployeePolicyGroup = garsaTra.DataLayer.Policies.EmployeePolicyGroup.EmployeePolicyGroup;

namespace garsaTra.Policies.PolicyGroups.UI
{
    public partial class PolicyGroups : UserControl, IScreen
    {
        /// <summary>
        /// Holds the EmployeeGUID of the last record row selected, or Guid.Empty when none is
        /// remembered.
        /// </summary>
        private Guid _employeeGUID = Guid.Empty;
        private EmployeePolicyGroups _employeePolicyGroups = new EmployeePolicyGroups();
        private DataLayer.PolicyGroups _policyGroups = new DataLayer.PolicyGroups();

        // searching
        private string _lastSearch = string.Empty;
        /// <summary>
        /// _lastSearch, _searchRow and _searchColumn are passed by reference to GridEx.Search, so
        /// its position survives from one Search call to the next.
        /// </summary>
        private int _searchRow = 0;
        private int _searchColumn = -1;

        #region Constructors

        public PolicyGroups()
        {
            InitializeComponent();
            this.SetupGrid();
        }

        #endregion

        #region Manage Grid

        private void SetupGrid()
        {
            #region Columns
            GridEx.Setup(grid, false, false, false, true, false);
            this.grid.DelayEditionOnClick = false;
            this.grid.AutoEdit = true;

            // The array is read in threes. The first entry of each three is the key used by later
            // lookups such as Columns["Category"], and the third matches a row field, as
            // PolicyGroupID does.
            GridEx.AddColumns(grid, new string[12]{   "EmployeeName", "Employee Name", "DisplayName",
                                     "EmployeeNumber", "Employee Number", "EmployeeNumber", 
                                     "Category", "Category", "Category",
                                     "PolicyGroup", "Policy Group", "PolicyGroupID"
                                     });
            // Group headers read as "Category: " followed by the value, for example "Category:
            // Staff".
            grid.RootTable.Columns["Category"].DefaultGroupFormatMode = FormatMode.Custom;
            grid.RootTable.Columns["Category"].DefaultGroupFormatString = "Category: {0}";

            GridEx.GroupByColumn(grid, "Category");
            grid.RootTable.Columns["PolicyGroup"].Selectable = true;
            #endregion
            // Each edited record is saved immediately when the grid commits it, with no separate
            // save step.
            grid.RecordUpdated += new EventHandler(grid_RecordUpdated);
        }

        private void grid_RecordUpdated(object sender, EventArgs e)
        {
            GridEXRow _row = grid.GetRow();

            // The row's PolicyGroupID is held as a string, so it is parsed with new Guid. A value
            // that is not in GUID form makes that constructor throw FormatException.
            dsPoliciesAndGroups.EmployeePolicyGroupRow _policy = (dsPoliciesAndGroups.EmployeePolicyGroupRow)((DataRowView)(_row.DataRow)).Row;

            EmployeePolicyGroup _assignment = new EmployeePolicyGroup();

            _assignment.Assignment(_policy.EmployeeGUID, new Guid(_policy.PolicyGroupID));

            _assignment = null;
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            // Grouping by Category adds group header rows that carry no data row. Only record rows
            // update _employeeGUID.
            if (grid.GetRow() != null && grid.GetRow().RowType == RowType.Record && grid.GetRow().DataRow != null)
            {
                dsPoliciesAndGroups.EmployeePolicyGroupRow _policy = (dsPoliciesAndGroups.EmployeePolicyGroupRow)((DataRowView)(grid.GetRow().DataRow)).Row;
                _employeeGUID = _policy.EmployeeGUID;
            }
        }

        #endregion

        #region IScreen Members

        public bool DisplayMainHeader
        {
            get { return true; }
        }

        public void PauseProcessing() { }

        public void ResumeProcessing() { }

        public event ScreenChangeRequest ScreenChangeRequest;

        private void OnScreenChangeRequest(string ScreenName)
        {
            if (ScreenChangeRequest != null)
            {
                ScreenChangeRequest(this, new ScreenChangeRequestEventArgs(ScreenName, null));
            }
        }

        public XmlDocument ConfigXML
        {
            // The value is accepted and ignored.
            set { ; }
        }

        public string ScreenName
        {
            get { return "PolicyGroups"; }
        }

        public string ViewName
        {
            get { return "Policy Groups"; }
        }

        public UserControl UserControl
        {
            get { return this; }
        }

        public Control ParentControl
        {
            set { this.Parent = value; }
        }

        public Icon Icon
        {
            get
            {
                return garsaTra.Resources.Resource.GetIcon(garsaTra.Resources.Icons.Icon.PolicyGroup, garsaTra.Resources.IconSizes.Mini);
            }
        }

        public string Header
        {
            get { return "Policy Groups"; }
        }

        public string State
        {
            get
            {
                return this._employeeGUID.ToString();
            }
            set
            {
                // An empty string clears the remembered employee. Any other value must be in GUID
                // form, or the Guid constructor throws. Either way the grid is then reselected.
                if (value.Length > 0)
                {
                    this._employeeGUID = new Guid(value);
                }
                else
                {
                    this._employeeGUID = Guid.Empty;
                }
                this.SelectRow();
            }
        }

        private void SelectRow()
        {
            // GridEx.Select is asked to locate the row whose EmployeeGUID column equals the
            // remembered GUID's string form.
            GridEx.Select(this.grid, true, "EmployeeGUID", this._employeeGUID.ToString(), null);
        }

        public void Initialize() { }

        public void LoadData()
        {
            // The handler is detached while rebinding, so selection changes raised during the
            // reload cannot overwrite _employeeGUID. It is reattached at the end.
            this.grid.SelectionChanged -= new EventHandler(grid_SelectionChanged);
            this._policyGroups.Load();

            this._employeePolicyGroups.Load();

            bindingSource1.DataSource = _policyGroups.Items;

            grid.SetDataBinding(_employeePolicyGroups.Items, "");

            bindingSource1.DataSource = _policyGroups.Items;

            // The drop-down is created on the first load only. Later loads swap its data source to
            // the freshly loaded table. Items must be a DataTable for the cast to succeed.
            if (grid.RootTable.Columns["PolicyGroup"].DropDown == null)
            {
                GridEx.AddDropDown(grid, "PolicyGroup", ((DataTable)bindingSource1.DataSource).DefaultView, "Description", "PolicyGroupID");
            }
            else
            {
                grid.RootTable.Columns["PolicyGroup"].DropDown.DataSource = ((DataTable)bindingSource1.DataSource).DefaultView;
            }
            this.grid.SelectionChanged += new EventHandler(grid_SelectionChanged);
        }

        public bool ValidateScreen()
        {
            return true;
        }

        /// <summary>
        /// Both overloads reload through LoadData. The force flag does not change that path.
        /// </summary>
        public void Reload(bool force)
        {
            this.LoadData();
        }

        public void Reload()
        {
            this.Reload(true);
        }

        public void Closing() { }

        /// <summary>
        /// The item ids here are the keys ProcessMenuEvent handles.
        /// </summary>
        public string Menu
        {
            get
            {
                StringBuilder _menu = new StringBuilder(100);

                _menu.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><menus>");
                _menu.Append("<menu id=\"PolicyGroups\" name=\"Policy Group Tasks\"> ");
                _menu.Append("<items>");
                _menu.Append("<item id=\"PGAddGroup\" toolbarText=\"1\"><name>Add Policy Group</name><shortcut ctrl=\"1\" shift=\"1\">A</shortcut><icon>PolicyGroupAdd</icon></item>");
                _menu.Append("<item id=\"PGEditGroup\" toolbarText=\"1\"><name>Define Policies</name><shortcut ctrl=\"1\" shift=\"1\">E</shortcut><icon>PolicyGroupEdit</icon></item>");
                _menu.Append("</items>");
                _menu.Append("</menu>");
                _menu.Append("</menus>");
                return _menu.ToString();
            }
        }

        /// <summary>
        /// The toolbar carries the same two items as Menu plus a help item of type help.
        /// </summary>
        public string Toolbar
        {
            get
            {
                StringBuilder _menu = new StringBuilder(100);

                _menu.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?><menus>");
                _menu.Append("<menu id=\"PolicyGroups\" name=\"Policy Group Tasks\"> ");
                _menu.Append("<items>");
                _menu.Append("<item id=\"PGAddGroup\" toolbarText=\"1\"><name>Add Policy Group</name><shortcut ctrl=\"1\" shift=\"1\">A</shortcut><icon>PolicyGroupAdd</icon></item>");
                _menu.Append("<item id=\"PGEditGroup\" toolbarText=\"1\"><name>Define Policies</name><shortcut ctrl=\"1\" shift=\"1\">E</shortcut><icon>PolicyGroupEdit</icon></item>");
                _menu.Append("<item id=\"Policy_Groups.html\" type=\"help\" toolbarText=\"1\"><name>Help</name><icon>Help</icon></item>");
                _menu.Append("</items>");
                _menu.Append("</menu>");
                _menu.Append("</menus>");
                return _menu.ToString();
            }
        }

        public string RadioMenu
        {
            get { return null; }
        }

        public string RadioMenuDefault
        {
            get { return null; }
        }

        /// <summary>
        /// Returns true only for PGAddGroup and PGEditGroup. Any other key returns false and
        /// triggers no reload.
        /// </summary>
        public bool ProcessMenuEvent(string Key)
        {
            bool _return = false;
            bool _reload = false;

            switch (Key)
            {
                case "PGAddGroup":
                    using (DefinePolicyGroups _definePolicyGroup = new DefinePolicyGroups(true))
                    {
                        // The dialog's result is not checked, so the screen reloads however the
                        // dialog was closed.
                        _definePolicyGroup.ShowDialog(this.Parent);
                    }
                    _reload = true;
                    _return = true;
                    break;

                case "PGEditGroup":
                    using (DefinePolicyGroups _definePolicyGroup = new DefinePolicyGroups(false))
                    {
                        _definePolicyGroup.ShowDialog(this.Parent);
                    }
                    _reload = true;
                    _return = true;
                    break;
            }

            if (_reload)
            {
                // Rebinding replaces the grid rows, and LoadData does not reselect. SelectRow
                // restores the employee remembered before the dialog opened.
                this.Reload();
                this.SelectRow();
            }

            return _return;
        }

        public void ProcessRadioMenuEvent(string tag) { }

        public event MessageChangedEventHandler HeaderChanged;
        public event MessageChangedEventHandler StatusChanged;
        public event RadioMenuChangedEventHandler RadioMenuChanged;
        public event StatusIconEventHandler StatusIconChanged;

        #endregion

        #region ISearchable Members

        public bool IsSearchable
        {
            get { return true; }
        }

        public void Search(string criteria)
        {
            GridEx.Search(this.grid, criteria, ref _lastSearch, ref _searchRow, ref _searchColumn);
        }

        #endregion

        #region IFieldChooser Members

        public bool HasFieldChooser
        {
            get { return false; }
        }

        public void ShowFieldChooser() { }

        public event ChangeToolBarTextHandler ChangeToolBarText;
        public event ProcessURIEventHandler ProcessURI;

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the events drops this control's references to its subscribers before it
                // is released.
                this.HeaderChanged = null;
                this.StatusChanged = null;
                this.RadioMenuChanged = null;
                this.StatusIconChanged = null;
                this.ChangeToolBarText = null;
                this.ProcessURI = null;
            }

            if (disposing)
            {
                this._employeePolicyGroups.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
