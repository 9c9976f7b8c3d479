/*
 * Stores byte blobs in tb_Media keyed by an owner guid and an integer kind, and creates the table
 * when a statement fails with the missing-object error. Set replaces the whole group for an owner
 * and kind by deleting it and then inserting one row per item; Get reads the group back as byte
 * arrays. Both accept a null connection and then open and close their own.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlServerCe;
using System.Text;

namespace garsaTra.CF.Data
{
	public static class Media
	{
        /// <summary>
        /// The Kind of a field note's photo (as MediaKind.FieldNoteAttachment, which the sync sends).
        /// </summary>
        public enum MediaType
        {
            PhotoBitmap = MediaKind.FieldNoteAttachment
        }

        #region Public methods

        /// <summary>
        /// Returns a list of byte arrays, empty when no rows match, in the order the reader yields
        /// them; the query has no ORDER BY, so that order need not match the order Set used.
        /// </summary>
        public static ArrayList Get(SqlCeConnection conn, Guid ownerGuid, int kind)
        {
            ArrayList itemData = new ArrayList();

            if (conn == null)
            {
                using( conn = new SqlCeConnection( DataContext.Instance.ConnectionString ) )
                {
                    conn.Open();
                    itemData = Get(conn, ownerGuid, kind);
                    conn.Close();
                }
            }
            else
            {
                string sql = String.Format("SELECT Data FROM tb_Media WHERE OwnerGuid = {0} AND Kind = {1}",
                    FormatSql.GuidToSql(ownerGuid), kind);
                using( SqlCeCommand cmd = new SqlCeCommand(sql, conn) )
                {
                    SqlCeDataReader reader = null;
                try
                {
                    reader = cmd.ExecuteReader();
                }
                catch (SqlCeException e)
                {
                    if (e.HResult == -2147217865) // invalid object name
                    {
                        // A newly created table has no rows, so the rerun query returns nothing
                        // and Get returns an empty list.
                        DataContext.Instance.CreateTable("Media", conn);
                        reader = cmd.ExecuteReader();
                    }
                }
                    while (reader.Read())
                    {
                        // BytesFromSql turns the Data cell into a byte array before it is added to
                        // the list.
                        Byte[] itemBytes = FormatSql.BytesFromSql(reader[0]);
                        itemData.Add(itemBytes);
                    }
                    reader.Close();
                }
            }
            return itemData;
        }

        /// <summary>
        /// Replaces every item for this owner and kind. A null list only deletes. Each item gets a
        /// new row Guid, and a null element is stored as a NULL Data value.
        /// </summary>
        public static void Set(
			SqlCeConnection conn,
			ArrayList items,
			Guid ownerGuid,
			int kind)
        {
            if (conn == null)
            {
                using( conn = new SqlCeConnection( DataContext.Instance.ConnectionString ) )
                {
                    conn.Open();
                    Set(conn, items, ownerGuid, kind);
                    conn.Close();
                }
            }
            else
            {
                string sql = String.Format(
                    "DELETE FROM tb_Media WHERE OwnerGuid = {0} AND Kind = {1}",
                    FormatSql.GuidToSql(ownerGuid), kind);
                using( SqlCeCommand cmd = new SqlCeCommand(sql, conn) )
                {
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (SqlCeException e)
                    {
                        // Only the missing-table error leads to creating the table and retrying
                        // the delete; any other SqlCeException is rethrown.
                        if (e.HResult == -2147217865) // invalid object name
                        {
                            DataContext.Instance.CreateTable("Media", conn);
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                if (items != null)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        Byte[] itemBytes = (Byte[])items[i];

                        StringBuilder sbCreate = new StringBuilder();
                        sbCreate.Append("INSERT INTO tb_Media (Guid,Kind,OwnerGuid,Data) VALUES(");
                        sbCreate.Append(FormatSql.GuidToSql(Guid.NewGuid())); sbCreate.Append(",");
                        sbCreate.Append(kind); sbCreate.Append(",");
                        sbCreate.Append(FormatSql.GuidToSql(ownerGuid)); sbCreate.Append(",");
                        sbCreate.Append("@Data");
                        sbCreate.Append(")");

                        using( SqlCeCommand cmdCreate = new SqlCeCommand(sbCreate.ToString(), conn) )
                        {
                            if (itemBytes != null)
                            {
                                // Binds the bytes as an Image parameter sized to the array, so
                                // large blobs are not cut short.
                                cmdCreate.Parameters.Add("@Data", SqlDbType.Image, itemBytes.Length).Value = itemBytes;
                            }
                            else
                            {
                                cmdCreate.Parameters.Add("@Data", DBNull.Value);
                            }
                            cmdCreate.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        #endregion
    }
}
