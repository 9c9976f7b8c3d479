/*
 * Maps one equipment record between an in-memory object, the tb_Equipment table in a SQL Server CE
 * database and XML for sending. Save, Remove and the static lookups all work on the ArrayList that
 * DataContext.Instance.FetchEntity("Equipment") returns. Save and Remove edit that list in place,
 * so they use it as the shared cache. Hydrate reloads the full row from the database and Dehydrate
 * drops the bulky fields again. The Status bit flags decide what GetEquipmentsToSendXml puts out
 * in full or in short form. Methods that take a connection open a temporary one when given null.
 */
using System;
using System.Data.SqlServerCe;
using System.Collections;
using System.Text;

using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
	/// <summary>
	/// Sorting uses IComparable, so an ArrayList of these sorts by the same list title the user
	/// sees.
	/// </summary>
	public class Equipment : BasicEntity, IGuid, IComparable
	{
		// fields (DB) ============================================================

		private int			status;
		private Guid		guid;
		private	string		name;
		private	string		idNumber;
		private	string		alternateIdNumber;
		private	string		details;
		private	Guid		siteGuid;
		private Guid		typeGuid;
		private	double		rate;
		private	string		comments;
		private DateTime	createdDate;
		private DateTime	modifiedDate;
		private Guid		createdByGuid;

		// properties (DB) ========================================================

		public int Status
		{
			get { return status; }
			set { status = value; }
		}
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		public string IdNumber
		{
			get { return idNumber; }
			set { idNumber = value; }
		}
		public string AlternateIdNumber
		{
			get { return alternateIdNumber; }
			set { alternateIdNumber = value; }
		}
		public string Details
		{
			get { return details; }
			set { details = value; }
		}
		public Guid JobsiteGuid
		{
			get { return siteGuid; }
			set { siteGuid = value; }
		}
		public Guid EquipmentTypeGuid
		{
			get { return typeGuid; }
			set { typeGuid = value; }
		}
		public double Rate
		{
			get { return rate; }
			set { rate = value; }
		}
		public string Comments
		{
			get { return comments; }
			set { comments = value; }
		}
		public DateTime CreatedDate
		{
			get { return createdDate; }
			set { createdDate = value; }
		}
		public DateTime ModifiedDate
		{
			get { return modifiedDate; }
			set { modifiedDate = value; }
		}
		public Guid CreatedByGuid
		{
			get { return createdByGuid; }
			set { createdByGuid = value; }
		}

		// fields (local) =========================================================

		private int listImageIndex;

		// properties (local) =====================================================

		public int ListImageIndex
		{
			// Only kept in memory: Hydrate, Save and Insert never read or write it, and Clear
			// leaves it as it is.
			get { return listImageIndex; }
			set { listImageIndex = value; }
		}

		// constructor ----------------------------------------------------------

		public Equipment()
		{
			// Starts every new instance from the sentinel values set in Clear, so the ToXml checks
			// can tell which fields were never set.
			Clear();
		}

		// methods --------------------------------------------------------------

		public void Clear()
		{
			// Sentinels stand for "unset": null strings, Guid.Empty, DateTime.MinValue and NaN for
			// rate. ToXml leaves out any attribute or element still holding one of these.
			status				= 0;
			guid				= Guid.Empty;
			name				= null;
			idNumber			= null;
			alternateIdNumber	= null;
			details				= null;
			siteGuid			= Guid.Empty;
			typeGuid			= Guid.Empty;
			// NaN is used because 0 is a valid rate; ToXml tests for it with double.IsNaN, since
			// NaN never equals itself.
			rate				= double.NaN;
			comments			= null;
			createdDate			= DateTime.MinValue;
			modifiedDate		= DateTime.MinValue;
			createdByGuid		= Guid.Empty;
		}

		// drop the values that don't need to stay loaded
		public void Dehydrate()
		{
			// Keeps guid, status, name, idNumber, rate and the dates, which the titles, lookups
			// and send checks read. Save writes every column, so saving a dehydrated instance
			// would store these cleared values; call Hydrate first.
			alternateIdNumber	= null;
			details				= null;
			siteGuid			= Guid.Empty;
			typeGuid			= Guid.Empty;
			comments			= null;
		}

		// Hydrate: if conn is null, a connection is opened for this call
		public void Hydrate(SqlCeConnection conn)
		{
			// A null connection opens a temporary one and calls itself once with it. The same
			// pattern appears in Save and Remove.
			if (conn == null)
			{
				// no conn; open one for this call
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Hydrate(conn);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sql = new StringBuilder();
				// The reader indexes below follow this column order, not the order of the fields,
				// so a column added here must shift the matching reader[n].
				sql.Append("SELECT Status,IdNumber,Name,Details,JobsiteGuid,EquipmentTypeGuid,AlternateIdNumber,Rate,Comments,CreatedDate,ModifiedDate,CreatedByGuid"
					+ " FROM tb_Equipment WHERE Guid=");
				sql.Append(FormatSql.GuidToSql(guid));
				using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
				{
					SqlCeDataReader reader = cmd.ExecuteReader();
					// If no row has this guid, every field keeps its current value and no error is
					// raised.
					if (reader.Read())
					{
						this.Status					= FormatSql.Int32FromSql(reader[0]);
						this.IdNumber				= FormatSql.StringFromSql(reader[1]);
						this.Name					= FormatSql.StringFromSql(reader[2]);
						this.Details				= FormatSql.StringFromSql(reader[3]);
						this.JobsiteGuid			= FormatSql.GuidFromSql(reader[4]);
						this.EquipmentTypeGuid		= FormatSql.GuidFromSql(reader[5]);
						this.AlternateIdNumber		= FormatSql.StringFromSql(reader[6]);
						// A database null comes back as NaN here, the same sentinel that Clear
						// uses.
						this.Rate					= FormatSql.DoubleFromSql(reader[7], double.NaN);
						this.Comments				= FormatSql.StringFromSql(reader[8]);
						this.CreatedDate			= FormatSql.DateTimeFromSql(reader[9]);
						this.ModifiedDate			= FormatSql.DateTimeFromSql(reader[10]);
						this.CreatedByGuid			= FormatSql.GuidFromSql(reader[11]);
					}
					reader.Close();
				}
			}
		}

		// CRUD ===================================================================

		public static Equipment InsertNew(SqlCeConnection conn, string name, 
			string idNumber,	string alternateIdNumber, string details, 
			Guid jobsiteGuid,	Guid equipmentTypeGuid, double rate, 
			string comments,	Guid createdByGuid)
		{
			Equipment equipment		= new Equipment();
			// A new item counts as edited and not yet sent, so the next GetEquipmentsToSendXml
			// puts it out in full.
			equipment.Status		= EntityStatus.ReadWrite | EntityStatus.Edited;
			equipment.Guid			= Guid.NewGuid();
			equipment.Name			= name;
			equipment.IdNumber		= idNumber;
			equipment.AlternateIdNumber	= alternateIdNumber;
			equipment.Details		= details;
			equipment.JobsiteGuid	= jobsiteGuid;
			equipment.EquipmentTypeGuid = equipmentTypeGuid;
			equipment.Rate			= rate;
			equipment.Comments		= comments;
			// DateTime.UtcNow is read twice, so the two stamps can differ by a few ticks.
			equipment.CreatedDate	= DateTime.UtcNow;
			equipment.ModifiedDate	= DateTime.UtcNow;
			equipment.CreatedByGuid = createdByGuid;
			// don't worry about Media; it hasn't been set yet
			equipment.Save(conn);
			return equipment;
		}

		// Save: no need to handle Media (photos) - that's done seperately
		public void Save(SqlCeConnection conn)
		{
			// Save does not change ModifiedDate or Status; callers set them, for example with
			// SetEditedAndUnsent.
			if (conn == null)
			{
				// no conn; open one for this call
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Save(conn);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sql = new StringBuilder();
				// Every column is written from the fields, so any field left null or cleared
				// overwrites the stored value.
				sql.Append("UPDATE tb_Equipment SET ");
				sql.Append(string.Format("Status = {0},", status));
				sql.Append(string.Format("Name = {0},", FormatSql.StringToSql(name)));
				sql.Append(string.Format("IdNumber = {0},", FormatSql.StringToSql(idNumber)));
				sql.Append(string.Format("AlternateIdNumber = {0},", FormatSql.StringToSql(alternateIdNumber)));
				sql.Append(string.Format("Details = {0},", FormatSql.StringToSql(details)));
				sql.Append(string.Format("JobsiteGuid = {0},", FormatSql.GuidToSql(siteGuid)));
				sql.Append(string.Format("EquipmentTypeGuid = {0},", FormatSql.GuidToSql(typeGuid)));
				sql.Append(string.Format("Rate = {0},", FormatSql.DoubleToSql(rate)));
				sql.Append(string.Format("Comments = {0},", FormatSql.StringToSql(comments)));
				sql.Append(string.Format("CreatedDate = {0},", FormatSql.DateTimeToSql(createdDate)));
				sql.Append(string.Format("ModifiedDate = {0},", FormatSql.DateTimeToSql(modifiedDate)));
				sql.Append(string.Format("CreatedByGuid = {0}", FormatSql.GuidToSql(createdByGuid)));

				sql.Append(string.Format(" WHERE Guid = {0}", FormatSql.GuidToSql(guid)));

				using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
				{
					// Works as an upsert: if zero rows match the guid, the same object is
					// inserted, so Save serves both new and existing records.
					if (cmd.ExecuteNonQuery() == 0)
					{
						// Not found; insert
						this.Insert(conn);
					}
				}

				// add this to Instance cache
				ArrayList equipments = DataContext.Instance.FetchEntity("Equipment");
				// Puts this instance in place of the first cached entry with the same guid, or
				// appends it. Lookups then return this object rather than an older copy.
				bool found = false;
				for (int n = 0; n < equipments.Count; n++)
				{
					if (((Equipment)equipments[n]).Guid == this.guid)
					{
						equipments[n] = this;
						found = true;
						break;
					}
				}
				if (found == false)
					equipments.Add(this);
			}
		}

		private void Insert(SqlCeConnection conn)
		{
			StringBuilder sql = new StringBuilder();
			// The VALUES below are appended in this exact column order, which differs from the
			// UPDATE in Save; keep the two lists aligned when adding a column.
			sql.Append("INSERT INTO tb_Equipment(Status,Guid,IdNumber,Name,Details,JobsiteGuid,EquipmentTypeGuid,AlternateIdNumber,Rate,Comments,CreatedDate,ModifiedDate,CreatedByGuid) VALUES(");
			sql.Append(status);
			sql.Append(',');
			sql.Append(FormatSql.GuidToSql(guid));
			sql.Append(',');
			sql.Append(FormatSql.StringToSql(idNumber));
			sql.Append(',');
			sql.Append(FormatSql.StringToSql(name));
			sql.Append(',');
			sql.Append(FormatSql.StringToSql(details));
			sql.Append(',');
			sql.Append(FormatSql.GuidToSql(siteGuid));
			sql.Append(',');
			sql.Append(FormatSql.GuidToSql(typeGuid));
			sql.Append(',');
			sql.Append(FormatSql.StringToSql(alternateIdNumber));
			sql.Append(',');
			sql.Append(FormatSql.DoubleToSql(rate));
			sql.Append(',');
			sql.Append(FormatSql.StringToSql(comments));
			sql.Append(',');
			sql.Append(FormatSql.DateTimeToSql(createdDate));
			sql.Append(',');
			sql.Append(FormatSql.DateTimeToSql(modifiedDate));
			sql.Append(',');
			sql.Append(FormatSql.GuidToSql(createdByGuid));
			sql.Append(')');
			using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
			{
				cmd.ExecuteNonQuery();
			}
		}
			
		/// <summary>
		/// Deletes the row, drops the first cached entry with this guid, then clears its photos. A
		/// guid that is not present still runs all three steps without error.
		/// </summary>
		public static void Remove(SqlCeConnection conn, Guid guid)
		{
			if (conn == null)
			{
				// no conn; open one for this call
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Remove(conn, guid);
					conn.Close();
				}
			}
			else
			{
				// The guid is the only key, so at most the row with this guid is deleted.
				string sql = string.Format("DELETE FROM tb_Equipment WHERE Guid = {0}", 
					FormatSql.GuidToSql(guid));
								
				using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
				{
					cmd.ExecuteNonQuery();
				}

				// remove from Instance cached equipments
				ArrayList equipments = DataContext.Instance.FetchEntity("Equipment");
				// Stops after the first match, since Save keeps at most one cached entry per guid.
				for (int n = 0; n < equipments.Count; n++)
				{
					if (((Equipment)equipments[n]).Guid == guid)
					{
						equipments.RemoveAt(n);
						break;
					}
				}

				// remove the photos for all
				Media.Set(conn, null, guid, (int)MediaKind.Equipment);
			}
		}

		// BasicEntity ============================================================

		private string GetTitleInternal()
		{
			// EquipmentShow values 2 and 3 put the ID first, falling back to the name when the ID
			// is null. Any other value shows the name.
			if (DataContext.Instance.Settings.EquipmentShow == 3 ||
				DataContext.Instance.Settings.EquipmentShow == 2) 
			{
				// ID
				if (this.idNumber != null)
					return this.idNumber;
				// or name, if null
				else 
					return this.name;
			}
			// name
			else 
				return this.name;
		}
		/// <summary>
		/// Gives the other half of the pair. With 2 it is the name (only when an ID took the
		/// title), with 1 it is the ID, and with 0, 3 or any other value it is empty.
		/// </summary>
		private string GetSubtitleInternal()
		{
			// none
			if (DataContext.Instance.Settings.EquipmentShow == 3 ||     
				DataContext.Instance.Settings.EquipmentShow == 0)    
				return "";
			else
			{
				// name
				if (DataContext.Instance.Settings.EquipmentShow == 2)
				{
					if (this.idNumber != null)
						return this.name;
					else
						return "";
				}
				// ID
				else if (DataContext.Instance.Settings.EquipmentShow == 1)
				{
					if (this.idNumber != null)
						return this.idNumber;
					else
						return "";
				}
				else
					return "";
			}
		}
		// single
		public string TitleSingle
		{
			get
			{
				// Example: idNumber "A7", name "Pump". Setting 2 gives "A7 (Pump)", 1 gives "Pump
				// (A7)" and 3 gives "A7". With setting 2 and no ID, the title falls back to "Pump"
				// and the subtitle is empty.
				string title = Title;
				string subtitle	= Subtitle;
				if (subtitle.Length == 0)
					return title;
				else
					return string.Format("{0} ({1})", title, subtitle);
			}
		}
		public string Title
		{
			get
			{
				return GetTitleInternal();
			}
		}
		public string Subtitle
		{
			get
			{ 
				return this.GetSubtitleInternal();
			}
		}
		// list
		public string ListTitle
		{
			get
			{
				return GetTitleInternal();
			}
		}
		public string ListSubtitle
		{
			get
			{
				// An empty subtitle is shown as "(no ID)". With setting 0 or 3 that happens even
				// when the item has an ID.
				string sub = GetSubtitleInternal();
				if (sub.Length == 0)
					return "(no ID)";
				else
					return sub;
			}
		}

		// Lookup

		public static bool GuidExists(Guid guid)
		{
			// Checks only the cached list, not the database.
			ArrayList equipments = DataContext.Instance.FetchEntity("Equipment");
			for (int n = 0; n < equipments.Count; n++)
			{
				if (((Equipment)equipments[n]).Guid == guid)
					return true;
			}
			return false;
		}
		public static Guid GetGuidByName(string name)
		{
			// Matching ignores case by lowering both sides and returns the first match, or
			// Guid.Empty when none matches. name must not be null, and neither may any cached
			// Name.
			name = name.ToLower();
			ArrayList equipments = DataContext.Instance.FetchEntity("Equipment");
			for (int n = 0; n < equipments.Count; n++)
			{
				if (((Equipment)equipments[n]).Name.ToLower() == name)
				{
					return ((Equipment)equipments[n]).Guid;
				}
			}
			return Guid.Empty;
		}
		public static string GetNameByGuid(Guid guid)
		{
			ArrayList equipments = DataContext.Instance.FetchEntity("Equipment");
			for (int n = 0; n < equipments.Count; n++)
			{
				if (((Equipment)equipments[n]).Guid == guid)
				{
					return ((Equipment)equipments[n]).Name;
				}
			}
			return null;
		}
		public static Equipment Get(Guid guid)
		{
			// Guid.Empty never matches, so it returns null without scanning the cache.
			if (guid == Guid.Empty) return null;

			ArrayList equipments = DataContext.Instance.FetchEntity("Equipment");
			for (int n = 0; n < equipments.Count; n++)
			{
				if (((Equipment)equipments[n]).Guid == guid)
					return (Equipment)equipments[n];
			}
			return null;
		}
		/// <summary>
		/// Fetch an instance with the specified name value.  Null is returned if 
		/// not found.
		/// </summary>
		/// <returns>If equipment found, returns equipment.  Else returns null</returns>
		public static Equipment FetchWithName(string name)
		{
			if (name == null)
				return null;

			ArrayList equipments = DataContext.Instance.FetchEntity("Equipment");


			Equipment foundEquipment = null;
			foreach(Equipment equipment in equipments)
			{
				// Like GetGuidByName, this ignores case and takes the first match in cache order,
				// so duplicate names return the earlier entry.
				if (equipment.Name.ToLower() == name.ToLower())
				{
					foundEquipment = equipment;
					break;
				}
			}
			return foundEquipment;
		}
		
		// IComparable ============================================================

		public int CompareTo(object obj)
		{
			// Uses culture-sensitive string comparison of ListTitle. obj must be an Equipment, or
			// the cast throws.
			return ListTitle.CompareTo(((Equipment)obj).ListTitle);
		}

		// State ==================================================================

		public bool IsReadOnly()
		{
			// status holds EntityStatus bit flags; each check below tests one bit, so several can
			// be true at once.
			if ((status & EntityStatus.ReadOnly) != 0)
				return true;
			return false;
		}
		public bool IsSent()
		{
			if ((status & EntityStatus.Sent) != 0)
				return true;
			return false;
		}
		public bool IsEdited()
		{
			if ((this.status & EntityStatus.Edited) != 0)
				return true;
			return false;
		}
		public bool IsInLastSync()
		{
			if ((status & EntityStatus.InLastSync) != 0)
				return true;
			return false;
		}
		public bool IsDeactivated()
		{
			if ((Status & EntityStatus.Deactivated) != 0)
				return true;
			return false;
		}
		public void SetEditedAndUnsent()
		{
			// Replaces the whole flag set, so any Sent, InLastSync, ReadOnly or Deactivated bit is
			// cleared.
			status = EntityStatus.ReadWrite | EntityStatus.Edited;
		}

		// Xml ====================================================================

		public string ToXml()
		{
			// Reloads from the database on its own connection first, so fields dropped by
			// Dehydrate come back. Unsaved in-memory edits are overwritten when the row exists.
			Hydrate(null);
						
			StringBuilder sb = new StringBuilder();
			sb.Append(string.Format("<equip guid=\"{0}\"", guid));
			// Optional attributes appear only when the field differs from its Clear sentinel.
			if (createdDate != DateTime.MinValue)
				sb.Append(string.Format(" createdDate=\"{0}\"", FormatXml.FormatDateTime(createdDate)));
			if (modifiedDate != DateTime.MinValue)
				sb.Append(string.Format(" modifiedDate=\"{0}\"", FormatXml.FormatDateTime(modifiedDate)));
			if (createdByGuid != Guid.Empty)
				sb.Append(string.Format(" createdByGuid=\"{0}\"", createdByGuid));
			if (!double.IsNaN(rate))
				sb.Append(string.Format(" rate=\"{0}\"", rate.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			sb.Append(">");
			sb.Append(string.Format("<name>{0}</name>", FormatXml.EncodeValue(name)));
			if (idNumber != null)
				sb.Append("<number>" + FormatXml.EncodeValue(idNumber) + "</number>");
			if (details != null)
				sb.Append("<description>" + FormatXml.EncodeValue(details) + "</description>");
			if (comments != null)
				sb.Append("<comment>" + FormatXml.EncodeValue(comments) + "</comment>");
			if (siteGuid != Guid.Empty)
				sb.Append("<siteGuid>" + siteGuid + "</siteGuid>");
			if (typeGuid != Guid.Empty)
				sb.Append(string.Format("<type guid=\"{0}\"></type>", typeGuid));
			if (alternateIdNumber != null)
				sb.Append("<alternateID>" + FormatXml.EncodeValue(alternateIdNumber) + "</alternateID>");

			// Each entry is cast to a byte array and written as Base64 text, always labelled
			// image/png.
			ArrayList list = Media.Get(null, this.guid, (int)MediaKind.Equipment);
			if (list != null && list.Count > 0)
			{
				sb.Append("<photos>");
				for (int n = 0; n < list.Count; n++)
				{
					sb.Append("<photo mimeType=\"image/png\">");
					sb.Append(Convert.ToBase64String((byte[])list[n]));
					sb.Append("</photo>");
				}
				sb.Append("</photos>");
			}
			
			sb.Append("</equip>");
			return sb.ToString();
		}
		/// <summary>
		/// Skips Hydrate and uses only guid and name, so it works on a dehydrated instance and
		/// needs no database access.
		/// </summary>
		public string ToMinimalXml()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<equip guid=\"" + this.guid + "\">");
			sb.Append(string.Format("<name>{0}</name>", FormatXml.EncodeValue(name)));
			sb.Append("</equip>");
			return sb.ToString();
		}

		public static string GetEquipmentsToSendXml(ArrayList entityGuidsUsed, ref int fullEquipmentCount)
		{
			StringBuilder xml = new StringBuilder();
			
			ArrayList equipments = DataContext.Instance.FetchEntity("Equipment");
			for(int i = 0; i < equipments.Count; i++)
			{
				Equipment equipment = (Equipment)equipments[i];

				// First pass: every cached item that is edited and not yet sent goes out in full,
				// whether or not the caller listed its guid.
				if (equipment.IsEdited() && !equipment.IsSent())
				{
					// we are sending the whole item
					xml.Append(equipment.ToXml());
					// Removes the first occurrence from the caller's list, comparing boxed Guids
					// by value. The second pass then skips it, and a guid listed twice still gets
					// one minimal entry. Example: two edited unsent items and a list holding one
					// of them plus one other guid give two full entries, one minimal entry and
					// fullEquipmentCount raised by 2.
					entityGuidsUsed.Remove(equipment.Guid);
					fullEquipmentCount++;
				}
			}

			// add the remaining minimal equipment for reference later
			for (int i = 0; i < entityGuidsUsed.Count; i++)
			{
				// Second pass: each guid left in the list gets a short name-only reference.
				Guid entityGuid = (Guid)entityGuidsUsed[i];
				Equipment equipment = (Equipment)DataContext.Instance.FetchEntityWithGuid("Equipment", entityGuid);
				if (equipment == null)
				{
					// A guid with no cached equipment is logged and skipped, so the rest of the
					// document is still built.
					LogFile.Instance.AddError("Equipment.EquipmentsToSendXml: Failed to find: " + entityGuid);
					continue;
				}
				xml.Append(equipment.ToMinimalXml());
			}

			// Returns null instead of an empty wrapper when nothing was put out, so callers can
			// leave the whole element out.
			if (xml.Length > 0)
			{
				StringBuilder top = new StringBuilder();
                top.Append("<equipment schemaID=\"100\">");
				top.Append(xml.ToString());
				top.Append("</equipment>");
				return top.ToString();
			}
			else
				return null;
		}
	}
}
