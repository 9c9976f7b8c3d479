// Stand-in for Janus Systems' GridEX v4: rows, cells, event arguments and the saved layout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Janus.Windows.GridEX
{
    public class GridEXRow
    {
        internal readonly List<GridEXRow> Children = new List<GridEXRow>();
        private bool _expanded;

        internal GridEXRow(GridEX grid, RowType rowType, object dataRow)
        {
            GridEX = grid;
            RowType = rowType;
            DataRow = dataRow;
            Cells = new GridEXCellCollection();
            Position = -1;
        }

        public GridEX GridEX { get; private set; }
        public RowType RowType { get; private set; }
        /// <summary>The bound list item (a DataRowView for a DataTable/DataView); null on group rows.</summary>
        public object DataRow { get; private set; }
        public GridEXCellCollection Cells { get; private set; }
        public object GroupValue { get; internal set; }
        public string GroupCaption { get; internal set; }
        /// <summary>Index among the rows the grid shows; -1 while hidden in a collapsed group.</summary>
        public int Position { get; internal set; }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (_expanded == value)
                    return;
                _expanded = value;
                if (RowType == RowType.GroupHeader)
                    GridEX.GroupExpandedChanged(this);
            }
        }

        internal void SetExpanded(bool expanded) { _expanded = expanded; }
    }

    public class GridEXCell
    {
        private string _text;

        internal GridEXCell(GridEXColumn column, object value, string text)
        {
            Column = column;
            Value = value;
            _text = text;
        }

        public GridEXColumn Column { get; private set; }
        public object Value { get; internal set; }
        /// <summary>The shown text; a FormattingRow handler may replace it.</summary>
        public string Text { get { return _text; } set { _text = value ?? string.Empty; } }
    }

    public class GridEXCellCollection
    {
        private readonly List<GridEXCell> _items = new List<GridEXCell>();
        public int Count { get { return _items.Count; } }
        public GridEXCell this[int index] { get { return _items[index]; } }
        public GridEXCell this[string columnKey] { get { return _items.FirstOrDefault(c => string.Equals(c.Column.Key, columnKey, StringComparison.OrdinalIgnoreCase)); } }
        internal void Add(GridEXCell cell) { _items.Add(cell); }
    }

    /// <summary>
    /// Holds only Clear here, which drops the view's highlight without changing Row, unlike GridEX,
    /// whose collection also counts and lists the selected rows.
    /// </summary>
    public class GridEXSelectedItemCollection
    {
        private readonly GridEX _grid;
        internal GridEXSelectedItemCollection(GridEX grid) { _grid = grid; }
        public void Clear() { _grid.ClearSelection(); }
    }

    /// <summary>
    /// Empty in this stub, so CellValueChanged handlers get no e.Column, unlike GridEX, where it
    /// names the edited column.
    /// </summary>
    public class ColumnActionEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Empty here as well, so RowDoubleClick handlers get no e.Row, which GridEX supplies.
    /// </summary>
    public class RowActionEventArgs : EventArgs
    {
    }

    public class RowLoadEventArgs : EventArgs
    {
        public RowLoadEventArgs(GridEXRow row) { Row = row; }
        public GridEXRow Row { get; private set; }
    }

    public class InitCustomEditEventArgs : EventArgs
    {
        public InitCustomEditEventArgs(GridEXRow row, GridEXColumn column, object value) { Row = row; Column = column; Value = value; }
        public GridEXRow Row { get; private set; }
        public GridEXColumn Column { get; private set; }
        public object Value { get; set; }
    }

    public delegate void ColumnActionEventHandler(object sender, ColumnActionEventArgs e);
    public delegate void RowActionEventHandler(object sender, RowActionEventArgs e);
    public delegate void RowLoadEventHandler(object sender, RowLoadEventArgs e);

    /// <summary>
    /// A grid layout as XML: the root table's columns, groups and sort keys.
    /// </summary>
    public class GridEXLayout
    {
        private readonly XElement _xml;

        internal GridEXLayout(XElement xml) { _xml = xml; }

        public string GetXmlString() { return _xml.ToString(); }

        /// <summary>
        /// Writes only the root table's columns, groups and sort keys, unlike GridEX, whose layouts
        /// also keep grid settings such as format styles, which this stub neither saves nor
        /// restores.
        /// </summary>
        internal static GridEXLayout From(GridEXTable table)
        {
            XElement root = new XElement("GridEXLayoutData");
            if (table != null && table.Columns.Count > 0)
            {
                root.Add(new XElement("RootTable",
                    new XElement("Columns", table.Columns.Select(c => new XElement("Column",
                        new XAttribute("Key", c.Key), new XAttribute("Caption", c.Caption), new XAttribute("DataMember", c.DataMember),
                        new XAttribute("Width", c.Width), new XAttribute("Visible", c.Visible), new XAttribute("FormatString", c.FormatString),
                        new XAttribute("ColumnType", c.ColumnType), new XAttribute("EditType", c.EditType)))),
                    new XElement("Groups", Enumerable.Range(0, table.Groups.Count).Select(i => new XElement("Group",
                        new XAttribute("ColumnKey", table.Groups[i].Column.Key), new XAttribute("SortOrder", table.Groups[i].SortOrder)))),
                    new XElement("SortKeys", table.SortKeys.Select(k => new XElement("SortKey",
                        new XAttribute("ColumnKey", k.Column.Key), new XAttribute("SortOrder", k.SortOrder))))));
            }
            return new GridEXLayout(root);
        }

        internal static GridEXTable Read(Stream stream)
        {
            XElement rootTable = XElement.Load(stream).Element("RootTable");
            if (rootTable == null)
                return null;
            GridEXTable table = new GridEXTable();
            foreach (XElement c in rootTable.Element("Columns").Elements("Column"))
            {
                GridEXColumn column = table.Columns.Add((string)c.Attribute("Key"));
                column.Caption = (string)c.Attribute("Caption");
                column.DataMember = (string)c.Attribute("DataMember");
                column.BoundMode = column.DataMember.Length > 0 ? ColumnBoundMode.Bound : ColumnBoundMode.Unbound;
                column.Width = (int)c.Attribute("Width");
                column.Visible = (bool)c.Attribute("Visible");
                column.FormatString = (string)c.Attribute("FormatString");
                column.ColumnType = (ColumnType)Enum.Parse(typeof(ColumnType), (string)c.Attribute("ColumnType"));
                column.EditType = (EditType)Enum.Parse(typeof(EditType), (string)c.Attribute("EditType"));
            }
            foreach (XElement g in rootTable.Element("Groups").Elements("Group"))
                table.Groups.Add(new GridEXGroup(table.Columns[(string)g.Attribute("ColumnKey")], (SortOrder)Enum.Parse(typeof(SortOrder), (string)g.Attribute("SortOrder"))));
            foreach (XElement k in rootTable.Element("SortKeys").Elements("SortKey"))
                table.SortKeys.Add(new GridEXSortKey(table.Columns[(string)k.Attribute("ColumnKey")], (SortOrder)Enum.Parse(typeof(SortOrder), (string)k.Attribute("SortOrder"))));
            return table;
        }
    }
}
