/*
 * Defines an in-memory DataSet whose nested table classes take their columns from the public
 * properties of a matching row class, through the TypedTable and TypedRow bases. A table's Add…Row
 * method copies its arguments by position into a new row, storing a null string or array as
 * DBNull. A Find…By method looks a row up by the primary key columns named in that table's
 * constructor. Row properties read and write the column whose name equals the property name, and
 * reading a DBNull cell throws StrongTypingException. For nullable columns, check the Is…Null
 * helpers before reading. Tables whose row class declares no properties start with no columns.
 */
using System;
using System.Data;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Typed DataSet written by hand (its designer code is missing), holding only the tables, columns
    /// and methods that the code uses; Fill adds any further column a procedure returns.
    /// </summary>
    public partial class garsaTraDataSet : DataSet
    {
        /// <summary>
        /// Sets only DataSetName, which becomes the root element name when the set is written as
        /// XML. This constructor adds nothing to Tables, so each nested table class is constructed
        /// separately and added to the set by the code that needs it there.
        /// </summary>
        public garsaTraDataSet()
        {
            DataSetName = "garsaTraDataSet";
        }

        public partial class ActivitiesAssignedDataTable : TypedTable<ActivitiesAssignedRow>
        {
            /// <summary>
            /// ActivitiesAssignedRow declares no properties, so this table starts with zero columns
            /// and no primary key. Its values are reached only by column name through the DataRow
            /// indexer, once columns exist.
            /// </summary>
            public ActivitiesAssignedDataTable() : base("ActivitiesAssigned") { }
        }

        public partial class ActivitiesAssignedRow : TypedRow
        {
            /// <summary>
            /// Internal, so rows are not built directly: NewRow goes through
            /// TypedTable.NewRowFromBuilder, which finds this constructor by reflection with
            /// non-public binding. If its single DataRowBuilder parameter changes, row creation
            /// fails at run time rather than at compile time.
            /// </summary>
            internal ActivitiesAssignedRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class ActivityDataTable : TypedTable<ActivityRow>
        {
            /// <summary>
            /// ActivityGUID is the primary key, which makes the column unique and non-nullable.
            /// Adding a second row with the same ActivityGUID throws ConstraintException, and a
            /// null ActivityGUID argument becomes DBNull and is rejected with
            /// NoNullAllowedException.
            /// </summary>
            public ActivityDataTable() : base("Activity", "ActivityGUID") { }
            /// <summary>
            /// Arguments land in ItemArray by position, so their order must stay that of the
            /// ActivityRow properties below, thirteen values for thirteen columns. A null Notes is
            /// stored as DBNull. Color and Cost are value types and cannot be passed as null, so
            /// they can only be cleared after the add with SetColorNull and SetCostNull.
            /// </summary>
            public ActivityRow AddActivityRow(string ActivityGUID, string ActivityNumber, string Description, short ActivityTypeID, string ActivityType, string Notes,
                int Color, decimal Cost, short Status, string CategoryDescription, Guid ByGUID, short DeviceType, string DeviceName) =>
                AddRow(ActivityGUID, ActivityNumber, Description, ActivityTypeID, ActivityType, Notes, Color, Cost, Status, CategoryDescription,
                    ByGUID, DeviceType, DeviceName);
        }

        public partial class ActivityRow : TypedRow
        {
            internal ActivityRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Through CallerMemberName in TypedRow.Get and Set, each property uses its own name as
            /// its column name. Renaming a property renames its column, and moving one shifts the
            /// positions AddActivityRow writes to.
            /// </summary>
            public string ActivityGUID { get => Get<string>(); set => Set(value); }
            public string ActivityNumber { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public short ActivityTypeID { get => Get<short>(); set => Set(value); }
            public string ActivityType { get => Get<string>(); set => Set(value); }
            public string Notes { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// When the cell holds DBNull this throws StrongTypingException instead of returning 0,
            /// so callers test IsColorNull first.
            /// </summary>
            public int Color { get => Get<int>(); set => Set(value); }
            public decimal Cost { get => Get<decimal>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
            public string CategoryDescription { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// ByGUID is a Guid column, while this table's key ActivityGUID is a string, so
            /// comparing the two needs an explicit conversion.
            /// </summary>
            public Guid ByGUID { get => Get<Guid>(); set => Set(value); }
            public short DeviceType { get => Get<short>(); set => Set(value); }
            public string DeviceName { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The column name is a literal here, unlike in the properties, so it must be kept
            /// equal to the Color property's name by hand. A mismatch makes DataRow.IsNull throw
            /// ArgumentException when called.
            /// </summary>
            public bool IsColorNull() => IsNull("Color");
            /// <summary>
            /// After this the Color getter throws until a value is stored again through the setter.
            /// </summary>
            public void SetColorNull() => SetNull("Color");
            public bool IsCostNull() => IsNull("Cost");
            public void SetCostNull() => SetNull("Cost");
        }

        public partial class ActivityLanguageDataTable : TypedTable<ActivityLanguageRow>
        {
            /// <summary>
            /// The key is the pair ActivityGUID and LanguageID, so one activity holds one row per
            /// language. For a GUID g, rows (g, 1) and (g, 2) can both be added, but a second (g,
            /// 1) throws ConstraintException.
            /// </summary>
            public ActivityLanguageDataTable() : base("ActivityLanguage", "ActivityGUID", "LanguageID") { }
            /// <summary>
            /// Four values for the four ActivityLanguageRow columns in property order. ActivityGUID
            /// is a Guid column here, while in ActivityDataTable it is a string.
            /// </summary>
            public ActivityLanguageRow AddActivityLanguageRow(Guid ActivityGUID, short LanguageID, string Description, string Notes) =>
                AddRow(ActivityGUID, LanguageID, Description, Notes);
            /// <summary>
            /// Key values go to Rows.Find in the order the key columns were named in the
            /// constructor, GUID first then language. When no row matches, Find returns null and
            /// the cast passes that null on.
            /// </summary>
            public ActivityLanguageRow FindByActivityGUIDLanguageID(Guid ActivityGUID, short LanguageID) => FindRow(ActivityGUID, LanguageID);
        }

        public partial class ActivityLanguageRow : TypedRow
        {
            /// <summary>
            /// Like every row constructor in this set, this is reached only by reflection from the
            /// table, so its parameter list must stay a single DataRowBuilder.
            /// </summary>
            internal ActivityLanguageRow(DataRowBuilder builder) : base(builder) { }
            public Guid ActivityGUID { get => Get<Guid>(); set => Set(value); }
            public short LanguageID { get => Get<short>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// No IsNotesNull helper exists, so a null Notes passed to AddActivityLanguageRow makes
            /// this getter throw StrongTypingException later.
            /// </summary>
            public string Notes { get => Get<string>(); set => Set(value); }
        }

        public partial class ActivityTypeDataTable : TypedTable<ActivityTypeRow>
        {
            /// <summary>
            /// No declared row properties, so no columns and no key at construction. Values are
            /// read by name through the DataRow indexer.
            /// </summary>
            public ActivityTypeDataTable() : base("ActivityType") { }
        }

        public partial class ActivityTypeRow : TypedRow
        {
            /// <summary>
            /// Declares no typed properties, so each cell is reached as row["name"] and returned as
            /// object, with DBNull left for the caller to test.
            /// </summary>
            internal ActivityTypeRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class AddressDataTable : TypedTable<AddressRow>
        {
            /// <summary>
            /// No primary key and no Add method, so rows come from loaded data or from NewRow
            /// followed by Rows.Add. Any number of rows may share one AddressGUID.
            /// </summary>
            public AddressDataTable() : base("Address") { }
        }

        public partial class AddressRow : TypedRow
        {
            internal AddressRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// AddressGUID is a Guid column here, while Company, Employee and Site hold AddressGUID
            /// as a string, so matching rows across these tables needs a type conversion.
            /// </summary>
            public Guid AddressGUID { get => Get<Guid>(); set => Set(value); }
            public string Address1 { get => Get<string>(); set => Set(value); }
            public string Address2 { get => Get<string>(); set => Set(value); }
            public string City { get => Get<string>(); set => Set(value); }
            public string State { get => Get<string>(); set => Set(value); }
            public string Zip { get => Get<string>(); set => Set(value); }
            public short CountryID { get => Get<short>(); set => Set(value); }
            /// <summary>
            /// Latitude, Longitude and Radius have no Is…Null helpers. A DBNull in any of them can
            /// only be tested with the DataRow's IsNull and the column name before the getter is
            /// called.
            /// </summary>
            public decimal Latitude { get => Get<decimal>(); set => Set(value); }
            public decimal Longitude { get => Get<decimal>(); set => Set(value); }
            public decimal Radius { get => Get<decimal>(); set => Set(value); }
        }

        public partial class CategoryDataTable : TypedTable<CategoryRow>
        {
            /// <summary>
            /// CategoryGUID is the key and is a string column, so a lookup by a Guid value first
            /// needs it converted to the same text the column holds.
            /// </summary>
            public CategoryDataTable() : base("Category", "CategoryGUID") { }
            /// <summary>
            /// Four values in CategoryRow property order. A duplicate CategoryGUID throws
            /// ConstraintException from Rows.Add inside AddRow.
            /// </summary>
            public CategoryRow AddCategoryRow(string CategoryGUID, string Description, short CategoryTypeID, short Status) =>
                AddRow(CategoryGUID, Description, CategoryTypeID, Status);
            /// <summary>
            /// Returns null when no category has this GUID string. Because the comparison is on
            /// strings, the text must match the stored form exactly.
            /// </summary>
            public CategoryRow FindByCategoryGUID(string CategoryGUID) => FindRow(CategoryGUID);
        }

        public partial class CategoryRow : TypedRow
        {
            /// <summary>
            /// The row class defines no Is…Null helpers, so every getter here throws on a DBNull
            /// cell.
            /// </summary>
            internal CategoryRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryGUID { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public short CategoryTypeID { get => Get<short>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
        }

        public partial class CategoryHolderDataTable : TypedTable<CategoryHolderRow>
        {
            /// <summary>
            /// No key, so the same category can be linked to the same holder many times, for
            /// example once per assignment period.
            /// </summary>
            public CategoryHolderDataTable() : base("CategoryHolder") { }
            /// <summary>
            /// UnassignedDate is a non-nullable DateTime parameter, so a row added here always
            /// carries a value there. This row class has no SetUnassignedDateNull, so clearing it
            /// goes through the DataRow indexer.
            /// </summary>
            public CategoryHolderRow AddCategoryHolderRow(string CategoryGUID, short CategoryTypeID, string HolderGUID, DateTime AssignedDate, DateTime UnassignedDate) =>
                AddRow(CategoryGUID, CategoryTypeID, HolderGUID, AssignedDate, UnassignedDate);
        }

        public partial class CategoryHolderRow : TypedRow
        {
            internal CategoryHolderRow(DataRowBuilder builder) : base(builder) { }
            public string CategoryGUID { get => Get<string>(); set => Set(value); }
            public short CategoryTypeID { get => Get<short>(); set => Set(value); }
            public string HolderGUID { get => Get<string>(); set => Set(value); }
            public DateTime AssignedDate { get => Get<DateTime>(); set => Set(value); }
            /// <summary>
            /// Throws StrongTypingException when the loaded cell is DBNull, since there is no
            /// IsUnassignedDateNull helper to test first.
            /// </summary>
            public DateTime UnassignedDate { get => Get<DateTime>(); set => Set(value); }
        }

        public partial class CategoryTypeDataTable : TypedTable<CategoryTypeRow>
        {
            /// <summary>
            /// Has typed columns but neither a key nor an Add method, so it is meant to be read
            /// from loaded data rather than built in code.
            /// </summary>
            public CategoryTypeDataTable() : base("CategoryType") { }
        }

        public partial class CategoryTypeRow : TypedRow
        {
            internal CategoryTypeRow(DataRowBuilder builder) : base(builder) { }
            public short CategoryTypeID { get => Get<short>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
        }

        public partial class CollectionDetailsDevicesDataTable : TypedTable<CollectionDetailsDevicesRow>
        {
            /// <summary>
            /// No row properties, so columns exist only after data has been loaded into the table.
            /// </summary>
            public CollectionDetailsDevicesDataTable() : base("CollectionDetailsDevices") { }
        }

        public partial class CollectionDetailsDevicesRow : TypedRow
        {
            internal CollectionDetailsDevicesRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class CollectionDetailsRawEventsDataTable : TypedTable<CollectionDetailsRawEventsRow>
        {
            /// <summary>
            /// Same pattern: no declared columns and no key, with values read by name through the
            /// DataRow indexer.
            /// </summary>
            public CollectionDetailsRawEventsDataTable() : base("CollectionDetailsRawEvents") { }
        }

        public partial class CollectionDetailsRawEventsRow : TypedRow
        {
            internal CollectionDetailsRawEventsRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class CompanyDataTable : TypedTable<CompanyRow>
        {
            /// <summary>
            /// No primary key, so two rows with the same CompanyGUID can coexist in this table.
            /// </summary>
            public CompanyDataTable() : base("Company") { }
            /// <summary>
            /// Six values in CompanyRow property order. A null Logo or Notes is stored as DBNull,
            /// and the row has no Is…Null helper for either, so reads must first use the DataRow's
            /// IsNull with the column name.
            /// </summary>
            public CompanyRow AddCompanyRow(string CompanyGUID, string CompanyID, string Name, string AddressGUID, string Notes, byte[] Logo) =>
                AddRow(CompanyGUID, CompanyID, Name, AddressGUID, Notes, Logo);
        }

        public partial class CompanyRow : TypedRow
        {
            internal CompanyRow(DataRowBuilder builder) : base(builder) { }
            public string CompanyGUID { get => Get<string>(); set => Set(value); }
            public string CompanyID { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string AddressGUID { get => Get<string>(); set => Set(value); }
            public string Notes { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The column type is byte[], so Get&lt;byte[]&gt; is a plain reference cast. It throws
            /// only when the cell is DBNull.
            /// </summary>
            public byte[] Logo { get => Get<byte[]>(); set => Set(value); }
        }

        public partial class ContactInfoDataTable : TypedTable<ContactInfoRow>
        {
            /// <summary>
            /// The key is ContactInfoTypeID alone, not ContactInfoGUID, so the table holds at most
            /// one row per type value. Adding a second row of type 3, even for another holder,
            /// throws ConstraintException.
            /// </summary>
            public ContactInfoDataTable() : base("ContactInfo", "ContactInfoTypeID") { }
            /// <summary>
            /// Six values in ContactInfoRow order. ContactInfoTypeID is both the fourth argument
            /// and the key, so it cannot be null and must not repeat.
            /// </summary>
            public ContactInfoRow AddContactInfoRow(string ContactInfoGUID, string HolderGUID, string HolderType, short ContactInfoTypeID, string Data, string AltData) =>
                AddRow(ContactInfoGUID, HolderGUID, HolderType, ContactInfoTypeID, Data, AltData);
            /// <summary>
            /// Finds the single row for one contact type, or returns null. Because the key ignores
            /// HolderGUID, it cannot tell holders apart.
            /// </summary>
            public ContactInfoRow FindByContactInfoTypeID(short ContactInfoTypeID) => FindRow(ContactInfoTypeID);
        }

        public partial class ContactInfoRow : TypedRow
        {
            internal ContactInfoRow(DataRowBuilder builder) : base(builder) { }
            public string ContactInfoGUID { get => Get<string>(); set => Set(value); }
            public string HolderGUID { get => Get<string>(); set => Set(value); }
            public string HolderType { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Writing a value here that another row already holds throws ConstraintException,
            /// because this column is the table's key.
            /// </summary>
            public short ContactInfoTypeID { get => Get<short>(); set => Set(value); }
            public string Data { get => Get<string>(); set => Set(value); }
            public string AltData { get => Get<string>(); set => Set(value); }
        }

        public partial class DeviceDataTable : TypedTable<DeviceRow>
        {
            /// <summary>
            /// No key, so duplicate GUID values are allowed. Rows come from AddDeviceRow or from
            /// loaded data.
            /// </summary>
            public DeviceDataTable() : base("Device") { }
            /// <summary>
            /// Five values in DeviceRow order. DeviceType is a string column while TypeID is a
            /// short, so the two are separate columns and not converted into each other.
            /// </summary>
            public DeviceRow AddDeviceRow(string GUID, string DeviceType, string SerialNumber, short Status, short TypeID) =>
                AddRow(GUID, DeviceType, SerialNumber, Status, TypeID);
        }

        public partial class DeviceRow : TypedRow
        {
            internal DeviceRow(DataRowBuilder builder) : base(builder) { }
            public string GUID { get => Get<string>(); set => Set(value); }
            public string DeviceType { get => Get<string>(); set => Set(value); }
            public string SerialNumber { get => Get<string>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
            public short TypeID { get => Get<short>(); set => Set(value); }
        }

        public partial class DeviceActivitiesDataTable : TypedTable<DeviceActivitiesRow>
        {
            /// <summary>
            /// No key, so the same activity can be listed many times, for example once per device
            /// serial number.
            /// </summary>
            public DeviceActivitiesDataTable() : base("DeviceActivities") { }
            /// <summary>
            /// Seven values in DeviceActivitiesRow order. ValidDate is passed as a short, not a
            /// date, because the column type comes from the property.
            /// </summary>
            public DeviceActivitiesRow AddDeviceActivitiesRow(string ActivityDescription, string ActivityGUID, short ActivityTypeID, int Color, string SerialNumber,
                DateTime IssuedDate, short ValidDate) =>
                AddRow(ActivityDescription, ActivityGUID, ActivityTypeID, Color, SerialNumber, IssuedDate, ValidDate);
        }

        public partial class DeviceActivitiesRow : TypedRow
        {
            internal DeviceActivitiesRow(DataRowBuilder builder) : base(builder) { }
            public string ActivityDescription { get => Get<string>(); set => Set(value); }
            public string ActivityGUID { get => Get<string>(); set => Set(value); }
            public short ActivityTypeID { get => Get<short>(); set => Set(value); }
            public int Color { get => Get<int>(); set => Set(value); }
            public string SerialNumber { get => Get<string>(); set => Set(value); }
            public DateTime IssuedDate { get => Get<DateTime>(); set => Set(value); }
            /// <summary>
            /// Typed short despite its name, so reading it returns a number and never a DateTime.
            /// </summary>
            public short ValidDate { get => Get<short>(); set => Set(value); }
        }

        public partial class DeviceDateConflictsDataTable : TypedTable<DeviceDateConflictsRow>
        {
            /// <summary>
            /// No declared columns or key, so rows are only reached through the DataRow indexer
            /// after a load.
            /// </summary>
            public DeviceDateConflictsDataTable() : base("DeviceDateConflicts") { }
        }

        public partial class DeviceDateConflictsRow : TypedRow
        {
            internal DeviceDateConflictsRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class DeviceHolderActivityDataTable : TypedTable<DeviceHolderActivityRow>
        {
            /// <summary>
            /// No key, so issue history can hold many rows for one device or holder.
            /// </summary>
            public DeviceHolderActivityDataTable() : base("DeviceHolderActivity") { }
            /// <summary>
            /// Twenty values for the twenty DeviceHolderActivityRow columns, in order. ReturnedDate
            /// is a non-nullable DateTime here, so a row for an unreturned device gets DBNull there
            /// only by clearing the cell afterwards through the DataRow indexer.
            /// </summary>
            public DeviceHolderActivityRow AddDeviceHolderActivityRow(string DeviceHolderActivityGUID, string DeviceGUID, string DeviceType, string DeviceSerialNumber, string HolderGUID,
                string HolderType, string HolderName, string ActivityGUID, string ActivityDescription, string ActivityType,
                DateTime IssuedDate, DateTime ReturnedDate, string ReturnCode, short Status, int Sequence, DateTime CreatedDate,
                bool Reconciled, short DeviceTypeID, short ActivityTypeID, int Color) =>
                AddRow(DeviceHolderActivityGUID, DeviceGUID, DeviceType, DeviceSerialNumber, HolderGUID, HolderType, HolderName, ActivityGUID,
                    ActivityDescription, ActivityType, IssuedDate, ReturnedDate, ReturnCode, Status, Sequence, CreatedDate, Reconciled,
                    DeviceTypeID, ActivityTypeID, Color);
        }

        public partial class DeviceHolderActivityRow : TypedRow
        {
            internal DeviceHolderActivityRow(DataRowBuilder builder) : base(builder) { }
            public string DeviceHolderActivityGUID { get => Get<string>(); set => Set(value); }
            public string DeviceGUID { get => Get<string>(); set => Set(value); }
            public string DeviceType { get => Get<string>(); set => Set(value); }
            public string DeviceSerialNumber { get => Get<string>(); set => Set(value); }
            public string HolderGUID { get => Get<string>(); set => Set(value); }
            public string HolderType { get => Get<string>(); set => Set(value); }
            public string HolderName { get => Get<string>(); set => Set(value); }
            public string ActivityGUID { get => Get<string>(); set => Set(value); }
            public string ActivityDescription { get => Get<string>(); set => Set(value); }
            public string ActivityType { get => Get<string>(); set => Set(value); }
            public DateTime IssuedDate { get => Get<DateTime>(); set => Set(value); }
            /// <summary>
            /// There is no IsReturnedDateNull helper, so a DBNull ReturnedDate makes this getter
            /// throw StrongTypingException. Test it with the DataRow's IsNull and the column name.
            /// </summary>
            public DateTime ReturnedDate { get => Get<DateTime>(); set => Set(value); }
            public string ReturnCode { get => Get<string>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
            public int Sequence { get => Get<int>(); set => Set(value); }
            public DateTime CreatedDate { get => Get<DateTime>(); set => Set(value); }
            /// <summary>
            /// Typed bool here, while TimeRecordRow.Reconciled is a long, so values cannot be
            /// copied between the two without conversion.
            /// </summary>
            public bool Reconciled { get => Get<bool>(); set => Set(value); }
            public short DeviceTypeID { get => Get<short>(); set => Set(value); }
            public short ActivityTypeID { get => Get<short>(); set => Set(value); }
            public int Color { get => Get<int>(); set => Set(value); }
        }

        public partial class DeviceHolderActivityGetLastIssuedDataTable : TypedTable<DeviceHolderActivityGetLastIssuedRow>
        {
            /// <summary>
            /// No declared properties: columns appear only once the table is loaded, and no key
            /// exists for lookups.
            /// </summary>
            public DeviceHolderActivityGetLastIssuedDataTable() : base("DeviceHolderActivityGetLastIssued") { }
        }

        public partial class DeviceHolderActivityGetLastIssuedRow : TypedRow
        {
            /// <summary>
            /// Values are reached by column name only, since this row class exposes no typed
            /// properties.
            /// </summary>
            internal DeviceHolderActivityGetLastIssuedRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class DeviceLicenseDataTable : TypedTable<DeviceLicenseRow>
        {
            /// <summary>
            /// No key, so rows for the same Application may repeat.
            /// </summary>
            public DeviceLicenseDataTable() : base("DeviceLicense") { }
        }

        public partial class DeviceLicenseRow : TypedRow
        {
            internal DeviceLicenseRow(DataRowBuilder builder) : base(builder) { }
            public string Application { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// DeviceCount and Licenses are separate int columns. Any comparison of one against the
            /// other happens in the caller, not in this row.
            /// </summary>
            public int DeviceCount { get => Get<int>(); set => Set(value); }
            public int Licenses { get => Get<int>(); set => Set(value); }
        }

        public partial class EmployeeDataTable : TypedTable<EmployeeRow>
        {
            /// <summary>
            /// EmployeeGUID is the key. ShiftGuid is added in the constructor body, which runs
            /// after the base constructor has created the 34 property columns, so it sits last at
            /// index 34. It has no typed property and is read as row["ShiftGuid"].
            /// </summary>
            public EmployeeDataTable() : base("Employee", "EmployeeGUID") { Columns.Add("ShiftGuid", typeof(Guid)); }
            /// <summary>
            /// Thirty-four arguments fill the first 34 columns in property order. ItemArray leaves
            /// ShiftGuid at its DBNull default, because the array is one shorter than the column
            /// list. For example, a null PIN becomes DBNull and IsPINNull then returns true.
            /// </summary>
            public EmployeeRow AddEmployeeRow(string EmployeeGUID, string HolderType, string EmployeeNumber, string SSN, string Prefix, string FirstName,
                string MiddleName, string LastName, string Suffix, string DisplayName, string AddressGUID, short TitleID,
                short LanguageID, DateTime DOB, DateTime HireDate, decimal Cost, short Status, string Notes, short Type, string PIN,
                short DeviceTypeID, short CategoryTypeID, string CategoryDescription, short HasKeytab, long TimeRecordCount,
                short LoginTypeID, string Login, string Password, Guid ByGUID, short DeviceType, string DeviceName, bool HasEquipment,
                bool HasBudget, Guid PocketClock_SecurityRoleGUID) =>
                AddRow(EmployeeGUID, HolderType, EmployeeNumber, SSN, Prefix, FirstName, MiddleName, LastName, Suffix, DisplayName, AddressGUID,
                    TitleID, LanguageID, DOB, HireDate, Cost, Status, Notes, Type, PIN, DeviceTypeID, CategoryTypeID, CategoryDescription,
                    HasKeytab, TimeRecordCount, LoginTypeID, Login, Password, ByGUID, DeviceType, DeviceName, HasEquipment, HasBudget,
                    PocketClock_SecurityRoleGUID);
        }

        public partial class EmployeeRow : TypedRow
        {
            internal EmployeeRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// EmployeeGUID is a string key column, so GUID text from different sources must match
            /// exactly for uniqueness checks to treat two rows as the same.
            /// </summary>
            public string EmployeeGUID { get => Get<string>(); set => Set(value); }
            public string HolderType { get => Get<string>(); set => Set(value); }
            public string EmployeeNumber { get => Get<string>(); set => Set(value); }
            public string SSN { get => Get<string>(); set => Set(value); }
            public string Prefix { get => Get<string>(); set => Set(value); }
            public string FirstName { get => Get<string>(); set => Set(value); }
            public string MiddleName { get => Get<string>(); set => Set(value); }
            public string LastName { get => Get<string>(); set => Set(value); }
            public string Suffix { get => Get<string>(); set => Set(value); }
            public string DisplayName { get => Get<string>(); set => Set(value); }
            public string AddressGUID { get => Get<string>(); set => Set(value); }
            public short TitleID { get => Get<short>(); set => Set(value); }
            public short LanguageID { get => Get<short>(); set => Set(value); }
            /// <summary>
            /// DOB and HireDate have no null helpers, so a DBNull in either makes its getter throw.
            /// </summary>
            public DateTime DOB { get => Get<DateTime>(); set => Set(value); }
            public DateTime HireDate { get => Get<DateTime>(); set => Set(value); }
            public decimal Cost { get => Get<decimal>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
            public string Notes { get => Get<string>(); set => Set(value); }
            public short Type { get => Get<short>(); set => Set(value); }
            public string PIN { get => Get<string>(); set => Set(value); }
            public short DeviceTypeID { get => Get<short>(); set => Set(value); }
            public short CategoryTypeID { get => Get<short>(); set => Set(value); }
            public string CategoryDescription { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Typed short rather than bool, unlike HasEquipment and HasBudget, so callers compare
            /// it with a number.
            /// </summary>
            public short HasKeytab { get => Get<short>(); set => Set(value); }
            /// <summary>
            /// A long column, while SiteRow.TimeRecordCount is an int, so the two counts cannot be
            /// assigned between rows without conversion.
            /// </summary>
            public long TimeRecordCount { get => Get<long>(); set => Set(value); }
            public short LoginTypeID { get => Get<short>(); set => Set(value); }
            public string Login { get => Get<string>(); set => Set(value); }
            public string Password { get => Get<string>(); set => Set(value); }
            public Guid ByGUID { get => Get<Guid>(); set => Set(value); }
            public short DeviceType { get => Get<short>(); set => Set(value); }
            public string DeviceName { get => Get<string>(); set => Set(value); }
            public bool HasEquipment { get => Get<bool>(); set => Set(value); }
            public bool HasBudget { get => Get<bool>(); set => Set(value); }
            public Guid PocketClock_SecurityRoleGUID { get => Get<Guid>(); set => Set(value); }
            /// <summary>
            /// The Is…Null and Set…Null pairs below exist only for the columns listed. Each passes
            /// a literal name that must stay equal to its property's name, and each Set…Null makes
            /// the matching getter throw until a value is stored again.
            /// </summary>
            public bool IsCostNull() => IsNull("Cost");
            public void SetCostNull() => SetNull("Cost");
            public bool IsDeviceTypeIDNull() => IsNull("DeviceTypeID");
            public void SetDeviceTypeIDNull() => SetNull("DeviceTypeID");
            public bool IsHasBudgetNull() => IsNull("HasBudget");
            public void SetHasBudgetNull() => SetNull("HasBudget");
            public bool IsHasEquipmentNull() => IsNull("HasEquipment");
            public void SetHasEquipmentNull() => SetNull("HasEquipment");
            public bool IsLoginNull() => IsNull("Login");
            public void SetLoginNull() => SetNull("Login");
            public bool IsLoginTypeIDNull() => IsNull("LoginTypeID");
            public void SetLoginTypeIDNull() => SetNull("LoginTypeID");
            /// <summary>
            /// PIN, Login and Password are strings, so a null given to AddEmployeeRow already
            /// stores DBNull. These helpers let callers test for that before the getter would
            /// throw.
            /// </summary>
            public bool IsPINNull() => IsNull("PIN");
            public void SetPINNull() => SetNull("PIN");
            public bool IsPasswordNull() => IsNull("Password");
            public void SetPasswordNull() => SetNull("Password");
            /// <summary>
            /// Guid cannot be null, so a missing security role is stored only by calling
            /// SetPocketClock_SecurityRoleGUIDNull after the row has been added.
            /// </summary>
            public bool IsPocketClock_SecurityRoleGUIDNull() => IsNull("PocketClock_SecurityRoleGUID");
            public void SetPocketClock_SecurityRoleGUIDNull() => SetNull("PocketClock_SecurityRoleGUID");
        }

        public partial class EmployeeApplicationDataTable : TypedTable<EmployeeApplicationRow>
        {
            /// <summary>
            /// No key, so one employee can hold several application rows, and even the same pair
            /// twice.
            /// </summary>
            public EmployeeApplicationDataTable() : base("EmployeeApplication") { }
            /// <summary>
            /// Two values in EmployeeApplicationRow order: EmployeeGUID as a Guid, although
            /// EmployeeRow keeps its GUID as a string.
            /// </summary>
            public EmployeeApplicationRow AddEmployeeApplicationRow(Guid EmployeeGUID, string Application) =>
                AddRow(EmployeeGUID, Application);
        }

        public partial class EmployeeApplicationRow : TypedRow
        {
            internal EmployeeApplicationRow(DataRowBuilder builder) : base(builder) { }
            public Guid EmployeeGUID { get => Get<Guid>(); set => Set(value); }
            public string Application { get => Get<string>(); set => Set(value); }
        }

        public partial class EquipmentDataTable : TypedTable<EquipmentRow>
        {
            /// <summary>
            /// No key, so duplicate EquipmentGUID values are not rejected by this table.
            /// </summary>
            public EquipmentDataTable() : base("Equipment") { }
            /// <summary>
            /// Seventeen values in EquipmentRow order. EquipmentTypeGUID and CategoryGUID are
            /// non-nullable Guids here, so an unset type has to be cleared afterwards with
            /// SetEquipmentTypeGUIDNull.
            /// </summary>
            public EquipmentRow AddEquipmentRow(Guid EquipmentGUID, string EquipmentNumber, string Name, string Description, string Notes, Guid EquipmentTypeGUID,
                string AlternateID, decimal Rate, string SiteGUID, short Status, bool HasImage, bool HasAlias, Guid CategoryGUID,
                Guid ByGUID, short DeviceType, string DeviceName, string CategoryDescription) =>
                AddRow(EquipmentGUID, EquipmentNumber, Name, Description, Notes, EquipmentTypeGUID, AlternateID, Rate, SiteGUID, Status,
                    HasImage, HasAlias, CategoryGUID, ByGUID, DeviceType, DeviceName, CategoryDescription);
        }

        public partial class EquipmentRow : TypedRow
        {
            internal EquipmentRow(DataRowBuilder builder) : base(builder) { }
            public Guid EquipmentGUID { get => Get<Guid>(); set => Set(value); }
            public string EquipmentNumber { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public string Notes { get => Get<string>(); set => Set(value); }
            public Guid EquipmentTypeGUID { get => Get<Guid>(); set => Set(value); }
            public string AlternateID { get => Get<string>(); set => Set(value); }
            public decimal Rate { get => Get<decimal>(); set => Set(value); }
            /// <summary>
            /// A string column, while Site rows keep SiteGUID as a string too; matching across the
            /// two therefore compares text.
            /// </summary>
            public string SiteGUID { get => Get<string>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
            public bool HasImage { get => Get<bool>(); set => Set(value); }
            public bool HasAlias { get => Get<bool>(); set => Set(value); }
            public Guid CategoryGUID { get => Get<Guid>(); set => Set(value); }
            public Guid ByGUID { get => Get<Guid>(); set => Set(value); }
            public short DeviceType { get => Get<short>(); set => Set(value); }
            public string DeviceName { get => Get<string>(); set => Set(value); }
            public string CategoryDescription { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Description, Notes and SiteGUID are strings, so a null passed at add time becomes
            /// DBNull. These helpers report it before the getter would throw.
            /// </summary>
            public bool IsDescriptionNull() => IsNull("Description");
            public void SetDescriptionNull() => SetNull("Description");
            /// <summary>
            /// EquipmentTypeGUID is a Guid, so this helper is the only typed way to mark the type
            /// as absent.
            /// </summary>
            public bool IsEquipmentTypeGUIDNull() => IsNull("EquipmentTypeGUID");
            public void SetEquipmentTypeGUIDNull() => SetNull("EquipmentTypeGUID");
            public bool IsNotesNull() => IsNull("Notes");
            public void SetNotesNull() => SetNull("Notes");
            public bool IsSiteGUIDNull() => IsNull("SiteGUID");
            public void SetSiteGUIDNull() => SetNull("SiteGUID");
        }

        public partial class EquipmentTypeDataTable : TypedTable<EquipmentTypeRow>
        {
            /// <summary>
            /// No key, so the same equipment type GUID may appear more than once.
            /// </summary>
            public EquipmentTypeDataTable() : base("EquipmentType") { }
            /// <summary>
            /// Three values in EquipmentTypeRow order: GUID, description, status.
            /// </summary>
            public EquipmentTypeRow AddEquipmentTypeRow(Guid EquipmentTypeGUID, string Description, short Status) =>
                AddRow(EquipmentTypeGUID, Description, Status);
        }

        public partial class EquipmentTypeRow : TypedRow
        {
            internal EquipmentTypeRow(DataRowBuilder builder) : base(builder) { }
            public Guid EquipmentTypeGUID { get => Get<Guid>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
        }

        public partial class EventLogDataTable : TypedTable<EventLogRow>
        {
            /// <summary>
            /// No declared properties, so the table is empty of columns until data is loaded into
            /// it.
            /// </summary>
            public EventLogDataTable() : base("EventLog") { }
        }

        public partial class EventLogRow : TypedRow
        {
            internal EventLogRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class FieldNoteDataTable : TypedTable<FieldNoteRow>
        {
            /// <summary>
            /// No key, so notes are told apart only by the FieldNotesGUID values they carry.
            /// </summary>
            public FieldNoteDataTable() : base("FieldNote") { }
            /// <summary>
            /// Thirteen values in FieldNoteRow order. A null Image, EntityName or MimeType becomes
            /// DBNull, which the matching Is…Null helper then reports.
            /// </summary>
            public FieldNoteRow AddFieldNoteRow(Guid FieldNotesGUID, DateTime EnteredDate, short FieldNotesTypeID, Guid EntityGUID, string EntityType, short Status,
                string Notes, byte[] Image, Guid CreatedByEmployeeGUID, string EntityName, string CreatedByEmployeeNumber,
                string MimeType, DateTime CreatedDate) =>
                AddRow(FieldNotesGUID, EnteredDate, FieldNotesTypeID, EntityGUID, EntityType, Status, Notes, Image, CreatedByEmployeeGUID,
                    EntityName, CreatedByEmployeeNumber, MimeType, CreatedDate);
        }

        public partial class FieldNoteRow : TypedRow
        {
            internal FieldNoteRow(DataRowBuilder builder) : base(builder) { }
            public Guid FieldNotesGUID { get => Get<Guid>(); set => Set(value); }
            public DateTime EnteredDate { get => Get<DateTime>(); set => Set(value); }
            public short FieldNotesTypeID { get => Get<short>(); set => Set(value); }
            public Guid EntityGUID { get => Get<Guid>(); set => Set(value); }
            public string EntityType { get => Get<string>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
            public string Notes { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Throws on DBNull, so IsImageNull is checked first for notes saved without an image.
            /// </summary>
            public byte[] Image { get => Get<byte[]>(); set => Set(value); }
            public Guid CreatedByEmployeeGUID { get => Get<Guid>(); set => Set(value); }
            public string EntityName { get => Get<string>(); set => Set(value); }
            public string CreatedByEmployeeNumber { get => Get<string>(); set => Set(value); }
            public string MimeType { get => Get<string>(); set => Set(value); }
            public DateTime CreatedDate { get => Get<DateTime>(); set => Set(value); }
            /// <summary>
            /// CreatedByEmployeeGUID is a Guid, so it can only be cleared through
            /// SetCreatedByEmployeeGUIDNull, not by passing null to AddFieldNoteRow.
            /// </summary>
            public bool IsCreatedByEmployeeGUIDNull() => IsNull("CreatedByEmployeeGUID");
            public void SetCreatedByEmployeeGUIDNull() => SetNull("CreatedByEmployeeGUID");
            public bool IsEntityNameNull() => IsNull("EntityName");
            public void SetEntityNameNull() => SetNull("EntityName");
            public bool IsImageNull() => IsNull("Image");
            public void SetImageNull() => SetNull("Image");
            public bool IsMimeTypeNull() => IsNull("MimeType");
            public void SetMimeTypeNull() => SetNull("MimeType");
        }

        public partial class GroupMembersDataTable : TypedTable<GroupMembersRow>
        {
            /// <summary>
            /// No key, so the same member can be listed in a group more than once.
            /// </summary>
            public GroupMembersDataTable() : base("GroupMembers") { }
            /// <summary>
            /// Nine values in GroupMembersRow order, Status first. Selected is an int column rather
            /// than a bool.
            /// </summary>
            public GroupMembersRow AddGroupMembersRow(short Status, Guid GroupMemberGuid, Guid GroupGuid, Guid MemberGuid, short Kind, string Name, string Number,
                string Description, int Selected) =>
                AddRow(Status, GroupMemberGuid, GroupGuid, MemberGuid, Kind, Name, Number, Description, Selected);
        }

        public partial class GroupMembersRow : TypedRow
        {
            internal GroupMembersRow(DataRowBuilder builder) : base(builder) { }
            public short Status { get => Get<short>(); set => Set(value); }
            public Guid GroupMemberGuid { get => Get<Guid>(); set => Set(value); }
            public Guid GroupGuid { get => Get<Guid>(); set => Set(value); }
            public Guid MemberGuid { get => Get<Guid>(); set => Set(value); }
            public short Kind { get => Get<short>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Number { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// An int, so callers compare it with numbers such as 0 or 1 rather than true and
            /// false.
            /// </summary>
            public int Selected { get => Get<int>(); set => Set(value); }
        }

        public partial class GroupsDataTable : TypedTable<GroupsRow>
        {
            /// <summary>
            /// No key, so group GUIDs are not checked for uniqueness by the table.
            /// </summary>
            public GroupsDataTable() : base("Groups") { }
            /// <summary>
            /// Five values in GroupsRow order. ListPosition is a long column.
            /// </summary>
            public GroupsRow AddGroupsRow(short Status, Guid GroupGuid, string Name, short Kind, long ListPosition) =>
                AddRow(Status, GroupGuid, Name, Kind, ListPosition);
        }

        public partial class GroupsRow : TypedRow
        {
            internal GroupsRow(DataRowBuilder builder) : base(builder) { }
            public short Status { get => Get<short>(); set => Set(value); }
            public Guid GroupGuid { get => Get<Guid>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public short Kind { get => Get<short>(); set => Set(value); }
            public long ListPosition { get => Get<long>(); set => Set(value); }
        }

        public partial class GuesstimatorDataTable : TypedTable<GuesstimatorRow>
        {
            /// <summary>
            /// Type is the key, giving at most one Multiplier and Burden pair per type string.
            /// There is no Add method, so rows come from loaded data or from NewRow and Rows.Add.
            /// </summary>
            public GuesstimatorDataTable() : base("Guesstimator", "Type") { }
            /// <summary>
            /// Returns the row for the given type string, or null when none matches.
            /// </summary>
            public GuesstimatorRow FindByType(string Type) => FindRow(Type);
        }

        public partial class GuesstimatorRow : TypedRow
        {
            internal GuesstimatorRow(DataRowBuilder builder) : base(builder) { }
            public string Type { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Multiplier and Burden have no null helpers, so a DBNull in either makes the getter
            /// throw.
            /// </summary>
            public decimal Multiplier { get => Get<decimal>(); set => Set(value); }
            public decimal Burden { get => Get<decimal>(); set => Set(value); }
        }

        public partial class ImageDataTable : TypedTable<ImageRow>
        {
            /// <summary>
            /// No key, so an image GUID is not checked for uniqueness here.
            /// </summary>
            public ImageDataTable() : base("Image") { }
            /// <summary>
            /// Three values in ImageRow order. A null Image array becomes DBNull, which the Image
            /// getter then throws on.
            /// </summary>
            public ImageRow AddImageRow(Guid ImageGUID, byte[] Image, DateTime CreatedDate) =>
                AddRow(ImageGUID, Image, CreatedDate);
        }

        public partial class ImageRow : TypedRow
        {
            internal ImageRow(DataRowBuilder builder) : base(builder) { }
            public Guid ImageGUID { get => Get<Guid>(); set => Set(value); }
            public byte[] Image { get => Get<byte[]>(); set => Set(value); }
            public DateTime CreatedDate { get => Get<DateTime>(); set => Set(value); }
        }

        public partial class LanguageDataTable : TypedTable<LanguageRow>
        {
            /// <summary>
            /// No declared properties: no columns until a load adds them, and no key.
            /// </summary>
            public LanguageDataTable() : base("Language") { }
        }

        public partial class LanguageRow : TypedRow
        {
            internal LanguageRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class LicenseDataTable : TypedTable<LicenseRow>
        {
            /// <summary>
            /// No key and no Add method, so rows come only from loaded data or from NewRow and
            /// Rows.Add.
            /// </summary>
            public LicenseDataTable() : base("License") { }
        }

        public partial class LicenseRow : TypedRow
        {
            internal LicenseRow(DataRowBuilder builder) : base(builder) { }
            public string Application { get => Get<string>(); set => Set(value); }
            public string Computer { get => Get<string>(); set => Set(value); }
            public string Hash { get => Get<string>(); set => Set(value); }
        }

        public partial class MappedColumnDataTable : TypedTable<MappedColumnRow>
        {
            /// <summary>
            /// No declared row properties, so cells are read as objects through the DataRow
            /// indexer.
            /// </summary>
            public MappedColumnDataTable() : base("MappedColumn") { }
        }

        public partial class MappedColumnRow : TypedRow
        {
            internal MappedColumnRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class RawEventDeviceErrorDataTable : TypedTable<RawEventDeviceErrorRow>
        {
            /// <summary>
            /// Same pattern of a column-less table with no key at construction.
            /// </summary>
            public RawEventDeviceErrorDataTable() : base("RawEventDeviceError") { }
        }

        public partial class RawEventDeviceErrorRow : TypedRow
        {
            internal RawEventDeviceErrorRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class RawEventErrorsDataTable : TypedTable<RawEventErrorsRow>
        {
            /// <summary>
            /// Columns exist here only after data has been loaded into the table.
            /// </summary>
            public RawEventErrorsDataTable() : base("RawEventErrors") { }
        }

        public partial class RawEventErrorsRow : TypedRow
        {
            internal RawEventErrorsRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class RawEventsDataTable : TypedTable<RawEventsRow>
        {
            /// <summary>
            /// No key, so repeated touches with equal values all stay as separate rows.
            /// </summary>
            public RawEventsDataTable() : base("RawEvents") { }
            /// <summary>
            /// Eighteen values in RawEventsRow order. ActivityTypeID and ClockTypeID are int here,
            /// while the same names are short in other rows of this set.
            /// </summary>
            public RawEventsRow AddRawEventsRow(string RawEventsGUID, short RawEventsTypeID, string SessionGUID, string EmployeeGUID, string EmployeeName,
                string EmployeeNumber, string ActivityGUID, string ActivityDescription, int ActivityTypeID, string ClockSerialNumber,
                int ClockTypeID, string KeytabSerialNumber, DateTime TouchDate, int Error, int ImportStatus, int DoNotProcess,
                string OtherData, string Equipment) =>
                AddRow(RawEventsGUID, RawEventsTypeID, SessionGUID, EmployeeGUID, EmployeeName, EmployeeNumber, ActivityGUID,
                    ActivityDescription, ActivityTypeID, ClockSerialNumber, ClockTypeID, KeytabSerialNumber, TouchDate, Error, ImportStatus,
                    DoNotProcess, OtherData, Equipment);
        }

        public partial class RawEventsRow : TypedRow
        {
            internal RawEventsRow(DataRowBuilder builder) : base(builder) { }
            public string RawEventsGUID { get => Get<string>(); set => Set(value); }
            public short RawEventsTypeID { get => Get<short>(); set => Set(value); }
            public string SessionGUID { get => Get<string>(); set => Set(value); }
            public string EmployeeGUID { get => Get<string>(); set => Set(value); }
            public string EmployeeName { get => Get<string>(); set => Set(value); }
            public string EmployeeNumber { get => Get<string>(); set => Set(value); }
            public string ActivityGUID { get => Get<string>(); set => Set(value); }
            public string ActivityDescription { get => Get<string>(); set => Set(value); }
            public int ActivityTypeID { get => Get<int>(); set => Set(value); }
            public string ClockSerialNumber { get => Get<string>(); set => Set(value); }
            public int ClockTypeID { get => Get<int>(); set => Set(value); }
            public string KeytabSerialNumber { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// TouchDate is a non-nullable DateTime column with no null helper, so a DBNull cell
            /// makes this getter throw.
            /// </summary>
            public DateTime TouchDate { get => Get<DateTime>(); set => Set(value); }
            public int Error { get => Get<int>(); set => Set(value); }
            public int ImportStatus { get => Get<int>(); set => Set(value); }
            public int DoNotProcess { get => Get<int>(); set => Set(value); }
            public string OtherData { get => Get<string>(); set => Set(value); }
            public string Equipment { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// ActivityGUID and ClockSerialNumber are strings, so null at add time becomes DBNull.
            /// These helpers report that before the getter would throw.
            /// </summary>
            public bool IsActivityGUIDNull() => IsNull("ActivityGUID");
            public void SetActivityGUIDNull() => SetNull("ActivityGUID");
            public bool IsClockSerialNumberNull() => IsNull("ClockSerialNumber");
            public void SetClockSerialNumberNull() => SetNull("ClockSerialNumber");
        }

        public partial class RawEventsOtherDataDataTable : TypedTable<RawEventsOtherDataRow>
        {
            /// <summary>
            /// No declared columns or key; values come only from loaded data.
            /// </summary>
            public RawEventsOtherDataDataTable() : base("RawEventsOtherData") { }
        }

        public partial class RawEventsOtherDataRow : TypedRow
        {
            internal RawEventsOtherDataRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class RawEventsReconciledDataTable : TypedTable<RawEventsReconciledRow>
        {
            /// <summary>
            /// Column-less at construction like the other property-free tables.
            /// </summary>
            public RawEventsReconciledDataTable() : base("RawEventsReconciled") { }
        }

        public partial class RawEventsReconciledRow : TypedRow
        {
            internal RawEventsReconciledRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class RawEventsTimeShiftDataTable : TypedTable<RawEventsTimeShiftRow>
        {
            /// <summary>
            /// No declared columns, so the typed row offers nothing beyond the DataRow indexer.
            /// </summary>
            public RawEventsTimeShiftDataTable() : base("RawEventsTimeShift") { }
        }

        public partial class RawEventsTimeShiftRow : TypedRow
        {
            internal RawEventsTimeShiftRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class ReportFavoritesDataTable : TypedTable<ReportFavoritesRow>
        {
            /// <summary>
            /// One-column table keyed on ReportID, so it acts as a set of favourite IDs. Adding an
            /// ID already present throws ConstraintException.
            /// </summary>
            public ReportFavoritesDataTable() : base("ReportFavorites", "ReportID") { }
            /// <summary>
            /// A single value. A null ReportID becomes DBNull and is rejected because the column is
            /// the key.
            /// </summary>
            public ReportFavoritesRow AddReportFavoritesRow(string ReportID) =>
                AddRow(ReportID);
            /// <summary>
            /// Returns null when the ID is not a favourite, which gives callers a membership test.
            /// </summary>
            public ReportFavoritesRow FindByReportID(string ReportID) => FindRow(ReportID);
        }

        public partial class ReportFavoritesRow : TypedRow
        {
            internal ReportFavoritesRow(DataRowBuilder builder) : base(builder) { }
            public string ReportID { get => Get<string>(); set => Set(value); }
        }

        public partial class SerialNumbersDataTable : TypedTable<SerialNumbersRow>
        {
            /// <summary>
            /// Sequence is the int key. There is no Add method, so rows come from loaded data or
            /// from NewRow and Rows.Add.
            /// </summary>
            public SerialNumbersDataTable() : base("SerialNumbers", "Sequence") { }
            /// <summary>
            /// Takes an int because the key column's type comes from the Sequence property. Returns
            /// null when no row has that value.
            /// </summary>
            public SerialNumbersRow FindBySequence(int Sequence) => FindRow(Sequence);
        }

        public partial class SerialNumbersRow : TypedRow
        {
            internal SerialNumbersRow(DataRowBuilder builder) : base(builder) { }
            public int Sequence { get => Get<int>(); set => Set(value); }
            public string SerialNumber { get => Get<string>(); set => Set(value); }
            public int Users { get => Get<int>(); set => Set(value); }
            public string Hash { get => Get<string>(); set => Set(value); }
        }

        public partial class SessionDetailDataTable : TypedTable<SessionDetailRow>
        {
            /// <summary>
            /// No key, so session GUIDs are not checked for uniqueness by this table.
            /// </summary>
            public SessionDetailDataTable() : base("SessionDetail") { }
            /// <summary>
            /// Twenty values in SessionDetailRow order. Every date parameter, ArchivedDate
            /// included, is a non-nullable DateTime, so an unarchived session is added with a date
            /// value unless the cell is cleared afterwards through the indexer.
            /// </summary>
            public SessionDetailRow AddSessionDetailRow(string SessionGUID, DateTime SessionDate, int RawEventCount, string CollectorID, short CollectorType,
                string CollectorAppVersion, string ClockFirmwareVersion, DateTime CollectorDate, string ClockSerialNumber,
                short ClockVoltage, short ClockTypeID, DateTime ClockDate, string PCID, DateTime PCDate, DateTime StartDate,
                DateTime StopDate, DateTime CreatedDate, int ErrorCount, Guid EmailerSessionGUID, DateTime ArchivedDate) =>
                AddRow(SessionGUID, SessionDate, RawEventCount, CollectorID, CollectorType, CollectorAppVersion, ClockFirmwareVersion,
                    CollectorDate, ClockSerialNumber, ClockVoltage, ClockTypeID, ClockDate, PCID, PCDate, StartDate, StopDate, CreatedDate,
                    ErrorCount, EmailerSessionGUID, ArchivedDate);
        }

        public partial class SessionDetailRow : TypedRow
        {
            internal SessionDetailRow(DataRowBuilder builder) : base(builder) { }
            public string SessionGUID { get => Get<string>(); set => Set(value); }
            public DateTime SessionDate { get => Get<DateTime>(); set => Set(value); }
            public int RawEventCount { get => Get<int>(); set => Set(value); }
            public string CollectorID { get => Get<string>(); set => Set(value); }
            public short CollectorType { get => Get<short>(); set => Set(value); }
            public string CollectorAppVersion { get => Get<string>(); set => Set(value); }
            public string ClockFirmwareVersion { get => Get<string>(); set => Set(value); }
            public DateTime CollectorDate { get => Get<DateTime>(); set => Set(value); }
            public string ClockSerialNumber { get => Get<string>(); set => Set(value); }
            public short ClockVoltage { get => Get<short>(); set => Set(value); }
            public short ClockTypeID { get => Get<short>(); set => Set(value); }
            public DateTime ClockDate { get => Get<DateTime>(); set => Set(value); }
            public string PCID { get => Get<string>(); set => Set(value); }
            public DateTime PCDate { get => Get<DateTime>(); set => Set(value); }
            public DateTime StartDate { get => Get<DateTime>(); set => Set(value); }
            public DateTime StopDate { get => Get<DateTime>(); set => Set(value); }
            public DateTime CreatedDate { get => Get<DateTime>(); set => Set(value); }
            public int ErrorCount { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// A Guid column with no null helper, so a DBNull here makes the getter throw.
            /// </summary>
            public Guid EmailerSessionGUID { get => Get<Guid>(); set => Set(value); }
            public DateTime ArchivedDate { get => Get<DateTime>(); set => Set(value); }
        }

        public partial class SessionMinMaxDatesDataTable : TypedTable<SessionMinMaxDatesRow>
        {
            /// <summary>
            /// No key and no Add method, so rows are only read from loaded data.
            /// </summary>
            public SessionMinMaxDatesDataTable() : base("SessionMinMaxDates") { }
        }

        public partial class SessionMinMaxDatesRow : TypedRow
        {
            internal SessionMinMaxDatesRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Both dates throw on DBNull, for example when the loaded result had no sessions to
            /// take a minimum or maximum from.
            /// </summary>
            public DateTime StartDate { get => Get<DateTime>(); set => Set(value); }
            public DateTime StopDate { get => Get<DateTime>(); set => Set(value); }
        }

        public partial class SettingsDataTable : TypedTable<SettingsRow>
        {
            /// <summary>
            /// Name is the key, so each setting name holds one row. Adding an existing name throws
            /// ConstraintException, so changing a setting goes through FindByName and the Value
            /// setter.
            /// </summary>
            public SettingsDataTable() : base("Settings", "Name") { }
            /// <summary>
            /// Two values in SettingsRow order. A null Value is stored as DBNull.
            /// </summary>
            public SettingsRow AddSettingsRow(string Name, string Value) =>
                AddRow(Name, Value);
            /// <summary>
            /// Returns null when the setting name is absent.
            /// </summary>
            public SettingsRow FindByName(string Name) => FindRow(Name);
        }

        public partial class SettingsRow : TypedRow
        {
            internal SettingsRow(DataRowBuilder builder) : base(builder) { }
            public string Name { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// A DBNull Value, for example from a null passed to AddSettingsRow, makes this getter
            /// throw, and there is no IsValueNull helper.
            /// </summary>
            public string Value { get => Get<string>(); set => Set(value); }
        }

        public partial class SiteDataTable : TypedTable<SiteRow>
        {
            /// <summary>
            /// SiteGUID is the string key. A duplicate or null SiteGUID is rejected when the row is
            /// added.
            /// </summary>
            public SiteDataTable() : base("Site", "SiteGUID") { }
            /// <summary>
            /// Nineteen values in SiteRow order. Cost, DeviceTypeID and FollowsDST are value types,
            /// so they are cleared only afterwards with their Set…Null helpers.
            /// </summary>
            public SiteRow AddSiteRow(string SiteGUID, string HolderType, string Name, string SiteNumber, string AddressGUID, string ContactName, short Status,
                decimal Cost, string Notes, short DeviceTypeID, string CategoryDescription, short HasClock, short CategoryTypeID,
                int TimeRecordCount, bool Certified, bool FollowsDST, Guid ByGUID, short DeviceType, string DeviceName) =>
                AddRow(SiteGUID, HolderType, Name, SiteNumber, AddressGUID, ContactName, Status, Cost, Notes, DeviceTypeID, CategoryDescription,
                    HasClock, CategoryTypeID, TimeRecordCount, Certified, FollowsDST, ByGUID, DeviceType, DeviceName);
        }

        public partial class SiteRow : TypedRow
        {
            internal SiteRow(DataRowBuilder builder) : base(builder) { }
            public string SiteGUID { get => Get<string>(); set => Set(value); }
            public string HolderType { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string SiteNumber { get => Get<string>(); set => Set(value); }
            public string AddressGUID { get => Get<string>(); set => Set(value); }
            public string ContactName { get => Get<string>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
            public decimal Cost { get => Get<decimal>(); set => Set(value); }
            public string Notes { get => Get<string>(); set => Set(value); }
            public short DeviceTypeID { get => Get<short>(); set => Set(value); }
            public string CategoryDescription { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Typed short rather than bool, so callers test it as a number.
            /// </summary>
            public short HasClock { get => Get<short>(); set => Set(value); }
            public short CategoryTypeID { get => Get<short>(); set => Set(value); }
            /// <summary>
            /// An int here, while EmployeeRow.TimeRecordCount is a long.
            /// </summary>
            public int TimeRecordCount { get => Get<int>(); set => Set(value); }
            public bool Certified { get => Get<bool>(); set => Set(value); }
            public bool FollowsDST { get => Get<bool>(); set => Set(value); }
            public Guid ByGUID { get => Get<Guid>(); set => Set(value); }
            public short DeviceType { get => Get<short>(); set => Set(value); }
            public string DeviceName { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Each helper names its column as a literal, which must stay equal to the property's
            /// name.
            /// </summary>
            public bool IsCostNull() => IsNull("Cost");
            public void SetCostNull() => SetNull("Cost");
            public bool IsDeviceTypeIDNull() => IsNull("DeviceTypeID");
            public void SetDeviceTypeIDNull() => SetNull("DeviceTypeID");
            public bool IsFollowsDSTNull() => IsNull("FollowsDST");
            public void SetFollowsDSTNull() => SetNull("FollowsDST");
        }

        public partial class StatsDataTable : TypedTable<StatsRow>
        {
            /// <summary>
            /// No key and no Add method; a loaded row carries six int counts.
            /// </summary>
            public StatsDataTable() : base("Stats") { }
        }

        public partial class StatsRow : TypedRow
        {
            internal StatsRow(DataRowBuilder builder) : base(builder) { }
            public int Employees { get => Get<int>(); set => Set(value); }
            public int Sites { get => Get<int>(); set => Set(value); }
            public int Activities { get => Get<int>(); set => Set(value); }
            public int Equipment { get => Get<int>(); set => Set(value); }
            public int Clocks { get => Get<int>(); set => Set(value); }
            public int Keytabs { get => Get<int>(); set => Set(value); }
        }

        public partial class SystemMessageDataTable : TypedTable<SystemMessageRow>
        {
            /// <summary>
            /// No declared columns or key; values are read through the DataRow indexer.
            /// </summary>
            public SystemMessageDataTable() : base("SystemMessage") { }
        }

        public partial class SystemMessageRow : TypedRow
        {
            internal SystemMessageRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class TempClocksDataTable : TypedTable<TempClocksRow>
        {
            /// <summary>
            /// No key, so the same serial number may appear more than once.
            /// </summary>
            public TempClocksDataTable() : base("TempClocks") { }
        }

        public partial class TempClocksRow : TypedRow
        {
            internal TempClocksRow(DataRowBuilder builder) : base(builder) { }
            public string SerialNumber { get => Get<string>(); set => Set(value); }
            public string ClockName { get => Get<string>(); set => Set(value); }
            public short ClockTypeID { get => Get<short>(); set => Set(value); }
            public DateTime IssuedDate { get => Get<DateTime>(); set => Set(value); }
        }

        public partial class TempKeytabsDataTable : TypedTable<TempKeytabsRow>
        {
            /// <summary>
            /// No key and no Add method; rows come only from loaded data or from NewRow and
            /// Rows.Add.
            /// </summary>
            public TempKeytabsDataTable() : base("TempKeytabs") { }
        }

        public partial class TempKeytabsRow : TypedRow
        {
            internal TempKeytabsRow(DataRowBuilder builder) : base(builder) { }
            public string SerialNumber { get => Get<string>(); set => Set(value); }
            public string KeytabName { get => Get<string>(); set => Set(value); }
            public string ActivityName { get => Get<string>(); set => Set(value); }
            public DateTime IssuedDate { get => Get<DateTime>(); set => Set(value); }
        }

        public partial class TimeCardDataTable : TypedTable<TimeCardRow>
        {
            /// <summary>
            /// No declared properties, so no columns exist before a load.
            /// </summary>
            public TimeCardDataTable() : base("TimeCard") { }
        }

        public partial class TimeCardRow : TypedRow
        {
            internal TimeCardRow(DataRowBuilder builder) : base(builder) { }
        }

        public partial class TimeRecordDataTable : TypedTable<TimeRecordRow>
        {
            /// <summary>
            /// TimeRecordGUID is the key. ShiftGuid and then PayCodeGuid are added after the 47
            /// property columns, at indices 47 and 48, and have no typed properties.
            /// </summary>
            public TimeRecordDataTable() : base("TimeRecord", "TimeRecordGUID") { Columns.Add("ShiftGuid", typeof(Guid)); Columns.Add("PayCodeGuid", typeof(Guid)); }
            /// <summary>
            /// Forty-seven arguments fill indices 0 to 46 in property order, so ShiftGuid and
            /// PayCodeGuid stay DBNull after this call. Inserting a property anywhere above shifts
            /// every later argument onto the wrong column.
            /// </summary>
            public TimeRecordRow AddTimeRecordRow(string TimeRecordGUID, short TimeRecordTypeID, DateTime WorkDate, string EmployeeGUID, string EmployeeName,
                string StartSiteGUID, string StartSiteName, string StartActivityGUID, string StartActivityDescription,
                int StartActivityColor, DateTime StartClockDate, DateTime StartDate, short StartDateTypeID, string StopSiteGUID,
                string StopSiteName, string StopActivityGUID, string StopActivityDescription, int StopActivityColor,
                DateTime StopClockDate, DateTime StopDate, short StopDateTypeID, string Comments, long Reconciled, short Status,
                DateTime OrderDate, int TimeSpan, short TimeSpanMultiplier, int TimeSpanTotal, decimal Regular, decimal OT1, decimal OT2,
                ulong PolicyStatus, bool Exported, bool StartHasGEOCoordinate, bool StartHasBlobs, decimal StartDistance,
                decimal StartGEOFenceRadius, string StartOtherData, bool StopHasGEOCoordinate, bool StopHasBlobs, decimal StopDistance,
                decimal StopGEOFenceRadius, string StopOtherData, string EquipmentName, Guid ByGUID, short DeviceType, string DeviceName) =>
                AddRow(TimeRecordGUID, TimeRecordTypeID, WorkDate, EmployeeGUID, EmployeeName, StartSiteGUID, StartSiteName, StartActivityGUID,
                    StartActivityDescription, StartActivityColor, StartClockDate, StartDate, StartDateTypeID, StopSiteGUID, StopSiteName,
                    StopActivityGUID, StopActivityDescription, StopActivityColor, StopClockDate, StopDate, StopDateTypeID, Comments,
                    Reconciled, Status, OrderDate, TimeSpan, TimeSpanMultiplier, TimeSpanTotal, Regular, OT1, OT2, PolicyStatus, Exported,
                    StartHasGEOCoordinate, StartHasBlobs, StartDistance, StartGEOFenceRadius, StartOtherData, StopHasGEOCoordinate,
                    StopHasBlobs, StopDistance, StopGEOFenceRadius, StopOtherData, EquipmentName, ByGUID, DeviceType, DeviceName);
            /// <summary>
            /// Returns null when no record has that GUID string.
            /// </summary>
            public TimeRecordRow FindByTimeRecordGUID(string TimeRecordGUID) => FindRow(TimeRecordGUID);
        }

        public partial class TimeRecordRow : TypedRow
        {
            internal TimeRecordRow(DataRowBuilder builder) : base(builder) { }
            public string TimeRecordGUID { get => Get<string>(); set => Set(value); }
            public short TimeRecordTypeID { get => Get<short>(); set => Set(value); }
            public DateTime WorkDate { get => Get<DateTime>(); set => Set(value); }
            public string EmployeeGUID { get => Get<string>(); set => Set(value); }
            public string EmployeeName { get => Get<string>(); set => Set(value); }
            public string StartSiteGUID { get => Get<string>(); set => Set(value); }
            public string StartSiteName { get => Get<string>(); set => Set(value); }
            public string StartActivityGUID { get => Get<string>(); set => Set(value); }
            public string StartActivityDescription { get => Get<string>(); set => Set(value); }
            public int StartActivityColor { get => Get<int>(); set => Set(value); }
            public DateTime StartClockDate { get => Get<DateTime>(); set => Set(value); }
            public DateTime StartDate { get => Get<DateTime>(); set => Set(value); }
            public short StartDateTypeID { get => Get<short>(); set => Set(value); }
            public string StopSiteGUID { get => Get<string>(); set => Set(value); }
            public string StopSiteName { get => Get<string>(); set => Set(value); }
            public string StopActivityGUID { get => Get<string>(); set => Set(value); }
            public string StopActivityDescription { get => Get<string>(); set => Set(value); }
            public int StopActivityColor { get => Get<int>(); set => Set(value); }
            public DateTime StopClockDate { get => Get<DateTime>(); set => Set(value); }
            public DateTime StopDate { get => Get<DateTime>(); set => Set(value); }
            public short StopDateTypeID { get => Get<short>(); set => Set(value); }
            public string Comments { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// A long here, while DeviceHolderActivityRow.Reconciled is a bool.
            /// </summary>
            public long Reconciled { get => Get<long>(); set => Set(value); }
            public short Status { get => Get<short>(); set => Set(value); }
            public DateTime OrderDate { get => Get<DateTime>(); set => Set(value); }
            /// <summary>
            /// An int despite the name, not a System.TimeSpan, so its unit is whatever the stored
            /// number uses.
            /// </summary>
            public int TimeSpan { get => Get<int>(); set => Set(value); }
            public short TimeSpanMultiplier { get => Get<short>(); set => Set(value); }
            public int TimeSpanTotal { get => Get<int>(); set => Set(value); }
            public decimal Regular { get => Get<decimal>(); set => Set(value); }
            public decimal OT1 { get => Get<decimal>(); set => Set(value); }
            public decimal OT2 { get => Get<decimal>(); set => Set(value); }
            /// <summary>
            /// A ulong column, which DataColumn supports. Values above long.MaxValue are kept
            /// intact in the row.
            /// </summary>
            public ulong PolicyStatus { get => Get<ulong>(); set => Set(value); }
            public bool Exported { get => Get<bool>(); set => Set(value); }
            public bool StartHasGEOCoordinate { get => Get<bool>(); set => Set(value); }
            public bool StartHasBlobs { get => Get<bool>(); set => Set(value); }
            public decimal StartDistance { get => Get<decimal>(); set => Set(value); }
            public decimal StartGEOFenceRadius { get => Get<decimal>(); set => Set(value); }
            public string StartOtherData { get => Get<string>(); set => Set(value); }
            public bool StopHasGEOCoordinate { get => Get<bool>(); set => Set(value); }
            public bool StopHasBlobs { get => Get<bool>(); set => Set(value); }
            public decimal StopDistance { get => Get<decimal>(); set => Set(value); }
            public decimal StopGEOFenceRadius { get => Get<decimal>(); set => Set(value); }
            public string StopOtherData { get => Get<string>(); set => Set(value); }
            public string EquipmentName { get => Get<string>(); set => Set(value); }
            public Guid ByGUID { get => Get<Guid>(); set => Set(value); }
            public short DeviceType { get => Get<short>(); set => Set(value); }
            public string DeviceName { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// StartOtherData and StopOtherData are strings, so null at add time becomes DBNull.
            /// These helpers report it before the getter would throw.
            /// </summary>
            public bool IsStartOtherDataNull() => IsNull("StartOtherData");
            public void SetStartOtherDataNull() => SetNull("StartOtherData");
            public bool IsStopOtherDataNull() => IsNull("StopOtherData");
            public void SetStopOtherDataNull() => SetNull("StopOtherData");
        }

        public partial class TimeRecordOtherDataDataTable : TypedTable<TimeRecordOtherDataRow>
        {
            /// <summary>
            /// The key is the pair TimeRecordGUID and TimeRecordOtherDataTypeID, allowing one row
            /// per type for each record. TimeRecordGUID is a Guid here, while TimeRecordDataTable
            /// keys on a string.
            /// </summary>
            public TimeRecordOtherDataDataTable() : base("TimeRecordOtherData", "TimeRecordGUID", "TimeRecordOtherDataTypeID") { }
            /// <summary>
            /// Pass the GUID first and the type second, the order the key was declared in. Returns
            /// null when the pair is absent.
            /// </summary>
            public TimeRecordOtherDataRow FindByTimeRecordGUIDTimeRecordOtherDataTypeID(Guid TimeRecordGUID, short TimeRecordOtherDataTypeID) => FindRow(TimeRecordGUID, TimeRecordOtherDataTypeID);
        }

        public partial class TimeRecordOtherDataRow : TypedRow
        {
            internal TimeRecordOtherDataRow(DataRowBuilder builder) : base(builder) { }
            public Guid TimeRecordGUID { get => Get<Guid>(); set => Set(value); }
            public short TimeRecordOtherDataTypeID { get => Get<short>(); set => Set(value); }
            /// <summary>
            /// No IsOtherDataNull helper exists, so a DBNull here makes this getter throw
            /// StrongTypingException.
            /// </summary>
            public string OtherData { get => Get<string>(); set => Set(value); }
        }
    }
}
