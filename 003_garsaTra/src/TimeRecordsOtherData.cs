/*
 * Holds time-record extra-data rows and returns each row's OtherData text parsed as XML. Rows are
 * loaded either for one time record and data type, or for an employee over a date range, and each
 * load disposes the current table first. The two-key indexer looks up a row by time record and
 * type in whichever table was loaded last. The one-key indexer fills in the stored time record
 * GUID.
 */
using System;
using System.Data;
using System.Xml;

using garsaTra.DataLayer;
using garsaTra.Common;


namespace garsaTra
{
    public class TimeRecordsOtherData : IData, IDisposable
    {
        private DataLayer.garsaTraDataSet.TimeRecordOtherDataDataTable _dt; 
        private Guid _timeRecordGUID = Guid.Empty;
        /// <summary>
        /// PayCodeComment is what Load() queries unless a constructor or Load overload sets another
        /// type.
        /// </summary>
        private TimeRecordOtherDataType _timeRecordOtherDataType = TimeRecordOtherDataType.PayCodeComment;

        public TimeRecordsOtherData()
        { }

        /// <summary>
        /// The stored time record GUID stays empty after this constructor, so the one-key indexer
        /// then looks up Guid.Empty.
        /// </summary>
        public TimeRecordsOtherData(Guid employeeGUID, DateTime startDate, DateTime endDate)
        {
            this.Load(employeeGUID, startDate, endDate);
        }

        public TimeRecordsOtherData(Guid timeRecordGUID, TimeRecordOtherDataType timeRecordOtherDataType)
        {
            _timeRecordGUID           = timeRecordGUID;
            _timeRecordOtherDataType  = timeRecordOtherDataType;
            this.Load();
        }

        public DataLayer.garsaTraDataSet.TimeRecordOtherDataDataTable Items
        {
            get
            {
                return _dt; 
            }
        }

        public XmlDocument this[TimeRecordOtherDataType timeRecordOtherDataType]
        {
            get 
            { 
                return this[_timeRecordGUID, timeRecordOtherDataType]; 
            }
        }

        public XmlDocument this[Guid timeRecordGUID, TimeRecordOtherDataType timeRecordOtherDataType]
        {
            get
            {
                // Needs a loaded table: before any load _dt is null, and this lookup throws
                // NullReferenceException.
                DataLayer.garsaTraDataSet.TimeRecordOtherDataRow row = _dt.FindByTimeRecordGUIDTimeRecordOtherDataTypeID(timeRecordGUID, (short)timeRecordOtherDataType);
                XmlDocument doc = null;

                if (row != null)
                {
                    doc = new XmlDocument();
                    // With no resolver, external references such as a DTD are not fetched while
                    // the XML is parsed.
                    doc.XmlResolver = null;
                    // Throws XmlException if the stored text is not well-formed XML.
                    doc.LoadXml(row.OtherData);
                }

                // Null means no row matched the key pair.
                return doc;
            }
        }

        /// <summary>
        /// Loads all record in the TimeRecordOtherData table for the TimeRecordGUID and data type.
        /// </summary>
        public void Load()
        {
            this.Dispose();
            DataLayer.TimeRecordsOtherData dataLayer = new DataLayer.TimeRecordsOtherData();
            _dt = dataLayer.Load(_timeRecordGUID, (short)_timeRecordOtherDataType);

            dataLayer = null;
        }

        /// <summary>
        /// Loads all record in the TimeRecordOtherData table for the employee and date range.
        /// </summary>
        private void Load(Guid employeeGUID, DateTime startDate, DateTime endDate)
        {
            this.Dispose();
            DataLayer.TimeRecordsOtherData dataLayer = new DataLayer.TimeRecordsOtherData();
            _dt = dataLayer.Load(employeeGUID, startDate, endDate);

            dataLayer = null;
        }

        /// <summary>
        /// Loads the other data of the given type for a timeRecordGUID.
        /// </summary>
        /// <param name="timeRecordGUID"></param>
        /// <param name="timeRecordOtherDataType"></param>
        public void Load(Guid timeRecordGUID, TimeRecordOtherDataType timeRecordOtherDataType)
        {
            _timeRecordGUID = timeRecordGUID;
            _timeRecordOtherDataType = timeRecordOtherDataType;
            this.Load();
        }

        #region IData Members

        public void Clear()
        {
            // Needs a loaded table; AcceptChanges leaves the emptied table with no pending
            // changes.
            _dt.Clear();
            _dt.AcceptChanges();
        }

        public DataTable DataTable
        {
            get
            {
                return _dt;
            }
        }
        #endregion

        public void Dispose()
        {
            if (_dt != null)
            {
                _dt.Dispose();
                _dt = null;
            }
        }
    }
}
