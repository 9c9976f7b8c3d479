using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Logging;
using Janus.Windows.GridEX;
using SortOrder = Janus.Windows.GridEX.SortOrder;
using SelectionMode = Janus.Windows.GridEX.SelectionMode;
using ScrollBars = Janus.Windows.GridEX.ScrollBars;
using View = Janus.Windows.GridEX.View;
using Appearance = Janus.Windows.GridEX.Appearance;

namespace garsaTra.Common
{
    public class GridEx
    {
        /// <summary>
        /// These fields hold the colours that Enabled(true) puts back. The fields are shared by
        /// every grid.
        /// </summary>
        private static System.Drawing.Color _gridRowBackColor = SystemColors.Window;
        private static System.Drawing.Color _gridRowForeColor = SystemColors.ControlText;
        private static System.Drawing.Color _gridAltRowBackColor = SystemColors.Window;
        private static System.Drawing.Color _gridHeaderForeColor = SystemColors.ControlText;

        public static void SortByColumn(GridEX grid, bool clearKeys, string columnKey, SortOrder sortOrder)
        {
            if (clearKeys)
                grid.RootTable.SortKeys.Clear();
            // With clearKeys false the new key is appended, which makes it a secondary sort after
            // the keys already there.
            grid.RootTable.SortKeys.Add(new GridEXSortKey(grid.RootTable.Columns[columnKey], sortOrder));
        }

        private static BindingSource ConvertIQueryable<T>(IQueryable<T> query) where T : class
        {
            // The query runs here, and the dropdown binds to a list that does not follow later
            // changes to the source.
            var binding = new BindingSource { DataSource = query.ToList() };
            return binding;
        }
        public static void AddDropDown<T>(GridEX grid, string columnKey, IQueryable<T> dataSource, string dataMember, string valueMember) where T : class
        {
            AddDropDown(grid, columnKey, ConvertIQueryable(dataSource), dataMember, valueMember, false, string.Empty, false);
        }
        public static void AddDropDown<T>(GridEX grid, string columnKey, IQueryable<T> dataSource, string dataMember, string valueMember, string statusColumn) where T : class
        {
            AddDropDown(grid, columnKey, ConvertIQueryable(dataSource), dataMember, valueMember, false, statusColumn, false);
        }
        public static void AddComboBox<T>(GridEX grid, string columnKey, IQueryable<T> dataSource, string dataMember, string valueMember, string statusColumn) where T : class
        {
            AddDropDown(grid, columnKey, ConvertIQueryable(dataSource), dataMember, valueMember, false, statusColumn, true);
        }
        public static void AddDropDown<T>(GridEX grid, string columnKey, IQueryable<T> dataSource, string dataMember, string valueMember, bool showColumnHeaders, string statusColumn, bool comboBox) where T : class
        {
            AddDropDown(grid, columnKey, ConvertIQueryable(dataSource), dataMember, valueMember, showColumnHeaders, statusColumn, comboBox);
        }

        public static void AddDropDownBindingSource(GridEX grid, string columnKey, BindingSource dataSource, string dataMember, string valueMember)
        {
            AddDropDownBindingSource(grid, columnKey, dataSource, dataMember, valueMember, false);
        }
        public static void AddDropDownBindingSource(GridEX grid, string columnKey, BindingSource dataSource, string dataMember, string valueMember, bool ShowColumnHeaders)
        {
            AddDropDownBindingSource(grid, columnKey, dataSource, dataMember, valueMember, ShowColumnHeaders, string.Empty);
        }
        public static void AddDropDownBindingSource(GridEX grid, string columnKey, BindingSource dataSource, string dataMember, string valueMember, bool ShowColumnHeaders, string statusColumn)
        {
            AddDropDownBindingSource(grid, columnKey, dataSource, dataMember, valueMember, ShowColumnHeaders, statusColumn, false);
        }
        public static void AddDropDownBindingSource(GridEX grid, string columnKey, BindingSource dataSource, string dataMember, string valueMember, bool showColumnHeaders, string statusColumn, bool comboBox)
        {
            AddDropDown(grid, columnKey, dataSource, dataMember, valueMember, showColumnHeaders, statusColumn, comboBox);
        }
        /// <summary>
        /// This method provided for convenience when you have a Dictionary and you want a dropdown with both a Display part and Value part
        /// 99% of cases you should not be using this method - DO NOT USE FOR PARENT/CHILD
        /// </summary>
        public static void AddDropDownDictionary(GridEX grid, string columnKey, Dictionary<Guid, string> dataSource)
        {
            AddDropDownDictionary(grid, columnKey, dataSource, string.Empty);
        }
        /// <summary>
        /// This method provided for convenience when you have a Dictionary and you want a dropdown with both a Display part and Value part
        /// 99% of cases you should not be using this method - DO NOT USE FOR PARENT/CHILD
        /// </summary>
        public static void AddDropDownDictionary(GridEX grid, string columnKey, Dictionary<Guid, string> dataSource, string statusColumn)
        {
            AddDropDownDictionary(grid, columnKey, dataSource, false, statusColumn);
        }
        /// <summary>
        /// This method provided for convenience when you have a Dictionary and you want a dropdown with both a Display part and Value part
        /// 99% of cases you should not be using this method - DO NOT USE FOR PARENT/CHILD
        /// </summary>
        public static void AddDropDownDictionary(GridEX grid, string columnKey, Dictionary<Guid, string> dataSource, bool showColumnHeaders, string statusColumn)
        {
            AddDropDownDictionary(grid, columnKey, dataSource, showColumnHeaders, statusColumn, false);
        }
        /// <summary>
        /// This method provided for convenience when you have a Dictionary and you want a dropdown with both a Display part and Value part
        /// 99% of cases you should not be using this method - DO NOT USE FOR PARENT/CHILD
        /// </summary>
        public static void AddDropDownDictionary(GridEX grid, string columnKey, Dictionary<Guid, string> dataSource, bool showColumnHeaders, string statusColumn, bool comboBox)
        {
            // The dictionary's Value is shown and its Key (the Guid) is stored in the cell.
            AddDropDown(grid, columnKey, new BindingSource(dataSource, null), "Value", "Key", showColumnHeaders, statusColumn, comboBox);
        }

