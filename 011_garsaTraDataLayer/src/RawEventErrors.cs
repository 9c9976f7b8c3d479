/*
 * Loads error listings for imported raw events into typed DataSet tables and runs a procedure that
 * checks for import errors. Each loader picks its stored procedure from a device-type code. It
 * lets the data adapter open and close the connection during Fill. On any exception it disposes
 * the partly built table before rethrowing, so callers get either a filled table or the exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer {
public class RawEventErrors {
	private string _connection = string.Empty;

	public RawEventErrors() {
		_connection = Connections.CurrentConnection;
	}

	public garsaTraDataSet.RawEventDeviceErrorDataTable GetDeviceErrors(string deviceType, bool lastNameFirst) {
		garsaTraDataSet.RawEventDeviceErrorDataTable dt = new garsaTraDataSet.RawEventDeviceErrorDataTable();
		try {
			using (SqlConnection cn = new SqlConnection(_connection)) {
				using (SqlDataAdapter da = new SqlDataAdapter("usp_RawEventsGetClockErrors", cn)) {
					da.SelectCommand.CommandType = CommandType.StoredProcedure;
					// Only "K" switches to the keytab procedure and adds @LastNameFirst. Any other
					// code runs the clock procedure with no parameters. A null code throws inside
					// the try and is rethrown.
					if (deviceType.Equals("K")) {
						da.SelectCommand.CommandText = "usp_RawEventsGetKeytabErrors";
						da.SelectCommand.Parameters.Add("@LastNameFirst", System.Data.SqlDbType.Bit).Value = lastNameFirst;
					}
					da.Fill(dt);
				}
			}
		} catch (Exception e) {
			dt.Dispose();
			dt = null;
			throw e;
		}
		return dt;
	}

		public void CheckForImportErrors() {
			using (SqlConnection cn = new SqlConnection(_connection)) {
				// Runs with the default command timeout and no transaction, and any exception
				// reaches the caller.
				using (SqlCommand cm = new SqlCommand("usp_RawEventsCheckForImportErrors", cn)) {
					cn.Open();
					cm.CommandType = CommandType.StoredProcedure;
					cm.ExecuteNonQuery();
				}
			}
		}

		public garsaTraDataSet.RawEventErrorsDataTable GetErrors(string deviceType, bool lastNameFirst, string serialNumber) {
			garsaTraDataSet.RawEventErrorsDataTable dt = new garsaTraDataSet.RawEventErrorsDataTable();
			try {
				using (SqlConnection cn = new SqlConnection(_connection)) {
					using (SqlDataAdapter da = new SqlDataAdapter("usp_RawEventsGetKeytabErrorsBySerialNumber", cn)) {
						da.SelectCommand.CommandType = CommandType.StoredProcedure;
						da.SelectCommand.Parameters.Add("@SerialNumber", System.Data.SqlDbType.NVarChar, 100).Value = serialNumber;
						// The reverse of GetDeviceErrors: the keytab procedure is the default and
						// only "C" selects the clock one. @SerialNumber is added before the
						// switch, so both procedures receive it.
						if (deviceType.Equals("C")) {
							da.SelectCommand.CommandText = "usp_RawEventsGetClockErrorsBySerialNumber";
							da.SelectCommand.Parameters.Add("@LastNameFirst", System.Data.SqlDbType.Bit).Value = lastNameFirst;
						}
						da.Fill(dt);
					}
				}
			} catch (Exception e) {
				dt.Dispose();
				dt = null;
				throw e;
			}
			return dt;
		}

		public garsaTraDataSet.SessionDetailDataTable GetDateErrors() {
			garsaTraDataSet.SessionDetailDataTable dt = new garsaTraDataSet.SessionDetailDataTable();
			try {
				using (SqlConnection cn = new SqlConnection(_connection)) {
					using (SqlDataAdapter da = new SqlDataAdapter("usp_RawEventsGetDateErrors", cn)) {
						da.SelectCommand.CommandType = CommandType.StoredProcedure;
						da.Fill(dt);
					}
				}
			} catch (Exception e) {
				dt.Dispose();
				dt = null;
				throw e;
			}
			return dt;
		}
}}
