/*
 * Holds a VKDGroupActivity table loaded through the data-layer VKDGroupActivities, either for a
 * group GUID or for an employee's current activities. Each load disposes any previous table before
 * fetching a new one. Update writes the whole table back and then accepts its changes, so Update
 * and Clear need a table to have been loaded or assigned first.
 */
using System;
using System.Data;
using garsaTra.DataLayer;

namespace garsaTra
{
    public class VKDGroupActivities : IData
    {
        private VKDDataSet.VKDGroupActivityDataTable _dataTable;
        public VKDDataSet.VKDGroupActivityDataTable Items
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

        public void Dispose()
        {
            ClearDataTable();
        }

        public  void Load()
        {
            // Passes Guid.Empty to the data layer, so the rows returned are whatever that layer
            // gives for an empty GUID.
            Load(Guid.Empty);
        }

        public  void Load(Guid VKDGroupGUID)
        {
            ClearDataTable();
            garsaTra.DataLayer.VKDGroupActivities vkdGroupActivities = new garsaTra.DataLayer.VKDGroupActivities();
            _dataTable = vkdGroupActivities.Get(VKDGroupGUID);
            vkdGroupActivities = null;
        }

        public void LoadCurrentByEmployee(Guid employeeGUID)
        {
            ClearDataTable();
            garsaTra.DataLayer.VKDGroupActivities vkdGroupActivities = new garsaTra.DataLayer.VKDGroupActivities();
            _dataTable = vkdGroupActivities.GetCurrentByEmployee(employeeGUID);
            vkdGroupActivities = null;
        }

        public void Update()
        {
            garsaTra.DataLayer.VKDGroupActivities vkdGroupActivities = new garsaTra.DataLayer.VKDGroupActivities();
            vkdGroupActivities.Update(_dataTable);
            // Reached only if the data-layer Update returns normally; rows then become Unchanged,
            // and after an exception the pending changes stay for a retry.
            _dataTable.AcceptChanges(); 
            vkdGroupActivities = null;
        }

        public void Clear()
        {
            // Empties the rows but keeps the table instance, unlike Dispose, which releases it.
            _dataTable.Clear();
        }

        public DataTable DataTable
        {
            get
            {
                return _dataTable;
            }
            set
            {
                // The cast throws InvalidCastException for any other table type; a null value is
                // accepted.
                _dataTable = (VKDDataSet.VKDGroupActivityDataTable)value;
            }
        }

    }
}
