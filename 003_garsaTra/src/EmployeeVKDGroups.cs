using System;
using System.Data;
using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    /// <summary>
    /// Holds a table of employee VKD group rows, reloaded by Load and freed on Dispose.
    /// </summary>
    public class EmployeeVKDGroups : IData, IDisposable
    {
        #region Methods

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            ClearDataTable();
        }

        /// <summary>
        /// Load data into the datatable
        /// </summary>
        public void Load()
        {
            ClearDataTable();
            DataLayer.EmployeeVKDGroups vkdg = new DataLayer.EmployeeVKDGroups();
            // Passing Guid.Empty to the employee lookup is how the full set is requested here.
            _dataTable = vkdg.GetByEmployeeGUID(garsaTra.UserSettings.LastNameFirst, Guid.Empty);
            vkdg = null;
        }
        /// <summary>
        /// Wipes out the datatable values
        /// </summary>
        public void Clear()
        {
            // This throws if Load has not been called, or after Dispose, because the table is then
            // null.
            _dataTable.Clear();
        }

        /// <summary>
        /// Datatable with all the Employee VKD group information
        /// </summary>
        public DataTable DataTable
        {
            get { return _dataTable; }
        }
        #endregion
        #region Class Properties
        private DataLayer.VKDDataSet.EmployeeVKDGroupDataTable _dataTable;
        /// <summary>
        /// The entire Employee VKD group items
        /// </summary>
        public DataLayer.VKDDataSet.EmployeeVKDGroupDataTable Items
        {
            get { return _dataTable; }
        }

        private void ClearDataTable()
        {
            if (_dataTable != null)
            {
                _dataTable.Dispose();
                _dataTable = null;
            }
        }
        #endregion
    }
}