        public static void AddDropDown(GridEX grid, string columnKey, DataView dataSource, string dataMember, string valueMember)
        {
            AddDropDown(grid, columnKey, dataSource, dataMember, valueMember, false, string.Empty, false);
        }
        public static void AddDropDown(GridEX grid, string columnKey, DataView dataSource, string dataMember, string valueMember, string statusColumn)
        {
            AddDropDown(grid, columnKey, dataSource, dataMember, valueMember, false, statusColumn, false);
        }
        public static void AddComboBox(GridEX grid, string columnKey, DataView dataSource, string dataMember, string valueMember, string statusColumn)
        {
            AddDropDown(grid, columnKey, dataSource, dataMember, valueMember, false, statusColumn, true);
        }
        public static void AddDropDown(GridEX grid, string columnKey, DataView dataSource, string dataMember, string valueMember, bool showColumnHeaders, string statusColumn, bool comboBox)
        {
            AddDropDown(grid, columnKey, (object)dataSource, dataMember, valueMember, showColumnHeaders, statusColumn, comboBox);
        }

        private static void AddDropDown(GridEX grid, string columnKey, object dataSource, string dataMember, string valueMember, bool showColumnHeaders, string statusColumn, bool comboBox)
        {
            GridEXDropDown dropDown = grid.DropDowns.Add(columnKey);
            dropDown.ColumnAutoResize = true;
            dropDown.DataSource = dataSource;
            dropDown.DisplayMember = dataMember;
            dropDown.ValueMember = valueMember;
            dropDown.ColumnHeaders = showColumnHeaders ? InheritableBoolean.True : InheritableBoolean.False;
            // The dropdown's display column takes the grid column's caption as its key.
            GridEXColumn column = dropDown.Columns.Add(grid.RootTable.Columns[columnKey].Caption);
            column.DataMember = dataMember;
            column.BoundMode = ColumnBoundMode.Bound;
            // With a status column, the dropdown shows only items whose status equals (short)0.
            // The status value must therefore be an Int16 for the filter to match.
            if (statusColumn != string.Empty)
            {
                GridEXColumn bcStatus = dropDown.Columns.Add(statusColumn);
                bcStatus.DataMember = statusColumn;
                bcStatus.BoundMode = ColumnBoundMode.Bound;
                bcStatus.Visible = false;
                dropDown.ApplyFilter(new GridEXFilterCondition(bcStatus, ConditionOperator.Equal, (short)0));
            }
            // The column has to be given its dropdown before the edit type can use it. comboBox
            // lets the user type, while a dropdown only allows picking from the list.
            grid.RootTable.Columns[columnKey].DropDown = dropDown;
            grid.RootTable.Columns[columnKey].EditType = comboBox ? EditType.MultiColumnCombo : EditType.MultiColumnDropDown;
        }

