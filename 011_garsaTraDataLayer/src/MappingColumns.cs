/*
 * Reads and writes mapped payroll-export field values for one exporter and entity type. The
 * constructor parses the exporter GUID, and HasMappedColumns uses that stored value. Load and
 * LoadPivotData overwrite the stored GUID, so later HasMappedColumns calls check the new exporter.
 * The two Update overloads work differently. One saves a typed table through a data adapter. The
 * other walks a wide table cell by cell and sends one procedure call per mapped value. Dispose
 * does nothing, so a using block around an instance releases nothing.
 */
namespace garsaTra.DataLayer
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// This class is used when saving field mapping information for payroll export
    /// </summary>
    public class MappingColumns : IDisposable
    {
        #region Private Members

        private Guid _ExporterGUID = System.Guid.Empty;

        #endregion

        private string _Connection = "";

        public MappingColumns (string ExporterGUID)
        {
            _Connection = Connections.CurrentConnection;
            // The Guid constructor throws on a null or badly formatted string, so a bad exporter
            // id fails here at construction.
            _ExporterGUID = new Guid( ExporterGUID );
        }

        #region Public Load Methods

        // Returns true if the export has mapped columns or false if it does not
        public bool HasMappedColumns(garsaTra.Common.UDFEntityType UDFEntityType)
        {
            bool result = false;

            using (SqlConnection myConnection = new SqlConnection(_Connection))
            {
                using (SqlCommand myCommand = new SqlCommand("usp_AccountLinxExportHasMappedColumns", myConnection))
                {
                    myConnection.Open();
                    myCommand.CommandType = CommandType.StoredProcedure;

                    // Add the parameters to the query
                    myCommand.Parameters.Add("@UDFEntityTypeID",SqlDbType.Int).Value = (int)UDFEntityType;
                    // Sent as the default 36-character form, 32 hex digits plus 4 hyphens, to
                    // match the VarChar(36) size.
                    myCommand.Parameters.Add("@ExporterGUID",SqlDbType.VarChar,36).Value = this._ExporterGUID.ToString();

                    // Execute the command
                    if (Convert.ToInt16(myCommand.ExecuteScalar()) > 0)
                    {
                        // The scalar is converted to short, so any count above zero gives true. A
                        // null result converts to 0 and gives false, and a value past the short
                        // range throws OverflowException.
                        result = true;
                    }
                }
            }

            return result;
        }

        public DataTable Load(Guid ExporterGUID, garsaTra.Common.UDFEntityType UDFEntityType)
        {
            _ExporterGUID = ExporterGUID;

            return null;
        }

        public garsaTraDataSet.MappedColumnDataTable LoadMappedColumns(Guid GUID, garsaTra.Common.UDFEntityType UDFEntityType)
        {
            garsaTraDataSet.MappedColumnDataTable dtMappedColumns = new garsaTraDataSet.MappedColumnDataTable();
                
            SqlConnection myConnection = new SqlConnection(_Connection);
            // The adapter opens and closes the connection inside Fill.
            SqlDataAdapter myAdapter = new SqlDataAdapter("usp_AccountLinxMappedDataGetByGUIDAndType",myConnection);

            myAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            myAdapter.SelectCommand.Parameters.Add("@GUID",SqlDbType.VarChar,36).Value = GUID.ToString();
            myAdapter.SelectCommand.Parameters.Add("@UDFEntityTypeID",SqlDbType.Int).Value = (int)UDFEntityType;

            try
            {
                myAdapter.Fill(dtMappedColumns);
                return dtMappedColumns;
            }
            catch (SqlException sqlErr)
            {
                garsaTra.Logging.Log.Warning( sqlErr.Message );
                dtMappedColumns.Dispose();
                // The table is disposed before rethrowing, so the caller never receives a partly
                // filled table.
                dtMappedColumns = null;
                throw sqlErr;
            }
            finally
            {
                myAdapter.Dispose();
                myAdapter = null;
                
                myConnection.Dispose();
                myConnection = null;
            }

        }

        public DataTable LoadPivotData(Guid ExporterGUID, garsaTra.Common.UDFEntityType UDFEntityType)
        {
            _ExporterGUID = ExporterGUID;
            DataTable dtPivotData = new DataTable();

            try
            {
                // This reads Connections.CurrentConnection at call time, not the _Connection
                // captured in the constructor. The two differ if the current connection changed in
                // between.
                using (SqlConnection conn = new SqlConnection (garsaTra.DataLayer.Connections.CurrentConnection))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter("usp_AccountLinxMappedPivotDataGetByExporterGUIDAndEntityType", conn))
                    {
                        da.SelectCommand.Parameters.Add("@ExporterGUID",SqlDbType.VarChar,36).Value = ExporterGUID.ToString();
                        // This parameter is named @UDFEntityType, unlike @UDFEntityTypeID
                        // elsewhere, and it must match the procedure's declaration.
                        da.SelectCommand.Parameters.Add("@UDFEntityType",SqlDbType.Int).Value = (int)UDFEntityType;
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.Fill(dtPivotData);
                    }
                }
            }
            catch (SqlException sqlErr)
            {
                garsaTra.Logging.Log.Warning( sqlErr.Message );
                // A SQL error is logged and rethrown with its original stack. Other exceptions are
                // logged the same way below and rethrown.
                throw;
            }
            catch (Exception ex)
            {
                garsaTra.Logging.Log.Warning( ex.Message );
                throw ex;
            }
            return dtPivotData;
        }

        public void Update (garsaTraDataSet.MappedColumnDataTable mappedColumns)
        {
            using (SqlConnection conn = new SqlConnection (_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter())
                {
                    // Only an update command is set, so the table may hold only modified or
                    // unchanged rows. An added or deleted row makes the adapter throw
                    // InvalidOperationException.
                    da.UpdateCommand = garsaTra.DataLayer.MappedColumn.UpdateCommand(conn);
                    da.Update(mappedColumns);
                }
            }
        }

        public void Update(DataTable MappedColumnTable, garsaTra.Common.GridExAddColumn[] MappedColumns, garsaTra.Common.UDFEntityType UDFEntityType)
        {
            SqlConnection myConnection = new SqlConnection(_Connection);
            SqlCommand update = null;

            try
            {
                // Create the update command
                update = MappedColumn.UpdateCommand(myConnection);

                // Open the connection and execute the query
                myConnection.Open();

                // Each cell of a mapped column is saved separately, using the row's entity GUID
                // from the column named after the entity-type enum value followed by GUID.
                foreach (DataRow dr in MappedColumnTable.Rows)
                {
                    // GetLength(0) on this one-dimensional array is simply its length.
                    for (int j = 0; j < MappedColumns.GetLength(0); j++)
                    {
                        // A mapped column is saved only when the table also has its DataMember
                        // plus "_GUID" column. For example, a DataMember "Region" needs
                        // "Region_GUID", and mapped columns without one are skipped.
                        if (dr.Table.Columns.Contains(MappedColumns[j].DataMember + "_GUID"))
                        {
                            update.Parameters["@EntityGUID"].Value = dr[UDFEntityType.ToString() + "GUID"];
                            update.Parameters["@MappedColumnGUID"].Value = dr[MappedColumns[j].DataMember + "_GUID"];
                            // A null cell is saved as an empty string, not as a database null.
                            update.Parameters["@Value"].Value = (dr.IsNull(MappedColumns[j].DataMember))?"":dr[MappedColumns[j].DataMember];
                            update.Parameters["@UDFEntityTypeID"].Value = (int)UDFEntityType;
                            // This is one round trip per row per mapped column, so 10 rows with 3
                            // mapped columns make 30 calls. There is no transaction, so writes
                            // made before a failure stay saved.
                            update.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                garsaTra.Logging.Log.Error( "MappingColmns.Update():" + ex.Message );
                throw ex;
            }
            finally
            {
                myConnection.Dispose();
                myConnection = null;
            }
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Nothing is released because the class keeps no connection open between calls.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
