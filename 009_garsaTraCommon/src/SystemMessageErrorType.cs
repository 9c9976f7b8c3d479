/*
 * Severity of a system message, from Error at one to Information at three.
 */
namespace garsaTra.Common
{
    public enum SystemMessageErrorType
    {
        Error = 1,
        Warning,
        Information
    }
}
