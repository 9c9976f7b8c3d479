/*
 * Runs parameterised SQL Server queries and commands for groups, group members and the clock-point
 * list of employees and crews, loading results into typed tables. All three adapters inherit one
 * SqlConnection from TableAdapterBase. Reads go through Fill, single-row writes through Execute,
 * and batch saves through Update, which hands a DataTable and its insert, update and delete
 * commands to a SqlDataAdapter. Values travel as SqlParameters, while Members splices fixed table
 * and column names into its SQL text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Base of the hand-written TableAdapters (their designer code is missing): callers set
    /// Connection.ConnectionString, then each method runs its parameterised SQL on that connection.
    /// </summary>
    public abstract class TableAdapterBase : Component
    {
        /// <summary>
        /// Starts with no connection string, so callers must set one before the first call. Fill
        /// and Update let SqlDataAdapter open and close it when it is closed; Execute manages its
        /// state itself.
        /// </summary>
        public SqlConnection Connection { get; } = new SqlConnection();

        protected SqlCommand Command(string sql, params SqlParameter[] parameters)
        {
            SqlCommand command = new SqlCommand(sql, Connection);
            command.Parameters.AddRange(parameters);
            return command;
        }

        protected static SqlParameter Parameter(string name, SqlDbType type, object value) => new SqlParameter(name, type) { Value = value };

        protected static SqlParameter Column(string name, SqlDbType type) => new SqlParameter("@" + name, type) { SourceColumn = name };

        /// <summary>
        /// Returns the same table it was given, with the query's rows appended after any rows
        /// already there. Columns the typed table declares are filled by name, and any other result
        /// column is added.
        /// </summary>
        protected T Fill<T>(T table, string sql, params SqlParameter[] parameters) where T : DataTable
        {
            using (SqlDataAdapter adapter = new SqlDataAdapter(Command(sql, parameters)))
            {
                adapter.Fill(table);
            }
            return table;
        }

        protected int Execute(string sql, params SqlParameter[] parameters)
        {
            using (SqlCommand command = Command(sql, parameters))
            {
                // If the caller already had the connection open, for example around a batch of
                // calls, it stays open. Otherwise it is opened here and closed in the finally
                // block, even when ExecuteNonQuery throws.
                bool open = Connection.State == ConnectionState.Open;
                if (!open) Connection.Open();
                try
                {
                    // Returns the number of rows affected, so a Delete whose GUID matches nothing
                    // returns 0 rather than failing.
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    if (!open) Connection.Close();
                }
            }
        }

        /// <summary>
        /// SqlDataAdapter chooses a command for each row by its RowState: Added rows run insert,
        /// Modified rows run update, Deleted rows run delete, and Unchanged rows are skipped. The
        /// result is the number of rows saved. An update or delete that affects no rows raises
        /// DBConcurrencyException.
        /// </summary>
        protected int Update(DataTable table, SqlCommand insert, SqlCommand update, SqlCommand delete)
        {
            using (SqlDataAdapter adapter = new SqlDataAdapter { InsertCommand = insert, UpdateCommand = update, DeleteCommand = delete })
            {
                return adapter.Update(table);
            }
        }
    }
}

namespace garsaTra.DataLayer.garsaTraDataSetTableAdapters
{
    /// <summary>
    /// Groups (tb_Group): an empty GUID given to GetData selects every group.
    /// </summary>
    public class GroupsTableAdapter : TableAdapterBase
    {
        const string Select = "SELECT Status, GroupGuid, Name, Kind, ListPosition FROM tb_Group ";

        public garsaTraDataSet.GroupsDataTable GetData(string GroupGuid) =>
            Fill(new garsaTraDataSet.GroupsDataTable(), Select + "WHERE @GroupGuid = '00000000-0000-0000-0000-000000000000' OR GroupGuid = @GroupGuid ORDER BY ListPosition",
                Parameter("@GroupGuid", SqlDbType.VarChar, GroupGuid));

        public garsaTraDataSet.GroupsDataTable GetDataByKind(short Kind) =>
            Fill(new garsaTraDataSet.GroupsDataTable(), Select + "WHERE Kind = @Kind ORDER BY ListPosition", Parameter("@Kind", SqlDbType.SmallInt, Kind));

        public int Insert(Guid GroupGuid, string Name, short Kind, long ListPosition) =>
            Execute("INSERT INTO tb_Group (GroupGuid, Name, Kind, ListPosition) VALUES (@GroupGuid, @Name, @Kind, @ListPosition)",
                Parameter("@GroupGuid", SqlDbType.UniqueIdentifier, GroupGuid), Parameter("@Name", SqlDbType.NVarChar, Name),
                Parameter("@Kind", SqlDbType.SmallInt, Kind), Parameter("@ListPosition", SqlDbType.BigInt, ListPosition));

        /// <summary>
        /// Rewrites every stored column of the group found by GroupGuid, Status included, whereas
        /// Insert sends no Status.
        /// </summary>
        public int Update(short Status, Guid GroupGuid, string Name, short Kind, long ListPosition) =>
            Execute("UPDATE tb_Group SET Status = @Status, Name = @Name, Kind = @Kind, ListPosition = @ListPosition WHERE GroupGuid = @GroupGuid",
                Parameter("@Status", SqlDbType.SmallInt, Status), Parameter("@GroupGuid", SqlDbType.UniqueIdentifier, GroupGuid),
                Parameter("@Name", SqlDbType.NVarChar, Name), Parameter("@Kind", SqlDbType.SmallInt, Kind), Parameter("@ListPosition", SqlDbType.BigInt, ListPosition));

        public int Delete(Guid GroupGuid) =>
            Execute("DELETE FROM tb_Group WHERE GroupGuid = @GroupGuid", Parameter("@GroupGuid", SqlDbType.UniqueIdentifier, GroupGuid));

        /// <summary>
        /// In the batch save, inserts send all five columns, Status included. Updates and deletes
        /// find the stored row by the row's GroupGuid.
        /// </summary>
        public int Update(garsaTraDataSet.GroupsDataTable dataTable) =>
            Update(dataTable,
                Command("INSERT INTO tb_Group (Status, GroupGuid, Name, Kind, ListPosition) VALUES (@Status, @GroupGuid, @Name, @Kind, @ListPosition)",
                    Column("Status", SqlDbType.SmallInt), Column("GroupGuid", SqlDbType.UniqueIdentifier), Column("Name", SqlDbType.NVarChar), Column("Kind", SqlDbType.SmallInt), Column("ListPosition", SqlDbType.BigInt)),
                Command("UPDATE tb_Group SET Status = @Status, Name = @Name, Kind = @Kind, ListPosition = @ListPosition WHERE GroupGuid = @GroupGuid",
                    Column("Status", SqlDbType.SmallInt), Column("GroupGuid", SqlDbType.UniqueIdentifier), Column("Name", SqlDbType.NVarChar), Column("Kind", SqlDbType.SmallInt), Column("ListPosition", SqlDbType.BigInt)),
                Command("DELETE FROM tb_Group WHERE GroupGuid = @GroupGuid", Column("GroupGuid", SqlDbType.UniqueIdentifier)));
    }

    /// <summary>
    /// Group members (tb_GroupMember). The Get*GroupData queries list every active entity of the kind
    /// with Selected = 1 for the group's members (members only when SelectedOnly).
    /// </summary>
    public class GroupMembersTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// Uses the same all-or-one pattern as GroupsTableAdapter.GetData, but with the GUID typed
        /// as uniqueidentifier and no ORDER BY.
        /// </summary>
        public garsaTraDataSet.GroupMembersDataTable GetDataByGroupGUID(Guid GroupGUID) =>
            Fill(new garsaTraDataSet.GroupMembersDataTable(),
                "SELECT Status, GroupMemberGuid, GroupGuid, MemberGuid, Kind FROM tb_GroupMember WHERE @GroupGuid = '00000000-0000-0000-0000-000000000000' OR GroupGuid = @GroupGuid",
                Parameter("@GroupGuid", SqlDbType.UniqueIdentifier, GroupGUID));

        /// <summary>
        /// The employee name is built in SQL as "LastName, FirstName" when LastNameFirst is true,
        /// and as "FirstName LastName" otherwise.
        /// </summary>
        public garsaTraDataSet.GroupMembersDataTable GetEmployeeGroupDataByGroupGuid(Guid GroupGuid, bool LastNameFirst, bool SelectedOnly) =>
            Members("tb_Employee", "EmployeeGUID", "CASE WHEN @LastNameFirst = 1 THEN e.LastName + ', ' + e.FirstName ELSE e.FirstName + ' ' + e.LastName END",
                "EmployeeNumber", "Notes", GroupKind.Employee, GroupGuid, LastNameFirst, SelectedOnly);

        public garsaTraDataSet.GroupMembersDataTable GetActivityGroupDataByGroupGuid(Guid GroupGuid, bool LastNameFirst, bool SelectedOnly) =>
            Members("tb_Activity", "ActivityGUID", "e.Description", "ActivityNumber", "Notes", GroupKind.Activity, GroupGuid, LastNameFirst, SelectedOnly);

        public garsaTraDataSet.GroupMembersDataTable GetSiteGroupDataByGroupGuid(Guid GroupGuid, bool LastNameFirst, bool SelectedOnly) =>
            Members("tb_Site", "SiteGUID", "e.Name", "SiteNumber", "Notes", GroupKind.Site, GroupGuid, LastNameFirst, SelectedOnly);

        public garsaTraDataSet.GroupMembersDataTable GetEquipmentGroupDataByGroupGuid(Guid GroupGuid, bool SelectedOnly) =>
            Members("tb_Equipment", "EquipmentGUID", "e.Name", "EquipmentNumber", "Description", GroupKind.Equipment, GroupGuid, false, SelectedOnly);

        /// <summary>
        /// The query starts from the entity table, so the LEFT JOIN keeps every active entity and
        /// attaches its membership in this group, if any. For non-members the gm columns are NULL,
        /// which makes Selected 0 and leaves Status and GroupMemberGuid as DBNull. With
        /// SelectedOnly true, those rows are dropped. GroupGuid and Kind are echoed from the
        /// parameters. Identifiers cannot be parameters, so table and column names are spliced into
        /// the text.
        /// </summary>
        garsaTraDataSet.GroupMembersDataTable Members(string table, string key, string name, string number, string description, GroupKind kind, Guid groupGuid, bool lastNameFirst, bool selectedOnly) =>
            Fill(new garsaTraDataSet.GroupMembersDataTable(),
                $"SELECT gm.Status, gm.GroupMemberGuid, @GroupGuid AS GroupGuid, e.{key} AS MemberGuid, @Kind AS Kind, {name} AS Name, e.{number} AS Number, e.{description} AS Description, " +
                $"CASE WHEN gm.GroupMemberGuid IS NULL THEN 0 ELSE 1 END AS Selected FROM {table} e " +
                $"LEFT JOIN tb_GroupMember gm ON gm.MemberGuid = e.{key} AND gm.GroupGuid = @GroupGuid " +
                "WHERE e.Status = 1 AND (@SelectedOnly = 0 OR gm.GroupMemberGuid IS NOT NULL) ORDER BY Name",
                Parameter("@GroupGuid", SqlDbType.UniqueIdentifier, groupGuid), Parameter("@Kind", SqlDbType.SmallInt, (short)kind),
                Parameter("@LastNameFirst", SqlDbType.Bit, lastNameFirst), Parameter("@SelectedOnly", SqlDbType.Bit, selectedOnly));

        /// <summary>
        /// Removes all membership rows of the group and returns how many were deleted, which is 0
        /// for a group with no members.
        /// </summary>
        public int ClearByGroupGUID(Guid GroupGUID) =>
            Execute("DELETE FROM tb_GroupMember WHERE GroupGuid = @GroupGuid", Parameter("@GroupGuid", SqlDbType.UniqueIdentifier, GroupGUID));

        /// <summary>
        /// The batch save is keyed by GroupMemberGuid. GroupGuid and MemberGuid are rewritten on
        /// update, so a membership can be moved to another group or member.
        /// </summary>
        public int Update(garsaTraDataSet.GroupMembersDataTable dataTable) =>
            Update(dataTable,
                Command("INSERT INTO tb_GroupMember (Status, GroupMemberGuid, GroupGuid, MemberGuid, Kind) VALUES (@Status, @GroupMemberGuid, @GroupGuid, @MemberGuid, @Kind)",
                    Column("Status", SqlDbType.SmallInt), Column("GroupMemberGuid", SqlDbType.UniqueIdentifier), Column("GroupGuid", SqlDbType.UniqueIdentifier), Column("MemberGuid", SqlDbType.UniqueIdentifier), Column("Kind", SqlDbType.SmallInt)),
                Command("UPDATE tb_GroupMember SET Status = @Status, GroupGuid = @GroupGuid, MemberGuid = @MemberGuid, Kind = @Kind WHERE GroupMemberGuid = @GroupMemberGuid",
                    Column("Status", SqlDbType.SmallInt), Column("GroupMemberGuid", SqlDbType.UniqueIdentifier), Column("GroupGuid", SqlDbType.UniqueIdentifier), Column("MemberGuid", SqlDbType.UniqueIdentifier), Column("Kind", SqlDbType.SmallInt)),
                Command("DELETE FROM tb_GroupMember WHERE GroupMemberGuid = @GroupMemberGuid", Column("GroupMemberGuid", SqlDbType.UniqueIdentifier)));
    }
}

namespace garsaTra.DataLayer.dsClockPointTableAdapters
{
    /// <summary>
    /// Active employees and the employee groups (crews) in one list.
    /// </summary>
    public class EmployeesAndCrewsTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// Appends to the given table and returns only the rows this call added. For example, a
        /// table holding 3 rows that ends with 10 returns 7.
        /// </summary>
        public int Fill(dsClockPoint.EmployeesAndCrewsDataTable dataTable, bool LastNameFirst)
        {
            int before = dataTable.Count;
            // UNION ALL merges active employees (IsCrew false) with active employee-kind groups
            // (IsCrew true), taking its column names from the first SELECT. Ordering by IsCrew
            // DESC lists crews first, each part sorted by Name.
            Fill(dataTable,
                "SELECT EmployeeGUID AS GUID, CASE WHEN @LastNameFirst = 1 THEN LastName + ', ' + FirstName ELSE FirstName + ' ' + LastName END AS Name, CAST(0 AS bit) AS IsCrew " +
                "FROM tb_Employee WHERE Status = 1 UNION ALL SELECT GroupGuid, Name, CAST(1 AS bit) FROM tb_Group WHERE Kind = @Kind AND Status = 1 ORDER BY IsCrew DESC, Name",
                Parameter("@LastNameFirst", SqlDbType.Bit, LastNameFirst), Parameter("@Kind", SqlDbType.SmallInt, (short)GroupKind.Employee));
            return dataTable.Count - before;
        }
    }
}
