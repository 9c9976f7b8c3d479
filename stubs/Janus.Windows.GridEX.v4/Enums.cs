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
    public enum SelectionMode { SingleSelection, MultipleSelection }
    public enum ScrollBars { None, Horizontal, Vertical, Both }
    public enum Appearance { Raised, Flat }
    public enum View { Table }
    public enum HideSelection { HighlightInactive, Highlight }
    public enum GridLines { Both, Horizontal, Vertical, None }
    public enum GridLineStyle { Solid, Dotted }
    public enum GroupMode { Expanded, Collapsed }
    public enum EditMode { EditOff, EditOn, Always }
    public enum UpdateMode { RowUpdate, CellUpdate }
    public enum GroupTotals { Never, Always, Inline }
    public enum IncrementalSearchMode { FirstCharacter, WholeWordSearch }
    public enum FormatMode { UseIFormattable, Custom }
    [Flags]
    public enum ThemedArea { None = 0, GridCells = 1, Headers = 2, ScrollBars = 4, GroupRows = 8, All = 15 }
}
