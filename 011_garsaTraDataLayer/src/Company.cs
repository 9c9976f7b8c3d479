/*
 * Reads and saves a single company record, including an optional logo image, through stored
 * procedures. Update works as an upsert: it runs the update procedure and, when no row was
 * affected, runs the insert procedure with the same values on the same open connection. The static
 * factories also set source columns for data adapter use, while Update binds each value by hand.
 * Load returns the first matching row, or null when there is none.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.DataLayer;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Contains the methods to retrieve and set company information
    /// </summary>
    public class Company
    {
        private string _Connection = "";

        public Company()
        {
            _Connection = garsaTra.DataLayer.Connections.CurrentConnection;
        }

        public static garsaTraDataSet.CompanyDataTable NewDataTable()
        {
            return new garsaTraDataSet.CompanyDataTable();
        }

        /// <summary>
        /// The parameter names match UpdateCommand's, so Update can fill either command with
        /// identical code. Notes is NText and Logo is Image, both declared without a size.
        /// </summary>
        public static SqlCommand InsertCommand(SqlConnection conn)
        {
            SqlCommand insert = new SqlCommand("usp_CompanyInsert", conn);
            insert.CommandType = CommandType.StoredProcedure;

            insert.Parameters.Add("@CompanyGUID", SqlDbType.VarChar, 36).SourceColumn = "CompanyGUID";
            insert.Parameters.Add("@CompanyID", SqlDbType.NVarChar, 50, "CompanyID");
            insert.Parameters.Add("@Name", SqlDbType.NVarChar, 250, "Name");
            insert.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36).SourceColumn = "AddressGUID";
            insert.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";
            insert.Parameters.Add("@Logo", SqlDbType.Image).SourceColumn = "Logo";

            return insert;
        }

        /// <summary>
        /// Parameters are matched by name when the procedure runs, so this order can differ from
        /// InsertCommand without effect.
        /// </summary>
        public static SqlCommand UpdateCommand(SqlConnection conn)
        {
            SqlCommand update = new SqlCommand("usp_CompanyUpdate", conn);
            update.CommandType = CommandType.StoredProcedure;

            update.Parameters.Add("@CompanyID", SqlDbType.NVarChar, 50, "CompanyID");
            update.Parameters.Add("@Name", SqlDbType.NVarChar, 250, "Name");
            update.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36).SourceColumn = "AddressGUID";
            update.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";
            update.Parameters.Add("@CompanyGUID", SqlDbType.VarChar, 36).SourceColumn = "CompanyGUID";
            update.Parameters.Add("@Logo", SqlDbType.Image).SourceColumn = "Logo";

            return update;
        }

        /// <summary>
        /// The insert fallback relies on ExecuteNonQuery returning exactly 0 when the update
        /// touches no row. A procedure that suppresses row counts returns -1 instead, and then no
        /// insert runs.
        /// </summary>
        public void Update(garsaTraDataSet.CompanyRow drCompany)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = null;

            try
            {
                conn.Open();

                cmd = UpdateCommand(conn);

                cmd.Parameters["@CompanyGUID"].Value = drCompany.CompanyGUID;
                cmd.Parameters["@CompanyID"].Value = drCompany.CompanyID;
                cmd.Parameters["@AddressGUID"].Value = drCompany.AddressGUID;
                cmd.Parameters["@Name"].Value = drCompany.Name;
                cmd.Parameters["@Notes"].Value = drCompany.Notes;

                // The typed Logo property throws when the column holds DBNull, so the raw column
                // is checked first and DBNull is passed through explicitly.
                if (drCompany["Logo"] != DBNull.Value)
                {
                    cmd.Parameters["@Logo"].Value = drCompany.Logo;
                }
                else
                {
                    cmd.Parameters["@Logo"].Value = DBNull.Value;
                }

                // Zero affected rows is the signal to insert instead. The update command is
                // disposed before cmd is reassigned, because the finally block only disposes
                // whichever command cmd holds last.
                if (cmd.ExecuteNonQuery() == 0)
                {
                    cmd.Dispose();
                    cmd = InsertCommand(conn);

                    cmd.Parameters["@CompanyGUID"].Value = drCompany.CompanyGUID;
                    cmd.Parameters["@CompanyID"].Value = drCompany.CompanyID;
                    cmd.Parameters["@AddressGUID"].Value = drCompany.AddressGUID;
                    cmd.Parameters["@Name"].Value = drCompany.Name;
                    cmd.Parameters["@Notes"].Value = drCompany.Notes;

                    if (drCompany["Logo"] != DBNull.Value)
                    {
                        cmd.Parameters["@Logo"].Value = drCompany.Logo;
                    }
                    else
                    {
                        cmd.Parameters["@Logo"].Value = DBNull.Value;
                    }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                conn.Dispose();
                conn = null;
            }
        }

        /// <summary>
        /// Returns the first row of the result, or null when the procedure returns none. The
        /// returned row still belongs to dtCompany, which stays reachable through the row's Table
        /// property.
        /// </summary>
        public garsaTraDataSet.CompanyRow Load(Guid CompanyGUID)
        {
            garsaTraDataSet.CompanyDataTable dtCompany = new garsaTraDataSet.CompanyDataTable();
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter adapter = new SqlDataAdapter();
            garsaTraDataSet.CompanyRow ret = null;

            try
            {
                adapter.SelectCommand = new SqlCommand("usp_CompanyGet", conn);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                adapter.SelectCommand.Parameters.Add("@CompanyGUID", SqlDbType.VarChar, 36).Value = CompanyGUID.ToString();
                adapter.Fill(dtCompany);
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                dtCompany.Dispose();
                dtCompany = null;
                throw e;
            }
            finally
            {
                adapter.Dispose();
                adapter = null;
                conn.Dispose();
                conn = null;
            }

            if (dtCompany != null)
            {
                if (dtCompany.Rows.Count > 0)
                {
                    ret = (garsaTraDataSet.CompanyRow)dtCompany.Rows[0];
                }
            }

            return ret;
        }

    }
}
