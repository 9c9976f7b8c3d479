/*
 * Reads overtime report data from stored procedures over the connection string captured at
 * construction. GetTimeCard fills and returns a table for one employee and date range, narrowed by
 * XML filters for activity, site and their categories. GetSummary picks one of three summary
 * procedures by a one-letter type code and returns three decimal totals from its result. Each call
 * opens and closes its own connection, so an instance holds no state beyond that string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class ReportOvertimeTotals
    {

        #region Class Variables

        /// <summary>
        /// Connection string read once from Connections.CurrentConnection in the constructor; a
        /// later change to that value does not reach an existing instance.
        /// </summary>
        private string _Connection = string.Empty;

        #endregion

        #region Constructor

        public ReportOvertimeTotals()
        {
            _Connection = Connections.CurrentConnection;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// load the original time card
        /// </summary>
        public DataTable GetTimeCard(Guid employeeGUID, DateTime start, DateTime end, 
            string activityXML, string activityCatXML, string siteXML, string siteCatXML)
        {

            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                // No explicit Open is needed here: Fill opens the closed connection itself and
                // closes it again when done.
                using (SqlDataAdapter da = new SqlDataAdapter("usp_ReportTimeCardOT", conn))
                {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    // Guid.ToString() gives the 36-character hyphenated form (32 hex digits plus 4
                    // hyphens), which exactly fits the VarChar(36) size.
                    da.SelectCommand.Parameters.Add("@EmployeeGUID", SqlDbType.VarChar, 36).Value = employeeGUID.ToString();
                    da.SelectCommand.Parameters.Add("@Start", SqlDbType.DateTime).Value = start;
                    da.SelectCommand.Parameters.Add("@End", SqlDbType.DateTime).Value = end;
                    da.SelectCommand.Parameters.Add("@Activity", SqlDbType.Xml).Value = activityXML;
                    da.SelectCommand.Parameters.Add("@ActivityCat", SqlDbType.Xml).Value = activityCatXML;
                    da.SelectCommand.Parameters.Add("@Site", SqlDbType.Xml).Value = siteXML;
                    da.SelectCommand.Parameters.Add("@SiteCat", SqlDbType.Xml).Value = siteCatXML;
                    da.Fill(dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// Get time summary
        /// </summary>
        public decimal[] GetSummary(string type, DateTime start, DateTime end, string employeeXML, string employeeCatXML,
            string activityXML, string activityCatXML, string siteXML, string siteCatXML)
        {

            decimal[] dSummary = new decimal[3];

            using (SqlConnection conn = new SqlConnection(this._Connection))
            {
                string proc = string.Empty;
                // S, E and A select the jobsite, employee and activity summary procedures; any
                // other code, including null, leaves proc empty, so the command has no procedure
                // name to run.
                switch (type)
                {
                    case "S":
                        proc = "usp_ReportJobsiteSummaryOT";
                        break;
                    case "E":
                        proc = "usp_ReportEmployeeSummaryOT";
                        break;
                    case "A":
                        proc = "usp_ReportActivitySummaryOT";
                        break;
                }
                using (SqlCommand cmd = new SqlCommand(proc, conn))
                {
                    conn.Open();

                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.Add("@Start", SqlDbType.DateTime).Value = start;
                    cmd.Parameters.Add("@End", SqlDbType.DateTime).Value = end;
                    cmd.Parameters.Add("@Employee", SqlDbType.Xml).Value = employeeXML;
                    cmd.Parameters.Add("@EmployeeCat", SqlDbType.Xml).Value = employeeCatXML;
                    cmd.Parameters.Add("@Activity", SqlDbType.Xml).Value = activityXML;
                    cmd.Parameters.Add("@ActivityCat", SqlDbType.Xml).Value = activityCatXML;
                    cmd.Parameters.Add("@Site", SqlDbType.Xml).Value = siteXML;
                    cmd.Parameters.Add("@SiteCat", SqlDbType.Xml).Value = siteCatXML;
                    // CloseConnection ties the connection's closing to the reader's closing; the
                    // enclosing using also disposes the connection.
                    SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                    // Each row overwrites the three slots, so only the last row counts: rows
                    // (1,2,3) then (4,5,6) give {4,5,6}, and no rows leave {0,0,0}. GetDecimal
                    // needs decimal columns in positions 0 to 2.
                    while (dr.Read())
                    {
                        dSummary[0] = dr.GetDecimal(0);
                        dSummary[1] = dr.GetDecimal(1);
                        dSummary[2] = dr.GetDecimal(2);
                    }

                }

            }

            return dSummary;

        }

        #endregion

    }
}
