/*
 * Reads and changes per-application license records through stored procedures, using the
 * connection string captured when the object is built. Load fills a typed license table, Count
 * reads used and total figures, and Add and Remove register or release a computer user against an
 * application. The two XML methods merge license data into a document or pass a license node to
 * the database. Each call opens and disposes its own connection, so an instance holds no open
 * resources between calls.
 */
namespace garsaTra.DataLayer
{
	using System;
	using System.Xml;

	using System.Data;
	using System.Data.SqlClient;

	public class License
	{
		public License()
		{
			// The connection string is read once here, so later changes to
			// Connections.CurrentConnection do not affect an existing instance.
			_connection = Connections.CurrentConnection;
		}

		private string _connection = string.Empty;

		#region Public Load Methods
		public garsaTraDataSet.LicenseDataTable Load(string application)
		{
			// Passes an empty computer value rather than null; what rows that selects is decided
			// by the stored procedure.
			return this.Load(application, string.Empty);
		}
		public garsaTraDataSet.LicenseDataTable Load(string application, string computerUser)
		{
			garsaTraDataSet.LicenseDataTable dtLicense = new garsaTraDataSet.LicenseDataTable();
			using (SqlConnection myConnection = new SqlConnection(_connection))
			{

				using (SqlDataAdapter myAdapter = new SqlDataAdapter("usp_LicenseLoad",myConnection))
				{
					myAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
					myAdapter.SelectCommand.Parameters.Add("@Application", SqlDbType.VarChar, 50).Value = application;
					myAdapter.SelectCommand.Parameters.Add("@Computer",	SqlDbType.VarChar, 255).Value = computerUser;
					
					// Fill opens the closed connection itself and closes it again when done.
					myAdapter.Fill(dtLicense);
				}
			}
			return dtLicense;
		}

		#endregion

		#region Public methods
		public void Count(string application, out int used, out int total)
		{
			// Both outputs start at zero and stay zero when the procedure returns no row or a null
			// column.
			used = 0;
			total = 0;
			using (SqlConnection myConnection = new SqlConnection(_connection))
			{
				using(SqlCommand cmd = new SqlCommand("usp_LicenseCount", myConnection))
				{
					myConnection.Open();
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.Parameters.Add("@Application", SqlDbType.VarChar, 50).Value = application;
					// With CloseConnection, closing the reader also closes the connection; the
					// using block disposes the connection either way.
					SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

					// Only the first row is read: column 0 is the used count and column 1 is the
					// total.
					if (dr.Read())
					{
						if (!dr.IsDBNull(0))
							used = dr.GetInt32(0);
						if (!dr.IsDBNull(1))
							total = dr.GetInt32(1);
					}
				}
			}
		}

		public bool Add(string application, string computerUser, string hash)
		{
			bool res = false;
			// A SqlException is caught below and leaves res false, so callers see a database error
			// as a refused add; other exception types still propagate.
			try
			{
				using (SqlConnection myConnection = new SqlConnection(_connection))
				{

					using(SqlCommand cmd = new SqlCommand("usp_LicenseAdd", myConnection))
					{
						myConnection.Open();

						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.Add("@Application", SqlDbType.VarChar, 50).Value = application;
						cmd.Parameters.Add("@Computer",	SqlDbType.VarChar, 255).Value = computerUser;
						cmd.Parameters.Add("@Hash", SqlDbType.VarChar, 100).Value = hash;

						// True only when the scalar converts to 1; a null result converts to 0 and
						// gives false.
						res = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
					}

				}
			}
			catch (SqlException)
			{
				// ignored
			}
			return res;
		}

		public void Remove(string application, string computerUser)
		{
			using (SqlConnection myConnection = new SqlConnection(_connection))
			{

				using(SqlCommand cmd = new SqlCommand("usp_LicenseRemove", myConnection))
				{
					myConnection.Open();
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.Parameters.Add("@Application", SqlDbType.VarChar, 50).Value = application;
					cmd.Parameters.Add("@Computer",	SqlDbType.VarChar, 255).Value = computerUser;
					cmd.ExecuteNonQuery();
				}
			}
		}

		public void AddLicensessXml(XmlDocument Doc)
		{
			Common.MergeXmlTwoPacketSiglings(Doc,"usp_LicensesGetXML", "/licenses", "/jobClockNET/packet/system", new SqlParameter[0]);
		}

        public void ProcessXML(XmlNode Licenses)
        {
            using (SqlConnection myConnection = new SqlConnection(_connection))
            {

                using (SqlCommand myCommand = new SqlCommand("[usp_LicenseInsertFromXML]", myConnection))
                {
                    myConnection.Open();
                    myCommand.CommandType = CommandType.StoredProcedure;
                    // The node's OuterXml, including its own element tag, is sent as a single Xml
                    // parameter.
                    myCommand.Parameters.Add("@LicenseXML", SqlDbType.Xml).Value = Licenses.OuterXml;
                    myCommand.ExecuteNonQuery();
                }
            }
        }

		#endregion
		
	}
}
