/*
 * Typed tables and rows for roles, role holders, grants of options to roles, options and interface
 * groups, plus adapters that read and save the tb_Security tables with inline SQL. Each GetData
 * fills a new typed table from a SELECT. Each Update hands the changed table to the base Update
 * together with an INSERT, an UPDATE and a DELETE command, in that order. Get and Set take no
 * column name, so each row property's name has to match a column its adapter's SELECT returns, and
 * renaming one means changing the SQL too.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.DataLayer;

namespace garsaTra.Security.DataLayer
{
    /// <summary>
    /// Typed DataSet written by hand (its designer code is missing), holding only the tables, columns
    /// and methods that the code uses; Fill adds any further column a procedure returns.
    /// </summary>
    public partial class securityDataSet : DataSet
    {
        /// <summary>
        /// WriteXml uses this name as the root element of the DataSet's XML.
        /// </summary>
        public securityDataSet()
        {
            DataSetName = "securityDataSet";
        }

        public partial class SecurityOptionsDataTable : TypedTable<SecurityOptionsRow>
        {
            /// <summary>
            /// SecurityOptionGUID is the single column named after the table name, and it is the
            /// value FindBySecurityOptionGUID passes to FindRow.
            /// </summary>
            public SecurityOptionsDataTable() : base("SecurityOptions", "SecurityOptionGUID") { }
            public SecurityOptionsRow FindBySecurityOptionGUID(Guid SecurityOptionGUID) => FindRow(SecurityOptionGUID);
        }

        public partial class SecurityOptionsRow : TypedRow
        {
            internal SecurityOptionsRow(DataRowBuilder builder) : base(builder) { }
            public Guid SecurityOptionGUID { get => Get<Guid>(); set => Set(value); }
            public Guid ParentOptionGUID { get => Get<Guid>(); set => Set(value); }
            public Guid SecurityRoleGUID { get => Get<Guid>(); set => Set(value); }
            public string Key { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public bool Checked { get => Get<bool>(); set => Set(value); }
        }

        public partial class SecurityRoleDataTable : TypedTable<SecurityRoleRow>
        {
            public SecurityRoleDataTable() : base("SecurityRole", "SecurityRoleGUID") { }
            /// <summary>
            /// AddRow receives the values in the column order of the adapter's SELECT: role GUID,
            /// interface group GUID, description, status.
            /// </summary>
            public SecurityRoleRow AddSecurityRoleRow(Guid SecurityRoleGUID, Guid SecurityOptionUIGroupGUID, string Description, short Status) =>
                AddRow(SecurityRoleGUID, SecurityOptionUIGroupGUID, Description, Status);
        }

        public partial class SecurityRoleRow : TypedRow
        {
            internal SecurityRoleRow(DataRowBuilder builder) : base(builder) { }
            public Guid SecurityRoleGUID { get => Get<Guid>(); set => Set(value); }
            public Guid SecurityOptionUIGroupGUID { get => Get<Guid>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// A short, matching the SmallInt parameter the adapter sends for Status.
            /// </summary>
            public short Status { get => Get<short>(); set => Set(value); }
        }

        public partial class SecurityRoleHolderDataTable : TypedTable<SecurityRoleHolderRow>
        {
            /// <summary>
            /// Two columns follow the table name: the role and the employee, the same pair the
            /// adapter's DELETE uses to pick out one holder row.
            /// </summary>
            public SecurityRoleHolderDataTable() : base("SecurityRoleHolder", "SecurityRoleGUID", "EmployeeGUID") { }
            /// <summary>
            /// The values go to AddRow in SELECT column order: role, employee, then the role's
            /// interface group.
            /// </summary>
            public SecurityRoleHolderRow AddSecurityRoleHolderRow(Guid SecurityRoleGUID, Guid EmployeeGUID, Guid SecurityOptionUIGroupGUID) =>
                AddRow(SecurityRoleGUID, EmployeeGUID, SecurityOptionUIGroupGUID);
        }

        public partial class SecurityRoleHolderRow : TypedRow
        {
            internal SecurityRoleHolderRow(DataRowBuilder builder) : base(builder) { }
            public Guid SecurityRoleGUID { get => Get<Guid>(); set => Set(value); }
            public Guid EmployeeGUID { get => Get<Guid>(); set => Set(value); }
            /// <summary>
            /// GetData fills this from the joined role. The adapter's INSERT and UPDATE write only
            /// the role and employee columns, so changing this value on a holder row is not stored.
            /// </summary>
            public Guid SecurityOptionUIGroupGUID { get => Get<Guid>(); set => Set(value); }
        }

        public partial class SecurityRoleOptionDataTable : TypedTable<SecurityRoleOptionRow>
        {
            /// <summary>
            /// Both columns are named after the table name, so the pair itself identifies a grant
            /// and no other column remains to change.
            /// </summary>
            public SecurityRoleOptionDataTable() : base("SecurityRoleOption", "SecurityRoleGUID", "SecurityOptionGUID") { }
            public SecurityRoleOptionRow AddSecurityRoleOptionRow(Guid SecurityRoleGUID, Guid SecurityOptionGUID) =>
                AddRow(SecurityRoleGUID, SecurityOptionGUID);
        }

        public partial class SecurityRoleOptionRow : TypedRow
        {
            internal SecurityRoleOptionRow(DataRowBuilder builder) : base(builder) { }
            public Guid SecurityRoleGUID { get => Get<Guid>(); set => Set(value); }
            public Guid SecurityOptionGUID { get => Get<Guid>(); set => Set(value); }
        }

        public partial class SecurityOptionUIGroupDataTable : TypedTable<SecurityOptionUIGroupRow>
        {
            public SecurityOptionUIGroupDataTable() : base("SecurityOptionUIGroup", "SecurityOptionUIGroupGUID") { }
        }

        public partial class SecurityOptionUIGroupRow : TypedRow
        {
            internal SecurityOptionUIGroupRow(DataRowBuilder builder) : base(builder) { }
            public Guid SecurityOptionUIGroupGUID { get => Get<Guid>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
        }
    }
}

namespace garsaTra.Security.DataLayer.securityDataSetTableAdapters
{
    /// <summary>
    /// Roles (tb_SecurityRole): an empty GUID given for either filter leaves that filter out.
    /// </summary>
    public class SecurityRoleTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// The two filters combine. Given both a role GUID and a group GUID, the role comes back
        /// only if it belongs to that group. Results are sorted by Description.
        /// </summary>
        public securityDataSet.SecurityRoleDataTable GetData(Guid SecurityRoleGUID, Guid SecurityOptionUIGroupGUID) =>
            Fill(new securityDataSet.SecurityRoleDataTable(),
                "SELECT SecurityRoleGUID, SecurityOptionUIGroupGUID, Description, Status FROM tb_SecurityRole " +
                "WHERE (@SecurityRoleGUID = '00000000-0000-0000-0000-000000000000' OR SecurityRoleGUID = @SecurityRoleGUID) " +
                "AND (@SecurityOptionUIGroupGUID = '00000000-0000-0000-0000-000000000000' OR SecurityOptionUIGroupGUID = @SecurityOptionUIGroupGUID) ORDER BY Description",
                Parameter("@SecurityRoleGUID", SqlDbType.UniqueIdentifier, SecurityRoleGUID), Parameter("@SecurityOptionUIGroupGUID", SqlDbType.UniqueIdentifier, SecurityOptionUIGroupGUID));

        /// <summary>
        /// The INSERT stamps CreatedDate and the UPDATE stamps ModifiedDate with the server's
        /// GETDATE(), so neither date comes from the row. The UPDATE matches on SecurityRoleGUID
        /// alone and overwrites the other three columns with the row's values at save time.
        /// </summary>
        public int Update(securityDataSet.SecurityRoleDataTable dataTable) =>
            Update(dataTable,
                Command("INSERT INTO tb_SecurityRole (SecurityRoleGUID, SecurityOptionUIGroupGUID, Description, Status, CreatedDate) VALUES (@SecurityRoleGUID, @SecurityOptionUIGroupGUID, @Description, @Status, GETDATE())",
                    Column("SecurityRoleGUID", SqlDbType.UniqueIdentifier), Column("SecurityOptionUIGroupGUID", SqlDbType.UniqueIdentifier), Column("Description", SqlDbType.NVarChar), Column("Status", SqlDbType.SmallInt)),
                Command("UPDATE tb_SecurityRole SET SecurityOptionUIGroupGUID = @SecurityOptionUIGroupGUID, Description = @Description, Status = @Status, ModifiedDate = GETDATE() WHERE SecurityRoleGUID = @SecurityRoleGUID",
                    Column("SecurityRoleGUID", SqlDbType.UniqueIdentifier), Column("SecurityOptionUIGroupGUID", SqlDbType.UniqueIdentifier), Column("Description", SqlDbType.NVarChar), Column("Status", SqlDbType.SmallInt)),
                Command("DELETE FROM tb_SecurityRole WHERE SecurityRoleGUID = @SecurityRoleGUID", Column("SecurityRoleGUID", SqlDbType.UniqueIdentifier)));
    }

    /// <summary>
    /// Role holders (tb_SecurityRoleHolder), each with the interface group of its role.
    /// </summary>
    public class SecurityRoleHolderTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// The inner join drops any holder whose SecurityRoleGUID has no row in tb_SecurityRole.
        /// </summary>
        public securityDataSet.SecurityRoleHolderDataTable GetData() =>
            Fill(new securityDataSet.SecurityRoleHolderDataTable(),
                "SELECT h.SecurityRoleGUID, h.EmployeeGUID, r.SecurityOptionUIGroupGUID FROM tb_SecurityRoleHolder h JOIN tb_SecurityRole r ON r.SecurityRoleGUID = h.SecurityRoleGUID");

        public int Update(securityDataSet.SecurityRoleHolderDataTable dataTable) =>
            Update(dataTable,
                Command("INSERT INTO tb_SecurityRoleHolder (SecurityRoleGUID, EmployeeGUID) VALUES (@SecurityRoleGUID, @EmployeeGUID)",
                    Column("SecurityRoleGUID", SqlDbType.UniqueIdentifier), Column("EmployeeGUID", SqlDbType.UniqueIdentifier)),
                Command("UPDATE tb_SecurityRoleHolder SET SecurityRoleGUID = @SecurityRoleGUID WHERE EmployeeGUID = @EmployeeGUID AND SecurityRoleGUID = @OriginalSecurityRoleGUID",
                    Column("SecurityRoleGUID", SqlDbType.UniqueIdentifier), Column("EmployeeGUID", SqlDbType.UniqueIdentifier),
                    new SqlParameter("@OriginalSecurityRoleGUID", SqlDbType.UniqueIdentifier) { SourceColumn = "SecurityRoleGUID", SourceVersion = DataRowVersion.Original }),
                Command("DELETE FROM tb_SecurityRoleHolder WHERE SecurityRoleGUID = @SecurityRoleGUID AND EmployeeGUID = @EmployeeGUID",
                    Column("SecurityRoleGUID", SqlDbType.UniqueIdentifier), Column("EmployeeGUID", SqlDbType.UniqueIdentifier)));
    }

    /// <summary>
    /// Options granted to roles (tb_SecurityRoleOption): an empty GUID selects the options of every role.
    /// </summary>
    public class SecurityRoleOptionTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// Given a role GUID, only that role's grants come back. There is no ORDER BY, so row order
        /// is whatever the server returns.
        /// </summary>
        public securityDataSet.SecurityRoleOptionDataTable GetData(Guid SecurityRoleGUID) =>
            Fill(new securityDataSet.SecurityRoleOptionDataTable(),
                "SELECT SecurityRoleGUID, SecurityOptionGUID FROM tb_SecurityRoleOption WHERE @SecurityRoleGUID = '00000000-0000-0000-0000-000000000000' OR SecurityRoleGUID = @SecurityRoleGUID",
                Parameter("@SecurityRoleGUID", SqlDbType.UniqueIdentifier, SecurityRoleGUID));

        /// <summary>
        /// Null stands where the other adapters pass their UPDATE command. Both columns of a grant
        /// are its key columns, so no other value is left to update; changes come as inserts and
        /// deletes.
        /// </summary>
        public int Update(securityDataSet.SecurityRoleOptionDataTable dataTable) =>
            Update(dataTable,
                Command("INSERT INTO tb_SecurityRoleOption (SecurityRoleGUID, SecurityOptionGUID) VALUES (@SecurityRoleGUID, @SecurityOptionGUID)",
                    Column("SecurityRoleGUID", SqlDbType.UniqueIdentifier), Column("SecurityOptionGUID", SqlDbType.UniqueIdentifier)),
                null,
                Command("DELETE FROM tb_SecurityRoleOption WHERE SecurityRoleGUID = @SecurityRoleGUID AND SecurityOptionGUID = @SecurityOptionGUID",
                    Column("SecurityRoleGUID", SqlDbType.UniqueIdentifier), Column("SecurityOptionGUID", SqlDbType.UniqueIdentifier)));
    }

    /// <summary>
    /// Interface groups (tb_SecurityOptionUIGroup) in their display order.
    /// </summary>
    public class SecurityOptionUIGroupTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// DisplayOrder only sorts the result and is not selected, so the rows keep that order but
        /// carry no order value. There is no Update method here, so this adapter only reads the
        /// table.
        /// </summary>
        public securityDataSet.SecurityOptionUIGroupDataTable GetData() =>
            Fill(new securityDataSet.SecurityOptionUIGroupDataTable(),
                "SELECT SecurityOptionUIGroupGUID, Description FROM tb_SecurityOptionUIGroup ORDER BY DisplayOrder");
    }
}
