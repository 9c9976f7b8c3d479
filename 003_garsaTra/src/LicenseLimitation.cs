using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;
using ApplicationSettings = garsaTra.Common.SystemSettings;

namespace garsaTra
{
    /// <summary>
    /// Static view of license limits derived from which applications SerialNumber reports as valid.
    /// </summary>
    public class LicenseLimitation
    {
        private static bool _hasLimitations;
        private static bool _starterEdition;
        private static bool _checkedLimitations;
        private static int _employeeLimit;

        /// <summary>
        /// Does the License have any limitations?
        /// (starter edition and no employee limit)
        /// </summary>
        public static bool StarterEdition
        {
            get
            {
                // HasLimitations runs the check first, so _starterEdition is current when it is
                // read.
                return HasLimitations && _starterEdition;
            }
        }

        /// <summary>
        /// Does the License have any limitations?
        /// (starter edition or employee limit)
        /// </summary>
        public static bool HasLimitations
        {
            get
            {
                CheckForLimitations();
                return _hasLimitations;
            }
        }

        /// <summary>
        /// Check to see if the installed license has application limitations.
        /// There will be a starter edition application or an application that includes the employee limit.
        /// 
        /// This will set the serial application name based on the limitation,
        ///  so that Entity Framework can read settings
        /// </summary>
        public static void CheckForLimitations(bool checkAgain = false)
        {
            if (!_checkedLimitations || checkAgain)
            {
                //check if we have a starter app, but no full
                _starterEdition = SerialNumber.HasValidApplication("TSSE30") && !SerialNumber.HasValidApplication("TSS30");

                //can have starter edition or employee limit, not both.
                _hasLimitations = _starterEdition || SerialNumber.HasValidApplication("TSENT");
                // GetEmployeeLimit reads both flags, so they must be set before it runs.
                if (_hasLimitations)
                {
                    GetEmployeeLimit();

                    if (_starterEdition)
                    {
                        // SerialNumber and ApplicationSettings get the same name so that settings
                        // are read under the starter application.
                        SerialNumber.ApplicationName = "TSSE30";
                        ApplicationSettings.SerialApplicationName = "TSSE30";
                    }
                }
            }
        }

        /// <summary>
        /// When a limitation exists, get how many employees are allowed.
        /// </summary>
        private static void GetEmployeeLimit()
        {
            if (_hasLimitations)
            {
                if (_starterEdition)
                {
                    //employee limit for starter edition is 10.
                    _employeeLimit = 10;
                }
                else
                {
                    int NeedToCreate;
                    int MayCreate;
                    // Only MayCreate becomes the limit; NeedToCreate is not used.
                    License.Count("TSEMP", out NeedToCreate, out MayCreate);

                    _employeeLimit = MayCreate;
                }
            }
        }

        /// <summary>
        /// The limit of employees that are allowed.
        /// (Zero if there is no limitation)
        /// </summary>
        public static int EmployeeLimit
        {
            get
            {
                // Reading this does not run a check. It is zero until a check finds a limitation.
                return _employeeLimit;
            }
        }

        /// <summary>
        /// The application name to check for starter edition
        /// </summary>
        public static string StaterEditionAppName
        {
            get { return "TSSE30"; }
        }

        /// <summary>
        /// Get the number of active employees
        /// </summary>
        public static int ActiveEmployeeCount
        {
            get
            {
                using (QueryRepository repo = new QueryRepository())
                {
                    // Only employees with active status count, and each read opens a new
                    // repository.
                    return repo.GetAll<Employee>(e => e.Status == (int)ModelDefinition.MasterTypes.STATUS_ACTIVE).Count();
                }
            }
        }

        /// <summary>
        /// Get the remaining unused employee licenses (if there are limitations).
        /// 
        /// Note: Inactive employees do not count toward allowed employees, 
        /// but they can slow the processing of reports, because reports always have to read inactive employees.
        /// </summary>
        public static int RemainingEmployeeLicenses
        {
            get
            {
                int remainingLicenses = EmployeeLimit - ActiveEmployeeCount;

                // Clamped at zero, so a limit of 10 with 12 active reports 0, not -2.
                return remainingLicenses < 0 ? 0 : remainingLicenses;
            }
        }

        /// <summary>
        /// Is there a limitation and has the employee count exceeded the limitation?
        /// </summary>
        public static bool OverLimit
        {
            get
            {
                bool isOverLimit = false;

                if (HasLimitations)
                {
                    // Reaching the limit exactly counts as over: a limit of 10 with 10 active
                    // leaves 0, which blocks further employees.
                    isOverLimit = RemainingEmployeeLicenses <= 0;
                }
                return isOverLimit;
            }
        }
    }
}
