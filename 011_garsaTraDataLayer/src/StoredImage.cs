/*
 * Writes and deletes stored images by GUID through stored procedures. The two static builders
 * create commands whose parameters carry source-column mappings to ImageGUID and Image, so they
 * can also serve a data adapter. Update and Delete use them directly, set the values by hand and
 * run each command once on a fresh connection from Connections.CurrentConnection.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using garsaTra.Common;
using System.Drawing;

namespace garsaTra.DataLayer
{
    public class StoredImage
    {

        #region Commands

        /// <summary>
        /// launch command to update image
        /// </summary>
        internal static SqlCommand UpdateCommand(SqlConnection conn)
        {
            SqlCommand cmd = new SqlCommand("usp_ImageUpdate", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add("@ImageGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ImageGUID";
            // SourceColumn only matters when a data adapter drives the command; direct callers
            // like Update must set Value themselves.
            cmd.Parameters.Add("@Image", SqlDbType.Image).SourceColumn = "Image";
            return cmd;
        }

        /// <summary>
        /// launch command to delete image
        /// </summary>
        internal static SqlCommand DeleteCommand(SqlConnection conn)
        {
            SqlCommand cmd = new SqlCommand("usp_ImageDelete", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add("@ImageGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ImageGUID";
            return cmd;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// update a stored image
        /// </summary>
        public void Update(Guid imageGUID, Image image)
        {

            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand cmd = StoredImage.UpdateCommand(conn))
                {
                    conn.Open();
                    cmd.Parameters["@ImageGUID"].Value = imageGUID;
                    // Images.ConvertImage turns the Image into the value sent as the binary @Image
                    // parameter.
                    cmd.Parameters["@Image"].Value = Images.ConvertImage(image);
                    cmd.ExecuteNonQuery();
                }
            }

        }

        /// <summary>
        /// delete a stored image
        /// </summary>
        public void Delete(Guid imageGUID)
        {

            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand cmd = StoredImage.DeleteCommand(conn))
                {
                    // What happens when no image has this GUID is left to the stored procedure;
                    // the row count from ExecuteNonQuery is not checked.
                    conn.Open();
                    cmd.Parameters["@ImageGUID"].Value = imageGUID;
                    cmd.ExecuteNonQuery();
                }
            }

        }

        #endregion

    }
}
