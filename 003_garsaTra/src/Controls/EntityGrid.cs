/*
 * Shows one type of database entity in a grid: employees, activities, sites, equipment or one of
 * three category kinds. It keeps a set of checked Guids and one focused Guid. Load stores the type
 * and the active-only flag, then calls EntityGridLoad. That method points the server-mode source
 * at a query built on the shared context, maps the fixed column slots to the entity's fields and
 * records the key field name in _entityGuidName. Row clicks, the unbound check column, SelectAll,
 * ClearSelections and FindRowHandle all read rows through that name, so Load must run before them.
 * A row click toggles the clicked Guid in the set and raises SelectionChanged. On refresh, the
 * check column is recomputed from the set.
 */
using DevExpress.Data.Linq;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using garsaTra.Resources;
using garsaTra.Resources.Icons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using garsaTra.Common;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using garsaTra.Logging;
using Activity = garsaTra.EntityFramework.Entities.Activity;
using Site = garsaTra.EntityFramework.Entities.Site;
using Application = System.Windows.Forms.Application;

namespace garsaTra.Controls
{
    /// <summary>
    /// Signature of SelectionChanged. It carries no selection data, so listeners read SelectedGuid
    /// or SelectedGuids themselves.
    /// </summary>
    public delegate void ChangedEventHandler(object sender, EventArgs e);
    
    public partial class EntityGrid : UserControl
    {
        /// <summary>
        /// Decides which query and column mapping EntityGridLoad uses. The three category types
        /// also keep the ID column hidden.
        /// </summary>
        EntityType _entityType;
        /// <summary>
        /// Set by OnChanged, SelectAll, and by ClearSelections when there were checks. Inside this
        /// class it is reset only through the Changed property.
        /// </summary>
        bool _changed;
        /// <summary>
        /// Read only while captions are built in EntityGridLoad, so a change takes effect on the
        /// next load.
        /// </summary>
        bool _pluralHeaders;
        /// <summary>
        /// Set when a click on the check column header toggles the find panel. The next row click
        /// then skips toggling its check and resets the flag.
        /// </summary>
        bool _isInFindBox;

        /// <summary>
        /// Key field name for the loaded type, such as "SiteGUID". It is null until the first load
        /// runs.
        /// </summary>
        string _entityGuidName;

        /// <summary>
        /// The single focused entity, separate from the checked set. Guid.Empty means none.
        /// </summary>
        Guid _selectedGuid;

        /// <summary>
        /// Checked entities, keyed by Guid rather than row index. Checks therefore survive sorting,
        /// find filtering and reloads.
        /// </summary>
        HashSet<Guid> _selectedGuids = new HashSet<Guid>();


        /// <summary>
        /// OnChanged event
        /// </summary>
        public event ChangedEventHandler SelectionChanged;

        /// <summary>
        /// Exceptions thrown by handlers are swallowed, so a failing subscriber cannot abort the
        /// row click that raised the event. _changed is set afterwards in either case.
        /// </summary>
        protected virtual void OnChanged(EventArgs e)
        {
            if (SelectionChanged != null)
            {
                try
                {
                    SelectionChanged(this, e);
                }
                catch
                {
                }
            }
            _changed = true;
        }

        /// <summary>
        /// General, default settings
        /// </summary>
        Settings _settings = new Settings();

        /// <summary>
        /// When true, each entity query is limited to rows with Status == 1. It is read only at
        /// load time.
        /// </summary>
        bool _activeOnly = true;        

        /// <summary>
        /// Entity framework object types
        /// </summary>
        GarsaTraContext _context;
        /// <summary>
        /// The grid reads rows on demand from this source's QueryableSource. KeyExpression names
        /// the property that identifies each row.
        /// </summary>
        EntityServerModeSource _entityServerModeSource;

