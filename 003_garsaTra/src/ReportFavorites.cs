using System;
using System.Data;
using garsaTra.DataLayer;

namespace garsaTra
{
    /// <summary>
    /// Keeps the user's favourite report IDs in a data table; changes stay in memory until Update
    /// writes them.
    /// </summary>
    public class ReportFavorites : IDataModifiable, IData, IDisposable
    {

        garsaTraDataSet.ReportFavoritesDataTable _dataTable;
        /// <summary>
        /// Gets the report favorites items collection.
        /// </summary>
        /// <value>The items.</value>
        public garsaTraDataSet.ReportFavoritesDataTable Items
        {
            get { return _dataTable; }
        }

        /// <summary>
        /// Adds the specified report favorite to the collection.
        /// </summary>
        /// <param name="reportID">The report ID.</param>
        public void Add(string reportID)
        {
            // Every operation does nothing before Load or after Dispose, when the table is null.
            if (_dataTable != null)
            {
                // Skips IDs that are already present, so adding the same report twice leaves one
                // row.
                if (_dataTable.FindByReportID(reportID) == null)
                    _dataTable.AddReportFavoritesRow(reportID);
            }
        }

        /// <summary>
        /// Removes the specified report favorite from the collection.
        /// </summary>
        /// <param name="reportID">The report ID.</param>
        public void Remove(string reportID)
        {

            if (_dataTable != null)
            {
                garsaTraDataSet.ReportFavoritesRow row = _dataTable.FindByReportID(reportID);
                // Delete marks the row so that Update can remove it from the database, rather than
                // dropping it from the table straight away.
                if (row != null)
                    row.Delete();
            }
        }

        /// <summary>
        /// Returns true if the specified report favorite exists in the collection.
        /// </summary>
        /// <param name="reportID">The report ID.</param>
        /// <returns></returns>
        public bool Contains(string reportID)
        {
            bool exists = false;

            if (_dataTable != null)
            {
                garsaTraDataSet.ReportFavoritesRow row = _dataTable.FindByReportID(reportID);
                exists = (row != null);
            }

            return (exists);
        }

        #region IDataModifiable Members

        /// <summary>
        /// Performs the same functionality as IData.Update.
        /// </summary>
        public void Save()
        {
            Update();
        }

        /// <summary>
        /// Performs the same functionality as IData.Update.
        /// </summary>
        public void Add()
        {
            // Save, Add and Delete all just call Update; there is no work that belongs to only one
            // of them.
            Update();
        }

        /// <summary>
        /// A method describing how to handle the update of an object to
        /// the garsaTra database.
        /// </summary>
        public void Update()
        {
            if (_dataTable != null)
            {
                DataLayer.ReportFavorites.Update(_dataTable);
            }
        }

        /// <summary>
        /// A method describing how to handle the deletion of an object in
        /// the garsaTra database.
        /// </summary>
        public void Delete()
        {
            Update();
        }

        /// <summary>
        /// Returns whether or not the object has changed.
        /// </summary>
        public bool Changed
        {
            get
            {
                // True only when there are pending row changes that have not yet been written by
                // Update.
                return ((_dataTable != null) && (_dataTable.GetChanges() != null));
            }
        }

        /// <summary>
        /// Returns the row that the object represents; this method is not implemented
        /// in this implimentation and returns null.
        /// </summary>
        public System.Data.DataRow DataRow
        {
            get { return (null); }
        }
        #endregion

        #region IData Members

        public void Load()
        {
            // Disposes the previous table first, so any unsaved changes in it are lost.
            Dispose();
            
            _dataTable = DataLayer.ReportFavorites.Load();
        }

        public void Clear()
        {
            if (_dataTable != null)
                _dataTable.Clear();
        }

        /// <summary>
        /// This method returns the DataTable that is used in this collection.
        /// </summary>
        public System.Data.DataTable DataTable
        {
            get { return (_dataTable); }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes of the collection dataset; this should always be called
        /// to ensure that the dataset is properly disposed of.
        /// </summary>
        public void Dispose()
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
