// Stand-in for Janus Systems' GridEX v4: the table, column, group, sort key, filter and drop-down model the code sets up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
    public class GridEXTable
    {
        internal GridEX Grid;

        public GridEXTable()
        {
            Columns = new GridEXColumnCollection(this);
            Groups = new GridEXGroupCollection(this);
            SortKeys = new GridEXSortKeyCollection(this);
        }

        public GridEXColumnCollection Columns { get; private set; }
        public GridEXGroupCollection Groups { get; private set; }
        public GridEXSortKeyCollection SortKeys { get; private set; }
        public InheritableBoolean AllowAddNew { get; set; }
        public InheritableBoolean AllowDelete { get; set; }
        private InheritableBoolean _allowEdit;
        public InheritableBoolean AllowEdit { get { return _allowEdit; } set { _allowEdit = value; Changed(); } }
        public InheritableBoolean AllowRemoveColumns { get; set; }
        public InheritableBoolean ExpandableGroups { get; set; }
        private int _rowHeight;
        public int RowHeight { get { return _rowHeight; } set { _rowHeight = value; Changed(); } }

        internal void Changed()
        {
            if (Grid != null)
                Grid.Refetch();
        }
    }

    public class GridEXColumn
    {
        internal GridEXTable Table;
        internal GridEXDropDown OwnerDropDown;
        private string _caption = string.Empty, _dataMember = string.Empty, _formatString = string.Empty;
        private bool _visible = true;
        private int _width = 100;
        private ColumnType _columnType;
        private EditType _editType = EditType.TextBox;
        private GridEXDropDown _dropDown;

        public GridEXColumn(string key)
        {
            Key = key;
            _caption = key;
            AllowSort = true;
            AllowSize = true;
            Selectable = true;
            CheckBoxTrueValue = true;
            CheckBoxFalseValue = false;
        }

        internal string Key { get; private set; }
        public string Caption { get { return _caption; } set { _caption = value ?? string.Empty; Changed(); } }
        public string DataMember { get { return _dataMember; } set { _dataMember = value ?? string.Empty; Changed(); } }
        public string FormatString { get { return _formatString; } set { _formatString = value ?? string.Empty; Changed(); } }
        public bool Visible { get { return _visible; } set { _visible = value; Changed(); } }
        public int Width { get { return _width; } set { _width = value; Changed(); } }
        public ColumnType ColumnType { get { return _columnType; } set { _columnType = value; Changed(); } }
        public EditType EditType { get { return _editType; } set { _editType = value; Changed(); } }
        public GridEXDropDown DropDown { get { return _dropDown; } set { _dropDown = value; if (value != null) value.Table = Table; Changed(); } }
        public ColumnBoundMode BoundMode { get; set; }
        public bool AllowSort { get; set; }
        public bool AllowSize { get; set; }
        public bool AllowDrag { get; set; }
        public bool Selectable { get; set; }
        public object CheckBoxTrueValue { get; set; }
        public object CheckBoxFalseValue { get; set; }
        public bool CheckBoxTriState { get; set; }
        public int ImageIndex { get; set; }
        public string ImageKey { get; set; }
        /// <summary>null means the caption followed by ": ".</summary>
        public string DefaultGroupPrefix { get; set; }
        public FormatMode DefaultGroupFormatMode { get; set; }
        public string DefaultGroupFormatString { get; set; }

        private void Changed()
        {
            if (Table != null)
                Table.Changed();
            else if (OwnerDropDown != null && OwnerDropDown.Table != null)
                OwnerDropDown.Table.Changed();
        }

        internal string GroupCaption(object value, string valueText)
        {
            if (DefaultGroupFormatMode == FormatMode.Custom && !string.IsNullOrEmpty(DefaultGroupFormatString))
                return string.Format(DefaultGroupFormatString, value);
            return (DefaultGroupPrefix ?? Caption + ": ") + valueText;
        }
    }

    public class GridEXColumnCollection : IEnumerable<GridEXColumn>
    {
        private readonly List<GridEXColumn> _items = new List<GridEXColumn>();
        private readonly GridEXTable _table;
        private readonly GridEXDropDown _dropDown;

        internal GridEXColumnCollection(GridEXTable table) { _table = table; }
        internal GridEXColumnCollection(GridEXDropDown dropDown) { _dropDown = dropDown; }

        internal int Count { get { return _items.Count; } }
        public GridEXColumn this[string key] { get { return _items.Find(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase)); } }
        public bool Contains(string key) { return this[key] != null; }

        public GridEXColumn Add(string key)
        {
            GridEXColumn column = new GridEXColumn(key) { Table = _table, OwnerDropDown = _dropDown };
            _items.Add(column);
            if (_table != null)
                _table.Changed();
            return column;
        }

        internal void Clear() { _items.Clear(); }
        public IEnumerator<GridEXColumn> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GridEXGroup
    {
        public GridEXGroup(GridEXColumn column) : this(column, SortOrder.Ascending) { }
        public GridEXGroup(GridEXColumn column, SortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        public GridEXColumn Column { get; private set; }
        internal SortOrder SortOrder { get; private set; }
    }

    public class GridEXGroupCollection
    {
        private readonly List<GridEXGroup> _items = new List<GridEXGroup>();
        private readonly GridEXTable _table;
        internal GridEXGroupCollection(GridEXTable table) { _table = table; }
        public int Count { get { return _items.Count; } }
        public GridEXGroup this[int index] { get { return _items[index]; } }
        public void Add(GridEXGroup group) { _items.Add(group); _table.Changed(); }
        public void Clear() { _items.Clear(); _table.Changed(); }
    }

    public class GridEXSortKey
    {
        public GridEXSortKey(GridEXColumn column, SortOrder sortOrder) { Column = column; SortOrder = sortOrder; }
        internal GridEXColumn Column { get; private set; }
        internal SortOrder SortOrder { get; private set; }
    }

    public class GridEXSortKeyCollection : IEnumerable<GridEXSortKey>
    {
        private readonly List<GridEXSortKey> _items = new List<GridEXSortKey>();
        private readonly GridEXTable _table;
        internal GridEXSortKeyCollection(GridEXTable table) { _table = table; }
        internal int Count { get { return _items.Count; } }
        internal GridEXSortKey this[int index] { get { return _items[index]; } }
        public void Add(GridEXSortKey key) { _items.Add(key); _table.Changed(); }
        public void Add(string columnKey) { Add(new GridEXSortKey(_table.Columns[columnKey], SortOrder.Ascending)); }
        public void Clear() { _items.Clear(); _table.Changed(); }
        public IEnumerator<GridEXSortKey> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GridEXFilterCondition
    {
        /// <summary>
        /// The conditionOperator argument is ignored in this stub: Matches always tests for
        /// equality (by Equals, or by equal ToString text when both values are non-null). GridEX
        /// instead applies the operator it is given, such as Contains or GreaterThan.
        /// </summary>
        public GridEXFilterCondition(GridEXColumn column, ConditionOperator conditionOperator, object value1)
        {
            Column = column;
            Value1 = value1;
        }
        internal GridEXColumn Column { get; private set; }
        private object Value1 { get; set; }

        internal bool Matches(object value)
        {
            return Equals(value, Value1) || (value != null && Value1 != null && value.ToString() == Value1.ToString());
        }
    }

    /// <summary>
    /// The list a drop-down column picks from: items of DataSource (less those the filter drops), each shown by
    /// DisplayMember and stored by ValueMember.
    /// </summary>
    public class GridEXDropDown
    {
        internal GridEXTable Table;
        private object _dataSource;
        private GridEXFilterCondition _filter;

        internal GridEXDropDown() { Columns = new GridEXColumnCollection(this); }

        public GridEXColumnCollection Columns { get; private set; }
        public object DataSource { get { return _dataSource; } set { _dataSource = value; if (Table != null) Table.Changed(); } }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public bool ColumnAutoResize { get; set; }
        public InheritableBoolean ColumnHeaders { get; set; }

        public void ApplyFilter(GridEXFilterCondition condition)
        {
            _filter = condition;
            if (Table != null)
                Table.Changed();
        }

        /// <summary>(value, display text) of each item the filter lets through.</summary>
        internal List<KeyValuePair<object, string>> GetItems()
        {
            List<KeyValuePair<object, string>> items = new List<KeyValuePair<object, string>>();
            IList list = ListBindingHelper.GetList(_dataSource) as IList;
            if (list == null)
                return items;
            PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(list);
            foreach (object item in list)
            {
                if (_filter != null && !_filter.Matches(GridEX.ReadMember(properties, item, _filter.Column.DataMember)))
                    continue;
                object display = GridEX.ReadMember(properties, item, DisplayMember);
                items.Add(new KeyValuePair<object, string>(GridEX.ReadMember(properties, item, ValueMember), display == null ? string.Empty : display.ToString()));
            }
            return items;
        }
    }

    public class GridEXDropDownCollection
    {
        private readonly GridEX _grid;
        internal GridEXDropDownCollection(GridEX grid) { _grid = grid; }

        /// <summary>
        /// In this stub the key is ignored and the new drop-down is not stored in the collection,
        /// so it cannot be looked up again. In GridEX, Add keeps the drop-down under its key. Here
        /// the drop-down is only attached to the grid's root table.
        /// </summary>
        public GridEXDropDown Add(string key)
        {
            return new GridEXDropDown { Table = _grid.RootTable };
        }
    }

    public class GridEXFormatStyle
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Appearance Appearance { get; set; }
        public TriState FontBold { get; set; }
        public float FontSize { get; set; }
    }
}
