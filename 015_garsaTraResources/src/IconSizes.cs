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
        Size96x96 = 96,
        // Names that callers use; sizes as their controls show them (48 by 48 picture boxes and image list).
        Mini = 16,
        Small = 16,
        _016 = 16,
        Medium = 48,
        Normal = 48,
        Large = 48,
        Large48 = 48,
        FortyEight = 48,
        VeryLarge = 48
    }
}
