/*
 * Manages activity records stored in the SQL Server Compact table tb_Activity, alongside a shared
 * in-memory list returned by DataContext.Instance.FetchEntity("Activity"). Save tries an UPDATE,
 * falls back to INSERT when no row matched, and then replaces or appends this object in that list.
 * Remove deletes the row and drops the object from the list. The lookup helpers search only the
 * list and never query the table. Every method that takes a connection accepts null, opens its own
 * connection from the shared connection string and calls itself again with it.
 */
using System;
using System.Collections;
using System.Text;
using System.Data.Common;
using System.Data.SqlServerCe;
using garsaTra.CF.Util;
using garsaTra.CF.Data;

namespace garsaTra.CF.Data
{
    /// <summary>
    /// Sorting through IComparable uses ListTitle, so the order of a sorted list depends on the
    /// current ActivityShow and language settings.
    /// </summary>
    public class Activity : BasicEntity, IGuid, IComparable
    {
        #region Properties

        /// <summary>
        /// Bit flags from EntityStatus, tested one at a time by IsReadOnly, IsSent, IsEdited,
        /// IsInLastSync and IsDeactivated.
        /// </summary>
        public Int32 Status {get; set;}

        /// <summary>
        /// Key used in every WHERE clause and as the match key when searching the in-memory list.
        /// </summary>
        public Guid Guid {get; set;}

        public String Comments {get; set;}

        public String IdNumber {get; set;}

        public String Name{get; set;}
        public String NameSpanish{get; set;}
        /// <summary>
        /// Stored in and read from the table column E5, not a column named NameFrench.
        /// </summary>
        public String NameFrench{get; set;}

        /// <summary>
        /// Written to SQL and XML as a plain integer; InsertNew starts it at 0xFF000000, which as
        /// Int32 is -16777216.
        /// </summary>
        public Int32 Color{get; set;}

        /// <summary>
        /// DateTime.MinValue marks "not set", and ToXml leaves out the matching attribute when it
        /// holds that value.
        /// </summary>
        public DateTime CreatedDate {get; set;}
        public DateTime ModifiedDate {get; set;}
        public Guid CreatedByGuid {get; set;}

        /// <summary>
        /// Always -1, whatever the entity's state.
        /// </summary>
        public Int32 ListImageIndex{get{return (-1);}}

        #endregion

        public Activity()
        {
            // Starts from the same reset values that Clear sets, so a new object has an empty Guid
            // until one is assigned.
            Clear();
        }

        public void Clear()
        {
            Status = 0;
            Guid = Guid.Empty;
            Comments = null;
            IdNumber = null;
            Name = null;
            NameSpanish = null;
            NameFrench = null;
            Color = 0;
            CreatedDate = DateTime.MinValue;
            ModifiedDate = DateTime.MinValue;
            CreatedByGuid = Guid.Empty;
        }

        #region Memory

        /// <summary>
        /// Frees only the Comments text of the cached copy; every other field stays set, and
        /// Hydrate (or ToXml, which calls it) loads it again.
        /// </summary>
        public void Dehydrate()
        {
            Comments = null;
        }

