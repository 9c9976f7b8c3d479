/*
 * Reads and writes employee rows for the data layer through stored procedures and two text
 * queries, filling typed EmployeeDataTable instances or plain DataTables. Each call creates its
 * own SqlConnection and disposes it before returning, so an instance holds no open resource
 * between calls. Several loaders read inside a ReadUncommitted transaction with a 180-second
 * timeout. Most loaders log a failed query, dispose the half-built table and rethrow, while the
 * two static GUID queries log and return null instead. Update sends a table's pending changes back
 * using commands built by Employee.
 */
using System;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using garsaTraDataSet = garsaTra.DataLayer.garsaTraDataSet;

using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class Employees : IDisposable
    {
        /// <summary>
        /// Read from Connections.CurrentConnection once, in the constructor, so a later change
        /// there does not reach an existing instance. The static methods read it again on each
        /// call.
        /// </summary>
        private string _Connection = "";
        
        public Employees()
        {
            _Connection = Connections.CurrentConnection;
        }

        /// <summary>
        /// Returns an empty table with the employee schema; nothing touches the database.
        /// </summary>
        public static garsaTraDataSet.EmployeeDataTable NewDataTable()
        {
            return new garsaTraDataSet.EmployeeDataTable();
        }


        public garsaTraDataSet.EmployeeDataTable LoadForTimeCard(bool LastNameFirst, Guid siteGUID, DateTime StartDate, DateTime StopDate)
        {
            garsaTraDataSet.EmployeeDataTable dt = new garsaTraDataSet.EmployeeDataTable();
            using (SqlConnection ac = new SqlConnection(_Connection))
            {
                // The connection must be open before BeginTransaction. Fill leaves an already-open
                // connection open, and the using block closes it.
                ac.Open();
                // ReadUncommitted lets the read go ahead without waiting on rows that other
                // sessions are writing. The transaction is only read through and is never
                // committed.
                using (SqlTransaction at = ac.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeListForTimeCard", ac))
                    {
                        // SqlClient refuses to run a command on a connection with a pending
                        // transaction unless the command is enlisted in it, so this assignment is
                        // required.
                        da.SelectCommand.Transaction = at;
                        // 180 seconds, in place of the 30-second SqlCommand default.
                        da.SelectCommand.CommandTimeout = 180;

                        try
                        {
                            da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                            da.SelectCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartDate;
                            da.SelectCommand.Parameters.Add("@StopDate", SqlDbType.DateTime).Value = StopDate;
                            da.SelectCommand.CommandType = CommandType.StoredProcedure;
                            if (siteGUID != Guid.Empty)
                            {
                                // Only the command text changes; the three parameters already
                                // added stay and are sent to the BySite procedure as well.
                                da.SelectCommand.CommandText = "usp_EmployeeListForTimeCardBySite";
                                da.SelectCommand.Parameters.Add("@SiteGUID", SqlDbType.UniqueIdentifier).Value = siteGUID;
                            }
                            da.Fill(dt);
                        }
                        catch (Exception error)
                        {
                            // Logs only the message, then disposes the partly filled table so the
                            // caller never receives it. The bare throw keeps the original stack
                            // trace.
                            Log.Information(error.Message);
                            dt.Dispose();
                            throw;
                        }
                    }
                }
            }

            // Reached only after the transaction and connection are disposed; a filled DataTable
            // stays usable without a connection.
            return dt;
        }


        /// <summary>
        /// Same transaction, timeout and error handling as LoadForTimeCard, on
        /// usp_EmployeeListForTimePunches with no site filter.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable LoadForTimePunches(bool LastNameFirst, DateTime StartDate, DateTime StopDate)
        {
            garsaTraDataSet.EmployeeDataTable dt = new garsaTraDataSet.EmployeeDataTable();
            using (SqlConnection ac = new SqlConnection(_Connection))
            {
                ac.Open();
                using (SqlTransaction at = ac.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeListForTimePunches", ac))
                    {
                        da.SelectCommand.Transaction = at;
                        da.SelectCommand.CommandTimeout = 180;

                        try
                        {
                            da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                            da.SelectCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartDate;
                            da.SelectCommand.Parameters.Add("@StopDate", SqlDbType.DateTime).Value = StopDate;
                            da.SelectCommand.CommandType = CommandType.StoredProcedure;
                            da.Fill(dt);
                        }
                        catch (Exception error)
                        {
                            Log.Information(error.Message);
                            dt.Dispose();
                            throw;
                        }
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Same pattern on usp_EmployeeListForExpenses, with the date range passed to the procedure
        /// as given.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable LoadForExpenses(bool LastNameFirst, DateTime StartDate, DateTime StopDate)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            using (SqlConnection ac = new SqlConnection(_Connection))
            {
                ac.Open();
                using (SqlTransaction at = ac.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeListForExpenses", ac))
                    {
                        da.SelectCommand.Transaction = at;
                        da.SelectCommand.CommandTimeout = 180;

                        try
                        {
                            da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                            da.SelectCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartDate;
                            da.SelectCommand.Parameters.Add("@StopDate", SqlDbType.DateTime).Value = StopDate;
                            da.SelectCommand.CommandType = CommandType.StoredProcedure;
                            da.Fill(ds);
                        }
                        catch (Exception error)
                        {
                            Log.Information(error.Message);
                            ds.Dispose();
                            throw;
                        }
                    }
                }
            }

            return ds;
        }

        /// <summary>
        /// Shorthand that sends SelectedOnly as false.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable LoadForGroups(Guid GroupGUID, bool LastNameFirst)
        {
            return LoadForGroups(GroupGUID, false, LastNameFirst);
        }

        public garsaTraDataSet.EmployeeDataTable LoadForGroups(Guid GroupGUID, bool SelectedOnly, bool LastNameFirst)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            using (SqlConnection ac = new SqlConnection(_Connection))
            {
                ac.Open();
                using (SqlTransaction at = ac.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted))
                {
                    using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeGetByGroupGUID", ac))
                    {
                        da.SelectCommand.Transaction = at;
                        da.SelectCommand.CommandTimeout = 180;

                        try
                        {
                            da.SelectCommand.Parameters.Add("@GroupGUID", SqlDbType.UniqueIdentifier).Value = GroupGUID;
                            da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                            // The bool becomes 1 or 0 before binding, which the Bit parameter
                            // accepts just as it would a bool.
                            da.SelectCommand.Parameters.Add("@SelectedOnly", SqlDbType.Bit).Value = (SelectedOnly ? 1 : 0);
                            da.SelectCommand.CommandType = CommandType.StoredProcedure;
                            da.Fill(ds);
                        }
                        catch (Exception error)
                        {
                            Log.Information(error.Message);
                            ds.Dispose();
                            throw;
                        }
                    }
                }
            }

            return ds;
        }

        /// <summary>
        /// No transaction here. The connection is never opened explicitly, so Fill opens it for the
        /// query and closes it again.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable LoadByPIN(bool lastNameFirst, string pin)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            using (SqlConnection ac = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeGetByPIN", ac))
                {
                    try
                    {
                        da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = lastNameFirst;
                        da.SelectCommand.Parameters.Add("@PIN", SqlDbType.VarChar, 100).Value = pin;
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.Fill(ds);
                    }
                    catch (Exception error)
                    {
                        Log.Information(error.Message);
                        ds.Dispose();
                        throw;
                    }
                }
            }

            return ds;
        }

        /// <summary>
        /// Sends the email address and PIN together, each as VarChar(100). The table is returned
        /// whatever number of rows the procedure yields.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable LoadByEmailAddressPIN(bool lastNameFirst, string emailAddress, string pin)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            using (SqlConnection ac = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeGetByEmailAddressPIN", ac))
                {
                    try
                    {
                        da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = lastNameFirst;
                        da.SelectCommand.Parameters.Add("@EmailAddress", SqlDbType.VarChar, 100).Value = emailAddress;
                        da.SelectCommand.Parameters.Add("@PIN", SqlDbType.VarChar, 100).Value = pin;
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.Fill(ds);
                    }
                    catch (Exception error)
                    {
                        Log.Information(error.Message);
                        ds.Dispose();
                        throw;
                    }
                }
            }

            return ds;
        }

        /// <summary>
        /// Lists what usp_EmployeeHasKeytabs returns, with the same closed-connection Fill and
        /// rethrow handling as LoadByPIN.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable LoadHasKeytabs(bool LastNameFirst)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            using (SqlConnection ac = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeHasKeytabs", ac))
                {
                    try
                    {
                        da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.Fill(ds);                    
                    }
                    catch (Exception error)
                    {
                        Log.Information(error.Message);
                        ds.Dispose();
                        throw;
                    }
                }
            }

            return ds;        
        }

        /// <summary>
        /// Counterpart of LoadHasKeytabs on usp_EmployeeNoKeytabs. The finally block disposes the
        /// adapter and the connection, as the using blocks do in the other loaders.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable LoadNoKeytabs(bool LastNameFirst)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_EmployeeNoKeytabs", cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                da.Fill(ds);
            }
            catch (Exception error)
            {
                Log.Information(error.Message);
                ds.Dispose();
                throw;
            }
            finally
            {
                da.Dispose();
                cn.Dispose();
            }

            return ds;
        }
        
        // The loads that the business objects call, on GetAllEmployees and GetEmployee.
        public garsaTraDataSet.EmployeeDataTable Load(bool LastNameFirst) => GetAllEmployees(LastNameFirst, false, false);
        public garsaTraDataSet.EmployeeDataTable LoadActiveOnly(bool LastNameFirst) => GetAllEmployees(LastNameFirst, false, true);
        public garsaTraDataSet.EmployeeDataTable LoadSelectionList(bool LastNameFirst) => GetAllEmployees(LastNameFirst, true, true);
        /// <summary>
        /// Looks up by GUID. The three name criteria go as empty strings, and ActiveOnly and AddAll
        /// as false.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable Load(bool LastNameFirst, Guid EmployeeGuid) => GetEmployee(LastNameFirst, false, string.Empty, string.Empty, string.Empty, false, EmployeeGuid);
        /// <summary>
        /// Display-name lookup, with the GUID criterion sent as Guid.Empty.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable Load(bool LastNameFirst, string DisplayName) => GetEmployee(LastNameFirst, false, string.Empty, string.Empty, DisplayName, false, Guid.Empty);
        /// <summary>
        /// First- and last-name lookup; the display name is sent empty and the GUID as Guid.Empty.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable Load(bool LastNameFirst, string FirstName, string LastName) => GetEmployee(LastNameFirst, false, FirstName, LastName, string.Empty, false, Guid.Empty);

        /// <summary>
        /// Every list-style Load overload lands here, and the three flags become Bit parameters of
        /// usp_EmployeeGetAll. The connection is left closed, so Fill opens and closes it.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable GetAllEmployees(bool LastNameFirst, bool AddALL, bool ActiveOnly)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_EmployeeGetAll", cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.CommandTimeout = 180;
                da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                da.SelectCommand.Parameters.Add("@ActiveOnly", SqlDbType.Bit).Value = ActiveOnly;
                da.SelectCommand.Parameters.Add("@AddAll", SqlDbType.Bit).Value = AddALL;
                da.Fill(ds);
            }
            catch (Exception error)
            {
                Log.Information(error.Message);
                ds.Dispose();
                throw;
            }
            finally
            {
                da.Dispose();
                cn.Dispose();
            }

            return ds;
        }
        
        /// <summary>
        /// Returns one row per EmployeeGUID that has at least one tb_TimeRecord row in the range,
        /// both ends included, matching the NULL or PolicyStatus condition. On any error it logs a
        /// warning and returns null instead of throwing, so callers must check for null.
        /// </summary>
        public static DataTable GetEmployeeGuidsForEmployeesWithPolicyErrors(DateTime startDate, DateTime stopDate)
        {
            DataTable dataTable = new DataTable();

            using (SqlConnection sqlConnection = new SqlConnection(Connections.CurrentConnection))
            {
                // These can potentially have NULL values - see usp_TimeRecordRecalculateRangeByEmployeeGUID
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(
                    "select EmployeeGUID from tb_TimeRecord where "
                    + "WorkDate between @StartDate and @StopDate and "
                    + "( Regular is NULL or OT1 is NULL or OT2 is NULL or PolicyStatus = 0 ) "
                    + "group by EmployeeGUID", sqlConnection))
                {
                    try
                    {
                        sqlDataAdapter.SelectCommand.CommandType = CommandType.Text;
                        // 240 seconds, longer than the 180 used by the stored-procedure loaders.
                        sqlDataAdapter.SelectCommand.CommandTimeout = 240;
                        sqlDataAdapter.SelectCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate;
                        sqlDataAdapter.SelectCommand.Parameters.Add("@StopDate", SqlDbType.DateTime).Value = stopDate;

                        sqlDataAdapter.Fill(dataTable);
                    }
                    catch (Exception error)
                    {
                        // Unlike the instance loaders, this swallows the error: the table is
                        // disposed and null is returned.
                        Log.Warning(error.Message);
                        dataTable.Dispose();
                        dataTable = null;
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Returns one row per EmployeeGUID with a record in the inclusive range whose Regular, OT1
        /// and OT2 sum, times 60 and rounded to a whole number, differs from TimeSpan. Example:
        /// Regular 7.5, OT1 0.25 and OT2 NULL give (7.5 + 0.25 + 0) * 60 = 465, so a TimeSpan of
        /// 465 leaves the row out and 466 includes it. A NULL TimeSpan makes the comparison
        /// unknown, so such a row is never returned. Errors yield null, as in the policy-error
        /// query.
        /// </summary>
        public static DataTable GetEmployeeGuidsForEmployeesWithNonMatchingTimeSpans(DateTime startDate, DateTime stopDate)
        {
            DataTable dataTable = new DataTable();

            using (SqlConnection sqlConnection = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(
                    "SELECT EmployeeGUID FROM tb_TimeRecord WHERE WorkDate BETWEEN @StartDate AND @StopDate AND "
                    + "ROUND((ISNULL(Regular,0) + ISNULL(OT1,0) + ISNULL(OT2,0))*60, 0) <> TimeSpan "
                    + "GROUP BY EmployeeGUID", sqlConnection))
                {
                    try
                    {
                        sqlDataAdapter.SelectCommand.CommandType = CommandType.Text;
                        sqlDataAdapter.SelectCommand.CommandTimeout = 240;
                        sqlDataAdapter.SelectCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate;
                        sqlDataAdapter.SelectCommand.Parameters.Add("@StopDate", SqlDbType.DateTime).Value = stopDate;

                        sqlDataAdapter.Fill(dataTable);
                    }
                    catch (Exception error)
                    {
                        Log.Warning(error.Message);
                        dataTable.Dispose();
                        dataTable = null;
                    }
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Loads full tb_Employee rows for the given GUIDs with one text query whose IN list comes
        /// from GetEmployeeGuidString. No ORDER BY is given, so rows come back in whatever order
        /// the server picks.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable GetEmployees(IEnumerable<Guid> employeeGuids)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("select * from tb_Employee where EmployeeGUID in "
                    + GetEmployeeGuidString(employeeGuids), cn);
                da.SelectCommand.CommandTimeout = 180;
                da.Fill(ds);
            }
            catch (Exception error)
            {
                Log.Information(error.Message);
                ds.Dispose();
                throw;
            }
            finally
            {
                da.Dispose();
                cn.Dispose();
            }

            return ds;
        }

        /// <summary>
        /// Builds the parenthesised IN list. For GUIDs A and B the string grows from (' to ('A', '
        /// and then ('A', 'B', '. The trailing three characters are then cut, giving ('A', 'B', and
        /// the closing parenthesis makes ('A', 'B'). A single GUID gives ('A').
        /// </summary>
        private string GetEmployeeGuidString(IEnumerable<Guid> employeeGuids)
        {
            string employeeGuidString = "('";
            foreach (Guid guid in employeeGuids)
            {
                // Concatenation calls Guid.ToString(), which gives the 36-character hyphenated
                // form.
                employeeGuidString += guid + "', '";                    
            }
            // Remove last ', '
            if (employeeGuidString.Substring(employeeGuidString.Length - 3, 3) == ", '")
            {
                employeeGuidString = employeeGuidString.Remove(employeeGuidString.Length - 3, 3);
            }
            employeeGuidString += ")";
            return employeeGuidString;
        }
        
        /// <summary>
        /// Backs the single-employee Load overloads. All seven criteria go to usp_EmployeeGet on
        /// every call, with the unused ones left empty.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable GetEmployee(bool LastNameFirst, bool AddALL, string FirstName,
                                                            string LastName, string DisplayName, bool ActiveOnly, Guid EmployeeGuid)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_EmployeeGet", cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.CommandTimeout = 180;
                da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                // SqlClient cuts input strings longer than a parameter's Size. Names past 50
                // characters, or display names past 180, reach the procedure shortened.
                da.SelectCommand.Parameters.Add("@FirstName", SqlDbType.NVarChar, 50).Value = FirstName;
                da.SelectCommand.Parameters.Add("@LastName", SqlDbType.NVarChar, 50).Value = LastName;
                da.SelectCommand.Parameters.Add("@DisplayName", SqlDbType.NVarChar, 180).Value = DisplayName;
                da.SelectCommand.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36).Value = EmployeeGuid.ToString();
                da.SelectCommand.Parameters.Add("@ActiveOnly", SqlDbType.Bit).Value = ActiveOnly;
                da.SelectCommand.Parameters.Add("@AddAll", SqlDbType.Bit).Value = AddALL;
                da.Fill(ds);
            }
            catch (Exception error)
            {
                Log.Information(error.Message);
                ds.Dispose();
                throw;
            }
            finally
            {
                da.Dispose();
                cn.Dispose();
            }

            return ds;
        }

        /// <summary>
        /// Sends the table's added, modified and deleted rows through Employee's insert, update and
        /// delete commands on one connection, which the adapter opens and closes itself. With
        /// ContinueOnError true, a failing row gets its RowError set and the remaining rows are
        /// still sent. With false, the first failure throws.
        /// </summary>
        public void Update(garsaTraDataSet.EmployeeDataTable EmployeeDT, bool ContinueOnError)
        {

            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();
            try
            {
                da.ContinueUpdateOnError = ContinueOnError;

                da.InsertCommand = Employee.InsertCommand(cn);
                da.UpdateCommand = Employee.UpdateCommand(cn);
                da.DeleteCommand = Employee.DeleteCommand(cn);
                da.Update(EmployeeDT);
            }
            catch (SqlException error)
            {
                Log.Warning(error.Message);
                // A unique-key violation is recognised by its message text, compared in upper
                // case, and surfaces as DuplicateRecordFound. Any other SqlException is rethrown
                // unchanged, and exceptions of other types bypass this block entirely.
                if (error.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                    throw new garsaTra.Common.DuplicateRecordFound();
                else
                    throw;
            }
            finally
            {
                da.Dispose();
                cn.Dispose();
            }
        }


        public garsaTraDataSet.EmployeeDataTable LoadTransferKeytabs(bool lastNameFirst, DateTime issuedDate)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeListForTransferKeytabs", cn);

            try
            {
                da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = lastNameFirst;
                da.SelectCommand.Parameters.Add("@IssuedDate", SqlDbType.DateTime).Value = issuedDate;
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.Fill(ds);
            }
            catch (Exception error)
            {
                Log.Information(error.Message);
                ds.Dispose();
                throw;
            }
            finally
            {
                da.Dispose();
                cn.Dispose();
            }

            return ds;        
        }


        /// <summary>
        /// Uses the same closed-connection pattern on usp_EmployeeGetAccountLinx. No CommandTimeout
        /// is set, so the SqlCommand default applies, and failures are logged as warnings before
        /// the rethrow.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable GetAccountLinxEmployee(DateTime StartDate, DateTime StopDate, bool LastNameFirst)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            SqlConnection cn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_EmployeeGetAccountLinx", cn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartDate;
                da.SelectCommand.Parameters.Add("@StopDate", SqlDbType.DateTime).Value = StopDate;
                da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                da.Fill(ds);
            }
            catch (Exception error)
            {
                Log.Warning(error.Message);
                ds.Dispose();
                throw;
            }
            finally
            {
                da.Dispose();
                cn.Dispose();
            }
            
            return ds;
        }
        
        /// <summary>
        /// Changes Doc in place by handing it to Common.MergeXmlTwoPacketSiglings, along with
        /// usp_EmployeesGetXml and the two paths. What is merged, and where, is decided there.
        /// </summary>
        public void AddEmployeesXml(XmlDocument Doc)
        {
            Common.MergeXmlTwoPacketSiglings(Doc, "usp_EmployeesGetXml", "/employees", "/jobClockNET/packet");
        }
        
        /// <summary>
        /// Has nothing to release: the only field is the connection string, and every method opens
        /// and disposes its own connection.
        /// </summary>
        public void Dispose()
        {
            return;
        }




        /// <summary>
        /// Binds the login as NChar(255) and the password as NChar(100). Errors get the same log,
        /// dispose and rethrow handling as the other loaders.
        /// </summary>
        public garsaTraDataSet.EmployeeDataTable LoadByLoginPassword(bool lastNameFirst, string login, string password)
        {
            garsaTraDataSet.EmployeeDataTable ds = new garsaTraDataSet.EmployeeDataTable();
            using (SqlConnection ac = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeGetByLoginPassword", ac))
                {
                    try
                    {
                        da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = lastNameFirst;
                        da.SelectCommand.Parameters.Add("@Login", SqlDbType.NChar, 255).Value = login;
                        da.SelectCommand.Parameters.Add("@Password", SqlDbType.NChar, 100).Value = password;
                        da.SelectCommand.CommandType = CommandType.StoredProcedure;
                        da.Fill(ds);
                    }
                    catch (Exception error)
                    {
                        Log.Information(error.Message);
                        ds.Dispose();
                        throw;
                    }
                }
            }

            return ds;
        }

    }

    
}