        /// <summary>
        /// Initialize an EntityGrid control
        /// </summary>
        public EntityGrid()
        {
            // Builds the six columns in a fixed order: 0 check, 1 name, 2 ID, 3 key, 4 and 5 extra
            // name fields. The index-based code below depends on this order.
            InitializeComponent();

            // Stays true until EntityGridLoad finds a first row.
            IsEmpty = true;

            //setup an image (obscured checkmark) for unchecked listings
            var images = new ImageList();
            // This image is index 0 of the grid's image list, which the check column header points
            // to through its ImageIndex of 0.
            images.Images.Add(Resource.GetIcon(Icon.obscuredChecked).ToBitmap());
            gridView.Images = images;

            // Suppresses every popup menu the grid would show, including the column header menu.
            gridView.PopupMenuShowing += GridViewOnPopupMenuShowing;

            gridView.RowStyle += GridViewRowStyle;

            // At design time no context or source is created, so the designer can host the control
            // without a database.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            // A single context serves the control for its whole life, and every query built in
            // EntityGridLoad comes from it.
            _context = new GarsaTraContext();
            _entityServerModeSource = new EntityServerModeSource();
        }

        private void GridViewOnPopupMenuShowing(object sender, PopupMenuShowingEventArgs popupMenuShowingEventArgs)
        {
            popupMenuShowingEventArgs.Allow = false;
        }

        /// <summary>
        /// Set by EntityGridLoad from whether row handle 0 exists after binding.
        /// </summary>
        public bool IsEmpty { get; private set; }

        /// <summary>
        /// Gets and sets the entity type
        /// </summary>
        public EntityType Type
        {
            get
            {
                return _entityType;
            }
            set
            {
                // Only stores the type. The grid is not reloaded until Load is called.
                _entityType = value;
            }
        }

        /// <summary>
        /// Gets and sets the width of the control
        /// </summary>
        public int EntityWidth
        {
            get
            {
                return Width;
            }
            set
            {
                Width = value;
            }
        }

        /// <summary>
        /// Gets and sets the width of the check column
        /// </summary>
        public int CheckColumnWidth
        {
            get
            {
                // Column 0 is the check column, 30 pixels wide and fixed in the designer.
                return gridView.Columns[0].Width;
            }
            set
            {
                gridView.Columns[0].Width = value;
            }
        }

        /// <summary>
        /// Gets and sets if this control has changed
        /// </summary>
        public bool Changed
        {
            get
            {
                return _changed;
            }
            set
            {
                _changed = value;
            }
        }

        /// <summary>
        /// Gets and sets the selected guid
        /// </summary>
        public Guid SelectedGuid
        {
            get
            {
                return _selectedGuid;
            }
            set
            {
                _selectedGuid = value;
                // FindRowHandle gives -1 when the Guid is empty or not among the rows currently in
                // the view.
                gridView.FocusedRowHandle = FindRowHandle(_selectedGuid);
            }
        }

        public bool IsCurtaining { get; set; }

        /// <summary>
        /// Scans view rows in their current sorted and filtered order. It parses each row's key
        /// cell and stops at the first match. The cost grows with the row count.
        /// </summary>
        private int FindRowHandle(Guid selectedGuid)
        {
            var rh = -1;
            // An empty Guid returns -1 at once, without scanning.
            if (selectedGuid == Guid.Empty) return rh;

            for (var r = 0; r < gridView.RowCount; r++)
            {
                if (Guid.Parse(gridView.GetRowCellValue(r, _entityGuidName).ToString()) == selectedGuid)
                {
                    rh = r;
                    break;
                }
            }
            return rh;
        }

        /// <summary>
        /// Gets and sets the collection of guids comprising selections
        /// </summary>
        public HashSet<Guid> SelectedGuids
        {
            get
            {
                return _selectedGuids;
            }

            set
            {
                // The given set is stored by reference, not copied, so later changes the caller
                // makes to it also change the checks. RefreshData recomputes the check column from
                // it.
                _selectedGuids = value;
                gridView.RefreshData();
            }
        }