        /// <summary>
        /// reads the grid's layout from a file, if the file name is empty, grid defaults are used
        /// this function can be called to reload last saved values
        /// </summary>
        /// <param name="grid">Grid to load the layout file</param>
        /// <param name="file">Full path name of the layout file</param>
        /// <param name="displayNames">IEntityDisplayNames implementing this interface, used to replace caption META tags</param>
        public static void GetLayout(GridEX grid, string file , IEntityDisplayNames displayNames)
        {
            string method = "GridEX GetLayout {0}, {1}";
            garsaTra.Logging.Log.Verbose(method, grid.Name, file);
            // A blank file name leaves the grid's current layout as it is. A name that is not
            // blank must point to a readable file, or FileStream throws to the caller.
            if (file.Trim().Length > 0)
            {
                FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
                grid.LoadLayoutFile(fs);
                fs.Close();
                fs = null;
                garsaTra.Logging.Log.Verbose("GridEX GetLayout FileOpened");
            }
            //update the layout file replacing Job with $Site$ for jobsite
            if (grid.RootTable != null && displayNames != null)
            {
                // Job wording in saved captions is turned into $Site$ tags, which
                // ChangeColumnCaptionToDisplayNames then replaces with the configured display
                // names. Case is matched exactly, so lower-case tags keep their lower case.
                foreach (GridEXColumn column in grid.RootTable.Columns)
                {
                    if (column.Caption.Contains("Job ID"))
                        column.Caption = column.Caption.Replace("Job ID", "$Site$ ID");
                    if (column.Caption.Contains("job ID"))
                        column.Caption = column.Caption.Replace("job ID", "$site$ ID");
                    if (column.Caption.Contains("Job Number"))
                        column.Caption = column.Caption.Replace("Job Number", "$Site$ ID");
                    if (column.Caption.Contains("job Number"))
                        column.Caption = column.Caption.Replace("job Number", "$site$ ID");
                    if (column.Caption.Contains("Jobsite"))
                        column.Caption = column.Caption.Replace("Jobsite", "$Site$");
                    if (column.Caption.Contains("jobsite"))
                        column.Caption = column.Caption.Replace("jobsite", "$site$");
                    if (column.Caption.Contains("Jobsites"))
                        column.Caption = column.Caption.Replace("Jobsites", "$Sites$");
                    if (column.Caption.Contains("jobsites"))
                        column.Caption = column.Caption.Replace("jobsites", "$sites$");
                }
                ChangeColumnCaptionToDisplayNames(grid, displayNames);
            }
        }

        private static void ChangeColumnCaptionToDisplayNames(GridEX grid, IEntityDisplayNames displayNames)
        {
            if (grid.RootTable != null)
            {
                foreach (GridEXColumn column in grid.RootTable.Columns)
                {
                    column.Caption = displayNames.ReplaceWithDisplayNames(column.Caption);
                }
            }
        }
        private static void ChangeColumnCaptionToMETATags(GridEX grid, IEntityDisplayNames displayNames)
        {
            if (grid.RootTable != null)
            {
                foreach (GridEXColumn column in grid.RootTable.Columns)
                {
                    column.Caption = displayNames.ReplaceWithMETATags(column.Caption);
                }
            }
        }

        public static void ChangeColumnsFormatString(GridEX grid, string from, string to)
        {
            if (grid.RootTable != null)
            {
                garsaTra.Logging.Log.Verbose("Changing Format String on Grid {0}, From: {1}, {2}", grid.Name, from, to);
                foreach (GridEXColumn column in grid.RootTable.Columns)
                    if (column.FormatString == from)
                        column.FormatString = to;
            }
        }

