/*
 * Holds one typed time-record table along with its filter state: employee, site, date range and
 * whether incomplete records are included. Every load, save, reset and status update is forwarded
 * to DataLayer.TimeRecords. Load and LoadAwa first store their arguments as the filter, then fetch
 * and replace the held table. Update and the status updates send whatever table is held, which is
 * null until a Load, LoadAwa or Add. Reset, ResetPolicyStatus, ResetExported and ProcessPolicies
 * turn an employee DataView into XML keyed by EmployeeGUID and act on the database without
 * reloading the held table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace garsaTra
{
    /// <summary>
    /// Dispose only releases the held table, so the object stays usable and can load again after
    /// Dispose or Clear.
    /// </summary>
    public class TimeRecords : DataLayer.IData
    {
        //Data Layer object containers
        private DataLayer.garsaTraDataSet.TimeRecordDataTable _DataTable;
        
        //filter variables
        private Guid _SiteGUID = Guid.Empty;
        /// <summary>
        /// Load passes this value to the data layer unchanged, including Guid.Empty; Clear restores
        /// Guid.Empty.
        /// </summary>
        private Guid _EmployeeGUID = Guid.Empty;
        /// <summary>
        /// new DateTime() equals DateTime.MinValue, which Clear restores for both dates.
        /// </summary>
        private DateTime _StartDate = new DateTime();
        private DateTime _StopDate = new DateTime();
        /// <summary>
        /// Defaults to true. It changes only through the property or the four-argument Load and
        /// LoadAwa, and the three-argument Load sets it back to true; Clear leaves it unchanged.
        /// </summary>
        private bool _includeIncompleteRecords = true;

        //Constructor
        public TimeRecords()
        {

        }

        //add constructor to load time records based on three params. Employee guid add start and end date
        public TimeRecords(Guid EmployeeGUID, DateTime StartDate, DateTime StopDate)
        {
            _EmployeeGUID = EmployeeGUID;
            _StartDate = StartDate;
            _StopDate = StopDate;
            // Construction queries the database right away, with incomplete records included
            // because the flag keeps its default.
            Load();
        }

        //Properties
        public static bool ShowPhotos { get { return PocketClock.iPhone || PocketClock.Android || PocketClock.WindowsPhone; } }

        /// <summary>
        /// Passes the held table to the data layer's static reconciled-status update.
        /// </summary>
        public void UpdateReconciledStatus()
        {
            DataLayer.TimeRecords.UpdateReconciledStatus(_DataTable);
        }

        /// <summary>
        /// Passes the held table to the data layer's static exported-status update.
        /// </summary>
        public void UpdateExportedStatus()
        {
            DataLayer.TimeRecords.UpdateExportedStatus(_DataTable);
        }

        /// <summary>
        /// Setting these filter properties changes nothing already loaded; they take effect on the
        /// next parameterless Load.
        /// </summary>
        public Guid EmployeeGUID
        {
            get { return _EmployeeGUID; }
            set { _EmployeeGUID = value; }
        }

        /// <summary>
        /// ResetReconciled also reads this stored date and StopDate, because it takes no range
        /// arguments.
        /// </summary>
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { _StartDate = value; }
        }

        public DateTime StopDate
        {
            get { return _StopDate; }
            set { _StopDate = value; }
        }

        /// <summary>
        /// Read by every Load and LoadAwa call.
        /// </summary>
        public bool IncludeIncompleteRecords
        {
            get { return _includeIncompleteRecords; }
            set { _includeIncompleteRecords = value; }
        }

        /// <summary>
        /// The same object as DataTable, typed; it is null before any load or Add and after Dispose
        /// or Clear.
        /// </summary>
        public DataLayer.garsaTraDataSet.TimeRecordDataTable Items
        {
            get { return _DataTable; }
        }

        /// <summary>
        /// Indexes by row position. An index out of range throws from the Rows collection, and a
        /// null table throws NullReferenceException.
        /// </summary>
        public DataLayer.garsaTraDataSet.TimeRecordRow this[int index]
        {
            get { return (DataLayer.garsaTraDataSet.TimeRecordRow)_DataTable.Rows[index]; }
        }
        
        /// <summary>
        /// Searches by primary key using Guid.ToString(), the same string form Add writes. It
        /// returns null when no row matches.
        /// </summary>
        public DataLayer.garsaTraDataSet.TimeRecordRow this[Guid TimeRecordGUID]
        {
            get { return _DataTable.FindByTimeRecordGUID(TimeRecordGUID.ToString()); }
        }

        /// <summary>
        /// Uses its own date arguments, not the stored filter. This object keeps no reference to
        /// the returned adapter, so the caller holds it.
        /// </summary>
        public SqlDataAdapter ProcessPolicies(DataView employees, DateTime StartDate, DateTime StopDate, bool ResetHours)
        {
            return DataLayer.TimeRecords.ProcessPolicies(garsaTra.Common.XML.GenerateEmployeeXML(employees, "EmployeeGUID")
                , StartDate, StopDate, ResetHours);
        }

        /// <summary>
        /// Returns whatever table the data layer's NewDataTable creates, without storing it here.
        /// </summary>
        public DataLayer.garsaTraDataSet.TimeRecordDataTable NewDataTable()
        {
            return DataLayer.TimeRecords.NewDataTable();
        }

        /// <summary>
        /// Acts on the database for the employees in the view over the given range; call Load
        /// afterwards to see the effect in the held table.
        /// </summary>
        public void Reset(DataView employees, DateTime startDate, DateTime stopDate, bool resetTime)
        {
            DataLayer.TimeRecords tr = new DataLayer.TimeRecords();
            tr.Reset(garsaTra.Common.XML.GenerateEmployeeXML(employees, "EmployeeGUID"), startDate, stopDate, resetTime);
            tr = null;
        }

        /// <summary>
        /// Same pattern as Reset: the employee XML and range go to the data layer, and the held
        /// table is left as it is.
        /// </summary>
        public void ResetPolicyStatus(DataView employees, DateTime startDate, DateTime stopDate)
        {
            DataLayer.TimeRecords tr = new DataLayer.TimeRecords();
            tr.ResetPolicyStatus(garsaTra.Common.XML.GenerateEmployeeXML(employees, "EmployeeGUID"), startDate, stopDate);
            tr = null;
        }

        /// <summary>
        /// The export details and the ExportedRecords document pass through unchanged, alongside
        /// the employee XML.
        /// </summary>
        public void ResetExported(DataView employees, string Name, string Description, Int32 ExportTypeID,
            DateTime startDate, DateTime stopDate, Guid ExporterGUID, 
            XmlDocument ExportedRecords, string User)
        {
            DataLayer.TimeRecords tr = new DataLayer.TimeRecords();
            tr.ResetExported(garsaTra.Common.XML.GenerateEmployeeXML(employees, "EmployeeGUID"), Name, Description, 
                ExportTypeID, startDate, stopDate, ExporterGUID, ExportedRecords, User);
            tr = null;
        }

        /// <summary>
        /// Uses only the stored StartDate and StopDate, ignoring the employee and site filters, so
        /// set the dates or call Load first.
        /// </summary>
        public void ResetReconciled()
        {
            DataLayer.TimeRecords tr = new DataLayer.TimeRecords();
            tr.ResetReconciled(_StartDate, _StopDate);
            tr = null;
        }

        /// <summary>
        /// Disposes the held table, then resets the employee, site and date filters, but not
        /// IncludeIncompleteRecords. For example, a flag set false by Load(..., false) stays false.
        /// </summary>
        public void Clear()
        {
            this.Dispose();
            _EmployeeGUID = Guid.Empty;
            _SiteGUID = Guid.Empty;
            _StartDate = new DateTime();
            _StopDate = new DateTime();
        }

        #region AWA

        /// <summary>
        /// Exposes the held table as a plain DataTable; it is the same object as Items.
        /// </summary>
        public DataTable DataTable { get { return _DataTable; } }

        /// <summary>
        /// Filters by the stored site GUID instead of the employee GUID, passing
        /// UserSettings.LastNameFirst and the include flag through. The held table is replaced
        /// without a Dispose call here.
        /// </summary>
        public void LoadAwa()
        {
            DataLayer.TimeRecords tr = new DataLayer.TimeRecords();
            _DataTable = tr.LoadAwa(UserSettings.LastNameFirst, _SiteGUID, _StartDate, _StopDate, _includeIncompleteRecords);
            tr = null;
        }

        /// <summary>
        /// Stores all four arguments before loading, so later parameterless LoadAwa or
        /// ResetReconciled calls reuse this site and range.
        /// </summary>
        public void LoadAwa(Guid siteGUID, DateTime StartDate, DateTime StopDate, bool includeIncompleteRecords)
        {
            _SiteGUID = siteGUID;
            _StartDate = StartDate;
            _StopDate = StopDate;
            _includeIncompleteRecords = includeIncompleteRecords;
            LoadAwa();
        }

        /// <summary>
        /// Writes one assignment straight to the data layer and returns the GUID it reports. The
        /// held table is not refreshed.
        /// </summary>
        public Guid UpdateAwaRecord(Guid AwaValueDataTypeItemGUID, Guid AwaDataTypeItemGuid, Guid TimeRecordGUID, Guid EmployeeGUID, int DeviceTypeID, string DeviceName)
        {
            DataLayer.TimeRecords tr = new DataLayer.TimeRecords();
            return tr.UpdateAwaRecord(AwaValueDataTypeItemGUID, AwaDataTypeItemGuid, TimeRecordGUID, EmployeeGUID, DeviceTypeID, DeviceName);
        }

        /// <summary>
        /// Removes the assignment by its GUID through the data layer only; the held rows are left
        /// untouched.
        /// </summary>
        public void RemoveAwaAssignment(Guid FieldRecordDataTypeItemGuid)
        {
            DataLayer.TimeRecords tr = new DataLayer.TimeRecords();
            tr.RemoveAwaAssignment(FieldRecordDataTypeItemGuid);
        }

        #endregion

        /// <summary>
        /// Disposes and nulls the current table first, so any table a caller obtained earlier
        /// through Items or DataTable is disposed. Read Items again after loading.
        /// </summary>
        public void Load ()
        {
            this.Dispose();

            DataLayer.TimeRecords tr = new DataLayer.TimeRecords();
            _DataTable = tr.Load(UserSettings.LastNameFirst, _EmployeeGUID, _StartDate, _StopDate,_includeIncompleteRecords);
            tr = null;
        }

        /// <summary>
        /// Replaces the whole filter, including the include flag, and then reloads.
        /// </summary>
        public void Load(Guid EmployeeGUID, DateTime StartDate, DateTime StopDate, bool includeIncompleteRecords)
        {
            _EmployeeGUID = EmployeeGUID;
            _StartDate = StartDate;
            _StopDate = StopDate;
            _includeIncompleteRecords = includeIncompleteRecords;
            Load();
        }

        /// <summary>
        /// Always includes incomplete records, and stores true in the flag for later parameterless
        /// loads.
        /// </summary>
        public void Load(Guid EmployeeGUID, DateTime StartDate, DateTime StopDate)
        {
            Load(EmployeeGUID, StartDate, StopDate, true);
        }

        /// <summary>
        /// A second call does nothing because the field is already null.
        /// </summary>
        public void Dispose()
        {
            if (_DataTable != null)
            {
                _DataTable.Dispose();
                _DataTable = null;
            }
        }

        /// <summary>
        /// Appends a row to the held table, creating a new typed table when none is held; nothing
        /// reaches the database until Update.
        /// </summary>
        public void Add(Guid employeeGUID, Guid jobSiteGUID, Guid costCodeGUID, DateTime dateStart, DateTime dateStop, string comments)
        {
            if (_DataTable == null) _DataTable = new garsaTra.DataLayer.garsaTraDataSet.TimeRecordDataTable();

            // Values are positional in column order, as the trailing comments label them. GUIDs
            // are stored as strings, dateStart fills CreateDate and both start date fields,
            // StartLocation reuses the jobsite GUID, and the start activity is Activities.OutGUID.
            // A null comments argument throws NullReferenceException at Trim.
            DataLayer.garsaTraDataSet.TimeRecordRow dr = _DataTable.AddTimeRecordRow(

                System.Guid.NewGuid().ToString()                            //TimeRecordGUID
                , 1                                                         //Active
                , dateStart                                                 //CreateDate
                , employeeGUID.ToString()                                   //EmployeeGUID
                , String.Empty                                              //EmployeeUDF1
                , jobSiteGUID.ToString()                                    //JobSiteGUID
                , String.Empty                                              //JobsiteUDF1
                , costCodeGUID.ToString()                                   //CostCodeGUID
                , String.Empty                                              //CostCodeUDF1
                , 0                                                         //StartWeekday
                , dateStart                                                 //StartDate
                , dateStart                                                 //StartLocalDateTime
                , 3                                                         //StartInputTypeID
                , jobSiteGUID.ToString()                                    //StartLocation
                , String.Empty                                              //StartDescription
                , Activities.OutGUID.ToString()                             //StartActivityGUID
                , String.Empty                                              //StartActivityUDF1
                , 0                                                         //StopWeekday
                , dateStop                                                  //StopDate
                , dateStop                                                  //StopLocalDateTime
                , 3                                                         //StopInputTypeID
                , comments.Trim()                                         //StopDescription
                , 0                                                         //ElapsedTime
                , 1                                                         //TimeRecordStatusID
                , new DateTime()                                            //UploadDate
                , 0                                                         //DetailCount
                , 0                                                         //TotalHoursWorked
                , 0                                                         //ConsecutiveShiftDays
                , 0                                                         //UserDefinedNumber1
                , 0                                                         //UserDefinedNumber2
                , 0                                                         //DecimalHours
                , 0                                                         //InOutMask
                , false                                                     //Reconciled
                , false                                                     //ClockTransfer
                , false                                                     //AwaStatusID
                , 0                                                         //Latitude
                , 0                                                         //Longitude
                , String.Empty                                              //EmployeeComment
                , false                                                     //ProcessedFlag
                , false                                                     //Status
                , 0                                                         //NotCurrentEmployee
                , 0                                                         //NotCurrentJobsite
                , string.Empty                                              //UDF1
                , string.Empty                                              //UDF2
                , garsaTra.Common.UserContext.LoggedInUser                   //CreatedBy
                , (short)garsaTra.Common.UserContext.DeviceType              //CreatedByDevice
                , garsaTra.Common.UserContext.DeviceName                     //CreatedByDeviceName
                );

            //Handle null columns
            dr["StartClockDate"] = DBNull.Value;
            // None of these columns are arguments of AddTimeRecordRow, so each is set to DBNull
            // after the row exists, overriding whatever value the row got on creation.
            dr["StopClockDate"] = DBNull.Value;
            dr["Regular"] = DBNull.Value;
            dr["OT1"] = DBNull.Value;
            dr["OT2"] = DBNull.Value;
        }

        /// <summary>
        /// Sends the held table to the data layer; without a prior Load, LoadAwa or Add, that table
        /// is null.
        /// </summary>
        public void Update()
        {
            DataLayer.TimeRecords tr = new DataLayer.TimeRecords();
            tr.Update(_DataTable);
            tr = null;
        }
    }
}
