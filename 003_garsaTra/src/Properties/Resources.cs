namespace garsaTra.Properties
{
    /// <summary>
    /// The project's resources class (its designer file is missing), holding the one image the code
    /// names: the "not available" weather icon, from the embedded weather images.
    /// </summary>
    internal class Resources
    {
        internal static System.Drawing.Bitmap wx_86
        {
            get { return new System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("garsaTra.Controls.Weather.Images.wx_86.png")); }
        }
    }
}
