/*
 * Reads category–holder assignment rows into a typed table through one stored procedure. Every
 * public Load variant funnels into GetCategoryHolder and passes 0, Guid.Empty or a zero-tick date
 * for each filter it does not use. Each call opens its own connection from the connection string
 * captured at construction, so an instance holds no open database resources between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;
using garsaTra.DataLayer;

namespace garsaTra.DataLayer
{
    public class CategoryHolders
    {
        private string _Connection = string.Empty;

        /// <summary>
        /// Copies Connections.CurrentConnection once, so this instance keeps using that string even
        /// if the shared value later changes.
        /// </summary>
        public CategoryHolders()
        {
            _Connection = garsaTra.DataLayer.Connections.CurrentConnection;
        }

        public static garsaTraDataSet.CategoryHolderDataTable NewDataTable()
        {
            return new garsaTraDataSet.CategoryHolderDataTable();
        }

        public garsaTraDataSet.CategoryHolderDataTable Load()
        {
            return GetCategoryHolder(0, Guid.Empty, Guid.Empty, new DateTime(0));
        }

        public garsaTraDataSet.CategoryHolderDataTable Load(Guid CategoryGUID, Guid HolderGUID, DateTime AssignedDate)
        {
            return GetCategoryHolder(0, CategoryGUID, HolderGUID, AssignedDate);
        }

        public garsaTraDataSet.CategoryHolderDataTable Load(Int16 CategoryTypeID)
        {
            return GetCategoryHolder(CategoryTypeID, Guid.Empty, Guid.Empty, new DateTime(0));
        }

        public garsaTraDataSet.CategoryHolderDataTable Load(Guid CategoryGUID)
        {
            return GetCategoryHolder(0, CategoryGUID, Guid.Empty, new DateTime(0));
        }

        /// <summary>
        /// Needs its own name because Load(Guid) already takes the category GUID, and two
        /// Load(Guid) overloads would clash.
        /// </summary>
        public garsaTraDataSet.CategoryHolderDataTable LoadByHolderGUID(Guid HolderGUID)
        {
            return GetCategoryHolder(0,Guid.Empty, HolderGUID, new DateTime(0));
        }

        /// <summary>
        /// Both GUIDs are sent as 36-character strings from Guid.ToString(). The date goes through
        /// CommonMethods.DateTimeToDB, so the zero-tick date used by the Load overloads arrives as
        /// DBNull. Fill opens and closes the connection itself, which is why no Open call appears.
        /// </summary>
        private garsaTraDataSet.CategoryHolderDataTable GetCategoryHolder(Int16 CategoryTypeID, Guid CategoryGUID, Guid HolderGUID, DateTime AssignedDate)
        {

            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter adapter = new SqlDataAdapter();
            garsaTraDataSet.CategoryHolderDataTable dtCategoryHolder = new garsaTraDataSet.CategoryHolderDataTable();

            try
            {
                adapter.SelectCommand = new SqlCommand("usp_CategoryHolderGet", conn);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                adapter.SelectCommand.Parameters.Add("@CategoryTypeID", SqlDbType.SmallInt).Value = CategoryTypeID;
                adapter.SelectCommand.Parameters.Add("@CategoryGUID", SqlDbType.VarChar, 36).Value = CategoryGUID.ToString();
                adapter.SelectCommand.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = HolderGUID.ToString();
                adapter.SelectCommand.Parameters.Add("@AssignedDate", SqlDbType.DateTime).Value = CommonMethods.DateTimeToDB(AssignedDate);
                adapter.Fill(dtCategoryHolder);
            }
            catch (Exception e)
            {
                // On failure the partly filled table is disposed and the message logged, then the
                // exception is rethrown. The finally block still releases the adapter and the
                // connection in both the success and failure cases.
                Log.Warning(e.Message);
                dtCategoryHolder.Dispose();
                dtCategoryHolder = null;
                throw e;
            }
            finally
            {
                adapter.Dispose();
                adapter = null;
                conn.Dispose();
                conn = null;
            }
            return dtCategoryHolder;
        }

    }
}
