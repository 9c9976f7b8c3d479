// Stands in for DevExpress.XtraGrid.Views.Base, .Views.Grid, .Views.Grid.ViewInfo and .Views.Layout(.ViewInfo): the
// views that hold a grid's columns, rows (filtered, found and sorted), focus, unbound values, formatting and events.
// GridControl shows them in a DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Data.Async.Helpers;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
    public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }
        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }

    /// <summary>Asks for (IsGetData) or hands over (IsSetData) the value of an unbound column in one list row.</summary>
    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, int rowHandle, object value, bool isGetData)
        {
            Column = column; ListSourceRowIndex = listSourceRowIndex; RowHandle = rowHandle; Value = value; IsGetData = isGetData;
        }
        public GridColumn Column { get; private set; }
        public int ListSourceRowIndex { get; private set; }
        public int RowHandle { get; private set; }
        public bool IsGetData { get; private set; }
        public bool IsSetData { get { return !IsGetData; } }
        public object Value { get; set; }
    }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, object value, string displayText, int listSourceRowIndex)
        {
            Column = column; Value = value; DisplayText = displayText; ListSourceRowIndex = listSourceRowIndex;
        }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
        public int ListSourceRowIndex { get; private set; }
        public string DisplayText { get; set; }
    }

    public class CustomDrawEventArgs : EventArgs
    {
        public Graphics Graphics { get { return Cache.Graphics; } }
        public GraphicsCache Cache { get; internal set; }
        public Rectangle Bounds { get; internal set; }
        public AppearanceObject Appearance { get; internal set; }
        public bool Handled { get; set; }
    }

    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        public int RowHandle { get; internal set; }
        public GridColumn Column { get; internal set; }
        public object CellValue { get; internal set; }
        public string DisplayText { get; set; }
    }

    public class RowObjectCustomDrawEventArgs : CustomDrawEventArgs
    {
        public int RowHandle { get; internal set; }
        public ObjectInfoArgs Info { get; internal set; }
        public ObjectPainter Painter { get; internal set; }
    }

    public class InvalidRowExceptionEventArgs : EventArgs
    {
        public InvalidRowExceptionEventArgs(int rowHandle, object row, Exception exception)
        {
            RowHandle = rowHandle; Row = row; Exception = exception; ErrorText = exception.Message;
        }
        public int RowHandle { get; private set; }
        public object Row { get; private set; }
        public Exception Exception { get; private set; }
        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; } = ExceptionMode.DisplayError;
    }

    public class ColumnViewOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowAddRows { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowDeleteRows { get; set; } = DefaultBoolean.Default;
        public bool AllowIncrementalSearch { get; set; }
    }

    public class ColumnViewOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool EnableAppearanceHideSelection { get; set; } = true;
        public bool MultiSelect { get; set; }
        public bool UseIndicatorForSelection { get; set; } = true;
    }

    public class ColumnViewOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class ColumnViewOptionsFind
    {
        public FindMode FindMode { get; set; }
        public bool ShowCloseButton { get; set; } = true;
        public bool AlwaysVisible { get; set; }
        public bool ClearFindOnClose { get; set; } = true;
    }

    public class ViewCollection : Utils.ListCollection<BaseView>
    {
    }

    /// <summary>A view of the data of its GridControl.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl _gridControl;
        internal int UpdateCount;
        internal bool Initializing;

        public string Name { get; set; } = string.Empty;
        public object Tag { get; set; }

        public GridControl GridControl
        {
            get { return _gridControl; }
            set
            {
                if (_gridControl == value) return;
                _gridControl = value;
                if (value != null)
                {
                    if (!value.ViewCollection.Contains(this)) value.ViewCollection.Add(this);
                    if (value.MainView == null) value.MainView = this;
                }
                OnDataSourceChanged();
            }
        }

        public object DataSource { get { return _gridControl == null ? null : _gridControl.DataSource; } }

        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseDown;
        public event KeyEventHandler KeyDown;

        internal void RaiseClick(EventArgs e) { Click?.Invoke(this, e); }
        internal void RaiseDoubleClick(EventArgs e) { DoubleClick?.Invoke(this, e); }
        internal void RaiseMouseDown(MouseEventArgs e) { MouseDown?.Invoke(this, e); }
        internal void RaiseKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }

        public virtual void BeginInit() { Initializing = true; }
        public virtual void EndInit() { Initializing = false; RefreshLayout(); }

        public void BeginUpdate() { UpdateCount++; }

        public void EndUpdate()
        {
            if (UpdateCount > 0) UpdateCount--;
            if (UpdateCount == 0) RefreshLayout();
        }

        /// <summary>Shows the columns and rows again after a batch of changes.</summary>
        internal virtual void RefreshLayout() { RefreshData(); }

        /// <summary>Reads the rows again from the data source and shows them.</summary>
        public abstract void RefreshData();

        internal virtual void OnDataSourceChanged() { RefreshData(); }
    }

    /// <summary>The rows and columns of a view: what each cell holds, which rows show, in what order, and which has the focus.</summary>
    public class ColumnView : BaseView
    {
        private IList _source = new object[0];
        private List<int> _rows;
        private Dictionary<int, int> _handleOf;
        private int _focused = GridControl.InvalidRowHandle;
        private string _activeFilter = string.Empty, _findText = string.Empty;
        private bool _activeFilterEnabled = true;

        public ColumnView()
        {
            Columns = new GridColumnCollection(this);
            SortInfo = new GridColumnSortInfoCollection(this);
        }

        public GridColumnCollection Columns { get; private set; }
        internal List<GridColumn> VisibleColumns { get; } = new List<GridColumn>();
        public GridColumnSortInfoCollection SortInfo { get; private set; }
        public StyleFormatConditionCollection FormatConditions { get; } = new StyleFormatConditionCollection();
        public ColumnViewOptionsBehavior OptionsBehavior { get; } = new ColumnViewOptionsBehavior();
        public ColumnViewOptionsSelection OptionsSelection { get; } = new ColumnViewOptionsSelection();
        public ColumnViewOptionsFilter OptionsFilter { get; } = new ColumnViewOptionsFilter();
        public ColumnViewOptionsFind OptionsFind { get; } = new ColumnViewOptionsFind();

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event EventHandler ColumnFilterChanged;
        public event EventHandler ShownEditor;
        public event SelectionChangedEventHandler SelectionChanged;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event EventHandler AsyncCompleted;

        internal bool HasCustomDrawCell { get { return CustomDrawCell != null; } }
        internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) { CustomDrawCell?.Invoke(this, e); }
        internal void RaiseShownEditor() { ShownEditor?.Invoke(this, EventArgs.Empty); }
        internal void RaiseSelectionChanged(int row) { if (OptionsSelection.MultiSelect) SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(row)); }

        internal IEnumerable<GridColumn> SortedColumns
        {
            get { return Columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex).ToList(); }
        }

        internal void RenumberSort(GridColumn changed)
        {
            var list = Columns.Where(c => c != changed && c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex).ToList();
            if (changed.SortOrder != ColumnSortOrder.None) list.Insert(Math.Min(Math.Max(changed.SortIndex, 0), list.Count), changed);
            for (var i = 0; i < list.Count; i++) list[i].SetSort(i, list[i].SortOrder);
        }

        public void ClearSorting()
        {
            foreach (var c in Columns) c.SetSort(-1, ColumnSortOrder.None);
            RefreshData();
        }

        internal void OnColumnChanged(bool data)
        {
            if (data) _rows = null;
            if (UpdateCount == 0 && !Initializing) GridControl?.ShowView(this, true);
        }

        /// <summary>The list rows in the order shown: filtered by ActiveFilterString and the find text, then sorted.</summary>
        internal List<int> Rows
        {
            get
            {
                if (_rows == null) Load();
                return _rows;
            }
        }

        private void Load()
        {
            _source = GridControl != null ? GridControl.GetList() : new object[0];
            _handleOf = null;
            // While the rows are worked out, handles are list indices (callers of the unbound-data event read by handle).
            _rows = Enumerable.Range(0, _source.Count).ToList();
            IEnumerable<int> rows = Enumerable.Range(0, _source.Count);
            if (_activeFilterEnabled && !string.IsNullOrWhiteSpace(_activeFilter))
            {
                var filter = _activeFilter;
                rows = rows.Where(i => Criteria.IsTrue(filter, name => GetListValue(i, name)));
            }
            if (!string.IsNullOrWhiteSpace(_findText))
            {
                var words = _findText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var shown = VisibleColumns.ToList();
                rows = rows.Where(i => words.All(w => shown.Any(c =>
                    GetListDisplayText(i, c).IndexOf(w, StringComparison.CurrentCultureIgnoreCase) >= 0)));
            }
            var sort = SortedColumns.ToList();
            var list = rows.ToList();
            if (sort.Count > 0)
            {
                var keys = list.ToDictionary(i => i, i => sort.Select(c => c.SortMode == ColumnSortMode.DisplayText
                    ? (object)GetListDisplayText(i, c) : GetListValue(i, c.FieldName)).ToArray());
                list = list.OrderBy(i => i, Comparer<int>.Create((a, b) =>
                {
                    for (var k = 0; k < sort.Count; k++)
                    {
                        var c = Criteria.Compare(keys[a][k], keys[b][k]);
                        if (c != 0) return sort[k].SortOrder == ColumnSortOrder.Descending ? -c : c;
                    }
                    return 0;
                })).ToList();
            }
            if (GridControl?.DataSource is Data.Linq.LinqSourceBase)
            {
                // Server mode: the source hands over its rows already filtered and sorted, so list index and handle agree.
                var ordered = new ArrayList();
                foreach (var i in list) ordered.Add(_source[i]);
                _source = ordered;
                list = Enumerable.Range(0, ordered.Count).ToList();
            }
            _rows = list;
            _handleOf = new Dictionary<int, int>();
            for (var h = 0; h < list.Count; h++) _handleOf[list[h]] = h;
            var prev = _focused;
            if (list.Count == 0) _focused = GridControl.InvalidRowHandle;
            else if (_focused < 0 || _focused >= list.Count) _focused = 0;
            if (prev != _focused) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, _focused));
        }

        public override void RefreshData()
        {
            _rows = null;
            GridControl?.ResetList();
            if (UpdateCount == 0 && !Initializing) GridControl?.ShowView(this, false);
        }

        internal override void RefreshLayout()
        {
            _rows = null;
            GridControl?.ResetList();
            if (UpdateCount == 0 && !Initializing) GridControl?.ShowView(this, true);
        }

        internal override void OnDataSourceChanged()
        {
            base.OnDataSourceChanged();
            // Raised at once when such a source is set, whereas DevExpress raises it after its
            // background load ends.
            if (GridControl?.DataSource is Data.Linq.EntityInstantFeedbackSource) AsyncCompleted?.Invoke(this, EventArgs.Empty);
        }

        public int RowCount { get { return Rows.Count; } }
        public int DataRowCount { get { return Rows.Count; } }

        public bool IsValidRowHandle(int rowHandle) { return rowHandle >= 0 && rowHandle < Rows.Count; }

        public int GetDataSourceRowIndex(int rowHandle) { return IsValidRowHandle(rowHandle) ? Rows[rowHandle] : -1; }

        public object GetRow(int rowHandle) { return IsValidRowHandle(rowHandle) ? _source[Rows[rowHandle]] : null; }

        public object GetFocusedRow() { return GetRow(FocusedRowHandle); }

        public DataRow GetDataRow(int rowHandle)
        {
            var row = GetRow(rowHandle);
            return row is DataRowView ? ((DataRowView)row).Row : row as DataRow;
        }

        public DataRow GetFocusedDataRow() { return GetDataRow(FocusedRowHandle); }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            return IsValidRowHandle(rowHandle) ? GetListValue(Rows[rowHandle], fieldName) : null;
        }

        public object GetRowCellValue(int rowHandle, GridColumn column) { return GetRowCellValue(rowHandle, column.FieldName); }

        /// <summary>The value of a field in a row of the data source, found by its list index (not its handle).</summary>
        public object GetListSourceRowCellValue(int listSourceRowIndex, string fieldName)
        {
            var rows = Rows;
            return GetListValue(listSourceRowIndex, fieldName);
        }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            return IsValidRowHandle(rowHandle) ? GetListDisplayText(Rows[rowHandle], column) : string.Empty;
        }

        /// <summary>The first shown row whose field holds the value, else GridControl.InvalidRowHandle.</summary>
        public int LocateByValue(string fieldName, object value)
        {
            for (var h = 0; h < Rows.Count; h++)
            {
                if (Criteria.Compare(GetListValue(Rows[h], fieldName), value) == 0) return h;
            }
            return GridControl.InvalidRowHandle;
        }

        public int FocusedRowHandle
        {
            get { var rows = Rows; return _focused; }
            set
            {
                var handle = IsValidRowHandle(value) ? value : GridControl.InvalidRowHandle;
                if (handle == _focused) return;
                var prev = _focused;
                _focused = handle;
                GridControl?.ShowFocus(this);
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, handle));
            }
        }

        public string ActiveFilterString
        {
            get { return _activeFilter; }
            set { _activeFilter = value ?? string.Empty; OnFilterChanged(); }
        }

        /// <summary>False leaves ActiveFilterString unapplied.</summary>
        public bool ActiveFilterEnabled
        {
            get { return _activeFilterEnabled; }
            set { _activeFilterEnabled = value; OnFilterChanged(); }
        }

        public string FindFilterText
        {
            get { return _findText; }
            set
            {
                if ((value ?? string.Empty) == _findText) return;
                _findText = value ?? string.Empty;
                OnFilterChanged();
            }
        }

        private void OnFilterChanged()
        {
            _rows = null;
            if (UpdateCount == 0 && !Initializing) GridControl?.ShowView(this, false);
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The editor open in a cell, if any.</summary>
        public Control ActiveEditor { get { return GridControl?.ActiveEditor; } }

        public void CloseEditor() { GridControl?.Grid.EndEdit(); }

        public bool PostEditor() { return GridControl == null || GridControl.Pushing || GridControl.Grid.CommitEdit(DataGridViewDataErrorContexts.Commit); }

        public bool UpdateCurrentRow()
        {
            CloseEditor();
            GridControl?.Grid.Invalidate();
            return true;
        }

        /// <summary>Widens each shown column to its content (once the grid is on screen; before that there is nothing to measure).</summary>
        public void BestFitColumns()
        {
            // Widths come from the cells now displayed, and BestFitMaxRowCount is never read,
            // whereas DevExpress measures rows up to that count.
            var grid = GridControl?.Grid;
            if (grid == null || !grid.IsHandleCreated) return;
            foreach (DataGridViewColumn c in grid.Columns)
            {
                var column = c.Tag as GridColumn;
                if (column != null) column.Width = c.GetPreferredWidth(DataGridViewAutoSizeColumnMode.DisplayedCells, true);
            }
        }

        internal int HandleOf(int listIndex)
        {
            int h;
            return _handleOf != null && _handleOf.TryGetValue(listIndex, out h) ? h : listIndex;
        }

        /// <summary>The value of a field in a list row: an unbound column's value, else the row's field or property.</summary>
        internal object GetListValue(int listIndex, string fieldName)
        {
            if (listIndex < 0 || listIndex >= _source.Count || string.IsNullOrEmpty(fieldName)) return null;
            var column = Columns.ColumnByFieldName(fieldName);
            object value;
            if (column != null && column.IsUnbound)
            {
                if (!string.IsNullOrEmpty(column.UnboundExpression))
                {
                    return Criteria.Evaluate(column.UnboundExpression, n => n.Equals(column.FieldName, StringComparison.OrdinalIgnoreCase)
                        ? GetFieldValue(_source[listIndex], n) : GetListValue(listIndex, n));
                }
                // An unbound column named after a field of the rows shows that field.
                if (TryGetFieldValue(_source[listIndex], fieldName, out value)) return value;
                var e = new CustomColumnDataEventArgs(column, listIndex, HandleOf(listIndex), null, true);
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            return GetFieldValue(_source[listIndex], fieldName);
        }

        internal static object GetFieldValue(object row, string fieldName)
        {
            object value;
            TryGetFieldValue(row, fieldName, out value);
            return value;
        }

        /// <summary>The value of a field (a DataRow column or a property) of a row; false when the row has no such field.</summary>
        internal static bool TryGetFieldValue(object row, string fieldName, out object value)
        {
            value = null;
            if (row == null || string.IsNullOrEmpty(fieldName)) return false;
            var proxy = row as ReadonlyThreadSafeProxyForObjectFromAnotherThread;
            if (proxy != null) row = proxy.OriginalRow;
            if (row is DataRowView) row = ((DataRowView)row).Row;
            var dataRow = row as DataRow;
            if (dataRow != null)
            {
                if (!dataRow.Table.Columns.Contains(fieldName)) return false;
                if (dataRow.RowState == DataRowState.Deleted) return true;
                var v = dataRow[fieldName];
                value = v is DBNull ? null : v;
                return true;
            }
            var property = TypeDescriptor.GetProperties(row).Find(fieldName, true);
            if (property == null) return false;
            value = property.GetValue(row);
            return true;
        }

        internal static void SetFieldValue(object row, string fieldName, object value)
        {
            if (row is DataRowView) row = ((DataRowView)row).Row;
            var dataRow = row as DataRow;
            if (dataRow != null)
            {
                var column = dataRow.Table.Columns[fieldName];
                if (column == null) return;
                dataRow[column] = value == null || value is string && (string)value == string.Empty && column.DataType != typeof(string)
                    ? DBNull.Value : ConvertTo(value, column.DataType);
                return;
            }
            var property = TypeDescriptor.GetProperties(row).Find(fieldName, true);
            if (property != null && !property.IsReadOnly) property.SetValue(row, ConvertTo(value, property.PropertyType));
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string) return TypeDescriptor.GetConverter(target).ConvertFromString((string)value);
            if (target == typeof(bool) && value is CheckState) return (CheckState)value == CheckState.Checked;
            return Convert.ChangeType(value, target);
        }

        /// <summary>Writes a cell: the column's repository item may change or refuse the value first.</summary>
        internal void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (!IsValidRowHandle(rowHandle)) return;
            var listIndex = Rows[rowHandle];
            var item = column.ColumnEdit;
            if (item != null)
            {
                var changing = new ChangingEventArgs(GetListValue(listIndex, column.FieldName), value);
                item.RaiseEditValueChanging(changing);
                if (changing.Cancel) return;
                value = changing.NewValue;
            }
            object current;
            if (column.IsUnbound && !TryGetFieldValue(_source[listIndex], column.FieldName, out current))
            {
                if (string.IsNullOrEmpty(column.UnboundExpression))
                    CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, listIndex, rowHandle, value, false));
            }
            else
            {
                SetFieldValue(_source[listIndex], column.FieldName, value);
            }
            item?.RaiseEditValueChanged();
            (item as RepositoryItemCheckEdit)?.RaiseCheckedChanged();
        }

        /// <summary>The text a cell shows: its lookup text or formatted value, as CustomColumnDisplayText leaves it.</summary>
        internal string GetListDisplayText(int listIndex, GridColumn column)
        {
            var value = GetListValue(listIndex, column.FieldName);
            string text;
            var lookup = column.ColumnEdit as RepositoryItemLookUpEditBase;
            if (lookup != null) text = lookup.GetDisplayText(value);
            else text = column.DisplayFormat.Format(value);
            if (CustomColumnDisplayText == null) return text;
            var e = new CustomColumnDisplayTextEventArgs(column, value, text, listIndex);
            CustomColumnDisplayText(this, e);
            return e.DisplayText ?? string.Empty;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);
    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; }
        public int RowHandle { get; private set; }
        public bool Handled { get; set; }
    }

    public class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
        public int RowHandle { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridHitInfo hitInfo) { HitInfo = hitInfo; }
        public GridHitInfo HitInfo { get; private set; }
        public bool Allow { get; set; } = true;
    }

    public class ColumnHeaderCustomDrawEventArgs : CustomDrawEventArgs
    {
        public GridColumn Column { get; internal set; }
        public GridColumnInfoArgs Info { get; internal set; }
        public Utils.Drawing.ObjectPainter Painter { get; internal set; }
    }

    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public DefaultBoolean ShowHorizontalLines { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean ShowVerticalLines { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean ShowPreviewRowLines { get; set; } = DefaultBoolean.Default;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool ShowPreview { get; set; }
        public bool AutoCalcPreviewLineCount { get; set; }
        public bool ColumnAutoWidth { get; set; } = true;
        public GroupFooterShowMode GroupFooterShowMode { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
        public bool ShowGroupExpandCollapseButtons { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowColumnResizing { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
        public bool ShowDateTimeGroupIntervalItems { get; set; } = true;
        public bool ShowGroupSortSummaryItems { get; set; } = true;
    }

    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject Preview { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
    }

    /// <summary>A table view: rows under column headers, with a find panel, previews and the grid's mouse events.</summary>
    public class GridView : ColumnView
    {
        private bool _findPanelVisible;
        private int _rowHeight = -1;

        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();

        public int RowHeight { get { return _rowHeight; } set { _rowHeight = value; OnColumnChanged(false); } }
        public string PreviewFieldName { get; set; } = string.Empty;
        public int PreviewIndent { get; set; } = -1;
        public int ColumnPanelRowHeight { get; set; } = -1;
        public int RowSeparatorHeight { get; set; }
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public int BestFitMaxRowCount { get; set; } = -1;
        /// <summary>An ImageList whose images column headers show by ImageIndex.</summary>
        public object Images { get; set; }
        public GridColumn PressedColumn { get; internal set; }

        public event RowObjectCustomDrawEventHandler CustomDrawRowPreview;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
        public event RowClickEventHandler RowClick;
        public event RowStyleEventHandler RowStyle;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event InvalidRowExceptionEventHandler InvalidRowException;

        internal bool HasCustomDrawColumnHeader { get { return CustomDrawColumnHeader != null; } }
        internal void RaiseCustomDrawColumnHeader(ColumnHeaderCustomDrawEventArgs e) { CustomDrawColumnHeader?.Invoke(this, e); }
        internal void RaiseCustomDrawRowPreview(RowObjectCustomDrawEventArgs e) { CustomDrawRowPreview?.Invoke(this, e); }
        internal void RaiseRowClick(RowClickEventArgs e) { RowClick?.Invoke(this, e); }
        internal bool RaisePopupMenuShowing(PopupMenuShowingEventArgs e) { PopupMenuShowing?.Invoke(this, e); return e.Allow; }

        /// <summary>Reports a failed cell write as ExceptionMode says: a message, nothing, or the exception itself.</summary>
        internal void RaiseInvalidRowException(int rowHandle, Exception exception)
        {
            var e = new InvalidRowExceptionEventArgs(rowHandle, GetRow(rowHandle), exception);
            InvalidRowException?.Invoke(this, e);
            switch (e.ExceptionMode)
            {
                case ExceptionMode.DisplayError:
                    MessageBox.Show(GridControl?.FindForm(), e.ErrorText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case ExceptionMode.ThrowException:
                    throw exception;
            }
        }

        public bool FindPanelVisible
        {
            get { return _findPanelVisible || OptionsFind.AlwaysVisible; }
            set { _findPanelVisible = value; GridControl?.ShowFindPanel(); }
        }

        /// <summary>Grouping is not set by any caller: every row is a data row with no child rows.</summary>
        public bool IsGroupRow(int rowHandle) { return false; }
        public int GetChildRowCount(int rowHandle) { return 0; }
        public int GetChildRowHandle(int rowHandle, int childIndex) { return GridControl.InvalidRowHandle; }

        /// <summary>Called as the mouse moves onto a row: in a drop-down the row under the mouse takes the focus.</summary>
        protected virtual void OnRowMouseEnter(int rowHandle)
        {
            if (GridControl != null && GridControl.Parent is XtraEditors.Popup.PopupBaseForm) FocusedRowHandle = rowHandle;
        }

        internal void RaiseRowMouseEnter(int rowHandle) { OnRowMouseEnter(rowHandle); }

        public void MakeRowVisible(int rowHandle) { GridControl?.MakeRowVisible(rowHandle); }

        public GridHitInfo CalcHitInfo(Point point) { return GridControl != null ? GridControl.CalcHitInfo(point) : new GridHitInfo(); }

        /// <summary>
        /// A new view info is built on each call here, whereas DevExpress hands back the view's own
        /// view info object.
        /// </summary>
        public Base.ViewInfo.BaseViewInfo GetViewInfo() { return new GridViewInfo(this); }

        /// <summary>The look of a row: row appearance, the format conditions that hold, selection, then RowStyle.</summary>
        internal AppearanceObject GetRowAppearance(int rowHandle, bool focusedControl)
        {
            var appearance = Appearance.Row.Clone();
            if (IsValidRowHandle(rowHandle))
            {
                var listIndex = Rows[rowHandle];
                foreach (var condition in FormatConditions)
                {
                    // Only Expression conditions are tried and any other kind is skipped, whereas
                    // DevExpress applies its other condition kinds too (Equal, Between and the
                    // like). An expression that Criteria cannot read counts as not holding, so a
                    // bad condition leaves the row's look unchanged.
                    if (condition.Condition != FormatConditionEnum.Expression || string.IsNullOrEmpty(condition.Expression)) continue;
                    bool holds;
                    try { holds = Criteria.IsTrue(condition.Expression, n => GetListValue(listIndex, n)); }
                    catch (FormatException) { holds = false; }
                    if (holds) appearance.Combine(condition.Appearance);
                }
                if (rowHandle == FocusedRowHandle)
                {
                    if (focusedControl || !OptionsSelection.EnableAppearanceHideSelection)
                        appearance.Combine(Appearance.FocusedRow.Options.UseBackColor ? Appearance.FocusedRow : Appearance.SelectedRow);
                    else appearance.Combine(Appearance.HideSelectionRow);
                }
                RowStyle?.Invoke(this, new RowStyleEventArgs(rowHandle, appearance));
            }
            return appearance;
        }

        public void SaveLayoutToXml(string xmlFile, OptionsLayoutBase options)
        {
            // The options argument is ignored, and only each column's name, field, caption,
            // visible index, width and sort are written, under a GridLayout root of this stub's
            // own shape. DevExpress saves much more of the view in its own layout format, so a
            // file from one cannot be restored by the other.
            var columns = new XElement("Columns", Columns.Select(c => new XElement("Column",
                new XAttribute("Name", c.Name ?? string.Empty), new XAttribute("FieldName", c.FieldName),
                new XAttribute("Caption", c.Caption), new XAttribute("VisibleIndex", c.VisibleIndex),
                new XAttribute("Width", c.Width), new XAttribute("SortIndex", c.SortIndex),
                new XAttribute("SortOrder", c.SortOrder))));
            new XDocument(new XElement("GridLayout", columns)).Save(xmlFile);
        }

        /// <summary>Puts back the columns of a saved layout (adding those the view lacks); no file leaves the view as it is.</summary>
        public void RestoreLayoutFromXml(string xmlFile, OptionsLayoutBase options)
        {
            if (!File.Exists(xmlFile)) return;
            // Reads only the shape that SaveLayoutToXml above writes, and ignores options.
            var saved = XDocument.Load(xmlFile).Root.Element("Columns").Elements("Column").ToList();
            BeginUpdate();
            try
            {
                var shown = new List<KeyValuePair<int, GridColumn>>();
                foreach (var x in saved)
                {
                    var name = (string)x.Attribute("Name");
                    var field = (string)x.Attribute("FieldName");
                    var column = Columns.FirstOrDefault(c => !string.IsNullOrEmpty(name) && c.Name == name) ?? Columns.ColumnByFieldName(field);
                    if (column == null) { column = new GridColumn { Name = name }; Columns.Add(column); }
                    column.FieldName = field;
                    column.Caption = (string)x.Attribute("Caption");
                    column.Width = (int)x.Attribute("Width");
                    column.SetSort((int)x.Attribute("SortIndex"), (ColumnSortOrder)Enum.Parse(typeof(ColumnSortOrder), (string)x.Attribute("SortOrder")));
                    var index = (int)x.Attribute("VisibleIndex");
                    if (index >= 0) shown.Add(new KeyValuePair<int, GridColumn>(index, column));
                }
                VisibleColumns.Clear();
                VisibleColumns.AddRange(shown.OrderBy(p => p.Key).Select(p => p.Value));
            }
            finally { EndUpdate(); }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class BaseViewInfo
    {
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, Column, ColumnEdge, RowCell, Row, RowIndicator, RowGroupButton, EmptyRow }

    /// <summary>What lies under a point of the grid.</summary>
    public class GridHitInfo
    {
        public GridHitTest HitTest { get; internal set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
        public bool InRow { get { return HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowGroupButton; } }
        public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
        public bool InColumn { get { return HitTest == GridHitTest.Column; } }
    }

    public class GridViewInfo : Base.ViewInfo.BaseViewInfo
    {
        private readonly GridView _view;

        internal GridViewInfo(GridView view) { _view = view; RowsInfo = new GridRowInfoCollection(view); }
        public GridRowInfoCollection RowsInfo { get; private set; }

        /// <summary>The drawn state of a row found by its handle, or null when the view has no such row.</summary>
        public GridRowInfo GetGridRowInfo(int rowHandle) { return _view.IsValidRowHandle(rowHandle) ? RowsInfo[rowHandle] : null; }
    }

    public class GridRowInfoCollection
    {
        private readonly GridView _view;

        internal GridRowInfoCollection(GridView view) { _view = view; }

        /// <summary>The drawn state of a row, found by its handle.</summary>
        public GridRowInfo this[int rowHandle]
        {
            // Any valid handle gets a row info built on the spot, with its appearance worked out
            // now, whether or not the row is on screen. In DevExpress, RowsInfo holds only the
            // rows currently drawn.
            get
            {
                var focused = _view.GridControl != null && _view.GridControl.ContainsFocus;
                return new GridRowInfo { RowHandle = rowHandle, Appearance = _view.GetRowAppearance(rowHandle, focused) };
            }
        }
    }

    public class GridRowInfo : Utils.Drawing.ObjectInfoArgs
    {
        public int RowHandle { get; internal set; }
        public AppearanceObject Appearance { get; internal set; }
    }

    public class GridGroupRowInfo : GridRowInfo
    {
        public string GroupText { get; set; } = string.Empty;
        public Rectangle ButtonBounds { get; internal set; }
    }

    /// <summary>A column header being drawn; its caption is drawn while InnerElements holds it.</summary>
    public class GridColumnInfoArgs : Utils.Drawing.ObjectInfoArgs
    {
        public GridColumn Column { get; internal set; }
        public List<object> InnerElements { get; } = new List<object>();
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    /// <summary>The card view: the code names only its namespace, so it is the grid view here.</summary>
    public class LayoutView : GridView
    {
    }
}

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
    public class LayoutViewInfo : GridViewInfo
    {
        internal LayoutViewInfo(LayoutView view) : base(view) { }
    }
}
