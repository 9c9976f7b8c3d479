// Stands in for DevExpress.XtraGrid.GridControl: holds the data source, the repository items and the views, and shows
// its main view in a DataGridView (virtual mode) with a find panel above it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Linq;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;

        internal readonly DataGridView Grid;
        private readonly Panel _findPanel;
        private readonly TextEdit _findBox;
        private BaseView _mainView;
        private object _dataSource;
        private IList _list;
        private IBindingList _boundList;
        private bool _syncing;

        /// <summary>True while a cell's new value is being written to the row.</summary>
        internal bool Pushing { get; private set; }

        /// <summary>The editor open in a cell.</summary>
        internal Control ActiveEditor { get; private set; }

        private static bool CanEdit(ColumnView view, GridColumn column)
        {
            return view != null && column != null && view.OptionsBehavior.Editable && !view.OptionsBehavior.ReadOnly
                && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly && (column.ColumnEdit == null || !column.ColumnEdit.ReadOnly);
        }

        public GridControl()
        {
            Grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                AutoGenerateColumns = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                RowHeadersVisible = false,
                BorderStyle = BorderStyle.None,
                BackgroundColor = SystemColors.Window,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2
            };
            Grid.CellValueNeeded += Grid_CellValueNeeded;
            Grid.CellValuePushed += Grid_CellValuePushed;
            Grid.CellFormatting += Grid_CellFormatting;
            Grid.CellPainting += Grid_CellPainting;
            Grid.RowPostPaint += Grid_RowPostPaint;
            Grid.CurrentCellChanged += Grid_CurrentCellChanged;
            Grid.CurrentCellDirtyStateChanged += (s, e) => { if (Grid.IsCurrentCellDirty && Grid.CurrentCell is DataGridViewCheckBoxCell) Grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            Grid.CellMouseDown += Grid_CellMouseDown;
            Grid.CellMouseClick += Grid_CellMouseClick;
            Grid.CellMouseEnter += (s, e) => { if (e.RowIndex >= 0) (MainView as GridView)?.RaiseRowMouseEnter(e.RowIndex); };
            Grid.ColumnHeaderMouseClick += Grid_ColumnHeaderMouseClick;
            Grid.ColumnWidthChanged += (s, e) => { if (!_syncing && e.Column.Tag is GridColumn) { _syncing = true; try { ((GridColumn)e.Column.Tag).Width = e.Column.Width; } finally { _syncing = false; } } };
            Grid.CellBeginEdit += (s, e) => e.Cancel = !CanEdit(MainView as ColumnView, ColumnAt(e.ColumnIndex));
            Grid.EditingControlShowing += (s, e) => { ActiveEditor = e.Control; (MainView as ColumnView)?.RaiseShownEditor(); };
            Grid.CellEndEdit += (s, e) => ActiveEditor = null;
            Grid.DataError += (s, e) => e.ThrowException = false;
            Grid.Click += (s, e) => { OnClick(e); MainView?.RaiseClick(e); };
            Grid.DoubleClick += (s, e) => { OnDoubleClick(e); MainView?.RaiseDoubleClick(e); };
            Grid.MouseDown += Grid_MouseDown;
            Grid.KeyDown += (s, e) => { OnKeyDown(e); MainView?.RaiseKeyDown(e); };
            Grid.Enter += (s, e) => Grid.Invalidate();
            Grid.Leave += (s, e) => Grid.Invalidate();

            _findBox = new TextEdit { Dock = DockStyle.Fill };
            _findBox.TextChanged += (s, e) => { if (!_syncing && (MainView as ColumnView)?.OptionsFind.FindMode != FindMode.FindClick) ApplyFind(); };
            _findBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) ApplyFind(); };
            _findPanel = new Panel { Dock = DockStyle.Top, Height = 26, Padding = new Padding(4), Visible = false };
            _findPanel.Controls.Add(_findBox);
            Controls.Add(Grid);
            Controls.Add(_findPanel);
            Size = new Size(400, 200);
        }

        public GridControl(BaseView view) : this() { MainView = view; }

        public ViewCollection ViewCollection { get; } = new ViewCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        /// <summary>False where the owner shows its own find box (the search lookup's drop-down).</summary>
        internal bool OwnFindPanel { get; set; } = true;

        public BaseView MainView
        {
            get { return _mainView; }
            set
            {
                if (_mainView == value) return;
                _mainView = value;
                if (value == null) return;
                if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                if (value.GridControl != this) value.GridControl = this;
                else value.RefreshData();
            }
        }

        /// <summary>
        /// In this stub the focused view is always the main view, whereas in DevExpress it can be a
        /// focused detail view of a master-detail grid.
        /// </summary>
        public BaseView FocusedView { get { return _mainView; } }

        /// <summary>A DataTable, DataView, list, IListSource or LINQ source (server mode or instant feedback).</summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                var linq = _dataSource as LinqSourceBase;
                if (linq != null) linq.Changed -= Source_Changed;
                _dataSource = value;
                linq = value as LinqSourceBase;
                if (linq != null) linq.Changed += Source_Changed;
                ResetList();
                foreach (var view in ViewCollection.ToList()) view.OnDataSourceChanged();
            }
        }

        private void Source_Changed(object sender, EventArgs e)
        {
            foreach (var view in ViewCollection.ToList()) view.RefreshData();
        }

        internal void ResetList()
        {
            if (_boundList != null) _boundList.ListChanged -= List_ListChanged;
            _boundList = null;
            _list = null;
        }

        /// <summary>The rows of the data source, read once until the source or the data changes.</summary>
        internal IList GetList()
        {
            if (_list != null) return _list;
            var source = _dataSource;
            if (source is IListSource) _list = ((IListSource)source).GetList();
            else if (source is IList) _list = (IList)source;
            else if (source is IEnumerable) _list = new ArrayList(((IEnumerable)source).Cast<object>().ToList());
            else _list = new ArrayList();
            _boundList = _list as IBindingList;
            if (_boundList != null) _boundList.ListChanged += List_ListChanged;
            return _list;
        }

        private void List_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (_syncing) return;
            if (e.ListChangedType == ListChangedType.ItemChanged) Grid.Invalidate();
            else if (e.ListChangedType != ListChangedType.PropertyDescriptorAdded && e.ListChangedType != ListChangedType.PropertyDescriptorChanged
                     && e.ListChangedType != ListChangedType.PropertyDescriptorDeleted)
                foreach (var view in ViewCollection.ToList()) view.RefreshData();
        }

        /// <summary>
        /// BeginInit does nothing in this stub and EndInit only refreshes the main view, unlike
        /// DevExpress, where changes made between the two calls are held back until EndInit.
        /// </summary>
        public void BeginInit() { }

        public void EndInit() { MainView?.RefreshData(); }

        private GridView View { get { return MainView as GridView; } }

        /// <summary>Shows the view's columns (when <paramref name="layout"/>) and rows in the DataGridView.</summary>
        internal void ShowView(ColumnView view, bool layout)
        {
            if (view != MainView || _syncing) return;
            _syncing = true;
            try
            {
                if (layout || Grid.ColumnCount != view.VisibleColumns.Count) BuildColumns(view);
                var count = view.RowCount;
                if (Grid.ColumnCount > 0 && Grid.RowCount != count) Grid.RowCount = count;
                ShowFocusCore(view);
                ShowFindPanelCore();
                Grid.Invalidate();
            }
            finally { _syncing = false; }
        }

        private void BuildColumns(ColumnView view)
        {
            var gridView = view as GridView;
            Grid.Columns.Clear();
            var autoWidth = gridView == null || gridView.OptionsView.ColumnAutoWidth;
            foreach (var column in view.VisibleColumns)
            {
                DataGridViewColumn c;
                var check = column.ColumnEdit as RepositoryItemCheckEdit;
                var lookup = column.ColumnEdit as RepositoryItemLookUpEdit;
                if (check != null || column.UnboundType == UnboundColumnType.Boolean)
                {
                    var cc = new DataGridViewCheckBoxColumn { ThreeState = check != null && check.AllowGrayed };
                    if (check != null && check.ValueChecked != null && !(check.ValueChecked is bool))
                    {
                        cc.TrueValue = check.ValueChecked; cc.FalseValue = check.ValueUnchecked; cc.IndeterminateValue = check.ValueGrayed;
                    }
                    c = cc;
                }
                else if (column.ColumnEdit is RepositoryItemPictureEdit)
                {
                    c = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom };
                    c.DefaultCellStyle.NullValue = null;
                }
                else if (lookup != null)
                {
                    c = new DataGridViewComboBoxColumn
                    {
                        DataSource = lookup.DataSource is IListSource ? ((IListSource)lookup.DataSource).GetList() : lookup.DataSource,
                        ValueMember = lookup.ValueMember, DisplayMember = lookup.DisplayMember,
                        DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing, FlatStyle = FlatStyle.Flat
                    };
                }
                else c = new DataGridViewTextBoxColumn();
                c.Tag = column;
                c.Name = string.IsNullOrEmpty(column.Name) ? column.FieldName : column.Name;
                c.HeaderText = column.OptionsColumn.ShowCaption ? column.GetTextCaption() : string.Empty;
                c.SortMode = DataGridViewColumnSortMode.Programmatic;
                c.MinimumWidth = Math.Max(2, column.MinWidth);
                c.Resizable = column.OptionsColumn.AllowSize ? DataGridViewTriState.True : DataGridViewTriState.False;
                if (autoWidth && !column.OptionsColumn.FixedWidth)
                {
                    c.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    c.FillWeight = Math.Max(1, column.Width);
                }
                c.Width = Math.Max(5, column.Width);
                c.DefaultCellStyle.Alignment = Alignment(column.AppearanceCell.TextOptions.HAlignment);
                c.HeaderCell.Style.Alignment = Alignment(column.AppearanceHeader.TextOptions.HAlignment);
                if (column.AppearanceHeader.Font != null) c.HeaderCell.Style.Font = column.AppearanceHeader.Font;
                if (column.AppearanceHeader.Options.UseBackColor) c.HeaderCell.Style.BackColor = column.AppearanceHeader.BackColor;
                if (column.SortOrder != ColumnSortOrder.None)
                    c.HeaderCell.SortGlyphDirection = column.SortOrder == ColumnSortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending;
                Grid.Columns.Add(c);
            }
            if (gridView != null)
            {
                Grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                if (gridView.ColumnPanelRowHeight > 0) Grid.ColumnHeadersHeight = gridView.ColumnPanelRowHeight;
                Grid.RowTemplate.Height = (gridView.RowHeight > 0 ? gridView.RowHeight : Font.Height + 7) + PreviewHeight(gridView);
                Grid.CellBorderStyle = gridView.OptionsView.ShowHorizontalLines == DefaultBoolean.False
                    ? (gridView.OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.None : DataGridViewCellBorderStyle.SingleVertical)
                    : (gridView.OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.SingleHorizontal : DataGridViewCellBorderStyle.Single);
                Grid.AllowUserToOrderColumns = gridView.OptionsCustomization.AllowColumnMoving;
                Grid.AllowUserToResizeColumns = gridView.OptionsCustomization.AllowColumnResizing;
                Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            }
        }

        private int PreviewHeight(GridView view)
        {
            return view.OptionsView.ShowPreview && !string.IsNullOrEmpty(view.PreviewFieldName) ? Font.Height + 4 : 0;
        }

        private static DataGridViewContentAlignment Alignment(HorzAlignment a)
        {
            return a == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
                : a == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
        }

        internal void ShowFocus(ColumnView view)
        {
            if (view != MainView || _syncing) return;
            _syncing = true;
            try { ShowFocusCore(view); }
            finally { _syncing = false; }
        }

        private void ShowFocusCore(ColumnView view)
        {
            var h = view.FocusedRowHandle;
            if (h >= 0 && h < Grid.RowCount && Grid.ColumnCount > 0)
            {
                var column = Grid.CurrentCell != null ? Grid.CurrentCell.ColumnIndex : FirstVisibleColumn();
                if (column >= 0) Grid.CurrentCell = Grid[column, h];
            }
            else if (Grid.RowCount == 0 || h < 0) Grid.ClearSelection();
            Grid.Invalidate();
        }

        private int FirstVisibleColumn()
        {
            foreach (DataGridViewColumn c in Grid.Columns) if (c.Visible) return c.Index;
            return -1;
        }

        internal void ShowFindPanel()
        {
            _syncing = true;
            try { ShowFindPanelCore(); }
            finally { _syncing = false; }
        }

        private void ShowFindPanelCore()
        {
            var view = View;
            _findPanel.Visible = OwnFindPanel && view != null && view.FindPanelVisible;
            if (view != null && _findBox.Text != view.FindFilterText) _findBox.Text = view.FindFilterText;
        }

        private void ApplyFind()
        {
            var view = MainView as ColumnView;
            if (view != null) view.FindFilterText = _findBox.Text;
        }

        internal void MakeRowVisible(int rowHandle)
        {
            if (rowHandle < 0 || rowHandle >= Grid.RowCount) return;
            var first = Grid.FirstDisplayedScrollingRowIndex;
            var shown = Grid.DisplayedRowCount(false);
            if (rowHandle < first || rowHandle >= first + shown) Grid.FirstDisplayedScrollingRowIndex = rowHandle;
        }

        /// <summary>
        /// Only data cells, column headers and everything else are told apart in this stub, while
        /// DevExpress reports many finer areas, such as the empty space below the rows or the row
        /// indicator.
        /// </summary>
        internal GridHitInfo CalcHitInfo(Point point)
        {
            var info = new GridHitInfo();
            var ht = Grid.HitTest(point.X - Grid.Left, point.Y - Grid.Top);
            if (ht.ColumnIndex >= 0) info.Column = Grid.Columns[ht.ColumnIndex].Tag as GridColumn;
            switch (ht.Type)
            {
                case DataGridViewHitTestType.Cell:
                    info.HitTest = GridHitTest.RowCell;
                    info.RowHandle = ht.RowIndex;
                    break;
                case DataGridViewHitTestType.ColumnHeader:
                    info.HitTest = GridHitTest.Column;
                    break;
                default:
                    info.HitTest = GridHitTest.None;
                    break;
            }
            return info;
        }

        private GridColumn ColumnAt(int index) { return index >= 0 && index < Grid.ColumnCount ? Grid.Columns[index].Tag as GridColumn : null; }

        private void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            var view = MainView as ColumnView;
            var column = ColumnAt(e.ColumnIndex);
            if (view == null || column == null || !view.IsValidRowHandle(e.RowIndex)) return;
            var cell = Grid.Columns[e.ColumnIndex];
            if (cell is DataGridViewTextBoxColumn) e.Value = view.GetRowCellDisplayText(e.RowIndex, column);
            else
            {
                var value = view.GetRowCellValue(e.RowIndex, column);
                var check = column.ColumnEdit as RepositoryItemCheckEdit;
                if (cell is DataGridViewCheckBoxColumn && value == null)
                    value = check != null && check.NullStyle == XtraEditors.Controls.StyleIndeterminate.Grayed && check.AllowGrayed
                        ? ((DataGridViewCheckBoxColumn)cell).IndeterminateValue ?? CheckState.Indeterminate
                        : ((DataGridViewCheckBoxColumn)cell).FalseValue ?? false;
                if (cell is DataGridViewImageColumn && !(value is Image)) value = null;
                e.Value = value;
            }
        }

        private void Grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            var view = MainView as ColumnView;
            var column = ColumnAt(e.ColumnIndex);
            if (view == null || column == null) return;
            _syncing = Pushing = true;
            try { view.SetRowCellValue(e.RowIndex, column, e.Value); }
            catch (Exception ex) when (view is GridView && !(ex is OutOfMemoryException))
            {
                _syncing = Pushing = false;
                ((GridView)view).RaiseInvalidRowException(e.RowIndex, ex);
            }
            finally { _syncing = Pushing = false; }
            Grid.InvalidateRow(e.RowIndex);
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var view = View;
            var column = ColumnAt(e.ColumnIndex);
            if (view == null || column == null || e.RowIndex < 0) return;
            var row = view.GetRowAppearance(e.RowIndex, Grid.Focused);
            var cell = column.AppearanceCell;
            if (cell.TextOptions.HAlignment != HorzAlignment.Default) e.CellStyle.Alignment = Alignment(cell.TextOptions.HAlignment);
            var font = cell.Options.UseFont && cell.Font != null ? cell.Font : row.Font;
            if (font != null) e.CellStyle.Font = font;
            if (!row.BackColor.IsEmpty && e.RowIndex != view.FocusedRowHandle) e.CellStyle.BackColor = row.BackColor;
            if (!row.ForeColor.IsEmpty && e.RowIndex != view.FocusedRowHandle) e.CellStyle.ForeColor = row.ForeColor;
            if (e.RowIndex == view.FocusedRowHandle)
            {
                e.CellStyle.SelectionBackColor = row.BackColor.IsEmpty ? SystemColors.Highlight : row.BackColor;
                e.CellStyle.SelectionForeColor = row.ForeColor.IsEmpty ? SystemColors.HighlightText : row.ForeColor;
            }
        }

        private void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            var view = View;
            var column = ColumnAt(e.ColumnIndex);
            if (view == null || column == null) return;
            if (e.RowIndex < 0)
            {
                var images = view.Images as ImageList;
                var hasImage = column.ImageIndex >= 0 && images != null && column.ImageIndex < images.Images.Count;
                if (!view.HasCustomDrawColumnHeader && !hasImage) return;
                using (var cache = new GraphicsCache(e.Graphics))
                {
                    var info = new GridColumnInfoArgs { Column = column, Bounds = e.CellBounds, Cache = cache };
                    info.InnerElements.Add(column.GetTextCaption());
                    var args = new ColumnHeaderCustomDrawEventArgs
                    {
                        Column = column, Info = info, Cache = cache, Bounds = e.CellBounds, Appearance = column.AppearanceHeader.Clone(),
                        Painter = new ObjectPainter(i => e.Paint(e.ClipBounds, ((GridColumnInfoArgs)i).InnerElements.Count == 0
                            ? DataGridViewPaintParts.Background | DataGridViewPaintParts.Border : DataGridViewPaintParts.All))
                    };
                    view.RaiseCustomDrawColumnHeader(args);
                    if (!args.Handled && hasImage)
                    {
                        e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                        var image = images.Images[column.ImageIndex];
                        e.Graphics.DrawImage(image, e.CellBounds.X + (e.CellBounds.Width - image.Width) / 2, e.CellBounds.Y + (e.CellBounds.Height - image.Height) / 2);
                        args.Handled = true;
                    }
                    e.Handled = args.Handled;
                }
                return;
            }
            if (!view.HasCustomDrawCell) return;
            var selected = e.RowIndex == view.FocusedRowHandle;
            e.PaintBackground(e.ClipBounds, selected);
            using (var cache = new GraphicsCache(e.Graphics))
            {
                var appearance = new AppearanceObject
                {
                    BackColor = selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor,
                    ForeColor = selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor,
                    Font = e.CellStyle.Font ?? Grid.Font
                };
                appearance.TextOptions.HAlignment = column.AppearanceCell.TextOptions.HAlignment;
                var args = new RowCellCustomDrawEventArgs
                {
                    RowHandle = e.RowIndex, Column = column, Cache = cache, Bounds = e.CellBounds, Appearance = appearance,
                    CellValue = view.GetRowCellValue(e.RowIndex, column), DisplayText = view.GetRowCellDisplayText(e.RowIndex, column)
                };
                view.RaiseCustomDrawCell(args);
                if (args.Handled) e.Handled = true;
            }
        }

        private void Grid_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            var view = View;
            if (view == null) return;
            var height = PreviewHeight(view);
            if (height == 0) return;
            var bounds = new Rectangle(e.RowBounds.X, e.RowBounds.Bottom - height, e.RowBounds.Width, height);
            using (var cache = new GraphicsCache(e.Graphics))
            {
                var args = new RowObjectCustomDrawEventArgs
                {
                    RowHandle = e.RowIndex, Cache = cache, Bounds = bounds, Appearance = view.Appearance.Preview.Clone(),
                    Info = new GridRowInfo { RowHandle = e.RowIndex, Bounds = bounds, Cache = cache }
                };
                view.RaiseCustomDrawRowPreview(args);
                if (args.Handled) return;
                e.Graphics.FillRectangle(args.Appearance.GetBackBrush(cache), bounds);
                var indent = view.PreviewIndent >= 0 ? view.PreviewIndent : 0;
                var text = Convert.ToString(view.GetRowCellValue(e.RowIndex, view.PreviewFieldName));
                args.Appearance.DrawString(cache, text, new Rectangle(bounds.X + indent, bounds.Y, bounds.Width - indent, bounds.Height));
            }
        }

        private void Grid_CurrentCellChanged(object sender, EventArgs e)
        {
            var view = MainView as ColumnView;
            if (_syncing || view == null || Grid.CurrentCell == null) return;
            _syncing = true;
            try { view.FocusedRowHandle = Grid.CurrentCell.RowIndex; }
            finally { _syncing = false; }
            view.RaiseSelectionChanged(Grid.CurrentCell.RowIndex);
            Grid.Invalidate();
        }

        private void Grid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            var view = View;
            if (view == null) return;
            view.PressedColumn = e.RowIndex < 0 ? ColumnAt(e.ColumnIndex) : null;
        }

        private void Grid_MouseDown(object sender, MouseEventArgs e)
        {
            var args = new MouseEventArgs(e.Button, e.Clicks, e.X + Grid.Left, e.Y + Grid.Top, e.Delta);
            if (Grid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.None && View != null) View.PressedColumn = null;
            MainView?.RaiseMouseDown(args);
            if (e.Button == MouseButtons.Right && View != null) View.RaisePopupMenuShowing(new PopupMenuShowingEventArgs(CalcHitInfo(args.Location)));
        }

        private void Grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || View == null) return;
            var cell = Grid.GetCellDisplayRectangle(e.ColumnIndex < 0 ? 0 : e.ColumnIndex, e.RowIndex, false);
            View.RaiseRowClick(new RowClickEventArgs(new MouseEventArgs(e.Button, e.Clicks, cell.X + e.X + Grid.Left, cell.Y + e.Y + Grid.Top, e.Delta), e.RowIndex));
        }

        private void Grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var view = View;
            var column = ColumnAt(e.ColumnIndex);
            if (view == null || column == null || e.Button != MouseButtons.Left) return;
            if (column.OptionsColumn.AllowSort == DefaultBoolean.False || !view.OptionsCustomization.AllowSort) return;
            var order = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            view.BeginUpdate();
            // Every header click clears the sort of all other columns here, so Shift+click does
            // not build a multi-column sort as it does in DevExpress.
            foreach (var c in view.Columns) c.SetSort(-1, ColumnSortOrder.None);
            column.SortOrder = order;
            view.EndUpdate();
        }
    }
}
