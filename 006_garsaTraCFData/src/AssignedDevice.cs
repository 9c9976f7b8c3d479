/*
 * Models a device assigned to an entity, stores it in the tb_AssignedDevice table of a SQL Server
 * CE database, and turns edited, unsent assignments into XML. Every database method takes an
 * optional connection. When it is null, the method opens one from DataContext's connection string,
 * calls itself with it, and closes it. Otherwise the method builds an SQL string with FormatSql
 * and runs it. Get reads an entity's rows, Set deletes them and reinserts a list through Add, and
 * EraseOld keeps one assignment per serial number for display. The status bits decide which
 * assignments AddAssignedDevicesToSend writes out.
 */
using System;
using System.Collections;
using System.Text;
using System.Data.SqlServerCe;

using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
	/// <summary>
	/// Instances sort by SerialNumber through CompareTo. A ReturnedDate of DateTime.MinValue means
	/// the device is still assigned, and Subtitle, HasActiveAssignment and ToXml all read it that
	/// way.
	/// </summary>
	public class AssignedDevice : IGuid, IComparable
	{
		/// <summary>
		/// Values of Type: 1 is a job clock at a site (written as "clock"), 2 a keytab of an activity.
		/// </summary>
		public static class ASSIGNMENT_TYPE
		{
			public const int JOB_CLOCK = 1;
			/// <summary>
			/// JOBSITE holds the same value as JOB_CLOCK, so a Type of 1 matches either constant.
			/// </summary>
			public const int JOBSITE = JOB_CLOCK;
		}

		/// <summary>
		/// Bit flags read by the status methods below: 1 means sent, 2 read-only and 4 edited. For
		/// example, a status of 5 is both sent and edited.
		/// </summary>
		private int status;
		private short type;
		private Guid guid;
		private String serialNumber;
		private Guid entityGuid;
		private Guid activityGuid;
		private DateTime issuedDate;
		private DateTime returnedDate;

		public int Status
		{
			get { return status;}
			set { status = value;}
		}

		public short Type
		{
			get { return type;}
			set { type = value;}
		}

		public Guid Guid
		{
			get { return guid;}
			set { guid = value;}
		}

		public String SerialNumber
		{
			get { return serialNumber;}
			set { serialNumber = value;}
		}

		public Guid EntityGuid
		{
			get { return entityGuid;}
			set { entityGuid = value;}
		}

		public Guid ActivityGuid
		{
			get { return activityGuid;}
			set { activityGuid = value;}
		}

		public DateTime IssuedDate
		{
			get { return issuedDate;}
			set { issuedDate = value;}
		}

		public DateTime ReturnedDate
		{
			get { return returnedDate;}
			set { returnedDate = value;}
		}

		#region IListable members
		public string Title
		{
			get
			{
				// Type 2 shows the activity's title, or "Out" for the clock-out Guid, or "(not
				// known)" when Activity.Get finds nothing. Every other type shows the serial, so
				// "A17" becomes "#A17".
				if (this.Type == 2)
				{
					if(this.ActivityGuid == Constants.GUID_CLOCK_OUT)
					{
						return "Out";
					}
					Activity act = Activity.Get(this.ActivityGuid);
					if(act == null)
					{
						return "(not known)";
					}
					return act.TitleSingle;
				}
				return String.Format("#{0}", SerialNumber);
			}
		}

		public string Subtitle
		{
			get
			{
				// A MinValue return date means the device has not been returned, so only the issue
				// time is shown.
				if(this.returnedDate == DateTime.MinValue)
				{
					return String.Format("Active, assigned at {0}",
						DateTimeHelper.NiceDateTime(this.issuedDate));
				}
				return String.Format("From {0} to {1}",
					DateTimeHelper.NiceDateTime(this.issuedDate),
					DateTimeHelper.NiceDateTime(this.returnedDate));
			}
		}

		public string TitleSingle
		{
			get
			{
				return this.Title;
			}
		}
		#endregion

		#region IListItem members
		public string ListTitle
		{
			get { return this.Title;}
		}

		public string ListSubtitle
		{
			get { return this.Subtitle;}
		}

		public string ListDetail1
		{
			get { return String.Format("#{0}", this.SerialNumber);}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// MinValue dates stand for "not set", and an unset ReturnedDate marks the assignment as
		/// active.
		/// </summary>
		public AssignedDevice()
		{
			status = 0;
			type = 0;
			guid = Guid.Empty;
			serialNumber = null;
			entityGuid = Guid.Empty;
			activityGuid = Guid.Empty;
			issuedDate = DateTime.MinValue;
			returnedDate = DateTime.MinValue;
		}
		#endregion


		#region Static methods

		public static int GetCount(SqlCeConnection conn, Guid entityGuid)
		{
			int numAssigned = 0;
			// With no connection, a temporary one is opened and the method recurses once, which
			// takes the else branch. The other methods below use the same pattern.
			if(null == conn)
			{
				using(conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					numAssigned = AssignedDevice.GetCount(conn, entityGuid);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("SELECT COUNT(*) FROM tb_AssignedDevice WHERE EntityGuid = " + FormatSql.GuidToSql(entityGuid));
				SqlCeCommand cmd;
				using(cmd = new SqlCeCommand(sb.ToString(), conn))
				{
					// COUNT(*) always yields one Int32 row, so the result is 0 when the entity has
					// no assignments.
					numAssigned = (Int32)cmd.ExecuteScalar();
				}
			}
			return numAssigned;
		}

		/// <summary>
		/// Returns Guid.Empty when no row matches. A row matches on serial and type, with an issue
		/// date strictly before dt and no returned date. If several rows match, ExecuteScalar takes
		/// the first column of the first row.
		/// </summary>
		public static Guid FindActiveAssignedDeviceEntityGuidForSerial(SqlCeConnection conn, string serialNumber, DateTime dt, int type)
		{
			Guid guidEntity = Guid.Empty;
			if(null == conn)
			{
				using(conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					guidEntity = AssignedDevice.FindActiveAssignedDeviceEntityGuidForSerial(conn, serialNumber, dt, type);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("SELECT EntityGuid FROM tb_AssignedDevice WHERE SerialNumber=");
				sb.Append(FormatSql.StringToSql(serialNumber));
				sb.Append(" AND Type = ");
				sb.Append(type);
				sb.Append(" AND IssuedDate < ");
				sb.Append(FormatSql.DateTimeToSql(dt));
				sb.Append(" AND ReturnedDate IS NULL");
				SqlCeCommand cmd;
				using(cmd = new SqlCeCommand(sb.ToString(), conn))
				{
					// A null result means no row matched, and guidEntity then stays Guid.Empty.
					Object obj = cmd.ExecuteScalar();
					if(null != obj)
					{
						guidEntity = (Guid)obj;
					}
				}
			}
			return guidEntity;
		}

		/// <summary>
		/// Returns null when nothing matches. Each matching row overwrites the previous object, so
		/// with several matches the last row read is returned.
		/// </summary>
		public static AssignedDevice FindActiveAssignedDeviceForSerial(SqlCeConnection conn, string serialNumber, DateTime dt, int type)
		{
			AssignedDevice assignment = null;
			if(null == conn)
			{
				using(conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					assignment = AssignedDevice.FindActiveAssignedDeviceForSerial(conn, serialNumber, dt, type);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("SELECT Status,Type,Guid,SerialNumber,ActivityGuid,IssuedDate,ReturnedDate,EntityGuid FROM tb_AssignedDevice ");
				sb.Append(" WHERE SerialNumber=");
				sb.Append(FormatSql.StringToSql(serialNumber));
				sb.Append(" AND Type = ");
				sb.Append(type);
				sb.Append(" AND IssuedDate < ");
				sb.Append(FormatSql.DateTimeToSql(dt));
				sb.Append(" AND ReturnedDate IS NULL");
				SqlCeCommand cmd;
				using(cmd = new SqlCeCommand(sb.ToString(), conn))
				{
					SqlCeDataReader rdr = cmd.ExecuteReader();
					while (rdr.Read())
					{
						assignment = new AssignedDevice();
						assignment.Status = FormatSql.Int32FromSql(rdr[0]);
						assignment.Type = FormatSql.Int16FromSql(rdr[1]);
						assignment.Guid = FormatSql.GuidFromSql(rdr[2]);
						assignment.SerialNumber = FormatSql.StringFromSql(rdr[3]);
						assignment.ActivityGuid = FormatSql.GuidFromSql(rdr[4]);
						assignment.IssuedDate = FormatSql.DateTimeFromSql(rdr[5]);
						assignment.ReturnedDate = FormatSql.DateTimeFromSql(rdr[6]);
						assignment.EntityGuid = FormatSql.GuidFromSql(rdr[7]);
					}
					rdr.Close();
				}
			}
			return assignment;
		}

		/// <summary>
		/// A null or empty list gives false. Otherwise the result is true as soon as one assignment
		/// has no return date.
		/// </summary>
		public static bool HasActiveAssignment(ArrayList assignedDevices)
		{
			if(null == assignedDevices)
			{
				return false;
			}
			for(int i=0; i<assignedDevices.Count; i++)
			{
				AssignedDevice assignment = (AssignedDevice)assignedDevices[i];
				if(assignment.ReturnedDate == DateTime.MinValue)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Lists that are null or hold fewer than two items come back as the same instance.
		/// Otherwise a new list is built with one assignment per serial number, the one with the
		/// latest IssuedDate. Trace: [A issued on day 1, B, A issued on day 3] gives [B, A day 3].
		/// The older A is removed and the newer one is appended at the end. When the issue dates
		/// are equal, the one seen first is kept.
		/// </summary>
		public static ArrayList EraseOld(ArrayList assignedDevices)
		{
			// UI cannot handle two with same serial number.

			if(null == assignedDevices || assignedDevices.Count < 2)
			{
				return assignedDevices;
			}
			ArrayList newAssignedDevices = new ArrayList();
			for(int i=0; i<assignedDevices.Count; i++)
			{
				AssignedDevice newAssignedDevice = (AssignedDevice)assignedDevices[i];
				bool bAdd = true;
				for(int j=0; j<newAssignedDevices.Count; j++)
				{
					AssignedDevice tmpAssignedDevice = (AssignedDevice)newAssignedDevices[j];
					// Serial numbers are compared with string Equals, so the match is exact and
					// case-sensitive.
					if(tmpAssignedDevice.SerialNumber.Equals(newAssignedDevice.SerialNumber))
					{
						// A newer duplicate replaces the kept entry and stops the scan. An older
						// or equal one is simply dropped.
						if(newAssignedDevice.IssuedDate > tmpAssignedDevice.IssuedDate)
						{
							newAssignedDevices.RemoveAt(j);
							newAssignedDevices.Add(newAssignedDevice);
							bAdd = false;
							break;
						}
						else
						{
							bAdd = false;
						}
					}
				}
				if(bAdd)
				{
					newAssignedDevices.Add(newAssignedDevice);
				}
			}
			return newAssignedDevices;
		}

		// Retrieve an array of Assigments from the database.

		public static ArrayList Get(SqlCeConnection conn, Guid entityGuid)
		{
			ArrayList array = null;
			if(null == conn)
			{
				using(conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					array = AssignedDevice.Get(conn, entityGuid);
					conn.Close();
				}
			}
			else
			{
				string sql = string.Format("SELECT Status,Type,Guid,SerialNumber,ActivityGuid,IssuedDate,ReturnedDate FROM tb_AssignedDevice WHERE EntityGuid = {0}", FormatSql.GuidToSql(entityGuid));
				using(SqlCeCommand cmd = new SqlCeCommand(sql, conn))
				{
					SqlCeDataReader rdr = cmd.ExecuteReader();

					while(rdr.Read())
					{
						AssignedDevice assignment = new AssignedDevice();
						assignment.Status = FormatSql.Int32FromSql(rdr[0]);
						assignment.Type = FormatSql.Int16FromSql(rdr[1]);
						assignment.Guid = FormatSql.GuidFromSql(rdr[2]);
						assignment.SerialNumber = FormatSql.StringFromSql(rdr[3]);
						assignment.ActivityGuid = FormatSql.GuidFromSql(rdr[4]);
						assignment.IssuedDate = FormatSql.DateTimeFromSql(rdr[5]);
						assignment.ReturnedDate = FormatSql.DateTimeFromSql(rdr[6]);
						assignment.EntityGuid = entityGuid;

						// The list is created lazily, so an entity with no rows gets null rather
						// than an empty list.
						if(null == array)
						{
							array = new ArrayList();
						}
						array.Add(assignment);
					}

					rdr.Close();
				}
			}
			return array;
		}

		// Replace an array of Assignments for an object.

		public static void Set(SqlCeConnection conn, ArrayList assignments, Guid entityGuid)
		{
			if(null == conn)
			{
				using(conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					AssignedDevice.Set(conn, assignments, entityGuid);
					conn.Close();
				}
			}
			else
			{
				string sql = string.Format("DELETE FROM tb_AssignedDevice WHERE EntityGuid = {0}", FormatSql.GuidToSql(entityGuid));
				using(SqlCeCommand cmd = new SqlCeCommand(sql, conn))
				{
					cmd.ExecuteNonQuery();
				}

				if(assignments != null)
				{
					for(int i = 0; i < assignments.Count; i++)
					{
						AssignedDevice assignment = (AssignedDevice)assignments[i];
						AssignedDevice.Add(conn, assignment);
					}
				}
			}
		}

		// Add a new Assignment to the database.

		public static void Add(SqlCeConnection conn, AssignedDevice assignment)
		{
			if(null == conn)
			{
				using(conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					AssignedDevice.Add(conn, assignment);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				sb = new StringBuilder();
				// CreatedDate is not a property. It is filled with the current UTC time when the
				// row is inserted.
				sb.Append("INSERT INTO tb_AssignedDevice(Status,CreatedDate,Type,Guid,SerialNumber,EntityGuid,ActivityGuid,IssuedDate,ReturnedDate) VALUES(");
				sb.Append(assignment.Status);
				sb.Append(",");
				sb.Append(FormatSql.DateTimeToSql(DateTime.UtcNow));
				sb.Append(",");
				sb.Append(assignment.Type);
				sb.Append(",");
				sb.Append(FormatSql.GuidToSql(assignment.Guid));
				sb.Append(",");
				sb.Append(FormatSql.StringToSql(assignment.SerialNumber));
				sb.Append(",");
				sb.Append(FormatSql.GuidToSql(assignment.EntityGuid));
				sb.Append(",");
				sb.Append(FormatSql.GuidToSql(assignment.ActivityGuid));
				sb.Append(",");
				sb.Append(FormatSql.DateTimeToSql(assignment.IssuedDate));
				sb.Append(",");
				sb.Append(FormatSql.DateTimeToSql(assignment.ReturnedDate));
				sb.Append(")");
				using(SqlCeCommand cmd = new SqlCeCommand(sb.ToString(), conn))
				{
					cmd.ExecuteNonQuery();
				}
			}
		}

		public string ToXml()
		{
			StringBuilder sb = new StringBuilder();

			string type;
			// Only Type 1 becomes "clock". Any other value, including the default 0, is written as
			// "keytab".
			if(this.type == 1)
			{
				type = "clock";
			}
			else
			{
				type = "keytab";
			}
			sb.Append(String.Format("<assignedDevice type=\"{0}\" ", type));
			// The activityGuid attribute is left out for Guid.Empty, and returnedDate is left out
			// for MinValue, so an active clock serializes only its type and issue date. An example
			// is an element with type="clock" and issuedDate, enclosing the serial.
			if(this.activityGuid != System.Guid.Empty)
			{
				sb.Append("activityGuid=\"" + this.activityGuid + "\" ");
			}
			sb.Append(String.Format("issuedDate=\"{0}\" ", FormatXml.FormatDateTime(this.issuedDate)));
			if(this.returnedDate != DateTime.MinValue)
			{
				sb.Append(String.Format("returnedDate=\"{0}\" ", FormatXml.FormatDateTime(this.returnedDate)));
			}

			sb.Append(">");
			sb.Append(this.SerialNumber);
			sb.Append("</assignedDevice>");

			return sb.ToString();
		}

		/// <summary>
		/// Appends one assignedDevices element, holding every assignment that is edited and not yet
		/// sent. Nothing is written if none qualify. assignmentCount is passed by ref and grows by
		/// one per appended item, so it can add up across several calls.
		/// </summary>
		public static void AddAssignedDevicesToSend(ArrayList assignments, StringBuilder xml, ref int assignmentCount)
		{
			if(null == assignments)
			{
				return;
			}
			bool begunPack = false;
			for(int i=0; i < assignments.Count; i++)
			{
				AssignedDevice assignment = (AssignedDevice)assignments[i];
				if(assignment.IsEdited() && !assignment.IsSent())
				{
					if(!begunPack)
					{
						xml.Append("<assignedDevices>");
						begunPack = true;
					}
					xml.Append(assignment.ToXml());
					assignmentCount++;
				}
			}
			if(begunPack)
			{
				xml.Append("</assignedDevices>");
			}
		}
		#endregion

		#region IComparable members
		public int CompareTo(object obj)
		{
			// Casts obj directly, so the argument must be an AssignedDevice.
			return this.SerialNumber.CompareTo(((AssignedDevice)obj).SerialNumber);
		}
		#endregion

		#region Status flags
		/// <summary>
		/// Bit 2 of status marks the assignment as read-only. IsSent and IsEdited test bits 1 and 4
		/// the same way.
		/// </summary>
		public bool IsReadOnly()
		{
			return (this.status & 2) != 0;
		}

		public bool IsSent()
		{
			return (this.status & 1) != 0;
		}

		public bool IsEdited()
		{
			return (this.status & 4) != 0;
		}
		#endregion
	}
}
