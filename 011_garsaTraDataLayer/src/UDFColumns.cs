/*
 * Reads and writes UDF column definitions and values through SQL Server stored procedures, opening
 * a short-lived connection for each call. Constructors store a group GUID, an entity type and a
 * required-only flag. The full overloads of HasUDFColumns, UDFColumnsCount and LoadUDFColumns
 * overwrite those fields, and the shorter overloads read them back, so a call with explicit
 * arguments changes the defaults for later short calls. The Load methods return filled DataTables,
 * and on failure they log a warning and rethrow. Update with a grid column array writes one value
 * per entity row and column, either one command at a time or as one table-valued parameter, and a
 * settings row decides which.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;
using garsaTra.Common;

namespace garsaTra.DataLayer
{
    #region UDFColumns

    public class UDFColumns : IDisposable
    {
        private Guid _udfGUID = Guid.Empty;
        /// <summary>
        /// Defaults for the short overloads. Each full overload of HasUDFColumns, UDFColumnsCount
        /// and LoadUDFColumns overwrites them, while the other load methods update only
        /// _udfGroupGUID.
        /// </summary>
        private Guid _udfGroupGUID = Guid.Empty;
        /// <summary>
        /// Captured once at construction and used by HasUDFColumns, UDFColumnsCount, Load and both
        /// Update paths. The LoadUDFColumns family, LoadUDFColumnsExempt, LoadUDFColumnsObjectType
        /// and the pivot loads read Connections.CurrentConnection on each call instead, so the two
        /// can differ if the current connection changes after construction.
        /// </summary>
        private String _Connection = String.Empty;
        private bool _requiredOnly = false;
        /// <summary>
        /// The parameterless constructor leaves this at default(UDFEntityType); the bool-only
        /// constructor sets Employee instead.
        /// </summary>
        private UDFEntityType _udfEntityType;

        #region Constructors

        /// <summary>
        /// Every other constructor chains here, so the connection string is always captured; group
        /// and entity type keep their defaults.
        /// </summary>
        public UDFColumns()
        {
            _Connection = Connections.CurrentConnection;
        }

        /// <summary>
        /// Chains (bool) to (Employee, bool), then to (Guid.Empty, type, bool), then to the
        /// parameterless constructor, so the group GUID starts as Guid.Empty.
        /// </summary>
        public UDFColumns(bool RequiredOnly) : this(UDFEntityType.Employee, RequiredOnly)
        { 
        }

        public UDFColumns(UDFEntityType EntityType, bool RequiredOnly) : this(Guid.Empty, EntityType, RequiredOnly)
        { 
        }

        public UDFColumns(Guid UDFGroupGUID, UDFEntityType EntityType, bool RequiredOnly) : this()
        {
            _udfGroupGUID = UDFGroupGUID;
            _requiredOnly = RequiredOnly;
            _udfEntityType = EntityType;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Always asks with RequiredOnly false and ignores the stored flag, unlike
        /// UDFColumnsCount(), which forwards _requiredOnly.
        /// </summary>
        public bool HasUDFColumns() 
        {
            return HasUDFColumns(false);
        }

        public bool HasUDFColumns(bool RequiredOnly)
        {
            return HasUDFColumns(_udfGroupGUID, _udfEntityType, RequiredOnly);
        }
        
        /// <summary>
        /// Stores the arguments as the new defaults, then runs the count procedure. The scalar goes
        /// through Convert.ToInt16, so a null result (no row) reads as 0 and gives false, a DBNull
        /// result throws InvalidCastException, and a value above 32767 throws OverflowException.
        /// </summary>
        public bool HasUDFColumns(Guid UDFGroupGUID, UDFEntityType UDFEntityType, bool RequiredOnly)
        {
            _udfGroupGUID = UDFGroupGUID;
            _requiredOnly = RequiredOnly;
            _udfEntityType = UDFEntityType;

            bool _hasUDFColumns = false;

            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_UDFColumnsHasbyGroupGUIDandEntityType", conn))
                {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("UDFGroupGuid", SqlDbType.UniqueIdentifier).Value = _udfGroupGUID;
                cmd.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int).Value = (int)UDFEntityType;
                // Convert.ToByte maps true to 1 and false to 0 for the bit parameter.
                cmd.Parameters.Add("@RequiredOnly", SqlDbType.Bit).Value = Convert.ToByte(RequiredOnly);

                // Any positive count, for example 3, gives true; 0 gives false.
                if (Convert.ToInt16(cmd.ExecuteScalar()) > 0)
                {
                    _hasUDFColumns = true;
                }
                }
            }

            return _hasUDFColumns;
        }

        public int UDFColumnsCount()
        {
            return UDFColumnsCount(_requiredOnly);
        }

        public int UDFColumnsCount(bool RequiredOnly)
        {
            return UDFColumnsCount(_udfGroupGUID, _udfEntityType, RequiredOnly);
        }

        public int UDFColumnsCount(Guid UDFGroupGUID, UDFEntityType UDFEntityType, bool RequiredOnly)
        {
            return UDFColumnsCount(UDFGroupGUID, UDFEntityType, RequiredOnly, false);
        }

        /// <summary>
        /// Stores the arguments as defaults and calls the same procedure with the same parameters
        /// as HasUDFColumns, but returns the scalar itself instead of a comparison. For example, a
        /// result of 3 returns 3 where HasUDFColumns would return true.
        /// </summary>
        public int UDFColumnsCount(Guid UDFGroupGUID, UDFEntityType UDFEntityType, bool RequiredOnly, bool CheckExtended)
        {
            _udfGroupGUID = UDFGroupGUID;
            _requiredOnly = RequiredOnly;
            _udfEntityType = UDFEntityType;

            int _return = 0;

            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_UDFColumnsHasbyGroupGUIDandEntityType", conn))
                {
                    conn.Open();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("UDFGroupGuid", SqlDbType.UniqueIdentifier).Value = _udfGroupGUID;
                    cmd.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int).Value = (int)UDFEntityType;
                    cmd.Parameters.Add("@RequiredOnly", SqlDbType.Bit).Value = Convert.ToByte(RequiredOnly);

                    // Same Int16 conversion as HasUDFColumns: null gives 0, DBNull throws, and
                    // values over 32767 overflow.
                    _return = Convert.ToInt16(cmd.ExecuteScalar());
                }
            }

            return _return;
        }

        /// <summary>
        /// Updates only the stored group GUID and leaves entity type and the required flag as they
        /// were. Fill opens and closes the connection itself, so no explicit Open is needed.
        /// </summary>
        public DataTable LoadUDFColumnsExempt(Guid UDFGroupGUID)
        {
            _udfGroupGUID = UDFGroupGUID;

            DataTable _UDFColumnsTable = new DataTable();

            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_UDFColumnsExemptGetByGroupGUID", conn))
                {
                    try
                    {
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.SelectCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.UniqueIdentifier, 36).Value = _udfGroupGUID;

                        da.Fill(_UDFColumnsTable);
                    }
                    catch (SqlException sqlex)
                    {
                        Log.Warning(sqlex.Message);

                        // The partly filled table is disposed and dropped before the rethrow, so a
                        // caller gets either a complete table or the exception, never a partial
                        // result; the other loads follow the same rule.
                        _UDFColumnsTable.Dispose();
                        _UDFColumnsTable = null;

                        throw sqlex;
                    }
                }
            }

            return _UDFColumnsTable;
        }

        /// <summary>
        /// Filters by group and required flag without an entity type; like the other single-purpose
        /// loads, it stores only _udfGroupGUID and not _requiredOnly.
        /// </summary>
        public DataTable LoadUDFColumnsByGroupGUID(Guid UDFGroupGUID, bool RequiredOnly)
        {
            _udfGroupGUID = UDFGroupGUID;

            DataTable _UDFColumnsTable = new DataTable();

            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_UDFColumnsGetByGroupGUID", conn))
                {
                    try
                    {
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.SelectCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.UniqueIdentifier, 36).Value = _udfGroupGUID;
                        da.SelectCommand.Parameters.Add("@RequiredOnly", SqlDbType.Bit).Value = Convert.ToByte(RequiredOnly);

                        da.Fill(_UDFColumnsTable);
                    }
                    catch (SqlException sqlex)
                    {
                        Log.Warning(sqlex.Message);

                        _UDFColumnsTable.Dispose();
                        _UDFColumnsTable = null;

                        throw sqlex;
                    }
                }
            }

            return _UDFColumnsTable;
        }

        /// <summary>
        /// Forwards the stored flag, group and entity type, so the result depends on the most
        /// recent constructor or full-overload call.
        /// </summary>
        public DataTable LoadUDFColumns()
        {
            return LoadUDFColumns(_requiredOnly);
        }


        public DataTable LoadUDFColumns(bool RequiredOnly)
        {
            return LoadUDFColumns(_udfGroupGUID, _udfEntityType, RequiredOnly);
        }

        /// <summary>
        /// Stores all three arguments as the new defaults before querying, so a later
        /// LoadUDFColumns() or UDFColumnsCount() repeats this filter.
        /// </summary>
        public DataTable LoadUDFColumns(Guid UDFGroupGUID, UDFEntityType UDFEntityType, bool RequiredOnly)
        {
            _udfGroupGUID = UDFGroupGUID;
            _requiredOnly = RequiredOnly;
            _udfEntityType = UDFEntityType;

            DataTable _UDFColumnsTable = new DataTable();

            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_UDFColumnsGetByGroupGUIDandEntityType", conn))
                {
                    try
                    {
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.SelectCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.UniqueIdentifier, 36).Value = UDFGroupGUID;
                        da.SelectCommand.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int).Value = (int)UDFEntityType;
                        da.SelectCommand.Parameters.Add("@RequiredOnly", SqlDbType.Bit).Value = Convert.ToByte(RequiredOnly);

                        da.Fill(_UDFColumnsTable);
                    }
                    catch (SqlException sqlex)
                    {
                        Log.Warning(sqlex.Message);

                        _UDFColumnsTable.Dispose();
                        _UDFColumnsTable = null;

                        throw sqlex;
                    }
                }
            }

            return _UDFColumnsTable;
        }

        /// <summary>
        /// Same pattern as LoadUDFColumnsExempt against the object-type procedure; each call
        /// returns a new table that the caller owns.
        /// </summary>
        public DataTable LoadUDFColumnsObjectType(Guid UDFGroupGUID)
        {
            _udfGroupGUID = UDFGroupGUID;

            DataTable _UDFColumnsTable = new DataTable();

            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_UDFColumnsObjectTypeGetByGroupGUID", conn))
                {
                    try
                    {
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.SelectCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.UniqueIdentifier, 36).Value = _udfGroupGUID;

                        da.Fill(_UDFColumnsTable);
                    }
                    catch (SqlException sqlex)
                    {
                        Log.Warning(sqlex.Message);
                        
                        _UDFColumnsTable.Dispose();
                        _UDFColumnsTable = null;

                        throw sqlex;
                    }
                }
            }

            return _UDFColumnsTable;
        }

        public DataTable Load(Guid UDFGroupGUID, UDFEntityType EntityType, bool RequiredOnly)
        {
            _udfGroupGUID = UDFGroupGUID;

            DataTable _UserDefinedFieldData = new DataTable();

            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_UDFDataGetByUDFGUIDandEntityType", conn))
                {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    // Guid.ToString() produces the hyphenated 36-character form, which exactly
                    // fills the VarChar(36) parameter.
                    da.SelectCommand.Parameters.Add("@EntityGUID", SqlDbType.VarChar, 36).Value = UDFGroupGUID.ToString();
                    da.SelectCommand.Parameters.Add("@UDFGUID", SqlDbType.UniqueIdentifier).Value = _udfGUID;
                    da.SelectCommand.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int).Value = (int)EntityType;
                
                    try
                    {
                        da.Fill(_UserDefinedFieldData);
                    }
                    catch (SqlException sqlex)
                    {
                        Log.Warning(sqlex.Message);

                        _UserDefinedFieldData.Dispose();
                        _UserDefinedFieldData = null;

                        throw sqlex;
                    }
                }
            }

            return _UserDefinedFieldData;
        }

        public DataTable LoadUDFPivotDataRequiredForError()
        {
            return LoadUDFPivotDataRequiredForError(_requiredOnly);
        }

        public DataTable LoadUDFPivotDataRequiredForError(bool RequiredOnly)
        {
            return LoadUDFPivotDataRequiredForError(_udfGroupGUID, _udfEntityType, RequiredOnly);
        }

        public DataTable LoadUDFPivotDataRequiredForError(Guid UDFGroupGUID, UDFEntityType EntityType, bool RequiredOnly)
        {
            // Parsing the string form back gives a Guid equal to the argument, so this stores the
            // same value a plain assignment would.
            _udfGroupGUID = new Guid(UDFGroupGUID.ToString());
            DataTable _dataTable = new DataTable();

            // Here the try wraps construction and Fill together and also catches non-SQL
            // exceptions. Either kind is logged as a warning and rethrown, and the table is not
            // disposed.
            try
            {
                using (SqlConnection _cn = new SqlConnection(Connections.CurrentConnection))
                {
                    using (SqlDataAdapter _da = new SqlDataAdapter("usp_UDFPivotDataRequiredForErrorGetByGroupGUIDAndEntityType", _cn))
                    {
                        // The group is sent as a VarChar(36) string rather than a
                        // uniqueidentifier; LoadUDFPivotData sends these two parameters plus
                        // @RequiredOnly.
                        _da.SelectCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.VarChar, 36).Value = UDFGroupGUID.ToString();
                        _da.SelectCommand.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int).Value = (int)EntityType;
                        _da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        _da.Fill(_dataTable);
                    }
                }
            }
            catch (SqlException sqlex)
            {
                Log.Warning(sqlex.Message);
                throw sqlex;
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                throw ex;
            }

            return _dataTable;
        }

        /// <summary>
        /// Same flow as LoadUDFPivotDataRequiredForError against the general pivot procedure, and
        /// it also passes the required flag as a one-bit value.
        /// </summary>
        public DataTable LoadUDFPivotData(Guid UDFGroupGUID, UDFEntityType UDFEntitytType, bool RequiredOnly)
        {
            _udfGroupGUID = new Guid(UDFGroupGUID.ToString());
            DataTable _dataTable = new DataTable();

            try
            {
                using (SqlConnection _cn = new SqlConnection(Connections.CurrentConnection))
                {
                    using (SqlDataAdapter _da = new SqlDataAdapter("usp_UDFPivotDataGetByGroupGUIDAndEntityType", _cn))
                    {
                        _da.SelectCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.VarChar, 36).Value = UDFGroupGUID.ToString();
                        _da.SelectCommand.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int).Value = (int)UDFEntitytType;
                        _da.SelectCommand.Parameters.Add("@RequiredOnly", SqlDbType.Bit, 1).Value = Convert.ToByte(RequiredOnly);
                        _da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        _da.Fill(_dataTable);
                    }
                }
            }
            catch (SqlException sqlex)
            {
                Log.Warning(sqlex.Message);
                throw sqlex;
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                throw ex;
            }

            return _dataTable;
        }

        /// <summary>
        /// Only UpdateCommand is assigned, so DataAdapter.Update can apply only Modified rows and
        /// skips Unchanged ones. An Added or Deleted row makes it throw InvalidOperationException
        /// because no insert or delete command exists. The adapter opens and closes cn as needed.
        /// </summary>
        public void Update(garsaTraDataSet.MappedColumnDataTable udfColumns)
        {
            using (SqlConnection cn = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter())
                {
                    adapter.UpdateCommand = UDFColumn.UpdateCommand(cn);
                    adapter.Update(udfColumns);
                }
            }
        }

        #endregion

        /// <summary>
        /// Chooses the write path from the settings table. If the table has a row keyed
        /// "ALXUseTVP", all values go out in one table-valued call; otherwise one command is sent
        /// per value. Only the key's presence is checked, not the row's value.
        /// DataRowCollection.Contains looks rows up by primary key, so the settings table must have
        /// one, or it throws MissingPrimaryKeyException.
        /// </summary>
        public void Update(DataTable UDFColumnTable, GridExAddColumn[] UDFColumns, UDFEntityType UDFEntityType)
        {
            #region ALX USE TVP

            Settings alxUseTvpSettings = new Settings();
            System.Data.DataTable dtAlxUseTvp = alxUseTvpSettings.Load();
            if (dtAlxUseTvp.Rows.Contains("ALXUseTVP"))
            {
                UpdateWithTVP(UDFColumnTable, UDFColumns, UDFEntityType);
                return;
            }
            #endregion

            this.UpdateWithoutTVP(UDFColumnTable, UDFColumns, UDFEntityType);

        }
        /// <summary>
        /// Reuses one command from UDFColumn.UpdateCommand and overwrites its four parameters
        /// before each ExecuteNonQuery, so it makes one call per entity row and grid column; for
        /// example, 10 rows and a 4-entry array make 30 calls. No transaction is started here, so a
        /// failure partway does not undo the calls already made.
        /// </summary>
        private void UpdateWithoutTVP(DataTable UDFColumnTable, GridExAddColumn[] UDFColumns, UDFEntityType UDFEntityType)
        {
            SqlConnection _sqlConnection = new SqlConnection(this._Connection);
            SqlCommand _sqlCommand = null;

            try
            {
                _sqlCommand = UDFColumn.UpdateCommand(_sqlConnection);
                _sqlConnection.Open();

                foreach (DataRow row in UDFColumnTable.Rows)
                {
                    // The loop starts at 1, so the first entry of UDFColumns is never written;
                    // GetLength(0) is the array's length.
                    for (int i = 1; i < UDFColumns.GetLength(0); i++)
                    {
                        // The entity key column is the enum name plus "GUID", so Employee reads
                        // column "EmployeeGUID". An empty or non-GUID cell makes new Guid throw
                        // FormatException, which is then logged and rethrown.
                        _sqlCommand.Parameters["@EntityGUID"].Value = new Guid(row[UDFEntityType + "GUID"].ToString());
                        _sqlCommand.Parameters["@EntityTypeID"].Value = (int)UDFEntityType;
                        // Each grid key names two columns: the key itself holds the value, and key
                        // + "_GUID" holds the UDF's GUID. For example, key "Size" reads "Size" and
                        // "Size_GUID".
                        _sqlCommand.Parameters["@UDFGUID"].Value = new Guid(row[UDFColumns[i].Key + "_GUID"].ToString());
                        // A null cell is sent as an empty string rather than DBNull.
                        _sqlCommand.Parameters["@Data"].Value = row.IsNull(UDFColumns[i].Key) ? "" : row[UDFColumns[i].Key];
                        _sqlCommand.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error("UDFColumns.Update():" + ex.Message, null, new object[0]);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            finally
            {
                // The finally block disposes the connection on both success and failure.
                _sqlConnection.Dispose();
                _sqlConnection = null;
            }
        }

        /// <summary>
        /// Builds every value into one in-memory table first, then sends it in a single procedure
        /// call, so it takes one round trip whatever the row count. The values are the same ones
        /// UpdateWithoutTVP sends call by call, including the start-at-1 loop and the
        /// empty-string-for-null rule.
        /// </summary>
        private void UpdateWithTVP(DataTable UDFColumnTable, GridExAddColumn[] UDFColumns, UDFEntityType UDFEntityType)
        {
            SqlConnection _sqlConnection = new SqlConnection(this._Connection);

            // SqlClient matches DataTable columns to the table type's columns by position, not by
            // name, so the order added below must follow UDFUpdateTableType's column order.
            DataTable updateValues = new DataTable();

            //Schema
            updateValues.Columns.Add("EntityGUID", typeof(Guid));
            updateValues.Columns.Add("EntityTypeID", typeof(int));
            updateValues.Columns.Add("UDFGUID", typeof(Guid));
            updateValues.Columns.Add("UDFValuesGUID", typeof(Guid));
            updateValues.Columns.Add("Data", typeof(String));

            foreach (DataRow row in UDFColumnTable.Rows)
            {
                for (int i = 1; i < UDFColumns.GetLength(0); i++)
                {
                    Guid EntityGUID = new Guid(row[UDFEntityType + "GUID"].ToString());
                    Guid UDFGUID = new Guid(row[UDFColumns[i].Key + "_GUID"].ToString());

                    object rowData = row.IsNull(UDFColumns[i].Key) ? "" : row[UDFColumns[i].Key];

                    // UDFValuesGUID is left null for every row and is stored in the table as
                    // DBNull.
                    updateValues.Rows.Add(EntityGUID, (int)UDFEntityType, UDFGUID, null, rowData);
                }
            }

            try
            {
                SqlCommand _sqlCommand = _sqlConnection.CreateCommand();
                _sqlCommand.CommandType = CommandType.StoredProcedure;
                _sqlCommand.CommandText = "usp_UserDefinedFieldDataUpdateByEntityTypeTVP";

                // Structured marks a table-valued parameter, and TypeName must name the
                // server-side table type that the procedure expects for @Values.
                SqlParameter tvpValues = _sqlCommand.Parameters.Add("@Values", SqlDbType.Structured);
                tvpValues.TypeName = "UDFUpdateTableType";
                tvpValues.Value = updateValues;

                // The connection opens only after the table is fully built, so it stays closed
                // while the loops run.
                _sqlConnection.Open();
                _sqlCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Log.Error("UDFColumns.Update():" + ex.Message, null, new object[0]);
                throw;
            }
            finally
            {
                _sqlConnection.Dispose();
                _sqlConnection = null;
            }
        }

        /// <summary>
        /// Each method opens and disposes its own connection, so the instance holds nothing to
        /// release and this method does nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }

    #endregion
}
