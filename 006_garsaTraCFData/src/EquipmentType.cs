/*
 * Reads and writes rows of tb_EquipmentType through SQL text built with FormatSql. Each public
 * method takes an optional connection. When it is null, the method opens one from
 * DataContext.Instance.ConnectionString, calls itself with that connection and closes it, so
 * callers can run several calls on one open connection. Set replaces a row by deleting it and
 * inserting it again. removeUnusedTypes prunes types that no equipment row refers to.
 */
using System;
using System.Text;
using System.Data.SqlServerCe;
using System.Collections;

namespace garsaTra.CF.Data
{
	public class EquipmentType : IGuid
	{
		public EquipmentType()
		{
			Guid = System.Guid.Empty;
			Name = null;
		}

		public System.Guid Guid { get; set; }
		public String Name { get; set; }

		public static EquipmentType Get(SqlCeConnection conn, System.Guid typeGuid)
		{
			// Stays null when no row matches typeGuid, so callers of Get must handle a null
			// result.
			EquipmentType et = null;

			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					et = Get(conn, typeGuid);
					conn.Close();
				}
			}
			else
			{
				String s = String.Format("SELECT Name FROM tb_EquipmentType WHERE Guid = {0}"
								, FormatSql.GuidToSql(typeGuid));

				using (SqlCeCommand cmd = new SqlCeCommand(s, conn))
				{
					SqlCeDataReader reader = cmd.ExecuteReader();

					if (reader.Read())
					{
						et = new EquipmentType();
						et.Guid = typeGuid;
						et.Name
							= FormatSql.StringFromSql(reader[0]);
					}

					reader.Close();
				}
			}

			return et;
		}

		public static ArrayList GetAll(SqlCeConnection conn)
		{
			ArrayList entities = new ArrayList();

			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					entities = GetAll(conn);
					conn.Close();
				}
			}
			else
			{
				// No filter, so every equipment type row becomes one entry in the returned list,
				// in whatever order the table yields.
				String s = String.Format("SELECT Guid, Name FROM tb_EquipmentType");

				using (SqlCeCommand cmd = new SqlCeCommand(s, conn))
				{
					SqlCeDataReader reader = cmd.ExecuteReader();

					while (reader.Read())
					{
						EquipmentType et = new EquipmentType();

						et.Guid
							= FormatSql.GuidFromSql(reader[0]);

						et.Name
							= FormatSql.StringFromSql(reader[1]);

						entities.Add(et);

					}

					reader.Close();
				}
			}

			return entities;
		}

		public static void Set(SqlCeConnection conn, EquipmentType equipmentType)
		{
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Set(conn, equipmentType);
					conn.Close();
				}
			}
			else if (equipmentType != null)
			{
				// Reached only for a non-null equipmentType; a null one falls through both
				// branches and nothing is written.
				StringBuilder sb;

				//delete any rows
				String s = String.Format("DELETE FROM tb_EquipmentType WHERE Guid = {0}"
						 , FormatSql.GuidToSql(equipmentType.Guid));

				// Deleting first makes the insert act as a replace, so calling Set twice for one
				// Guid leaves a single row. For Guid.Empty the filter becomes Guid = NULL, which
				// matches no row.
				using (SqlCeCommand cmd = new SqlCeCommand(s, conn))
				{
					cmd.ExecuteNonQuery();
				}

				sb = new StringBuilder();
				sb.Append("INSERT INTO tb_EquipmentType(Status,Guid,Name) VALUES(");
				// The stored Status is reset on every Set, so any flags the replaced row carried
				// are lost.
				sb.Append(EntityStatus.NeverBeenSentOrEdited);//never been sent
				sb.Append(",");
				sb.Append(FormatSql.GuidToSql(equipmentType.Guid));
				sb.Append(",");
				sb.Append(FormatSql.StringToSql(equipmentType.Name));
				sb.Append(")");

				using (SqlCeCommand cmd = new SqlCeCommand(sb.ToString(), conn))
				{
					cmd.ExecuteNonQuery();
				}
			}
		}

		//not really a but part of EquipmentType but we need to do it
		public static void removeUnusedTypes(SqlCeConnection conn)
		{
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					removeUnusedTypes(conn);
					conn.Close();
				}
			}
			else
			{
				String s;
				// Removes every type whose Guid appears in no tb_Equipment.EquipmentTypeGuid;
				// types still referenced by equipment are kept.
				s = "DELETE FROM tb_EquipmentType WHERE NOT EXISTS(SELECT 1 FROM tb_Equipment WHERE tb_EquipmentType.Guid = tb_Equipment.EquipmentTypeGuid)";

				using (SqlCeCommand cmd = new SqlCeCommand(s, conn))
				{
					cmd.ExecuteNonQuery();
				}

			}
		}

	}
}
