/*
 * Holds time card rows for one employee over a date range. Load passes the stored employee GUID
 * and dates to the data layer and replaces the held table with the result.
 */
using System;
using System.Data;
using garsaTra.DataLayer;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;
using garsaTra.Logging;

namespace garsaTra
{
    public class TimeCard: IData
    {
        private garsaTraDataSet.TimeCardDataTable _DataTable;
        private System.Guid _EmployeeGUID = Guid.Empty;
        /// <summary>
        /// new DateTime(0) equals DateTime.MinValue, the unset value that Clear also restores.
        /// </summary>
        private DateTime _StartDate = new DateTime(0);
        private DateTime _EndDate = new DateTime(0);

        #region Constructors

        public TimeCard()
        {
        }
        public TimeCard(Guid EmployeeGUID, DateTime StartDate, DateTime EndDate)
        {
            // The constructor stores the dates as given, times included, while the property
            // setters keep only the date part.
            this._EmployeeGUID = EmployeeGUID;
            this._StartDate = StartDate;
            this._EndDate = EndDate;
            Load();
        }
        #endregion

        #region Properties

        public Guid EmployeeGUID
        {
            get { return (this._EmployeeGUID); }
            set { this._EmployeeGUID = value; }
        }
        public DateTime StartDate
        {
            get { return (this._StartDate); }
            // A value at 14:30 is stored as midnight of the same day; EndDate does the same.
            set { this._StartDate = value.Date; }
        }
        public DateTime EndDate
        {
            get { return (this._EndDate); }
            set { this._EndDate = value.Date; }
        }

        public garsaTraDataSet.TimeCardDataTable Items
        {
            get { return (_DataTable); }
        }

        #endregion

        #region IData Members

        public void Clear()
        {
            // Disposes the table and resets the employee and both dates to their unset values.
            Dispose();
            this._EmployeeGUID = Guid.Empty;
            this._StartDate = new DateTime(0);
            this._EndDate = new DateTime(0);
        }

        public DataTable DataTable
        {
            get { return (Items); }
            // A table of any other type throws InvalidCastException on this cast.
            set { this._DataTable = (garsaTraDataSet.TimeCardDataTable)value; }
        }

        public void Load()
        {
            // The previous table is disposed before the query runs.
            Dispose();
            garsaTra.DataLayer.TimeCard tc = new garsaTra.DataLayer.TimeCard();
            _DataTable = tc.Load(_EmployeeGUID, _StartDate, _EndDate);
            tc = null;
        }
        public void Load(Guid EmployeeGUID, DateTime StartDate, DateTime EndDate)
        {
            this._EmployeeGUID = EmployeeGUID;
            // The dates go through the properties here, so their times are dropped before the
            // query.
            this.StartDate = StartDate;
            this.EndDate = EndDate;
            Load();
        }
        #endregion
        #region IDisposable
        public void Dispose()
        {
            if (_DataTable != null)
            {
                _DataTable.Dispose();
                _DataTable = null;
            }
        }
        #endregion
    }
}
