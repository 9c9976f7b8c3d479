namespace garsaTra.Resources
{
    /// <summary>
    /// Each value is the edge length in pixels, used for both width and height.
    /// </summary>
    public enum IconSizes
    {
        Size16x16 = 16,
        Size24x24 = 24,
        Size32x32 = 32,
        Size48x48 = 48,
        Size96x96 = 96
    }
}
