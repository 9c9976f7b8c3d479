/*
 * Models a note tied to an employee, jobsite, activity or equipment entity, chosen by Kind and
 * AssocGuid. It persists the note in tb_FieldNote and keeps DataContext's cached "FieldNote" list
 * in step with inserts, updates and deletes. Add, Update and Remove run their SQL and then edit
 * that cached list, while Get and GuidHasFieldNotes read only the cache, not the table. Status
 * holds EntityStatus bit flags tested by the Is methods. GetFieldNotesToSendXml walks the cache
 * for unsent notes, serialises each through ToXml and GetContentXml, and records which associated
 * entities they reference.
 */
using System;
using System.Text;
using System.Data.SqlServerCe;
using System.Collections;

namespace garsaTra.CF.Data
{
	public class FieldNote : IComparable, IGuid
	{
		public int Status { get; set; }
		public Guid Guid { get; set; }
		public Guid AssocGuid { get; set; }
		public Int16 Kind { get; set; }
		public String Comments { get; set; }
		public String Location { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime ModifiedDate { get; set; }
		public DateTime CreatedDateLocal { get; set; }
		public Guid CreatedByGuid { get; set; }

		public String ListTitle { get { return this.Comments; } }

		public String ListSubtitle
		{
			get
			{
				return garsaTra.CF.Util.DateTimeHelper.NiceDateTime(this.CreatedDateLocal);
			}
		}

		public String ListDetail1
		{
			get
			{
				return this.GetAssocEntityName();
			}
		}

		/// <summary>
		/// Picks the list icon by sent state: 1 when the Sent flag is set, otherwise 0.
		/// </summary>
		public int ListImageIndex
		{
			get
			{
				if (this.IsSent())
				{
					return 1;
				}

				return 0;
			}
		}

		/// <summary>
		/// Falls back to a placeholder naming the kind when the associated entity cannot be
		/// fetched. Returns null for a Kind outside the four handled ones, such as the default -1.
		/// </summary>
		public String GetAssocEntityName()
		{
			BasicEntity be = this.GetAssocEntity();

			if (be != null)
			{
				return be.TitleSingle;
			}

			switch (this.Kind)
			{
				case (Int16)FieldNoteKind.Employee:
					return "(employee not known)";

				case (Int16)FieldNoteKind.Jobsite:
					return "(jobsite not known)";

				case (Int16)FieldNoteKind.Activity:
					return "(activity not known)";

				case (Int16)FieldNoteKind.Equipment:
					return "(equipment not known)";

				default:
					return null;
			}
		}

		/// <summary>
		/// Kind selects which entity name is passed to FetchEntityWithGuid. Any other Kind leaves
		/// the result null without a lookup.
		/// </summary>
		public BasicEntity GetAssocEntity()
		{
			BasicEntity be = null;

			switch (this.Kind)
			{
				case (Int16)FieldNoteKind.Employee:
					be = (Employee)DataContext.Instance.FetchEntityWithGuid("Employee", this.AssocGuid);
					break;

				case (Int16)FieldNoteKind.Jobsite:
					be = (Jobsite)DataContext.Instance.FetchEntityWithGuid("Jobsite", this.AssocGuid);
					break;

				case (Int16)FieldNoteKind.Activity:
					be = (Activity)DataContext.Instance.FetchEntityWithGuid("Activity", this.AssocGuid);
					break;

				case (Int16)FieldNoteKind.Equipment:
					be = (Equipment)DataContext.Instance.FetchEntityWithGuid("Equipment", this.AssocGuid);
					break;
			}

			return be;
		}

		public FieldNote()
		{
			this.Status = EntityStatus.NeverBeenSentOrEdited;
			this.Guid = Guid.Empty;
			this.AssocGuid = Guid.Empty;
			// The default -1 is also what Int16FromSql yields for a NULL Kind column.
			this.Kind = -1;
			this.Comments = null;
			this.Location = null;
			// MinValue dates are written as SQL NULL by DateTimeToSql and are left out of the sync
			// XML attributes.
			this.CreatedDate = DateTime.MinValue;
			this.ModifiedDate = DateTime.MinValue;
			this.CreatedDateLocal = DateTime.MinValue;
			this.CreatedByGuid = Guid.Empty;
		}

		/// <summary>
		/// Builds a note with a fresh Guid, UTC created and modified times, and a local creation
		/// time. It stores the note through Add, which also caches it, and then marks the
		/// associated entity read-only through DataContext. A note whose entity cannot be fetched
		/// is still inserted.
		/// </summary>
		public static FieldNote InsertNew(SqlCeConnection conn,
					Guid createdByGuid, Guid assocGuid, Int16 kind, String comments, String location)
		{
			FieldNote fn = new FieldNote();

			fn.Guid = System.Guid.NewGuid();
			fn.Status = EntityStatus.NeverBeenSentOrEdited;
			fn.CreatedDate = DateTime.UtcNow;
			fn.ModifiedDate = DateTime.UtcNow;
			fn.CreatedDateLocal = DateTime.Now;
			fn.CreatedByGuid = createdByGuid;
			fn.AssocGuid = assocGuid;
			fn.Kind = kind;
			fn.Comments = comments;
			fn.Location = location;

			FieldNote.Add(conn, fn);

			BasicEntity be = fn.GetAssocEntity();
			if (be != null)
			{
				DataContext.Instance.SetBasicEntityAsReadOnly(conn, be);
			}

			return fn;
		}

		public static void Add(SqlCeConnection conn, FieldNote fieldNote)
		{
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Add(conn, fieldNote);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("INSERT INTO tb_FieldNote(Status,Guid,CreatedDate,ModifiedDate,CreatedDateLocal,CreatedByGuid");
				sb.Append(",AssocGuid,Kind,Comments,Location) VALUES (");
				// The row is stored with Status Edited whatever fieldNote.Status holds; the
				// object's own Status property is not written here.
				sb.Append(EntityStatus.Edited);//Status
				sb.Append(",");
				sb.Append(FormatSql.GuidToSql(fieldNote.Guid));
				sb.Append(",");
				sb.Append(FormatSql.DateTimeToSql(fieldNote.CreatedDate));
				sb.Append(",");
				sb.Append(FormatSql.DateTimeToSql(fieldNote.ModifiedDate));
				sb.Append(",");
				sb.Append(FormatSql.DateTimeToSql(fieldNote.CreatedDateLocal));
				sb.Append(",");
				sb.Append(FormatSql.GuidToSql(fieldNote.CreatedByGuid));
				sb.Append(",");
				sb.Append(FormatSql.GuidToSql(fieldNote.AssocGuid));
				sb.Append(",");
				sb.Append(fieldNote.Kind);
				sb.Append(",");
				sb.Append(FormatSql.StringToSql(fieldNote.Comments));
				sb.Append(",");
				sb.Append(FormatSql.StringToSql(fieldNote.Location));
				sb.Append(")");

				using (SqlCeCommand cmd = new SqlCeCommand(sb.ToString(), conn))
				{
					cmd.ExecuteNonQuery();
				}

				// put in the cache
				ArrayList fieldNotes = DataContext.Instance.FetchEntity("FieldNote");
				// The same object is appended, not a copy, so later changes to that instance are
				// visible through Get.
				fieldNotes.Add(fieldNote);
			}
		}

