/*
 * Loads the whole category type list into a typed table with a single parameterless stored
 * procedure call, opening and releasing a connection on each call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;
using garsaTra.DataLayer;

namespace garsaTra.DataLayer
{
    public class CategoryTypes : IDisposable
    {

        private string _Connection = "";

        public CategoryTypes()
        {
            _Connection = garsaTra.DataLayer.Connections.CurrentConnection;
        }

        public static garsaTraDataSet.CategoryTypeDataTable NewDataTable()
        {
            return new garsaTraDataSet.CategoryTypeDataTable();
        }

        /// <summary>
        /// No filter is sent, so every row the procedure returns lands in the table. On error the
        /// table is disposed, the message logged and the exception rethrown.
        /// </summary>
        public garsaTraDataSet.CategoryTypeDataTable Load()
        {
            garsaTraDataSet.CategoryTypeDataTable dtCategoryType = new garsaTraDataSet.CategoryTypeDataTable();

            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter adapter = new SqlDataAdapter();

            try
            {
                adapter.SelectCommand = new SqlCommand("usp_CategoryTypeGet", conn);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                adapter.Fill(dtCategoryType);
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                dtCategoryType.Dispose();
                dtCategoryType = null;
                throw e;
            }
            finally
            {
                adapter.Dispose();
                adapter = null;
                conn.Dispose();
                conn = null;
            }

            return dtCategoryType;
        }

        /// <summary>
        /// Releases nothing because no field holds a resource; it only lets the class sit in a
        /// using block.
        /// </summary>
        public void Dispose()
        {
        }

    }
}
