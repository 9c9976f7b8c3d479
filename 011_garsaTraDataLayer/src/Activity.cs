/*
 * Builds the stored-procedure commands for inserting, updating and deleting a single activity and
 * runs them for one row at a time. The static command builders map each parameter to a column
 * through SourceColumn. Activities.Update hands them to a data adapter, which fills the values
 * from each row; Add, Update and Delete here set the values by hand from a single row instead.
 * Exists checks a description through a scalar query. ProcessXML upserts one activity from an XML
 * node and returns its GUID, which is Guid.Empty on any failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class Activity
	{
		#region Members

		private string _Connection = string.Empty;

		#endregion

		#region Constructors
		
		public Activity()
		{
			_Connection = Connections.CurrentConnection;
		}

		#endregion

		#region Static

		public static SqlCommand InsertCommand(SqlConnection conn)
		{
			SqlCommand sqlCmd = new SqlCommand("usp_ActivityInsert", conn) { CommandType = CommandType.StoredProcedure };
			sqlCmd.Parameters.Add("@ActivityGUID", SqlDbType.VarChar, 36).SourceColumn = "ActivityGUID";
			sqlCmd.Parameters.Add("@ActivityNumber", SqlDbType.NVarChar, 50, "ActivityNumber");
			sqlCmd.Parameters.Add("@Description", SqlDbType.NVarChar, 100, "Description");
			sqlCmd.Parameters.Add("@ActivityTypeID", SqlDbType.SmallInt).SourceColumn = "ActivityTypeID";
			sqlCmd.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";
			sqlCmd.Parameters.Add("@Color", SqlDbType.Int).SourceColumn = "Color";
			sqlCmd.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
			sqlCmd.Parameters.Add("@Cost", SqlDbType.Money).SourceColumn = "Cost";
			sqlCmd.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ByGUID";
			sqlCmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).SourceColumn = "DeviceType";
			sqlCmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 266, "DeviceName");

			return sqlCmd;
		}

		/// <summary>
		/// The parameters are added in a different order from InsertCommand. That has no effect,
		/// because stored-procedure parameters are bound by name.
		/// </summary>
		public static SqlCommand UpdateCommand(SqlConnection conn)
		{
			SqlCommand sqlCmd = new SqlCommand("usp_ActivityUpdate", conn)
			{
				CommandType = CommandType.StoredProcedure,
				Parameters = 
				{
					{"@ActivityNumber", SqlDbType.NVarChar, 50, "ActivityNumber"},
					{"@Description", SqlDbType.NVarChar, 100, "Description"}
				}
			};
			sqlCmd.Parameters.Add("@ActivityTypeID", SqlDbType.SmallInt).SourceColumn = "ActivityTypeID";
			sqlCmd.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";
			sqlCmd.Parameters.Add("@Color", SqlDbType.Int).SourceColumn = "Color";
			sqlCmd.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
			sqlCmd.Parameters.Add("@ActivityGUID", SqlDbType.VarChar, 36).SourceColumn = "ActivityGUID";
			sqlCmd.Parameters.Add("@Cost", SqlDbType.Money).SourceColumn = "Cost";
			sqlCmd.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ByGUID";
			sqlCmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).SourceColumn = "DeviceType";
			sqlCmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 266, "DeviceName");
			return sqlCmd;
		}

		/// <summary>
		/// The key column is the only input, sent as a string.
		/// </summary>
		public static SqlCommand DeleteCommand(SqlConnection conn)
		{
			SqlCommand sqlCmd = new SqlCommand("usp_ActivityDelete", conn) { CommandType = CommandType.StoredProcedure };
			sqlCmd.Parameters.Add("@ActivityGUID", SqlDbType.VarChar, 36).SourceColumn = "ActivityGUID";
			return sqlCmd;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Opens the connection before executing, as ExecuteNonQuery needs an open connection.
		/// Typed properties throw when their column is DBNull, while ByGUID, DeviceType and
		/// DeviceName are read through the indexer, so DBNull passes through to those parameters.
		/// </summary>
		public void Add(garsaTraDataSet.ActivityRow drActivity)
		{
			SqlConnection conn = new SqlConnection(_Connection);
			SqlCommand sqlCmd = null;

			try
			{
				sqlCmd = InsertCommand(conn);
				conn.Open();
				sqlCmd.Parameters["@ActivityGUID"].Value = drActivity.ActivityGUID;
				sqlCmd.Parameters["@ActivityNumber"].Value = drActivity.ActivityNumber;
				sqlCmd.Parameters["@Description"].Value = drActivity.Description;
				sqlCmd.Parameters["@ActivityTypeID"].Value = drActivity.ActivityTypeID;
				sqlCmd.Parameters["@Notes"].Value = drActivity.Notes;
				sqlCmd.Parameters["@Color"].Value = drActivity.Color;
				sqlCmd.Parameters["@Status"].Value = drActivity.Status;
				sqlCmd.Parameters["@Cost"].Value = drActivity.Cost;
				sqlCmd.Parameters["@ByGUID"].Value = drActivity["ByGUID"];
				sqlCmd.Parameters["@DeviceTypeID"].Value = drActivity["DeviceType"];
				sqlCmd.Parameters["@DeviceName"].Value = drActivity["DeviceName"];
				sqlCmd.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				Log.Warning(ex.Message);
				// A unique-key violation is recognised by its message text and becomes
				// DuplicateRecordFound; other SQL errors are rethrown after logging.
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
				// sqlCmd is still null if UpdateCommand threw, so it is checked before being
				// disposed.
				if (sqlCmd != null)
				{
					sqlCmd.Dispose();
					sqlCmd = null;
				}
				conn.Dispose();
				conn = null;
			}
		}

		/// <summary>
		/// Same flow as Add, but built on UpdateCommand: every column is overwritten from the row,
		/// and the row is located by ActivityGUID.
		/// </summary>
		public void Update(garsaTraDataSet.ActivityRow drActivity)
		{
			SqlConnection conn = new SqlConnection(_Connection);
			SqlCommand sqlCmd = null;

			try
			{
				sqlCmd = UpdateCommand(conn);
				conn.Open();
				sqlCmd.Parameters["@ActivityGUID"].Value = drActivity.ActivityGUID;
				sqlCmd.Parameters["@ActivityNumber"].Value = drActivity.ActivityNumber;
				sqlCmd.Parameters["@Description"].Value = drActivity.Description;
				sqlCmd.Parameters["@ActivityTypeID"].Value = drActivity.ActivityTypeID;
				sqlCmd.Parameters["@Notes"].Value = drActivity.Notes;
				sqlCmd.Parameters["@Color"].Value = drActivity.Color;
				sqlCmd.Parameters["@Status"].Value = drActivity.Status;
				sqlCmd.Parameters["@Cost"].Value = drActivity.Cost;
				sqlCmd.Parameters["@ByGUID"].Value = drActivity["ByGUID"];
				sqlCmd.Parameters["@DeviceTypeID"].Value = drActivity["DeviceType"];
				sqlCmd.Parameters["@DeviceName"].Value = drActivity["DeviceName"];
				sqlCmd.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				Log.Warning(ex.Message);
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
				if (sqlCmd != null)
				{
					sqlCmd.Dispose();
					sqlCmd = null;
				}
				conn.Dispose();
				conn = null;
			}
		}

		/// <summary>
		/// Every exception type is logged and rethrown; there is no mapping to DuplicateRecordFound
		/// here.
		/// </summary>
		public void Delete(Guid ActivityGUID)
		{
			SqlConnection conn = new SqlConnection(_Connection);
			SqlCommand sqlCmd = null;

			try
			{
				sqlCmd = DeleteCommand(conn);
				conn.Open();
				// Converted to a string to match the VarChar(36) parameter.
				sqlCmd.Parameters["@ActivityGUID"].Value = ActivityGUID.ToString();
				sqlCmd.ExecuteNonQuery();
			}
			catch (System.Exception ex)
			{
				Log.Warning(ex.Message);
				throw ex;
			}
			finally
			{
				if (sqlCmd != null)
				{
					sqlCmd.Dispose();
					sqlCmd = null;
				}
				conn.Dispose();
				conn = null;
			}
		}

		/// <summary>
		/// Returns true only when the procedure's scalar converts to exactly 1. A null result
		/// converts to 0, so it gives false, and so does any count above 1.
		/// </summary>
		public bool Exists(string Description)
		{
			bool id = false;
			SqlConnection conn = new SqlConnection(_Connection);
			SqlCommand sqlCmd = new SqlCommand("usp_ActivityExists", conn);

			try
			{
				conn.Open();
				sqlCmd.CommandType = CommandType.StoredProcedure;
				sqlCmd.Parameters.Add("@Description", SqlDbType.NVarChar, 100).Value = Description;
				if (Convert.ToInt32(sqlCmd.ExecuteScalar()) == 1)
				{
					id = true;
				}
			}
			catch (System.Exception ex)
			{
				Log.Warning(ex.Message);
				throw ex;
			}
			finally
			{
				sqlCmd.Dispose();
				sqlCmd = null;
				conn.Dispose();
				conn = null;
			}

			return id;
		}

        public Guid ProcessXML(Guid packetGUID, XmlNode activity, short deviceTypeID, string deviceName, string appName, string version)
        {
            Guid activityGuid = Guid.Empty;

            try
            {
                using (SqlConnection conn = new SqlConnection(_Connection))
                using (SqlCommand sqlCmd = new SqlCommand("usp_ActivityUpsertFromXML", conn))
                {
                    conn.Open();
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    // An empty packet GUID leaves @PacketGUID off the command.
                    if (packetGUID != Guid.Empty) sqlCmd.Parameters.Add("@PacketGUID", SqlDbType.UniqueIdentifier).Value = packetGUID;
                    sqlCmd.Parameters.Add("@ActivityGUID", SqlDbType.UniqueIdentifier).Value = new Guid(activity.Attributes["guid"].Value);
                    // InputOutput lets the procedure return a different GUID, which is read back
                    // after execution.
                    sqlCmd.Parameters["@ActivityGUID"].Direction = ParameterDirection.InputOutput;
                    if ((activity.SelectSingleNode("number") != null)) sqlCmd.Parameters.Add("@Number", SqlDbType.NVarChar, 50).Value = activity.SelectSingleNode("number").InnerText;
                    sqlCmd.Parameters.Add("@Description", SqlDbType.NVarChar, 100).Value = activity.SelectSingleNode("description").InnerText;
                    if ((activity.SelectSingleNode("color") != null)) sqlCmd.Parameters.Add("@Color", SqlDbType.Int).Value = Convert.ToInt32(activity.SelectSingleNode("color").InnerText);
                    if ((activity.SelectSingleNode("comment") != null)) sqlCmd.Parameters.Add("@Comment", SqlDbType.VarChar).Value = activity.SelectSingleNode("comment").InnerText;
                    if ((activity.Attributes["status"] != null)) sqlCmd.Parameters.Add("@Status", SqlDbType.SmallInt).Value = Convert.ToUInt16(activity.Attributes["status"].Value);
                    if ((activity.SelectSingleNode("languages") != null)) sqlCmd.Parameters.Add("@Languages", SqlDbType.Xml).Value = activity.SelectSingleNode("languages").OuterXml;
                    if ((activity.Attributes["createdDate"] != null)) sqlCmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = Convert.ToDateTime(activity.Attributes["createdDate"].Value);
                    if ((activity.Attributes["createdByGuid"] != null)) sqlCmd.Parameters.Add("@createdByGuid", SqlDbType.UniqueIdentifier).Value = new Guid(activity.Attributes["createdByGuid"].Value);
                    if ((activity.Attributes["modifiedDate"] != null)) sqlCmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = Convert.ToDateTime(activity.Attributes["modifiedDate"].Value);
                    if ((activity.Attributes["modifiedByGuid"] != null)) sqlCmd.Parameters.Add("@ModifiedByGuid", SqlDbType.UniqueIdentifier).Value = new Guid(activity.Attributes["modifiedByGuid"].Value);
                    // The device name is sent only together with a nonzero device type, since both
                    // parameters are gated on deviceTypeID.
                    if ((deviceTypeID != 0)) sqlCmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).Value = deviceTypeID;
                    if ((deviceTypeID != 0)) sqlCmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 255).Value = deviceName;
                    // A null appName throws here and so falls through to the catch, which returns
                    // Guid.Empty.
                    if ((appName.Length > 0))
                    {
                        sqlCmd.Parameters.Add("@Application", SqlDbType.VarChar, 100).Value = appName;
                        sqlCmd.Parameters.Add("@Version", SqlDbType.VarChar, 50).Value = version;
                    }

                    sqlCmd.ExecuteNonQuery();
                    // Parsed from the output value's string form after the call.
                    activityGuid = new Guid(sqlCmd.Parameters["@ActivityGUID"].Value.ToString());
                }
            }
            catch (System.Exception ex)
            {
                // The exception is logged and not rethrown, so callers can see a failure only
                // through the Guid.Empty result.
                Log.Error(string.Empty, ex);
            }

            return activityGuid;
        }

		#endregion
	}
}
