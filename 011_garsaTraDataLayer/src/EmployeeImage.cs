/*
 * Reads and writes employee images through stored procedures, opening a new connection from
 * Connections.CurrentConnection on each call. Load fills a typed image table for one employee, and
 * Add stores an Image under a GUID supplied by the caller after passing it through
 * Images.ConvertImage.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using garsaTra.Common;

namespace garsaTra.DataLayer
{
    public class EmployeeImage
    {
        /// <summary>
        /// Returns an empty table, not null, when the procedure returns no rows. The adapter opens
        /// and closes the connection itself during Fill.
        /// </summary>
        public garsaTraDataSet.ImageDataTable Load(Guid employeeGUID)
        {
            garsaTraDataSet.ImageDataTable dtEmployeeImage = new garsaTraDataSet.ImageDataTable();

            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter TimePunchAdapter = new SqlDataAdapter("usp_EmployeeImageGet", conn))
                {
                    TimePunchAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                    TimePunchAdapter.SelectCommand.Parameters.Add("@EmployeeGUID", SqlDbType.UniqueIdentifier).Value = employeeGUID;

                    TimePunchAdapter.Fill(dtEmployeeImage);
                }
            }

            return dtEmployeeImage;
        }

        /// <summary>
        /// The caller supplies both GUIDs. Errors from the conversion or the insert are not caught
        /// and reach the caller.
        /// </summary>
        public void Add(Guid employeeGUID, Guid imageGUID, Image image)
        {
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand commandInsert = new SqlCommand("usp_EmployeeImageInsert", conn))
                {
                    conn.Open();
                    commandInsert.CommandType = CommandType.StoredProcedure;

                    commandInsert.Parameters.Add("@EmployeeGUID", SqlDbType.UniqueIdentifier).Value = employeeGUID;
                    commandInsert.Parameters.Add("@ImageGUID", SqlDbType.UniqueIdentifier).Value = imageGUID;
                    commandInsert.Parameters.Add("@Image", SqlDbType.Image).Value = Images.ConvertImage(image);

                    commandInsert.ExecuteNonQuery();
                }
            }
        }
    }
}
