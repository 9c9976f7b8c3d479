/*
 * Writes field-note rows from the typed dataset to SQL Server through two stored procedures.
 * InsertCommand and UpdateCommand build stored-procedure commands whose parameters carry
 * SourceColumn mappings that a data adapter could use. Add and Update reuse those builders on a
 * connection of their own, fill the parameters by hand from one row and run the command once. The
 * connection string is read once, when the object is built, and each save opens and closes its own
 * connection.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace garsaTra.DataLayer
{
    public class FieldNote
    {
        #region Data Members
        /// <summary>
        /// Copied from Connections.CurrentConnection in the constructor, so a later change to that
        /// setting does not reach an instance that already exists.
        /// </summary>
        private string	_connection	= string.Empty;
        #endregion

        #region Construction
        public FieldNote()
        {
            _connection	= garsaTra.DataLayer.Connections.CurrentConnection;
        }
        #endregion
        #region Insert
        /// <summary>
        /// Returns a command that is neither opened nor executed, and the caller owns it.
        /// SourceColumn lets a data adapter fill each parameter from the named row column, while
        /// Add sets the values itself.
        /// </summary>
        public static System.Data.SqlClient.SqlCommand InsertCommand(System.Data.SqlClient.SqlConnection conn)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("usp_FieldNotesInsert", conn);
            cmd.CommandType	= System.Data.CommandType.StoredProcedure;
            cmd.Parameters.Add("@FieldNotesGUID",		System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "FieldNotesGUID";
            cmd.Parameters.Add("@FieldNotesTypeID",		System.Data.SqlDbType.SmallInt).SourceColumn			= "FieldNotesTypeID";
            cmd.Parameters.Add("@EntityGUID",			System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "EntityGUID";
            cmd.Parameters.Add("@Status",				System.Data.SqlDbType.SmallInt).SourceColumn			= "Status";
            cmd.Parameters.Add("@Notes",				System.Data.SqlDbType.NText).SourceColumn				= "Notes";
            cmd.Parameters.Add("@EnteredDate",			System.Data.SqlDbType.DateTime).SourceColumn			= "EnteredDate";
			// The parameter name and its source column differ here: @CreatedByGUID takes the row's
			// CreatedByEmployeeGUID column.
			cmd.Parameters.Add("@CreatedByGUID",		System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "CreatedByEmployeeGUID";
            cmd.Parameters.Add("@Image",				System.Data.SqlDbType.Image).SourceColumn				= "Image";
            return cmd;
        }
        #endregion
        #region Update
        public static System.Data.SqlClient.SqlCommand UpdateCommand(System.Data.SqlClient.SqlConnection conn)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("usp_FieldNotesUpdate", conn);
            cmd.CommandType	= System.Data.CommandType.StoredProcedure;
            cmd.Parameters.Add("@FieldNotesGUID",		System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "FieldNotesGUID";
            cmd.Parameters.Add("@FieldNotesTypeID",		System.Data.SqlDbType.SmallInt).SourceColumn			= "FieldNotesTypeID";
            cmd.Parameters.Add("@EntityGUID",			System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "EntityGUID";
            cmd.Parameters.Add("@Status",				System.Data.SqlDbType.SmallInt).SourceColumn			= "Status";
            cmd.Parameters.Add("@Notes",				System.Data.SqlDbType.NText).SourceColumn				= "Notes";
            cmd.Parameters.Add("@EnteredDate",			System.Data.SqlDbType.DateTime).SourceColumn			= "EnteredDate";
            cmd.Parameters.Add("@Image",				System.Data.SqlDbType.Image).SourceColumn				= "Image";
            return cmd;
        }
        #endregion
        #region Save Record
        /// <summary>
        /// Inserts a single row directly, outside any data adapter, so this call neither reads nor
        /// changes the row's RowState.
        /// </summary>
        public void Add(garsaTraDataSet.FieldNoteRow	row)
		{
			using (System.Data.SqlClient.SqlConnection lConn = new System.Data.SqlClient.SqlConnection(_connection))
			{
				using (System.Data.SqlClient.SqlCommand lCmd = garsaTra.DataLayer.FieldNote.InsertCommand(lConn))
				{
					lConn.Open();
					// Pass the values to the SqlCommand object's parameters.
					lCmd.Parameters["@FieldNotesGUID"].Value	= row.FieldNotesGUID;
					lCmd.Parameters["@FieldNotesTypeID"].Value	= row.FieldNotesTypeID;
					lCmd.Parameters["@EntityGUID"].Value		= row.EntityGUID;
					lCmd.Parameters["@Status"].Value			= row.Status;
					lCmd.Parameters["@Notes"].Value				= row.Notes;
					lCmd.Parameters["@EnteredDate"].Value		= row.EnteredDate;
					// Nullable columns are tested first and sent as DBNull, because reading the
					// typed property of a null column would throw.
					if (row.IsCreatedByEmployeeGUIDNull())
						lCmd.Parameters["@CreatedByGUID"].Value		= System.DBNull.Value;
					else	
						lCmd.Parameters["@CreatedByGUID"].Value		= row.CreatedByEmployeeGUID;
					if (row.IsImageNull())
						lCmd.Parameters["@Image"].Value				= System.DBNull.Value;
					else
						lCmd.Parameters["@Image"].Value				= row.Image;
					// Execute the commands.
					lCmd.ExecuteNonQuery();
				}
			}
		}
		/// <summary>
		/// Follows the same steps as Add but uses UpdateCommand, so Image is the only column that
		/// needs a null check here.
		/// </summary>
		public void Update(garsaTraDataSet.FieldNoteRow	row)
		{
			using (System.Data.SqlClient.SqlConnection lConn = new System.Data.SqlClient.SqlConnection(_connection))
			{
				using (System.Data.SqlClient.SqlCommand lCmd = garsaTra.DataLayer.FieldNote.UpdateCommand(lConn))
				{
					lConn.Open();
					// Pass the values to the SqlCommand object's parameters.
					lCmd.Parameters["@FieldNotesGUID"].Value			= row.FieldNotesGUID;
					lCmd.Parameters["@FieldNotesTypeID"].Value			= row.FieldNotesTypeID;
					lCmd.Parameters["@EntityGUID"].Value				= row.EntityGUID;
					lCmd.Parameters["@Status"].Value					= row.Status;
					lCmd.Parameters["@Notes"].Value						= row.Notes;
					lCmd.Parameters["@EnteredDate"].Value				= row.EnteredDate;
					if (row.IsImageNull())
						lCmd.Parameters["@Image"].Value					= System.DBNull.Value;
					else
						lCmd.Parameters["@Image"].Value					= row.Image;
					// Execute the commands.
					lCmd.ExecuteNonQuery();
				}
			}
		}
		#endregion
    }
}
