namespace RalsaTix
{
    /// <summary>
    /// The signed-in employee's security options. Employee.Permissions (AppSettings.EmployeePermissions)
    /// holds one bit per option: option n is bit n. The numbers are those the screens ask for:
    /// 1 edit employees, 2 edit locations, 3 edit cost codes, 4 employees, 5 locations, 6 cost codes,
    /// 7 clock in for others, 9 history, 10 edit history, 11 who's here, 12 groups, 13 field notes,
    /// 16 set the clock, 17 preferences, 19 clock event screen, 20 sync.
    /// </summary>
    public class SecurityOption
    {
        public const int LOCATIONS = 2;

        public static class ops
        {
            public const int History_List_Edit = 10;
        }

        // The options that put a button on the manage (home) screen beside Clock Me In.
        private static readonly int[] _manageOptions = { 4, 5, 6, 7, 9, 11, 12, 13, 20 };

        public static bool HasSecurityOption(int option)
        {
            return (AppSettings.Instance.EmployeePermissions & (1L << option)) != 0;
        }

        /// <summary>
        /// True when the employee may do more than clock in and out, so that login opens the home
        /// screen rather than the clock screen.
        /// </summary>
        public static bool ShowManageForm()
        {
            foreach (int option in _manageOptions)
            {
                if (HasSecurityOption(option))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// The signed-in employee's permission mask (AppSettings.EmployeePermissions).
    /// </summary>
    public struct EmployeePermissions
    {
        private long _mask;

        public static implicit operator EmployeePermissions(long mask)
        {
            EmployeePermissions p = new EmployeePermissions();
            p._mask = mask;
            return p;
        }
    }
}
