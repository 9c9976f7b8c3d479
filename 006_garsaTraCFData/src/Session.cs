/*
 * Models one download of JobClock data as a session row in tb_Session plus its raw touch events in
 * tb_RawEvent. It keeps the in-memory list from DataContext.FetchEntity("Session") in step with
 * the database. Add, Update and Remove change the row first, then patch that cached list, and Get
 * searches only the list. Hydrate loads a session's fields and events, and Dehydrate drops the
 * events again. ToXml and GetSessionsToSendXml turn unsent sessions into XML. The two list-title
 * methods scan tb_AssignedDevice to label sessions with jobsite names and events with worker
 * names. Methods that take a connection open their own when given null.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlServerCe;
using System.Text;

using garsaTra.CF.Communication.JobClock;
using garsaTra.CF.Util;

namespace garsaTra.CF.Data {

	/// <summary>
	/// Sorting uses CompareTo, and IGuid exposes the Guid used for every lookup and write.
	/// </summary>
	public class Session : IComparable, IGuid
	{
		/// <summary>
		/// A bit set of EntityStatus flags, tested by the Is* methods below.
		/// </summary>
		public int Status {get; set;}
		public Guid Guid {get; set;}
		public DateTime CollectedDate {get; set;}
		public int EventCount {get; set;}
		public string JobClockSerialNumber {get; set;}
		public short JobClockVoltage {get; set;}
		public short JobClockKind {get; set;}
		public short JobClockFirmware {get; set;}
		public short JobClockHardware {get; set;}
		public short JobClockModel {get; set;}
		public DateTime JobClockDate {get; set;}
		/// <summary>
		/// Holds RawEvent objects; it is null after Dehydrate until Hydrate reloads it.
		/// </summary>
		public ArrayList RawEvents {get; set;}
		public DateTime CreatedDate {get; set;}
		public Guid CreatedByGuid {get; set;}

		/// <summary>
		/// Stays null until PopulateListTitle or SetSessionListTitles fills it.
		/// </summary>
		public string ListTitle {get; set;}
		public string ListSubtitle
		{
			get
			{
				string s = "";
				// For example, EventCount 3 gives "3 time records," followed by " at " and the
				// NiceDateTime text of CollectedDate.
				if (EventCount == 0)
					s += "No time records, ";
				else if (EventCount == 1)
					s += "1 time record,";
				else
					s += String.Format("{0} time records, ", EventCount);

				s += String.Format(" at {0}", DateTimeHelper.NiceDateTime(CollectedDate));

				return s;
			}
		}

		public int ListImageIndex
		{
			get
			{
				// Image 1 marks a sent session and image 0 any other; the index is into a list the
				// caller supplies.
				if (IsSent())
					return 1;
				else
					return 0;
			}
		}

		/// <summary>
		/// Looks up the jobsite for a single session, while SetSessionListTitles labels a whole
		/// list in one table scan.
		/// </summary>
		public string PopulateListTitle(SqlCeConnection conn)
		{
			Jobsite jobsite = Jobsite.FindJobsiteWithActiveJobClock(
					conn, JobClockSerialNumber, CollectedDate);
			if (jobsite == null)
				ListTitle = JobClockSerialNumber;
			else
				ListTitle = String.Format("{0} ({1})",
						jobsite.TitleSingle, JobClockSerialNumber);
			return ListTitle;
		}

		public Session()
		{
			this.Status = 0;
			this.Guid = Guid.Empty;
			this.CollectedDate = DateTime.MinValue;
			this.JobClockSerialNumber = null;
			this.EventCount = 0;
			this.JobClockVoltage = 0;
			this.JobClockKind = 0;
			this.JobClockFirmware = 0;
			this.JobClockHardware = 0;
			this.JobClockModel = 0;
			this.RawEvents = new ArrayList();
			this.CreatedDate = DateTime.MinValue;
			this.CreatedByGuid = Guid.Empty;
		}

		/// <summary>
		/// Drops the events to save memory; call Hydrate before ToXml or SetRawEventListTitles need
		/// them again.
		/// </summary>
		public void Dehydrate()
		{
			this.RawEvents = null;
		}

		/// <summary>
		/// Requires Guid to be set already, since both queries filter on it.
		/// </summary>
		public void Hydrate(SqlCeConnection conn)
		{
			if (conn == null)
			{
				// Given no connection, opens one for the duration of the call and recurses with
				// it, so callers doing several operations can share one open connection instead.
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					this.Hydrate(conn);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sql;
				SqlCeCommand cmd;
				SqlCeDataReader r;

				sql = new StringBuilder();
				sql.Append("SELECT Status,CollectedDate,");
				sql.Append("EventCount,JobClockSerialNumber,"
						+ "JobClockVoltage,JobClockKind,JobClockFirmware,"
						+ "JobClockHardware,JobClockModel,JobClockDate,"
						+ "CreatedDate,CreatedByGuid");
				sql.Append(" FROM tb_Session WHERE Guid=");
				sql.Append(FormatSql.GuidToSql(this.Guid));

				cmd = new SqlCeCommand(sql.ToString(), conn);
				try
				{
					this.RawEvents = new System.Collections.ArrayList();

					r = cmd.ExecuteReader();
					// If no tb_Session row matches, the scalar fields keep their previous values
					// and no error is raised.
					if(r.Read())
					{
						this.Status = FormatSql.Int32FromSql(r[0]);
						this.CollectedDate = FormatSql.DateTimeFromSql(r[1]);
						this.EventCount = FormatSql.Int32FromSql(r[2]);
						this.JobClockSerialNumber = FormatSql.StringFromSql(r[3]);
						this.JobClockVoltage = FormatSql.Int16FromSql(r[4]);
						this.JobClockKind = FormatSql.Int16FromSql(r[5]);
						this.JobClockFirmware = FormatSql.Int16FromSql(r[6]);
						this.JobClockHardware = FormatSql.Int16FromSql(r[7]);
						this.JobClockModel = FormatSql.Int16FromSql(r[8]);
						this.JobClockDate = FormatSql.DateTimeFromSql(r[9]);
						this.CreatedDate = FormatSql.DateTimeFromSql(r[10]);
						this.CreatedByGuid = FormatSql.GuidFromSql(r[11]);
					}
					r.Close();
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
				}

				sql = new StringBuilder();
				sql.Append("SELECT Guid,TouchDate,KeytabSerialNumber"
						);
				sql.Append(" FROM tb_RawEvent WHERE SessionGuid=");
				sql.Append(FormatSql.GuidToSql(this.Guid));

				cmd = new SqlCeCommand(sql.ToString(), conn);
				try
				{
					// The event list is rebuilt from scratch, so events added in memory but not
					// stored in tb_RawEvent are lost.
					this.RawEvents = new System.Collections.ArrayList();

					r = cmd.ExecuteReader();
					while(r.Read())
					{
						RawEvent rawEvent = new RawEvent();
						rawEvent.Guid = FormatSql.GuidFromSql(r[0]);
						rawEvent.TouchDate = FormatSql.DateTimeFromSql(r[1]);
						rawEvent.KeytabSerialNumber = FormatSql.StringFromSql(r[2]);

						this.RawEvents.Add(rawEvent);
					}
					r.Close();
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
				}
			}
		}

		/// <summary>
		/// Creates a session, stores it through Add and returns it. CollectedDate is local time
		/// while CreatedDate is UTC.
		/// </summary>
		static public Session InsertNew(SqlCeConnection conn, Guid createdByGuid,
		 		string jobClockSerialNumber, short jobClockVoltage, int eventCount,
				short jobClockKind, short jobClockFirmware, short jobClockHardware,
				short modelNumber, DateTime jobClockDate)
		{
			Session session = new Session();
			// New sessions start as Edited, so IsSent is false and GetSessionsToSendXml will pick
			// them up.
			session.Status = EntityStatus.Edited;
			session.Guid = Guid.NewGuid();
			session.CollectedDate = DateTime.Now;
			session.JobClockSerialNumber = jobClockSerialNumber;
			session.EventCount = eventCount;
			session.JobClockKind = jobClockKind;
			session.JobClockVoltage = jobClockVoltage;
			session.JobClockFirmware = jobClockFirmware;
			session.JobClockHardware = jobClockHardware;
			session.JobClockModel = modelNumber;
			session.JobClockDate = jobClockDate;
			session.CreatedDate = DateTime.UtcNow;
			session.CreatedByGuid = createdByGuid;

			Session.Add(conn, session);
			return session;
		}

		/// <summary>
		/// Searches only the cached list and never queries the database; an empty Guid returns null
		/// without a scan.
		/// </summary>
		static public Session Get(Guid guid)
		{
			if (guid == Guid.Empty)
				return null;
			ArrayList sessions = DataContext.Instance.FetchEntity("Session");
			for (int i = 0; i < sessions.Count; i++)
			{
				if (((Session)sessions[i]).Guid == guid)
					return (Session)sessions[i];
			}

			return null;
		}

		/// <summary>
		/// Inserts the row, then appends the same object to the cached list, so Get finds it
		/// afterwards.
		/// </summary>
		static public void Add(SqlCeConnection conn, Session session)
		{
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Session.Add(conn, session);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sql = new StringBuilder();
				sql.Append("INSERT INTO tb_Session(Status,Guid");
				sql.Append(",CollectedDate,JobClockSerialNumber,EventCount,JobClockKind,"
						+ "JobClockVoltage,JobClockFirmware,JobClockHardware,"
						+ "JobClockModel,JobClockDate,CreatedDate,"
						+ "CreatedByGuid) VALUES(");
				sql.Append(session.Status);
				sql.Append(",");
				sql.Append(FormatSql.GuidToSql(session.Guid));
				sql.Append(",");
				sql.Append(FormatSql.DateTimeToSql(session.CollectedDate));
				sql.Append(",");
				sql.Append(FormatSql.StringToSql(session.JobClockSerialNumber));
				sql.Append(",");
				sql.Append(session.EventCount);
				sql.Append(",");
				sql.Append(session.JobClockKind);
				sql.Append(",");
				sql.Append(session.JobClockVoltage);
				sql.Append(",");
				sql.Append(session.JobClockFirmware);
				sql.Append(",");
				sql.Append(session.JobClockHardware);
				sql.Append(",");
				sql.Append(session.JobClockModel);
				sql.Append(",");
				sql.Append(FormatSql.DateTimeToSql(session.JobClockDate));
				sql.Append(",");
				sql.Append(FormatSql.DateTimeToSql(session.CreatedDate));
				sql.Append(",");
				sql.Append(FormatSql.GuidToSql(session.CreatedByGuid));
				sql.Append(")");

				SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn);
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					// The command is disposed even if the insert throws, and in that case the
					// cached list is left unchanged.
					if (cmd != null)
						cmd.Dispose();
				}

				ArrayList sessions = DataContext.Instance.FetchEntity("Session");
				sessions.Add(session);
			}
		}

		/// <summary>
		/// Writes every column except Guid, then swaps the cached entry with the same Guid for this
		/// object. If no cached entry has that Guid, the list is left as it is.
		/// </summary>
		static public void Update(SqlCeConnection conn, Session session)
		{
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Session.Update(conn, session);
					conn.Close();
				}
			}
			else
			{
				StringBuilder sql = new StringBuilder();
				sql.Append("UPDATE tb_Session SET ");
				sql.Append(String.Format("Status = {0},", session.Status));
				sql.Append(String.Format("CollectedDate = {0},", FormatSql.DateTimeToSql(session.CollectedDate)));
				sql.Append(String.Format("JobClockSerialNumber = {0},",FormatSql.StringToSql(session.JobClockSerialNumber)));
				sql.Append(String.Format("EventCount = {0},",session.EventCount));
				sql.Append(String.Format("JobClockVoltage = {0},",session.JobClockVoltage));
				sql.Append(String.Format("JobClockKind = {0},", session.JobClockKind));
				sql.Append(String.Format("JobClockFirmware = {0},", session.JobClockFirmware));
				sql.Append(String.Format("JobClockHardware = {0},", session.JobClockHardware));
				sql.Append(String.Format("JobClockModel = {0},",session.JobClockModel));
				sql.Append(String.Format("JobClockDate = {0},",FormatSql.DateTimeToSql(session.JobClockDate)));
				sql.Append(String.Format("CreatedDate = {0},",FormatSql.DateTimeToSql(session.CreatedDate)));
				sql.Append(String.Format("CreatedByGuid = {0}",FormatSql.GuidToSql(session.CreatedByGuid)));
				// Note that the Session Guid is never updated
				sql.Append(String.Format(" WHERE Guid = {0}",FormatSql.GuidToSql(session.Guid)));

				SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn);
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
				}

				ArrayList sessions = DataContext.Instance.FetchEntity("Session");
				for (int i = 0; i < sessions.Count; i++)
				{
					if (((Session)sessions[i]).Guid == session.Guid)
					{
						sessions[i] = session;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Deletes the tb_Session row and then the first cached entry with that Guid.
		/// </summary>
		static public void Remove(SqlCeConnection conn, Guid guid)
		{
			if (conn == null)
			{
				using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
				{
					conn.Open();
					Session.Remove(conn, guid);
					conn.Close();
				}
			}
			else
			{
				string sql = String.Format("DELETE FROM tb_Session WHERE Guid = {0}", FormatSql.GuidToSql(guid));
				SqlCeCommand cmd = new SqlCeCommand(sql, conn);
				try
				{
					cmd.ExecuteNonQuery();
				}
				finally
				{
					if (cmd != null)
						cmd.Dispose();
				}

				ArrayList sessions = DataContext.Instance.FetchEntity("Session");
				for (int i = 0; i < sessions.Count; i++)
				{
					if (((Session)sessions[i]).Guid == guid)
					{
						sessions.RemoveAt(i);
						break;
					}
				}
			}
		}

		// IComparable
		public int CompareTo(object obj)
		{
			// The argument's date is compared with this one's, which reverses the usual order.
			// Sorting therefore puts the newest CollectedDate first; a session from today sorts
			// ahead of one from yesterday.
			return ((Session)obj).CollectedDate.CompareTo(CollectedDate);
		}

		/// <summary>
		/// Status is a bit set of EntityStatus flags, so each test checks a single bit and ignores
		/// the others.
		/// </summary>
		public bool IsReadOnly()
		{
			if ((this.Status & EntityStatus.ReadOnly) > 0)
				return true;
			return false;
		}

		public bool IsSent()
		{
			if ((this.Status & EntityStatus.Sent) > 0)
				return true;
			return false;
		}

		public bool IsEdited()
		{
			if ((this.Status & EntityStatus.Edited) > 0)
				return true;
			return false;
		}

		public bool IsInLastSync()
		{
			if ((this.Status & EntityStatus.InLastSync) > 0)
				return true;
			return false;
		}

		/// <summary>
		/// Kind 3 and kind 2 get their own names; 1 and any other value fall to the default.
		/// </summary>
		string TypeNameForJobClock(int jobClockKind)
		{
			switch(jobClockKind)
			{
				case 3:
					return "JobClock Hornet";
				case 2:
					return "JobClock/EX";
				case 1:
				default:
					return "JobClock 2";
			}
		}

		/// <summary>
		/// Emits one session element holding collector and clock elements and, if present, a
		/// rawEvents element. rawEventCount returns RawEvents.Count, or 0 when RawEvents is null.
		/// </summary>
		public string ToXml(Version appVersion, string deviceNickname, out int rawEventCount)
		{
			rawEventCount = 0;

			StringBuilder s = new StringBuilder();
			s.Append(String.Format("<session guid=\"{0}\"", this.Guid));
			s.Append(String.Format(" date=\"{0}\"", FormatXml.FormatDateTime(this.CollectedDate)));
			s.Append(">");

				s.Append(String.Format("<collector type=\"WindowsMobile\" date=\"{0}\">", FormatXml.FormatDateTime(this.JobClockDate)));
				s.Append(String.Format("<name>{0}</name>", FormatXml.EncodeValue(deviceNickname)));
				s.Append(String.Format("<version>{0}</version>", appVersion));
				s.Append("</collector>");

				s.Append(String.Format("<clock type=\"{0}\" date=\"{1}\">", TypeNameForJobClock(this.JobClockKind),
						FormatXml.FormatDateTime(this.JobClockDate)));
				s.Append(String.Format("<serialNumber>{0}</serialNumber>", this.JobClockSerialNumber));
				s.Append(String.Format("<voltage>{0}</voltage>", this.JobClockVoltage.ToString()));
				s.Append(String.Format("<firmware>{0}</firmware>", this.JobClockFirmware));
				s.Append(String.Format("<model>{0}</model>", this.JobClockModel));
				s.Append(String.Format("<hardware>{0}</hardware>", this.JobClockHardware));
				s.Append("</clock>");

			if (this.RawEvents != null)
			{
				StringBuilder devEvents = new StringBuilder();

				// Counts every list entry, even ones whose ToXml output is empty.
				rawEventCount = this.RawEvents.Count;

				for (int j = 0; j < rawEventCount; j++)
				{
					RawEvent rawEvent = (RawEvent)this.RawEvents[j];
					devEvents.Append(rawEvent.ToXml());
				}

				// The rawEvents wrapper is left out when no event produced any text.
				if (devEvents.Length > 0)
				{
					s.Append("<rawEvents type=\"JobClock\">");
					s.Append(devEvents);
					s.Append("</rawEvents>");
				}
			}

			s.Append("</session>");

			return s.ToString();
		}

		/// <summary>
		/// Builds XML for every cached session that is not Sent and totals sessions and events
		/// through the out parameters. For example, three cached sessions with one already sent,
		/// and the other two holding 4 and 2 events, give sessionCount 2 and rawEventCount 6. It
		/// returns null rather than an empty string when nothing qualifies.
		/// </summary>
		public static string GetSessionsToSendXml(Version appVersion, string deviceNickname,
					out int sessionCount, out int rawEventCount)
		{
			sessionCount = 0;
			rawEventCount = 0;

			StringBuilder xml = new StringBuilder();

			ArrayList sessions = DataContext.Instance.FetchEntity("Session");
			for (int i = 0; i < sessions.Count; i++)
			{
				Session session = (Session)sessions[i];

				if (session.IsSent())
					continue;

				// Each session is reloaded with its own connection so its events are current
				// before being serialized. This replaces RawEvents on the cached object.
				session.Hydrate(null);
				sessionCount++;
				int eventCount = 0;
				xml.Append(session.ToXml(appVersion, deviceNickname, out eventCount));
				rawEventCount += eventCount;
			}

			if (xml.Length > 0)
				return xml.ToString();

			return null;
		}

		/// <summary>
		/// Requires RawEvents to be non-null, so Hydrate must run first. Worker names are resolved
		/// by scanning all of tb_AssignedDevice once and checking each row against every event.
		/// </summary>
		public void SetRawEventListTitles()
		{
			// Resolve assigned workers and touch special events
			System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
			stopWatch.Start();

			using(SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
			{
				conn.Open();

				// Setup table-specific SqlCeCommand and use TableDirect CommandType
				SqlCeCommand tableDirectQuery = new SqlCeCommand();
				// TableDirect reads the table through the named index without a SQL query, and
				// columns are then read by position.
				tableDirectQuery.CommandType = CommandType.TableDirect;
				tableDirectQuery.CommandText = "tb_AssignedDevice";	// Set the table name
				tableDirectQuery.IndexName = "pk_AssignedDevice"; // Set the index name
				tableDirectQuery.Connection = conn;	// Set the SqlCeConnection

				// Execute the command, and get the SqlCeResultSet
				SqlCeDataReader r = tableDirectQuery.ExecuteReader();

				String jobClockSerialNo;
				DateTime assignedDate;
				DateTime removedDate;

				while(r.Read())
				{
					// Position 3 is the clock serial number and position 6 the assigned date; both
					// are cast directly, so a null in either throws.
					jobClockSerialNo = (String)r[3];
					assignedDate = (DateTime)r[6];
					removedDate = FormatSql.DateTimeFromSql(r[7]);

					// When several rows match one event, the last row read sets the titles.
					foreach (RawEvent rawEvent in this.RawEvents)
					{
						// Match JobClock serial number
						// Event time is after (touched after assign time)
						// Assigned device was not removed
						if (jobClockSerialNo.Equals(rawEvent.KeytabSerialNumber)
								&& (assignedDate < rawEvent.TouchDate)
								&& (removedDate == DateTime.MinValue))
						{
							// Get Worker guid
							Guid workerGuid = FormatSql.GuidFromSql(r[4]);

							if (workerGuid != Guid.Empty)
							{
								Employee employee = Employee.Get(workerGuid);

								if (employee != null)
								{
									// Resolve Name
									rawEvent.ListTitle = employee.ListTitle;

									// Keytab shows ID then its SN
									if (DataContext.Instance.Settings.EmployeeShow == 2 ||
											DataContext.Instance.Settings.EmployeeShow == 1)
										rawEvent.ListSubtitle = employee.ListSubtitle;
									else
										rawEvent.ListSubtitle =
												DateTimeHelper.NiceDateTime(rawEvent.TouchDate);

									rawEvent.ListDetail1 =
											DateTimeHelper.NiceDateTime(rawEvent.TouchDate);
								}
							}
						}
					}
				}

				r.Close();
				conn.Close();
			}

			TouchSpecialEvent triggeredSpecial;

			// This fallback handles only events the scan left untitled. A special-event serial
			// gets that event's description; any other gets the raw serial with a placeholder
			// subtitle.
			foreach (RawEvent rawEvent in this.RawEvents)
			{
				if (rawEvent.ListTitle == null)
				{
					triggeredSpecial = SpecialEvent.IsSpecialEvent(rawEvent.KeytabSerialNumber);
					if (triggeredSpecial != TouchSpecialEvent.None)
					{
						rawEvent.ListTitle = SpecialEvent.GetDescription(triggeredSpecial);
						rawEvent.ListSubtitle = DateTimeHelper.NiceDateTime(rawEvent.TouchDate);
						rawEvent.ListDetail1 = "";
					}
					else
					{
						rawEvent.ListTitle = rawEvent.KeytabSerialNumber;
						rawEvent.ListSubtitle = "(name not available)";
						rawEvent.ListDetail1 = DateTimeHelper.NiceDateTime(rawEvent.TouchDate);
					}
				}
			}

			stopWatch.Stop();
			// The elapsed milliseconds are logged for timing only and do not affect the result.
			LogFile.Instance.AddInfo("Session populate: " + stopWatch.ElapsedMilliseconds);
		}

		/// <summary>
		/// Works like SetRawEventListTitles, except that column 4 is read as a jobsite Guid and
		/// matched against each session's serial number and CollectedDate. The session title
		/// becomes the jobsite's TitleSingle followed by the serial number in parentheses.
		/// </summary>
		public static void SetSessionListTitles(ArrayList sessions)
		{
			// Get Jobsite and AssignedDevices (by Worker)
			System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
			stopWatch.Start();

			using(SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
			{
				conn.Open();

				// Setup table-specific SqlCeCommand and use TableDirect CommandType
				SqlCeCommand tableDirectQuery = new SqlCeCommand();
				tableDirectQuery.CommandType = CommandType.TableDirect;
				tableDirectQuery.CommandText = "tb_AssignedDevice";	// Set the table name
				tableDirectQuery.IndexName = "pk_AssignedDevice"; // Set the index name
				tableDirectQuery.Connection = conn;	// Set the SqlCeConnection

				// Execute the command, and get the SqlCeResultSet
				SqlCeDataReader r = tableDirectQuery.ExecuteReader();

				String jobClockSerialNo;
				DateTime assignedDate;
				DateTime removedDate;

				while(r.Read())
				{
					jobClockSerialNo = (String)r[3];
					assignedDate = (DateTime)r[6];
					removedDate = FormatSql.DateTimeFromSql(r[7]);

					// A later matching row overwrites a title set by an earlier one.
					foreach (Session session in sessions)
					{
						// Match JobClock serial number
						// Event time is after (touched after assign time)
						// Assigned device was not removed
						if (jobClockSerialNo.Equals(session.JobClockSerialNumber)
								&& (assignedDate < session.CollectedDate)
								&& (removedDate == DateTime.MinValue))
						{
							// Get Jobsite guid
							Guid jobsiteGuid = FormatSql.GuidFromSql(r[4]);

							if (jobsiteGuid != Guid.Empty)
							{
								Jobsite jobsite = Jobsite.Get(jobsiteGuid);

								if (jobsite != null)
								{
									// Resolve Name
									session.ListTitle = String.Format("{0} ({1})",
											jobsite.TitleSingle, session.JobClockSerialNumber);
								}
							}
						}
					}
				}

				r.Close();
				conn.Close();
			}

			// Sessions left unmatched are titled with their serial number, so every session in the
			// list ends with a non-null title unless its serial number is null.
			foreach (Session session in sessions)
			{
				if (session.ListTitle == null)
					session.ListTitle = session.JobClockSerialNumber;
			}

			stopWatch.Stop();
			LogFile.Instance.AddInfo("Session list populate: " + stopWatch.ElapsedMilliseconds);
		}
	}
}
