/*
 * Names embedded stylesheets; Resource.GetCSS builds each resource name from these.
 */
namespace garsaTra.Resources.CSS
{
    public enum CSS
    {
        garsaTraStyles,
    }
}
