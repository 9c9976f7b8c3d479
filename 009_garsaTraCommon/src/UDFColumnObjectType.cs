namespace garsaTra.Common
{
    /// <summary>
    /// The names of possible UDF UI field types.
    /// <remarks>These need to match the values in the lu_UDFObjectType table.</remarks>
    /// </summary>
    public enum UDFColumnObjectType
    {
        /// <summary>
        /// Values run 1 through 8 and match the member numbers in UDFObjectType.
        /// </summary>
        CheckBox = 1,
        CheckedListBox,
        ComboBox,
        ListBox,
        ListView,
        MaskedTextBox,
        RichTextBox,
        TextBox
    }
}
