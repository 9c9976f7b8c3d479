/*
 * Wraps a DevExpress GridLookUpEdit (grdle) and its popup GridView (grdlev) in a user control that
 * picks one employee, activity or site by GUID. An EntityLookupListLoad overload must be called
 * first: it chooses the field names and entity list for the type, binds the DataTable, and lays
 * out the two sorted visible columns. The edit box text comes from CustomEditDisplay, and activity
 * rows can show a colour square, drawn in the grid and shown on a left-hand editor button. The
 * _load flag keeps SelectedItemChanged quiet until SelectedValueSet or FinishedLoading clears it;
 * after that, each edit-value change raises it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using garsaTra.Common;
using System.ComponentModel;

namespace DevExpressLookupEdit {
    public partial class EntityLookupList : UserControl {
        #region Declarations
        /// <summary>
        /// Left-side glyph button that shows the selected activity's colour; it is created once, by
        /// LookupEditImageDisplayLoad, and stays null unless activity image display was requested.
        /// </summary>
        private EditorButton _imageEntity;
        /// <summary>
        /// Raised by grdlev_SelectionChanged, which grdle_EditValueChanged calls, but only once
        /// _load is false.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Source of rows for the current entity type; assigned in LookupEditGridLoad, and
        /// CurtainCostCodes reloads it through its curtaining interface.
        /// </summary>
        private garsaTra.ISelectionList _entityList;
        /// <summary>
        /// Key column name, built as the entity type name plus "GUID", e.g. "EmployeeGUID"; it
        /// doubles as the editor's ValueMember.
        /// </summary>
        private String _valueMember = String.Empty;
        private String _displayMember = String.Empty;
        private String _idField = String.Empty;
        private String _nameField = String.Empty;
        /// <summary>
        /// Bound table; Rows.Find on it takes a GUID, so it relies on the table's primary key being
        /// the GUID column.
        /// </summary>
        private DataTable _dataSource;
        private Guid _selectedEntityGUID = Guid.Empty;
        private garsaTra.Controls.EntityType _entityType;
        /// <summary>
        /// Shared with every CreateColoredSquare call, both in grid cells and on the editor button.
        /// </summary>
        Dictionary<int, Bitmap> _colors = new Dictionary<int, Bitmap>();
        /// <summary>
        /// Read from settings on each load; it decides the column order, the ID column's visibility
        /// and the display text format.
        /// </summary>
        private garsaTra.Common.EntityIDDisplay _entityIDDisplay;
        private bool _activityImageDisplay = false;
        private bool _addAll = false;
        /// <summary>
        /// Set by grdlev_SelectionChanged and grdle_ProcessNewValue; reset to false at the start of
        /// each.
        /// </summary>
        private bool _changed = false;
        /// <summary>
        /// True until SelectedValueSet or FinishedLoading runs, so that setting values while
        /// loading raises no SelectedItemChanged.
        /// </summary>
        private bool _load = true;
        /// <summary>
        /// Black as a signed ARGB integer; used when a row has no colour and when EditDisplayImage
        /// is passed 0.
        /// </summary>
        private int _activityDefaultColor = Convert.ToInt32(System.Drawing.Color.Black.ToArgb());
        #endregion

        #region Properties
        private garsaTra.Settings _settings = new garsaTra.Settings();
        /// <summary>
        /// Empty menu assigned to the popup's in-place editor, so no default context menu appears.
        /// </summary>
        ContextMenu emptyMenu = new ContextMenu();
        #endregion

        #region Constructor
        public EntityLookupList() {
            InitializeComponent();
        }
        #endregion

        #region Public Properties
        [Browsable(false)]
        [Description("Edit Value")]
        public Guid SelectedValue {
            // Returns Guid.Empty instead of throwing, including when nothing is focused or the
            // list was never loaded.
            get {
                var myGuid = Guid.Empty;
                try {
                    // A non-string EditValue (such as the DataRow that SelectedValueSet assigns
                    // when the GUID is missing) has text containing "garsaTraDataSet", so the value
                    // is read from the focused grid row instead. Any failure to find or parse a
                    // GUID returns Guid.Empty.
                    if (grdle.EditValue == null || grdle.EditValue.ToString() == string.Empty || grdle.EditValue.ToString().Contains("garsaTraDataSet")) {
                        DataRow focusedDataRow = null;
                        focusedDataRow = grdle.Properties.View.GetFocusedDataRow();
                        myGuid = new Guid(focusedDataRow[_valueMember].ToString());
                    } else {
                        myGuid = new Guid(grdle.EditValue.ToString());
                    }
                }catch {
                    myGuid = Guid.Empty;
                }
                return myGuid;
            }
        }

        [Browsable(false)]
        [Description("Edit Text")]
        public String SelectedText {
            // The "<All>" row added by addAll is reported as "<None>", the same text the displays
            // show.
            get {
                string myString = grdle.Text.Trim();
                try {
                    if (grdle.Text == "<All>") {
                        myString = "<None>";
                    }
                } catch {}
                return myString;
            }
        }

        public garsaTra.Controls.EntityType Type {
            get { return _entityType; }
            set { _entityType = value; }
        }

        public bool ActivityImageDisplay {
            get { return _activityImageDisplay; }
            set { _activityImageDisplay = value; }
        }

        public int EntityWidth {
            get { return this.Width; }
            set { this.Width = value; }
        }
        #endregion

        /// <summary>
        /// Only meaningful right after an edit: true when a SelectedItemChanged handler was raised
        /// or the typed text differed from the current text.
        /// </summary>
        public bool Changed {
            get { return _changed; }
        }

        #region Public Methods
        /// <summary>
        /// Does nothing in the designer; the addAll and image flags must be set before this runs,
        /// which is why the longer overloads assign them first.
        /// </summary>
        public void EntityLookupListLoad(garsaTra.Controls.EntityType entityType) {
            //Designer Check
            if (!DesignMode) {
                _entityType = entityType;
                LookupEditGridLoad();
                    grdle.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Stores the flag before loading, because LookupEditGridLoad reads _addAll to decide
        /// whether the empty-GUID row is kept.
        /// </summary>
        public void EntityLookupListLoad(garsaTra.Controls.EntityType entityType, bool addAll) {
            _addAll = addAll;
            EntityLookupListLoad(entityType);
        }

        /// <summary>
        /// Stores the image flag first, since the column layout and the image button are set up
        /// during the load.
        /// </summary>
        public void EntityLookupListLoad(garsaTra.Controls.EntityType entityType, bool addAll, bool activityImageDisplay) {
            _activityImageDisplay = activityImageDisplay;
            EntityLookupListLoad(entityType, addAll);
        }

        /// <summary>
        /// Requires a prior load, as _dataSource is dereferenced. A GUID not in the table leaves
        /// the focused row's DataRow as the edit value; SelectedValue then reads the GUID from that
        /// row.
        /// </summary>
        public void SelectedValueSet(Guid EntityGUID) {
            DataRow foundRow = null;
            foundRow = _dataSource.Rows.Find(EntityGUID);
            if (foundRow == null) {
                grdle.EditValue = grdle.Properties.View.GetFocusedDataRow();
            } else {
                grdle.EditValue = EntityGUID;
            }
            // Read back through SelectedValue, so the stored GUID is whatever the editor ended up
            // holding, not necessarily the argument.
            _selectedEntityGUID = SelectedValue;
            foundRow = null;
            _load = false;
        }
        /// <summary>
        /// Use when no SelectedValueSet call follows a load, so later edits start raising
        /// SelectedItemChanged.
        /// </summary>
        public void FinishedLoading() {
            _load = false;
        }
        /// <summary>
        /// Removes the Out of Office Activity
        /// DataSet must be loaded previously!!!!
        /// </summary>
        public void RemoveOutActivities() {
            // The filter acts on the table's DefaultView; the row set itself is unchanged, so
            // Rows.Find still finds filtered-out rows.
            if (_dataSource != null) {
                _dataSource.DefaultView.RowFilter = "ActivityTypeID <> 3";
            }
        }

        #endregion

        #region Methods
        private void LookupEditGridLoad() {
            //Designer Check
            if (!DesignMode) {
                //Determines grid and display name
                _entityIDDisplay = _settings.EntityIDDisplay;
                // Any other type leaves _entityList as before, which is null on a first load.
                switch (_entityType) {
                    case garsaTra.Controls.EntityType.Employee:
                        _nameField = "DisplayName";
                        _idField = "EmployeeNumber";
                        _entityList = new garsaTra.Employees();
                        break;
                    case garsaTra.Controls.EntityType.Activity:
                        _nameField = "Description";
                        _idField = "ActivityNumber";
                        _entityList = new garsaTra.Activities();
                        break;
                    case garsaTra.Controls.EntityType.Site:
                        _nameField = "Name";
                        _idField = "SiteNumber";
                        _entityList = new garsaTra.Sites();
                        break;
                }

                _entityList.LoadSelectionList();
                // Without addAll, the row whose GUID is empty is deleted and AcceptChanges commits
                // it, so it leaves the table entirely instead of staying as a deleted row.
                if (!_addAll) {
                DataRow[] removeDataRow = _entityList.DataTable.Select(string.Format("{0}GUID = '{1}'", _entityType.ToString(), Guid.Empty));
                    if (removeDataRow.Length > 0) {
                        removeDataRow[0].Delete();
                }
                _entityList.DataTable.AcceptChanges();
                }

                _dataSource = _entityList.DataTable;
                // Columns 2 and 3 are the hidden EntityName and EntityID columns from the
                // designer; they carry the name and ID fields.
                grdlev.Columns[2].FieldName = _nameField;
                grdlev.Columns[3].FieldName = _idField;
                grdle.Properties.DataSource = _dataSource;
                // Set after DataSource, matching the key column name used by Rows.Find and
                // CloseUp.
                _valueMember = string.Format("{0}GUID", _entityType.ToString());
                grdle.Properties.ValueMember = _valueMember;
                grdle.Properties.BestFitMode = DevExpress.XtraEditors.Controls.BestFitMode.BestFit;
                // Must follow the field name assignments, since the layout reads _nameField and
                // _idField.
                LookupEditGridDisplayLoad();
                // The glyph button is added only for activities with image display on;
                // EditDisplayImage and the edit-value handler skip their work while it is null.
                if (_entityType == garsaTra.Controls.EntityType.Activity && _activityImageDisplay) {
                    LookupEditImageDisplayLoad();
                }
                grdlev.Columns.View.OptionsFilter.AllowFilterEditor = false;

            }
        }
        //Curtaining Call
        public void CurtainCostCodes(Guid Guid) {
            ((garsaTra.ICurtainingList)_entityList).LoadSelectionList(Guid, false);
            // Replaces the bound table with the reloaded one; the current selection is then
            // checked against it.
            _dataSource = _entityList.DataTable;
            grdle.Properties.DataSource = _dataSource;
            // Same key name as the field _valueMember, computed again here.
            string _valueMember = string.Format("{0}GUID", _entityType.ToString());
            bool found = false;
            // Compared as text with each row's key value, both being Guid strings.
            string filter =  this.SelectedValue.ToString();
            for(int i=0; i< _entityList.DataTable.Rows.Count; i++){
                if (filter == _entityList.DataTable.Rows[i][_valueMember].ToString()) {
                    found = true;
                    break;
                }
            }
            // If the current selection is not in the narrowed list, the first row is chosen. An
            // empty list leaves no entity selected.
            if (!found) {
                SelectedValueSet(_entityList.DataTable.Rows.Count > 0 ? new Guid(_entityList.DataTable.Rows[0][_valueMember].ToString()) : Guid.Empty);
            }
        }


        /// <summary>
        /// Guarded by the null check, so repeated loads add at most one button. Its width is two
        /// thirds of the editor height, e.g. 20 - 20/3 = 20 - 6 = 14.
        /// </summary>
        private void LookupEditImageDisplayLoad() {
            if (_imageEntity == null) {
                _imageEntity = new EditorButton();
                _imageEntity.Appearance.BackColor = SystemColors.Window;
                _imageEntity.Appearance.BorderColor = SystemColors.Window;
                _imageEntity.Appearance.ForeColor = System.Drawing.Color.Transparent;
                _imageEntity.Kind = ButtonPredefines.Glyph;
                _imageEntity.Caption = "";
                _imageEntity.Width = grdle.Height - (grdle.Height / 3);
                _imageEntity.IsLeft = true;
                _imageEntity.ImageLocation = ImageLocation.MiddleCenter;
                _imageEntity.EnableImageTransparency = false;
                _imageEntity.IsDefaultButton = false;
                grdle.Properties.Buttons.Add(_imageEntity);
            }
        }

        /// <summary>
        /// Sets captions, bound fields and the display member of the two visible sorted columns.
        /// List1 and List2 are sorted ascending in that order, so the popup is ordered by whichever
        /// field column 0 gets.
        /// </summary>
        private void LookupEditGridDisplayLoad() {
            String myString = String.Empty;
            switch (_entityType) {
                case garsaTra.Controls.EntityType.Activity:
                    myString = garsaTra.EntityFramework.EntityDisplayNames.ActivityDisplayName();
                    break;
                case garsaTra.Controls.EntityType.Site:
                    myString = garsaTra.EntityFramework.EntityDisplayNames.SiteDisplayName();
                    break;
                default:
                    myString = garsaTra.EntityFramework.EntityDisplayNames.EmployeeDisplayName();
                    break;
            }

            // Before puts the ID first and shows the ID in the box; every other setting puts the
            // name first and shows the name.
            switch (_entityIDDisplay) {
                case EntityIDDisplay.Before:
                    grdlev.Columns[0].Caption = "ID";
                    grdlev.Columns[0].FieldName = _idField;
                    grdle.Properties.DisplayMember = _idField;
                    // A third of the editor width, e.g. 365 / 3 = 121 pixels with integer
                    // division.
                    grdlev.Columns[0].Width = grdle.Width / 3;
                    grdlev.Columns[1].Caption = myString;
                    // In activity image mode the name column stays unbound; grdlev_CustomDrawCell
                    // draws the square and the name from _nameField instead.
                    if (!(_entityType == garsaTra.Controls.EntityType.Activity && _activityImageDisplay)) {
                        grdlev.Columns[1].FieldName = _nameField;
                    }
                    break;
                default:
                    grdlev.Columns[0].Caption = myString;
                    if (!(_entityType == garsaTra.Controls.EntityType.Activity && _activityImageDisplay)) {
                        grdlev.Columns[0].FieldName = _nameField;
                    }
                    grdle.Properties.DisplayMember = _nameField;
                    grdlev.Columns[1].Caption = "ID";
                    grdlev.Columns[1].FieldName = _idField;
                    grdlev.Columns[1].Width = grdle.Width / 3;
                    // NoDisplay keeps the ID column in place but hides it, so the display text is
                    // the name alone.
                    if (_entityIDDisplay == EntityIDDisplay.NoDisplay) {
                        grdlev.Columns[1].Visible = false;
                    }
                    break;
            }
        }

        private void grdlev_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e) {
            // Matches the column by its caption "Cost Code", not by field, so it only fires when
            // the activity display name yields that caption.
            if (e.Column.Caption == "Cost Code" && _entityType == garsaTra.Controls.EntityType.Activity && _activityImageDisplay) {
                Rectangle bounds = e.Bounds;
                int myColor = _activityDefaultColor;
                try {
                    if (grdlev.GetDataRow(e.RowHandle)["Color"] != null && grdlev.GetDataRow(e.RowHandle)["Color"].ToString().Length > 0) {
                        myColor = Convert.ToInt32(grdlev.GetDataRow(e.RowHandle)["Color"].ToString());
                    }
                    Bitmap myBitmap = garsaTra.Common.Images.CreateColoredSquare(_colors, myColor);
                    // The square's top is placed 8 pixels above the cell's vertical middle.
                    e.Graphics.DrawImage(myBitmap, e.Bounds.Left, e.Bounds.Top + (e.Bounds.Bottom - e.Bounds.Top) / 2 - 8);
                    // The text begins 2 pixels past the square and is centred using the font
                    // height.
                    RectangleF drawRect = new RectangleF(bounds.Left + myBitmap.Width + 2, bounds.Top + (bounds.Bottom - bounds.Top) / 2 - e.Appearance.Font.Height / 2, bounds.Width - (myBitmap.Width + 2), bounds.Height);
                    // Any drawing or data failure is swallowed, and the cell is still marked
                    // handled, so the default text never draws on top.
                    e.Graphics.DrawString(grdlev.GetDataRow(e.RowHandle)[_nameField].ToString().Trim().Replace("<All>","<None>"), e.Appearance.Font, new SolidBrush(e.Appearance.ForeColor), drawRect);
                } catch {}
                e.Handled = true;
            }
        }

        /// <summary>
        /// Looks up the row by key; when the edit value is empty it uses the focused grid row. A
        /// null edit value throws and is swallowed, leaving the default text.
        /// </summary>
        private void grdle_CustomDisplayText(object sender, CustomDisplayTextEventArgs e) {
            GridLookUpEdit myEdit = sender as GridLookUpEdit;
            DataRow focusedDataRow = null;
            try {
                if (myEdit.EditValue.ToString() != string.Empty) {
                    focusedDataRow = _dataSource.Rows.Find(myEdit.EditValue);
                } else {
                    focusedDataRow = myEdit.Properties.View.GetFocusedDataRow();
                }
                if (focusedDataRow != null) {
                    e.DisplayText = CustomEditDisplay(focusedDataRow);
                }
            } catch { }
        }

        /// <summary>
        /// Formats a row with the same rules as CustomEditDisplay; an empty string results for a
        /// null row.
        /// </summary>
        private string CustomGridEditDisplay(DataRow GridRow) {
            var myString = string.Empty;
            if (GridRow != null) {
                switch (_entityIDDisplay) {
                    case EntityIDDisplay.Before:
                        // The separator appears only when the ID is non-blank: ID "17" and name
                        // "Pump" give "17 - Pump", a blank ID gives just "Pump".
                        myString = string.Format("{0}{1}{2}", GridRow[_idField], (GridRow[_idField].ToString().Trim().Length > 0) ? " - " : "", GridRow[_nameField]);
                        break;
                    case EntityIDDisplay.After:
                        myString = string.Format("{0}{1}{2}", GridRow[_nameField], (GridRow[_idField].ToString().Trim().Length > 0) ? " - " : "", GridRow[_idField]);
                        break;
                    default:
                        myString = string.Format("{0}", GridRow[_nameField]);
                        break;
                }
            }
            return myString.Replace("<All>", "<None>");
        }

        /// <summary>
        /// Builds the box text from a row. After reverses the order, e.g. "Pump - 17", and
        /// NoDisplay gives just the name; "&lt;All&gt;" is rewritten as "&lt;None&gt;".
        /// </summary>
        private string CustomEditDisplay(DataRow GridRow) {
            var myString = string.Empty;
            if (GridRow != null) {
                switch (_entityIDDisplay) {
                    case EntityIDDisplay.Before:
                        myString = string.Format("{0}{1}{2}", GridRow[_idField], (GridRow[_idField].ToString().Trim().Length > 0) ? " - " : "", GridRow[_nameField]);
                        break;
                    case EntityIDDisplay.After:
                        myString = string.Format("{0}{1}{2}", GridRow[_nameField], (GridRow[_idField].ToString().Trim().Length > 0) ? " - " : "", GridRow[_idField]);
                        break;
                    default:
                        myString = string.Format("{0}", GridRow[_nameField]);
                        break;
                }
            }
            return myString.Replace("<All>", "<None>");
        }

        /// <summary>
        /// Colour 0 is treated as unset and replaced by black; the bitmap is applied only when the
        /// button exists.
        /// </summary>
        private void EditDisplayImage(int Color) {
            if (_entityType == garsaTra.Controls.EntityType.Activity && _activityImageDisplay && _imageEntity != null) {
                if (Color == 0) {
                    Color = _activityDefaultColor;
                }
                Bitmap myImage = garsaTra.Common.Images.CreateColoredSquare(_colors, Color);
                if (myImage != null) {
                    _imageEntity.Image = myImage;
                }
            }
        }
        #endregion

        /// <summary>
        /// Sizes the popup from the editor width each time it opens, e.g. width 365 gives 361 x
        /// 182, with columns fitted to that width.
        /// </summary>
        private void grdle_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e) {
            
            var edit = (GridLookUpEdit)sender;
            RepositoryItemGridLookUpEdit properties = edit.Properties;
            properties.PopupFormSize = new Size(grdle.Width - 4, grdle.Width / 2);
            properties.PopupFormMinSize = new Size(grdle.Width - 4,grdle.Width / 2);
            properties.View.OptionsView.ColumnAutoWidth = true;
        }

        /// <summary>
        /// Resolves the row that fits the new value and sets the activity colour button from it,
        /// then raises SelectedItemChanged through grdlev_SelectionChanged.
        /// </summary>
        private void grdle_EditValueChanged(object sender, EventArgs e) {
            GridLookUpEdit grdle = sender as GridLookUpEdit;
            DataRow focusedDataRow = null;
            focusedDataRow = _dataSource.Rows.Find(grdle.EditValue);
            // When the user is not typing in the editor, the value is found by key first.
            if (!grdle.IsEditorActive) {
                focusedDataRow = _dataSource.Rows.Find(grdle.EditValue);
                if (focusedDataRow == null) {
                    // A value not found by key falls back to the focused row when its handle is
                    // above 0, otherwise to the previous non-empty value, which is also written
                    // back into the editor.
                    if (grdle.Properties.View.FocusedRowHandle > 0) {
                        focusedDataRow = grdle.Properties.View.GetDataRow(grdle.Properties.View.FocusedRowHandle);
                    } else if (grdle.OldEditValue != null && grdle.OldEditValue.ToString() != string.Empty) {
                        focusedDataRow = _dataSource.Rows.Find(grdle.OldEditValue);
                        grdle.EditValue = grdle.OldEditValue;
                    } else {
                        focusedDataRow = grdle.Properties.View.GetDataRow(grdle.Properties.View.FocusedRowHandle);
                    }
                }
                
            } else {
                // While the editor is active, the focused popup row is used directly.
                focusedDataRow = grdle.Properties.View.GetDataRow(grdle.Properties.View.FocusedRowHandle);
            }
            if (_entityType == garsaTra.Controls.EntityType.Activity && _activityImageDisplay && _imageEntity != null) {
                try {
                    if (focusedDataRow != null && focusedDataRow["Color"] != null && focusedDataRow["Color"].ToString().Length > 0) {
                        // Deferred with BeginInvoke so the button image is set after the current
                        // event finishes. The cast requires the Color column to hold an int; a
                        // failure is caught.
                        BeginInvoke(new MethodInvoker(() => EditDisplayImage((int)focusedDataRow["Color"])));
                    } else {
                        BeginInvoke(new MethodInvoker(() => EditDisplayImage(_activityDefaultColor)));
                    }
                } catch {}
            }
            // The EventArgs are passed with an as cast to SelectionChangedEventArgs, so plain
            // EventArgs arrive as null.
            grdlev_SelectionChanged(sender, e as SelectionChangedEventArgs);
        }

        /// <summary>
        /// The bound DataTable is disposed here along with the designer components.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                if (_dataSource != null) {
                    _dataSource.Dispose();
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void grdlev_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e) {
            // Matches the column whose caption is the display form of the entity type, with
            // underscores shown as spaces.
            if (_addAll && e.Column.Caption == ((garsaTra.Controls.EntityTypeDisplay)_entityType).ToString().Replace("_", " ")) {
                e.DisplayText = e.DisplayText.Replace("<All>", "<None>");
            }
        }

        private void grdlev_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Clears _changed, then sets it only when a subscriber exists, so Changed reports
            // whether the event was raised.
            if (!_load) {
                _changed = false;
                if (SelectedItemChanged != null) {
                    _changed = true;
                    SelectedItemChanged(this, e);
                }
            }
        }

        private void grdle_CloseUp(object sender, CloseUpEventArgs e) {
            // For any non-Normal close, typed text is matched exactly against the name field;
            // single quotes are doubled for the Select filter syntax.
            if (e.CloseMode != PopupCloseMode.Normal){
                GridLookUpEdit edit = sender as GridLookUpEdit;
                if (edit != null && edit.Text.Length > 0){
                    DataRow[] foundRows = null;
                    foundRows = _dataSource.Select(string.Format("{0}='{1}'", _nameField, edit.Text.Trim().Replace("'", "''")));
                    if (foundRows != null && foundRows.Length > 0){
                        e.Value = new Guid(foundRows[0][string.Format("{0}GUID", _entityType.ToString())].ToString());
                    }
                    foundRows = null;
                    // The value is accepted even without a match, leaving e.Value as it was.
                    e.AcceptValue = true;
                }
            }
        }

        private void grdle_ProcessNewValue(object sender, ProcessNewValueEventArgs e) {
            _changed = false;
            var myEdit = sender as GridLookUpEdit;
            // Marks a change only when the entered display value differs from the editor's current
            // text.
            if (e.DisplayValue.ToString() != myEdit.Text) {
                _changed = true;
            }
        }

        /// <summary>
        /// Runs whenever the popup opens an in-place editor and swaps in the empty menu.
        /// </summary>
        private void grdlev_ShownEditor(object sender, EventArgs e) {
            var myView = sender as GridView;
            myView.ActiveEditor.ContextMenu = emptyMenu;
        }

        /// <summary>
        /// Deferred so the selection is cleared after the editor finishes its own leave handling.
        /// </summary>
        private void grdle_Leave(object sender, EventArgs e) {
            grdle.BeginInvoke(new MethodInvoker(() => grdle.SelectionLength = 0));
        }

        /// <summary>
        /// Deferred so selecting the whole text happens after the editor's own focus handling,
        /// which could reset it.
        /// </summary>
        private void grdle_Enter(object sender, EventArgs e) {
            grdle.BeginInvoke(new MethodInvoker(() => {
                    grdle.SelectionLength = grdle.Text.Length;
                    grdle.SelectionStart = 0;
                }
            ));
        }

        /// <summary>
        /// Entering the user control passes focus straight to the lookup editor.
        /// </summary>
        private void EntityLookupList_Enter(object sender, EventArgs e) {
            grdle.Focus();
        }

        /// <summary>
        /// Overrides Home and End in the edit box; other keys pass through.
        /// </summary>
        private void grdle_KeyDown(object sender, KeyEventArgs e) {
            switch (e.KeyCode) {
                // Shift+End selects all of the text; End alone drops the selection and puts the
                // caret at the end.
                case Keys.End:
                    if (e.Shift) {
                        grdle.SelectionLength = grdle.Text.Length;
                        grdle.SelectionStart = 0;
                    } else {
                        grdle.SelectionLength = 0;
                        grdle.SelectionStart = grdle.Text.Length + 1;
                    }
                    break;
                // Shift+Home drops the selection and moves the caret to the end; Home alone moves
                // it to the start.
                case Keys.Home:
                    if (e.Shift) {
                        grdle.SelectionLength = 0;
                        grdle.SelectionStart = grdle.Text.Length;
                    } else {
                        grdle.SelectionLength = 0;
                        grdle.SelectionStart = 0;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// When this flag is true, each key press moves the caret to the end of the text.
        /// </summary>
        private bool keyPress = false;
        private void grdle_KeyPress(object sender, KeyPressEventArgs e) {
            if (keyPress) {
                grdle.SelectionStart = grdle.Text.Length + 1;
            }
        }
        /// <summary>
        /// Keys in the popup grid get the same Home and End handling, applied to the edit box.
        /// </summary>
        private void grdlev_KeyDown(object sender, KeyEventArgs e) {
            grdle_KeyDown(sender, e);
        }
    }
}
