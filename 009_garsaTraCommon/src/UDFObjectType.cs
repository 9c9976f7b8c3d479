namespace garsaTra.Common
{
    /// <summary>
    /// The names of possible UDF UI field types.
    /// <remarks>These need to match the values in the lu_UDFObjectType table.</remarks>
    /// </summary>
    public enum UDFObjectType
    {
        /// <summary>
        /// None is pinned to 9 while CheckBox restarts at 1, so TextBox is 8 and no member is 0.
        /// </summary>
        None = 9,
        CheckBox = 1,
        CheckedListBox,
        ComboBox,
        ListBox,
        ListView,
        MaskedTextBox,
        RichTextBox,
        TextBox,
        // Names the other parts use; a drop-down list is the ListBox editor (a DropDownList combo box)
        TEXT = TextBox,
        DROPDOWNLIST = ListBox
    }
}
