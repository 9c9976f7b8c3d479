/*
 * Category data access through stored procedures. Each call opens its own connection from the
 * connection string taken at construction. Catagories reads through one procedure with filter
 * arguments and saves a whole table with a DataAdapter whose commands come from Category.Command.
 * Category writes single rows with the same commands. CategoryHolder adds its parameters through
 * callbacks passed to one shared Execute. GUIDs are passed as 36-character strings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Reads categories through usp_CategoryGet (the spelling is the callers'). A zero type and an empty
    /// GUID mean "no filter"; LoadList keeps the active ones only, with the empty-GUID row that the
    /// selection lists label "All".
    /// </summary>
    public class Catagories
    {
        /// <summary>
        /// Read once in the constructor; a later change to Connections.CurrentConnection does not
        /// affect this instance.
        /// </summary>
        private string _Connection = string.Empty;

        public Catagories()
        {
            _Connection = Connections.CurrentConnection;
        }

        public static garsaTraDataSet.CategoryDataTable NewDataTable()
        {
            return new garsaTraDataSet.CategoryDataTable();
        }

        public garsaTraDataSet.CategoryDataTable Load()
        {
            // All three Load overloads pass List as false; only LoadList asks for the list form.
            return GetCategories(0, Guid.Empty, false);
        }

        public garsaTraDataSet.CategoryDataTable Load(short CategoryTypeID)
        {
            return GetCategories(CategoryTypeID, Guid.Empty, false);
        }

        public garsaTraDataSet.CategoryDataTable Load(Guid CategoryGUID)
        {
            return GetCategories(0, CategoryGUID, false);
        }

        public garsaTraDataSet.CategoryDataTable LoadList(short CategoryTypeID)
        {
            return GetCategories(CategoryTypeID, Guid.Empty, true);
        }

        private garsaTraDataSet.CategoryDataTable GetCategories(short CategoryTypeID, Guid CategoryGUID, bool List)
        {
            garsaTraDataSet.CategoryDataTable dtCategory = new garsaTraDataSet.CategoryDataTable();
            try
            {
                using (SqlConnection conn = new SqlConnection(_Connection))
                using (SqlDataAdapter adapter = new SqlDataAdapter("usp_CategoryGet", conn))
                {
                    adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                    adapter.SelectCommand.Parameters.Add("@CategoryTypeID", SqlDbType.SmallInt).Value = CategoryTypeID;
                    // The default Guid format has 36 characters, which fits VarChar(36).
                    adapter.SelectCommand.Parameters.Add("@CategoryGUID", SqlDbType.VarChar, 36).Value = CategoryGUID.ToString();
                    adapter.SelectCommand.Parameters.Add("@List", SqlDbType.Bit).Value = List;
                    // Fill opens the closed connection itself and closes it again when it is done.
                    adapter.Fill(dtCategory);
                }
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                // On failure the partly filled table is disposed and the exception is rethrown
                // with its stack, so the caller gets no table.
                dtCategory.Dispose();
                throw;
            }
            return dtCategory;
        }

        public void Update(garsaTraDataSet.CategoryDataTable Categories)
        {
            using (SqlConnection conn = new SqlConnection(_Connection))
            using (SqlDataAdapter adapter = new SqlDataAdapter())
            {
                adapter.InsertCommand = Category.Command("usp_CategoryInsert", conn, true);
                adapter.UpdateCommand = Category.Command("usp_CategoryUpdate", conn, true);
                adapter.DeleteCommand = Category.Command("usp_CategoryDelete", conn, false);
                // For each changed row, the adapter chooses the insert, update or delete command
                // from the row's state. A deleted row needs only its GUID.
                adapter.Update(Categories);
            }
        }
    }

    /// <summary>
    /// Writes one category through usp_CategoryInsert, usp_CategoryUpdate and usp_CategoryDelete.
    /// </summary>
    public class Category
    {
        private string _Connection = string.Empty;

        public Category()
        {
            _Connection = Connections.CurrentConnection;
        }

        /// <summary>
        /// Each parameter carries the name of its source column, so both the adapter and Execute
        /// can fill it from a row. With allColumns false only the GUID is added, which is the form
        /// used for deletes.
        /// </summary>
        internal static SqlCommand Command(string procedure, SqlConnection conn, bool allColumns)
        {
            SqlCommand cmd = new SqlCommand(procedure, conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add("@CategoryGUID", SqlDbType.VarChar, 36, "CategoryGUID");
            if (allColumns)
            {
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 50, "Description");
                cmd.Parameters.Add("@CategoryTypeID", SqlDbType.SmallInt, 0, "CategoryTypeID");
                cmd.Parameters.Add("@Status", SqlDbType.SmallInt, 0, "Status");
            }
            return cmd;
        }

        public void Add(garsaTraDataSet.CategoryRow drCategory)
        {
            Execute("usp_CategoryInsert", drCategory);
        }

        public void Update(garsaTraDataSet.CategoryRow drCategory)
        {
            Execute("usp_CategoryUpdate", drCategory);
        }

        public void Delete(Guid CategoryGUID)
        {
            using (SqlConnection conn = new SqlConnection(_Connection))
            using (SqlCommand cmd = Command("usp_CategoryDelete", conn, false))
            {
                // A delete by GUID alone sets the value directly because there is no row to read
                // from.
                cmd.Parameters["@CategoryGUID"].Value = CategoryGUID.ToString();
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        private void Execute(string procedure, garsaTraDataSet.CategoryRow drCategory)
        {
            using (SqlConnection conn = new SqlConnection(_Connection))
            using (SqlCommand cmd = Command(procedure, conn, true))
            {
                foreach (SqlParameter parameter in cmd.Parameters)
                {
                    // Each value comes from the column named in SourceColumn, so every parameter
                    // needs a matching column in the row; a missing column makes the row indexer
                    // throw.
                    parameter.Value = drCategory[parameter.SourceColumn];
                }
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Writes one category assignment through usp_CategoryHolderInsert, usp_CategoryHolderUpdate,
    /// usp_CategoryHolderDelete and usp_CategoryHolderUnassign (closes the holder's open assignments).
    /// </summary>
    public class CategoryHolder
    {
        private string _Connection = string.Empty;

        public CategoryHolder()
        {
            _Connection = Connections.CurrentConnection;
        }

        public void Add(garsaTraDataSet.CategoryHolderRow drCategoryHolder)
        {
            Execute("usp_CategoryHolderInsert", drCategoryHolder);
        }

        public void Update(garsaTraDataSet.CategoryHolderRow drCategoryHolder)
        {
            Execute("usp_CategoryHolderUpdate", drCategoryHolder);
        }

        public void Delete(Guid CategoryGUID, Guid HolderGUID, DateTime AssignedDate)
        {
            Execute("usp_CategoryHolderDelete", cmd =>
            {
                cmd.Parameters.Add("@CategoryGUID", SqlDbType.VarChar, 36).Value = CategoryGUID.ToString();
                cmd.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = HolderGUID.ToString();
                // The row is identified by category, holder and assigned date together.
                cmd.Parameters.Add("@AssignedDate", SqlDbType.DateTime).Value = CommonMethods.DateTimeToDB(AssignedDate);
            });
        }

        public void Unassign(Guid HolderGUID)
        {
            // Only the holder is passed; the procedure works out which assignments are open.
            Execute("usp_CategoryHolderUnassign", cmd => cmd.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = HolderGUID.ToString());
        }

        private void Execute(string procedure, garsaTraDataSet.CategoryHolderRow dr)
        {
            Execute(procedure, cmd =>
            {
                cmd.Parameters.Add("@CategoryGUID", SqlDbType.VarChar, 36).Value = dr.CategoryGUID;
                cmd.Parameters.Add("@CategoryTypeID", SqlDbType.SmallInt).Value = dr.CategoryTypeID;
                // The indexer returns DBNull for a null column where a typed property would throw.
                // An open assignment with no UnassignedDate is therefore sent as SQL NULL.
                cmd.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = dr["HolderGUID"];
                cmd.Parameters.Add("@AssignedDate", SqlDbType.DateTime).Value = dr["AssignedDate"];
                cmd.Parameters.Add("@UnassignedDate", SqlDbType.DateTime).Value = dr["UnassignedDate"];
            });
        }

        private void Execute(string procedure, Action<SqlCommand> parameters)
        {
            using (SqlConnection conn = new SqlConnection(_Connection))
            using (SqlCommand cmd = new SqlCommand(procedure, conn) { CommandType = CommandType.StoredProcedure })
            {
                // The callback adds the parameters before the connection opens. The using blocks
                // dispose the command and the connection after ExecuteNonQuery, also when it
                // throws.
                parameters(cmd);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
