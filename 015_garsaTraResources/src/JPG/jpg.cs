/*
 * Names embedded JPEG images, loaded by name plus ".jpg".
 */
namespace garsaTra.Resources.JPG
{
    public enum jpg
    {
        Notification = 1
    }
}