        /// <summary>
        /// Reloads every column except Guid from the row whose Guid matches this object; Guid must
        /// already be set.
        /// </summary>
        public void Hydrate(SqlCeConnection conn)
        {
            if(conn == null)
            {
                // The parameter is reassigned to a new open connection, so the recursive call
                // takes the else branch and the using block disposes the connection afterwards.
                using(conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    Hydrate(conn);
                    conn.Close();
                }
            }
            else
            {
                StringBuilder sql = new StringBuilder();
                // Column order here fixes the reader indices 0 to 9 used below; E5 is aliased to
                // NameFrench.
                sql.Append("SELECT Status,Comments,IdNumber,Name,NameSpanish,E5 as NameFrench,Color,"+
                                   "CreatedDate,ModifiedDate,CreatedByGuid "+
                                   "FROM tb_Activity WHERE Guid=");
                sql.Append(FormatSql.GuidToSql(Guid));

                using(SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
                {
                    SqlCeDataReader reader = cmd.ExecuteReader();

                    // Reads only the first matching row; when no row matches, every property keeps
                    // its current value.
                    if(reader.Read())
                    {
                        Status = FormatSql.Int32FromSql(reader[0]);
                        Comments = FormatSql.StringFromSql(reader[1]);
                        IdNumber = FormatSql.StringFromSql(reader[2]);
                        Name = FormatSql.StringFromSql(reader[3]);
                        NameSpanish = FormatSql.StringFromSql(reader[4]);
                        NameFrench = FormatSql.StringFromSql(reader[5]);
                        Color = FormatSql.Int32FromSql(reader[6]);
                        CreatedDate = FormatSql.DateTimeFromSql(reader[7]);
                        ModifiedDate = FormatSql.DateTimeFromSql(reader[8]);
                        CreatedByGuid = FormatSql.GuidFromSql(reader[9]);
                    }
                    reader.Close();
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds a fully set entity with a fresh Guid and both dates set to the same UTC moment,
        /// then persists it through Save. Because the new Guid has no row yet, Save's UPDATE
        /// affects 0 rows, which leads to Insert and to appending the object to the in-memory list.
        /// </summary>
        public static Activity InsertNew(SqlCeConnection conn, String name, String nameSpanish, String nameFrench,
                                         String idNumber, String comments, Guid createdByGuid)
        {
            Activity entity = new Activity();
            // Status holds exactly the Edited flag and nothing else, so GetActivitiesToSendXml
            // picks this entity up as edited and not sent.
            entity.Status = EntityStatus.Edited;
            entity.Comments = comments;
            entity.Guid = Guid.NewGuid();
            entity.IdNumber = idNumber;
            entity.Name = name;
            entity.NameSpanish = nameSpanish;
            entity.NameFrench = nameFrench;
            // unchecked is required because the literal is a uint above Int32.MaxValue; the bits
            // are kept as -16777216.
            entity.Color = unchecked((Int32)0xFF000000);
            entity.CreatedDate = DateTime.UtcNow;
            entity.ModifiedDate = DateTime.UtcNow;
            entity.CreatedByGuid = createdByGuid;

            entity.Save(conn);
            return entity;
        }

        /// <summary>
        /// Writes every column for this Guid, including CreatedDate and CreatedByGuid, so the table
        /// holds whatever this object holds, then brings the in-memory list in line with it.
        /// </summary>
        public void Save(SqlCeConnection conn)
        {
            if(conn == null)
            {
                using(conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    Save(conn);
                    conn.Close();
                }
            }
            else
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("UPDATE tb_Activity SET ");
                sql.Append(String.Format("Status = {0},",Status));
                sql.Append(String.Format("Comments = {0},",FormatSql.StringToSql(Comments)));
                sql.Append(String.Format("IdNumber = {0},",FormatSql.StringToSql(IdNumber)));
                sql.Append(String.Format("Name = {0},",FormatSql.StringToSql(Name)));
                sql.Append(String.Format("NameSpanish = {0},",FormatSql.StringToSql(NameSpanish)));
                sql.Append(String.Format("E5 = {0},",FormatSql.StringToSql(NameFrench)));
                sql.Append(String.Format("Color = {0},",Color));
                sql.Append(String.Format("CreatedDate = {0},",FormatSql.DateTimeToSql(CreatedDate)));
                sql.Append(String.Format("ModifiedDate = {0},",FormatSql.DateTimeToSql(ModifiedDate)));
                sql.Append(String.Format("CreatedByGuid = {0}",FormatSql.GuidToSql(CreatedByGuid)));
                sql.Append(String.Format(" WHERE Guid = {0}",FormatSql.GuidToSql(Guid)));

                using(SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
                {
                    // Zero affected rows means no row has this Guid yet. For example, an object
                    // just made by InsertNew is inserted here, so one Save call both creates and
                    // updates rows.
                    if(cmd.ExecuteNonQuery() == 0)
                    {
                        Insert(conn);
                    }
                }

                //Find in the memory version and update it
                ArrayList entityArray= DataContext.Instance.FetchEntity("Activity");
                Boolean foundInMemory = false;
                for(Int32 i = 0; i < entityArray.Count ; i++)
                {
                    if(((Activity)entityArray[i]).Guid == this.Guid)
                    {
                        // The list slot now points to this instance, so later Get calls return
                        // this object rather than the one that was there before.
                        entityArray[i] = this;
                        foundInMemory = true;
                        break;
                    }
                }
                //If it couldn't update, it was likely because of a brand new activity that was never
                // actually fetched into memory, and in that case, we add it.
                if(!foundInMemory)
                {
                    entityArray.Add(this);
                }
            }
        }

        /// <summary>
        /// Only reached from Save after an UPDATE that matched no row, and it does not touch the
        /// in-memory list because Save handles that step itself.
        /// </summary>
        private void Insert(SqlCeConnection conn)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO tb_Activity(Status,Guid,Comments,IdNumber,Name,NameSpanish,E5,Color,"+
                           "CreatedDate,ModifiedDate,CreatedByGuid) VALUES(");
            // Status and Color are written as raw integers; only strings, dates and Guids go
            // through FormatSql.
            sql.Append(Status);
            sql.Append(","+FormatSql.GuidToSql(Guid));
            sql.Append(","+FormatSql.StringToSql(Comments));
            sql.Append(","+FormatSql.StringToSql(IdNumber));
            sql.Append(","+FormatSql.StringToSql(Name));
            sql.Append(","+FormatSql.StringToSql(NameSpanish));
            // The French name goes into column E5, matching the column list above.
            sql.Append(","+FormatSql.StringToSql(NameFrench));
            sql.Append(","+Color);
            sql.Append(","+FormatSql.DateTimeToSql(CreatedDate));
            sql.Append(","+FormatSql.DateTimeToSql(ModifiedDate));
            sql.Append(","+FormatSql.GuidToSql(CreatedByGuid));
            sql.Append(")");

            using(SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes the row by Guid and removes the first matching object from the in-memory list.
        /// </summary>
        public static void Remove(SqlCeConnection conn, Guid guid)
        {
            if(conn == null)
            {
                using(conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    Remove(conn, guid);
                    conn.Close();
                }
            }
            else
            {
                String sql = String.Format("DELETE FROM tb_Activity WHERE Guid = {0}",
                                           FormatSql.GuidToSql(guid));

                using(SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
                {
                    // The DELETE runs even when no row exists; a Guid missing from the table
                    // deletes nothing and does not throw here.
                    cmd.ExecuteNonQuery();
                }

                //Find in the memory version and remove it
                ArrayList entityArray = DataContext.Instance.FetchEntity("Activity");
                // Stops at the first match; if the Guid is not in the list, the list stays
                // unchanged.
                for(Int32 i = 0; i < entityArray.Count ; i++)
                {
                    if(((Activity)entityArray[i]).Guid == guid)
                    {
                        entityArray.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Uses a translation only when the language setting matches and that translation is
        /// non-empty; otherwise it falls back to Name. For example, with the French setting and
        /// NameFrench set to "", it returns Name.
        /// </summary>
        private String GetLocalizedName()
        {
            if(DataContext.Instance.Settings.EmployeeLanguage == garsaTra.CF.Util.Constants.LANGUAGE_SPANISH &&
               NameSpanish != null && NameSpanish.Length > 0)
            {
                return NameSpanish;
            }
            if(DataContext.Instance.Settings.EmployeeLanguage == garsaTra.CF.Util.Constants.LANGUAGE_FRENCH &&
               NameFrench != null && NameFrench.Length > 0)
            {
                return NameFrench;
            }
            return Name;
        }

        /// <summary>
        /// With ActivityShow 2 or 3, the title is IdNumber when one is set and the localized name
        /// otherwise; with any other value, it is always the localized name.
        /// </summary>
        private String GetTitleInternal()
        {
            if(DataContext.Instance.Settings.ActivityShow == 3 ||
               DataContext.Instance.Settings.ActivityShow == 2)
            {
                if(IdNumber != null)
                {
                    return IdNumber;
                }
                else
                {
                    return GetLocalizedName();
                }

            }
            else
            {
                return GetLocalizedName();
            }
        }

        /// <summary>
        /// Maps ActivityShow to a subtitle: 0 and 3 give ""; 2 gives the localized name when
        /// IdNumber is set (the title already shows the ID); 1 gives IdNumber when set (the title
        /// already shows the name). For example, with IdNumber "A1" and name "Drive", mode 2 gives
        /// title "A1" and subtitle "Drive", while mode 1 gives title "Drive" and subtitle "A1".
        /// </summary>
        private String GetSubtitleInternal()
        {
            if(DataContext.Instance.Settings.ActivityShow == 3 ||
               DataContext.Instance.Settings.ActivityShow == 0)
            {
                return "";
            }
            else if(DataContext.Instance.Settings.ActivityShow == 2)
            {
                if(IdNumber != null)
                {
                    return GetLocalizedName();
                }
                else
                {
                    return "";
                }
            }
            else if(DataContext.Instance.Settings.ActivityShow == 1)
            {
                if(IdNumber != null)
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
        /// Combines the title and subtitle on one line, for example "A1 (Drive)". An empty subtitle
        /// yields the title alone, with no brackets.
        /// </summary>
        public String TitleSingle
        {
            get
            {
                String title = Title;
                String subtitle = Subtitle;
                if(subtitle.Length == 0)
                {
                    return title;
                }
                return String.Format("{0} ({1})",title,subtitle);
            }
        }

        public String Title
        {
            get
            {
                return GetTitleInternal();
            }
        }

        public String Subtitle
        {
            get
            {
                return GetSubtitleInternal();
            }
        }

        public String ListTitle
        {
            get
            {
                return GetTitleInternal();
            }
        }
        /// <summary>
        /// Replaces an empty subtitle with "(no ID)". In modes 0 and 3 the subtitle is always
        /// empty, so this text always appears there.
        /// </summary>
        public String ListSubtitle
        {
            get
            {
                String subtitle = GetSubtitleInternal();
                if(subtitle.Length == 0)
                {
                    return "(no ID)";
                }
                return subtitle;
            }
        }

        /// <summary>
        /// Checks only the in-memory list, so a row that is in the table but not loaded into the
        /// list reports false.
        /// </summary>
        public static Boolean GuidExists(Guid guid)
        {
            ArrayList entityArray= DataContext.Instance.FetchEntity("Activity");
            for(Int32 i = 0; i < entityArray.Count ; i++)
            {
                if(((Activity)entityArray[i]).Guid == guid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the main Name case-insensitively through ToLower and returns the first match, or
        /// Guid.Empty when nothing matches; the argument must be non-null.
        /// </summary>
        public static Guid GetGuidByName(String name)
        {
            name = name.ToLower();
            ArrayList entityArray= DataContext.Instance.FetchEntity("Activity");
            for(Int32 i = 0; i < entityArray.Count ; i++)
            {
                Activity entity = (Activity)entityArray[i];
                if(entity.Name.ToLower() == name)
                {
                    return entity.Guid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Skips entries with no Spanish name; otherwise this works the same way as GetGuidByName.
        /// </summary>
        public static Guid GetGuidByNameSpanish(String name)
        {
            name = name.ToLower();
            ArrayList entityArray= DataContext.Instance.FetchEntity("Activity");
            for(Int32 i = 0; i < entityArray.Count ; i++)
            {
                Activity entity = (Activity)entityArray[i];
                if(entity.NameSpanish != null && entity.NameSpanish.ToLower() == name)
                {
                    return entity.Guid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Skips entries with no French name; otherwise this works the same way as GetGuidByName.
        /// </summary>
        public static Guid GetGuidByNameFrench(String name)
        {
            name = name.ToLower();
            ArrayList entityArray= DataContext.Instance.FetchEntity("Activity");
            for(Int32 i = 0; i < entityArray.Count ; i++)
            {
                Activity entity = (Activity)entityArray[i];
                if(entity.NameFrench != null && entity.NameFrench.ToLower() == name)
                {
                    return entity.Guid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the stored field for the requested language as it is, with no fallback to Name,
        /// so an untranslated activity returns null for Spanish or French. It also returns null
        /// when the Guid is not in the list.
        /// </summary>
        public static String GetNameByGuid(Guid guid, Int32 language)
        {
            ArrayList entityArray = DataContext.Instance.FetchEntity("Activity");
            for(Int32 i = 0; i < entityArray.Count; i++)
            {
                Activity activity = (Activity)entityArray[i];
                if(activity.Guid == guid)
                {
                    switch(language)
                    {
                        case garsaTra.CF.Util.Constants.LANGUAGE_SPANISH:
                            return activity.NameSpanish;
                        case garsaTra.CF.Util.Constants.LANGUAGE_FRENCH:
                            return activity.NameFrench;
                        default:
                            return activity.Name;
                    }
                }
            }
            return null;
        }

        public static Activity Get(Guid guid)
        {
            // Guid.Empty and the clock-out Guid return null without searching, so the clock-out
            // Guid never resolves to an Activity here.
            if(guid == Guid.Empty || guid == garsaTra.CF.Util.Constants.GUID_CLOCK_OUT)
            {
                return null;
            }
            ArrayList entityArray = DataContext.Instance.FetchEntity("Activity");
            for(Int32 i = 0; i < entityArray.Count; i++)
            {
                if(((Activity)entityArray[i]).Guid == guid)
                {
                    return (Activity)entityArray[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the object itself rather than its Guid, matching Name case-insensitively and
        /// taking the first match; a null argument returns null.
        /// </summary>
        public static Activity FetchWithName(String name)
        {
            if(name == null)
            {
                return null;
            }

            //Do the name case insensitive.
            ArrayList entityArray = DataContext.Instance.FetchEntity("Activity");
            Activity activity = null;
            for(Int32 i = 0; i < entityArray.Count; i++)
            {
                Activity a = (Activity)entityArray[i];
                if(a.Name.ToLower() == name.ToLower())
                {
                    activity = a;
                    break;
                }
            }
            return activity;
        }

        #region IComparable Members

        public Int32 CompareTo(Object obj)
        {
            // obj must be an Activity, or the cast throws InvalidCastException. The comparison
            // uses String.CompareTo on the list titles, so it is culture-sensitive.
            return ListTitle.CompareTo(((Activity)obj).ListTitle);
        }

        #endregion

        public Boolean IsReadOnly()
        {
            // A flag counts as set when ANDing it with Status gives a non-zero result. For
            // example, with Status = Edited | Sent, both IsEdited and IsSent return true.
            if((Status & EntityStatus.ReadOnly) > 0)
            {
                return true;
            }
            return false;
        }
        public Boolean IsSent()
        {
            if((Status & EntityStatus.Sent) > 0)
            {
                return true;
            }
            return false;
        }
        public Boolean IsEdited()
        {
            if((Status & EntityStatus.Edited) > 0)
            {
                return true;
            }
            return false;
        }
        public Boolean IsInLastSync()
        {
            if((Status & EntityStatus.InLastSync) > 0)
            {
                return true;
            }
            return false;
        }
        public Boolean IsDeactivated()
        {
            if((Status & EntityStatus.Deactivated) > 0)
            {
                return true;
            }
            return false;
        }

        #region XML

        public String ToXml()
        {
            // Opens its own connection and overwrites this object's fields with the table row,
            // which also brings back Comments after Dehydrate; changes made in memory and not yet
            // saved are lost at this point.
            Hydrate(null);

            StringBuilder xml = new StringBuilder();
            // The Guid is written with its default ToString format, the same as CreatedByGuid
            // below.
            xml.Append(String.Format("<activity guid=\"{0}\"",Guid));
            if(CreatedDate != DateTime.MinValue)
            {
                xml.Append(String.Format(" createdDate=\"{0}\"",FormatXml.FormatDateTime(CreatedDate)));
            }
            if(ModifiedDate != DateTime.MinValue)
            {
                xml.Append(String.Format(" modifiedDate=\"{0}\"",FormatXml.FormatDateTime(ModifiedDate)));
            }
            if(CreatedByGuid != Guid.Empty)
            {
                xml.Append(String.Format(" createdByGuid=\"{0}\"",CreatedByGuid));
            }
            xml.Append(">");

            // IdNumber and Comments are written only when they are non-null, while description is
            // always written, even when Name is null.
            if(IdNumber != null)
            {
                xml.Append("<number>"+FormatXml.EncodeValue(IdNumber)+"</number>");
            }
            xml.Append("<description>"+FormatXml.EncodeValue(Name)+"</description>");
            xml.Append("<color>"+Color+"</color>");
            if(Comments != null)
            {
                xml.Append("<comment>"+FormatXml.EncodeValue(Comments)+"</comment>");
            }

            // The languages block is written only when at least one translation is non-null; id 1
            // carries the Spanish name and id 2 the French name.
            if(NameSpanish != null || NameFrench != null)
            {
                xml.Append("<languages>");
                if(NameSpanish != null)
                {
                    xml.Append("<language id=\"1\">"+FormatXml.EncodeValue(NameSpanish)+"</language>");
                }
                if(NameFrench != null)
                {
                    xml.Append("<language id=\"2\">"+FormatXml.EncodeValue(NameFrench)+"</language>");
                }
                xml.Append("</languages>");
            }
            xml.Append("</activity>");
            return xml.ToString();
        }

        /// <summary>
        /// Does not call Hydrate, so it uses only the cached Guid and Name, with no database
        /// access.
        /// </summary>
        public String ToMinimalXml()
        {
            StringBuilder xml = new StringBuilder();
            xml.Append("<activity guid=\""+Guid+"\">");
            xml.Append(String.Format("<description>{0}</description>",FormatXml.EncodeValue(Name)));
            xml.Append("</activity>");
            return xml.ToString();
        }

        /// <summary>
        /// Builds one activities document. The first pass writes full XML for each edited, unsent
        /// activity, removes its Guid from the caller's entityGuidsUsed list and increments
        /// fullActivityCount. The second pass writes minimal XML for each Guid still in the list.
        /// As a result, each Guid removed in the first pass appears only once, in full form.
        /// </summary>
        public static String GetActivitiesToSendXml(ArrayList entityGuidsUsed, ref Int32 fullActivityCount)
        {
            StringBuilder activitiesXml = new StringBuilder();

            ArrayList activities = DataContext.Instance.FetchEntity("Activity");
            for(Int32 i = 0; i < activities.Count ; i++)
            {
                Activity activity = (Activity)activities[i];
                if(activity.IsEdited() && !activity.IsSent())
                {
                    activitiesXml.Append(activity.ToXml());
                    // ArrayList.Remove matches the boxed Guid by value and removes only the first
                    // occurrence, which mutates the list the caller passed in.
                    entityGuidsUsed.Remove(activity.Guid);
                    fullActivityCount++;
                }
            }

            for(Int32 i = 0; i < entityGuidsUsed.Count; i++)
            {
                Guid guid = (Guid)entityGuidsUsed[i];
                // The clock-out Guid never has minimal XML written for it, just as Get never
                // resolves it.
                if(guid == garsaTra.CF.Util.Constants.GUID_CLOCK_OUT)
                {
                    continue;
                }
                Activity activity = (Activity)DataContext.Instance.FetchEntityWithGuid("Activity",guid);
                // A Guid with no cached activity is logged and skipped instead of stopping the
                // export.
                if(activity == null)
                {
                    LogFile.Instance.AddError("Activity.ActivitiesToSendXml: Failed to find: "+guid);
                    continue;
                }
                activitiesXml.Append(activity.ToMinimalXml());
            }

            // Returns null rather than an empty activities element when neither pass wrote
            // anything.
            if(activitiesXml.Length > 0)
            {
                StringBuilder xml = new StringBuilder();
                xml.Append("<activities schemaID=\"100\">");
                xml.Append(activitiesXml.ToString());
                xml.Append("</activities>");
                return xml.ToString();
            }
            return null;
        }

        #endregion
    }
}
