// Stands in for DevExpress.XtraGrid.Columns (grid columns, their options, collections and sort info) and the style
// format conditions of DevExpress.XtraGrid: the members the code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }
    public enum FormatConditionEnum { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }

    /// <summary>An appearance that applies to the rows for which Expression is true.</summary>
    public class StyleFormatCondition
    {
        /// <summary>
        /// This stub keeps only Condition and Expression and nothing here applies them.
        /// DevExpress's StyleFormatCondition also has Column, Value1, Value2 and ApplyToRow, and
        /// the view paints the matching cells or rows.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormatConditionEnum Condition { get; set; }
        public string Expression { get; set; }
    }

    public class StyleFormatConditionCollection : Utils.ListCollection<StyleFormatCondition>
    {
    }

}

namespace DevExpress.Utils
{
    /// <summary>A list that tells its owner when items come or go.</summary>
    public class ListCollection<T> : System.Collections.ObjectModel.Collection<T>
    {
        public event EventHandler CollectionChanged;

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); CollectionChanged?.Invoke(this, EventArgs.Empty); }

        public void AddRange(IEnumerable<T> items) { foreach (var i in items) Add(i); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowShowHide { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowGroup { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean AllowMerge { get; set; } = DefaultBoolean.Default;
        public bool ShowCaption { get; set; } = true;
        public bool AllowIncrementalSearch { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool TabStop { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
    }

    /// <summary>A column of a view: which field it shows, how, where and in what order.</summary>
    public class GridColumn : Component
    {
        private string _fieldName = string.Empty, _caption = string.Empty, _unboundExpression = string.Empty;
        private int _width = 75, _pendingVisibleIndex = -1, _sortIndex = -1;
        private bool _visible;
        private ColumnSortOrder _sortOrder;
        private RepositoryItem _columnEdit;
        private UnboundColumnType _unboundType;

        public GridColumn()
        {
            OptionsColumn = new OptionsColumn();
            OptionsFilter = new OptionsColumnFilter();
        }

        internal ColumnView OwnerView { get; set; }
        public ColumnView View { get { return OwnerView; } }

        public string Name { get; set; } = string.Empty;
        public string FieldName { get { return _fieldName; } set { _fieldName = value ?? string.Empty; Changed(true); } }
        public string Caption { get { return _caption; } set { _caption = value ?? string.Empty; Changed(false); } }
        public string GetTextCaption() { return string.IsNullOrEmpty(_caption) ? _fieldName : _caption; }

        public int Width { get { return _width; } set { _width = value; Changed(false); } }
        public int MinWidth { get; set; } = 20;
        public OptionsColumn OptionsColumn { get; private set; }
        public OptionsColumnFilter OptionsFilter { get; private set; }
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public StringAlignment ImageAlignment { get; set; }
        public int ImageIndex { get; set; } = -1;
        public ColumnSortMode SortMode { get; set; }

        public UnboundColumnType UnboundType { get { return _unboundType; } set { _unboundType = value; Changed(true); } }
        public string UnboundExpression { get { return _unboundExpression; } set { _unboundExpression = value ?? string.Empty; Changed(true); } }
        internal bool IsUnbound { get { return _unboundType != UnboundColumnType.Bound; } }

        public RepositoryItem ColumnEdit { get { return _columnEdit; } set { _columnEdit = value; Changed(false); } }

        /// <summary>Shown columns are those with a visible index; showing one puts it last.</summary>
        public bool Visible
        {
            get { return OwnerView != null ? OwnerView.VisibleColumns.Contains(this) : _visible; }
            set
            {
                _visible = value;
                if (OwnerView == null) return;
                if (value && !OwnerView.VisibleColumns.Contains(this)) OwnerView.VisibleColumns.Add(this);
                else if (!value) OwnerView.VisibleColumns.Remove(this);
                Changed(false);
            }
        }

        public int VisibleIndex
        {
            get { return OwnerView != null ? OwnerView.VisibleColumns.IndexOf(this) : (_visible ? _pendingVisibleIndex : -1); }
            set
            {
                _visible = value >= 0;
                _pendingVisibleIndex = value;
                if (OwnerView == null) return;
                OwnerView.VisibleColumns.Remove(this);
                if (value >= 0) OwnerView.VisibleColumns.Insert(Math.Min(value, OwnerView.VisibleColumns.Count), this);
                Changed(false);
            }
        }

        public ColumnSortOrder SortOrder
        {
            get { return _sortOrder; }
            set
            {
                _sortOrder = value;
                if (value == ColumnSortOrder.None) _sortIndex = -1;
                else if (_sortIndex < 0) _sortIndex = OwnerView != null ? OwnerView.SortedColumns.Count() : 0;
                OwnerView?.RenumberSort(this);
                Changed(true);
            }
        }

        /// <summary>The place of this column among the sort columns; setting it sorts by this column (ascending if it was not sorted).</summary>
        public int SortIndex
        {
            get { return _sortIndex; }
            set
            {
                _sortIndex = value;
                if (value < 0) _sortOrder = ColumnSortOrder.None;
                else if (_sortOrder == ColumnSortOrder.None) _sortOrder = ColumnSortOrder.Ascending;
                OwnerView?.RenumberSort(this);
                Changed(true);
            }
        }

        internal void SetSort(int index, ColumnSortOrder order) { _sortIndex = index; _sortOrder = order; }

        /// <summary>Called when the column joins a view: the designer may have set Visible/VisibleIndex before.</summary>
        internal void Attach(ColumnView view)
        {
            OwnerView = view;
            if (_visible && !view.VisibleColumns.Contains(this))
            {
                if (_pendingVisibleIndex >= 0) view.VisibleColumns.Insert(Math.Min(_pendingVisibleIndex, view.VisibleColumns.Count), this);
                else view.VisibleColumns.Add(this);
            }
        }

        private void Changed(bool data) { OwnerView?.OnColumnChanged(data); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && OwnerView != null) OwnerView.Columns.Remove(this);
            base.Dispose(disposing);
        }

        public override string ToString() { return GetTextCaption(); }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> _items = new List<GridColumn>();

        internal GridColumnCollection(ColumnView view) { View = view; }

        public ColumnView View { get; private set; }
        public int Count { get { return _items.Count; } }
        public GridColumn this[int index] { get { return _items[index]; } }

        /// <summary>The column with this field name (else this name), or null.</summary>
        public GridColumn this[string fieldName]
        {
            get { return ColumnByFieldName(fieldName) ?? _items.FirstOrDefault(c => c.Name == fieldName); }
        }

        public GridColumn ColumnByFieldName(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName)) return null;
            return _items.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));
        }

        public GridColumn Add()
        {
            var c = new GridColumn();
            Add(c);
            return c;
        }

        public void Add(GridColumn column)
        {
            if (_items.Contains(column)) return;
            _items.Add(column);
            column.Attach(View);
            View.OnColumnChanged(true);
        }

        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }

        public void Remove(GridColumn column)
        {
            if (!_items.Remove(column)) return;
            View.VisibleColumns.Remove(column);
            column.OwnerView = null;
            View.OnColumnChanged(true);
        }

        public IEnumerator<GridColumn> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        public GridColumn Column { get; private set; }
        public ColumnSortOrder SortOrder { get; private set; }
    }

    /// <summary>The view's sort columns, first to last.</summary>
    public class GridColumnSortInfoCollection
    {
        private readonly ColumnView _view;

        internal GridColumnSortInfoCollection(ColumnView view) { _view = view; }

        public int Count { get { return _view.SortedColumns.Count(); } }

        public void AddRange(GridColumnSortInfo[] infos)
        {
            foreach (var i in infos)
            {
                i.Column.SortOrder = i.SortOrder;
            }
        }

        public void Clear() { _view.ClearSorting(); }
    }
}
