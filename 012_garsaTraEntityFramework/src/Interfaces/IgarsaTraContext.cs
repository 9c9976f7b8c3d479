/*
 * Declares the data context as an interface whose members are Entity Framework IDbSet properties,
 * one for each table and, in the inner Views region, one for each view. Calling code can therefore
 * query, find, add and remove entities without depending on a concrete DbContext. The interface is
 * partial: its other part in garsaTraContext.Partial.cs adds the AutoDetectedChangesEnabled
 * switch, and any implementing class must supply the members of both parts. Every property has a
 * setter as well as a getter, so an implementation must let each set be replaced after
 * construction, for example by an in-memory set in tests.
 */
using System.Data.Entity;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.Interfaces
{
    public partial interface IgarsaTraContext
    {
        #region tables
        /// <summary>
        /// IDbSet&lt;T&gt; is an IQueryable&lt;T&gt;, so LINQ written against these properties
        /// builds a query that reaches the database only when it is enumerated, for example by
        /// ToList or First. With EF's DbSet behind the property, Find instead looks up by primary
        /// key and can return an already tracked entity without running a query.
        /// </summary>
        IDbSet<CustomRateAndPrice> CustomRateAndPrices { get; set; }
        IDbSet<CustomRateAndPriceGroup> CustomRateAndPriceGroups { get; set; }
        IDbSet<CustomRateAndPriceType> CustomRateAndPriceTypes { get; set; }
        /// <summary>
        /// DataFieldTypes here and DataTypeFields on the next line differ only in word order and
        /// carry different element types, so choose by the type argument rather than by the name.
        /// </summary>
        IDbSet<DataFieldType> DataFieldTypes { get; set; }
        IDbSet<DataTypeField> DataTypeFields { get; set; }
        IDbSet<DataTypeItem> DataTypeItems { get; set; }
        IDbSet<DataTypeItemValue> DataTypeItemValues { get; set; }
        IDbSet<DataType> DataTypes { get; set; }
        IDbSet<Budget> Budgets { get; set; }
        IDbSet<BudgetItem> BudgetItems { get; set; }
        /// <summary>
        /// Some property names, such as ItemUsage here and several AccountLinx sets below, are
        /// singular while most are plural. Code must use each name exactly as declared, because
        /// renaming a member of this interface changes it for every implementer and caller.
        /// </summary>
        IDbSet<ItemUsage> ItemUsage { get; set; }
        IDbSet<MaterialImage> MaterialImages { get; set; }
        IDbSet<Material> Materials { get; set; }
        IDbSet<UOM> UOMs { get; set; }
        IDbSet<Vendor> Vendors { get; set; }
        IDbSet<VendorImage> VendorImages { get; set; }
        IDbSet<MaterialVendor> MaterialVendors { get; set; }
        IDbSet<StoryBoard> StoryBoards { get; set; }
        IDbSet<StoryBoardVersion> StoryBoardVersions { get; set; }
        IDbSet<SystemType> SystemTypes { get; set; }
        IDbSet<AccountLinxEntityMergeIgnore> AccountLinxEntityMergeIgnore { get; set; }
        IDbSet<AccountLinxExporter> AccountLinxExporter { get; set; }
        IDbSet<AccountLinxExporterExportTemplate> AccountLinxExporterExportTemplates { get; set; }
        IDbSet<AccountLinxExporterSettings> AccountLinxExporterSettings { get; set; }
        IDbSet<AccountLinxExporterSupportData> AccountLinxExporterSupportData { get; set; }
        IDbSet<AccountLinxSettings> AccountLinxSettings { get; set; }
        IDbSet<Activity> Activities { get; set; }
        IDbSet<ActivityAlias> ActivityAliases { get; set; }
        IDbSet<ActivityLanguage> ActivityLanguages { get; set; }
        IDbSet<ActivityType> ActivityTypes { get; set; }
        IDbSet<Address> Addresses { get; set; }
        IDbSet<Application> Applications { get; set; }
        IDbSet<Category> Categories { get; set; }
        IDbSet<CategoryHolder> CategoryHolders { get; set; }
        IDbSet<CategoryType> CategoryTypes { get; set; }
        IDbSet<Clock> Clocks { get; set; }
        IDbSet<ClockType> ClockTypes { get; set; }
        IDbSet<CollectorType> CollectorTypes { get; set; }
        IDbSet<Company> Companies { get; set; }
        IDbSet<ConduitEmployee> ConduitEmployees { get; set; }
        IDbSet<ConduitKeytabAssignment> ConduitKeytabAssignments { get; set; }
        IDbSet<ContactInfo> ContactInfo { get; set; }
        IDbSet<ContactInfoType> ContactInfoTypes { get; set; }
        IDbSet<Country> Countries { get; set; }
        IDbSet<Dates> Dates { get; set; }
        IDbSet<DeviceHolderActivity> DeviceHolderActivities { get; set; }
        IDbSet<EmailerSessionHistory> EmailerSessionHistories { get; set; }
        IDbSet<EmailerSessionStatus> EmailerSessionStatus { get; set; }
        IDbSet<EmailerSessionType> EmailerSessionTypes { get; set; }
        IDbSet<Employee> Employees { get; set; }
        IDbSet<EmployeeApplication> EmployeeApplications { get; set; }
        IDbSet<EmployeeAlias> EmployeeAliases { get; set; }
        IDbSet<EmployeeBiometrics> EmployeeBiometrics { get; set; }
        IDbSet<EmployeeImage> EmployeeImages { get; set; }
        IDbSet<EmployeeType> EmployeeTypes { get; set; }
        IDbSet<EmployeeWorkDateFlag> EmployeeWorkDateFlags { get; set; }
        IDbSet<EntityType> EntityTypes { get; set; }
        /// <summary>
        /// The property name does not follow its element type here: EquipmentItems holds Equipment
        /// entities, so a search for Equipments will not find it.
        /// </summary>
        IDbSet<Equipment> EquipmentItems { get; set; }
        IDbSet<EquipmentAlias> EquipmentAliases { get; set; }
        IDbSet<EquipmentImage> EquipmentImages { get; set; }
        IDbSet<EquipmentType> EquipmentTypes { get; set; }
        IDbSet<EventLevel> EventLevels { get; set; }
        IDbSet<EventLog> EventLogs { get; set; }
        IDbSet<EventType> EventTypes { get; set; }
        IDbSet<Expense> Expenses { get; set; }
        IDbSet<ExpenseType> ExpenseTypes { get; set; }
        IDbSet<Export> Exports { get; set; }
        IDbSet<ExportRecord> ExportRecords { get; set; }
        IDbSet<ExportType> ExportTypes { get; set; }
        IDbSet<FieldNotes> FieldNotes { get; set; }
        IDbSet<FieldNotesType> FieldNotesTypes { get; set; }
        IDbSet<Group> Groups { get; set; }
        IDbSet<GroupKind> GroupKinds { get; set; }
        IDbSet<GroupMember> GroupMembers { get; set; }
        IDbSet<Guesstimator> Guesstimator { get; set; }
        IDbSet<Image> Images { get; set; }
        IDbSet<ImportSession> ImportSessions { get; set; }
        IDbSet<Keytab> Keytabs { get; set; }
        IDbSet<KeytabType> KeytabTypes { get; set; }
        IDbSet<Language> Languages { get; set; }
        IDbSet<License> Licenses { get; set; }
        IDbSet<LoginType> LoginTypes { get; set; }
        IDbSet<NextID> NextIDs { get; set; }
        IDbSet<PocketClockActivity> PocketClockActivities { get; set; }
        IDbSet<PocketClockEmployee> PocketClockEmployees { get; set; }
        IDbSet<PocketClockSite> PocketClockSites { get; set; }
        IDbSet<Policy> Policies { get; set; }
        IDbSet<PolicyDefaultValue> PolicyDefaultValues { get; set; }
        IDbSet<PolicyGroup> PolicyGroups { get; set; }
        IDbSet<PolicyGroupPolicy> PolicyGroupPolicies { get; set; }
        IDbSet<PolicyGroupType> PolicyGroupTypes { get; set; }
        IDbSet<PolicyGroupValue> PolicyGroupValues { get; set; }
        IDbSet<PolicyType> PolicyTypes { get; set; }
        IDbSet<PolicyUIGroup> PolicyUIGroups { get; set; }
        IDbSet<RawEvents> RawEvents { get; set; }
        IDbSet<RawEventsDup> RawEventsDups { get; set; }
        IDbSet<RawEventsErrors> RawEventsErrors { get; set; }
        IDbSet<RawEventsImportStatus> RawEventsImportStatus { get; set; }
        IDbSet<RawEventsTimeRecord> RawEventsTimeRecords { get; set; }
        IDbSet<RawEventsType> RawEventsTypes { get; set; }
        IDbSet<RawEventsTypeApplication> RawEventsTypeApplications { get; set; }
        IDbSet<RegEx> RegExs { get; set; }
        IDbSet<ReportFavorite> ReportFavorites { get; set; }
        IDbSet<SecurityOption> SecurityOptions { get; set; }
        IDbSet<SecurityOptionUIGroup> SecurityOptionUIGroups { get; set; }
        IDbSet<SecurityRole> SecurityRoles { get; set; }
        IDbSet<SecurityRoleHolder> SecurityRoleHolders { get; set; }
        IDbSet<SecurityRoleOption> SecurityRoleOptions { get; set; }
        IDbSet<SerialNumber> SerialNumbers { get; set; }
        IDbSet<Session> Sessions { get; set; }
        IDbSet<Settings> Settings { get; set; }
        IDbSet<Site> Sites { get; set; }
        /// <summary>
        /// SiteActivityHierarchies holds LocationCostCodeHierarchy entities. The property and type
        /// names share no words, so look it up by the type argument when tracing where that entity
        /// is read or written.
        /// </summary>
        IDbSet<LocationCostCodeHierarchy> SiteActivityHierarchies { get; set; }
        IDbSet<SiteAlias> SiteAliases { get; set; }
        IDbSet<SiteImage> SiteImages { get; set; }
        IDbSet<SitePolicyGroup> SitePolicyGroups { get; set; }
        IDbSet<Status> Statuses { get; set; }
        IDbSet<TempClocks> TempClocks { get; set; }
        IDbSet<TempKeytabs> TempKeytabs { get; set; }
        IDbSet<TimeRecord> TimeRecords { get; set; }
        IDbSet<TimeRecordDateType> TimeRecordDateTypes { get; set; }
        IDbSet<TimeRecordEquipment> TimeRecordEquipments { get; set; }
        IDbSet<TimeRecordOtherData> TimeRecordOtherDatas { get; set; }
        IDbSet<TimeRecordOtherDataType> TimeRecordOtherDataTypes { get; set; }
        /// <summary>
        /// The element type is TimeRecordType but the property is named TimeRecordTypse, and code
        /// must use that exact spelling to reach the set.
        /// </summary>
        IDbSet<TimeRecordType> TimeRecordTypse { get; set; }
        /// <summary>
        /// The UDF sets from here to UDFVendorData include a separate ...Data set for each of
        /// activities, employees, equipment, expenses, expense types, materials, sites and vendors.
        /// Code handling such data for an entity must pick the set whose name matches that entity's
        /// kind.
        /// </summary>
        IDbSet<UDF> UDFs { get; set; }
        IDbSet<UDFActivityData> UDFActivityData { get; set; }
        IDbSet<UDFEmployeeData> UDFEmployeeData { get; set; }
        IDbSet<UDFEntityType> UDFEntityTypes { get; set; }
        IDbSet<UDFEquipmentData> UDFEquipmentData { get; set; }
        IDbSet<UDFExpenseData> UDFExpenseData { get; set; }
        IDbSet<UDFExpenseTypeData> UDFExpenseTypeData { get; set; }
        IDbSet<UDFGroup> UDFGroups { get; set; }
        IDbSet<UDFGroupType> UDFGroupTypes { get; set; }
        IDbSet<UDFMaterialData> UDFMaterialData { get; set; }
        IDbSet<UDFObjectType> UDFObjectTypes { get; set; }
        IDbSet<UDFSiteData> UDFSiteData { get; set; }
        IDbSet<UDFValidationType> UDFValidationTypes { get; set; }
        IDbSet<UDFValues> UDFValues { get; set; }
        IDbSet<UDFVendorData> UDFVendorData { get; set; }
        IDbSet<UsageStatistics> UsageStatistics { get; set; }
        IDbSet<VKDGroup> VKDGroups { get; set; }
        IDbSet<VKDGroupActivity> VKDGroupActivities { get; set; }
        /// <summary>
        /// A table set added to this list must also be implemented by every class that implements
        /// IgarsaTraContext, or those classes stop compiling. New tables go here, before the nested
        /// Views region starts.
        /// </summary>
        IDbSet<VKDGroupEmployee> VKDGroupEmployees { get; set; }

        #region Views

        /// <summary>
        /// The sets from here on sit in the nested Views region. They use the same IDbSet type with
        /// a getter and a setter as the tables above, so the interface itself places no read-only
        /// limit on them.
        /// </summary>
        IDbSet<ViewActiveEmployees> ViewActiveEmployees { get; set; }
        /// <summary>
        /// View property names are plural or singular with no fixed pattern, such as
        /// ViewActivityAlias beside ViewEmployeeAliases, so copy each name exactly as declared.
        /// </summary>
        IDbSet<ViewActivityAlias> ViewActivityAlias { get; set; }
        IDbSet<ViewAllDevices> ViewAllDevices { get; set; }
        IDbSet<ViewCurrentClocks> ViewCurrentClocks { get; set; }
        IDbSet<ViewCurrentKeytabs> ViewCurrentKeytabs { get; set; }
        IDbSet<ViewCurrentlyAssignedVKDs> ViewCurrentlyAssignedVKDs { get; set; }
        IDbSet<ViewDeviceHolderActivity> ViewDeviceHolderActivities { get; set; }
        IDbSet<ViewDeviceHolderActivityAndTempClocks> ViewDeviceHolderActivityAndTempClocks { get; set; }
        IDbSet<ViewEmployeeAlias> ViewEmployeeAliases { get; set; }
        IDbSet<ViewEmployeeLastDate> ViewEmployeeLastDates { get; set; }
        IDbSet<ViewEmployeePolicyGroup> ViewEmployeePolicyGroups { get; set; }
        IDbSet<ViewEquipmentAlias> ViewEquipmentAliases { get; set; }
        IDbSet<ViewLatestSessionByClockSerialNumber> ViewLatestSessionByClockSerialNumbers { get; set; }
        IDbSet<ViewReconciledRawEvents> ViewReconciledRawEvents { get; set; }
        IDbSet<ViewRMLXCurrentClocks> ViewRMLXCurrentClocks { get; set; }
        IDbSet<ViewSiteAlias> ViewSiteAlias { get; set; }
        IDbSet<ViewSitePolicyGroup> ViewSitePolicyGroups { get; set; }
        IDbSet<ViewTimeRecord> ViewTimeRecords { get; set; }
        IDbSet<ViewTimeRecordEquipment> ViewTimeRecordEquipment { get; set; }
        IDbSet<ViewTimeRecordEquipmentName> ViewTimeRecordEquipmentNames { get; set; }
        IDbSet<ViewTimeRecordOtherData> ViewTimeRecordOtherData { get; set; }
        IDbSet<ViewTimeSummary> ViewTimeSummaries { get; set; }
        IDbSet<ViewUDFEntityData> ViewUDFEntityData { get; set; }
        IDbSet<ViewUserDefinedFieldData> ViewUserDefinedFieldData { get; set; }
        /// <summary>
        /// ViewBudgetTimeHelper is the last view set. New view sets belong before the first
        /// #endregion that follows, which closes Views; the second #endregion closes the tables
        /// region.
        /// </summary>
        IDbSet<ViewBudgetTimeHelper> ViewBudgetTimeHelper { get; set; }

        #endregion
        #endregion
    }
}
