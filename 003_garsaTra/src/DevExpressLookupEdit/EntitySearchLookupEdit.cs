/*
 * Wraps a DevExpress search lookup editor so a form can pick one employee, activity, site or
 * equipment item by GUID from the Entity Framework context. Callers set options through a Load
 * overload, which builds a data source for the chosen entity type. It uses an instant feedback
 * source above a record count threshold and a server mode source otherwise. It then maps the grid
 * columns and display member from the user's ID display setting. At display time, the edit value
 * is turned into "ID - name" text by a separate database lookup. The find panel text is saved when
 * the popup closes and restored when it opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Linq;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting.Native;
using garsaTra;
using garsaTra.Common;
using garsaTra.Controls;
using garsaTra.EntityFramework;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using EntityType = garsaTra.Common.EntityType;
using Settings = garsaTra.Settings;

namespace DevExpressLookupEdit
{
    public class EntitySearchLookupEdit : UserControl
    {
        /// <summary>
        /// Copied from settings on every LookupEditGridLoad call; it decides both the column layout
        /// and the format built by CustomEditDisplay.
        /// </summary>
        private EntityIDDisplay _entityIDDisplay;
        /// <summary>
        /// The check is strictly greater than this value: 1000 matching rows stay in server mode,
        /// while 1001 switch to instant feedback unless _serverModeOnly is set.
        /// </summary>
        private const int MinRecordsForInstantFeedbackMode = 1000;

        private EntityType _entityType = EntityType.Site;
        private EditorButton _imageEntity;
        private bool _activityImageDisplay;
        /// <summary>
        /// When false, activities with ActivityTypeID 3 are filtered out of every activity query
        /// the control builds.
        /// </summary>
        private bool _activityOutPunchDisplay = true; 
        private bool _changed;
        /// <summary>
        /// True means every row of the entity set is queried; false limits queries and counts to
        /// rows with Status 1.
        /// </summary>
        protected bool _addAll;
        private bool _serverModeOnly;
        /// <summary>
        /// Built as entity type name plus "GUID" (Employee gives "EmployeeGUID"), which matches the
        /// key expressions set in LookupEditGridLoad.
        /// </summary>
        private string _valueMember = string.Empty;
        private string _idField = string.Empty;
        private string _nameField = string.Empty;
        private readonly Settings _settings = new Settings();
        /// <summary>
        /// Handed to CreateColoredSquare along with each color; it lives as long as the control
        /// does.
        /// </summary>
        private readonly Dictionary<int, Bitmap> _colors = new Dictionary<int, Bitmap>();
        /// <summary>
        /// Used in place of a zero activity color; Color.Black.ToArgb() is -16777216.
        /// </summary>
        private readonly int _activityDefaultColor = Convert.ToInt32(System.Drawing.Color.Black.ToArgb());
        /// <summary>
        /// Shared context used on the UI thread for record counts, server mode queries and
        /// CurtainCostCodes. Instant feedback queries open their own contexts instead. It stays
        /// null at design time.
        /// </summary>
        protected GarsaTraContext _context;
        private EntityInstantFeedbackSource _entityInstantFeedbackSource;
        private EntityServerModeSource _entityServerModeSource;
        /// <summary>
        /// Holds the find panel text between a popup's CloseUp and the next Popup.
        /// </summary>
        private string _searchText;
        private bool _overrideTab;

        /// <summary>
        /// Public delegate field invoked after the inner editor's text changes; it is raised with
        /// the inner editor as the sender.
        /// </summary>
        public EventHandler OnLookupControlTextChanged;

        /// <summary>
        /// The design-time check comes after the event wiring, so the designer still gets a working
        /// editor but no database context.
        /// </summary>
        public EntitySearchLookupEdit(bool overrideTab = false)
        {
            InitializeComponent(overrideTab);
            _overrideTab = overrideTab;

            IsEmpty = true;
            // Matches the inner editor's client area to its designed size before columns are
            // best-fitted.
            grdle.ClientSize = grdle.Size;
            grdlev.BestFitColumns();
            grdle.TextChanged += OnTextChanged;
            grdle.CloseUp += GrdleOnCloseUp;
            grdle.Popup += GrdleOnPopup;
            grdlev.ColumnFilterChanged += GrdlevColumnFilterChanged;
            
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return;

            _context = new GarsaTraContext();
            _context.Configuration.LazyLoadingEnabled = false;
        }

        /// <summary>
        /// Puts the search text saved on the last CloseUp back into the find box, so reopening the
        /// popup keeps the user's filter. An empty saved text leaves the box as it is.
        /// </summary>
        private void GrdleOnPopup(object sender, EventArgs eventArgs)
        {
            var textEditor = GetTextEditor(sender);
            if (textEditor != null && !string.IsNullOrEmpty(_searchText))
            {
                textEditor.Text = _searchText;
            }
        }

        /// <summary>
        /// The focus change is posted with BeginInvoke, so it runs only after the grid has finished
        /// applying the new filter; the first remaining row then becomes the focused row.
        /// </summary>
        private void GrdlevColumnFilterChanged(object sender, EventArgs e)
        {
            GridView view = sender as GridView;
            view.GridControl.BeginInvoke(new Action(() => view.FocusedRowHandle = 0));
        }

        /// <summary>
        /// Captures the find box text on every close, including an empty text, which stops the next
        /// Popup from restoring anything.
        /// </summary>
        private void GrdleOnCloseUp(object sender, CloseUpEventArgs closeUpEventArgs)
        {
            var textEditor = GetTextEditor(sender);
            if (textEditor != null)
            {
                _searchText = textEditor.Text;
            }
        }

        /// <summary>
        /// Walks a fixed path of child control indexes inside the popup window to reach the find
        /// panel's text box. It returns null when the sender is not a popup control or the control
        /// at that position is not a TextEdit.
        /// </summary>
        private static TextEdit GetTextEditor(object sender)
        {
            IPopupControl popupEditor = sender as IPopupControl;
            return popupEditor?.PopupWindow.Controls[2].Controls[0].Controls[7] as TextEdit;
        }

        /// <summary>
        /// Raises this control's own TextChanged, repaints, and then forwards the event to
        /// OnLookupControlTextChanged.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs eventArgs)
        {
            base.OnTextChanged(eventArgs);
            Invalidate();

            if (OnLookupControlTextChanged != null)
                OnLookupControlTextChanged(sender, eventArgs);
        }

        /// <summary>
        /// Starts true and is reset by each load to whether the counted record set was empty.
        /// </summary>
        public bool IsEmpty { get; private set; }

        public EntityType Type
        {
            get { return _entityType; }
            set { _entityType = value; }
        }

        public bool ActivityImageDisplay { 
            get { return _activityImageDisplay; } 
            set { _activityImageDisplay = value; }
        }

        public bool ActivityOutPunchDisplay
        {
            get { return _activityOutPunchDisplay; }
            set { _activityOutPunchDisplay = value; }
        }

        public int EntityWidth
        {
            get { return Width; }
            set { Width = value; }
        }

        public bool Changed
        {
            get { return _changed; }
        }

        /// <summary>
        /// Reads the GUID from EditValue when it holds a usable value. Otherwise it falls back to
        /// the value member column of the focused data row. Any failure, such as no focused row, a
        /// missing column or text that is not a GUID, gives Guid.Empty.
        /// </summary>
        [Description("Edit Value")]
        [Browsable(false)]
        public Guid SelectedValue
        {
            get
            {
                Guid retVal = Guid.Empty;
                try
                {
                    if (grdle.EditValue != null && grdle.EditValue.ToString() != string.Empty 
                        && !grdle.EditValue.ToString().Contains("garsaTraDataSet"))
                    {
                        retVal = new Guid(grdle.EditValue.ToString());
                    }
                    else
                    {
                        System.Data.DataRow row = null;
                        row = grdle.Properties.View.GetFocusedDataRow();
                        retVal = new Guid(row[_valueMember].ToString());
                    }
                }
                catch
                {
                    retVal = Guid.Empty;
                }
                return retVal;
            }
        }

        [Description("Edit Text")]
        [Browsable(false)]
        public string SelectedText
        {
            get
            {
                // The "<All>" test uses the untrimmed text, while the trimmed text is what gets
                // returned.
                var selectedText = grdle.Text.Trim();
                try
                {
                    if (grdle.Text == "<All>") { selectedText = "<None>"; }
                }
                catch { }
                return selectedText;
            }
        }

        public string SelectedEntityName
        {
            get
            {
                // In instant feedback mode, the rows come wrapped in a thread-safe proxy, so the
                // wrapped entity is unwrapped before its name is read by reflection.
                var focusedRow = grdlev.GetFocusedRow();
                if (focusedRow is DevExpress.Data.Async.Helpers.ReadonlyThreadSafeProxyForObjectFromAnotherThread)
                {
                    var originalRow = ((DevExpress.Data.Async.Helpers.ReadonlyThreadSafeProxyForObjectFromAnotherThread)focusedRow).OriginalRow;
                    return GetEntityName(originalRow);
                }

                var retVal = string.Empty;
                if (focusedRow != null)
                {
                    retVal = GetEntityName(focusedRow);
                }
                return retVal;
            }
        }

        /// <summary>
        /// Reads the _nameField property by name. Employees therefore give LastName only, and sites
        /// give the Name field of the projected row.
        /// </summary>
        private string GetEntityName(object focusedRow)
        {
            return focusedRow.GetType().GetProperty(_nameField).GetValue(focusedRow, null).ToString();
        }

        /// <summary>
        /// Every Load overload ends here. Each overload sets one option field and calls the next
        /// shorter one, so options from earlier calls stay in force: Load(type) after Load(type,
        /// true) still includes all rows.
        /// </summary>
        public void Load()
        {
            if (DesignMode)
                return;

            LookupEditGridLoad();

            grdle.SelectionLength = 0;
        }

        public void Load(EntityType entityType)
        {
            _entityType = entityType;
            Load();
        }

        public void Load(EntityType entityType, bool addAll)
        {
            _addAll = addAll;
            Load(entityType);
        }

        public void Load(EntityType entityType, bool addAll, bool serverModeOnly)
        {
            _serverModeOnly = serverModeOnly;
            Load(entityType, addAll);
        }

        public void Load(EntityType entityType, bool addAll, bool serverModeOnly, bool activityImageDisplay)
        {
            _activityImageDisplay = activityImageDisplay;
            Load(entityType, addAll, serverModeOnly);
        }

        /// <summary>
        /// Looks up the row by the GUID column. When a row is found, it is focused and its data row
        /// becomes the edit value; when none is found, the GUID itself is assigned.
        /// </summary>
        public void SelectedValueSet(Guid EntityGUID)
        {

            var rowHandle = grdlev.LocateByValue("GUID", EntityGUID);
            if (rowHandle != int.MinValue)
            {
                grdlev.FocusedRowHandle = rowHandle;
                grdle.EditValue = grdlev.GetFocusedDataRow();
            }
            else
            {
                grdle.EditValue = EntityGUID;
            }
        }

        public void FinishedLoading() {}

        /// <summary>
        /// Filters on the grid view only; the underlying query still returns activities of type 3.
        /// </summary>
        public void RemoveOutActivities()
        {
            grdlev.ActiveFilterString = "ActivityTypeID <> 3";
        }

        /// <summary>
        /// Builds both data sources again on every call, picks the query, key and name and ID
        /// fields for the entity type, then chooses the source by record count. It must run before
        /// LookupEditGridDisplayLoad, which reads the fields set here.
        /// </summary>
        private void LookupEditGridLoad()
        {
            if (DesignMode)
                return;

            _entityIDDisplay = _settings.EntityIDDisplay;
            _entityServerModeSource = new EntityServerModeSource();
            _entityInstantFeedbackSource = new EntityInstantFeedbackSource();
            // The instant feedback source asks for a query through these handlers, so each request
            // gets its own context that is disposed when dismissed.
            _entityInstantFeedbackSource.GetQueryable += EntityInstantFeedbackSourceGetQueryable;
            _entityInstantFeedbackSource.DismissQueryable += EntityInstantFeedbackSourceDismissQueryable;

            var recordCount = 0;

            switch (Type)
            {
                case EntityType.Employee:
                    _nameField = "LastName";
                    _idField = "EmployeeNumber";
                    _entityInstantFeedbackSource.KeyExpression = "EmployeeGUID";
                    _entityServerModeSource.KeyExpression = "EmployeeGUID";

                    _entityServerModeSource.QueryableSource = _addAll
                        ? _context.Employees
                        : _context.Employees.Where(x => x.Status == 1);

                    recordCount = _addAll
                        ? _context.Employees.Count()
                        : _context.Employees.Count(x => x.Status == 1);
                    break;
                case EntityType.Activity:
                    _nameField = "Description";
                    _idField = "ActivityNumber";
                    _entityInstantFeedbackSource.KeyExpression = "ActivityGUID";
                    _entityServerModeSource.KeyExpression = "ActivityGUID";

                    if (_activityOutPunchDisplay)
                    {
                        _entityServerModeSource.QueryableSource = _addAll
                            ? _context.Activities
                            : _context.Activities.Where(x => x.Status == 1);
                    }
                    else
                    {
                        _entityServerModeSource.QueryableSource = _addAll
                            ? _context.Activities.Where(x => x.ActivityTypeID != 3)
                            : _context.Activities.Where(x => x.Status == 1 && x.ActivityTypeID != 3);
                    }

                    // The count ignores the ActivityTypeID filter, so the instant feedback
                    // threshold is tested against the broader activity set.
                    recordCount = _addAll
                        ? _context.Activities.Count()
                        : _context.Activities.Count(x => x.Status == 1);
                    break;
                case EntityType.Site:
                    _nameField = "Name";
                    _idField = "SiteNumber";
                    _entityInstantFeedbackSource.KeyExpression = "SiteGUID";
                    _entityServerModeSource.KeyExpression = "SiteGUID";

                    // Sites use the projected three-field query from SitesQuery, unlike the other
                    // types, which query whole entities.
                    _entityServerModeSource.QueryableSource = SitesQuery(_context);

                    recordCount = _addAll
                        ? _context.Sites.Count()
                        : _context.Sites.Count(x => x.Status == 1);
                    break;
                case EntityType.Equipment:
                    _nameField = "Name";
                    _idField = "EquipmentNumber";
                    _entityInstantFeedbackSource.KeyExpression = "EquipmentGUID";
                    _entityServerModeSource.KeyExpression = "EquipmentGUID";

                    _entityServerModeSource.QueryableSource = _addAll
                        ? _context.EquipmentItems
                        : _context.EquipmentItems.Where(x => x.Status == 1);

                    recordCount = _addAll
                        ? _context.EquipmentItems.Count()
                        : _context.EquipmentItems.Count(x => x.Status == 1);
                    break;
            }

            // Clears the two visible sorted columns before LookupEditGridDisplayLoad binds them to
            // the ID and name fields in the order the settings ask for.
            grdlev.Columns[0].FieldName = null;
            grdlev.Columns[1].FieldName = null;
            grdlev.Columns[2].FieldName = _nameField;
            grdlev.Columns[3].FieldName = _idField;

            if (recordCount > MinRecordsForInstantFeedbackMode && !_serverModeOnly)
            {
                grdle.Properties.DataSource = _entityInstantFeedbackSource;
            }
            else
            {
                // The server mode source is reloaded so that it runs the query just assigned to
                // it.
                _entityServerModeSource.Reload();
                grdle.Properties.DataSource = _entityServerModeSource;
            }

            _valueMember = string.Format("{0}GUID", _entityType);
            grdle.Properties.ValueMember = _valueMember;
            grdle.Properties.BestFitMode = BestFitMode.BestFit;

            LookupEditGridDisplayLoad();

            if (Type == EntityType.Activity && ActivityImageDisplay)
                LookupEditImageDisplayLoad();

            grdlev.Columns.View.OptionsFilter.AllowFilterEditor = false;

            IsEmpty = recordCount == 0;
        }

        private void LookupEditImageDisplayLoad()
        {
            if (_imageEntity == null)
            {
                _imageEntity = new EditorButton();
                _imageEntity.Appearance.BackColor = SystemColors.Window;
                _imageEntity.Appearance.BorderColor = SystemColors.Window;
                _imageEntity.Appearance.ForeColor = System.Drawing.Color.Transparent;
                _imageEntity.Kind = ButtonPredefines.Glyph;
                _imageEntity.Caption = "";
                // Two-thirds of the editor height, using integer division: a 22-pixel editor gives
                // 22 - 7 = 15.
                _imageEntity.Width = grdle.Height - (grdle.Height / 3);
                _imageEntity.IsLeft = true;
                _imageEntity.ImageLocation = DevExpress.XtraEditors.ImageLocation.TopLeft;
                _imageEntity.EnableImageTransparency = false;
                _imageEntity.IsDefaultButton = false;
                // The button is created once per control, so later loads do not add more glyph
                // buttons.
                grdle.Properties.Buttons.Add(_imageEntity);
            }
        }

        /// <summary>
        /// Binds the two visible, sorted columns. In Both mode column 0 holds the ID and column 1
        /// the name, so rows sort by ID first. In the other modes, column 0 holds the name and
        /// column 1 the ID, so rows sort by name first. Employees get an unbound FullName
        /// expression built from LastName and FirstName, with FirstName kept in column 6.
        /// </summary>
        protected virtual void LookupEditGridDisplayLoad()
        {
            // Change Column Captions depending on the Entity that is on the Grid Lookup
            string caption = string.Empty;
            switch (_entityType)
            {
                case EntityType.Activity:
                    caption = EntityDisplayNames.ActivityDisplayName();
                    break;
                case EntityType.Site:
                    caption = EntityDisplayNames.SiteDisplayName();
                    break;
                case EntityType.Equipment:
                    caption = EntityDisplayNames.EquipmentDisplayName();
                    break;
                default:
                    caption = EntityDisplayNames.EmployeeDisplayName();
                    break;
            }

            switch (_entityIDDisplay)
            {
                case EntityIDDisplay.Both:
                {
                    grdlev.Columns[0].Caption = "ID";
                    grdlev.Columns[0].FieldName = _idField;
                    grdle.Properties.DisplayMember = _idField;
                    // Integer thirds of the editor width: 365 pixels gives an ID column of 121 and
                    // a name column of 242.
                    grdlev.Columns[0].Width = grdle.Width/3;
                    grdlev.Columns[1].Width = (grdle.Width/3) * 2;
                    grdlev.Columns[1].Caption = caption;
                        
                    // With activity images shown, the name column keeps the field name it was
                    // given earlier and gets no name field here.
                    if (_entityType != EntityType.Activity || !_activityImageDisplay)
                    {
                        switch (_nameField)
                        {
                            case "LastName":
                            {
                                grdlev.Columns[6].FieldName = "FirstName";
                                grdlev.Columns[1].FieldName = "FullName";
                                if (UserSettings.LastNameFirst)
                                {
                                    grdlev.Columns[1].UnboundExpression = "[LastName] + ', ' + [FirstName]";
                                }
                                else
                                {
                                    grdlev.Columns[1].UnboundExpression = "[FirstName] + ' ' + [LastName]";
                                }
                                break;
                            }
                            default:
                            {
                                grdlev.Columns[1].UnboundExpression = null;
                                grdlev.Columns[1].FieldName = _nameField;
                                grdlev.Columns[6].FieldName = null;
                                break;    
                            }
                        }  
                    }
                    break;  
                }
                default:
                {
                    grdlev.Columns[0].Caption = caption;

                    if (_entityType != EntityType.Activity || !_activityImageDisplay)
                    {
                        switch (_nameField)
                        {
                            case "LastName":
                            {
                                grdlev.Columns[6].FieldName = "FirstName";
                                grdlev.Columns[0].FieldName = "FullName";
                                if (UserSettings.LastNameFirst)
                                {
                                    grdlev.Columns[0].UnboundExpression = "[LastName] + ', ' + [FirstName]";
                                }
                                else
                                {
                                    grdlev.Columns[0].UnboundExpression = "[FirstName] + ' ' + [LastName]";
                                }
                                break;
                            }
                            default:
                            {
                                grdlev.Columns[0].UnboundExpression = null;
                                grdlev.Columns[0].FieldName = _nameField;
                                grdlev.Columns[6].FieldName = null;
                                break;    
                            }
                        }  
                    }

                    grdle.Properties.DisplayMember = _nameField;
                    grdlev.Columns[1].Caption = "ID";
                    grdlev.Columns[1].FieldName = _idField;
                    grdlev.Columns[1].Width = grdle.Width / 3;

                    // Name mode hides the ID column and gives the whole width to the name;
                    // NameFirst keeps the ID column visible at one third.
                    if (_entityIDDisplay == EntityIDDisplay.Name)
                    {
                        grdlev.Columns[1].Visible = false;
                        grdlev.Columns[0].Width = grdle.Width;
                    }
                    else
                    {
                        grdlev.Columns[0].Width = (grdle.Width/3) *2;
                    }

                    break;   
                }
            }
        }

        /// <summary>
        /// Replaces only the server mode source's query with activities joined to the site's
        /// hierarchy rows on CostCodeGUID. If the site has no hierarchy rows, the current query is
        /// left unchanged. The caller must have loaded the control first, because the server mode
        /// source is created in LookupEditGridLoad.
        /// </summary>
        public void CurtainCostCodes(Guid SiteGuid)
        {

            var hierarchy = _context.SiteActivityHierarchies.Where(x => x.LocationGUID == SiteGuid);

            if (hierarchy.Any())
            {
                if (_activityOutPunchDisplay)
                {
                    
                    _entityServerModeSource.QueryableSource =
                        (_addAll
                            ? _context.Activities
                            : _context.Activities.Where(x => x.Status == 1))
                            .Join(hierarchy, a => a.ActivityGUID, s => s.CostCodeGUID, (a, s) => new { a, s })
                            .Select(x => x.a);
                }
                else
                {
                    var queryable = _context.Activities.Where(x => x.Status == 1 && x.ActivityTypeID != 3);
                    queryable.Join(hierarchy, a => a.ActivityGUID, s => s.CostCodeGUID, (a, s) => new { a, s }).Select(x => x.a).ToList();

                    _entityServerModeSource.QueryableSource =
                        (_addAll
                            ? _context.Activities.Where(x => x.ActivityTypeID != 3)
                            : _context.Activities.Where(x => x.Status == 1 && x.ActivityTypeID != 3))
                            .Join(hierarchy, a => a.ActivityGUID, s => s.CostCodeGUID, (a, s) => new { a, s })
                            .Select(x => x.a);
                }

            }
        }

        /// <summary>
        /// Turns the current edit value into display text by looking the entity up by GUID.
        /// EditValue must hold a boxed Guid for the cast inside the query. With ID "S-100" and name
        /// "Main Yard", Both gives "S-100 - Main Yard" and NameFirst gives "Main Yard - S-100". A
        /// blank ID drops the separator, other modes give the name only, and an unfound entity
        /// gives an empty string.
        /// </summary>
        private string CustomEditDisplay()
        {
            string retVal = string.Empty;
            string idString = string.Empty;
            string nameString = string.Empty;
            // A new context is opened on every call and disposed once the lookup is done;
            // this runs on each display text request, so each redraw costs a database query.
            var context = new GarsaTraContext();
            context.Configuration.LazyLoadingEnabled = false;
            if (grdle.EditValue != null && grdle.EditValue.ToString() != string.Empty && context != null)
            {
                switch (_entityType)
                {
                    case EntityType.Site:
                        var site = context.Sites.FirstOrDefault(t => t.SiteGUID == (Guid)grdle.EditValue);
                        if (site != null)
                        {
                            idString = site.SiteNumber;
                            nameString = site.Name;
                        }
                        break;
                    case EntityType.Employee:
                        var employee = context.Employees.FirstOrDefault(t => t.EmployeeGUID == (Guid)grdle.EditValue);
                        if (employee != null)
                        {
                            idString = employee.EmployeeNumber;
                            // Employee names are formatted by DisplayName, using the same
                            // LastNameFirst setting as the grid's FullName expression.
                            nameString = employee.DisplayName(UserSettings.LastNameFirst);
                        }
                        break;
                    case EntityType.Activity:
                        var activity = context.Activities.FirstOrDefault(t => t.ActivityGUID == (Guid)grdle.EditValue);
                        if (activity != null)
                        {
                            idString = activity.ActivityNumber;
                            nameString = activity.Description;
                        }
                        break;
                    case EntityType.Equipment:
                        var item = context.EquipmentItems.FirstOrDefault(t => t.EquipmentGUID == (Guid)grdle.EditValue);
                        if (item != null)
                        {
                            idString = item.EquipmentNumber;
                            nameString = item.Name;
                        }
                        break;
                }
            }
            context.Dispose();
            if (!idString.IsEmpty() || !nameString.IsEmpty())
            {
                switch (_entityIDDisplay)
                {
                    case EntityIDDisplay.Both:
                        retVal = string.Format("{0}{1}{2}", idString, idString.Trim().Length > 0 ? " - " : "", nameString);
                        break;
                    case EntityIDDisplay.NameFirst:
                        retVal = string.Format("{0}{1}{2}", nameString, idString.Trim().Length > 0 ? " - " : "", idString);
                        break;
                    default:
                        retVal = string.Format("{0}", nameString);
                        break;
                }
            }
            // Any "<All>" in the result is shown as "<None>", which matches SelectedText.
            return retVal.Replace("<All>", "<None>");
        }

        /// <summary>
        /// Sets the left glyph to a colored square. This only happens for activities, when image
        /// display is on and the button exists; a zero color is drawn as black.
        /// </summary>
        private void EditDisplayImage(int Color)
        {
            if (_entityType == EntityType.Activity && _activityImageDisplay && _imageEntity != null)
            {
                if (Color == 0)
                {
                    Color = _activityDefaultColor;
                }
                Bitmap Square = garsaTra.Common.Images.CreateColoredSquare(_colors, Color);
                if (Square != null)
                {
                    _imageEntity.Image = Square;
                }
            }
        }

        /// <summary>
        /// Runs when the instant feedback source needs a query. The new context goes into e.Tag so
        /// that the dismiss handler can dispose of it later. The filters repeat those of the server
        /// mode queries in LookupEditGridLoad, so both modes list the same rows.
        /// </summary>
        private void EntityInstantFeedbackSourceGetQueryable(object sender, GetQueryableEventArgs e)
        {
            var context = new GarsaTraContext();
            context.Configuration.LazyLoadingEnabled = false;
            e.Tag = context;
            switch (_entityType)
            {
                case EntityType.Employee:
                    e.QueryableSource = _addAll
                        ? context.Employees
                        : context.Employees.Where(x => x.Status == 1);
                    break;
                // Clock-out activities are dropped when ActivityOutPunchDisplay is false, as in
                // the server mode query.
                case EntityType.Activity:
                    e.QueryableSource = _activityOutPunchDisplay
                        ? (_addAll
                            ? context.Activities
                            : context.Activities.Where(x => x.Status == 1))
                        : (_addAll
                            ? context.Activities.Where(x => x.ActivityTypeID != 3)
                            : context.Activities.Where(x => x.Status == 1 && x.ActivityTypeID != 3));
                    break;
                case EntityType.Site:
                    e.QueryableSource = SitesQuery(context);
                    break;
                case EntityType.Equipment:
                    e.QueryableSource = _addAll
                        ? context.EquipmentItems
                        : context.EquipmentItems.Where(x => x.Status == 1);
                    break;
            }
        }

        /// <summary>
        /// Sites are projected to an anonymous type of GUID, name and number, so the grid only has
        /// these three fields for sites. The query runs on the given context.
        /// </summary>
        protected virtual IQueryable<object> SitesQuery(GarsaTraContext context)
        {
            return _addAll
                ? context.Sites.Select(x => new {x.SiteGUID, x.Name, x.SiteNumber})
                : context.Sites.Where(x => x.Status == 1).Select(i => new {i.SiteGUID, i.Name, i.SiteNumber});
        }
        
        /// <summary>
        /// Disposes of the context that GetQueryable stored in the tag, once the instant feedback
        /// source has finished with its query.
        /// </summary>
        private void EntityInstantFeedbackSourceDismissQueryable(object sender, GetQueryableEventArgs e)
        {
            if (e.Tag != null)
            {
                ((GarsaTraContext) e.Tag).Dispose();
            }
        }

        #region ControlEvents

        /// <summary>
        /// A null value keeps the editor's default text; the same happens when CustomEditDisplay
        /// returns an empty string.
        /// </summary>
        private void grdle_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            if (e.Value == null)
                return;

            var value = CustomEditDisplay();

            if (value != string.Empty)
                e.DisplayText = value;
        }

        /// <summary>
        /// Sets Changed to true only when the entered display value differs from the editor's
        /// current text, and resets it to false on every other new value.
        /// </summary>
        private void grdle_ProcessNewValue(object sender, ProcessNewValueEventArgs e)
        {
            _changed = false;
            SearchLookUpEdit trigger = sender as SearchLookUpEdit;
            if ((e.DisplayValue).ToString() != trigger.Text)
            {
                _changed = true;
            }
        }

        /// <summary>
        /// Passes focus from the user control to the inner lookup editor.
        /// </summary>
        private void EntitySearchLookupEdit_Enter(object sender, EventArgs e)
        {
            grdle.Focus();
        }

        private void grdle_TextChanged(object sender, EventArgs e)
        {
            
        }

        #endregion ControlEvents

        #region UI

        private IContainer components;
        /// <summary>
        /// Inner lookup editor; it is public, so callers can reach its properties and events
        /// directly.
        /// </summary>
        public CustomSearchLookUpEdit grdle;
        /// <summary>
        /// Column order matters: index 0 is List1, 1 is List2, 2 is EntityName, 3 is EntityID, 4 is
        /// Color, 5 is GUID and 6 is EntityFirstName. The load methods address the columns by these
        /// indexes.
        /// </summary>
        private GridColumn List1;
        private GridColumn List2;
        private GridColumn EntityName;
        private GridColumn EntityID;
        private GridColumn Color;
        private GridColumn GUID;
        private GridColumn EntityFirstName;
        /// <summary>
        /// Popup grid view; it is protected, so derived controls that override
        /// LookupEditGridDisplayLoad can change its columns.
        /// </summary>
        protected CustomGridView grdlev;

        /// <summary>
        /// Also disposes of the shared context opened in the constructor, which is still null at
        /// design time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if(_context != null)
                _context.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the inner editor and its grid view. Only List1 and List2 are visible, and these
        /// two are also the ascending sort keys, first List1, then List2. The popup has an always
        /// visible find panel that keeps its text on close. Filtering, grouping, column moving and
        /// editing are turned off in the grid.
        /// </summary>
        private void InitializeComponent(bool overrideTab = false)
        {
            this.grdle = new CustomSearchLookUpEdit(overrideTab);
            this.grdlev = new CustomGridView();
            this.List1 = new GridColumn();
            this.List2 = new GridColumn();
            this.EntityName = new GridColumn();
            this.EntityID = new GridColumn();
            this.Color = new GridColumn();
            this.GUID = new GridColumn();
            this.EntityFirstName = new GridColumn();
            ((ISupportInitialize)(this.grdle.Properties)).BeginInit();
            ((ISupportInitialize)(this.grdlev)).BeginInit();
            this.SuspendLayout();
            // 
            // grdle
            // 
            this.grdle.Dock = DockStyle.Fill;
            this.grdle.EditValue = "";
            this.grdle.ImeMode = ImeMode.Off;
            this.grdle.Location = new Point(0, 0);
            this.grdle.MinimumSize = new Size(50, 22);
            this.grdle.Name = "grdle";
            this.grdle.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.grdle.Properties.Appearance.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.grdle.Properties.Appearance.ForeColor = SystemColors.WindowText;
            this.grdle.Properties.Appearance.Options.UseBackColor = true;
            this.grdle.Properties.Appearance.Options.UseFont = true;
            this.grdle.Properties.Appearance.Options.UseForeColor = true;
            this.grdle.Properties.AutoHeight = false;
            this.grdle.Properties.BestFitMode = BestFitMode.BestFit;
            this.grdle.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.grdle.Properties.ButtonsStyle = BorderStyles.UltraFlat;
            this.grdle.Properties.LookAndFeel.SkinName = "Office 2010 Blue";
            this.grdle.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.grdle.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.grdle.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.grdle.Properties.NullText = "";
            this.grdle.Properties.View = this.grdlev;
            this.grdle.Size = new Size(365, 22);
            this.grdle.TabIndex = 1;
            this.grdle.Tag = "";
            this.grdle.ProcessNewValue += new ProcessNewValueEventHandler(this.grdle_ProcessNewValue);
            this.grdle.CustomDisplayText += new CustomDisplayTextEventHandler(this.grdle_CustomDisplayText);
            this.grdle.TextChanged += new EventHandler(this.grdle_TextChanged);
            // 
            // grdlev
            // 
            this.grdlev.Columns.AddRange(new GridColumn[] {
                this.List1,
                this.List2,
                this.EntityName,
                this.EntityID,
                this.Color,
                this.GUID,
                this.EntityFirstName});
            this.grdlev.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            this.grdlev.Name = "grdlev";
            this.grdlev.OptionsBehavior.AllowIncrementalSearch = true;
            this.grdlev.OptionsBehavior.Editable = false;
            this.grdlev.OptionsCustomization.AllowColumnMoving = false;
            this.grdlev.OptionsCustomization.AllowFilter = false;
            this.grdlev.OptionsCustomization.AllowGroup = false;
            this.grdlev.OptionsCustomization.AllowQuickHideColumns = false;
            this.grdlev.OptionsFind.AlwaysVisible = true;
            this.grdlev.OptionsFind.ClearFindOnClose = false;
            this.grdlev.OptionsFind.ShowCloseButton = false;
            this.grdlev.OptionsMenu.EnableColumnMenu = false;
            this.grdlev.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.grdlev.OptionsView.GroupFooterShowMode = GroupFooterShowMode.Hidden;
            this.grdlev.OptionsView.ShowDetailButtons = false;
            this.grdlev.OptionsView.ShowGroupPanel = false;
            this.grdlev.OptionsView.ShowIndicator = false;
            this.grdlev.SortInfo.AddRange(new GridColumnSortInfo[] {
                new GridColumnSortInfo(this.List1, DevExpress.Data.ColumnSortOrder.Ascending),
                new GridColumnSortInfo(this.List2, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.grdlev.Tag = "";
            // 
            // List1
            // 
            this.List1.FieldName = "List1";
            this.List1.Name = "List1";
            this.List1.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.List1.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.List1.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.List1.Visible = true;
            this.List1.VisibleIndex = 0;
            // 
            // List2
            // 
            this.List2.FieldName = "List2";
            this.List2.Name = "List2";
            this.List2.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.List2.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.List2.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.List2.Visible = true;
            this.List2.VisibleIndex = 1;
            // 
            // EntityName
            // 
            this.EntityName.Name = "EntityName";
            // 
            // EntityID
            // 
            this.EntityID.Name = "EntityID";
            // 
            // Color
            // 
            this.Color.FieldName = "Color";
            this.Color.Name = "Color";
            // 
            // GUID
            // 
            this.GUID.FieldName = "GUID";
            this.GUID.Name = "GUID";
            // 
            // EntityFirstName
            // 
            this.EntityFirstName.Name = "EntityFirstName";
            // 
            // EntitySearchLookupEdit
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.grdle);
            this.MinimumSize = new Size(165, 22);
            this.Name = "EntitySearchLookupEdit";
            this.Size = new Size(365, 22);
            this.Enter += new EventHandler(this.EntitySearchLookupEdit_Enter);
            ((ISupportInitialize)(this.grdle.Properties)).EndInit();
            ((ISupportInitialize)(this.grdlev)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
