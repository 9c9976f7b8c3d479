/*
 * Persists job sites in a SQL Server Compact table called tb_Jobsite and keeps an in-memory list
 * of them, obtained from DataContext, in step with the table. Get, GuidExists and the name lookups
 * search that cached list without touching the database. Hydrate, Save, Insert and Remove work on
 * the table and then on the address, contact and device-assignment rows keyed by the site's Guid.
 * Save and Remove also patch the cached list. For sending, edited and unsent sites are written as
 * full XML and other referenced sites as minimal XML, inside one sites element. The Status field
 * is a bit set tested by the Is* methods.
 */
using System;
using System.Collections;
using System.Text;
using System.Data.SqlServerCe;
using System.Globalization;
using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
    public class Jobsite : BasicEntity, IGuid, IComparable
    {
        /// <summary>
        /// Sentinel for an unknown latitude or longitude. It is larger than 360, so LocationValid
        /// rejects it.
        /// </summary>
        public const double MISSING_DATA_VALUE = 999.0;

        public int Status { get; set; }
        public Guid Guid { get; set; }
        public String Comments { get; set; }
        public String IdNumber { get; set; }
        public String Name { get; set; }
        public String ContactName { get; set; }
        /// <summary>
        /// Stored in and loaded from the table's Flags column.
        /// </summary>
        public short FollowsDst { get; set; }
        public Address Address { get; set; }
        public ContactInformation ContactInformation { get; set; }
        public Double Latitude { get; set; }
        public Double Longitude { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public Guid CreatedByGuid { get; set; }
        public short ListImageIndex { get; set; }

        // constructor
        public Jobsite()
        {
            this.Clear();
        }

        /// <summary>
        /// Resets every property to its empty state. Coordinates get the missing-data sentinel,
        /// dates get MinValue and ListImageIndex gets -1. ToXml relies on MinValue and Guid.Empty
        /// to leave out the date and creator attributes.
        /// </summary>
        public void Clear()
        {
            this.Status = 0;
            this.Comments = null;
            this.Guid = Guid.Empty;
            this.IdNumber = null;
            this.Name = null;
            this.ContactName = null;
            this.FollowsDst = 0;
            this.Address = null;
            this.ContactInformation = null;
            this.Latitude = Jobsite.MISSING_DATA_VALUE;
            this.Longitude = Jobsite.MISSING_DATA_VALUE;
            this.CreatedDate = DateTime.MinValue;
            this.ModifiedDate = DateTime.MinValue;
            this.CreatedByGuid = Guid.Empty;
            this.ListImageIndex = -1;
        }

        /// <summary>
        /// Drops the detail fields to save memory while keeping identity, name, status and
        /// coordinates. Hydrate restores them from the database.
        /// </summary>
        public void Dehydrate()
        {
            this.Comments = null;
            this.ContactName = null;
            this.Address = null;
            this.ContactInformation = null;
        }

        /// <summary>
        /// Only checks the upper bound. A coordinate left at the 999 sentinel fails, and any value
        /// up to 360 passes, negatives included.
        /// </summary>
        public bool LocationValid()
        {
            if (this.Latitude > 360.0 || this.Longitude > 360.0)
                return false;
            return true;
        }

        /// <summary>
        /// With a null connection, it opens its own connection, calls itself with it, and disposes
        /// it. Otherwise it runs on the caller's connection.
        /// </summary>
        public void Hydrate(SqlCeConnection conn)
        {
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    this.Hydrate(conn);
                    conn.Close();
                }
                return;
            }

            // The reader indexes below depend on this column order. Flags at index 5 feeds
            // FollowsDst.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT Status,Comments,IdNumber,Name,");
            sql.Append("ContactName,Flags,Latitude,Longitude,CreatedDate,ModifiedDate,CreatedByGuid FROM tb_Jobsite WHERE Guid=");
            sql.Append(FormatSql.GuidToSql(this.Guid));

            using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
            {
                SqlCeDataReader rdr = cmd.ExecuteReader();
                // If no row matches the Guid, the scalar properties keep their current values.
                // Address and ContactInformation are still fetched below.
                if (rdr.Read())
                {
                    this.Status = FormatSql.Int32FromSql(rdr[0]);
                    this.Comments = FormatSql.StringFromSql(rdr[1]);
                    this.IdNumber = FormatSql.StringFromSql(rdr[2]);
                    this.Name = FormatSql.StringFromSql(rdr[3]);
                    this.ContactName = FormatSql.StringFromSql(rdr[4]);
                    this.FollowsDst = FormatSql.Int16FromSql(rdr[5]);
                    // A NULL coordinate column comes back as the 999 sentinel instead of zero.
                    this.Latitude = FormatSql.DoubleFromSql(rdr[6], Jobsite.MISSING_DATA_VALUE);
                    this.Longitude = FormatSql.DoubleFromSql(rdr[7], Jobsite.MISSING_DATA_VALUE);
                    this.CreatedDate = FormatSql.DateTimeFromSql(rdr[8]);
                    this.ModifiedDate = FormatSql.DateTimeFromSql(rdr[9]);
                    this.CreatedByGuid = FormatSql.GuidFromSql(rdr[10]);
                }
                rdr.Close();
            }

            this.Address = Address.Get(conn, this.Guid);
            this.ContactInformation = ContactInformation.Get(conn, this.Guid);
        }

        // Uses the approximate location from the address
        public void UpdateLatLongFromAddress()
        {
            // Resets to the sentinel first, so a site with no address or no address location ends
            // up marked as missing rather than keeping old coordinates.
            this.Latitude = MISSING_DATA_VALUE;
            this.Longitude = MISSING_DATA_VALUE;
            if (this.Address == null || this.Address.Location == null)
                return;

            double lat, lon;

            FormatXml.LatLongFromValue(this.Address.Location, out lat, out lon);

            this.Latitude = lat;
            this.Longitude = lon;
        }

        /// <summary>
        /// Builds a new site with a fresh Guid and Status set to Edited only. That makes it qualify
        /// for the next GetJobsitesToSendXml pass. It then writes the device assignments, address,
        /// contact information and the site row on the given connection.
        /// </summary>
        public static Jobsite InsertNew(
            SqlCeConnection conn,
            String name,
            String contactName,
            String idNumber,
            String comments,
            Guid createdByGuid,
            ContactInformation contactInformation,
            Address address,
            ArrayList assignedDevices)
        {
            Jobsite newSite = new Jobsite();

            newSite.Status = EntityStatus.Edited;
            newSite.Comments = comments;
            newSite.Guid = Guid.NewGuid();
            newSite.IdNumber = idNumber;
            newSite.Name = name;
            newSite.ContactName = contactName;
            newSite.FollowsDst = 0;
            newSite.ContactInformation = contactInformation;
            newSite.Address = address;
            newSite.CreatedDate = DateTime.UtcNow;
            newSite.ModifiedDate = DateTime.UtcNow;
            newSite.CreatedByGuid = createdByGuid;

            // Device assignments are stored under the new Guid before the site row exists. Save
            // writes only the site, address and contact rows.
            AssignedDevice.Set(conn, assignedDevices, newSite.Guid);

            if (newSite.Address != null)
                newSite.Address.Radius = 0.4023368046725;
            newSite.UpdateLatLongFromAddress();
            // The UPDATE inside Save matches no row for a new Guid, so it falls through to Insert.
            newSite.Save(conn);

            return newSite;
        }

        /// <summary>
        /// Works as an upsert. It first tries an UPDATE by Guid and inserts only when no row was
        /// affected. It then saves the address and contact information and puts this object into
        /// the cached list. A null connection is handled as in Hydrate.
        /// </summary>
        public void Save(SqlCeConnection conn)
        {
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    this.Save(conn);
                    conn.Close();
                }
                return;
            }

            // build and execute the update query
            StringBuilder sql = new StringBuilder();

            sql.Append( "UPDATE tb_Jobsite SET " );
            sql.Append( String.Format("Status = {0},", this.Status) );
            sql.Append( String.Format(@"Comments = {0},", FormatSql.StringToSql(this.Comments)) );
            sql.Append( String.Format(@"IdNumber = {0},", FormatSql.StringToSql(this.IdNumber)) );
            sql.Append( String.Format(@"Name = {0},", FormatSql.StringToSql(this.Name)) );
            sql.Append( String.Format(@"ContactName = {0},", FormatSql.StringToSql(this.ContactName)) );
            sql.Append( String.Format(@"Flags = {0},", this.FollowsDst) );
            // The invariant culture keeps the decimal point as a period in the SQL text, whatever
            // the device's locale.
            sql.Append( String.Format(CultureInfo.InvariantCulture, @"Latitude = {0},", this.Latitude) );
            sql.Append( String.Format(CultureInfo.InvariantCulture, @"Longitude = {0},", this.Longitude) );
            sql.Append( String.Format(@"CreatedDate = {0},", FormatSql.DateTimeToSql(this.CreatedDate)) );
            sql.Append( String.Format(@"ModifiedDate = {0},", FormatSql.DateTimeToSql(this.ModifiedDate)) );
            sql.Append( String.Format(@"CreatedByGuid = {0}", FormatSql.GuidToSql(this.CreatedByGuid)) );
            sql.Append( String.Format(" WHERE Guid = {0}", FormatSql.GuidToSql(this.Guid)) );

            using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
            {
                // ExecuteNonQuery returns the affected row count. Zero means the Guid is not in
                // the table yet.
                if (cmd.ExecuteNonQuery() == 0)
                    this.Insert(conn);
            }

            Address.Set(conn, this.Address, this.Guid);
            ContactInformation.Set(conn, this.ContactInformation, this.Guid);

            // The list returned here is edited in place. An entry with the same Guid is replaced
            // by this instance, and otherwise the instance is appended.
            ArrayList rows = DataContext.Instance.FetchEntity("Jobsite");
            bool updated = false;

            for (int i = 0; i < rows.Count; i++)
            {
                if (((Jobsite)rows[i]).Guid == this.Guid)
                {
                    rows[i] = this;
                    updated = true;
                    break;
                }
            }

            if (!updated)
                rows.Add(this);
        }

        /// <summary>
        /// Only called from Save after an UPDATE matched nothing. The values must be appended in
        /// the same order as the column list.
        /// </summary>
        private void Insert(SqlCeConnection conn)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(@"INSERT INTO tb_Jobsite(Status,Guid,Comments,IdNumber");
            sql.Append(",Name,ContactName");
            sql.Append(",Flags,Latitude,Longitude,CreatedDate,ModifiedDate,CreatedByGuid) VALUES(");
            sql.Append(this.Status);
            sql.Append(@",");
            sql.Append(FormatSql.GuidToSql(this.Guid));
            sql.Append(@",");
            sql.Append(FormatSql.StringToSql(this.Comments));
            sql.Append(@",");
            sql.Append(FormatSql.StringToSql(this.IdNumber));
            sql.Append(@",");
            sql.Append(FormatSql.StringToSql(this.Name));
            sql.Append(@",");
            sql.Append(FormatSql.StringToSql(this.ContactName));
            sql.Append(@",");
            sql.Append(this.FollowsDst);
            sql.Append(@",");
            sql.Append(this.Latitude.ToString(CultureInfo.InvariantCulture));
            sql.Append(@",");
            sql.Append(this.Longitude.ToString(CultureInfo.InvariantCulture));
            sql.Append(@",");
            sql.Append(FormatSql.DateTimeToSql(this.CreatedDate));
            sql.Append(@",");
            sql.Append(FormatSql.DateTimeToSql(this.ModifiedDate));
            sql.Append(@",");
            sql.Append(FormatSql.GuidToSql(this.CreatedByGuid));
            sql.Append(")");

            using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the site row by Guid. It then passes null to Address, ContactInformation and
        /// AssignedDevice Set for that Guid, and removes the first matching entry from the cached
        /// list. A null connection is handled as in Hydrate.
        /// </summary>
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
                return;
            }
            string sql = String.Format("DELETE FROM tb_Jobsite WHERE Guid = {0}", FormatSql.GuidToSql(guid));
            SqlCeCommand cmd = new SqlCeCommand(sql, conn);
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                // Disposes the command even if the DELETE throws. In that case the dependent rows
                // and the cache are left untouched.
                if (cmd != null)
                    cmd.Dispose();
            }

            Address.Set(conn, null, guid);
            ContactInformation.Set(conn, null, guid);
            AssignedDevice.Set(conn, null, guid);

            ArrayList rows = DataContext.Instance.FetchEntity("Jobsite");

            for (int i = 0; i < rows.Count; i++)
            {
                if (((Jobsite)rows[i]).Guid == guid)
                {
                    rows.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// JobsiteShow values 2 and 3 prefer the IdNumber as the title, falling back to Name when
        /// it is null. Any other value uses Name.
        /// </summary>
        private string GetTitleInternal()
        {
            if(DataContext.Instance.Settings.JobsiteShow == 3 || DataContext.Instance.Settings.JobsiteShow == 2)
            {
                if(this.IdNumber != null)
                    return this.IdNumber;
                return this.Name;
            }
            return this.Name;
        }

        /// <summary>
        /// Chooses what goes beside the title. For 0 and 3, and for unrecognised values, it is
        /// empty. For 2 it is Name, but only when IdNumber is set, because then the title is the
        /// IdNumber. For 1 it is the IdNumber, or empty when that is null.
        /// </summary>
        private string GetSubtitleInternal()
        {
            if(DataContext.Instance.Settings.JobsiteShow == 3 || DataContext.Instance.Settings.JobsiteShow == 0)
                return "";
            if(DataContext.Instance.Settings.JobsiteShow == 2)
            {
                if(this.IdNumber != null)
                    return this.Name;
                return "";
            }
            if(DataContext.Instance.Settings.JobsiteShow == 1)
            {
                if(this.IdNumber != null)
                    return this.IdNumber;
                return "";
            }
            return "";
        }

        /// <summary>
        /// Combines title and subtitle. With IdNumber "A1" and Name "North": setting 2 gives "A1
        /// (North)", setting 1 gives "North (A1)", and setting 0 gives "North".
        /// </summary>
        public string TitleSingle
        {
            get
            {
                string title = this.Title;
                string subtitle = this.Subtitle;
                if(subtitle.Length == 0)
                    return title;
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
                return GetSubtitleInternal();
            }
        }
        public string ListTitle
        {
            get
            {
                return GetTitleInternal();
            }
        }

        /// <summary>
        /// Same text as Subtitle, except that an empty subtitle is shown as "(no ID)". This happens
        /// even under settings 0 and 3, where the subtitle is always empty.
        /// </summary>
        public string ListSubtitle
        {
            get
            {
                string str = GetSubtitleInternal();
                if(str.Length == 0)
                    return "(no ID)";
                return str;
            }
        }


        public static bool GuidExists(Guid guid)
        {
            ArrayList entities = DataContext.Instance.FetchEntity("Jobsite");
            for (int i = 0; i < entities.Count; i++)
            {
                if(((Jobsite)entities[i]).Guid == guid)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Case-insensitive match through ToLower on both sides. It returns the first matching
        /// site's Guid, or Guid.Empty when none matches.
        /// </summary>
        public static Guid GetGuidByName(String name)
        {
            name = name.ToLower();
            ArrayList entities = DataContext.Instance.FetchEntity("Jobsite");
            for (int i = 0; i < entities.Count; i++)
            {
                if (((Jobsite)entities[i]).Name.ToLower() == name)
                    return ((Jobsite)entities[i]).Guid;
            }

            return Guid.Empty;
        }

        public static String GetNameByGuid(Guid guid)
        {
            ArrayList entities = DataContext.Instance.FetchEntity("Jobsite");
            for (int i = 0; i < entities.Count; i++)
            {
                if (((Jobsite)entities[i]).Guid == guid)
                    return ((Jobsite)entities[i]).Name;
            }

            return null;
        }

        /// <summary>
        /// Guid.Empty returns null straight away without scanning the cached list.
        /// </summary>
        public static Jobsite Get(Guid guid)
        {
            if (guid == Guid.Empty)
                return null;

            ArrayList entities = DataContext.Instance.FetchEntity("Jobsite");
            for (int i = 0; i < entities.Count; i++)
            {
                if (((Jobsite)entities[i]).Guid == guid)
                    return (Jobsite)entities[i];
            }

            return null;
        }

        /// <summary>
        /// A null name returns null. Otherwise it is the same case-insensitive, first-match search
        /// as GetGuidByName, but it returns the object.
        /// </summary>
        public static Jobsite FetchWithName(string name)
        {
            if (name == null)
                return null;

            ArrayList jobsites = DataContext.Instance.FetchEntity("Jobsite");
            Jobsite result = null;
            for(int i = 0; i < jobsites.Count; i++)
            {
                Jobsite site = (Jobsite)jobsites[i];
                if (site.Name.ToLower() == name.ToLower())
                {
                    result = site;
                    break;
                }
            }
            return result;
        }

        //Used to compare one jobsite to another to sort the list
        public int CompareTo(object obj)
        {
            // Orders sites by ListTitle using culture-sensitive string comparison. The sort order
            // therefore changes with the JobsiteShow setting.
            return this.ListTitle.CompareTo(((Jobsite)obj).ListTitle);
        }

        /// <summary>
        /// Each Is* method tests a single bit of Status, so several can be true at once.
        /// </summary>
        public bool IsReadOnly()
        {
            if ((this.Status & EntityStatus.ReadOnly) != 0)
                return true;
            else
                return false;
        }

        public bool IsSent()
        {
            if ((this.Status & EntityStatus.Sent) != 0)
                return true;
            else
                return false;
        }

        public bool IsEdited()
        {
            if ((this.Status & EntityStatus.Edited) != 0)
                return true;
            else
                return false;
        }

        public bool IsInLastSync()
        {
            if ((this.Status & EntityStatus.InLastSync) != 0)
                return true;
            else
                return false;
        }

        public bool IsDeactivated()
        {
            if ((this.Status & EntityStatus.Deactivated) != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Replaces the whole status with just the Edited bit. This clears Sent, ReadOnly,
        /// InLastSync and Deactivated, so the site qualifies for the next send.
        /// </summary>
        public void SetEditedAndUnsent()
        {
            this.Status = EntityStatus.Edited;
        }

        //has assignment guids appended
        public string ToXml(ref int assignmentCount)
        {
            this.Hydrate(null);

            StringBuilder sw = new StringBuilder();

            // The date and creator attributes are left out when they still hold the MinValue or
            // Guid.Empty defaults from Clear.
            sw.Append( string.Format("<site guid=\"{0}\"", this.Guid) );
            if(this.CreatedDate != DateTime.MinValue)
                sw.Append( string.Format(" createdDate=\"{0}\"", FormatXml.FormatDateTime(this.CreatedDate)) );
            if(this.ModifiedDate != DateTime.MinValue)
                sw.Append( string.Format(" modifiedDate=\"{0}\"", FormatXml.FormatDateTime(this.ModifiedDate)) );
            if(this.CreatedByGuid != Guid.Empty)
                sw.Append( string.Format(" createdByGuid=\"{0}\"", this.CreatedByGuid) );
            sw.Append( ">" );

            if(this.IdNumber != null)
                sw.Append( "<number>" + FormatXml.EncodeValue(this.IdNumber) + "</number>" );
            // The name element is always written. The number, contact, comment, address and
            // contact-information elements appear only when set.
            sw.Append( string.Format("<name>{0}</name>", FormatXml.EncodeValue(this.Name)) );
            if(this.ContactName != null)
                sw.Append( "<contactName>" + FormatXml.EncodeValue(this.ContactName) + "</contactName>" );
            if(this.Comments != null)
                sw.Append( "<comment>" + FormatXml.EncodeValue(this.Comments) + "</comment>" );
            if(this.Address != null)
                sw.Append( this.Address.ToXml() );
            if(this.ContactInformation != null)
                sw.Append(this.ContactInformation.ToXml());

            AssignedDevice.AddAssignedDevicesToSend(AssignedDevice.Get(null, this.Guid), sw, ref assignmentCount);
            sw.Append( "</site>" );

            return sw.ToString();
        }

        /// <summary>
        /// Identifies a site by Guid and name only. It is used for sites that are referenced but
        /// not edited.
        /// </summary>
        public string ToMinimalXml()
        {
            StringBuilder sw = new StringBuilder();
            sw.Append("<site guid=\"" + this.Guid + "\">");
            sw.Append( string.Format("<name>{0}</name>",FormatXml.EncodeValue(this.Name)) );
            sw.Append("</site>");

            return sw.ToString();
        }

        /// <summary>
        /// Builds the sites payload in two passes. The first pass writes full XML for each cached
        /// site that is edited and not yet sent. The second writes minimal XML for each remaining
        /// Guid in entityGuidsUsed. It returns null when neither pass produced anything.
        /// </summary>
        public static string GetJobsitesToSendXml(ArrayList entityGuidsUsed, ref int fullJobsiteCount, ref int assignmentCount)
        {
            StringBuilder data = new StringBuilder();

            ArrayList jobsites = DataContext.Instance.FetchEntity("Jobsite");

            for (int i = 0; i < jobsites.Count; i++)
            {
                Jobsite jobsite = (Jobsite)jobsites[i];

                if (jobsite.IsEdited() && !jobsite.IsSent())
                {
                    data.Append(jobsite.ToXml(ref assignmentCount)); //assignments are added here
                    // Removing the Guid from the caller's list stops the second pass from emitting
                    // a duplicate minimal entry. For example, with A edited and unsent and
                    // entityGuidsUsed holding A and B, the result is A in full and B minimal, and
                    // fullJobsiteCount rises by one.
                    entityGuidsUsed.Remove(jobsite.Guid);
                    fullJobsiteCount += 1;
                }
            }

            for (int i = 0; i < entityGuidsUsed.Count; i++)
            {
                Guid guid = (Guid)entityGuidsUsed[i];
                // Empty Guids in the caller's list are skipped. A Guid with no cached site is
                // logged and left out of the output.
                if (guid != Guid.Empty)
                {
                    Jobsite jobsite = (Jobsite)DataContext.Instance.FetchEntityWithGuid("Jobsite", guid);
                    if (jobsite == null)
                    {
                        garsaTra.CF.Util.LogFile.Instance.AddError("Jobsite.JobsitesToSendXml: Failed to find: " + guid);
                    }
                    else
                    {
                        data.Append(jobsite.ToMinimalXml());
                    }
                }
            }

            if (data.Length > 0)
            {
                StringBuilder xml = new StringBuilder();

                xml.Append("<sites schemaID=\"100\">");
                xml.Append(data.ToString());
                xml.Append("</sites>");

                return xml.ToString();
            }

            return null;
        }

        /// <summary>
        /// Resolves serial numbers that are assigned both to this site and to another job site,
        /// keeping the assignment with the later issue date. Ties go to this site. Deletions are
        /// run only after the reader is closed.
        /// </summary>
        public void removeAssignmentsFromOthers(SqlCeConnection conn)
        {
            ArrayList entityGuids = new ArrayList();

            string sqlQuery = "SELECT Guid, EntityGuid, SerialNumber, IssuedDate FROM tb_AssignedDevice WHERE Type = " + AssignedDevice.ASSIGNMENT_TYPE.JOBSITE;
            using (SqlCeCommand cmd = new SqlCeCommand(sqlQuery, conn))
            {
                SqlCeDataReader rdr = cmd.ExecuteReader();

                ArrayList aDevices = AssignedDevice.Get(conn, this.Guid);

                while (rdr.Read())
                {
                    // Rows owned by this site are ignored. Each remaining row is compared against
                    // every device assigned here.
                    if (!FormatSql.GuidFromSql(rdr[1]).Equals(this.Guid))
                    {
                        String serial = FormatSql.StringFromSql(rdr[2]);
                        DateTime issue = FormatSql.DateTimeFromSql(rdr[3]);
                        if (aDevices != null)
                        {
                            foreach (AssignedDevice aDevice in aDevices)
                                if (serial.Equals(aDevice.SerialNumber))
                                    if (aDevice.IssuedDate >= issue)
                                        entityGuids.Add(FormatSql.GuidFromSql(rdr[0]));
                                    else
                                        entityGuids.Add(aDevice.Guid);
                        }
                    }
                }
                rdr.Close();
            }

            // A single command object is reused, with only CommandText changed for each queued
            // Guid.
            using (SqlCeCommand cmd = new SqlCeCommand())
            {
                cmd.Connection = conn;
                foreach (Guid guid in entityGuids)
                {
                    cmd.CommandText = "DELETE FROM tb_AssignedDevice WHERE Guid = " + FormatSql.GuidToSql(guid);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Finds the entity that currently holds the serial as a job clock at the given time, then
        /// looks it up in the cached site list. It returns null when no assignment is active or the
        /// Guid is not a cached site.
        /// </summary>
        public static Jobsite FindJobsiteWithActiveJobClock(SqlCeConnection conn, String serial, DateTime dt)
        {
            Guid siteGuid = AssignedDevice.FindActiveAssignedDeviceEntityGuidForSerial(conn, serial, dt, AssignedDevice.ASSIGNMENT_TYPE.JOB_CLOCK);
            Jobsite jobsite = null;
            if (siteGuid != Guid.Empty)
                jobsite = Jobsite.Get(siteGuid);

            return jobsite;
        }

        /// <summary>
        /// Writes the flag into the Flags column of every row in tb_Jobsite. FollowsDst on cached
        /// Jobsite objects is not changed.
        /// </summary>
        public static void ApplyDaylightSavingsFollowFlag(SqlCeConnection conn, int flag)
        {
            using (SqlCeCommand cmd = new SqlCeCommand("UPDATE tb_Jobsite SET Flags = " + flag, conn))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }
}
