// Stand-in for Janus Systems' GridEX v4 grid control: binds to a list (DataTable, DataView, BindingSource, IList),
// sorts, groups under collapsible group rows, raises the events the code handles, and shows it all in a DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
    public class GridEX : UserControl, ISupportInitialize
    {
        private readonly DataGridView _view;
        private readonly List<GridEXRow> _topRows = new List<GridEXRow>();
        private readonly List<GridEXRow> _shownRows = new List<GridEXRow>();
        private readonly Dictionary<string, bool> _groupExpanded = new Dictionary<string, bool>();
        private readonly List<GridEXColumn> _shownColumns = new List<GridEXColumn>();
        private GridEXTable _rootTable;
        private object _dataSource;
        private string _dataMember = string.Empty;
        private IBindingList _boundList;
        private int _row = -1;
        private int _initCount;
        private bool _filling;
        private bool _writing;

        public GridEX()
        {
            _view = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false
            };
            _view.SelectionChanged += View_SelectionChanged;
            _view.CellValueChanged += View_CellValueChanged;
            _view.CurrentCellDirtyStateChanged += (s, e) => { if (_view.CurrentCell is DataGridViewCheckBoxCell) _view.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            _view.CellClick += View_CellClick;
            _view.CellDoubleClick += View_CellDoubleClick;
            _view.DoubleClick += (s, e) => OnDoubleClick(e);
            _view.ColumnHeaderMouseClick += View_ColumnHeaderMouseClick;
            _view.DataError += (s, e) => e.ThrowException = false;
            Controls.Add(_view);

            DropDowns = new GridEXDropDownCollection(this);
            SelectedItems = new GridEXSelectedItemCollection(this);
            RowFormatStyle = new GridEXFormatStyle();
            AlternatingRowFormatStyle = new GridEXFormatStyle();
            HeaderFormatStyle = new GridEXFormatStyle();
            GroupRowFormatStyle = new GridEXFormatStyle { FontBold = TriState.True };
            SelectedFormatStyle = new GridEXFormatStyle();
            AutomaticSort = true;
            ColumnHeaders = InheritableBoolean.True;
            RootTable = new GridEXTable();
        }

        public event EventHandler SelectionChanged;
        public event ColumnActionEventHandler CellValueChanged;
        public event RowLoadEventHandler FormattingRow;
        public event EventHandler RecordUpdated;
        public event RowActionEventHandler RowDoubleClick;

        public GridEXTable RootTable
        {
            get { return _rootTable; }
            set
            {
                _rootTable = value;
                if (value != null)
                    value.Grid = this;
                Refetch();
            }
        }

        public GridEXDropDownCollection DropDowns { get; private set; }
        public GridEXSelectedItemCollection SelectedItems { get; private set; }
        public GridEXFormatStyle RowFormatStyle { get; private set; }
        public GridEXFormatStyle AlternatingRowFormatStyle { get; private set; }
        public GridEXFormatStyle HeaderFormatStyle { get; private set; }
        public GridEXFormatStyle GroupRowFormatStyle { get; private set; }
        public GridEXFormatStyle SelectedFormatStyle { get; private set; }

        /// <summary>
        /// Of the settings below, this stub reads only AllowEdit, ColumnHeaders, RowHeaders,
        /// HideColumnsWhenGrouped, GridLines, ScrollBars, ColumnAutoResize, AlternatingColors,
        /// AutomaticSort and GroupMode; the rest are only stored, so this stub has no group-by box,
        /// no group totals and no incremental search, which GridEX provides through
        /// GroupByBoxVisible, GroupTotals and IncrementalSearchMode.
        /// </summary>
        public InheritableBoolean AllowEdit { get; set; }
        public InheritableBoolean ColumnHeaders { get; set; }
        public InheritableBoolean RowHeaders { get; set; }
        public InheritableBoolean HideColumnsWhenGrouped { get; set; }
        public InheritableBoolean ExpandableGroups { get; set; }
        public GridLines GridLines { get; set; }
        public GridLineStyle GridLineStyle { get; set; }
        public View View { get; set; }
        public HideSelection HideSelection { get; set; }
        public GroupMode GroupMode { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public UpdateMode UpdateMode { get; set; }
        public GroupTotals GroupTotals { get; set; }
        public ThemedArea ThemedAreas { get; set; }
        public ScrollBars ScrollBars { get; set; }
        public IncrementalSearchMode IncrementalSearchMode { get; set; }
        public EditMode EditMode { get; set; }
        public bool GroupByBoxVisible { get; set; }
        public bool EmptyRows { get; set; }
        public bool DelayEditionOnClick { get; set; }
        public bool AlternatingColors { get; set; }
        public bool ColumnAutoResize { get; set; }
        public bool AutomaticSort { get; set; }
        public bool AutoEdit { get; set; }

        public object DataSource
        {
            get { return _dataSource; }
            set { SetDataBinding(value, _dataMember); }
        }

        public void SetDataBinding(object dataSource, string dataMember)
        {
            if (_boundList != null)
                _boundList.ListChanged -= BoundList_ListChanged;
            _dataSource = dataSource;
            _dataMember = dataMember ?? string.Empty;
            _boundList = ListBindingHelper.GetList(dataSource, _dataMember) as IBindingList;
            if (_boundList != null)
                _boundList.ListChanged += BoundList_ListChanged;
            _row = -1;
            Refetch();
        }

        public int RowCount { get { return _shownRows.Count; } }

        /// <summary>Position of the current row; -1 (or any value outside the rows) leaves no current row.</summary>
        public int Row
        {
            get { return _row; }
            set { MoveTo(value >= 0 && value < _shownRows.Count ? value : -1); }
        }

        public GridEXColumn CurrentColumn
        {
            get
            {
                int index = _view.CurrentCell == null ? -1 : _view.CurrentCell.ColumnIndex;
                return index >= 0 && index < _shownColumns.Count ? _shownColumns[index] : null;
            }
            set
            {
                int index = _shownColumns.IndexOf(value);
                if (_row >= 0 && index >= 0)
                    _view.CurrentCell = _view.Rows[_row].Cells[index];
            }
        }

        public GridEXRow GetRow() { return _row >= 0 ? _shownRows[_row] : null; }
        public GridEXRow GetRow(int position) { return position >= 0 && position < _shownRows.Count ? _shownRows[position] : null; }

        /// <summary>The record row bound to a list item or to the DataRow behind a DataRowView.</summary>
        public GridEXRow GetRow(object dataRow)
        {
            return AllRecords().FirstOrDefault(r => Equals(r.DataRow, dataRow) || (r.DataRow is DataRowView && ((DataRowView)r.DataRow).Row == dataRow));
        }

        /// <summary>The top level rows: group rows when grouped, else the records.</summary>
        public GridEXRow[] GetRows() { return _topRows.ToArray(); }

        public object GetValue(string columnKey)
        {
            GridEXRow row = GetRow();
            GridEXCell cell = row == null ? null : row.Cells[columnKey];
            return cell == null ? null : cell.Value;
        }

        public void EnsureVisible(int position)
        {
            if (position >= 0 && position < _view.Rows.Count && IsHandleCreated)
                _view.FirstDisplayedScrollingRowIndex = position;
        }

        public bool Find(GridEXColumn column, ConditionOperator conditionOperator, object value, int startRow, int direction)
        {
            GridEXFilterCondition condition = new GridEXFilterCondition(column, conditionOperator, value);
            for (int i = startRow; i >= 0 && i < _shownRows.Count; i += direction)
            {
                GridEXCell cell = _shownRows[i].RowType == RowType.Record ? _shownRows[i].Cells[column.Key] : null;
                if (cell != null && condition.Matches(cell.Value))
                {
                    Row = i;
                    return true;
                }
            }
            return false;
        }

        public GridEXLayout GetLayout() { return GridEXLayout.From(_rootTable); }

        public void SaveLayoutFile(Stream stream)
        {
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(GetLayout().GetXmlString());
            writer.Flush();
        }

        public void LoadLayoutFile(Stream stream)
        {
            GridEXTable table = GridEXLayout.Read(stream);
            if (table != null)
                RootTable = table;
        }

        void ISupportInitialize.BeginInit() { _initCount++; }
        void ISupportInitialize.EndInit() { if (--_initCount == 0) Refetch(); }

        internal void ClearSelection()
        {
            _view.ClearSelection();
        }

        internal void GroupExpandedChanged(GridEXRow groupRow)
        {
            _groupExpanded[GroupKey(groupRow.GroupValue)] = groupRow.Expanded;
            GridEXRow current = GetRow();
            ShowRows();
            _row = current == null ? -1 : current.Position;
            SyncView();
        }

        internal static object ReadMember(PropertyDescriptorCollection properties, object item, string member)
        {
            PropertyDescriptor property = string.IsNullOrEmpty(member) ? null : properties.Find(member, true);
            return property == null ? null : property.GetValue(item);
        }

        /// <summary>Reads the bound list again and rebuilds the rows: sorted by the group columns then the sort keys, grouped, formatted.</summary>
        internal void Refetch()
        {
            if (_initCount > 0 || _rootTable == null || _writing)
                return;
            object current = GetRow() == null ? null : GetRow().DataRow;
            _topRows.Clear();
            IList list = _dataSource == null ? null : ListBindingHelper.GetList(_dataSource, _dataMember) as IList;
            List<GridEXRow> records = new List<GridEXRow>();
            if (list != null)
            {
                PropertyDescriptorCollection properties = ListBindingHelper.GetListItemProperties(list);
                foreach (object item in list)
                    records.Add(NewRecord(properties, item));
            }
            List<KeyValuePair<GridEXColumn, SortOrder>> keys = new List<KeyValuePair<GridEXColumn, SortOrder>>();
            for (int i = 0; i < _rootTable.Groups.Count; i++)
                keys.Add(new KeyValuePair<GridEXColumn, SortOrder>(_rootTable.Groups[i].Column, _rootTable.Groups[i].SortOrder));
            foreach (GridEXSortKey key in _rootTable.SortKeys)
                keys.Add(new KeyValuePair<GridEXColumn, SortOrder>(key.Column, key.SortOrder));
            if (keys.Count > 0)
                records = records.OrderBy(r => r, Comparer<GridEXRow>.Create((a, b) => CompareRows(a, b, keys))).ToList();

            // Only the first group makes group rows here; any further groups only take part in the
            // sort, unlike GridEX, which nests a level of group rows for each group.
            if (_rootTable.Groups.Count > 0)
            {
                GridEXColumn groupColumn = _rootTable.Groups[0].Column;
                foreach (GridEXRow record in records)
                {
                    GridEXCell cell = record.Cells[groupColumn.Key];
                    GridEXRow group = _topRows.LastOrDefault();
                    if (group == null || !Equals(group.GroupValue, cell.Value))
                    {
                        group = new GridEXRow(this, RowType.GroupHeader, null) { GroupValue = cell.Value, GroupCaption = groupColumn.GroupCaption(cell.Value, cell.Text) };
                        bool expanded;
                        group.SetExpanded(_groupExpanded.TryGetValue(GroupKey(cell.Value), out expanded) ? expanded : GroupMode == GroupMode.Expanded);
                        _topRows.Add(group);
                    }
                    group.Children.Add(record);
                }
            }
            else
                _topRows.AddRange(records);

            foreach (GridEXRow record in records)
                FormattingRow?.Invoke(this, new RowLoadEventArgs(record));
            ShowRows();
            GridEXRow again = current == null ? null : AllRecords().FirstOrDefault(r => Equals(r.DataRow, current));
            _row = again == null ? -1 : again.Position;
            SyncView();
        }

        private static string GroupKey(object value) { return value == null ? string.Empty : value.ToString(); }

        private IEnumerable<GridEXRow> AllRecords()
        {
            return _topRows.SelectMany(r => r.RowType == RowType.GroupHeader ? r.Children : new List<GridEXRow> { r });
        }

        private GridEXRow NewRecord(PropertyDescriptorCollection properties, object item)
        {
            GridEXRow row = new GridEXRow(this, RowType.Record, item);
            foreach (GridEXColumn column in _rootTable.Columns)
            {
                object value = ReadMember(properties, item, column.DataMember);
                row.Cells.Add(new GridEXCell(column, value, CellText(column, value)));
            }
            return row;
        }

        private static string CellText(GridEXColumn column, object value)
        {
            if (value == null || value == DBNull.Value)
                return string.Empty;
            if (column.DropDown != null)
            {
                KeyValuePair<object, string> item = column.DropDown.GetItems().FirstOrDefault(i => Equals(i.Key, value));
                if (item.Value != null)
                    return item.Value;
            }
            if (column.FormatString.Length > 0 && value is IFormattable)
                return ((IFormattable)value).ToString(column.FormatString, null);
            return value.ToString();
        }

        private static int CompareRows(GridEXRow a, GridEXRow b, List<KeyValuePair<GridEXColumn, SortOrder>> keys)
        {
            foreach (KeyValuePair<GridEXColumn, SortOrder> key in keys)
            {
                object x = a.Cells[key.Key.Key].Value, y = b.Cells[key.Key.Key].Value;
                x = x == DBNull.Value ? null : x;
                y = y == DBNull.Value ? null : y;
                int result = x == null ? (y == null ? 0 : -1) : y == null ? 1 : x is IComparable && x.GetType() == y.GetType() ? ((IComparable)x).CompareTo(y) : string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
                if (result != 0)
                    return key.Value == SortOrder.Descending ? -result : result;
            }
            return 0;
        }

        /// <summary>Lays the rows out as shown (group rows, and the records of expanded groups) and fills the DataGridView.</summary>
        private void ShowRows()
        {
            _shownRows.Clear();
            foreach (GridEXRow top in _topRows)
            {
                top.Position = _shownRows.Count;
                _shownRows.Add(top);
                foreach (GridEXRow child in top.Children)
                {
                    child.Position = top.Expanded ? _shownRows.Count : -1;
                    if (top.Expanded)
                        _shownRows.Add(child);
                }
            }

            _filling = true;
            try
            {
                _view.Rows.Clear();
                _view.Columns.Clear();
                _shownColumns.Clear();
                bool grouped = _rootTable.Groups.Count > 0;
                // A root table AllowEdit of Default leaves every column read only in this stub,
                // even when the grid's AllowEdit is True, unlike GridEX, where Default takes the
                // grid's setting.
                bool tableEditable = _rootTable.AllowEdit == InheritableBoolean.True && AllowEdit != InheritableBoolean.False;
                foreach (GridEXColumn column in _rootTable.Columns)
                {
                    if (!column.Visible || (grouped && HideColumnsWhenGrouped == InheritableBoolean.True && _rootTable.Groups[0].Column == column))
                        continue;
                    DataGridViewColumn viewColumn;
                    if (column.ColumnType == ColumnType.CheckBox)
                        viewColumn = new DataGridViewCheckBoxColumn { ThreeState = column.CheckBoxTriState };
                    else if (column.DropDown != null)
                        viewColumn = new DataGridViewComboBoxColumn { DataSource = column.DropDown.GetItems(), ValueMember = "Key", DisplayMember = "Value", DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing };
                    else
                        viewColumn = new DataGridViewTextBoxColumn();
                    viewColumn.HeaderText = column.Caption;
                    viewColumn.Width = Math.Max(column.Width, 5);
                    viewColumn.ReadOnly = !tableEditable || column.EditType == EditType.NoEdit;
                    viewColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                    _view.Columns.Add(viewColumn);
                    _shownColumns.Add(column);
                }
                if (_rootTable.SortKeys.Count > 0)
                {
                    int sorted = _shownColumns.IndexOf(_rootTable.SortKeys[0].Column);
                    if (sorted >= 0)
                        _view.Columns[sorted].HeaderCell.SortGlyphDirection = _rootTable.SortKeys[0].SortOrder == SortOrder.Ascending ? System.Windows.Forms.SortOrder.Ascending : System.Windows.Forms.SortOrder.Descending;
                }
                ApplyStyles();
                Font groupFont = new Font(Font.FontFamily, GroupRowFormatStyle.FontSize > 0 ? GroupRowFormatStyle.FontSize : Font.Size, GroupRowFormatStyle.FontBold == TriState.False ? FontStyle.Regular : FontStyle.Bold);
                foreach (GridEXRow row in _shownRows)
                {
                    int index = _view.Rows.Add();
                    DataGridViewRow viewRow = _view.Rows[index];
                    if (row.RowType == RowType.GroupHeader)
                    {
                        viewRow.ReadOnly = true;
                        viewRow.DefaultCellStyle.Font = groupFont;
                        if (_shownColumns.Count > 0 && !(viewRow.Cells[0] is DataGridViewCheckBoxCell))
                            viewRow.Cells[0].Value = (row.Expanded ? "- " : "+ ") + row.GroupCaption;
                    }
                    else
                        FillCells(row, viewRow);
                }
            }
            finally
            {
                _filling = false;
            }
        }

        private void FillCells(GridEXRow row, DataGridViewRow viewRow)
        {
            for (int i = 0; i < _shownColumns.Count; i++)
            {
                GridEXCell cell = row.Cells[_shownColumns[i].Key];
                if (viewRow.Cells[i] is DataGridViewCheckBoxCell)
                    viewRow.Cells[i].Value = Equals(cell.Value, _shownColumns[i].CheckBoxTrueValue);
                else if (viewRow.Cells[i] is DataGridViewComboBoxCell)
                    viewRow.Cells[i].Value = cell.Value;
                else
                    viewRow.Cells[i].Value = cell.Text;
            }
        }

        private void ApplyStyles()
        {
            _view.ColumnHeadersVisible = ColumnHeaders != InheritableBoolean.False;
            _view.RowHeadersVisible = RowHeaders == InheritableBoolean.True;
            _view.ScrollBars = ScrollBars == ScrollBars.Vertical ? System.Windows.Forms.ScrollBars.Vertical : System.Windows.Forms.ScrollBars.Both;
            _view.AutoSizeColumnsMode = ColumnAutoResize ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            _view.CellBorderStyle = GridLines == GridLines.Horizontal ? DataGridViewCellBorderStyle.SingleHorizontal : DataGridViewCellBorderStyle.Single;
            if (_rootTable.RowHeight > 0)
                _view.RowTemplate.Height = _rootTable.RowHeight;
            _view.BackgroundColor = BackColor;
            if (!RowFormatStyle.BackColor.IsEmpty) _view.DefaultCellStyle.BackColor = RowFormatStyle.BackColor;
            if (!RowFormatStyle.ForeColor.IsEmpty) _view.DefaultCellStyle.ForeColor = RowFormatStyle.ForeColor;
            _view.AlternatingRowsDefaultCellStyle.BackColor = AlternatingColors && !AlternatingRowFormatStyle.BackColor.IsEmpty ? AlternatingRowFormatStyle.BackColor : _view.DefaultCellStyle.BackColor;
            if (!HeaderFormatStyle.ForeColor.IsEmpty) _view.ColumnHeadersDefaultCellStyle.ForeColor = HeaderFormatStyle.ForeColor;
            if (!SelectedFormatStyle.BackColor.IsEmpty) _view.DefaultCellStyle.SelectionBackColor = SelectedFormatStyle.BackColor;
            if (!SelectedFormatStyle.ForeColor.IsEmpty) _view.DefaultCellStyle.SelectionForeColor = SelectedFormatStyle.ForeColor;
        }

        private void MoveTo(int position)
        {
            bool changed = position != _row;
            _row = position;
            SyncView();
            if (changed)
                OnSelectionChanged(EventArgs.Empty);
        }

        /// <summary>Puts the view's current row where Row is, without raising SelectionChanged.</summary>
        private void SyncView()
        {
            _filling = true;
            try
            {
                if (_row >= 0 && _row < _view.Rows.Count && _view.Columns.Count > 0)
                {
                    _view.CurrentCell = _view.Rows[_row].Cells[0];
                    _view.Rows[_row].Selected = true;
                }
                else
                {
                    _view.CurrentCell = null;
                    _view.ClearSelection();
                }
            }
            finally
            {
                _filling = false;
            }
        }

        protected virtual void OnSelectionChanged(EventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        private void View_SelectionChanged(object sender, EventArgs e)
        {
            if (_filling)
                return;
            int position = _view.CurrentCell == null ? -1 : _view.CurrentCell.RowIndex;
            if (position != _row)
            {
                _row = position;
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        private void View_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            GridEXRow row = GetRow(e.RowIndex);
            if (row != null && row.RowType == RowType.GroupHeader && e.ColumnIndex <= 0)
                row.Expanded = !row.Expanded;
        }

        private void View_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            GridEXRow row = GetRow(e.RowIndex);
            if (row != null)
                RowDoubleClick?.Invoke(this, new RowActionEventArgs());
        }

        private void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            GridEXColumn column = e.ColumnIndex >= 0 && e.ColumnIndex < _shownColumns.Count ? _shownColumns[e.ColumnIndex] : null;
            if (!AutomaticSort || column == null || !column.AllowSort)
                return;
            SortOrder order = _rootTable.SortKeys.Count == 1 && _rootTable.SortKeys[0].Column == column && _rootTable.SortKeys[0].SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            _initCount++;
            _rootTable.SortKeys.Clear();
            _rootTable.SortKeys.Add(new GridEXSortKey(column, order));
            _initCount--;
            Refetch();
        }

        /// <summary>An edit in the view goes to the cell and the bound item, then CellValueChanged and RecordUpdated are raised.</summary>
        private void View_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            GridEXRow row = GetRow(e.RowIndex);
            if (_filling || row == null || row.RowType != RowType.Record || e.ColumnIndex < 0)
                return;
            GridEXColumn column = _shownColumns[e.ColumnIndex];
            object value = _view.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (column.ColumnType == ColumnType.CheckBox)
                value = true.Equals(value) ? column.CheckBoxTrueValue : column.CheckBoxFalseValue;
            SetCellValue(row, column, value);
        }

        internal void SetCellValue(GridEXRow row, GridEXColumn column, object value)
        {
            GridEXCell cell = row.Cells[column.Key];
            cell.Value = value;
            cell.Text = CellText(column, value);
            _writing = true;
            try
            {
                IList list = ListBindingHelper.GetList(_dataSource, _dataMember) as IList;
                PropertyDescriptor property = list == null || column.DataMember.Length == 0 ? null : ListBindingHelper.GetListItemProperties(list).Find(column.DataMember, true);
                if (property != null)
                    property.SetValue(row.DataRow, value ?? DBNull.Value);
                CellValueChanged?.Invoke(this, new ColumnActionEventArgs());
                if (row.DataRow is IEditableObject)
                    ((IEditableObject)row.DataRow).EndEdit();
                RecordUpdated?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                _writing = false;
            }
        }

        private void BoundList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (!_writing && !_filling)
                Refetch();
        }
    }
}