        /// <summary>
        /// saves the grid's layout to a file
        /// </summary>
        public static void SaveLayout(GridEX grid, string file, IEntityDisplayNames displayNames)
        {
            try
            {
                //Make sure we are not writing to a Layout without columns - GridEX error, which changes the columns property to TableHeaders
                if (file.Trim().Length > 0 && grid.GetLayout().GetXmlString().IndexOf("RootTable") >= 0)
                {
                    // Captions go back to META tags so the saved file holds no display names. The
                    // grid still shows the tags after saving, until the display names are applied
                    // again.
                    if (displayNames != null)
                        //change column captions back to { class.attribute } META tags
                        ChangeColumnCaptionToMETATags(grid, displayNames);

                    FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write);
                    grid.SaveLayoutFile(fs);

                    fs.Close();
                    fs = null;
                }
            }
            catch (System.IO.IOException)
            {
                //should not prevent us from doing anything
            }
            catch (UnauthorizedAccessException)
            {
                //possibly the layout was saved to a default VS dir that the .Net framework cannot write to
            }
        }
        /// <summary>
        /// deletes a row from the DataTable that the grid is bound to that contains that value in a specfifed column
        /// this means that the item SHOULD BE UNIQUE
        /// </summary>
        public static void RemoveRow(DataTable data, string Column, string Key)
        {
            // Quotes in Key are doubled for the DataTable filter syntax. Every matching row is
            // marked deleted, not only the first.
            DataRow[] rows = data.Select(Column + " = '" + Key.Replace("'", "''") + "'");
            for (long c = 0; c < rows.Length; c++)
                rows[c].Delete();
        }
        public static void Enabled(GridEX grid, bool enabled)
        {
            if (!enabled)
            {
                // The colours are kept in static fields that all grids share. The checks stop a
                // second disable from saving the grey disabled colours as the ones to restore.
                if (grid.RowFormatStyle.BackColor != SystemColors.Control)
                    _gridRowBackColor = grid.RowFormatStyle.BackColor;
                if (grid.RowFormatStyle.ForeColor != SystemColors.GrayText)
                    _gridRowForeColor = grid.RowFormatStyle.ForeColor;
                if (grid.AlternatingRowFormatStyle.BackColor != SystemColors.Control)
                    _gridAltRowBackColor = grid.AlternatingRowFormatStyle.BackColor;
                if (grid.HeaderFormatStyle.ForeColor != SystemColors.GrayText)
                    _gridHeaderForeColor = grid.HeaderFormatStyle.ForeColor;
                grid.RowFormatStyle.BackColor = SystemColors.Control;
                grid.RowFormatStyle.ForeColor = SystemColors.GrayText;
                grid.AlternatingRowFormatStyle.BackColor = SystemColors.Control;
                grid.HeaderFormatStyle.ForeColor = SystemColors.GrayText;
                grid.BackColor = SystemColors.Control;
            }
            else
            {
                // Enabling restores the colours saved by the last disable of any grid. If no grid
                // has been disabled yet, the system defaults from the field initialisers are used.
                grid.RowFormatStyle.BackColor = _gridRowBackColor;
                grid.RowFormatStyle.ForeColor = _gridRowForeColor;
                grid.AlternatingRowFormatStyle.BackColor = _gridAltRowBackColor;
                grid.HeaderFormatStyle.ForeColor = _gridHeaderForeColor;
                grid.BackColor = SystemColors.Window;
            }
            grid.Enabled = enabled;
        }

        public static void SetupActivityGrid(GridEX grid, string DescriptionDataMember)
        {
            Setup(grid);
            AddColumn(grid, "Description", DescriptionDataMember);
        }

        /// <summary>
        /// (string Key, string Caption, string DataMember) for each column
        /// </summary>
        public static void AddColumns(GridEX grid, params string[] Columns)
        {
            // The columns are read three at a time as key, caption and data member, and i also
            // advances inside the call. The array length must be a multiple of 3, otherwise the
            // last call indexes past the end.
            for (int i = 0; i < Columns.Length; i++)
                GridEx.AddColumn(grid.RootTable, Columns[i], Columns[++i], Columns[++i], 0, false, false);
        }
        /// <summary>
        /// adds each described column to the grid's root table
        /// </summary>
        public static void AddColumns(GridEX grid, GridExAddColumn[] Columns)
        {
            for (int i = 0; i < Columns.Length; i++)
            {
                AddColumn(grid.RootTable, Columns[i].Key, Columns[i].Caption,
                    Columns[i].DataMember, Columns[i].Width, Columns[i].IsCheckBox, Columns[i].AllowDrag);
            }
        }

        public static void AddColumn(GridEX grid, GridExAddColumn Column)
        {
            AddColumn(grid.RootTable, Column.Key, Column.Caption, Column.DataMember, Column.Width, Column.IsCheckBox, false);
        }

