using System;
using System.Data;
using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    /// <summary>
    /// Class for handling employee applications
    /// </summary>
    public class EmployeeApplication : IDataModifiable, IData, IDisposable
    {
        #region Class properties
        private System.Guid _employeeGUID = System.Guid.Empty;
        private string _application = string.Empty;
        private GUIDUpdated _guidUpdated;
        private bool _changed = false;

        public EmployeeApplication() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="EmployeeGUID">Employee's GUID</param>
        public EmployeeApplication(Guid EmployeeGUID)
        {
            // Load does nothing, so this constructor only records the GUID.
            _employeeGUID = EmployeeGUID;
            Load();
        }
        /// <summary>
        /// Clears the properties
        /// </summary>
        public void Clear()
        {
            _employeeGUID = Guid.Empty;
            _application = string.Empty;
        }

        /// <summary>
        /// Event that fires when there is an update
        /// </summary>
        public GUIDUpdated GUIDUpdated
        {
            set { _guidUpdated = value; }
        }

        /// <summary>
        /// indicates whether any property has changed
        /// </summary>
        public bool Changed
        {
            get { return _changed; }
            set { _changed = value; }
        }
        /// <summary>
        /// Employee's GUID
        /// </summary>
        public Guid EmployeeGUID
        {
            get { return _employeeGUID; }
            set
            {
                // Changed is set only when the value really differs, so assigning the same value
                // leaves a clean object clean.
                if (Validation.IsPropertyChanged(_employeeGUID, value))
                {
                    _changed = true;
                    _employeeGUID = value;
                }
            }
        }
        /// <summary>
        /// Current application
        /// </summary>
        public string Application
        {
            get { return _application; }
            set
            {
                if (Validation.IsPropertyChanged(_application, value))
                {
                    _changed = true;
                    _application = value;
                }
            }
        }

        #endregion

        #region Class conversion methods
        /// <summary>
        /// Converts a EmployeeApplicationRow to an employee application object
        /// </summary>
        /// <param name="drEmployeeApplication">EmployeeApplicationRow returned from the database</param>
        public void ConvertFrom(garsaTraDataSet.EmployeeApplicationRow drEmployeeApplication)
        {
            // The update callback fires before the fields change, and only when the row belongs to
            // a different employee.
            if (drEmployeeApplication.EmployeeGUID != _employeeGUID)
            {
                if (_guidUpdated != null)
                {
                    _guidUpdated(drEmployeeApplication.EmployeeGUID);
                }
            }

            Clear();

            _employeeGUID = drEmployeeApplication.EmployeeGUID;
            _application = drEmployeeApplication.Application;
        }

        /// <summary>
        /// Converts the application object to a EmployeeApplicationRow object that
        /// can be used on the as a datarow in the EmployeeApplicationDataTable
        /// </summary>
        /// <returns>EmployeeApplicationRow</returns>
        public garsaTraDataSet.EmployeeApplicationRow ConvertToEmployeeApplicationRow()
        {
            // A throwaway table is used only as a factory for a row. The table is disposed
            // straight after, while the detached row is still returned.
            garsaTraDataSet.EmployeeApplicationDataTable dtEmployeeApplications = garsaTra.DataLayer.EmployeeApplications.NewDataTable();
            garsaTraDataSet.EmployeeApplicationRow drEmployeeApplication = null;

            try
            {
                drEmployeeApplication = dtEmployeeApplications.AddEmployeeApplicationRow(_employeeGUID, _application);
            }
            catch (System.Exception exc)
            {
                Logging.Log.Warning(exc.Message);
                // Rethrowing with "throw exc" restarts the stack trace at this method.
                throw exc;
            }
            finally
            {
                dtEmployeeApplications.Dispose();
                dtEmployeeApplications = null;
            }

            return drEmployeeApplication;
        }
        #endregion

        #region Methods

        #region DataCRUD methods

        /// <summary>
        /// Adds the application permissions for an employee to the database
        /// Assumes the GUID exists, so add can be used for both update and new files
        /// </summary>
        public void Add()
        {
            // An empty GUID gets a new one, and the callback then reports that GUID back to the
            // owner.
            if (_employeeGUID == Guid.Empty)
            {
                _employeeGUID = System.Guid.NewGuid();
            }
            garsaTra.DataLayer.EmployeeApplication oEmployeeApplication = new garsaTra.DataLayer.EmployeeApplication();
            oEmployeeApplication.Add(ConvertToEmployeeApplicationRow());
            if (_guidUpdated != null)
            {
                _guidUpdated(_employeeGUID);
            }
            oEmployeeApplication = null;
            _changed = false;
        }

        /// <summary>
        /// Not used, call update(bool HasApplication) to update appllication permissions 
        /// because the class doesn't know how to check if the assignment is empty or not
        /// </summary>
        public void Update()
        {
            // the update in this class cannot add or remove the application operation
            // you need to pass a "HasApplication" value to determine whether a record is added or deleted.
        }
        /// <summary>
        /// Used to update, calls add or delete based on HasApplication value
        /// </summary>
        /// <param name="HasApplication">Based on whether the employee has the application assignment or not</param>
        public void Update(bool HasApplication)
        {
            // True stores the employee/application pair. False removes only this one application.
            if (HasApplication)
            {
                Add();
            }
            else
            {
                Delete(false);
            }

        }

        /// <summary>
        /// Used to update, calls add or delete based on HasApplication value
        /// </summary>
        /// <param name="EmployeeGUID"></param>
        /// <param name="Application"></param>
        /// <param name="HasApplication"></param>
        public void Update(Guid EmployeeGUID, string Application, bool HasApplication)
        {
            // The properties are set through their setters, so Changed reflects the new values
            // before Update runs.
            this.EmployeeGUID = EmployeeGUID;
            this.Application = Application;
            Update(HasApplication);
        }
        /// <summary>
        /// Deletes the selected application settings for an employee
        /// </summary>
        public void Delete()
        {
            Delete(false);
        }

        /// <summary>
        /// Deletes application permissions, call with true to remove all operations or just the selected operation
        /// </summary>
        /// <param name="AllApplications">deletes all entries for a GUID when true</param>
        public void Delete(bool AllApplications)
        {
            garsaTra.DataLayer.EmployeeApplication oEmployeeApplication = new garsaTra.DataLayer.EmployeeApplication();
            // Passing an empty application name asks the data layer to delete every application
            // row for the employee.
            oEmployeeApplication.Delete(_employeeGUID, (AllApplications ? "" : _application));
            oEmployeeApplication = null;
            _changed = false;
            // After a delete the object is cleared, so it no longer refers to the employee.
            Clear();
        }
        /// <summary>
        /// Returns EmployeeApplicationRow to calling procedures
        /// </summary>
        /// <returns></returns>
        public DataRow DataRow
        {
            get { return ConvertToEmployeeApplicationRow(); }
        }
        /// <summary>
        /// Method stub to meet Interface Implimentation
        /// </summary>
        public void Load()
        {
            // nothing to do on this one.
        }
        /// <summary>
        /// Checks to see if an employee has the application operation available
        /// </summary>
        /// <param name="EmployeeGUID"></param>
        /// <returns>True if the employee has the application assignment</returns>
        public bool IsApplicationLoaded(Guid EmployeeGUID, string Application)
        {
            bool blnIsOp = false;
            using (garsaTra.DataLayer.EmployeeApplications oEmployeeApplication = new garsaTra.DataLayer.EmployeeApplications())
            {
                // An empty application name is checked as "EQTRK".
                using (garsaTraDataSet.EmployeeApplicationDataTable dtEmployeeApplications = oEmployeeApplication.Load(EmployeeGUID,(Application == "" ? "EQTRK" : Application)))
                {
                    blnIsOp = dtEmployeeApplications.Rows.Count > 0;
                }
            }
            return blnIsOp;
        }

        public DataTable DataTable
        {
            get { return null; }
        } 
        #endregion

        public static bool EmployeeHasEquipment(Guid EmployeeGUID, string Application)
        {
            using (garsaTra.DataLayer.EmployeeApplication eh = new garsaTra.DataLayer.EmployeeApplication())
            {
                return eh.Select(EmployeeGUID, Application );
            }
        }


        #region Static Methods

        /// <summary>
        /// Gets the current usage for the selected application
        /// </summary>
        /// <param name="Application">Application name to check</param>
        /// <returns>returns true if assignment is available</returns>
        public static bool IsLicenseAvailable(string Application)
        {
            int Total=0;
            int InUse=0;
            GetUsage(Application, out Total, out InUse);
            // A licence is counted as available only while assigned seats are strictly below the
            // total. With Total 5 and InUse 5 this returns false.
            return Total > InUse;
        }

        /// <summary>
        /// Gets the current usage for the selected application
        /// </summary>
        /// <param name="Application">Application name to check</param>
        /// <param name="Total">total number of assignments</param>
        /// <param name="InUse">number of assignments in use</param>
        public static void GetUsage(String Application, out int Total, out int InUse)
        {
            // Both outputs start at zero, so a data layer that leaves them untouched reports no
            // licences.
            Total = 0;
            InUse = 0;
            garsaTra.DataLayer.EmployeeApplication oEmployeeApplication = new garsaTra.DataLayer.EmployeeApplication();
            oEmployeeApplication.GetUsage(Application, out Total, out InUse);
            oEmployeeApplication = null;
        }
        #endregion

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

    }
}
