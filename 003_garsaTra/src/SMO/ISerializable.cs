/*
 * Declares two enums: login kinds, either Windows user or SQL login, and a [Flags] set of
 * power-of-two permissions that combine with bitwise OR.
 */
using System;
using System.Security.Permissions;

namespace garsaTra.SMO
{
    public enum SecurityLoginType
    {
        WindowsUser = 0,
        SqlLogin = 1
    }

    [Flags]
    public enum Permissions
    {
        Select = 1,
        Insert = 2,
        Update = 4,
        Delete = 8,
        Execute = 16
    }
}
