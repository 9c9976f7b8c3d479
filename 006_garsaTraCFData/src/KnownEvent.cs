/*
 * Records timed events, each tying an employee, a jobsite, an activity and optional equipment to a
 * touch time, and keeps table tb_KnownEvent and the list DataContext returns for "KnownEvent" in
 * step. Add, Update and Remove first run their SQL and then edit that same list in place, so Get,
 * GuidHasFieldNotes and the send routine read only the list, never the database. Equipment guids
 * are stored as one comma-joined string in column E6, written by SerializeEquipmentGuids and read
 * back by DeserializeEquipmentGuids. InsertNew builds and adds an event and then marks the
 * entities it points to read-only; GetKnownEventsToSendXml groups unsent events by creator into
 * session XML.
 */
using System;
using System.Data.SqlServerCe;
using System.Text;
using System.Collections;

using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
    /// <summary>
    /// Implements IComparable so that sorting a list of events orders them by TouchDate, latest
    /// first.
    /// </summary>
    public class KnownEvent : IComparable, IGuid
    {
        #region Fields

        /// <summary>
        /// Bit flags, tested one bit at a time by IsReadOnly, IsSent, IsEdited and IsInLastSync, so
        /// several can be set together.
        /// </summary>
        public int              Status { get; set; }
        public Guid             Guid { get; set; }
        /// <summary>
        /// Plain fields rather than properties; Guid.Empty means not set, and ToXml leaves out
        /// locationID when JobsiteGuid is empty.
        /// </summary>
        public Guid             EmployeeGuid;
        public Guid             JobsiteGuid;
        public Guid             ActivityGuid;
        /// <summary>
        /// Holds boxed Guid values; null means no equipment and serializes to null for column E6.
        /// </summary>
        public ArrayList        EquipmentGuids { get; set; }
        /// <summary>
        /// The event's own time: the sort key in CompareTo and the date attribute in ToXml.
        /// </summary>
        public DateTime         TouchDate { get; set; }
        public String           Location { get; set; }
        public DateTime         CreatedDate { get; set; }
        public DateTime         ModifiedDate { get; set; }
        public Guid             CreatedByGuid { get; set; }

        #endregion

        #region Properties

        public String ListTitle
        {
            // Looks up the employee on each read, so a renamed employee shows up at once; a
            // missing one gives the placeholder text.
            get
            {
                Employee e = (Employee)DataContext.Instance.FetchEntityWithGuid("Employee", this.EmployeeGuid);
                if (e == null)
                {
                    return "(employee not known)";
                }
                return e.TitleSingle;
            }
        }
        public String ListSubtitle
        {
            get
            {
                return DateTimeHelper.NiceDateTime(this.TouchDate);
            }
        }

        #endregion

        #region Standard Methods

        /// <summary>
        /// Every guid starts as Guid.Empty, every date as DateTime.MinValue, and the list and
        /// location as null, so unset fields can be told apart from real values.
        /// </summary>
        public KnownEvent()
        {
            this.Guid               = System.Guid.Empty;
            this.Status             = 0;
            this.EmployeeGuid       = System.Guid.Empty;
            this.JobsiteGuid        = System.Guid.Empty;
            this.ActivityGuid       = System.Guid.Empty;
            this.EquipmentGuids     = null;
            this.TouchDate          = DateTime.MinValue;
            this.Location           = null;
            this.CreatedDate        = DateTime.MinValue;
            this.ModifiedDate       = DateTime.MinValue;
            this.CreatedByGuid      = System.Guid.Empty;
        }

        /// <summary>
        /// Joins the guids with commas: guids A and B give "A,B". A null or empty list gives null
        /// rather than an empty string, so it reads back as null.
        /// </summary>
        public static String SerializeEquipmentGuids(ArrayList guids)
        {
            if (guids == null || guids.Count == 0)
            {
                return null;
            }        
            StringBuilder sbGuids = new StringBuilder();
            for (Int32 i = 0; i < guids.Count; i++)
            {
                // Every element must be a boxed Guid; any other type throws InvalidCastException.
                Guid guid = (Guid)guids[i];

                sbGuids.Append(guid).Append(",");
            }
            // The list is non-empty here, so the builder ends with a comma, and removing it drops
            // the trailing separator.
            if (sbGuids.Length > 0)
            {
                sbGuids.Remove(sbGuids.Length - 1, 1);
            }
            return sbGuids.ToString();
        }

        /// <summary>
        /// Splits on commas and parses each piece: "A,B" gives a list holding A and B. Null or
        /// empty input gives null, matching what SerializeEquipmentGuids writes for no equipment.
        /// </summary>
        public static ArrayList DeserializeEquipmentGuids(String s)
        {
            if (s == null || s.Length == 0)
            {
                return null;
            }
            Char[] SEPARATOR = { ',' };
            String[] astrGuids = s.Split(SEPARATOR);
            if (astrGuids.Length == 0)
            {
                return null;
            }
            ArrayList alGuids = new ArrayList();
            foreach (String strGuid in astrGuids)
            {
                try
                {
                    // A piece that is not a guid, such as the empty piece in "A,,B", makes the
                    // constructor throw. The whole string is logged and the exception rethrown, so
                    // one bad piece fails the whole parse.
                    Guid guid = new Guid(strGuid);
                    alGuids.Add(guid);
                }
                catch (Exception e)
                {
                    LogFile.Instance.AddError("Failed to convert guid: '" + strGuid + "' in string '" + s + "'");
                    LogFile.Instance.AddException(e); 
                    throw e;
                }
            }
            return alGuids;
        }

        /// <summary>
        /// Makes a new event with a fresh Guid and both timestamps in UTC, saves it through Add,
        /// then sets the referenced employee, jobsite, activity and each piece of equipment
        /// read-only. Any entity not found in DataContext is skipped.
        /// </summary>
        public static KnownEvent InsertNew (
            SqlCeConnection conn,
            Guid createdByGuid,
            Guid employeeGuid, 
            Guid jobsiteGuid, 
            Guid activityGuid, 
            ArrayList equipmentGuids, 
            DateTime touchDate, 
            String location, 
            Guid employeeGroupGuid)
        {
            KnownEvent knownEvent     = new KnownEvent();
            knownEvent.Guid           = System.Guid.NewGuid();
            knownEvent.Status         = 4;
            knownEvent.EmployeeGuid   = employeeGuid;
            knownEvent.JobsiteGuid    = jobsiteGuid;
            knownEvent.ActivityGuid   = activityGuid;
            knownEvent.EquipmentGuids = equipmentGuids;
            knownEvent.TouchDate      = touchDate;
            knownEvent.Location       = location;
            // Two separate UtcNow reads, so CreatedDate and ModifiedDate can differ by a few
            // ticks.
            knownEvent.CreatedDate    = System.DateTime.UtcNow;
            knownEvent.ModifiedDate   = System.DateTime.UtcNow;
            knownEvent.CreatedByGuid  = createdByGuid;
            // The row and the cached copy are added before the linked entities are locked, so a
            // failure in Add leaves them unchanged.
            Add(conn, knownEvent);
            
            // Find the entities added and Set them to ReadOnly.

            Employee employee = (Employee)DataContext.Instance.FetchEntityWithGuid(
                "Employee",
                knownEvent.EmployeeGuid);
            if (employee != null)
            {
                DataContext.Instance.SetBasicEntityAsReadOnly(conn, employee);
            }
            Jobsite jobsite = (Jobsite)DataContext.Instance.FetchEntityWithGuid(
                "Jobsite",
                knownEvent.JobsiteGuid);
            if (jobsite != null)
            {
                DataContext.Instance.SetBasicEntityAsReadOnly(conn, jobsite);
            }
            Activity activity = (Activity)DataContext.Instance.FetchEntityWithGuid(
                "Activity",
                knownEvent.ActivityGuid);
            if (activity != null)
            {
                DataContext.Instance.SetBasicEntityAsReadOnly(conn, activity);
            }
            // equipmentGuids and knownEvent.EquipmentGuids are the same list, so the count and the
            // indexed elements agree.
            if (knownEvent.EquipmentGuids != null)
            {
                for (Int32 i = 0; i < knownEvent.EquipmentGuids.Count; i++)
                {
                    Guid guid = (Guid)equipmentGuids[i];

                    Equipment equipment = (Equipment)DataContext.Instance.FetchEntityWithGuid(
                        "Equipment",
                        guid);
                    if (equipment != null)
                    {
                        DataContext.Instance.SetBasicEntityAsReadOnly(conn, equipment);
                    }
                }
            }
            return knownEvent;
        }

        /// <summary>
        /// With a null connection, opens one, calls itself once with it, and lets the using block
        /// dispose it. Otherwise it inserts the row and then appends the event to the cached list.
        /// Because the SQL runs first, a failed insert leaves the cache as it was.
        /// </summary>
        public static void Add( SqlCeConnection conn, KnownEvent knownEvent)
        {
            if (conn == null)
            {
                using( conn = new SqlCeConnection( DataContext.Instance.ConnectionString ) )
                {
                    conn.Open();
                    Add(conn, knownEvent);
                    conn.Close();
                }
            }
            else
            {
                StringBuilder sbCreate = new StringBuilder();
                sbCreate.Append("INSERT INTO tb_KnownEvent(Status,Guid");
                sbCreate.Append(",EmployeeGuid,JobsiteGuid,ActivityGuid,E6,TouchDate,Location,CreatedDate,ModifiedDate,CreatedByGuid) VALUES (");

                // The Status column is written as the literal 0, not from knownEvent.Status.
                sbCreate.Append(0); sbCreate.Append(",");
                sbCreate.Append(FormatSql.GuidToSql(knownEvent.Guid)); sbCreate.Append(",");

                sbCreate.Append(FormatSql.GuidToSql(knownEvent.EmployeeGuid)); sbCreate.Append(",");
                sbCreate.Append(FormatSql.GuidToSql(knownEvent.JobsiteGuid)); sbCreate.Append(",");
                sbCreate.Append(FormatSql.GuidToSql(knownEvent.ActivityGuid)); sbCreate.Append(",");
                // Column E6 holds the comma-joined equipment guids, or whatever StringToSql writes
                // for null when there is no equipment.
                sbCreate.Append(FormatSql.StringToSql(SerializeEquipmentGuids(knownEvent.EquipmentGuids))); sbCreate.Append(",");

                sbCreate.Append(FormatSql.DateTimeToSql(knownEvent.TouchDate)); sbCreate.Append(",");
                // Location goes in as a parameter, not as inlined text; a null Location is sent as
                // DBNull.Value.
                sbCreate.Append("@Location"); sbCreate.Append(",");
                sbCreate.Append(FormatSql.DateTimeToSql(knownEvent.CreatedDate)); sbCreate.Append(",");
                sbCreate.Append(FormatSql.DateTimeToSql(knownEvent.ModifiedDate)); sbCreate.Append(",");
                sbCreate.Append(FormatSql.GuidToSql(knownEvent.CreatedByGuid));
                sbCreate.Append(")");

                using( SqlCeCommand cmdCreate = new SqlCeCommand(sbCreate.ToString(), conn) )
                {
                    cmdCreate.Parameters.Add("@Location", (object)knownEvent.Location ?? DBNull.Value);
                    cmdCreate.ExecuteNonQuery();
                }

                // The list FetchEntity returns is edited in place, and nothing is written back to
                // DataContext.
                ArrayList knownEvents = DataContext.Instance.FetchEntity("KnownEvent");
                knownEvents.Add(knownEvent);
            }
        }

        /// <summary>
        /// Same null-connection handling as Add. Rewrites every column of the row whose Guid
        /// matches, writing Status as 0, then puts this instance in place of the first cached event
        /// with the same Guid. If no row or cached entry matches, nothing changes and no error is
        /// raised.
        /// </summary>
        public static void Update( SqlCeConnection conn, KnownEvent knownEvent)
        {
            if (conn == null)
            {
                using( conn = new SqlCeConnection( DataContext.Instance.ConnectionString ) )
                {
                    conn.Open();
                    Update(conn, knownEvent);
                    conn.Close();
                }
            }
            else
            {
                StringBuilder sbUpdate = new StringBuilder();
                sbUpdate.Append("UPDATE tb_KnownEvent SET ");
                sbUpdate.Append(String.Format("Status = {0},", 0));
                sbUpdate.Append(String.Format("EmployeeGuid = {0},", FormatSql.GuidToSql(knownEvent.EmployeeGuid)));
                sbUpdate.Append(String.Format("JobsiteGuid = {0},", FormatSql.GuidToSql(knownEvent.JobsiteGuid)));
                sbUpdate.Append(String.Format("ActivityGuid = {0},", FormatSql.GuidToSql(knownEvent.ActivityGuid)));
                sbUpdate.Append(String.Format("E6 = {0},", FormatSql.StringToSql(SerializeEquipmentGuids(knownEvent.EquipmentGuids))));

                sbUpdate.Append(String.Format("TouchDate = {0},", FormatSql.DateTimeToSql(knownEvent.TouchDate)));
                sbUpdate.Append("Location = @Location,");
                sbUpdate.Append(String.Format("CreatedDate = {0},", FormatSql.DateTimeToSql(knownEvent.CreatedDate)));
                sbUpdate.Append(String.Format("ModifiedDate = {0},", FormatSql.DateTimeToSql(knownEvent.ModifiedDate)));
                sbUpdate.Append(String.Format("CreatedByGuid = {0}", FormatSql.GuidToSql(knownEvent.CreatedByGuid)));
                sbUpdate.Append(String.Format(" WHERE Guid = {0}", FormatSql.GuidToSql(knownEvent.Guid)));

                using( SqlCeCommand cmdUpdate = new SqlCeCommand(sbUpdate.ToString(), conn) )
                {
                    cmdUpdate.Parameters.Add("@Location", (object)knownEvent.Location ?? DBNull.Value);
                    cmdUpdate.ExecuteNonQuery();
                }

                // Find the KnownEvent | and reset it

                ArrayList knownEvents = DataContext.Instance.FetchEntity("KnownEvent");
                // Linear scan that stops at the first match; with no match the cache keeps its old
                // contents.
                for (Int32 i = 0; i < knownEvents.Count; i++)
                {
                    if (((KnownEvent)knownEvents[i]).Guid == knownEvent.Guid)
                    {
                        knownEvents[i] = knownEvent;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the row by Guid, then removes the first cached event with that Guid. An unknown
        /// Guid deletes nothing and leaves the cache as it was.
        /// </summary>
        public static void Remove(SqlCeConnection conn, Guid guid)
        {
            if (conn == null)
            {
                using( conn = new SqlCeConnection( DataContext.Instance.ConnectionString ) )
                {
                    conn.Open();
                    Remove(conn, guid);
                    conn.Close();
                }
            }
            else
            {
                String sqlDelete = String.Format(
                    "DELETE FROM tb_KnownEvent WHERE Guid = {0}",
                    FormatSql.GuidToSql(guid));
                using( SqlCeCommand cmdDelete = new SqlCeCommand(sqlDelete, conn) )
                {
                    cmdDelete.ExecuteNonQuery();
                }
                ArrayList knownEvents = DataContext.Instance.FetchEntity("KnownEvent");
                for (Int32 i = 0; i < knownEvents.Count; i++)
                {
                    if (((KnownEvent)knownEvents[i]).Guid == guid)
                    {
                        knownEvents.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Always opens its own connection. Deletes every row, then clears the cached list so the
        /// two stay empty together.
        /// </summary>
        public static void RemoveAll()
        {
            using( SqlCeConnection conn = new SqlCeConnection( DataContext.Instance.ConnectionString ) )
            {
                using( SqlCeCommand cmdDeleteAll = new SqlCeCommand("DELETE FROM tb_KnownEvent", conn) )
                {
                    conn.Open();
                    cmdDeleteAll.ExecuteNonQuery();
                    conn.Close();
                }
            }
            ArrayList knownEvents = DataContext.Instance.FetchEntity("KnownEvent");
            knownEvents.Clear();
        }

        public int CompareTo(object obj)
        {
            // The comparison is reversed, so later events sort first. Example: this at 9:00 and
            // obj at 10:00 gives 10:00.CompareTo(9:00) = 1, so this sorts after obj. A null obj or
            // one that is not a KnownEvent throws.
            return ((KnownEvent)obj).TouchDate.CompareTo(this.TouchDate);
        }

        /// <summary>
        /// Linear scan of the cache; returns null when no event has the Guid. It returns the cached
        /// instance itself, so changing its fields changes the cache, but not the database, without
        /// a call to Update.
        /// </summary>
        public static KnownEvent Get(Guid guid)
        {
            ArrayList knownEvents = DataContext.Instance.FetchEntity("KnownEvent");
            for (Int32 i = 0; i < knownEvents.Count; i++)
            {
                if (((KnownEvent)knownEvents[i]).Guid == guid)
                {
                    return (KnownEvent)knownEvents[i];
                }
            }
            return null;
        }

        #endregion

        #region Properties

        public Boolean IsReadOnly()
        {
            // Only the EntityStatus.ReadOnly bit is tested; other bits in Status do not affect the
            // result.
            if ( ( this.Status & EntityStatus.ReadOnly ) != 0 )
            {
                return true;
            }
            return false;
        }

        public Boolean IsSent()
        {
            if ( ( this.Status & EntityStatus.Sent ) != 0 )
            {
                return true;
            }
            return false;
        }

        public Boolean IsEdited()
        {
            if ( ( this.Status & EntityStatus.Edited ) != 0 )
            {
                return true;
            }
            return false;
        }

        public Boolean IsInLastSync()
        {
            if ( ( this.Status & EntityStatus.InLastSync ) != 0 )
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Methods
        // -----------------------------------------------------------------------
        // Methods
        // -----------------------------------------------------------------------

        public static Boolean GuidHasFieldNotes(Guid guid)
        {
            // Same scan as Get, but only reports whether some cached event's own Guid equals the
            // argument.
            ArrayList knownEvents = DataContext.Instance.FetchEntity("KnownEvent");
            for (Int32 i = 0; i < knownEvents.Count; i++)
            {
                KnownEvent knownEvent = (KnownEvent)knownEvents[i];
                if (knownEvent.Guid == guid)
                {
                    return true;
                }
            }
            return false;
        }

        public String ToXml()
        {
            // Builds one rawEvent element: its date comes from TouchDate, then entityID (employee)
            // and activityID always follow. locationID appears only for a non-empty jobsite, the
            // equipment block only when the list is non-null (an empty list gives an empty block),
            // and Location last, raw.
            StringBuilder sb = new StringBuilder();
            sb.Append(String.Format("<rawEvent date=\"{0}\">", FormatXml.FormatDateTime(this.TouchDate)));
            sb.Append(string.Format("<entityID>{0}</entityID>", this.EmployeeGuid));
            if (!this.JobsiteGuid.Equals(System.Guid.Empty))
            {
                sb.Append(string.Format("<locationID>{0}</locationID>", this.JobsiteGuid));
            }
            sb.Append(string.Format("<activityID>{0}</activityID>", this.ActivityGuid));
            if (this.EquipmentGuids != null)
            {
                sb.Append("<equipment>");
            
                for (Int32 i = 0; i < this.EquipmentGuids.Count; i++)
                {
                    // Each element is a boxed Guid, so string concatenation writes it in
                    // Guid.ToString form.
                    sb.Append("<equipGuid>" + this.EquipmentGuids[i] + "</equipGuid>");
                }
                sb.Append("</equipment>");
            }
            if (this.Location != null)
            {
                sb.Append(this.Location);
            }
            sb.Append("</rawEvent>");
            return sb.ToString();
        }

        /// <summary>
        /// Walks the cached events, skipping any with the Sent bit, and appends each one's ToXml to
        /// a builder kept per CreatedByGuid. Each distinct employee, jobsite, activity and
        /// equipment guid is added to the caller's lists, which must not be null. Example: three
        /// unsent events, two by creator A and one by B, give count 3 and two session elements.
        /// With nothing unsent it returns null and count 0. Sent flags are not changed here.
        /// </summary>
        public static String GetKnownEventsToSendXml(
            Version appVersion,
            String deviceNickname,
            ArrayList employeeGuidsUsed,
            ArrayList jobsiteGuidsUsed,
            ArrayList activityGuidsUsed,
            ArrayList equipmentGuidsUsed,
            out Int32 count)
        {
            count = 0;
            Hashtable userGuidToXml = new Hashtable();
            ArrayList knownEvents = DataContext.Instance.FetchEntity("KnownEvent");
            for (Int32 i = 0; i < knownEvents.Count; i++)
            {
                KnownEvent knownEvent = (KnownEvent)knownEvents[i];
                if (!knownEvent.IsSent())
                {
                    Guid createdByGuid = knownEvent.CreatedByGuid;
                    // A Hashtable indexer gives null for a missing key, which is how the first
                    // event for each creator is found.
                    StringBuilder sbEvents = (StringBuilder)userGuidToXml[createdByGuid];
                    if (sbEvents == null)
                    {
                        sbEvents = new StringBuilder();
                        userGuidToXml.Add(createdByGuid, sbEvents);
                    }
                    sbEvents.Append(knownEvent.ToXml());

                    count++;
                    if (!employeeGuidsUsed.Contains(knownEvent.EmployeeGuid))
                    {
                        employeeGuidsUsed.Add(knownEvent.EmployeeGuid);
                    }
                    // An empty JobsiteGuid is still added here even though ToXml leaves it out.
                    if (!jobsiteGuidsUsed.Contains(knownEvent.JobsiteGuid))
                    {
                        jobsiteGuidsUsed.Add(knownEvent.JobsiteGuid);
                    }
                    if (!activityGuidsUsed.Contains(knownEvent.ActivityGuid))
                    {
                        activityGuidsUsed.Add(knownEvent.ActivityGuid);
                    }
                    if (knownEvent.EquipmentGuids != null)
                    {
                        for (Int32 j = 0; j < knownEvent.EquipmentGuids.Count; j++)
                        {
                            if (!equipmentGuidsUsed.Contains(knownEvent.EquipmentGuids[j]))
                            {
                                equipmentGuidsUsed.Add(knownEvent.EquipmentGuids[j]);
                            }
                        }
                    }
                }
            }
            if (userGuidToXml.Count > 0)
            {
                StringBuilder sb = new StringBuilder();

                // Hashtable key order is not defined, so sessions need not follow creator or event
                // order.
                foreach (Guid guid in userGuidToXml.Keys)
                {
                    StringBuilder sbEvents = (StringBuilder)userGuidToXml[guid];

                    // Each call makes fresh session guids, so calling again before the events are
                    // marked sent wraps the same events in new sessions.
                    sb.Append(String.Format("<session guid=\"{0}\"", Guid.NewGuid()));
                    sb.Append(String.Format(" date=\"{0}\"", FormatXml.FormatDateTime(DateTime.Now)));
                    // The createdByGuid attribute is left out for events whose creator equals
                    // Constants.GUID_NONE.
                    if (!guid.Equals(Constants.GUID_NONE))
                    {
                        sb.Append(" createdByGuid=\"" + guid + "\"");
                    }
                    sb.Append(">");

                    sb.Append(String.Format("<collector type=\"WindowsMobile\" date=\"{0}\">", FormatXml.FormatDateTime(DateTime.Now)));
                    // The nickname and device ID are XML-encoded; the version is written as its
                    // ToString text.
                    sb.Append(String.Format("<name>{0}</name>", FormatXml.EncodeValue(deviceNickname)));
                    sb.Append(String.Format("<version>{0}</version>", appVersion));
                    sb.Append("</collector>");

                    sb.Append(String.Format("<clock type=\"PocketClock\" date=\"{0}\">", FormatXml.FormatDateTime(DateTime.Now)));
                    sb.Append(String.Format("<serialNumber>{0}</serialNumber>", FormatXml.EncodeValue(DeviceSupport.GetDeviceID())));
                    sb.Append("</clock>");
                    sb.Append("<rawEvents type=\"PocketClock\">");
                    sb.Append(sbEvents);
                    sb.Append("</rawEvents>");

                    sb.Append("</session>");
                }
                return sb.ToString();
            }
            return null;
        }

        #endregion
    }
}
