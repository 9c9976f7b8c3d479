namespace garsaTra
{
    ///<Summary>
    /// Handles the checking of the garsaTra Project Management system.
    ///
    /// The Project Management System is seperate to the Time System
    /// - Each tool has a different Serial number
    /// - Each tool has a different installation key
    /// - There is a totally different set of DLL's
    /// - The DLL's are on seperate entension servers for each tool
    /// - The Time seats are shared but the depletion of time seats is maintained individually
    ///</Summary>
    public class BudgetSystem
    {
        #region Fields

        private static bool _installed;

        #endregion Fields

        #region Auto-Properties

        #region Installed

        public static bool Installed
        {
            get
            {
                // Only a true result is cached. A false result re-runs the Enterprise and serial
                // checks on every read, so a licence that becomes valid later is picked up.
                if (!_installed)
                {
                    if (Enterprise.Enabled)
                    {
                        // budgets are now standard to Enterprise - as of 4.2 27 Jan 2011
                        _installed = true;
                    }
                    else
                    {
                        using (SerialNumber sn = new SerialNumber())
                        {
                            // The budget module has its own serial, checked here under the module
                            // code "PRJM".
                            _installed = sn.IsValid("PRJM");
                        }
                    }
                }
                return _installed;
            }
        }

        #endregion Installed

        #endregion Auto-Properties
    }
}
