/*
 * Loads equipment rows into typed tables through several stored procedures and writes them back.
 * Writes go either in bulk through a SqlDataAdapter or, for one time record, by replacing that
 * record's equipment links. Most loaders set the _EquipmentGUID field and then call GetEquipment,
 * which sends that field together with its text and active filters. LoadForGroups and
 * LoadForTimeRecord call their own procedures and don't read the field. Loader failures are logged
 * and rethrown, and the write paths turn a unique-key violation message into DuplicateRecordFound.
 */
using System;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace garsaTra.DataLayer
{
    public class Equipment : IDisposable
    {
        /// <summary>
        /// Chooses which one text filter Load(EquipmentLoadTypes, string) fills. None leaves all
        /// three filters empty, which gives the same query as the parameterless Load.
        /// </summary>
        public enum EquipmentLoadTypes
        {
            None = 0,
            EquipmentNumber = 1,
            Name = 2,
            Description = 3
        }

        string _Connection = string.Empty;
        /// <summary>
        /// Every method that calls GetEquipment sets this field first, to the given GUID or to
        /// Guid.Empty. A GUID from an earlier Load(Guid) therefore never carries into a later
        /// search.
        /// </summary>
        private Guid _EquipmentGUID = Guid.Empty;

        public Equipment()
        {
            _Connection = Connections.CurrentConnection;
        }

        public static garsaTraDataSet.EquipmentDataTable NewDataTable()
        {
            return new garsaTraDataSet.EquipmentDataTable();
        }

        public garsaTraDataSet.EquipmentDataTable Load()
        {
            _EquipmentGUID = Guid.Empty;
            return GetEquipment(AddAll: false, EquipmentNumber: "", Name: "", Description: "", ActiveOnly: false);
        }

        public garsaTraDataSet.EquipmentDataTable Load(Guid EquipmentGUID)
        {
            _EquipmentGUID = EquipmentGUID;
            return GetEquipment(AddAll: false, EquipmentNumber: "", Name: "", Description: "", ActiveOnly: false);
        }

        /// <summary>
        /// Only the filter chosen by the type receives Value, and the other two become empty
        /// strings. For example, (Name, "Drill") sends Name "Drill", EquipmentNumber "" and
        /// Description "".
        /// </summary>
        public garsaTraDataSet.EquipmentDataTable Load(EquipmentLoadTypes EquipmentLoadType, string Value)
        {
            string Name = EquipmentLoadType == EquipmentLoadTypes.Name ? Value : string.Empty;
            string EquipmentNumber = EquipmentLoadType == EquipmentLoadTypes.EquipmentNumber ? Value : string.Empty;
            string Description = EquipmentLoadType == EquipmentLoadTypes.Description ? Value : string.Empty;

            _EquipmentGUID = Guid.Empty;
            return GetEquipment(AddAll: false, EquipmentNumber: EquipmentNumber, Name: Name, Description: Description, ActiveOnly: false);
        }

        public garsaTraDataSet.EquipmentDataTable LoadSelectionList()
        {
            _EquipmentGUID = Guid.Empty;
            return GetEquipment(AddAll: true, EquipmentNumber: "", Name: "", Description: "", ActiveOnly: true);
        }

        public garsaTraDataSet.EquipmentDataTable LoadActiveOnly()
        {
            _EquipmentGUID = Guid.Empty;
            return GetEquipment(AddAll: false, EquipmentNumber: "", Name: "", Description: "", ActiveOnly: true);
        }

        public garsaTraDataSet.EquipmentDataTable LoadForGroups(Guid GroupGUID)
        {
            return LoadForGroups(GroupGUID, false);
        }

        /// <summary>
        /// Reads the equipment for one group through usp_EquipmentGetByGroupGUID. SelectedOnly is
        /// sent as the bit 1 or 0.
        /// </summary>
        public garsaTraDataSet.EquipmentDataTable LoadForGroups(Guid GroupGUID, bool SelectedOnly)
        {
            garsaTraDataSet.EquipmentDataTable dt = new garsaTraDataSet.EquipmentDataTable();
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                conn.Open();
                // using Read Uncommited, so we don't Lock up the Jobs transactions
                using (SqlTransaction trans = conn.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter("usp_EquipmentGetByGroupGUID", conn))
                    {
                        // The command has to be enlisted in the transaction explicitly. SqlClient
                        // refuses to run a command on a connection with a pending local
                        // transaction when the command's Transaction property is unset. The
                        // transaction is never committed, so disposing it rolls it back, which
                        // undoes nothing for a read.
                        da.SelectCommand.Transaction = trans;
                        da.SelectCommand.CommandTimeout = 180;
                        try
                        {
                            da.SelectCommand.Parameters.Add("@GroupGUID", System.Data.SqlDbType.UniqueIdentifier).Value = GroupGUID;
                            da.SelectCommand.Parameters.Add("@SelectedOnly", System.Data.SqlDbType.Bit).Value = SelectedOnly ? 1 : 0;
                            da.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                            da.Fill(dt);
                        }
                        catch (Exception e)
                        {
                            garsaTra.Logging.Log.Information(e.Message);
                            dt.Dispose();
                            dt = null;
                            throw e;
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Reads the equipment linked to one time record through usp_EquipmentGetByTimeRecordGuid.
        /// Errors get the same log, dispose and rethrow handling as the other loaders.
        /// </summary>
        public garsaTraDataSet.EquipmentDataTable LoadForTimeRecord(Guid TimeRecordGUID)
        {
            garsaTraDataSet.EquipmentDataTable dt = new garsaTraDataSet.EquipmentDataTable();
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                conn.Open();
                using (SqlDataAdapter da = new SqlDataAdapter("usp_EquipmentGetByTimeRecordGuid", conn))
                {
                    da.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    da.SelectCommand.CommandTimeout = 180;
                    try
                    {
                        da.SelectCommand.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.UniqueIdentifier).Value = TimeRecordGUID;
                        da.Fill(dt);
                    }
                    catch (Exception e)
                    {
                        garsaTra.Logging.Log.Information(e.Message);
                        dt.Dispose();
                        dt = null;
                        throw e;
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Sends _EquipmentGUID, the three text filters and ActiveOnly to usp_EquipmentGet, and
        /// returns the filled table or rethrows after disposing it.
        /// </summary>
        private garsaTraDataSet.EquipmentDataTable GetEquipment(bool AddAll, string EquipmentNumber, string Name,
            string Description, bool ActiveOnly)
        {
            garsaTraDataSet.EquipmentDataTable dt = new garsaTraDataSet.EquipmentDataTable();
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                conn.Open();
                using (SqlDataAdapter da = new SqlDataAdapter("usp_EquipmentGet", conn))
                {
                    da.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    da.SelectCommand.CommandTimeout = 180;
                    try
                    {
                        da.SelectCommand.Parameters.Add("@EquipmentGUID", System.Data.SqlDbType.UniqueIdentifier).Value = _EquipmentGUID;
                        da.SelectCommand.Parameters.Add("@EquipmentNumber", System.Data.SqlDbType.NVarChar, 50).Value = EquipmentNumber;
                        da.SelectCommand.Parameters.Add("@Name", System.Data.SqlDbType.NVarChar, 100).Value = Name;
                        // A size of -1 makes SqlClient send the description as nvarchar(max), so
                        // the description filter has no length limit; the number and name filters
                        // are capped at 50 and 100.
                        da.SelectCommand.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, -1).Value = Description;
                        da.SelectCommand.Parameters.Add("@ActiveOnly", System.Data.SqlDbType.Bit).Value = ActiveOnly;

                        da.Fill(dt);
                    }
                    catch (Exception e)
                    {
                        // The partly filled table is disposed and set to null before the rethrow,
                        // so no half-loaded result escapes.
                        garsaTra.Logging.Log.Information(e.Message);
                        dt.Dispose();
                        dt = null;
                        throw e;
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// This method handles normal Inserts, Updates, Deletes.
        /// </summary>
        /// <param name="EquipmentTable">The Datatable with all the normal rowstates</param>
        /// <param name="ContinueOnError">If the system should abort upon database error or not</param>
        public void Update(garsaTraDataSet.EquipmentDataTable EquipmentTable, bool ContinueOnError)
        {
            // The adapter picks each row's insert, update or delete command from its RowState and
            // runs them all on this one open connection. The commands come from an EquipmentItem
            // built on that connection, and the item is disposed only after da.Update returns.
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                conn.Open();
                using (SqlDataAdapter da = new SqlDataAdapter())
                {
                    try
                    {
                        using (EquipmentItem Eq = new EquipmentItem(conn))
                        {
                            // The property is only ever set to true. Otherwise it keeps the
                            // adapter's default of false, and the first failing row stops the
                            // update with an exception. When it is true, a failing row gets its
                            // RowError set and the remaining rows are still processed.
                            if (ContinueOnError) da.ContinueUpdateOnError = ContinueOnError;

                            da.InsertCommand = Eq.InsertCommand;
                            da.UpdateCommand = Eq.UpdateCommand;
                            da.DeleteCommand = Eq.DeleteCommand;

                            // By default the adapter calls AcceptChanges on each row it saves, so
                            // stored rows become Unchanged, and rows that failed under
                            // ContinueOnError keep their original state.
                            da.Update(EquipmentTable);
                        }
                    }
                    catch (SqlException e)
                    {
                        garsaTra.Logging.Log.Warning(e.Message);
                        // Only a SqlException is examined here. Any other exception, such as the
                        // DBConcurrencyException the adapter raises when a command affects zero
                        // rows, passes to the caller untouched.
                        if (e.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                        {
                            throw new garsaTra.Common.DuplicateRecordFound();
                        }
                        else
                        {
                            throw e;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces a time record's equipment links in two steps: it deletes every link for
        /// TimeRecordGUID, then inserts one link per row. Both steps run on one connection with no
        /// transaction, so if an insert fails, the delete and any earlier inserts stay applied. An
        /// empty list leaves the time record with no equipment.
        /// </summary>
        public void UpdateTimeRecordEquipment(Guid TimeRecordGUID, List<DataRow> EquipmentRows)
        {
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                conn.Open();

                SqlCommand cmD = new SqlCommand("usp_TimeRecordEquipmentDelete", conn)
                {
                    CommandType = System.Data.CommandType.StoredProcedure,
                    CommandTimeout = 180
                };

                using (SqlCommand delCmd = cmD)
                {
                    try
                    {
                        delCmd.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.UniqueIdentifier).Value = TimeRecordGUID;
                        delCmd.ExecuteNonQuery();
                    }
                    catch (Exception Xcp)
                    {
                        // The exception is logged with an empty message text before being mapped
                        // and rethrown.
                        garsaTra.Logging.Log.Error(string.Empty, Xcp);
                        if (Xcp.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                        {
                            throw new garsaTra.Common.DuplicateRecordFound();
                        }
                        else
                        {
                            throw Xcp;
                        }
                    }
                }

                SqlCommand cmI = new SqlCommand("usp_TimeRecordEquipmentInsert", conn)
                {
                    CommandType = System.Data.CommandType.StoredProcedure,
                    CommandTimeout = 180
                };

                using (SqlCommand insCmd = cmI)
                {
                    insCmd.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.UniqueIdentifier).Value = TimeRecordGUID;
                    // The parameter is added once with no value and then reset for each row, so
                    // the loop reuses one command.
                    insCmd.Parameters.Add("@EquipmentGUID", System.Data.SqlDbType.UniqueIdentifier);

                    foreach (DataRow dr in EquipmentRows)
                    {
                        try
                        {
                            // The GUID is parsed from the column's string form, so the column may
                            // hold a Guid or a GUID string. A DBNull value gives an empty string,
                            // which makes new Guid throw FormatException; that exception is logged
                            // and rethrown, and it ends the loop.
                            insCmd.Parameters["@EquipmentGUID"].Value = new Guid(dr["EquipmentGUID"].ToString());
                            insCmd.ExecuteNonQuery();
                        }
                        catch (Exception Xcp)
                        {
                            garsaTra.Logging.Log.Error(string.Empty,Xcp);
                            // A unique-key violation on any row ends the loop as
                            // DuplicateRecordFound, and the rows inserted before it stay stored.
                            if (Xcp.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                            {
                                throw new garsaTra.Common.DuplicateRecordFound();
                            }
                            else
                            {
                                throw Xcp;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends no SQL parameters, so usp_EquipmentGetXml is called without arguments. The method
        /// returns nothing, so any result reaches the caller only through Doc.
        /// </summary>
        public void AddEquipmentXml(XmlDocument Doc)
        {
            Common.MergeXmlTwoPacketSiglings(Doc, //Where to APPEND the newly created XML
                                "usp_EquipmentGetXml", //Stored Procedure to fetch the XML
                                "/equipment",          //XPath from the returned XML we wish to embed here.
                                "/jobClockNET/packet", //Where to apend to in the outgoing packet..
                                new SqlParameter[0]);
        }
        public void Dispose()
        {
        }
    }
}
