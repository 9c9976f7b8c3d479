/*
 * Reads activity rows from the database into typed ActivityDataTable objects through the
 * usp_ActivitiesGet stored procedure, and writes edited tables back through the insert, update and
 * delete commands that Activity builds. The Load and selection-list methods each set the
 * _ActivityGUID field and then call GetActivity with a fixed set of flags, so the field is shared
 * state between a loader and the query it triggers. The connection string is captured once at
 * construction. Every query opens and disposes its own connection and adapter, so nothing stays
 * open between calls.
 */
using System;
using System.Data;
using System.Drawing;
using System.Xml;
using System.Xml.Xsl;
using System.Data.SqlClient;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class Activities : System.IDisposable
	{
		#region Members

		private Guid _ActivityGUID = Guid.Empty;
		/// <summary>
		/// Copied from Connections.CurrentConnection in the constructor, so a later change to that
		/// value does not affect an existing instance.
		/// </summary>
		private string _Connection = "";

		#endregion

		#region Constructors

		public Activities()
		{
			_Connection = Connections.CurrentConnection;
		}

		public static garsaTraDataSet.ActivityDataTable NewDataTable()
		{
			garsaTraDataSet.ActivityDataTable dt = new garsaTraDataSet.ActivityDataTable();
			return dt;
		}

		#endregion

		#region Public Methods

		public garsaTraDataSet.ActivityDataTable Load(string Description)
		{
			_ActivityGUID = Guid.Empty;
			return GetActivity(false, Description, false, false, null);
		}

		public garsaTraDataSet.ActivityDataTable Load()
		{
			_ActivityGUID = Guid.Empty;
			return GetActivity(false, "", false, false, null);
		}

        /// <summary>
        /// Fills one new row from a cost-code response. Fields the response does not carry get
        /// fixed literal values: the type and category names, Guid.Empty, device type 1 and a
        /// device name.
        /// </summary>
        private static void ConvertAndAddToActivityRow(
                garsaTraDataSet.ActivityDataTable table,
                WebService.CostCodeResponse costCode)
        {
           // The arguments are positional and must follow the column order of the typed table's
           // AddActivityRow.
           table.AddActivityRow(
                costCode.Id.ToString(),
                costCode.DisplayId,
                costCode.Description,
                costCode.Type,
                "ActivityType",
                costCode.Notes,
                costCode.Color,
                costCode.Cost,
                costCode.Status,
                "Category",
                Guid.Empty,
                1, // short
                "Device Name");
        }

       /// <summary>
       /// Appends every activity to the caller's table: all flags are false, the description is
       /// empty and the GUID is empty. _ActivityGUID is neither read nor changed.
       /// </summary>
       [System.Diagnostics.CodeAnalysis.SuppressMessage(
                "Microsoft.Usage",
                "CA2213:DisposableFieldsShouldBeDisposed",
                MessageId = "table",
                Justification = "SaaS clients need to force show all costcodes")]
       public void ReloadAll(garsaTraDataSet.ActivityDataTable dt)
        {
            using (var conn = new System.Data.SqlClient.SqlConnection(_Connection))
            using (var adapter = new System.Data.SqlClient.SqlDataAdapter("usp_ActivitiesGet", conn))
            {
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // Sent as a typed GUID here, while GetActivity sends a 36-character string.
                adapter.SelectCommand.Parameters.Add("@ActivityGUID", System.Data.SqlDbType.UniqueIdentifier).Value = Guid.Empty;
                adapter.SelectCommand.Parameters.Add("@Description", System.Data.SqlDbType.NVarChar, 50).Value = string.Empty;
                adapter.SelectCommand.Parameters.Add("@AddUnassigned", System.Data.SqlDbType.Bit).Value = false;
                adapter.SelectCommand.Parameters.Add("@ActiveOnly", System.Data.SqlDbType.Bit).Value = false;
                adapter.SelectCommand.Parameters.Add("@AddAll", System.Data.SqlDbType.Bit).Value = false;

                // Fill adds to whatever rows dt already holds; if the table has a primary key,
                // rows with matching keys are refreshed in place.
                adapter.Fill(dt);
            }
        }

		public garsaTraDataSet.ActivityDataTable Load(Guid ActivityGUID)
		{
			_ActivityGUID = ActivityGUID;
			return GetActivity(false, "", false, false, null);
		}

        public garsaTraDataSet.ActivityDataTable LoadSelectionList(bool AddAll, Guid? LocationCurtainId = null)
		{
			_ActivityGUID = Guid.Empty;
			return GetActivity(false, "", AddAll, true, LocationCurtainId);
		}

		/// <summary>
		/// Sets only the AddUnassigned flag.
		/// </summary>
		public garsaTraDataSet.ActivityDataTable LoadUnassignedSelectionList()
		{
			_ActivityGUID = Guid.Empty;
			return GetActivity(true, "", false, false, null);
		}

		/// <summary>
		/// This overload resets the GUID field, so an earlier Load(Guid) call on this instance
		/// does not restrict the result.
		/// </summary>
		public garsaTraDataSet.ActivityDataTable LoadActiveOnly(Guid? selectedSiteGuid = null)
		{
			_ActivityGUID = Guid.Empty;
			return GetActivity(false, "", false, true, selectedSiteGuid);
		}

        /// <summary>
        /// Builds the usp_ActivitiesGet call from the flags plus _ActivityGUID and returns a new
        /// table. The adapter opens and closes the connection itself during Fill.
        /// </summary>
        public garsaTraDataSet.ActivityDataTable GetActivity(bool AddUnassigned, string Description, bool AddALL, bool ActiveOnly, Guid? LocationCurtainId = null)
		{
			garsaTraDataSet.ActivityDataTable dt = new garsaTraDataSet.ActivityDataTable();
			SqlConnection conn = new SqlConnection(_Connection);
			SqlDataAdapter adapter = new SqlDataAdapter();

			try
			{
				adapter.SelectCommand = new SqlCommand("usp_ActivitiesGet", conn);
				adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				adapter.SelectCommand.Parameters.Add("@ActivityGUID", SqlDbType.VarChar, 36).Value = _ActivityGUID.ToString() ;
				adapter.SelectCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 50).Value = Description;
				adapter.SelectCommand.Parameters.Add("@AddUnassigned", SqlDbType.Bit).Value = AddUnassigned;
				adapter.SelectCommand.Parameters.Add("@ActiveOnly", SqlDbType.Bit).Value = ActiveOnly;
				adapter.SelectCommand.Parameters.Add("@AddAll", SqlDbType.Bit).Value = AddALL;
                
                // When no location is given, @LocationGUID is left off the command entirely rather
                // than sent as null.
                if (LocationCurtainId.HasValue)
                {
                    adapter.SelectCommand.Parameters.Add("@LocationGUID", SqlDbType.VarChar, 36).Value = LocationCurtainId.Value.ToString();
                }
				
				adapter.Fill(dt);
			}
			catch (SqlException ex)
			{
				// SQL errors are logged and rethrown as they are; the table is not disposed on
				// this path.
				Log.Warning(ex.Message);
				throw;
			}
			catch (System.Exception ex)
			{	
				Log.Warning(ex.Message);
				// Any other failure disposes the partly filled table before rethrowing, so the
				// caller never receives it.
				dt.Dispose();
				dt = null;
				throw ex;
			}
			finally
			{
				// Runs on success and on failure, so the adapter and connection are released
				// either way.
				adapter.Dispose();
				adapter = null;
				conn.Dispose();
				conn = null;
			}

			return dt;
		}

		/// <summary>
		/// The adapter goes through the rows by RowState and calls the matching Activity command
		/// for each added, modified or deleted row.
		/// </summary>
		public void Update(garsaTraDataSet.ActivityDataTable Activities, bool continueOnError)
		{
			SqlConnection conn = new SqlConnection(_Connection);
			SqlDataAdapter adapter = new SqlDataAdapter();
			
			try
			{
				// When true, a failing row gets a RowError and the update continues with the next
				// row instead of throwing.
				adapter.ContinueUpdateOnError = continueOnError;
				adapter.InsertCommand = Activity.InsertCommand(conn);
				adapter.UpdateCommand = Activity.UpdateCommand(conn);
				adapter.DeleteCommand = Activity.DeleteCommand(conn);
				adapter.Update(Activities);
			}
			catch (SqlException ex)
			{
				Log.Warning(ex.Message);
				// A duplicate is detected by a case-insensitive search of the message text and
				// surfaces as DuplicateRecordFound; any other SQL error is rethrown.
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
				adapter.Dispose();
				adapter = null;
				conn.Dispose();
				conn = null;
			}
		}

		/// <summary>
		/// Fills a new table from usp_ActivitiesGetAccountLinx for the given start and stop dates;
		/// on any failure the table is disposed and the error is rethrown.
		/// </summary>
		public garsaTraDataSet.ActivityDataTable GetAccountLinxActivities(DateTime StartDate, DateTime StopDate)
		{
			garsaTraDataSet.ActivityDataTable dt = new garsaTraDataSet.ActivityDataTable();
			SqlConnection conn = new SqlConnection(_Connection);
			SqlDataAdapter adapter = new SqlDataAdapter();

			try
			{
				adapter.SelectCommand = new SqlCommand("usp_ActivitiesGetAccountLinx", conn);
				adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				adapter.SelectCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartDate;
				adapter.SelectCommand.Parameters.Add("@StopDate", SqlDbType.DateTime).Value = StopDate;
				
				adapter.Fill(dt);			
			}
			catch (System.Exception ex)
			{
				Log.Warning(ex.Message);
				dt.Dispose();
				dt = null;
				throw ex;
			}
			finally
			{
				adapter.Dispose();
				adapter = null;
				conn.Dispose();
				conn = null;
			}

			return dt;
		}

		public void AddActivitiesXml(XmlDocument Doc)
		{
			// Hands Doc on together with the procedure name and two node paths; any change to Doc
			// is made by that helper.
			Common.MergeXmlTwoPacketSiglings(Doc, "usp_ActivitesGetXML", "/activities", "/jobClockNET/packet");
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Holds no resources, so there is nothing to release.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}
}