		public static void Update(SqlCeConnection conn, FieldNote fieldNote)
		{
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Update(conn, fieldNote);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sb = new StringBuilder();

				sb.Append("UPDATE tb_FieldNote SET ");
				// ORing keeps any flags already set and adds Edited; for example Sent | ReadOnly
				// becomes Sent | ReadOnly | Edited. The combined value goes only to the row, and
				// fieldNote.Status in memory is unchanged.
				sb.Append(String.Format("Status = {0},", fieldNote.Status | EntityStatus.Edited));
				sb.Append(String.Format("CreatedDate = {0},"
						, FormatSql.DateTimeToSql(fieldNote.CreatedDate)));
				sb.Append(String.Format("ModifiedDate = {0},"
						, FormatSql.DateTimeToSql(fieldNote.ModifiedDate)));
				sb.Append(String.Format("CreatedDateLocal = {0},"
						, FormatSql.DateTimeToSql(fieldNote.CreatedDateLocal)));
				sb.Append(String.Format("CreatedByGuid = {0},"
						, FormatSql.GuidToSql(fieldNote.CreatedByGuid)));
				sb.Append(String.Format("AssocGuid = {0},"
						, FormatSql.GuidToSql(fieldNote.AssocGuid)));
				sb.Append(String.Format("Kind = {0},"
						, fieldNote.Kind));
				sb.Append(String.Format("Comments = {0},"
						, FormatSql.StringToSql(fieldNote.Comments)));
				sb.Append(String.Format("Location = {0}"
						, FormatSql.StringToSql(fieldNote.Location)));

				sb.Append(String.Format(" WHERE Guid = {0}"
						, FormatSql.GuidToSql(fieldNote.Guid)));

				using (SqlCeCommand cmd = new SqlCeCommand(sb.ToString(), conn))
				{
					cmd.ExecuteNonQuery();
				}

				//put into cache
				ArrayList fieldNotes = DataContext.Instance.FetchEntity("FieldNote");
				// Replaces only the first cached note with the same Guid. When none is cached, the
				// list is left unchanged and the update exists only in the table.
				for (int i = 0; i < fieldNotes.Count; i++)
				{
					if (((FieldNote)fieldNotes[i]).Guid == fieldNote.Guid)
					{
						fieldNotes[i] = fieldNote;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Fills this instance from its row, found by the Guid already set, on a connection of its
		/// own. When no row matches, every field keeps its current value. The cache is not touched.
		/// </summary>
		public void Hydrate()
		{
			using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
			{
				conn.Open();

				StringBuilder sb = new StringBuilder();
				sb.Append("SELECT Status,CreatedDate,ModifiedDate,CreatedDateLocal,CreatedByGuid,AssocGuid");
				sb.Append(",Kind,Comments,Location FROM tb_FieldNote");
				sb.Append(String.Format(" WHERE Guid = {0}",
						FormatSql.GuidToSql(this.Guid)));

				using (SqlCeCommand cmd = new SqlCeCommand(sb.ToString(), conn))
				{
					SqlCeDataReader reader = cmd.ExecuteReader();

					while (reader.Read())
					{
						// The column order in the SELECT fixes these reader indexes, so adding or
						// moving a column means renumbering them.
						this.Status = FormatSql.Int32FromSql(reader[0]);
						this.CreatedDate = FormatSql.DateTimeFromSql(reader[1]);
						this.ModifiedDate = FormatSql.DateTimeFromSql(reader[2]);
						this.CreatedDateLocal = FormatSql.DateTimeFromSql(reader[3]);
						this.CreatedByGuid = FormatSql.GuidFromSql(reader[4]);
						this.AssocGuid = FormatSql.GuidFromSql(reader[5]);
						this.Kind = FormatSql.Int16FromSql(reader[6]);
						this.Comments = FormatSql.StringFromSql(reader[7]);
						this.Location = FormatSql.StringFromSql(reader[8]);
					}
				}

				conn.Close();
			}
		}

		public static void Remove(SqlCeConnection conn, Guid guid)
		{
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Remove(conn, guid);
					conn.Close();
				}
			}
			else
			{
				String s = String.Format("DELETE FROM tb_FieldNote WHERE Guid = {0}"
						 , FormatSql.GuidToSql(guid));

				using (SqlCeCommand cmd = new SqlCeCommand(s, conn))
				{
					cmd.ExecuteNonQuery();
				}

				// Runs on the same connection right after the row delete, passing null content for
				// this note's attachment kind, keyed by the note's Guid.
				Media.Set(conn, null, guid, (short)MediaKind.FieldNoteAttachment);

				// remove it from the cache
				ArrayList fieldNotes = DataContext.Instance.FetchEntity("FieldNote");
				// Removes only the first matching cached note and stops at once, so RemoveAt never
				// shifts an index the loop still uses.
				for (int i = 0; i < fieldNotes.Count; i++)
				{
					if (((FieldNote)fieldNotes[i]).Guid == guid)
					{
						fieldNotes.RemoveAt(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Empties the table and then the cached list. Unlike Remove, it makes no Media.Set call
		/// for attachments.
		/// </summary>
		public static void RemoveAll()
		{
			using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
			{
				using (SqlCeCommand cmd = new SqlCeCommand("DELETE FROM tb_FieldNote", conn))
				{
					conn.Open();
					cmd.ExecuteNonQuery();
					conn.Close();
				}
			}

			//remove it from the cache
			ArrayList fieldNotes = DataContext.Instance.FetchEntity("FieldNote");
			fieldNotes.Clear();
		}

		/// <summary>
		/// Compares obj to this rather than this to obj, which reverses the order: sorting puts the
		/// newest CreatedDateLocal first. For notes created at 09:00 and 10:00, the 10:00 note
		/// sorts before the other.
		/// </summary>
		public int CompareTo(Object obj)
		{
			return ((FieldNote)obj).CreatedDateLocal.CompareTo(this.CreatedDateLocal);
		}

		/// <summary>
		/// Looks only in the cache and returns null for a note not held there, even if its row
		/// exists.
		/// </summary>
		public static FieldNote Get(Guid guid)
		{
			//hydrate from cache
			ArrayList fieldNotes = DataContext.Instance.FetchEntity("FieldNote");
			for (int i = 0; i < fieldNotes.Count; i++)
			{
				if (((FieldNote)fieldNotes[i]).Guid == guid)
				{
					return (FieldNote)fieldNotes[i];
				}
			}

			return null;
		}

		//does a particuar guid have field notes
		public static bool GuidHasFieldNotes(Guid guid)
		{
			// Matches on AssocGuid alone, without checking Kind, and answers from the cached notes
			// only.
			ArrayList fieldNotes = DataContext.Instance.FetchEntity("FieldNote");
			for (int i = 0; i < fieldNotes.Count; i++)
			{
				FieldNote fieldNote = (FieldNote)fieldNotes[i];
				if (fieldNote.AssocGuid == guid)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Status is a bit set, so each Is method tests one flag and ignores the others.
		/// </summary>
		public bool IsReadOnly()
		{
			if ((this.Status & EntityStatus.ReadOnly) != 0)
			{
				return true;
			}

			return false;
		}

		public bool IsSent()
		{
			if ((this.Status & EntityStatus.Sent) != 0)
			{
				return true;
			}

			return false;
		}

		public bool IsEdited()
		{
			if ((this.Status & EntityStatus.Edited) != 0)
			{
				return true;
			}

			return false;
		}

		public bool IsInLastSync()
		{
			if ((this.Status & EntityStatus.InLastSync) != 0)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Maps Kind to the type attribute of the sync XML. Activity is sent as "costCode", and any
		/// other value, including the default -1, is sent as "general".
		/// </summary>
		private String GetNameOfKind(int kind)
		{

			switch (kind)
			{

				case (int)FieldNoteKind.Employee:
					return "employee";

				case (int)FieldNoteKind.Jobsite:
					return "jobsite";

				case (int)FieldNoteKind.Activity:
					return "costCode";

				case (int)FieldNoteKind.Equipment:
					return "equipment";

				default:
					return "general";

			}

		}

		//for sync
		public StringBuilder GetContentXml(Guid guid)
		{
			// Writes the passed guid instead of this.Guid so ToXml can emit copies of one note
			// under fresh ids. The fieldNote element is left open, and callers must append any
			// blobs and then </fieldNote>.
			StringBuilder sb = new StringBuilder();

			sb.Append(String.Format("<fieldNote guid=\"{0}\"", guid));
			sb.Append(String.Format(" assocGuid=\"{0}\"", this.AssocGuid));

			// Unset dates are omitted as attributes instead of being written as MinValue.
			if (this.CreatedDate != DateTime.MinValue)
			{
				sb.Append(String.Format(" createdDate=\"{0}\"",
					 garsaTra.CF.Util.FormatXml.FormatDateTime(this.CreatedDate)));
			}

			if (this.CreatedDateLocal != DateTime.MinValue)
			{
				sb.Append(String.Format(" localCreatedDate=\"{0}\"",
						garsaTra.CF.Util.FormatXml.FormatDateTime(this.CreatedDateLocal)));
			}

			sb.Append(String.Format(" createdByGuid=\"{0}\"", this.CreatedByGuid));
			sb.Append(String.Format(" type=\"{0}\"", this.GetNameOfKind(this.Kind)));

			sb.Append(">");

			//required
			sb.Append("<comment>");
			sb.Append(garsaTra.CF.Util.FormatXml.EncodeValue(this.Comments));
			sb.Append("</comment>");

			if (!String.IsNullOrEmpty(this.Location))
			{
				// Location is appended as-is, without EncodeValue, right after the comment
				// element.
				sb.Append(this.Location);
			}

			return sb;
		}

		/// <summary>
		/// With no attachments, returns one element under the note's own Guid. With attachments,
		/// returns one element per attachment, each under a new random Guid and carrying the same
		/// content plus that attachment as one base64 blob. Three attachments give three elements,
		/// and none of them uses this.Guid.
		/// </summary>
		public String ToXml()
		{
			ArrayList mediaItems = Media.Get(null, this.Guid, (int)MediaKind.FieldNoteAttachment);

			if (mediaItems == null || mediaItems.Count == 0)
			{
				StringBuilder output = this.GetContentXml(this.Guid);
				output.Append("</fieldNote>");

				return output.ToString();

			}
			else
			{
				StringBuilder sb = new StringBuilder();
				if (mediaItems != null && mediaItems.Count > 0)
				{
					for (int i = 0; i < mediaItems.Count; i++)
					{
						Byte[] bytes = (Byte[])mediaItems[i];

						sb.Append(GetContentXml(System.Guid.NewGuid()));
						// Every blob is labelled image/png, whatever its bytes hold.
						sb.Append("<blobs><blob mimeType=\"image/png\">");
						sb.Append(Convert.ToBase64String(bytes));
						sb.Append("</blob></blobs>");
						sb.Append("</fieldNote>");
					}
				}

				return sb.ToString();
			}
		}

		public static String GetFieldNotesToSendXml(ArrayList employeeGuidsUsed,
					ArrayList jobsiteGuidsUsed,
					ArrayList activityGuidsUsed,
					ArrayList equipmentGuidsUsed,
					out int count)
		{

			count = 0;

			StringBuilder sb = new StringBuilder();

			ArrayList fieldNotes = DataContext.Instance.FetchEntity("FieldNote");
			for (int i = 0; i < fieldNotes.Count; i++)
			{
				FieldNote fieldNote = (FieldNote)fieldNotes[i];

				if (fieldNote.IsSent())
				{
					continue;
				}

				sb.Append(fieldNote.ToXml());
				// count rises once per unsent note, not once per element, so a note with three
				// attachments adds three fieldNote elements but only 1 to count.
				count++;

				// Records each distinct AssocGuid in the caller's list for its kind. Those lists
				// must be non-null for every kind present, and notes of other kinds add nothing.
				switch (fieldNote.Kind)
				{

					case (Int16)FieldNoteKind.Employee:
						if (!employeeGuidsUsed.Contains(fieldNote.AssocGuid))
						{
							employeeGuidsUsed.Add(fieldNote.AssocGuid);
						}
						break;

					case (Int16)FieldNoteKind.Jobsite:
						if (!jobsiteGuidsUsed.Contains(fieldNote.AssocGuid))
						{
							jobsiteGuidsUsed.Add(fieldNote.AssocGuid);
						}
						break;

					case (Int16)FieldNoteKind.Activity:
						if (!activityGuidsUsed.Contains(fieldNote.AssocGuid))
						{
							activityGuidsUsed.Add(fieldNote.AssocGuid);
						}
						break;

					case (Int16)FieldNoteKind.Equipment:
						if (!equipmentGuidsUsed.Contains(fieldNote.AssocGuid))
						{
							equipmentGuidsUsed.Add(fieldNote.AssocGuid);
						}
						break;
				}
			}

			// Returns null instead of an empty wrapper when every cached note is already sent or
			// the cache is empty.
			if (sb.Length > 0)
			{
				StringBuilder output = new StringBuilder();
				output.Append("<fieldNotes schemaID=\"100\">");
				output.Append(sb.ToString());
				output.Append("</fieldNotes>");

				return output.ToString();
			}
			else
			{
				return null;
			}
		}
	}
}
