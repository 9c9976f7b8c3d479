/*
 * Manages named groups of entities of one kind, kept both as rows in the SQL Server CE tables
 * tb_Group and tb_GroupMember and as cached Group objects in the lists served by
 * DataContext.Instance. The static operations look up the cached Group first, run their SQL, then
 * bring the cached objects in line and re-sort the cached groups with SortEntity("Group"). Save
 * issues an UPDATE keyed on Guid and falls back to Insert when no row matched, then puts the
 * object into the cached group list. ListPosition orders groups of a kind: InsertNew appends at
 * the highest position plus one, Remove closes the gap it leaves, and SwapLocations exchanges two
 * positions.
 */
using System;
using System.Text;
using System.Data.SqlServerCe;
using System.Collections;
using System.Collections.Generic;
using garsaTra.CF.Util;

namespace garsaTra.CF.Data
{
    /// <summary>
    /// Implements IComparable on ListPosition alone, so sorting a mixed list puts groups of
    /// different kinds with equal positions next to each other in no set order.
    /// </summary>
    public class Group : BasicEntity, IGuid, IComparable
    {
        #region Fields

        //tb_Group
        private int _iStatus; //bit masked
        /// <summary>
        /// Written by Save and Insert through FormatSql.StringToSql; null after Clear until a name
        /// is set.
        /// </summary>
        private string _strName;
        private Guid _Guid;
        /// <summary>
        /// Kind code; GetMemberString and isSupportedKind recognise the values 1 through 4, and
        /// ProcessChanges copies it into each tb_GroupMember row it inserts.
        /// </summary>
        private short _sKind;
        /// <summary>
        /// Position of the group among groups of the same kind; Remove and InsertNew keep these
        /// values contiguous from the top end.
        /// </summary>
        private int _iListPosition;

        // Kinds of group, by the entities they hold (as EntityKind)
        public const int CrewGroupKind = EntityKind.EMPLOYEE;
        public const int JobsiteGroupKind = EntityKind.JOBSITE;
        public const int CostCodeGroupKind = EntityKind.ACTIVITY;
        public const int EquipmentGroupKind = EntityKind.EQUIPMENT;

        //Non-database fields
        private ArrayList _alBasicEntities;
        #endregion

        #region Properties

        //tb_Group
        public int Status
        {
            get { return _iStatus; }
            set { _iStatus = value; }
        }
        public string Name
        {
            get { return _strName; }
            set { _strName = value; }
        }

        //other
        public Guid Guid { get { return _Guid; } set { _Guid = value; } }

        public short Kind
        {
            get { return _sKind; }
            set { _sKind = value; }
        }

        public int ListPosition
        {
            get { return _iListPosition; }
            set { _iListPosition = value; }
        }

        /// <summary>
        /// In-memory members only; Save and Insert do not write it. GetMemberString counts it,
        /// HasBasicEntity searches it, and ProcessChanges edits this same list in place.
        /// </summary>
        public ArrayList BasicEntities
        {
            get { return _alBasicEntities; }
            set { _alBasicEntities = value; }
        }
        #endregion