        /// <summary>
        /// Gets the number of guids that have been selected
        /// </summary>
        public int SelectedCount
        {
            get
            {
                var count = 0;
                // The setter can store null, which is counted as zero.
                if (_selectedGuids != null)
                {
                    count = _selectedGuids.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Determines whether company-defined entity identifiers are displayed for each entity in the list
        /// </summary>
        public bool ShowIDColumn
        {
            get
            {
                var status = false;
                // Category types bind no field to column 2, so they report false whatever the
                // column's state.
                if (_entityType != EntityType.ActivityCategory && _entityType != EntityType.EmployeeCategory && _entityType != EntityType.SiteCategory)
                {
                    if (gridView != null)
                    {
                        status = gridView.Columns[2].Visible;
                    }
                }
                return status;
            }
            set
            {
                if (_entityType != EntityType.ActivityCategory && _entityType != EntityType.EmployeeCategory && _entityType != EntityType.SiteCategory)
                {
                    gridView.Columns[2].Visible = value;
                }
                else
                {
                    // For category types the ID column is forced hidden, whatever value is
                    // requested.
                    gridView.Columns[2].Visible = false;
                }
            }
        }

        public bool ShowActiveRecordsOnly
        {
            get
            {
                return _activeOnly;
            }
            set
            {
                _activeOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the grid header displays plural or singular naming conventions
        /// </summary>
        public bool PluralHeaders
        {
            get
            {
                return _pluralHeaders;
            }
            set
            {
                _pluralHeaders = value;
            }
        }

        /// <summary>
        /// Gets the name of the entity Guid for the current entity type
        /// </summary>
        public string EntityGuidName
        {
            get
            {
                return _entityGuidName;
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the find panel
        /// </summary>
        public bool FindPanelVisibility
        {
            get
            {
                return gridView.FindPanelVisible;
            }
            set
            {
                gridView.FindPanelVisible = value;
            }
        }

        /// <summary>
        /// Counts rows in the view, so the find panel's filter reduces it.
        /// </summary>
        public int RowCount
        {
            get
            {
                return gridView.RowCount;
            }
        }

        /// <summary>
        /// Load records into the control
        /// </summary>
        public void Load()
        {
            // Guards against loading while hosted in the designer, where no context exists.
            if (!this.DesignMode)
            {
                EntityGridLoad();
            }
        }

        /// <summary>
        /// IsCurtaining and PluralHeaders are read during this load, so set them before calling.
        /// </summary>
        public void Load(EntityType entityType, bool activeRecordsOnly = true)
        {
            if (!this.DesignMode)
            {
                _entityType = entityType;
                _activeOnly = activeRecordsOnly;
                Load();
            }
        }

        /// <summary>
        /// Clear selection values
        /// </summary>
        public void ClearSelections()
        {
            if (this.ParentForm != null)
            {
                // A wait cursor is shown, and DoEvents lets it paint before the possibly long
                // loop.
                this.ParentForm.Cursor = Cursors.WaitCursor;
            }
            Application.DoEvents();

            _selectedGuid = Guid.Empty;

            // Nothing is marked changed when no checks exist.
            if (_selectedGuids.Any())
            {
                _changed = true;

                var v = _entityServerModeSource.QueryableSource;
                // If the view shows every row of the query, no find filter is narrowing it, and
                // the whole set is cleared. Otherwise only the Guids of visible rows are removed.
                // For example, with 500 rows in the query, 20 visible after a find, and 10 checks
                // of which 3 are visible, only those 3 are removed and 7 remain. The Count call
                // runs a count against the database.
                if (gridView.RowCount == v.Count())
                {
                    _selectedGuids.Clear();
                }
                else
                {
                    for (var r = 0; r < gridView.RowCount; r++)
                    {
                        try
                        {
                            var guid = gridView.GetRowCellValue(r, _entityGuidName).ToString();
                            _selectedGuids.Remove(new Guid(guid));
                        }
                        catch (Exception)
                        {
                            // A row whose key cannot be read is logged and skipped, and the loop
                            // continues.
                            Log.Warning("gridView.GetRowCellValue() failed to return a value for {0} in row {1}", _entityGuidName, r);
                        }
                    }
                }
            }
            // Forces the unbound check column to be recomputed from the updated set.
            gridView.RefreshData();

            if (this.ParentForm != null)
            {
                this.ParentForm.Cursor = Cursors.Default;
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Returns the whole query behind the grid, ignoring the find filter, as a typed sequence.
        /// Enumerating it queries the database. The as-cast yields null if the source's element
        /// type differs, and types not listed here return null.
        /// </summary>
        public IEnumerable<object> GetAll()
        {
            IEnumerable<object> all = null;
            switch (_entityType)
            {
                case EntityType.Site:
                    all = _entityServerModeSource.QueryableSource as IEnumerable<Site>;
                    break;
                case EntityType.Employee:
                    all = _entityServerModeSource.QueryableSource as IEnumerable<Employee>;
                    break;
                case EntityType.Activity:
                    all = _entityServerModeSource.QueryableSource as IEnumerable<Activity>;
                    break;
                case EntityType.Equipment:
                    all = _entityServerModeSource.QueryableSource as IEnumerable<Equipment>;
                    break;
                case EntityType.EmployeeCategory:
                case EntityType.SiteCategory:
                case EntityType.ActivityCategory:
                    all = _entityServerModeSource.QueryableSource as IEnumerable<Category>;
                    break;
            }
            return all;
        }

        /// <summary>
        /// Select all values in the grid
        /// </summary>
        public void SelectAll()
        {
            // Counts only the rows in the view, so with a find filter only matching rows get
            // checked.
            var count = gridView.RowCount;
            var perform = true;
            // Above 10,000 rows the user is asked first. For example, 12,500 rows shows "12,500"
            // through the N0 format.
            if (count > 10000)
            {
                perform = MessageBox.Show(ParentForm, string.Format("Selecting {0:N0} items may cause TimeSummit to appear like it has stopped responding.\r\n\r\nProceed?", count),
                        "Report Filter", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            }

            // Checks already present are kept, and HashSet.Add ignores Guids already in the set.
            // If the user declines, only the refresh and cursor reset below run.
            if (perform)
            {
                ParentForm.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                _changed = true;
                for (var r = 0; r < count; r++)
                {
                    var guid = gridView.GetRowCellValue(r, _entityGuidName).ToString();
                    _selectedGuids.Add(new Guid(guid));
                }
            }
            gridView.RefreshData();

            ParentForm.Cursor = Cursors.Default;
            Application.DoEvents();
        }

        /// <summary>
        /// Gets the width in pixels of a column
        /// </summary>
        /// <param name="columnNumber">Column number</param>
        /// <returns>Width in pixels</returns>
        public int GetColumnWidth(int columnNumber)
        {
            // Column numbers follow the designer order: 0 check, 1 name, 2 ID, 3 key, 4 and 5
            // extra name fields.
            return gridView.Columns[columnNumber].Width;
        }

        /// <summary>
        /// Sets the width of a column
        /// </summary>
        /// <param name="columnNumber">Column number</param>
        /// <param name="width">Width in pixels</param>
        public void SetColumnWidth(int columnNumber, int width)
        {
            gridView.Columns[columnNumber].Width = width;
        }

        /// <summary>
        /// Toggles the visibility of a column 
        /// </summary>
        /// <param name="columnNumber">Column number</param>
        /// <param name="state">True or false</param>
        public void SetColumnVisibility(int columnNumber, bool state)
        {
            gridView.Columns[columnNumber].Visible = state;
        }

        /// <summary>
        /// Load the correct records based upon the entity type
        /// </summary>
        private void EntityGridLoad()
        {
            if (!this.DesignMode)
            {
                // Used only by the Employee and EmployeeCategory branches to limit results to
                // employees visible to the logged-in user.
                var curtainingQuery = new EmployeeEmployeeCurtainingQueryRepository();
                HashSet<Guid> curtainedGuids;

                // Clearing the DataSource before setting it again makes the grid rebind, even
                // though the source object is the same as before.
                uiEntityGrid.DataSource = null;
                uiEntityGrid.DataSource = _entityServerModeSource;
                gridView.GridControl = uiEntityGrid;

                // Removes the name formula and extra field bindings left by a previous load, so
                // that switching from Employee to another type does not keep the employee name
                // expression.
                gridView.Columns[1].UnboundExpression = null;
                gridView.Columns[4].FieldName = null;
                gridView.Columns[5].FieldName = null;

                switch (_entityType)
                {
                    case EntityType.Employee:
                        gridView.Columns[1].FieldName = "FullName";
                        gridView.Columns[1].Caption = _pluralHeaders == true ? _settings.EmployeePlural : _settings.EmployeeSingular;
                        gridView.Columns[4].FieldName = "FirstName";
                        gridView.Columns[5].FieldName = "LastName";

                        // The name column was made unbound in the designer. Its text is computed
                        // from the FirstName and LastName fields bound to columns 4 and 5, with
                        // last name first or first name first depending on the user setting.
                        gridView.Columns[1].UnboundExpression = UserSettings.LastNameFirst? "[LastName] + ', ' + [FirstName]": "[FirstName] + ' ' + [LastName]";

                        gridView.Columns[2].FieldName = "EmployeeNumber";

                        _entityGuidName = "EmployeeGUID";

                        // Tells the server-mode source which property identifies each row.
                        _entityServerModeSource.KeyExpression = "EmployeeGUID";

                        // A curtained user sees only employees whose Guid is in this set. The
                        // Contains check becomes part of the database query.
                        curtainedGuids = new HashSet<Guid>(curtainingQuery.GetCurtainedEmployeesHashSet(UserContext.LoggedInUser));
                        if (curtainingQuery.IsEmployeeCurtained(UserContext.LoggedInUser))
                        {
                            _entityServerModeSource.QueryableSource = _activeOnly ? _context.Employees.Where(x => (x.Status == 1) && curtainedGuids.Contains(x.EmployeeGUID)) : _context.Employees.Where(x => curtainedGuids.Contains(x.EmployeeGUID));
                        }
                        else
                        {
                            _entityServerModeSource.QueryableSource = _activeOnly ? _context.Employees.Where(x => x.Status == 1) : _context.Employees;
                        }
                        break;
                    case EntityType.Activity:
                        gridView.Columns[1].FieldName = "Description";
                        gridView.Columns[1].Caption = _pluralHeaders == true ? _settings.ActivityPlural : _settings.ActivitySingular;

                        gridView.Columns[2].FieldName = "ActivityNumber";

                        _entityGuidName = "ActivityGUID";
                        // The helper sets both the key and the query, and it also applies
                        // IsCurtaining.
                        SetServerModeDataSourceForActivities();
                        break;
                    case EntityType.Site:
                        gridView.Columns[1].FieldName = "Name";
                        gridView.Columns[1].Caption = _pluralHeaders == true ? _settings.SitePlural : _settings.SiteSingular;

                        gridView.Columns[2].FieldName = "SiteNumber";

                        _entityGuidName = "SiteGUID";

                        _entityServerModeSource.KeyExpression = "SiteGUID";
                        _entityServerModeSource.QueryableSource = _activeOnly ? _context.Sites.Where(x => x.Status == 1) : _context.Sites;

                        break;
                    case EntityType.Equipment:
                        gridView.Columns[1].FieldName = "Name";
                        // The caption is fixed text, so PluralHeaders does not affect equipment.
                        gridView.Columns[1].Caption = "Equipment";
                        gridView.Columns[2].FieldName = "EquipmentNumber";

                        _entityGuidName = "EquipmentGUID";

                        _entityServerModeSource.KeyExpression = "EquipmentGUID";
                        _entityServerModeSource.QueryableSource = _activeOnly ? _context.EquipmentItems.Where(x => x.Status == 1) : _context.EquipmentItems;

                        break;
                    case EntityType.EmployeeCategory:
                        gridView.Columns[1].FieldName = "Description";
                        gridView.Columns[1].Caption = GetEntityCategoryCaption(_settings.EmployeeSingular, _settings.EmployeePlural);
                        // Categories have no ID field, which matches ShowIDColumn keeping column 2
                        // hidden for them.
                        gridView.Columns[2].FieldName = null;

                        _entityGuidName = "CategoryGUID";

                        _entityServerModeSource.KeyExpression = "CategoryGUID";

                        curtainedGuids = new HashSet<Guid>(curtainingQuery.GetCurtainedEmployeesHashSet(UserContext.LoggedInUser));
                        // A curtained user sees only categories held by employees linked under
                        // them; see GetCurtainedCategories.
                        if (curtainingQuery.IsEmployeeCurtained(UserContext.LoggedInUser))
                        {
                            _entityServerModeSource.QueryableSource = GetCurtainedCategories();
                        }
                        else
                        {
                            // Category type 1 is used in this branch, 2 in the site branch and 3
                            // in the activity branch.
                            _entityServerModeSource.QueryableSource = _activeOnly
                                ? _context.Categories.Where(x => x.Status == 1 && x.CategoryTypeID == 1)
                                : _context.Categories.Where(x => x.CategoryTypeID == 1);
                        }

                        break;
                    case EntityType.SiteCategory:
                        gridView.Columns[1].FieldName = "Description";
                        gridView.Columns[1].Caption = GetEntityCategoryCaption(_settings.SiteSingular, _settings.SitePlural);
                        gridView.Columns[2].FieldName = null;

                        _entityGuidName = "CategoryGUID";
                        _entityServerModeSource.KeyExpression = "CategoryGUID";
                        _entityServerModeSource.QueryableSource = _activeOnly
                            ? _context.Categories.Where(x => x.Status == 1 && x.CategoryTypeID == 2)
                            : _context.Categories.Where(x => x.CategoryTypeID == 2);

                        break;
                    case EntityType.ActivityCategory:
                        gridView.Columns[1].FieldName = "Description";
                        gridView.Columns[1].Caption = GetEntityCategoryCaption(_settings.ActivitySingular, _settings.ActivityPlural);
                        gridView.Columns[2].FieldName = null;

                        _entityGuidName = "CategoryGUID";
                        _entityServerModeSource.KeyExpression = "CategoryGUID";
                        _entityServerModeSource.QueryableSource = _activeOnly
                            ? _context.Categories.Where(x => x.Status == 1 && x.CategoryTypeID == 3)
                            : _context.Categories.Where(x => x.CategoryTypeID == 3);
                        break;
                }

                // Binds hidden column 3 to the key field of the chosen type.
                gridView.Columns[3].FieldName = _entityGuidName;
                gridView.BestFitColumns();

                // An invalid handle 0 means the query produced no rows.
                IsEmpty = !gridView.IsValidRowHandle(0);
                // A fresh Settings instance is read for the ID placement and then disposed.
                using (var uiSettings = new Settings())
                {
                    SetColumnOrdering(uiSettings.EntityIDDisplay);
                }
            }
        }

        /// <summary>
        /// Finds employee categories (type 1) held by employees who are children of the logged-in
        /// user in the parent-child links. The child Guids are joined to category holders by
        /// HolderGUID, and the matching categories are returned. Distinct collapses repeats, so a
        /// category held by two children appears once. In active-only mode the category must have
        /// Status 1 and the holder row must have a null UnassignedDate. Otherwise past assignments
        /// and inactive categories are included too.
        /// </summary>
        private IQueryable GetCurtainedCategories()
        {
            IQueryable foundCategories;
            var curtainedChildren = _context.EmployeeParentChildren.Where(x => x.ParentGuid == UserContext.LoggedInUser);
            if (_activeOnly)
            {
                var categoryHolders =
                    _context.Categories.Join(_context.CategoryHolders, category => category.CategoryGUID, categoryHolder => categoryHolder.CategoryGUID,
                        (category, categoryHolder) => new { category, categoryHolder })
                        .Where(h => h.category.CategoryTypeID == 1 && h.category.Status == 1 && h.categoryHolder.UnassignedDate == null)
                        .Select(h => new { h.category, h.categoryHolder });

                foundCategories = curtainedChildren.Join(categoryHolders, employees => employees.ChildGuid, categoryAndHolder => categoryAndHolder.categoryHolder.HolderGUID,
                    (employees, categoryAndHolder) => categoryAndHolder.category).Distinct();
            }
            else
            {
                var categoryHolders =
                    _context.Categories.Join(_context.CategoryHolders, category => category.CategoryGUID, categoryHolder => categoryHolder.CategoryGUID,
                        (category, categoryHolder) => new { category, categoryHolder })
                        .Where(h => h.category.CategoryTypeID == 1)
                        .Select(h => new { h.category, h.categoryHolder });

                foundCategories = curtainedChildren.Join(categoryHolders, employees => employees.ChildGuid, categoryAndHolder => categoryAndHolder.categoryHolder.HolderGUID,
                    (employees, categoryAndHolder) => categoryAndHolder.category).Distinct();
            }
            return foundCategories;
        }

        /// <summary>
        /// For singular S and plural P, this gives "S Category" or "P Categories".
        /// </summary>
        private string GetEntityCategoryCaption(string entitySingular, string entityPlural)
        {
            return _pluralHeaders == false ? entitySingular + " Category" : entityPlural + " Categories";
        }

        private void SetServerModeDataSourceForActivities()
        {
            _entityServerModeSource.KeyExpression = "ActivityGUID";

            var activities = _activeOnly ? _context.Activities.Where(x => x.Status == 1) : _context.Activities;
            // When IsCurtaining is set, activities with ActivityTypeID 3 are left out.
            _entityServerModeSource.QueryableSource = IsCurtaining ? activities.Where(activity => activity.ActivityTypeID != 3) : activities;
        }

        /// <summary>
        /// Wired to the control's Enter and MouseEnter events and to the grid's AsyncCompleted
        /// event. Moving focus to the inner grid lets it take keyboard input, including on mouse
        /// hover.
        /// </summary>
        private void EntityGrid_Enter(object sender, EventArgs e)
        {
            uiEntityGrid.Focus();
        }

        /// <summary>
        /// Attempts to determine when a user has clicked a row or the check mark
        /// </summary>
        private void gridView_RowClick(object sender, RowClickEventArgs e)
        {
            // Reads the clicked row's key through the field name recorded at load.
            Guid guid = new Guid(gridView.GetRowCellValue(e.RowHandle, _entityGuidName).ToString());
            
            // Assigning through the property also moves the focused row by scanning with
            // FindRowHandle.
            SelectedGuid = guid;

            if (!_isInFindBox)
            {
                if (_selectedGuids.Contains(guid))
                {
                    _selectedGuids.Remove(guid);
                }
                else
                {
                    _selectedGuids.Add(guid);
                }
            }

            // Redraws the row so its check cell shows the new state.
            gridView.UpdateCurrentRow();

            _isInFindBox = false;

            // Raised on every row click, including when the toggle was skipped.
            OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Gives the ability to provide raw values that do not have a concrete binding in the dataset
        /// </summary>
        private void gridView_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            // Handles only value requests for the check column. The key is read by list-source
            // index, meaning the row's position in the data source rather than in the view.
            if ((e.Column.Name == "IsMember") && e.IsGetData)
            {
                try
                {
                    var guid = gridView.GetListSourceRowCellValue(e.ListSourceRowIndex, _entityGuidName).ToString();

                    e.Value = _selectedGuids.Contains(new Guid(guid));
                }
                catch (Exception)
                {
                    // A key that cannot be read makes the cell show unchecked instead of failing
                    // the paint.
                    Log.Warning("gridView.GetRowCellValue() failed to return a value for {0} at Row {1}", _entityGuidName, e.ListSourceRowIndex);
                    e.Value = false;
                }
            }
        }

        private void uiEntityGrid_Click(object sender, EventArgs e)
        {
            // A pressed column equal to column 0 means the check column header was clicked. That
            // click toggles the find panel instead of sorting.
            if (gridView.PressedColumn == gridView.Columns[0])
            {
                _isInFindBox = true;
                gridView.FindPanelVisible = !gridView.FindPanelVisible;
                if (!gridView.FindPanelVisible)
                {
                    // Hiding the panel clears its text, so the find filter no longer narrows the
                    // rows.
                    gridView.FindFilterText = string.Empty;
                }

            }
        }

        /// <summary>
        /// Sets the column ordering based upon user settings
        /// </summary>
        public void SetColumnOrdering(EntityIDDisplay idBeforeorAfter)
        {
            // Does nothing for category lists or when the ID column is hidden. ClearSorting
            // removes the designer's default ascending sort on the name column. With Before, the
            // ID column is placed at 1, ahead of the name, and becomes the sort column. Otherwise
            // it is placed at 2, after the name, and the name becomes the sort column.
            if (!ShowIDColumn)
            {
                return;
            }
            
            gridView.ClearSorting();

            if (idBeforeorAfter == EntityIDDisplay.Before)
            {
                if (gridView.Columns[2].VisibleIndex > 0)
                {
                    // The check column keeps position 0, and the name column moves after the ID
                    // column.
                    gridView.Columns[2].VisibleIndex = 1;
                }
                gridView.Columns[2].SortIndex = 0;
            }
            else
            {
                gridView.Columns[2].VisibleIndex = 2;
                gridView.Columns[1].SortIndex = 0;
            }
        }

        /// <summary>
        /// Fires the row style event when called by the grid
        /// </summary>
        private void GridViewRowStyle(object sender, RowStyleEventArgs e)
        {
            // Forwards the grid's row-style event. The sender is the inner grid view, not this
            // control.
            if (this.FormattingRow != null)
            {
                this.FormattingRow(sender, e);
            }
        }

        /// <summary>
        /// Allows parent form to handle formatting of rows
        /// </summary>
        public event RowStyleEventHandler FormattingRow;

        /// <summary>
        /// Returns the data object behind a view row handle.
        /// </summary>
        public object GetRow(int rowHandle)
        {
            return gridView.GetRow(rowHandle);
        }

        public void HideSelection()
        {
            // Turns on the hide-selection appearance, which the designer set to the Control color
            // for when the grid lacks focus.
            gridView.OptionsSelection.EnableAppearanceHideSelection = true;
        }
    }
}
