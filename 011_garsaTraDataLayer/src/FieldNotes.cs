/*
 * Reads field notes, updates their status and inserts new ones through stored procedures, each
 * call opening and disposing its own connection. Load fills a typed FieldNoteDataTable from
 * usp_FieldNotesGet. Update writes each modified row's status back through usp_FieldNotesStatus,
 * and Insert adds one note, reporting failure through its return value. Load and Update use the
 * connection string captured at construction, while Insert reads Connections.CurrentConnection at
 * call time.
 */
using System;
using System.Data;

using System.Data.SqlClient;

using garsaTra.Logging;
using garsaTraDataSet = garsaTra.DataLayer.garsaTraDataSet;

namespace garsaTra.DataLayer
{
    public class FieldNotes
    {        
        public static garsaTraDataSet.FieldNoteDataTable NewDataTable()
        {
            return new garsaTraDataSet.FieldNoteDataTable();
        }

        private string _connection = string.Empty;

        public FieldNotes()
        {
            _connection = Connections.CurrentConnection;
        }        
        
        /// <summary>
        /// Shorthand that sends Guid.Empty as the note GUID, together with the caller's entity,
        /// type and dashboard filters.
        /// </summary>
        public garsaTraDataSet.FieldNoteDataTable Load(Guid entityGUID, bool lastNameFirst, short type, bool dashboard)
        {
            return Load(Guid.Empty, entityGUID, lastNameFirst, type, dashboard);
        }

        /// <summary>
        /// Nothing is caught or logged here, so any failure reaches the caller directly. The
        /// connection stays closed until Fill opens and closes it.
        /// </summary>
        public garsaTraDataSet.FieldNoteDataTable Load(Guid fieldNoteGUID, 
                                                      Guid entityGUID, 
                                                      bool lastNameFirst,
                                                      short type,
                                                      bool dashboard)
        {
            garsaTraDataSet.FieldNoteDataTable ds = new garsaTraDataSet.FieldNoteDataTable();
            using (SqlConnection ac = new SqlConnection(_connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_FieldNotesGet", ac))
                {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    da.SelectCommand.Parameters.Add("@FieldNotesGUID", SqlDbType.UniqueIdentifier).Value = fieldNoteGUID;
                    da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = lastNameFirst;
                    da.SelectCommand.Parameters.Add("@FieldNotesTypeID", SqlDbType.SmallInt).Value = type;
                    da.SelectCommand.Parameters.Add("@EntityGUID", SqlDbType.UniqueIdentifier).Value = entityGUID;
                    da.SelectCommand.Parameters.Add("@Dashboard", SqlDbType.Bit).Value = dashboard;
                    da.Fill(ds);
                }
            }                       
            return ds;
        }

        /// <summary>
        /// Only UpdateCommand is set, so the table may hold only modified or unchanged rows. For an
        /// added or deleted row the adapter throws, because it has no insert or delete command.
        /// </summary>
        public void Update(garsaTraDataSet.FieldNoteDataTable dt)
        {
            using (SqlConnection ac = new SqlConnection(_connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter())
                {
                    da.UpdateCommand = new SqlCommand("usp_FieldNotesStatus", ac);
                    da.UpdateCommand.Connection = ac;
                    da.UpdateCommand.CommandType = CommandType.StoredProcedure;
                    // SourceColumn binds each parameter to that column's current value in the row
                    // being sent, in place of a fixed Value.
                    da.UpdateCommand.Parameters.Add("@FieldNotesGUID", SqlDbType.UniqueIdentifier).SourceColumn = "FieldNotesGUID";
                    da.UpdateCommand.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
                    da.Update(dt);
                }
            }
        }


        #region INSERT

        /// <summary>
        /// Returns false instead of throwing, and logs the error. A null mimeType or
        /// geoCoordinate is not sent. Optional parameters that are left
        /// out fall back to the procedure defaults.
        /// </summary>
        public bool Insert(Guid GUID, short typeID, Guid entityGUID, string notes, DateTime enteredDate,
                           Guid createdByGuid, byte[] image, string mimeType, string geoCoordinate)
        {
            // Starts true, and only the catch block sets it false. Any exception, whether from
            // opening the connection or running the procedure, therefore yields false.
            bool Successful = true;

            try
            {
                using (SqlConnection ac = new SqlConnection(Connections.CurrentConnection))
                {
                    ac.Open();

                    using (SqlCommand cm = new SqlCommand("usp_FieldNotesInsert", ac))
                    {
                        cm.CommandType = CommandType.StoredProcedure;
                        cm.Parameters.Add("@FieldNotesGUID", SqlDbType.UniqueIdentifier).Value = GUID;
                        cm.Parameters.Add("@FieldNotesTypeID", SqlDbType.SmallInt).Value = typeID;
                        cm.Parameters.Add("@EntityGUID", SqlDbType.UniqueIdentifier).Value = entityGUID;
                        cm.Parameters.Add("@Notes", SqlDbType.NText).Value = notes;
                        cm.Parameters.Add("@EnteredDate", SqlDbType.DateTime).Value = enteredDate;
                        // An empty byte array is handled like null, and no @Image is sent.
                        if (image != null && image.Length > 0)
                        {
                            cm.Parameters.Add("@Image", SqlDbType.Image).Value = image;
                        }
                        // Whitespace-only strings also count as missing. For example, a mimeType
                        // of three spaces trims to length 0, so @MimeType is left out.
                        if (mimeType != null && mimeType.Trim().Length > 0)
                        {
                            cm.Parameters.Add("@MimeType", SqlDbType.VarChar, 50).Value = mimeType;
                        }
                        if (geoCoordinate != null && geoCoordinate.Trim().Length > 0)
                        {
                            // The parameter is typed Xml, so the server must be able to parse the
                            // string as XML. If it cannot, the resulting exception becomes a false
                            // return.
                            cm.Parameters.Add("@GeoCoordinate", SqlDbType.Xml).Value = geoCoordinate;
                        }
                        // With Guid.Empty the parameter is omitted.
                        if (createdByGuid != Guid.Empty)
                        {
                            cm.Parameters.Add("@CreatedByGUID", SqlDbType.UniqueIdentifier).Value = createdByGuid;
                        }

                        cm.ExecuteNonQuery();
                        Log.Information("FieldNotes Inserted");
                    }
                }
            }
            catch (Exception err)
            {
                // Only the message is logged; the exception object itself is not passed on.
                Log.Error(err.Message, null);
                Successful = false;
            }
            return Successful;
        }
        #endregion
    }
}
