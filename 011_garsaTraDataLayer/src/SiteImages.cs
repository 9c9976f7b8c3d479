/*
 * Reads and saves the images attached to one site through stored procedures. Load fills a typed
 * image table for a site GUID. Update writes a table's pending inserts, changes and deletions back
 * through a SqlDataAdapter, stamping new rows with the owning site first.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class SiteImages
    {
        public garsaTraDataSet.ImageDataTable Load(Guid SiteGUID)
        {
            garsaTraDataSet.ImageDataTable dt = new garsaTraDataSet.ImageDataTable();

            using (SqlConnection cn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_SiteImageGet", cn))
                {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    da.SelectCommand.Parameters.Add("@SiteGUID", SqlDbType.UniqueIdentifier).Value = SiteGUID;

                    da.Fill(dt);
                }
            }

            return dt;
        }

        /// <summary>
        /// New rows get the site GUID because the insert procedure takes it from the SiteGUID
        /// column, which is added on the fly when the table lacks it. Rows already stored keep
        /// their value. The update and delete commands come from StoredImage, and da.Update picks
        /// one per row from its RowState, opening and closing the connection itself.
        /// </summary>
        public void Update(Guid SiteGUID, garsaTraDataSet.ImageDataTable dt)
        {
            using (SqlConnection cn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter())
                {
                    if (!dt.Columns.Contains("SiteGUID"))
                    {
                        dt.Columns.Add(new DataColumn("SiteGUID", typeof(Guid)));
                    }
                    foreach (garsaTraDataSet.ImageRow dr in dt.Rows)
                    {
                        if (dr.RowState == DataRowState.Added)
                        {
                            dr["SiteGUID"] = SiteGUID.ToString();
                        }
                    }

                    da.InsertCommand = new SqlCommand("usp_SiteImageInsert", cn);
                    da.InsertCommand.CommandType = CommandType.StoredProcedure;
                    da.InsertCommand.Parameters.Add("@ImageGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ImageGUID";
                    da.InsertCommand.Parameters.Add("@SiteGUID", SqlDbType.UniqueIdentifier).SourceColumn = "SiteGUID";
                    da.InsertCommand.Parameters.Add("@Image", SqlDbType.Image).SourceColumn = "Image";

                    da.UpdateCommand = StoredImage.UpdateCommand(cn);
                    da.DeleteCommand = StoredImage.DeleteCommand(cn);

                    da.Update(dt);
                }
            }
        }
    }
}
