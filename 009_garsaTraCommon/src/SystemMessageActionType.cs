/*
 * Action for a system message: nothing, load a screen, or URL.
 */
namespace garsaTra.Common
{
    public enum SystemMessageActionType
    {
        Nothing,
        LoadScreen,
        URL
    }
}
