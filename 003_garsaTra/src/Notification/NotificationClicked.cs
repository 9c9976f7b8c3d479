/*
 * Declares NotificationClicked, a callback type that takes no arguments and returns nothing.
 */
namespace garsaTra.Notification
{
    public delegate void NotificationClicked();
}