        public static void AddColumn(GridEX grid, string Key, string Caption, string DataMember, int Width)
        {
            AddColumn(grid.RootTable, Key, Caption, DataMember, Width, false, false);
        }
        public static void AddColumn(GridEX grid, string Key, string Caption, string DataMember, int Width, ColumnType ColumnType)
        {
            AddColumn(grid.RootTable, Key, Caption, DataMember, Width, false, false);
            // The column type is set after the column is created, and image columns are then made
            // unsortable.
            grid.RootTable.Columns[Key.Length == 0 ? Caption : Key].ColumnType = ColumnType;

            if (ColumnType == ColumnType.Image)
                grid.RootTable.Columns[Key.Length == 0 ? Caption : Key].AllowSort = false;
        }
        public static void AddColumn(GridEX grid, string Key, string Caption, string DataMember, int Width, ColumnType ColumnType, int ImageIndex)
        {
            AddColumn(grid, Key, Caption, DataMember, Width, ColumnType);
            grid.RootTable.Columns[Key.Length == 0 ? Caption : Key].ImageIndex = ImageIndex;
        }
        public static void AddColumn(GridEX grid, string Key, string Caption, string DataMember, int Width, ColumnType ColumnType, string imageKey)
        {
            AddColumn(grid, Key, Caption, DataMember, Width, ColumnType);
            grid.RootTable.Columns[Key.Length == 0 ? Caption : Key].ImageKey = imageKey;
        }
        public static void AddColumn(GridEX grid, string Key, string Caption, string DataMember)
        {
            AddColumn(grid.RootTable, Key, Caption, DataMember, 0, false, false);
        }
        public static void AddColumn(GridEX grid, string Caption, string DataMember)
        {
            AddColumn(grid.RootTable, "", Caption, DataMember, 0, false, false);
        }
        public static void AddColumn(GridEX grid, string Key, string Caption, string DataMember, int Width, bool IsCheckBox)
        {
            AddColumn(grid.RootTable, Key, Caption, DataMember, Width, IsCheckBox, false);
        }
        public static void AddColumn(GridEXTable Table, string Key, string Caption, string DataMember, int Width, bool IsCheckBox)
        {
            AddColumn(Table, Key, Caption, DataMember, Width, IsCheckBox, false);
        }
        public static void AddColumn(GridEXTable Table, string Key, string Caption, string DataMember, int Width, bool IsCheckBox, bool AllowDrag)
        {
            // An empty Key makes the caption the column key. Later lookups by key must then use
            // the caption, as the overloads above do.
            GridEXColumn column = Table.Columns.Add(Key.Length == 0 ? Caption : Key);
            if (DataMember.Length > 0)
            {
                column.BoundMode = ColumnBoundMode.Bound;
                column.DataMember = DataMember;
            }
            column.Caption = Caption;
            column.AllowDrag = false;
            column.EditType = EditType.NoEdit;
            column.Selectable = false;
            // A fixed width also stops the user from resizing the column. A width of 0 or less
            // leaves both to auto-resize.
            if (Width > 0)
            {
                column.Width = Width;
                column.AllowSize = false;
            }
            // A check-box column turns on editing for the whole table so the box can be toggled.
            // Every other column stays NoEdit and cannot be selected.
            if (IsCheckBox)
            {
                column.ColumnType = ColumnType.CheckBox;
                column.CheckBoxFalseValue = false;
                column.CheckBoxTrueValue = true;
                column.CheckBoxTriState = false;
                column.EditType = EditType.CheckBox;
                column.Selectable = true;
                column.AllowSort = false;
                Table.AllowEdit = InheritableBoolean.True;
            }
            else
                if (DataMember.Length == 0)
                    column.ColumnType = ColumnType.Image;
            column.AllowDrag = AllowDrag;

            column = null;
        }
        public static void GroupByColumn(GridEX grid, string Column)
        {
            GroupByColumn(grid, Column, false, true);
        }
        public static void GroupByColumn(GridEX grid, string Column, bool useGroupPrefix, bool useGroupHeaderBold)
        {
            // The previously grouped column is shown again first, because HideColumnsWhenGrouped
            // hides grouped columns.
            if (grid.RootTable.Groups.Count > 0)
                grid.RootTable.Groups[0].Column.Visible = true;
            grid.RootTable.Groups.Clear();
            // An empty or unknown column removes the grouping and adds nothing.
            if (Column.Length != 0)
            {
                if (grid.RootTable.Columns.Contains(Column))
                {
                    grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns[Column], SortOrder.Ascending));
                    if (!useGroupPrefix)
                        grid.RootTable.Columns[Column].DefaultGroupPrefix = "";
                }
            }
            grid.GroupMode = GroupMode.Collapsed;
            if (!useGroupHeaderBold)
            {
                grid.GroupRowFormatStyle.FontBold = TriState.False;
                // Group rows that are not bold get a font one point larger to stay distinct.
                grid.GroupRowFormatStyle.FontSize = grid.Font.Size + 1;
            }
        }
        /// <summary>
        /// applies the common appearance and behaviour settings to the grid
        /// </summary>
        /// <param name="grid">Gridto apply properties to</param>
        public static void Setup(GridEX grid)
        {
            Setup(grid, false, false, false, false, false, false);
        }
        public static void Setup(GridEX grid, bool GroupTotals, bool AddNew, bool Delete, bool Edit, bool RemoveColumns)
        {
            Setup(grid, GroupTotals, AddNew, Delete, Edit, RemoveColumns, false);
        }
        public static void Setup(GridEX grid, bool removeColumns, bool retainGroups)
        {
            Setup(grid, false, false, false, false, removeColumns, retainGroups);
        }
        public static void Setup(GridEX grid, bool GroupTotals, bool AddNew, bool Delete, bool Edit, bool RemoveColumns, bool retainGroups)
        {
            // A grid with no root table gets an empty one, so the settings below always have a
            // table to act on.
            if (grid.RootTable == null)
                grid.RootTable = new GridEXTable();
            grid.RootTable.AllowAddNew = AddNew ? InheritableBoolean.True : InheritableBoolean.False;
            grid.RootTable.AllowDelete = Delete ? InheritableBoolean.True : InheritableBoolean.False;
            grid.RootTable.AllowEdit = Edit ? InheritableBoolean.True : InheritableBoolean.False;
            grid.RootTable.AllowRemoveColumns = RemoveColumns ? InheritableBoolean.True : InheritableBoolean.False;
            grid.GridLines = GridLines.Horizontal;
            grid.GridLineStyle = GridLineStyle.Solid;
            grid.View = View.Table;
            grid.HeaderFormatStyle.Appearance = Appearance.Flat;
            grid.GroupByBoxVisible = false;
            // retainGroups keeps the groups a loaded layout has already set up.
            if (!retainGroups)
                grid.RootTable.Groups.Clear();
            grid.GroupMode = GroupMode.Collapsed;
            grid.HideSelection = HideSelection.Highlight;
            grid.HideColumnsWhenGrouped = InheritableBoolean.True;
            grid.ColumnHeaders = InheritableBoolean.True;
            grid.RowHeaders = InheritableBoolean.False;
            grid.EmptyRows = false;
            grid.DelayEditionOnClick = false;
            grid.SelectionMode = SelectionMode.SingleSelection;
            grid.UpdateMode = UpdateMode.CellUpdate;
            grid.ExpandableGroups = InheritableBoolean.True;
            grid.AlternatingColors = false;
            grid.ColumnAutoResize = true;
            grid.GroupTotals = GroupTotals ? Janus.Windows.GridEX.GroupTotals.Always : Janus.Windows.GridEX.GroupTotals.Inline;
            grid.GroupRowFormatStyle.FontBold = TriState.True;
            // Theming stays on everywhere except the cells, so the row colours set elsewhere still
            // show.
            grid.ThemedAreas = ThemedArea.All & ~ThemedArea.GridCells; //Turn off the theme on the gridcells
            grid.ScrollBars = ScrollBars.Vertical;
            grid.IncrementalSearchMode = IncrementalSearchMode.WholeWordSearch;
            grid.SelectedFormatStyle.BackColor = UI.GridHighlightBackColor;
            grid.SelectedFormatStyle.ForeColor = UI.GridHighlightForeColor;
            grid.RootTable.RowHeight = CommonMethods.GetRowHeight();
            grid.Font = new System.Drawing.Font("Segoe UI", 8.25F);
        }

        /// <summary>
        /// Selects the group row holding the value, optionally expanding it
        /// </summary>
        /// <param name="grid">The grid to select the group row in</param>
        /// <param name="expand">true to expand the group row</param>
        /// <param name="value">Value to select</param>
        public static void SelectGroup(GridEX grid, bool expand, string value)
        {
            // Only the first group row whose value text equals value is selected. Nested group
            // levels are included only if GetRows returns them.
            foreach (GridEXRow groupRow in grid.GetRows())
            {
                if (groupRow.RowType == RowType.GroupRow && groupRow.GroupValue.ToString() == value)
                {
                    grid.Row = groupRow.Position;
                    grid.EnsureVisible(groupRow.Position);
                    if (expand)
                        groupRow.Expanded = true;
                    break;
                }
            }
        }

        public delegate void GridEXSelectGroup(GridEX grid, bool expand, string value);
        public delegate bool GridEXSelect(GridEX grid, bool DataBound, string Column, string Data, bool UnselectWhenNotFound);
        private delegate bool GridEXFind(GridEXColumn column, ConditionOperator condition, object data, int start, int direction);

        /// <summary>
        /// a convience function to Set the Currentrow to the one pertaining to the Data
        /// </summary>
        /// <param name="grid">The GridEX to Select the row in</param>
        /// <param name="DataBound">true it the grid is Databound so we iterate over the DataBindings, false and the Find method is used
        /// which could be slow </param>
        /// <param name="Column">The column to search in</param>
        /// <param name="Data">The data to serach for</param>
        public static bool Select(GridEX grid, bool DataBound, string Column, string Data, GridEXSelect select)
        {
            return Select(grid, DataBound, Column, Data, true, select);
        }
        /// <summary>
        /// a convience function to Set the Currentrow to the one pertaining to the Data
        /// </summary>
        /// <param name="grid">The GridEX to Select the row in</param>
        /// <param name="DataBound">true it the grid is Databound so we iterate over the DataBindings, false and the Find method is used
        /// which could be slow </param>
        /// <param name="Column">The column to search in</param>
        /// <param name="Data">The data to serach for</param>
        public static bool Select(GridEX grid, bool DataBound, string Column, object Data, GridEXSelect select)
        {
            return Select(grid, DataBound, Column, Data, true, select);
        }
        /// <summary>
        /// a convience function to Set the Currentrow to the one pertaining to the Data
        /// </summary>
        /// <param name="grid">The GridEX to Select the row in</param>
        /// <param name="DataBound">true it the grid is Databound so we iterate over the DataBindings, false and the Find method is used
        /// which could be slow </param>
        /// <param name="Column">The column to search in</param>
        /// <param name="Data">The data to serach for</param>
        public static bool Select(GridEX grid, bool DataBound, string Column, object Data, bool UnselectWhenNotFound, GridEXSelect select)
        {
            bool selected = false;

            // With a delegate and a call from another thread, the selection runs on the grid's UI
            // thread through Invoke. Without a delegate it runs on the calling thread.
            if (select != null && grid.InvokeRequired)
                selected = (bool)(Data == null || Data is string
                    ? grid.Invoke(new GridEXSelect(select), grid, DataBound, Column, Data, UnselectWhenNotFound)
                    : grid.Invoke(new Func<bool>(() => SelectDelegate(grid, DataBound, Column, Data, UnselectWhenNotFound))));
            else
                selected = SelectDelegate(grid, DataBound, Column, Data, UnselectWhenNotFound);

            return selected;
        }

        public static bool SelectDelegate(GridEX grid, bool DataBound, string Column, object Data, bool UnselectWhenNotFound)
        {
            bool selected = false;

            try
            {
                //clear current selection
                if (UnselectWhenNotFound)
                {
                    // Row -3 leaves the grid with no current row, so a failed lookup does not keep
                    // the old selection.
                    grid.SelectedItems.Clear();
                    grid.Row = -3;
                }

                if (DataBound)
                {
                    GridEXRow gridEXRow = GetGridEXRow(grid, Column, Data);
                    if (gridEXRow != null)
                    {
                        // A row that was found but has no position, for example inside a collapsed
                        // group, still counts as selected, even though the current row is not
                        // moved.
                        if (gridEXRow.Position >= 0)
                        {
                            grid.Row = gridEXRow.Position;
                            grid.EnsureVisible(gridEXRow.Position);
                        }
                        selected = true;
                    }
                }
                else
                    selected = grid.Find(grid.RootTable.Columns[Column], default(ConditionOperator), Data, 0, 1);
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as not selected.
                Log.Error(ex);
            }
            return selected;
        }

        private static DataRow[] GetTableRows(DataTable table, string Column, object Data)
        {
            DataRow[] rows = null;
            // Only string, bool and DateTime values build a filter. Any other type returns null,
            // which means no match. bool is compared as 1 or 0.
            if (Data.GetType() == typeof(string))
                rows = table.Select(string.Format("{0} = '{1}'", Column, Data.ToString().Replace("'", "''")));
            else if (Data.GetType() == typeof(bool))
                rows = table.Select(string.Format("{0} = {1}", Column, ((bool)Data) ? 1 : 0));
            else
                if (Data.GetType() == typeof(DateTime))
                    rows = table.Select(string.Format("{0} = '{1:yyyy-MM-dd HH:mm:ss}'", Column, Data));
            return rows;
        }
        public static GridEXRow GetGridEXRow(GridEX grid, string Column, object Data)
        {
            DataRow[] rows = null;
            GridEXRow retVal = null;

            try
            {
                if (grid != null && grid.DataSource != null)
                {
                    // Exact type checks are used for DataView, DataSet and BindingSource, while
                    // DataTable also accepts subclasses. A DataSet is always searched in its first
                    // table.
                    if (grid.DataSource.GetType() == typeof(DataView))
                        rows = GetTableRows(((DataView)grid.DataSource).Table, Column, Data);
                    else if (grid.DataSource.GetType() == typeof(DataSet))
                        rows = GetTableRows(((DataSet)grid.DataSource).Tables[0], Column, Data);
                    else if (grid.DataSource as DataTable != null)
                        rows = GetTableRows((DataTable)grid.DataSource, Column, Data);
                    else if (grid.DataSource.GetType() == typeof(BindingSource))
                    {
                        BindingSource bs = (BindingSource)grid.DataSource;
                        if (bs.DataSource != null)
                        {
                            DataTable dt = (bs.DataSource as DataTable);
                            if (dt != null)
                                rows = GetTableRows(dt, Column, Data);
                            else
                            {
                                DataView dv = (bs.DataSource as DataView);
                                if (dv != null)
                                    rows = GetTableRows(dv.Table, Column, Data);
                            }
                        }
                    }
                }
                // The first matching DataRow wins, so Data should identify one row.
                if (rows != null && rows.Length > 0)
                    retVal = grid.GetRow(rows[0]);
            }
            catch
            { }
            finally
            {
                rows = null;
            }
            return retVal;
        }

        /// <summary>
        /// Searches the visible cells and group captions of the grid for the criteria,
        /// continuing after the last match
        /// </summary>
        /// <param name="grid">The grid that is searching</param>
        /// <param name="criteria">The criteria to search for</param>
        /// <param name="lastCriteria">holds the lastCriteria from the last search</param>
        /// <param name="searchRow">the next row to start searching at</param>
        /// <param name="searchColumn">the next column to start searching at</param>
        public static bool Search(GridEX grid, string criteria, ref string lastCriteria, ref int searchRow, ref int searchColumn)
        {
            return Search(grid, criteria, ref lastCriteria, ref searchRow, ref searchColumn, true);
        }

        /// <summary>
        /// Searches the visible cells and group captions of the grid for the criteria,
        /// continuing after the last match
        /// </summary>
        /// <param name="grid">The grid that is searching</param>
        /// <param name="criteria">The criteria to search for</param>
        /// <param name="lastCriteria">holds the lastCriteria from the last search</param>
        /// <param name="searchRow">the next row to start searching at</param>
        /// <param name="searchColumn">the next column to start searching at</param>
        /// <param name="alert">true to show a message when nothing more is found</param>
        public static bool Search(GridEX grid, string criteria, ref string lastCriteria, ref int searchRow, ref int searchColumn, bool alert)
        {
            bool firstTime = true;
            // Criteria are compared upper-cased, so "abc" and "ABC" continue the same search
            // instead of restarting it.
            criteria = criteria.ToUpper();
            // New criteria restart the scan at the first row, before the first column. firstTime
            // is cleared here, and the message at the end relies on that.
            if (criteria != lastCriteria)
            {
                searchRow = 0;
                searchColumn = -1;
                lastCriteria = criteria;
                firstTime = false;
            }
            //if we are ON a cell, move past the current cell in order to show one with the possible current multiple finds in a cell
            if (searchColumn > -1)
            {
                if (grid.AllowEdit == Janus.Windows.GridEX.InheritableBoolean.False || grid.RootTable.AllowEdit == Janus.Windows.GridEX.InheritableBoolean.False)
                {
                    searchRow++;
                    searchColumn = -1;
                }
            }
            // Stop group rows being selected - causes error
            if (searchColumn == 0 && (searchRow < grid.RowCount && grid.GetRow(searchRow).RowType == RowType.GroupRow))
            {
                searchRow++;
                if (searchRow >= grid.RowCount)
                {
                    searchRow = 0;
                    searchColumn = -1;
                }
            }
            bool found = false;
            // Only the starting row resumes after searchColumn. Every later row starts from its
            // first cell because searchColumn is reset to -1 at the bottom of the loop.
            for (int i = searchRow; i < grid.RowCount; i++)
            {
                GridEXRow row = grid.GetRow(i);
                switch (row.RowType)
                {
                    case RowType.Record:
                        // Starting at searchColumn + 1 skips the cell of the previous match. For
                        // example, with the last match at row 4, column 2, the scan resumes at row
                        // 4, column 3.
                        for (int j = searchColumn + 1; j < row.Cells.Count; j++)
                        {
                            // Hidden columns are skipped, and the match is against the cell's
                            // display text, not its underlying value.
                            if (row.Cells[j] != null && row.Cells[j].Column.Visible && (row.Cells[j].Text.ToString().ToUpper().IndexOf(criteria) != -1))
                            {
                                grid.Row = i;
                                grid.CurrentColumn = row.Cells[j].Column;
                                grid.EditMode = EditMode.Always;
                                searchRow = i;
                                searchColumn = j;
                                found = true;
                                break;
                            }
                        }
                        break;
                    case RowType.GroupRow:
                        // A group row matches on its caption. It has no cells to search.
                        if (row.GroupCaption.ToUpper().IndexOf(criteria) != -1)
                        {
                            grid.Row = i;
                            grid.EditMode = EditMode.Always;
                            searchRow = i;
                            searchColumn = 0;
                            found = true;
                        }
                        break;
                }
                if (found)
                    break;
                searchColumn = -1;
            }
            if (!found)
            {
                if (alert)
                {
                    // If this was a new criteria started from row 0, the text is not in the grid
                    // at all. Otherwise the earlier matches have run out.
                    if (!firstTime && searchRow == 0)
                        System.Windows.Forms.MessageBox.Show(grid.ParentForm, "The specified text was not found.", "Search", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    else
                        System.Windows.Forms.MessageBox.Show(grid.ParentForm, "No more more matches found.", "Search", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // After a miss the position is reset, so the next call starts again from the top.
                searchRow = 0;
                searchColumn = -1;
            }
            return found;
        }
    }
}
