// Stand-in for Janus Systems' GridEX v4 (Janus.Windows.GridEX.v4.dll): the enums the code names, with only the members it uses.
using System;

namespace Janus.Windows.GridEX
{
    public enum InheritableBoolean { Default, True, False }
    public enum TriState { Empty, True, False }
    // The code names the group caption row three ways; all are the same row kind.
    public enum RowType { Record, GroupHeader, GroupRow = GroupHeader, GroupHeaderRow = GroupHeader }
    public enum ColumnType { Text, CheckBox, Image }
    public enum EditType { NoEdit, TextBox, CheckBox, MultiColumnDropDown, MultiColumnCombo }
    public enum ColumnBoundMode { Bound, Unbound }
    public enum ConditionOperator { Equal }
    public enum SortOrder { Ascending, Descending }
    public enum SelectionMode { SingleSelection }
    public enum ScrollBars { Both, Vertical }
    public enum Appearance { Flat }
    public enum View { Table }
    public enum HideSelection { Highlight }
    public enum GridLines { Both, Horizontal }
    public enum GridLineStyle { Solid }
    public enum GroupMode { Expanded, Collapsed }
    public enum EditMode { Always }
    public enum UpdateMode { CellUpdate }
    public enum GroupTotals { Always, Inline }
    public enum IncrementalSearchMode { WholeWordSearch }
    public enum FormatMode { UseIFormattable, Custom }
    [Flags]
    public enum ThemedArea { GridCells = 1, All = 15 }
}
