/*
 * Loads the values of user-defined fields into a typed UDFValuesDataTable and saves whole tables
 * back. Every Load overload, and LoadByGroupGuid, funnels into one private GetUDFValues that calls
 * usp_UserDefinedFieldValuesGet. Optional group and visibility filters are added to that call only
 * when they are given. Saving hands the command builders of UserDefinedFieldValue to a
 * SqlDataAdapter, which picks the insert, update or delete command for each row from its RowState.
 * Read failures are logged and return null; write failures are logged and rethrown or mapped to
 * domain exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using garsaTra.Logging;
using garsaTra.Common;

namespace garsaTra.DataLayer
{
    public class UserDefinedFieldValues
    {
        /// <summary>
        /// Set from Connections.CurrentConnection in the constructor and used for every load and
        /// save.
        /// </summary>
        private string _Connection = string.Empty;

        public UserDefinedFieldValues()
        {
            _Connection = Connections.CurrentConnection;
        }

     
        /// <summary>
        /// Returns an empty table with the typed schema, for callers to fill and pass to Add or
        /// Update.
        /// </summary>
        public static udfDataSet.UDFValuesDataTable NewDataTable()
        {
            return new udfDataSet.UDFValuesDataTable();
        }

        public udfDataSet.UDFValuesDataTable Load(Guid UserDefinedFieldGUID)
        {
            return this.GetUDFValues(UserDefinedFieldGUID, false, Guid.Empty);
        }

        public udfDataSet.UDFValuesDataTable Load(Guid UserDefinedFieldGUID, Guid UserDefinedValueGUID)
        {
            return this.GetUDFValues(UserDefinedFieldGUID, false, UserDefinedValueGUID);
        }

        public udfDataSet.UDFValuesDataTable Load(Guid UserDefinedFieldGUID, Boolean List)
        {
            return this.GetUDFValues(UserDefinedFieldGUID, List, Guid.Empty);
        }

        /// <summary>
        /// Gets a list of UDFValues for a particular UDF Group
        /// </summary>
        /// <param name="UDFGroupGUID">The UniqueID of the UDF Group</param>
        /// <param name="List">Include the {None} Option</param>
        /// <returns></returns>
        public udfDataSet.UDFValuesDataTable LoadByGroupGuid(Guid UDFGroupGUID, Boolean List)
        {
            //This may get called when the UDF fields are populating some controls, so only return those that are actually visible
            return this.GetUDFValues(Guid.Empty, List, Guid.Empty, UDFGroupGUID,true);
        }
        
        private udfDataSet.UDFValuesDataTable GetUDFValues(Guid UserDefinedFieldGUID, bool List, Guid UserDefinedFieldValuesGUID)
        {
            return GetUDFValues(UserDefinedFieldGUID, List, UserDefinedFieldValuesGUID, Guid.Empty, null);
        }


        /// <summary>
        /// Gets a list of UDFValues
        /// </summary>
        /// <param name="UserDefinedFieldGUID"></param>
        /// <param name="List">Include the {None} Option</param>
        /// <param name="UserDefinedFieldValuesGUID"></param>
        /// <param name="UDFGroupGuid"></param>
        /// <returns></returns>
        private udfDataSet.UDFValuesDataTable GetUDFValues(Guid UserDefinedFieldGUID, bool List, Guid UserDefinedFieldValuesGUID,Guid UDFGroupGuid,bool? Visible)
        {
            // The connection is never opened here; Fill opens it for the query and closes it
            // again.
            SqlConnection sqlConnection = new SqlConnection(_Connection);
            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            udfDataSet.UDFValuesDataTable ds = new udfDataSet.UDFValuesDataTable();
            try
            {
                sqlDataAdapter.SelectCommand = new SqlCommand("usp_UserDefinedFieldValuesGet", sqlConnection);
                sqlDataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                sqlDataAdapter.SelectCommand.Parameters.Add("@UDFGUID", SqlDbType.UniqueIdentifier).Value = UserDefinedFieldGUID;
                sqlDataAdapter.SelectCommand.Parameters.Add("@UDFValuesGUID", SqlDbType.UniqueIdentifier).Value = UserDefinedFieldValuesGUID;
                // With Guid.Empty the @UDFGroupGUID parameter is left out entirely rather than
                // sent as a value.
                if (UDFGroupGuid != Guid.Empty)
                {
                    sqlDataAdapter.SelectCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.UniqueIdentifier).Value = UDFGroupGuid;
                }
                if (Visible.HasValue)
                {
                    // Only reached when Visible has a value, so true becomes 1 and false becomes
                    // 0; LoadByGroupGuid is the only caller that passes true.
                    sqlDataAdapter.SelectCommand.Parameters.Add("@Visible", SqlDbType.Bit).Value = Visible.HasValue && Visible.Value == true ? 1 : 0;
                }
                

                sqlDataAdapter.SelectCommand.Parameters.Add("@AddNone", SqlDbType.Bit).Value = List;
                sqlDataAdapter.Fill(ds);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                ds.Dispose();
                ds = null;
            }
            finally
            {
                sqlConnection.Dispose();
                sqlConnection = null;
            }
            return ds;
        }

      

        /// <summary>
        /// Only an InsertCommand is set, so the adapter can write rows in the Added state; a
        /// modified or deleted row in dt makes Update throw an InvalidOperationException, which is
        /// not caught here.
        /// </summary>
        public void Add(udfDataSet.UDFValuesDataTable dt)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlDataAdapter Adapter = new SqlDataAdapter();

            try
            {
                Adapter.InsertCommand = garsaTra.DataLayer.UserDefinedFieldValue.InsertCommand(Conn);
                // The adapter opens the connection itself and fills each parameter through the
                // SourceColumn mappings, so @DisplayName takes the Description column.
                Adapter.Update(dt);
            }
            catch (SqlException ex)
            {
                garsaTra.Logging.Log.Warning(ex.Message);
                if (ex.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                {
                    throw new DuplicateRecordFound();
                }
                else
                {
                    throw ex;
                }
            }
            finally
            {
                Adapter.Dispose(); Adapter = null;
                Conn.Dispose(); Conn = null;
            }
        }

        /// <summary>
        /// With all three commands set, the adapter sends each Added, Modified and Deleted row
        /// through the matching stored procedure, in the order in which the rows appear in the
        /// table.
        /// </summary>
        public void Update(udfDataSet.UDFValuesDataTable dt)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlDataAdapter Adapter = new SqlDataAdapter();

            try
            {
                Adapter.InsertCommand = garsaTra.DataLayer.UserDefinedFieldValue.InsertCommand(Conn);
                Adapter.UpdateCommand = garsaTra.DataLayer.UserDefinedFieldValue.UpdateCommand(Conn);
                Adapter.DeleteCommand = garsaTra.DataLayer.UserDefinedFieldValue.DeleteCommand(Conn);
                Adapter.Update(dt);
            }
            catch (RowNotInTableException ex)
            {
                garsaTra.Logging.Log.Warning(ex.Message);
                throw new garsaTra.Common.UDFValuesItemException(ex.Message,ex);
            }
            catch (SqlException ex)
            {
                garsaTra.Logging.Log.Warning(ex.Message);
                if (ex.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                {
                    throw new DuplicateRecordFound();
                }
                else if (ex.Number == 547)
                {
                    throw new garsaTra.Common.UDFDataItemsExistException(ex.Message,ex);
                }
                else
                {
                    throw ex;
                }
            }
            finally
            {
                Adapter.Dispose(); Adapter = null;
                Conn.Dispose(); Conn = null;
            }
        }
    }
}
