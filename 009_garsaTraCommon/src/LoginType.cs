/*
 * Ways to log in: none, email, SQL login or Windows user.
 */
namespace garsaTra.Common
{
    public enum LoginType
    {
        NoLogin,
        Email,
        SqlLogin = 2,
        WindowsUser = 3
    }
}