        #region Added in 1.7
        public string Comments { get; set; }
        public string IdNumber { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public Guid CreatedByGuid { get; set; }
        #endregion

        #region Title, SubtitleString
        public string Title { get { return Name; } }
        public string TitleSingle { get { return Name; } }
        /// <summary>
        /// Can be null, since GetMemberString returns null for kinds outside 1 through 4.
        /// </summary>
        public string Subtitle { get { return GetMemberString(); } }
        public string ListTitle { get { return Name; } }
        public string ListSubtitle { get { return GetMemberString(); } }
        #endregion

        #region Constructors and Initialization



        /// <summary>
        /// Default constructor
        /// </summary>
        public Group()
        {
            // Clear also creates the BasicEntities list, which GetMemberString and HasBasicEntity
            // read without a null check.
            Clear();
        }


        /// <summary>
        /// Reset all fields to a default state
        /// </summary>
        public void Clear()
        {
            _iStatus = 0;
            _strName = null;
            _Guid = Guid.Empty;
            _sKind = 0;
            _iListPosition = 0;
            // A fresh list is made each time, so a list a caller got from BasicEntities before
            // Clear is no longer the group's list.
            _alBasicEntities = new ArrayList();
        }

        /// <summary>
        /// ArrayList.Sort uses each element's IComparable, so every member must implement it or
        /// Sort throws InvalidOperationException.
        /// </summary>
        public void sortBasicEntities()
        {
            _alBasicEntities.Sort();
        }
        #endregion
        #region Operations

        /// <summary>
        /// This will use the largest groupListPosition and add one to create a new members list
        /// </summary>
        public static Group InsertNew(SqlCeConnection conn, string name, short kind, Guid createdByGuid)
        {
            //get the max ListPosition for this group
            ArrayList groups = DataContext.Instance.FetchGroupsWithKind(kind);
            // Starts at 0, so a kind with no groups gets position 1; positions 1, 2 and 4 give 5.
            int maxListPosition = 0;
            for (int i = 0; i < groups.Count; i++)
            {
                Group g = (Group)groups[i];
                if (g.ListPosition > maxListPosition)
                    maxListPosition = g.ListPosition;
            }
            maxListPosition++;

            // A new random Guid is made here; the overload below takes a caller-chosen Guid
            // instead.
            return InsertNew(conn, System.Guid.NewGuid(), name, kind, maxListPosition, createdByGuid);
        }


        /// <summary>
        /// Sets Status to EntityStatus.Edited alone, then Save writes the row and adds the group to
        /// the cached list.
        /// </summary>
        public static Group InsertNew(SqlCeConnection conn, Guid guid, string name, short kind, int listPosition, Guid createdByGuid)
        {
            Group group = new Group();
            group.Guid = guid;
            group.Name = name;
            group.Kind = kind;
            group.ListPosition = listPosition;
            group.Status = EntityStatus.Edited;
            group.Save(conn);
            return group;
        }

        private string GetMemberString()
        {
            //1 employee, 2 employees, 1 jobsite, 2 jobsites, 1 cost code, 2 cost codes, 1 unit, 2 units... etc
            string strDesc = null;
            // Picks the phrase from member count (none, one, many) and Kind; for example Kind 2
            // with 3 members gives "3 jobsites".
            if (BasicEntities.Count == 0)
            {
                switch (Kind)
                {
                    case 1:
                        strDesc = "no employees";
                        break;
                    case 2:
                        strDesc = "no jobsites";
                        break;
                    case 3:
                        strDesc = "no cost codes";
                        break;
                    case 4:
                        strDesc = "no equipment";
                        break;
                }
            }
            else if (BasicEntities.Count == 1)
            {
                switch (Kind)
                {
                    case 1:
                        strDesc = "1 employee";
                        break;
                    case 2:
                        strDesc = "1 jobsite";
                        break;
                    case 3:
                        strDesc = "1 cost code";
                        break;
                    case 4:
                        strDesc = "1 piece of equipment";
                        break;
                }
            }
            else
            {
                switch (Kind)
                {
                    case 1:
                        // Concatenating with "" turns the int count into text.
                        strDesc = "" + BasicEntities.Count + " employees";
                        break;
                    case 2:
                        strDesc = "" + BasicEntities.Count + " jobsites";
                        break;
                    case 3:
                        strDesc = "" + BasicEntities.Count + " cost codes";
                        break;
                    case 4:
                        strDesc = "" + BasicEntities.Count + " pieces of equipment";
                        break;
                }
            }
            return strDesc;
        }

        public int CompareTo(object obj)
        {
            // A non-Group argument throws InvalidCastException from this cast.
            Group groupToCompareTo = (Group)obj;
            return this.ListPosition.CompareTo(groupToCompareTo.ListPosition);
        }



        public bool IsReadOnly()
        {
            // Each Is method tests one EntityStatus bit of the masked Status, so several can be
            // true at once.
            if ((Status & EntityStatus.ReadOnly) != 0)
                return true;
            else
                return false;
        }

        public bool IsSent()
        {
            if ((Status & EntityStatus.Sent) != 0)
                return true;
            else
                return false;
        }

        public bool IsEdited()
        {
            if ((Status & EntityStatus.Edited) != 0)
                return true;
            else
                return false;
        }

        public bool IsInLastSync()
        {
            if ((Status & EntityStatus.InLastSync) != 0)
                return true;
            else
                return false;
        }

        public bool IsDeactivated()
        {
            if ((Status & EntityStatus.Deactivated) != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True if this group has a basic entity with the given Guid in the Guid property
        /// </summary>
        public bool HasBasicEntity(Guid guid)
        {
            // Linear scan comparing each member's Guid; every element must be a BasicEntity or the
            // cast throws.
            for (int i = 0; i < BasicEntities.Count; i++)
            {
                if (((BasicEntity)BasicEntities[i]).Guid == guid)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True if any guid in the list matches a basic entity in this group by Guid
        /// </summary>
        public bool HasBasicEntity(ArrayList guids)
        {
            // foreach unboxes each element to Guid, so a non-Guid element throws
            // InvalidCastException; an empty list returns false.
            foreach (Guid g in guids)
            {
                for (int i = 0; i < BasicEntities.Count; i++)
                {
                    if (((BasicEntity)BasicEntities[i]).Guid == g)
                        return true;
                }
            }
            return false;
        }
        #endregion
        #region Static Utilities

        public static bool ThereAreGroupsWithKind(int kind)
        {
            // Scans every cached group rather than querying the database.
            ArrayList groups = DataContext.Instance.FetchGroups();
            for (int i = 0; i < groups.Count; i++)
            {
                if (((Group)groups[i]).Kind == kind)
                    return true;
            }
            return false;
        }


        public static void InsertGroupMember(SqlCeConnection conn, Guid groupGuid, Guid memberGuid, int kind)
        {
            //insert a row into the tb_GroupMember table
            string sql;
            // Status is written as 0 and kind comes from the caller, not from the group's own
            // Kind.
            sql = "INSERT INTO tb_GroupMember (Status,GroupGuid,MemberGuid,Kind) VALUES ("
                + 0 + ","
                + FormatSql.GuidToSql(groupGuid) + ","
                + FormatSql.GuidToSql(memberGuid) + "," + kind + ")";
            using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                cmd.ExecuteNonQuery();
        }


        public static void ProcessChanges(Guid groupGuid, List<Guid> membersToAdd, List<Guid> membersToRemove)
        {
            // Read before the connection opens; the cached group's Kind and BasicEntities are used
            // below.
            Group group = DataContext.Instance.FetchGroupWithGuid(groupGuid);
            using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
            {
                conn.Open();

                // A null list means nothing to add; the same holds for removals below.
                if (membersToAdd != null)
                {
                    //for each member we will build and execute an insert statment
                    for (int i = 0; i < membersToAdd.Count; i++)
                    {
                        Guid memberGuid = (Guid)membersToAdd[i];
                        string sql = "INSERT INTO tb_GroupMember (Status,GroupGuid,MemberGuid,Kind) VALUES (" + 0 + ","
                                     + FormatSql.GuidToSql(groupGuid) + ",";
                        // The member row takes its Kind from the cached group.
                        sql += FormatSql.GuidToSql(memberGuid) + "," + group.Kind + ")";
                        using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                            cmd.ExecuteNonQuery();
                    }
                }

                if (membersToRemove != null)
                {
                    //for each member we will build and execute an delete statment
                    for (int i = 0; i < membersToRemove.Count; i++)
                    {
                        Guid memberGuid = (Guid)membersToRemove[i];
                        string sql;
                        sql = string.Format("DELETE FROM tb_GroupMember WHERE GroupGuid = {0} AND MemberGuid = {1}",
                                            FormatSql.GuidToSql(groupGuid), FormatSql.GuidToSql(memberGuid));
                        using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                            cmd.ExecuteNonQuery();
                    }
                }


                // Same ArrayList object as group.BasicEntities, so the edits below change the
                // cached group directly.
                ArrayList localMembers = group.BasicEntities;

                //remove the members from the group
                if (membersToRemove != null)
                {
                    for (int i = 0; i < localMembers.Count; i++)
                    {
                        for (int j = 0; j < membersToRemove.Count; j++)
                        {
                            if (((BasicEntity)localMembers[i]).Guid == ((Guid)membersToRemove[j]))
                            {
                                // After RemoveAt, i-- makes the next pass re-read the element that
                                // shifted into slot i; for members A, B, C with B removed, C moves
                                // to slot 1 and is still checked.
                                localMembers.RemoveAt(i);
                                i--;
                                break;
                            }
                        }
                    }
                }

                //add the members to the group
                if (membersToAdd != null)
                {
                    for (int i = 0; i < membersToAdd.Count; i++)
                    {
                        //get the entity
                        BasicEntity be = (BasicEntity)DataContext.Instance.FetchEntityWithGuid(group.Kind, (Guid)membersToAdd[i]);
                        localMembers.Add(be);
                        // Runs on the still-open connection, before Close below.
                        DataContext.Instance.SetBasicEntityAsReadOnly(conn, be);
                    }
                }
                conn.Close();
            }
            // Re-sorts the cached group list and then this group's members once the changes are
            // applied.
            DataContext.Instance.SortEntity("Group");
            group.sortBasicEntities();
        }


        public static void SetName(Guid groupGuid, string groupName)
        {

            //update datacontext and save to db
            string sql = string.Format("UPDATE tb_Group SET Name = {0} WHERE Guid = {1}",
                                            FormatSql.StringToSql(groupName), FormatSql.GuidToSql(groupGuid));
            using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
            using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
            }

            Group g = DataContext.Instance.FetchGroupWithGuid(groupGuid);
            if (g != null)
                g.Name = groupName;
        }


        public static void SwapLocations(Guid groupGuid1, Guid groupGuid2)
        {
            // Both groups come from the cache, and their ListPosition values feed the SQL below.
            Group group1 = DataContext.Instance.FetchGroupWithGuid(groupGuid1);
            Group group2 = DataContext.Instance.FetchGroupWithGuid(groupGuid2);
            using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
            {
                conn.Open();

                string sql;
                // Both statements use the cached positions before the swap below; with positions 3
                // and 5, group1's row gets 5 and group2's row gets 3.
                sql = "UPDATE tb_Group SET ListPosition = " + group2.ListPosition
                      + " WHERE Guid = " + FormatSql.GuidToSql(group1.Guid);
                using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                    cmd.ExecuteNonQuery();

                sql = "UPDATE tb_Group SET ListPosition = " + group1.ListPosition
                      + " WHERE Guid = " + FormatSql.GuidToSql(group2.Guid);
                using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                    cmd.ExecuteNonQuery();

                conn.Close();
            }
            {
                // The cached objects are swapped only after both UPDATE statements ran, then the
                // cached list is re-sorted.
                int temp = group1.ListPosition;
                group1.ListPosition = group2.ListPosition;
                group2.ListPosition = temp;

                DataContext.Instance.SortEntity("Group");
            }
        }
        #endregion
        #region Database Operations



        /// <summary>
        /// This method takes care of opening and closing the db (unless already opened), and changing the datacontext if necessary
        /// </summary>
        public void Save(SqlCeConnection conn)
        {
            // With no connection, a new one is opened and the call repeats with it, which then
            // takes the else branch.
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    Save(conn);
                    conn.Close();
                }
            }
            else
            {
                StringBuilder sql;
                sql = new StringBuilder();
                // Status, Name, Kind and ListPosition are rewritten; Guid is the key in the WHERE
                // clause.
                sql.Append("UPDATE tb_Group SET ");
                sql.Append(string.Format("Status = {0},", _iStatus));
                sql.Append(string.Format("Name = {0},", FormatSql.StringToSql(_strName)));
                //--dont update guid
                sql.Append(string.Format("Kind = {0},", _sKind));
                sql.Append(string.Format("ListPosition = {0}", _iListPosition));
                sql.Append(string.Format(" WHERE Guid = {0}", FormatSql.GuidToSql(_Guid)));

                //if there is no record to update then do an insert
                using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
                    if (cmd.ExecuteNonQuery() == 0) Insert(conn);

                // Puts this object into the cached group list, replacing a cached entry with the
                // same Guid in its slot or appending if none matches.
                ArrayList groups = DataContext.Instance.FetchEntity("Group");
                bool readdedToGroups = false;
                for (int i = 0; i < groups.Count; i++)
                {
                    if (((Group)groups[i]).Guid == this.Guid)
                    {
                        groups[i] = this;
                        readdedToGroups = true;
                        break;
                    }
                }
                if (!readdedToGroups)
                {
                    groups.Add(this);
                }
            }
        }


        private void Insert(SqlCeConnection conn)
        {
            StringBuilder sql;
            sql = new StringBuilder();
            // CreatedDate is set to the current UTC time only on insert; the UPDATE in Save leaves
            // it alone.
            sql.Append("INSERT INTO tb_Group(Status,Guid,CreatedDate,Name,Kind,ListPosition) VALUES(");
            sql.Append(_iStatus);
            sql.Append(",");
            sql.Append(FormatSql.GuidToSql(_Guid));
            sql.Append(",");
            sql.Append(FormatSql.DateTimeToSql(DateTime.UtcNow));
            sql.Append(",");
            sql.Append(FormatSql.StringToSql(_strName));
            sql.Append(",");
            sql.Append(_sKind);
            sql.Append(",");
            sql.Append(_iListPosition);
            sql.Append(")");

            using (SqlCeCommand cmd = new SqlCeCommand(sql.ToString(), conn))
                cmd.ExecuteNonQuery();
        }


        /// <summary>
        /// Same null-connection pattern as Save: opens a connection and calls itself with it.
        /// </summary>
        public static void RemoveAll(SqlCeConnection conn, short kind)
        {
            if (conn == null)
            {
                using (conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
                {
                    conn.Open();
                    RemoveAll(conn, kind);
                    conn.Close();
                }
            }
            else
            {
                try
                {
                    // Deletes every group of the kind, then every member row of that kind.
                    string sql = "DELETE FROM tb_Group Where Kind = " + kind;
                    using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                        cmd.ExecuteScalar();

                    sql = "DELETE FROM tb_GroupMember Where Kind = " + kind;
                    using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                        cmd.ExecuteScalar();

                    // Drops the same kind from the cached list; i-- after RemoveAt keeps the next
                    // element from being skipped.
                    ArrayList group = DataContext.Instance.FetchGroups();
                    for (int i = 0; i < group.Count; i++)
                    {
                        Group g = (Group)group[i];
                        if (g.Kind == kind)
                        {
                            group.RemoveAt(i);
                            i--;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and not rethrown, so callers get no signal of failure.
                    LogFile.Instance.AddException(e);
                }
            }
        }


        /// <summary>
        /// Returns silently when the Guid is not in the cache.
        /// </summary>
        public static void Remove(Guid groupGuid)
        {
            Group group = DataContext.Instance.FetchGroupWithGuid(groupGuid);
            if (group == null)
                return;
            ArrayList groups = DataContext.Instance.FetchGroups();
            using (SqlCeConnection conn = new SqlCeConnection(DataContext.Instance.ConnectionString))
            {
                conn.Open();
                // The two deletes and the position updates share this transaction, so a failure
                // rolls them all back.
                SqlCeTransaction tran = conn.BeginTransaction();
                try
                {
                    int listPosToRemove = -1;
                    int kind = -1;
                    listPosToRemove = group.ListPosition;
                    kind = group.Kind;
                    string sql = string.Format("DELETE FROM tb_Group Where Guid = {0} AND Kind = {1}",
                                               FormatSql.GuidToSql(groupGuid), kind);
                    using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                    {
                        cmd.Transaction = tran;
                        cmd.ExecuteScalar();
                    }

                    sql = string.Format("DELETE FROM tb_GroupMember Where GroupGuid = {0} AND Kind = {1}",
                                        FormatSql.GuidToSql(groupGuid), kind);
                    using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                    {
                        cmd.Transaction = tran;
                        cmd.ExecuteScalar();
                    }

                    // Closes the gap in positions; removing position 2 where the kind has 1, 2 and
                    // 3 moves 3 to 2. The WHERE clause limits each update to rows of the same
                    // kind.
                    for (int i = 0; i < groups.Count; i++)
                    {
                        if (((Group)groups[i]).ListPosition > listPosToRemove)
                        {
                            sql = string.Format("UPDATE tb_Group SET ListPosition = {0} WHERE Guid = {1} AND Kind = {2}",
                                                ((Group)groups[i]).ListPosition - 1,
                                                FormatSql.GuidToSql(((Group)groups[i]).Guid), kind);
                            using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                            {
                                cmd.Transaction = tran;
                                cmd.ExecuteScalar();
                            }
                        }
                    }

                    // Cached objects are changed only after the commit succeeds.
                    tran.Commit();

                    for (int i = 0; i < groups.Count; i++)
                    {
                        if (((Group)groups[i]).Guid == groupGuid)
                        {
                            groups.RemoveAt(i);
                            break;
                        }
                    }
                    for (int i = 0; i < groups.Count; i++)
                    {
                        // Mirrors the SQL shift in memory, limited to the removed group's kind.
                        if (((Group)groups[i]).ListPosition > listPosToRemove && ((Group)groups[i]).Kind == kind)
                            ((Group)groups[i]).ListPosition -= 1;
                    }
                }
                catch (Exception e)
                {
                    // Rolls back and logs; the exception is not rethrown.
                    tran.Rollback();
                    LogFile.Instance.AddException(e);
                }
                finally
                {
                    conn.Close();
                }
            }
        }



        /// <summary>
        /// Accepts the same four kind codes that GetMemberString has wording for.
        /// </summary>
        public static bool isSupportedKind(short kind)
        {
            if (kind == 1 ||
                kind == 2 ||
                kind == 3 ||
                kind == 4)
                return true;
            else
                return false;
        }
        #endregion
    }
}
