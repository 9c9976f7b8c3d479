/*
 * Moves employee records between the application and SQL Server through stored procedures, opening
 * a new connection for each call from the connection string captured when the object is built. The
 * static builders declare each procedure's parameter set. Add and Update fill those parameters
 * from a typed employee row; when a connection flag is set, an all-zero address GUID, an empty PIN
 * or an empty login is sent as database null, and unique-key violations become
 * DuplicateRecordFound. Delete removes an employee by GUID, ValidPIN reads a procedure's return
 * code, and ProcessXML upserts from an XML node, returning the resulting GUID or Guid.Empty on any
 * failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using garsaTra.Common;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// An extremely thin abstraction between the business logic and the ADO.NET database
    /// calls.
    /// </summary>
    public class Employee
    {
        /// <summary>
        /// Connection string used by every call on this instance. It holds the value read in the
        /// constructor, so later changes to Connections.CurrentConnection do not reach an instance
        /// that already exists.
        /// </summary>
        String _Connection = "";

        public Employee()
        {
            _Connection = Connections.CurrentConnection;
        }

        /// <summary>
        /// Builds an insert command that is not yet opened, for the caller to fill and execute.
        /// Each parameter also names a SourceColumn, so a data adapter could copy row values into
        /// it by column. SqlClient binds stored-procedure parameters by name, so the order of the
        /// Add calls does not have to match the procedure's declaration.
        /// </summary>
        public static SqlCommand InsertCommand(SqlConnection conn)
        {
            SqlCommand myCommand = new SqlCommand("usp_EmployeeInsert", conn);
            myCommand.CommandType = CommandType.StoredProcedure;


            // The GUID is sent as a 36-character string, which is the length of the hyphenated
            // form: 8+4+4+4+12 hex digits plus 4 hyphens.
            myCommand.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36).SourceColumn = "EmployeeGUID";
            myCommand.Parameters.Add("@EmployeeNumber", SqlDbType.NVarChar, 50, "EmployeeNumber");
            myCommand.Parameters.Add("@SSN", SqlDbType.NVarChar, 20, "SSN");
            myCommand.Parameters.Add("@Prefix", SqlDbType.NVarChar, 20, "Prefix");
            myCommand.Parameters.Add("@FirstName", SqlDbType.NVarChar, 50, "FirstName");
            myCommand.Parameters.Add("@MiddleName", SqlDbType.NVarChar, 50, "MiddleName");
            myCommand.Parameters.Add("@LastName", SqlDbType.NVarChar, 50, "LastName");
            myCommand.Parameters.Add("@Suffix", SqlDbType.NVarChar, 10, "Suffix");
            myCommand.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36).SourceColumn = "AddressGUID";
            myCommand.Parameters.Add("@TitleID", SqlDbType.SmallInt).SourceColumn = "TitleID";
            myCommand.Parameters.Add("@LanguageID", SqlDbType.SmallInt).SourceColumn = "LanguageID";
            myCommand.Parameters.Add("@DOB", SqlDbType.DateTime).SourceColumn = "DOB";
            myCommand.Parameters.Add("@HireDate", SqlDbType.DateTime).SourceColumn = "HireDate";

            myCommand.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
            myCommand.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";
            myCommand.Parameters.Add("@Type", SqlDbType.SmallInt).SourceColumn = "Type";
            myCommand.Parameters.Add("@PIN", SqlDbType.VarChar, 100, "PIN");
            myCommand.Parameters.Add("@Cost", SqlDbType.Decimal).SourceColumn = "Cost";
            myCommand.Parameters.Add("@LoginTypeID", SqlDbType.SmallInt).SourceColumn = "LoginTypeID";
            myCommand.Parameters.Add("@Login", SqlDbType.NVarChar, 255, "Login");
            myCommand.Parameters.Add("@Password", SqlDbType.VarChar, 100, "Password");
            myCommand.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ByGUID";
            // The procedure parameter is DeviceTypeID, but the row column it maps to is
            // DeviceType. Add and Update use the same pairing.
            myCommand.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).SourceColumn = "DeviceType";
            myCommand.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 266, "DeviceName");
	    myCommand.Parameters.Add("@ShiftGuid", SqlDbType.UniqueIdentifier).SourceColumn = "ShiftGuid";

            return myCommand;
        }

        public static SqlCommand UpdateCommand(SqlConnection conn)
        {
            SqlCommand myCommand = new SqlCommand("usp_EmployeeUpdate", conn);
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("@EmployeeNumber", SqlDbType.NVarChar, 50, "EmployeeNumber");
            myCommand.Parameters.Add("@SSN", SqlDbType.NVarChar, 20, "SSN");
            myCommand.Parameters.Add("@Prefix", SqlDbType.NVarChar, 20, "Prefix");
            myCommand.Parameters.Add("@FirstName", SqlDbType.NVarChar, 50, "FirstName");
            myCommand.Parameters.Add("@MiddleName", SqlDbType.NVarChar, 50, "MiddleName");
            myCommand.Parameters.Add("@LastName", SqlDbType.NVarChar, 50, "LastName");
            myCommand.Parameters.Add("@Suffix", SqlDbType.NVarChar, 10, "Suffix");

            myCommand.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36).SourceColumn = "AddressGUID";
            myCommand.Parameters.Add("@TitleID", SqlDbType.SmallInt).SourceColumn = "TitleID";
            myCommand.Parameters.Add("@LanguageID", SqlDbType.SmallInt).SourceColumn = "LanguageID";
            myCommand.Parameters.Add("@DOB", SqlDbType.DateTime).SourceColumn = "DOB";
            myCommand.Parameters.Add("@HireDate", SqlDbType.DateTime).SourceColumn = "HireDate";
            myCommand.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
            myCommand.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";
            myCommand.Parameters.Add("@Type", SqlDbType.SmallInt).SourceColumn = "Type";
            myCommand.Parameters.Add("@PIN", SqlDbType.VarChar, 100, "PIN");
            myCommand.Parameters.Add("@Cost", SqlDbType.Decimal).SourceColumn = "Cost";
            myCommand.Parameters.Add("@LoginTypeID", SqlDbType.SmallInt).SourceColumn = "LoginTypeID";
            myCommand.Parameters.Add("@Login", SqlDbType.NVarChar, 255, "Login");
            myCommand.Parameters.Add("@Password", SqlDbType.VarChar, 100, "Password");
            myCommand.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ByGUID";
            myCommand.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36).SourceColumn = "EmployeeGUID";
            myCommand.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).SourceColumn = "DeviceType";
            myCommand.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 266, "DeviceName");
	    myCommand.Parameters.Add("@ShiftGuid", SqlDbType.UniqueIdentifier).SourceColumn = "ShiftGuid";
            return myCommand;
        }

        /// <summary>
        /// Delete needs only the key, which is again sent as a 36-character string.
        /// </summary>
        public static System.Data.SqlClient.SqlCommand DeleteCommand(System.Data.SqlClient.SqlConnection conn)
        {
            System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand("usp_EmployeeDelete", conn);
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            myCommand.Parameters.Add("@EmployeeGUID", System.Data.SqlDbType.VarChar, 36).SourceColumn = "EmployeeGUID";
            return myCommand;
        }

        /// <summary>
        /// Inserts one employee row. It ignores the SourceColumn mappings and copies each value
        /// from the row by hand. Values read through the indexer, such as DOB and Password, pass a
        /// DBNull in the row straight through. A unique-key violation is raised as
        /// DuplicateRecordFound, and any other SqlException is logged and rethrown. The command and
        /// connection are disposed whether or not the insert succeeds.
        /// </summary>
        public void Add(garsaTraDataSet.EmployeeRow drEmployee)
        {
            System.Data.SqlClient.SqlConnection conn = new SqlConnection(_Connection);
            System.Data.SqlClient.SqlCommand myCommand = null;
            try
            {
                myCommand = InsertCommand(conn);

                // The command is built before the connection opens, so a SqlException thrown by
                // Open goes through the same handler below.
                conn.Open();

                myCommand.Parameters["@EmployeeNumber"].Value = drEmployee.EmployeeNumber;
                myCommand.Parameters["@EmployeeGUID"].Value = drEmployee.EmployeeGUID;
                myCommand.Parameters["@SSN"].Value = drEmployee.SSN;
                myCommand.Parameters["@Prefix"].Value = drEmployee.Prefix;
                myCommand.Parameters["@FirstName"].Value = drEmployee.FirstName;
                myCommand.Parameters["@MiddleName"].Value = drEmployee.MiddleName;
                myCommand.Parameters["@LastName"].Value = drEmployee.LastName;
                myCommand.Parameters["@Suffix"].Value = drEmployee.Suffix;
                // When the connection flag is set, an all-zero address GUID is stored as null
                // rather than as that GUID. The column text must then parse as a GUID; an empty or
                // malformed value makes new Guid throw FormatException, which the SqlException
                // handler does not catch. When the flag is off, short-circuiting skips the parse
                // and the value is sent unchanged.
                if (Connections.IsTimeSummitConnectConnection && new Guid(drEmployee["AddressGUID"].ToString()) == Guid.Empty)
                {
                    myCommand.Parameters["@AddressGUID"].Value = DBNull.Value;
                }
                else
                {
                    myCommand.Parameters["@AddressGUID"].Value = drEmployee["AddressGUID"];
                }
                myCommand.Parameters["@TitleID"].Value = drEmployee.TitleID;
                myCommand.Parameters["@LanguageID"].Value = drEmployee.LanguageID;
                myCommand.Parameters["@DOB"].Value = drEmployee["DOB"];
                myCommand.Parameters["@HireDate"].Value = drEmployee["HireDate"];
                myCommand.Parameters["@Status"].Value = drEmployee.Status;
                myCommand.Parameters["@Notes"].Value = drEmployee.Notes;
                myCommand.Parameters["@Type"].Value = drEmployee.Type;
                //TIMESUMMIT CONNECT KEEPS PIN CODE BLANK UNLESS EXPLICITLY ADDED BY USER VIA WEB UI
                if (Connections.IsTimeSummitConnectConnection && string.IsNullOrEmpty(drEmployee.PIN))
                {
                    myCommand.Parameters["@PIN"].Value = DBNull.Value;
                }
                else
                {
                    myCommand.Parameters["@PIN"].Value = drEmployee.PIN;
                }
                myCommand.Parameters["@Cost"].Value = drEmployee.Cost;
                // Login is read through the indexer and converted to text, so both DBNull and an
                // empty string count as empty and become null when the flag is set.
                if (Connections.IsTimeSummitConnectConnection && string.IsNullOrEmpty(drEmployee["Login"].ToString()))
                {
                    myCommand.Parameters["@Login"].Value = DBNull.Value;
                }
                else
                {
                    myCommand.Parameters["@Login"].Value = drEmployee["Login"];
                }
                myCommand.Parameters["@LoginTypeID"].Value = drEmployee["LoginTypeID"];
                myCommand.Parameters["@Password"].Value = drEmployee["Password"];
                myCommand.Parameters["@ByGUID"].Value = drEmployee["ByGUID"];
                myCommand.Parameters["@DeviceTypeID"].Value = drEmployee["DeviceType"];
                myCommand.Parameters["@DeviceName"].Value = drEmployee["DeviceName"];
		myCommand.Parameters["@ShiftGuid"].Value = drEmployee["ShiftGuid"];
                // The count of affected rows returned by ExecuteNonQuery is ignored, so an insert
                // that changes no rows still returns normally.
                myCommand.ExecuteNonQuery();
            }
            catch (System.Data.SqlClient.SqlException err)
            {
                garsaTra.Logging.Log.Warning(err.Message);

                // The check runs on the upper-cased message text, so only messages containing this
                // phrase map to DuplicateRecordFound. The SqlException is not passed to the new
                // exception, so its details survive only in the log line above.
                if (err.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                {
                    throw new DuplicateRecordFound();
                }
                else
                {
                    throw (err);
                }
            }
            finally
            {
                // myCommand is still null if InsertCommand itself threw, which is why it is
                // checked. The connection is disposed in every case, which also closes it if Open
                // succeeded.
                if (myCommand != null)
                {
                    myCommand.Dispose();
                    myCommand = null;
                }

                conn.Dispose();
                conn = null;
            }
        }

        /// <summary>
        /// Works like Add but against the update procedure, with the same null rules and error
        /// mapping. The row's EmployeeGUID identifies the record, and every column is sent, not
        /// only the changed ones.
        /// </summary>
        public void Update(garsaTraDataSet.EmployeeRow drEmployee)
        {
            System.Data.SqlClient.SqlConnection conn = new SqlConnection(_Connection);
            System.Data.SqlClient.SqlCommand myCommand = null;

            try
            {
                myCommand = UpdateCommand(conn);

                conn.Open();
                myCommand.Parameters["@EmployeeGUID"].Value = drEmployee.EmployeeGUID;
                myCommand.Parameters["@EmployeeNumber"].Value = drEmployee.EmployeeNumber;
                myCommand.Parameters["@SSN"].Value = drEmployee.SSN;
                myCommand.Parameters["@Prefix"].Value = drEmployee.Prefix;
                myCommand.Parameters["@FirstName"].Value = drEmployee.FirstName;
                myCommand.Parameters["@MiddleName"].Value = drEmployee.MiddleName;
                myCommand.Parameters["@LastName"].Value = drEmployee.LastName;
                myCommand.Parameters["@Suffix"].Value = drEmployee.Suffix;
                // Same rule as in Add: an all-zero GUID becomes null only under the flag, and the
                // text must parse as a GUID or a FormatException escapes.
                if (Connections.IsTimeSummitConnectConnection && new Guid(drEmployee["AddressGUID"].ToString()) == Guid.Empty)
                {
                    myCommand.Parameters["@AddressGUID"].Value = DBNull.Value;
                }
                else
                {
                    myCommand.Parameters["@AddressGUID"].Value = drEmployee["AddressGUID"];
                }
                myCommand.Parameters["@TitleID"].Value = drEmployee.TitleID;
                myCommand.Parameters["@LanguageID"].Value = drEmployee.LanguageID;
                myCommand.Parameters["@DOB"].Value = drEmployee["DOB"];
                myCommand.Parameters["@HireDate"].Value = drEmployee["HireDate"];
                myCommand.Parameters["@Status"].Value = drEmployee.Status;
                myCommand.Parameters["@Notes"].Value = drEmployee.Notes;
                myCommand.Parameters["@Type"].Value = drEmployee.Type;
                //TIMESUMMIT CONNECT KEEPS PIN CODE BLANK UNLESS EXPLICITLY ADDED BY USER VIA WEB UI
                if (Connections.IsTimeSummitConnectConnection && string.IsNullOrEmpty(drEmployee.PIN))
                {
                    myCommand.Parameters["@PIN"].Value = DBNull.Value;
                }
                else
                {
                    myCommand.Parameters["@PIN"].Value = drEmployee.PIN;
                }
                myCommand.Parameters["@Cost"].Value = drEmployee.Cost;
                myCommand.Parameters["@LoginTypeID"].Value = drEmployee["LoginTypeID"];
                if (Connections.IsTimeSummitConnectConnection && string.IsNullOrEmpty(drEmployee["Login"].ToString()))
                {
                    myCommand.Parameters["@Login"].Value = DBNull.Value;
                }
                else
                {
                    myCommand.Parameters["@Login"].Value = drEmployee["Login"];
                }
                myCommand.Parameters["@Password"].Value = drEmployee["Password"];
                myCommand.Parameters["@ByGUID"].Value = drEmployee["ByGUID"];
                myCommand.Parameters["@DeviceTypeID"].Value = drEmployee["DeviceType"];
                myCommand.Parameters["@DeviceName"].Value = drEmployee["DeviceName"];
		myCommand.Parameters["@ShiftGuid"].Value = drEmployee["ShiftGuid"];
                myCommand.ExecuteNonQuery();
            }
            catch (System.Data.SqlClient.SqlException err)
            {
                garsaTra.Logging.Log.Warning(err.Message);

                if (err.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                {
                    throw new DuplicateRecordFound();
                }
                else
                {
                    throw (err);
                }
            }
            finally
            {
                if (myCommand != null)
                {
                    myCommand.Dispose();
                    myCommand = null;
                }

                conn.Dispose();
                conn = null;
            }
        }

        /// <summary>
        /// Deletes by key. Unlike Add and Update, it catches every exception type, logs it as a
        /// warning and rethrows it, with no duplicate-record mapping.
        /// </summary>
        public void Delete(Guid EmployeeGUID)
        {
            System.Data.SqlClient.SqlConnection conn = new SqlConnection(_Connection);
            System.Data.SqlClient.SqlCommand myCommand = null;

            try
            {
                myCommand = DeleteCommand(conn);

                conn.Open();
                // Guid.ToString() produces the hyphenated 36-character form, which fits the
                // VarChar(36) parameter.
                myCommand.Parameters["@EmployeeGUID"].Value = EmployeeGUID.ToString();
                myCommand.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                garsaTra.Logging.Log.Warning(err.Message);

                throw (err);
            }
            finally
            {
                if (myCommand != null)
                {
                    myCommand.Dispose();
                    myCommand = null;
                }

                conn.Dispose();
                conn = null;
            }
        }

        /// <summary>
        /// Use this for iPhone.  Otherwise PIN numbers are not secure.
        /// </summary>
        public bool ValidPIN(Guid EmployeeGUID, string PIN)
        {
            // Checks a PIN through the procedure's return code instead of reading the stored PIN
            // back. A return code of 0 converts to false and is negated to true, meaning valid;
            // any non-zero code, such as 1, means invalid. Connection and SQL errors are not
            // caught here and reach the caller.
            bool bValid = false;

            using (SqlConnection connection = new SqlConnection(_Connection))
            {
                using (SqlCommand sqlCommand = new SqlCommand("usp_EmployeeCheckPIN", connection))
                {
                    connection.Open();
                    sqlCommand.CommandType = CommandType.StoredProcedure;

                    sqlCommand.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36).Value = EmployeeGUID.ToString();
                    sqlCommand.Parameters.Add("@PIN", SqlDbType.VarChar, 100).Value = PIN;

                    // A return-value parameter is filled only after execution, which is why it is
                    // read after ExecuteNonQuery.
                    sqlCommand.Parameters.Add("@RtnValue", SqlDbType.SmallInt).Direction = ParameterDirection.ReturnValue;

                    sqlCommand.ExecuteNonQuery();

                    bValid = !(Convert.ToBoolean(sqlCommand.Parameters["@RtnValue"].Value));
                }
            }

            return bValid;
        }

        /// <summary>
        /// Upsert employee via xml data.
        /// </summary>
        public Guid ProcessXML(Guid packetGUID, XmlNode employee, short deviceTypeID, string deviceName, string appName, string version)
        {
            // Stays Guid.Empty unless the procedure completes. Because the catch below logs and
            // swallows every exception, Guid.Empty is what callers receive for any failure.
            Guid employeeGUID = Guid.Empty;

            try
            {
                using (SqlConnection connection = new SqlConnection(_Connection))
                {
                    using (SqlCommand sqlCommand = new SqlCommand("usp_EmployeeUpsertFromXML", connection))
                    {
                        connection.Open();
                        sqlCommand.CommandType = CommandType.StoredProcedure;

                        // An empty packet GUID means there is no packet, so the parameter is left
                        // out of the call rather than sent as null.
                        if (packetGUID != Guid.Empty)
                        {
                            sqlCommand.Parameters.Add("@PacketGUID", SqlDbType.UniqueIdentifier).Value = packetGUID;
                        }

                        // The guid attribute is required: if it is missing, the indexer returns
                        // null, reading Value throws, and the call ends with Guid.Empty. Marking
                        // the parameter InputOutput lets the procedure return a GUID, which is
                        // read after execution.
                        sqlCommand.Parameters.Add("@EmployeeGUID", SqlDbType.UniqueIdentifier).Value = new Guid(employee.Attributes["guid"].Value);
                        sqlCommand.Parameters["@EmployeeGUID"].Direction = ParameterDirection.InputOutput;

                        // Optional child elements add their parameter only when present. A missing
                        // element leaves the parameter out of the call entirely, which is not the
                        // same as sending an empty string.
                        if (employee.SelectSingleNode("number") != null)
                        {
                            sqlCommand.Parameters.Add("@Number", SqlDbType.NVarChar, 50).Value = employee.SelectSingleNode("number").InnerText;
                        }

                        // firstName and lastName are required in the same way as the guid
                        // attribute; if either is missing, the call ends with Guid.Empty.
                        sqlCommand.Parameters.Add("@FirstName", SqlDbType.NVarChar, 50).Value = employee.SelectSingleNode("firstName").InnerText;

                        if (employee.SelectSingleNode("middleName") != null)
                        {
                            sqlCommand.Parameters.Add("@MiddleName", SqlDbType.NVarChar, 50).Value = employee.SelectSingleNode("middleName").InnerText;
                        }

                        sqlCommand.Parameters.Add("@LastName", SqlDbType.NVarChar, 50).Value = employee.SelectSingleNode("lastName").InnerText;

                        if (employee.SelectSingleNode("suffix") != null)
                        {
                            sqlCommand.Parameters.Add("@Suffix", SqlDbType.NVarChar, 50).Value = employee.SelectSingleNode("suffix").InnerText;
                        }

                        if (employee.Attributes["status"] != null)
                        {
                            // Convert.ToUInt16 throws on negative or non-numeric text, and the
                            // exception is caught below. For example, "3" becomes 3, while "-1"
                            // ends the call with Guid.Empty.
                            sqlCommand.Parameters.Add("@Status", SqlDbType.SmallInt).Value = Convert.ToUInt16(employee.Attributes["status"].Value);
                        }

                        if (employee.SelectSingleNode("address") != null)
                        {
                            sqlCommand.Parameters.Add("@AddressGUID", SqlDbType.UniqueIdentifier).Value = new Guid(employee.SelectSingleNode("address").Attributes["guid"].Value);
                        }

                        if (employee.SelectSingleNode("hireDate") != null)
                        {
                            sqlCommand.Parameters.Add("@HireDate", SqlDbType.DateTime).Value = Convert.ToDateTime(employee.SelectSingleNode("hireDate").InnerText);
                        }

                        if (employee.SelectSingleNode("pin") != null)
                        {
                            sqlCommand.Parameters.Add("@PIN", SqlDbType.VarChar, 100).Value = employee.SelectSingleNode("pin").InnerText;
                        }

                        if (employee.SelectSingleNode("languageID") != null)
                        {
                            // languageID and dateOfBirth are passed as raw text and converted only
                            // at execution. hireDate, by contrast, is converted here with
                            // Convert.ToDateTime.
                            sqlCommand.Parameters.Add("@LanguageID", SqlDbType.SmallInt).Value = employee.SelectSingleNode("languageID").InnerText;
                        }

                        if (employee.SelectSingleNode("dateOfBirth") != null)
                        {
                            sqlCommand.Parameters.Add("@DateOfBirth", SqlDbType.DateTime).Value = employee.SelectSingleNode("dateOfBirth").InnerText;
                        }

                        if (employee.SelectSingleNode("comment") != null)
                        {
                            sqlCommand.Parameters.Add("@Comment", SqlDbType.VarChar).Value = employee.SelectSingleNode("comment").InnerText;
                        }

                        XmlNode photo = employee.SelectSingleNode("photo");

                        if (photo != null)
                        {
                            // The photo body is base64 text decoded to bytes. Invalid base64, or a
                            // photo element without a mimeType attribute, throws and ends the call
                            // with Guid.Empty.
                            sqlCommand.Parameters.Add("@Photo", SqlDbType.Image).Value = Convert.FromBase64String(photo.InnerText);
                            sqlCommand.Parameters.Add("@MimeType", SqlDbType.VarChar, 50).Value = photo.Attributes["mimeType"].Value;
                        }

                        if (employee.Attributes["createdDate"] != null)
                        {
                            sqlCommand.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = Convert.ToDateTime(employee.Attributes["createdDate"].Value);
                        }

                        if (employee.Attributes["createdByGuid"] != null)
                        {
                            sqlCommand.Parameters.Add("@createdByGuid", SqlDbType.UniqueIdentifier).Value = new Guid(employee.Attributes["createdByGuid"].Value);
                        }

                        if (employee.Attributes["modifiedDate"] != null)
                        {
                            sqlCommand.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = Convert.ToDateTime(employee.Attributes["modifiedDate"].Value);
                        }

                        if (employee.Attributes["modifiedByGuid"] != null)
                        {
                            sqlCommand.Parameters.Add("@ModifiedByGuid", SqlDbType.UniqueIdentifier).Value = new Guid(employee.Attributes["modifiedByGuid"].Value);
                        }

                        // A deviceTypeID of 0 means no device, so both device parameters are
                        // omitted; deviceName is sent only alongside a non-zero type.
                        if (deviceTypeID != 0)
                        {
                            sqlCommand.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).Value = deviceTypeID;
                            sqlCommand.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 255).Value = deviceName;
                        }

                        // An empty appName leaves out both application parameters. A null appName
                        // throws here and, like any other failure, yields Guid.Empty.
                        if (appName.Length > 0)
                        {
                            sqlCommand.Parameters.Add("@Application", SqlDbType.VarChar, 100).Value = appName;
                            sqlCommand.Parameters.Add("@Version", SqlDbType.VarChar, 50).Value = version;
                        }

                        sqlCommand.ExecuteNonQuery();

                        // Takes the GUID as the procedure left it in the InputOutput parameter,
                        // not the one read from the XML attribute.
                        employeeGUID = new Guid(sqlCommand.Parameters["@EmployeeGUID"].Value.ToString());
                    }
                }
            }
            catch (Exception err)
            {
                // Logs the exception as an error with an empty message and does not rethrow it;
                // the returned Guid.Empty is the only sign of failure.
                garsaTra.Logging.Log.Error(string.Empty, err);
            }

            return employeeGUID;
        }
    }
}
