/*
 * Holds one employee record, persists it to the SQL CE table tb_Employee, and mirrors it in the
 * ArrayList that DataContext.Instance.FetchEntity("Employee") returns, which serves as an
 * in-memory cache. Save tries an UPDATE first and falls back to Insert when no row matched, then
 * writes the Address and ContactInformation children and puts this instance into the cache. Remove
 * reverses that for the row, its children and the cache entry. The lookup methods only scan the
 * cache. Dehydrate drops the large fields of cached objects and Hydrate reloads them. The title
 * properties and ToXml turn an employee into display text and sync XML.
 */
using System;
using System.Collections;
using System.Data.SqlServerCe;
using System.Text;
using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
	/// <summary>
	/// Status bits:
	/// 1 - sent - we sent this to the server or we just inserted it on the server.
	///     as far as we're concerned, sent means we don't have to send it again!
	/// 2 - read only - don't allow user to edit or delete
	/// 4 - edited - note that this is only valid if the sent bit is also set
	///      edits made to employees not sent to server are ignored.
	/// 8 - exists in last sync - used on PPC to determine those employees who are
	///     on the activesync software the last time data was transfered.
	///     any employee left in the unknown bit should be deactivated on the server.
	/// 16 - deactivated
	/// </summary>
	public class Employee : BasicEntity, IGuid, IComparable
	{

        /// <summary>
        /// A flag word tested bit by bit against EntityStatus masks by the Is... methods; InsertNew
        /// starts it at EntityStatus.Edited.
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Key for the tb_Employee row, for every cache lookup, and for the Address,
        /// ContactInformation and AssignedDevice records tied to this employee.
        /// </summary>
        public Guid Guid { get; set; }
        public string Comments { get; set; }
        public string IdNumber { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Suffix { get; set; }
        public short Language { get; set; }
        public long Permissions { get; set; }
        /// <summary>
        /// Persisted in the column E1: Save and Insert write it there and Hydrate reads it back
        /// from reader index 16.
        /// </summary>
        public int ApplicationMask { get; set; }
        public DateTime HireDate { get; set; }
        public DateTime BirthDate { get; set; }
        /// <summary>
        /// FetchWithPin matches this against Misc.Base64Encode of the entered pin, so it holds the
        /// encoded form, and ToXml writes it out in that form.
        /// </summary>
        public string Pin { get; set; }
        /// <summary>
        /// This field, Address, Photo and Comments are the ones Dehydrate clears and Hydrate
        /// reloads.
        /// </summary>
        public ContactInformation ContactInformation { get; set; }
        public Address Address { get; set; }
        public byte[] Photo { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public Guid CreatedByGuid { get; set; }
        /// <summary>
        /// Save and Insert never write it and Hydrate never reads it; Clear sets it to -1.
        /// </summary>
        public short ListImageIndex { get; set; }

        public Employee()
		{
			// Running Clear here gives a new instance the same defaults as a reset one, including
			// -1 for ListImageIndex.
			this.Clear();
		}

		/// <summary>
		/// Dates go to DateTime.MinValue and Guids to Guid.Empty, which ToXml treats as unset and
		/// leaves out of the attributes and elements.
		/// </summary>
		public void Clear()
		{
            this.Status = 0;
            this.Comments = null;
			this.Guid = Guid.Empty;
            this.IdNumber = null;
            this.FirstName = null;
            this.MiddleName = null;
            this.LastName = null;
            this.Suffix = null;
            this.Language = 0;
            this.Permissions = 0L;
            this.ApplicationMask = 0;
            this.HireDate = DateTime.MinValue;
            this.BirthDate = DateTime.MinValue;
            this.Pin = null;
            this.ContactInformation = null;
            this.Address = null;
            this.Photo = null;
            this.CreatedDate = DateTime.MinValue;
            this.ModifiedDate = DateTime.MinValue;
            this.CreatedByGuid = Guid.Empty;
            this.ListImageIndex = -1;
		}

        /// <summary>
        /// This object is loaded once and used all the time.
        /// The comments and other large blob fields are 
        /// dehydated to save memory so we need a way to get that 
        /// information back when needed.
        /// </summary>
        public void Dehydrate()
        {
            // Only the large fields are dropped; the Guid, names, IdNumber, Pin and Status stay,
            // so lookups, PIN checks and titles keep working on a dehydrated cached object.
            this.Comments = null;
            this.ContactInformation = null;
            this.Address = null;
            this.Photo = null;
        }

        /// <summary>
        /// Hydrate an already existing dehydrated object...more memory efficient.
        /// You need ot dehydrate and hydrate everytime for this to work.
        /// </summary>
        /// <param name="conn"></param>
        public void Hydrate(SqlCeConnection conn)
        {
            // With no connection, one is opened from DataContext.Instance.ConnectionString and the
            // method calls itself with it. A connection passed in must already be open, and it is
            // left open.
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    this.Hydrate(conn);
                    conn.Close();
                }
            }
            else
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT Status,Comments,IdNumber,FirstName,MiddleName,LastName,Suffix,");
                // The column order here must match the reader indexes below; E1, the last column,
                // lands in ApplicationMask at index 16.
                sql.Append("HireDate,BirthDate,Language,Permissions,Pin,Photo,CreatedDate,ModifiedDate,CreatedByGuid,E1 FROM tb_Employee WHERE Guid=");
                sql.Append(FormatSql.GuidToSql(this.Guid));
                using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
                {
                    SqlCeDataReader reader = cmd.ExecuteReader();
                    // When no row exists, every field keeps its current value, but Address and
                    // ContactInformation are still fetched below. When a row does exist, every
                    // selected column is overwritten, so unsaved in-memory changes such as Status
                    // or names are replaced.
                    if (reader.Read())
                    {
                        this.Status = FormatSql.Int32FromSql(reader[0]);
                        this.Comments = FormatSql.StringFromSql(reader[1]);
                        this.IdNumber = FormatSql.StringFromSql(reader[2]);
                        this.FirstName = FormatSql.StringFromSql(reader[3]);
                        this.MiddleName = FormatSql.StringFromSql(reader[4]);
                        this.LastName = FormatSql.StringFromSql(reader[5]);
                        this.Suffix = FormatSql.StringFromSql(reader[6]);
                        this.HireDate = FormatSql.DateTimeFromSql(reader[7]);
                        this.BirthDate = FormatSql.DateTimeFromSql(reader[8]);
                        this.Language = FormatSql.Int16FromSql(reader[9]);
                        this.Permissions = FormatSql.Int64FromSql(reader[10]);
                        this.Pin = FormatSql.StringFromSql(reader[11]);
                        this.Photo = FormatSql.BytesFromSql(reader[12]);
                        this.CreatedDate = FormatSql.DateTimeFromSql(reader[13]);
                        this.ModifiedDate = FormatSql.DateTimeFromSql(reader[14]);
                        this.CreatedByGuid = FormatSql.GuidFromSql(reader[15]);
                        this.ApplicationMask = FormatSql.Int32FromSql(reader[16]);
                    }
                    // The reader is closed before the child queries run on the same connection.
                    reader.Close();
                }
                // Both child records are looked up by this employee's Guid, so they are restored
                // even if the main row was missing.
                this.Address = Address.Get(conn, this.Guid);
                this.ContactInformation = ContactInformation.Get(conn, this.Guid);
            }
        }

        /// <summary>
        /// Creates an employee with a fresh Guid and UTC creation and modification times. Save
        /// stores it and adds it to the cache, and then the device assignments are written for its
        /// Guid.
        /// </summary>
        public static Employee InsertNew(SqlCeConnection conn, string firstName, string middleName, string lastName,
            string suffix, string idNumber, string pin, DateTime hireDate, DateTime birthDate, short language,
            string comments, ContactInformation contactInformation, Address address, ArrayList assignedDevices,
            Guid createdByGuid, byte[] photo)
        {
            Employee employee = new Employee();
            // Edited without Sent is the combination GetEmployeesToSendXml picks for a full
            // upload.
            employee.Status = EntityStatus.Edited;
            employee.Comments = comments;
            // A new Guid matches no existing row, so the UPDATE in Save affects zero rows and Save
            // falls through to Insert.
            employee.Guid = Guid.NewGuid();
            employee.IdNumber = idNumber;
            employee.FirstName = firstName;
            employee.MiddleName = middleName;
            employee.LastName = lastName;
            employee.Suffix = suffix;
            employee.Language = language;
            employee.Permissions = 0;
            employee.ApplicationMask = 0;
            employee.HireDate = hireDate;
            employee.BirthDate = birthDate;
            employee.Pin = pin;
            employee.ContactInformation = contactInformation;
            employee.Address = address;
            employee.CreatedDate = DateTime.UtcNow;
            employee.ModifiedDate = DateTime.UtcNow;
            employee.CreatedByGuid = createdByGuid;
            employee.Photo = photo;
            employee.Save(conn);
            AssignedDevice.Set(conn, assignedDevices, employee.Guid);
            return employee;
        }

        /// <summary>
        /// Writes this object's current fields, whether or not it exists in the table yet; a null
        /// connection is replaced by a temporary one, as in Hydrate.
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
            }
            else
            {
                // Now try to update.  The return count tells us if there was
                // an existing record in the database.
                StringBuilder sql = new StringBuilder();
                // ExecuteNonQuery on this UPDATE returns the number of rows changed. That count is
                // the only test for whether a row with this Guid exists.
                sql.Append("UPDATE tb_Employee SET ");
                sql.Append(string.Format("Status = {0},", Status));
                sql.Append(string.Format("Comments = {0},", FormatSql.StringToSql(Comments)));
                sql.Append(string.Format("IdNumber = {0},", FormatSql.StringToSql(IdNumber)));
                sql.Append(string.Format("FirstName = {0},", FormatSql.StringToSql(FirstName)));
                sql.Append(string.Format("MiddleName = {0},", FormatSql.StringToSql(MiddleName)));
                sql.Append(string.Format("LastName = {0},", FormatSql.StringToSql(LastName)));
                sql.Append(string.Format("Suffix = {0},", FormatSql.StringToSql(Suffix)));
                sql.Append(string.Format("HireDate = {0},", FormatSql.DateTimeToSql(HireDate)));
                sql.Append(string.Format("BirthDate = {0},", FormatSql.DateTimeToSql(BirthDate)));
                sql.Append(string.Format("Language = {0},", Language));
                sql.Append(string.Format("Permissions = {0},", Permissions));
                sql.Append(string.Format("E1 = {0},", ApplicationMask));
                sql.Append(string.Format("Pin = {0},", FormatSql.StringToSql(Pin)));
                // The photo is bound through the @Photo parameter below instead of being formatted
                // into the SQL text, because it is a byte array.
                sql.Append("Photo = @Photo,");
                sql.Append(string.Format("CreatedDate = {0},", FormatSql.DateTimeToSql(CreatedDate)));
                sql.Append(string.Format("ModifiedDate = {0},", FormatSql.DateTimeToSql(ModifiedDate)));
                // The last SET item has no trailing comma because the WHERE clause follows
                // directly.
                sql.Append(string.Format("CreatedByGuid = {0}", FormatSql.GuidToSql(CreatedByGuid)));
                sql.Append(string.Format(" WHERE Guid = {0}", FormatSql.GuidToSql(Guid)));
                using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
                {
                    if (this.Photo == null)
                    {
                        // A null photo stores SQL NULL.
                        cmd.Parameters.Add("@Photo", DBNull.Value);
                    }
                    else
                    {
                        // Bound as Image with the array length as its size.
                        cmd.Parameters.Add("@Photo", System.Data.SqlDbType.Image, this.Photo.Length).Value = this.Photo;
                    }
                    // Zero rows updated means no record with this Guid, so the same values are
                    // inserted instead.
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        this.Insert(conn);
                    }
                }
                // Save child items.
                Address.Set(conn, this.Address, this.Guid);
                // The children are written only after the main row exists, and they are keyed by
                // the same Guid.
                ContactInformation.Set(conn, this.ContactInformation, this.Guid);
                // Keeps the cache in step with the table. An entry with the same Guid is replaced
                // by this very instance, otherwise this instance is appended, so at most one
                // cached entry per Guid comes from Save. If this object is hydrated, the cached
                // copy keeps its large fields afterward.
                ArrayList myArray = DataContext.Instance.FetchEntity("Employee");
                bool found = false;
                for (int i = 0; i < myArray.Count; i++)
                {
                    if (((Employee)myArray[i]).Guid == this.Guid)
                    {
                        myArray[i] = this;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    myArray.Add(this);
                }
            }
        }

        /// <summary>
        /// Called only from Save after the UPDATE matched nothing. The column list and the VALUES
        /// list must stay in the same order, with E1 receiving ApplicationMask.
        /// </summary>
        private void Insert(SqlCeConnection conn)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO tb_Employee(Status,Guid,Comments,IdNumber");
            sql.Append(",FirstName,MiddleName,LastName,Suffix");
            sql.Append(",HireDate,BirthDate,Language,Permissions,E1,Pin,Photo,CreatedDate,ModifiedDate,CreatedByGuid) VALUES(");
            // Numeric fields are appended as plain numbers; strings, dates and Guids go through
            // FormatSql.
            sql.Append(Status);
            sql.Append(","); sql.Append(FormatSql.GuidToSql(Guid));
            sql.Append(","); sql.Append(FormatSql.StringToSql(Comments));
            sql.Append(","); sql.Append(FormatSql.StringToSql(IdNumber));
            sql.Append(","); sql.Append(FormatSql.StringToSql(FirstName));
            sql.Append(","); sql.Append(FormatSql.StringToSql(MiddleName));
            sql.Append(","); sql.Append(FormatSql.StringToSql(LastName));
            sql.Append(","); sql.Append(FormatSql.StringToSql(Suffix));
            sql.Append(","); sql.Append(FormatSql.DateTimeToSql(HireDate));
            sql.Append(","); sql.Append(FormatSql.DateTimeToSql(BirthDate));
            sql.Append(","); sql.Append(Language);
            sql.Append(","); sql.Append(Permissions);
            sql.Append(","); sql.Append(ApplicationMask);
            sql.Append(","); sql.Append(FormatSql.StringToSql(Pin));
            // Uses the same @Photo parameter binding as Save, added to the command below.
            sql.Append(","); sql.Append("@Photo");
            sql.Append(","); sql.Append(FormatSql.DateTimeToSql(CreatedDate));
            sql.Append(","); sql.Append(FormatSql.DateTimeToSql(ModifiedDate));
            sql.Append(","); sql.Append(FormatSql.GuidToSql(CreatedByGuid)); sql.Append(")");
            using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
            {
                if (this.Photo == null)
                {
                    cmd.Parameters.Add("@Photo", DBNull.Value);
                }
                else
                {
                    cmd.Parameters.Add("@Photo", System.Data.SqlDbType.Image, this.Photo.Length).Value = this.Photo;
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the row, then calls each child setter with null for this Guid, then drops the
        /// cached entry. An unknown Guid deletes nothing and raises no error.
        /// </summary>
        public static void Remove(SqlCeConnection conn, Guid guid)
        {
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    Employee.Remove(conn, guid);
                    conn.Close();
                }
            }
            else
            {
                string sql = string.Format("DELETE FROM tb_Employee WHERE Guid = {0}", FormatSql.GuidToSql(guid));
                using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                // The child setters run even if the DELETE affected no row.
                Address.Set(conn, null, guid);
                ContactInformation.Set(conn, null, guid);
                AssignedDevice.Set(conn, null, guid);
                // Remove from the internal list of objects.
                ArrayList myArray = DataContext.Instance.FetchEntity("Employee");
                // Only the first cached match is removed. Save keeps the list to one entry per
                // Guid, so one match is expected.
                for (int i = 0; i < myArray.Count; i++)
                {
                    if (((Employee)myArray[i]).Guid == guid)
                    {
                        myArray.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        #region Formatting

        /// <summary>
        /// With EmployeeShow set to IdNumberOnly or OnlyIfPresent, the title is the IdNumber when
        /// it is not null; in every other case it is the name in the given order. For example, with
        /// OnlyIfPresent, IdNumber "E7" gives the title "E7", while a null IdNumber gives "Ann
        /// Lee".
        /// </summary>
        private string GetTitleInternal(int nameFormat)
        {
            if ((DataContext.Instance.Settings.EmployeeShow == (int)EmployeeShow.IdNumberOnly) ||
                (DataContext.Instance.Settings.EmployeeShow == (int)EmployeeShow.OnlyIfPresent))
            {
                // Only null is tested, so an empty IdNumber becomes an empty title.
                if (IdNumber != null)
                {
                    return IdNumber;
                }
                else
                {
                    return GetFormattedName(nameFormat);
                }
            }
            else
            {
                return GetFormattedName(nameFormat);
            }
        }

        /// <summary>
        /// Returns the part that GetTitleInternal did not show. IdNumberOnly and Neither give "".
        /// OnlyIfPresent gives the name when IdNumber is set. Both gives the IdNumber (the title
        /// already holds the name). Any other setting gives "". It never returns null, which
        /// TitleSingle and ListSubtitle rely on when they read Length.
        /// </summary>
        private string GetSubtitleInternal(int nameFormat)
        {
            if ((DataContext.Instance.Settings.EmployeeShow == (int)EmployeeShow.IdNumberOnly) ||
                (DataContext.Instance.Settings.EmployeeShow == (int)EmployeeShow.Neither))
            {
                return "";
            }
            else if (DataContext.Instance.Settings.EmployeeShow == (int)EmployeeShow.OnlyIfPresent)
            {
                if (IdNumber != null)
                {
                    return GetFormattedName(nameFormat);
                }
                else
                {
                    return "";
                }
            }
            else if (DataContext.Instance.Settings.EmployeeShow == (int)EmployeeShow.Both)
            {
                if (IdNumber != null)
                {
                    return IdNumber;
                }
                else
                {
                    return "";
                }
            }
            return "";
        }

        /// <summary>
        /// Show the title, followed by the subtitle in parentheses when there is one.
        /// </summary>
        public string TitleSingle
        {
            // With EmployeeShow Both, IdNumber "42" and the name "Ann Lee", this returns "Ann Lee
            // (42)"; with a null IdNumber the subtitle is empty and it returns just "Ann Lee".
            get
            {
                string title = this.Title;
                string subtitle = this.Subtitle;
                if (subtitle.Length == 0)
                {
                    return title;
                }
                else
                {
                    return string.Format("{0} ({1})", title, subtitle);
                }
            }
        }

        public string Title
        {
            get
            {
                // Computed on each read from the current settings, so it changes when EmployeeShow
                // or EmployeeDisplayOrder changes.
                return GetTitleInternal(DataContext.Instance.Settings.EmployeeDisplayOrder);
            }
        }

        public string Subtitle
        {
            get
            {
                return GetSubtitleInternal(DataContext.Instance.Settings.EmployeeDisplayOrder);
            }
        }

        public string ListTitle
        {
            get
            {
                // Computed exactly like Title; CompareTo sorts by this value.
                return GetTitleInternal(DataContext.Instance.Settings.EmployeeDisplayOrder);
            }
        }

        public string ListSubtitle
        {
            get
            {
                // An empty subtitle is shown as "(no ID)". That covers a missing IdNumber, and
                // also the Neither and IdNumberOnly settings, where the subtitle is always empty.
                string stuff = GetSubtitleInternal(DataContext.Instance.Settings.EmployeeDisplayOrder);
                if (stuff.Length == 0)
                {
                    return "(no ID)";
                }
                else
                {
                    return stuff;
                }
            }
        }

        public string FullName
        {
            get
            {
                // Always in first-name order, whatever EmployeeDisplayOrder says.
                return GetFormattedName((int)(HierarchicalDisplayOrder.FirstName));
            }
        }

        /// <summary>
        /// Null parts are treated as empty. LastName order gives "Lee Jr., Ann Marie"; every other
        /// nameFormat value gives "Ann Marie Lee Jr.".
        /// </summary>
        public static string formatName(int nameFormat, string firstName, string middleName, string lastName, string suffix)
        {
            if (firstName == null)
                firstName = "";
            if (lastName == null)
                lastName = "";
            if (middleName == null)
                middleName = "";
            if (suffix == null)
                suffix = "";
            StringBuilder name = new StringBuilder();
            if (nameFormat == (int)HierarchicalDisplayOrder.LastName)
            {
                name.Append(lastName);
                if (suffix.Length > 0)
                {
                    name.Append(string.Format(" {0}", suffix));
                }
                // The comma depends only on the last name. With an empty last name and no suffix,
                // LastName order gives just "Ann".
                if (lastName.Length > 0)
                {
                    name.Append(", ");
                }
                name.Append(firstName);
                if (middleName.Length > 0)
                {
                    name.Append(string.Format(" {0}", middleName));
                }
            }
            else
            {
                name.Append(firstName);
                if (middleName.Length > 0)
                {
                    name.Append(string.Format(" {0}", middleName));
                }
                // This space is always added, so a missing last name and suffix leaves a trailing
                // space, as in "Ann ".
                name.Append(" ");
                name.Append(lastName);
                if (suffix.Length > 0)
                {
                    name.Append(string.Format(" {0}", suffix));
                }
            }
            return name.ToString();
        }
        
        /// <summary>
        /// Formats with the current EmployeeDisplayOrder setting.
        /// </summary>
        private string GetFormattedName()
        {
            return this.GetFormattedName(DataContext.Instance.Settings.EmployeeDisplayOrder);
        }

        private string GetFormattedName(int nameFormat)
        {
            return Employee.formatName(nameFormat, this.FirstName, this.MiddleName, this.LastName, this.Suffix);
        } 

        #endregion

        /// <summary>
        /// Encodes the entered pin with Misc.Base64Encode, compares it with each cached Pin, and
        /// returns the first match or null. The loop stops at the match, so anyPins only reflects
        /// employees checked before it and does not count the matching one; with no match it covers
        /// the whole list.
        /// </summary>
        public static Employee FetchWithPin(string pin, out bool anyPins)
        {
            anyPins = false;
            string pinAsBase64 = Misc.Base64Encode(pin);
            ArrayList myArray = DataContext.Instance.FetchEntity("Employee");
            Employee theEmployee = null;
            for (int i = 0; i < myArray.Count; i++)
            {
                Employee emp = (Employee)myArray[i];
                if ((emp.Pin != null) && (emp.Pin == pinAsBase64))
                {
                    theEmployee = emp;
                    break;
                }
                if (!anyPins && emp.Pin != null && emp.Pin.Length > 0)
                {
                    anyPins = true;
                }
            }
            return theEmployee;
        }

        /// <summary>
        /// The first and last names are compared ignoring case, and the middle name and suffix are
        /// ignored; the first cached match wins. A null argument returns null without searching.
        /// </summary>
        public static Employee FetchWithName(string firstName, string lastName)
        {
            if (firstName == null || lastName == null)
                return null;
            ArrayList array = DataContext.Instance.FetchEntity("Employee");
            Employee employee = null;
            for (int idx = 0; idx < array.Count; idx++)
            {
                Employee emp = (Employee)array[idx];
                if ((string.Compare(emp.FirstName, firstName, true) == 0) && (string.Compare(emp.LastName, lastName, true) == 0))
                {
                    employee = emp;
                    break;
                }
            }
            return employee;
        }

        /// <summary>
        /// Quick method to determine if an employee with a guid exists. Does not do the hard work of hydrating.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static bool GuidExists(Guid guid)
        {
            // Checks only the cached list; no database query is made.
            ArrayList array = DataContext.Instance.FetchEntity("Employee");
            for (int idx = 0; idx < array.Count; idx++)
            {
                Employee employee = (Employee)array[idx];
                if (employee.Guid == guid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All four arguments must be non-null, because each one is lowered first. A stored null
        /// part never matches an empty-string argument, because string.Compare orders null before
        /// "". With no match it returns Guid.Empty.
        /// </summary>
        public static Guid GetGuidByName(string firstName, string middleName, string lastName, string suffix)
        {
            firstName = firstName.ToLower();
            middleName = middleName.ToLower();
            lastName = lastName.ToLower();
            suffix = suffix.ToLower();
            ArrayList array = DataContext.Instance.FetchEntity("Employee");
            for (int idx = 0; idx < array.Count; idx++)
            {
                Employee employee = (Employee)array[idx];
                if (string.Compare(employee.FirstName, firstName, true) == 0 &&
                    string.Compare(employee.MiddleName, middleName, true) == 0 &&
                    string.Compare(employee.LastName, lastName, true) == 0 &&
                    string.Compare(employee.Suffix, suffix, true) == 0)
                {
                    return employee.Guid;
                }
            }
            return Guid.Empty;
        }

        public static string GetNameByGuid(Guid guid)
        {
            ArrayList array = DataContext.Instance.FetchEntity("Employee");
            for (int idx = 0; idx < array.Count; idx++)
            {
                Employee employee = (Employee)array[idx];
                if (employee.Guid == guid)
                {
                    // Returns the display text built from the current settings, or null below when
                    // no cached employee has this Guid.
                    return employee.TitleSingle;
                }
            }
            return null;
        }

        /// <summary>
        /// Guid.Empty returns null at once. Otherwise it returns the instance held in the cache,
        /// which may be dehydrated, so changes made to it are seen by every other caller.
        /// </summary>
        public static Employee Get(Guid guid)
        {
            if (guid == Guid.Empty)
            {
                return null;
            }
            else
            {
                ArrayList array = DataContext.Instance.FetchEntity("Employee");
                for (int idx = 0; idx < array.Count; idx++)
                {
                    Employee employee = (Employee)array[idx];
                    if (employee.Guid == guid)
                    {
                        return employee;
                    }
                }
                return null;
            }
        }

        #region IComparable
        /// <summary>
        /// IComparable interface allows us to sort the entities by name.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // obj must be an Employee. Sorting uses ListTitle, which is never null because it is
            // either a non-null IdNumber or a formatted name.
            Employee other = (Employee)obj;
            return this.ListTitle.CompareTo(other.ListTitle);
        } 
        #endregion

		public bool IsReadOnly()
		{
            // Each Is... method tests one EntityStatus bit; the other bits in Status do not affect
            // the result.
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

        public bool IsDeactivated()
        {
            if ((this.Status & EntityStatus.Deactivated) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Transfer encoding...complete.
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            // Hydrate(null) opens its own connection and reloads every field before writing. The
            // large fields stay loaded on this object afterward, and any unsaved in-memory values
            // are replaced by stored ones.
            this.Hydrate(null);
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("<employee guid=\"{0}\"", Guid));
            // Attributes whose values are DateTime.MinValue or Guid.Empty are left out.
            if (CreatedDate != DateTime.MinValue)
            {
                sb.Append(string.Format(" createdDate=\"{0}\"", FormatXml.FormatDateTime(CreatedDate)));
            }
            if (ModifiedDate != DateTime.MinValue)
            {
                sb.Append(string.Format(" modifiedDate=\"{0}\"", FormatXml.FormatDateTime(ModifiedDate)));
            }
            if (CreatedByGuid != Guid.Empty)
            {
                sb.Append(string.Format(" createdByGuid=\"{0}\"", CreatedByGuid));
            }
            sb.Append(">");
            // Optional elements are written only when their value is set; firstName, lastName and
            // languageID are always written.
            if (IdNumber != null)
            {
                sb.Append(string.Format("<number>{0}</number>",FormatXml.EncodeValue(IdNumber)));
            }
            sb.Append(string.Format("<firstName>{0}</firstName>",FormatXml.EncodeValue(FirstName)));
            if (MiddleName != null)
            {
                sb.Append(string.Format("<middleName>{0}</middleName>",FormatXml.EncodeValue(MiddleName)));
            }
            sb.Append(string.Format("<lastName>{0}</lastName>",FormatXml.EncodeValue(LastName)));
            if (Suffix != null)
            {
                sb.Append(string.Format("<suffix>{0}</suffix>", Suffix));
            }
            if (Pin != null)
            {
                sb.Append(string.Format("<pin>{0}</pin>", Pin));
            }
            sb.Append("<languageID>" + Language + "</languageID>");
            if (Comments != null)
            {
                sb.Append(string.Format("<comment>{0}</comment>",FormatXml.EncodeValue(Comments)));
            }
            if (HireDate != DateTime.MinValue)
            {
                sb.Append(string.Format("<hireDate>{0}</hireDate>", FormatXml.FormatDate(HireDate)));
            }
            if (BirthDate != DateTime.MinValue)
            {
                sb.Append(string.Format("<dateOfBirth>{0}</dateOfBirth>", FormatXml.FormatDate(BirthDate)));
            }
            if (this.Address != null)
            {
                sb.Append(this.Address.ToXml());
            }
            if (this.ContactInformation != null)
            {
                sb.Append(this.ContactInformation.ToXml());
            }
            if (this.Photo != null)
            {
                // The photo bytes are Base64-encoded, and the mimeType attribute is the fixed
                // string image/png.
                sb.Append("<photo mimeType=\"image/png\">");
                sb.Append(Convert.ToBase64String(this.Photo));
                sb.Append("</photo>");
            }
            sb.Append("</employee>");
            return sb.ToString();
        }

        /// <summary>
        /// Works on a dehydrated object because it reads only the Guid and the two names.
        /// </summary>
        public string toMinimalXml()
        {
            // Used to transport only guid and name. 
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("<employee guid=\"{0}\">", Guid));
            sb.Append(string.Format("<firstName>{0}</firstName>", FormatXml.EncodeValue(FirstName)));
            sb.Append(string.Format("<lastName>{0}</lastName>", FormatXml.EncodeValue(LastName)));
            sb.Append("</employee>");
            return sb.ToString();
        }

        /// <summary>
        /// The first pass writes full XML for each cached employee that is Edited but not Sent,
        /// removes its Guid from the caller's entityGuidsUsed list and adds one to
        /// fullEmployeeCount. The second pass writes minimal XML for each Guid still listed. For
        /// example, with A edited and unsent and the list [A, B], A is written in full and B
        /// minimally.
        /// </summary>
        public static string GetEmployeesToSendXml(ArrayList entityGuidsUsed, ref int fullEmployeeCount, ref int assignmentCount)
        {
            StringBuilder sb = new StringBuilder();
            ArrayList employees = DataContext.Instance.FetchEntity("Employee");
            for (int i = 0; i < employees.Count; i++)
            {
                Employee employee = (Employee)employees[i];
                if (employee.IsEdited() && (!employee.IsSent()))
                {
                    // Output the entire object and remove guids from used list.
                    sb.Append(employee.ToXml());
                    // Removing the Guid stops the second pass from writing the same employee again
                    // in minimal form.
                    entityGuidsUsed.Remove(employee.Guid);
                    fullEmployeeCount++;
                }
            }
            for (int i = 0; i < entityGuidsUsed.Count; i++)
            {
                Guid guid = (Guid)entityGuidsUsed[i];
                Employee employee = (Employee)DataContext.Instance.FetchEntityWithGuid("Employee",guid);
                if (employee == null)
                {
                    // A referenced Guid with no cached employee is logged and skipped, so the
                    // output simply lacks it.
                    LogFile.Instance.AddError("Employee.EmployeesToSendXml: Failed to find: " + guid);
                }
                else
                {
                    sb.Append(employee.toMinimalXml());
                }
            }
            // Returns null instead of an empty wrapper element when nothing was written.
            if (sb.Length > 0)
            {
                StringBuilder sb1 = new StringBuilder();
                sb1.Append("<employees schemaID=\"100\">");
                sb1.Append(sb.ToString());
                sb1.Append("</employees>");
                return sb1.ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Give me a serial number and I will find the employee that is using that serial number as a key.
        /// </summary>
        public static Employee FindEmployeeWithActiveKeytab(SqlCeConnection conn, string serial, DateTime dt)
        {
            // Looks up the employee whose assigned device with this serial is active at dt.
            // Guid.Empty means there is none, and null is returned; Get can also return null when
            // that Guid is not cached.
            Guid guid = AssignedDevice.FindActiveAssignedDeviceEntityGuidForSerial(conn, serial, dt, EntityKind.EMPLOYEE);
            Employee emp = null;
            if (guid != Guid.Empty)
            {
                // Return the cached, dehydrated employee.
                emp = Employee.Get(guid);
            }
            return emp;
        }

	}
}
