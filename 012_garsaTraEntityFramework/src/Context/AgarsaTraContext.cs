/*
 * Defines an abstract Entity Framework 6 context base that exposes the model's entity sets and
 * hands all mapping to CommonContextInitializer when the model is built. A context opens either on
 * the connection read from the data layer's Connections class at construction time or on a
 * connection the caller supplies, and both are passed straight to AuditableDbContext. The static
 * constructor and both instance constructors register a null database initializer for
 * GarsaTraContext, so opening that context never alters or checks the schema. Derived classes such
 * as GarsaTraContext add only constructors, so the sets and model declared here are the whole
 * shape they query and save through.
 */
using Connections = garsaTra.DataLayer.Connections;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;
using System.Data.Entity;


namespace garsaTra.EntityFramework.Context
{
    /// <summary>
    /// Abstract, so only derived types are created; it adds the entity sets, the model setup and a
    /// change-detection switch on top of AuditableDbContext, and it declares IgarsaTraContext.
    /// </summary>
    public abstract class AgarsaTraContext : AuditableDbContext, IgarsaTraContext
    {

        #region Context Initialization

        /// <summary>
        /// Connections.CurrentEntityFrameworkConnection is evaluated afresh for every new context,
        /// so a change to that value affects only contexts created afterwards, while existing
        /// instances keep what they were given.
        /// </summary>
        public AgarsaTraContext() : base(Connections.CurrentEntityFrameworkConnection)
        {
            // Repeats the static constructor's registration on every construction. It is keyed on
            // GarsaTraContext whatever runtime type is being built, and re-registering null each
            // time replaces any initializer set elsewhere for that type in the meantime.
            Database.SetInitializer<GarsaTraContext>(null);
        }

        /// <summary>
        /// Passes the given value to the base unchanged; nothing here checks it for null or empty
        /// input.
        /// </summary>
        public AgarsaTraContext(string Connection) : base(Connection)
        {
            // Same registration as in the default constructor, so the schema stays untouched
            // whichever constructor opens the context.
            Database.SetInitializer<GarsaTraContext>(null);
        }

        /// <summary>
        /// Runs once per application domain, before the first instance of this class or any
        /// subclass is constructed, so the registration is already in place before either instance
        /// constructor body runs.
        /// </summary>
        static AgarsaTraContext()
        {
            // A null initializer means Entity Framework never creates, drops, migrates or checks
            // the schema for GarsaTraContext, so the database must already match the model. The
            // setting is keyed on GarsaTraContext only. Any other subclass of this class keeps
            // whatever initializer is registered for it unless it makes the same call.
            Database.SetInitializer<GarsaTraContext>(null);
        }

        #endregion


        #region Entities


        /// <summary>
        /// When the context is created, DbContext assigns a set instance to each of these public
        /// settable properties, and their entity types form the model built in OnModelCreating.
        /// Deleting a property can drop its type from the model unless CommonContextInitializer or
        /// a navigation property still reaches it.
        /// </summary>
        public IDbSet<Budget> Budgets { get; set; }
        public IDbSet<BudgetItem> BudgetItems { get; set; }
        public IDbSet<ItemUsage> ItemUsage { get; set; }

        public IDbSet<CustomRateAndPrice> CustomRateAndPrices { get; set; }
        public IDbSet<CustomRateAndPriceGroup> CustomRateAndPriceGroups { get; set; }
        public IDbSet<CustomRateAndPriceType> CustomRateAndPriceTypes { get; set; }
        public IDbSet<DataFieldType> DataFieldTypes { get; set; }
        public IDbSet<DataTypeField> DataTypeFields { get; set; }
        public IDbSet<DataTypeItem> DataTypeItems { get; set; }
        public IDbSet<DataTypeItemAlias> DataTypeItemAlias { get; set; }
        public IDbSet<DataTypeItemValue> DataTypeItemValues { get; set; }
        public IDbSet<DataType> DataTypes { get; set; }
        public IDbSet<VendorImage> VendorImages { get; set; }
        public IDbSet<MaterialImage> MaterialImages { get; set; }
        public IDbSet<Material> Materials { get; set; }
        public IDbSet<UOM> UOMs { get; set; }
        public IDbSet<Vendor> Vendors { get; set; }
        public IDbSet<MaterialVendor> MaterialVendors { get; set; }

        public IDbSet<StoryBoard> StoryBoards { get; set; }
        public IDbSet<StoryBoardVersion> StoryBoardVersions { get; set; }
        public IDbSet<SystemType> SystemTypes { get; set; }

        public IDbSet<AccountLinxEntityMergeIgnore> AccountLinxEntityMergeIgnore { get; set; }
        public IDbSet<AccountLinxExporter> AccountLinxExporter { get; set; }
        public IDbSet<AccountLinxExporterExportTemplate> AccountLinxExporterExportTemplates { get; set; }
        public IDbSet<AccountLinxExporterSettings> AccountLinxExporterSettings { get; set; }
        public IDbSet<AccountLinxExporterSupportData> AccountLinxExporterSupportData { get; set; }
        public IDbSet<AccountLinxSettings> AccountLinxSettings { get; set; }
        public IDbSet<Activity> Activities { get; set; }
        public IDbSet<ActivityAlias> ActivityAliases { get; set; }
        public IDbSet<ActivityLanguage> ActivityLanguages { get; set; }
        public IDbSet<ActivityType> ActivityTypes { get; set; }
        public IDbSet<Address> Addresses { get; set; }
        public IDbSet<Application> Applications { get; set; }

        public IDbSet<Category> Categories { get; set; }
        public IDbSet<CategoryHolder> CategoryHolders { get; set; }
        public IDbSet<CategoryType> CategoryTypes { get; set; }

        public IDbSet<Clock> Clocks { get; set; }
        public IDbSet<ClockType> ClockTypes { get; set; }
        public IDbSet<CollectorType> CollectorTypes { get; set; }
        public IDbSet<Company> Companies { get; set; }

        public IDbSet<ConduitEmployee> ConduitEmployees { get; set; }
        public IDbSet<ConduitKeytabAssignment> ConduitKeytabAssignments { get; set; }

        public IDbSet<ContactInfo> ContactInfo { get; set; }
        public IDbSet<ContactInfoType> ContactInfoTypes { get; set; }
        public IDbSet<Country> Countries { get; set; }
        public IDbSet<Dates> Dates { get; set; }
        public IDbSet<DeviceHolderActivity> DeviceHolderActivities { get; set; }

        public IDbSet<EmailerSessionHistory> EmailerSessionHistories { get; set; }
        public IDbSet<EmailerSessionStatus> EmailerSessionStatus { get; set; }
        public IDbSet<EmailerSessionType> EmailerSessionTypes { get; set; }
        public IDbSet<Employee> Employees { get; set; }
        public IDbSet<EmployeeApplication> EmployeeApplications { get; set; }
        public IDbSet<EmployeeAlias> EmployeeAliases { get; set; }
        public IDbSet<EmployeeBiometrics> EmployeeBiometrics { get; set; }
        public IDbSet<EmployeeImage> EmployeeImages { get; set; }
        public IDbSet<EmployeeParentChild> EmployeeParentChildren { get; set; }
        public IDbSet<EmployeePolicyGroup> EmployeePolicyGroups { get; set; }
        public IDbSet<EmployeeType> EmployeeTypes { get; set; }
        public IDbSet<EmployeeWorkDateFlag> EmployeeWorkDateFlags { get; set; }
        public IDbSet<EntityType> EntityTypes { get; set; }
        public IDbSet<Equipment> EquipmentItems { get; set; }
        public IDbSet<EquipmentAlias> EquipmentAliases { get; set; }
        public IDbSet<EquipmentImage> EquipmentImages { get; set; }
        public IDbSet<EquipmentType> EquipmentTypes { get; set; }
        public IDbSet<EventLevel> EventLevels { get; set; }
        public IDbSet<EventLog> EventLogs { get; set; }
        public IDbSet<EventType> EventTypes { get; set; }
        public IDbSet<Expense> Expenses { get; set; }
        public IDbSet<ExpenseType> ExpenseTypes { get; set; }
        public IDbSet<Export> Exports { get; set; }
        public IDbSet<ExportRecord> ExportRecords { get; set; }
        public IDbSet<ExportType> ExportTypes { get; set; }

        public IDbSet<FieldNotes> FieldNotes { get; set; }
        public IDbSet<FieldNotesType> FieldNotesTypes { get; set; }

        public IDbSet<Group> Groups { get; set; }
        public IDbSet<GroupKind> GroupKinds { get; set; }
        public IDbSet<GroupMember> GroupMembers { get; set; }

        public IDbSet<Guesstimator> Guesstimator { get; set; }
        public IDbSet<Image> Images { get; set; }
        public IDbSet<ImportSession> ImportSessions { get; set; }
        public IDbSet<Keytab> Keytabs { get; set; }
        public IDbSet<KeytabType> KeytabTypes { get; set; }
        public IDbSet<Language> Languages { get; set; }
        public IDbSet<License> Licenses { get; set; }
        public IDbSet<LoginType> LoginTypes { get; set; }
        public IDbSet<NextID> NextIDs { get; set; }
        public IDbSet<PayCode> PayCodes { get; set; }
        public IDbSet<PocketClockActivity> PocketClockActivities { get; set; }
        public IDbSet<PocketClockEmployee> PocketClockEmployees { get; set; }
        public IDbSet<PocketClockSite> PocketClockSites { get; set; }
        public IDbSet<Policy> Policies { get; set; }
        public IDbSet<PolicyDefaultValue> PolicyDefaultValues { get; set; }
        public IDbSet<PolicyGroup> PolicyGroups { get; set; }
        public IDbSet<PolicyGroupPolicy> PolicyGroupPolicies { get; set; }
        public IDbSet<PolicyGroupType> PolicyGroupTypes { get; set; }
        public IDbSet<PolicyGroupValue> PolicyGroupValues { get; set; }
        public IDbSet<PolicyType> PolicyTypes { get; set; }
        public IDbSet<PolicyUIGroup> PolicyUIGroups { get; set; }
        /// <summary>
        /// The property name differs from its entity type, PolicyQueueJob, so callers reach that
        /// type through QueueJobs. Renaming the property changes what every caller must write.
        /// </summary>
        public IDbSet<PolicyQueueJob> QueueJobs { get; set; }

        public IDbSet<RawEvents> RawEvents { get; set; }
        public IDbSet<RawEventsDup> RawEventsDups { get; set; }
        public IDbSet<RawEventsErrors> RawEventsErrors { get; set; }
        public IDbSet<RawEventsImportStatus> RawEventsImportStatus { get; set; }
        public IDbSet<RawEventsTimeRecord> RawEventsTimeRecords { get; set; }
        public IDbSet<RawEventsType> RawEventsTypes { get; set; }
        public IDbSet<RawEventsTypeApplication> RawEventsTypeApplications { get; set; }
        public IDbSet<RegEx> RegExs { get; set; }
        public IDbSet<ReportFavorite> ReportFavorites { get; set; }

        public IDbSet<SecurityOption> SecurityOptions { get; set; }
        public IDbSet<SecurityOptionUIGroup> SecurityOptionUIGroups { get; set; }
        public IDbSet<SecurityRole> SecurityRoles { get; set; }
        public IDbSet<SecurityRoleHolder> SecurityRoleHolders { get; set; }
        public IDbSet<SecurityRoleOption> SecurityRoleOptions { get; set; }
        public IDbSet<SerialNumber> SerialNumbers { get; set; }
        public IDbSet<Session> Sessions { get; set; }
        public IDbSet<Settings> Settings { get; set; }
        public IDbSet<Site> Sites { get; set; }
        public IDbSet<Shift> Shifts { get; set; }
        public IDbSet<ShiftPolicyGroup> ShiftPolicyGroups { get; set; }
        /// <summary>
        /// Exposed as SiteActivityHierarchies although its entity type is
        /// LocationCostCodeHierarchy; code that resolves sets by type must use the type name, and
        /// code that uses the property must use this name.
        /// </summary>
        public IDbSet<LocationCostCodeHierarchy> SiteActivityHierarchies { get; set; }
        public IDbSet<SiteAlias> SiteAliases { get; set; }
        public IDbSet<SiteImage> SiteImages { get; set; }
        public IDbSet<SitePolicyGroup> SitePolicyGroups { get; set; }
        public IDbSet<Status> Statuses { get; set; }

        public IDbSet<NorneRixImporterImportTemplate> NorneRixImporterImportTemplates { get; set; }
        public IDbSet<NorneRixImporterImportTemplateEntityType> NorneRixImporterImportTemplateEntityTypes { get; set; }
        public IDbSet<NorneRixImporterImportTemplateType> NorneRixImporterImportTemplateTypes { get; set; }
        public IDbSet<NorneRixSettings> NorneRixSettings { get; set; }

        public IDbSet<TempClocks> TempClocks { get; set; }
        public IDbSet<TempKeytabs> TempKeytabs { get; set; }
        
        public IDbSet<TimeRecord> TimeRecords { get; set; }
        public IDbSet<TimeRecordDateType> TimeRecordDateTypes { get; set; }
        public IDbSet<TimeRecordEquipment> TimeRecordEquipments { get; set; }
        public IDbSet<TimeRecordOtherData> TimeRecordOtherDatas { get; set; }
        public IDbSet<TimeRecordOtherDataType> TimeRecordOtherDataTypes { get; set; }
        public IDbSet<TimeRecordType> TimeRecordTypse { get; set; }

        public IDbSet<UDF> UDFs { get; set; }
        public IDbSet<UDFActivityData> UDFActivityData { get; set; }
        public IDbSet<UDFEmployeeData> UDFEmployeeData { get; set; }
        public IDbSet<UDFEntityType> UDFEntityTypes { get; set; }
        public IDbSet<UDFEquipmentData> UDFEquipmentData { get; set; }
        public IDbSet<UDFExpenseData> UDFExpenseData { get; set; }
        public IDbSet<UDFExpenseTypeData> UDFExpenseTypeData { get; set; }
        public IDbSet<UDFGroup> UDFGroups { get; set; }
        public IDbSet<UDFGroupType> UDFGroupTypes { get; set; }
        public IDbSet<UDFMaterialData> UDFMaterialData { get; set; }
        public IDbSet<UDFObjectType> UDFObjectTypes { get; set; }
        public IDbSet<UDFSiteData> UDFSiteData { get; set; }
        public IDbSet<UDFPayCodeData> UDFPayCodeData { get; set; }
        public IDbSet<UDFValidationType> UDFValidationTypes { get; set; }
        public IDbSet<UDFValues> UDFValues { get; set; }
        public IDbSet<UDFVendorData> UDFVendorData { get; set; }

        public IDbSet<UsageStatistics> UsageStatistics { get; set; }
        public IDbSet<VKDGroup> VKDGroups { get; set; }
        public IDbSet<VKDGroupActivity> VKDGroupActivities { get; set; }
        public IDbSet<VKDGroupEmployee> VKDGroupEmployees { get; set; }

        /// <summary>
        /// Sets from here down are typed by the View-prefixed entity classes. How each is mapped,
        /// and whether saving through it works, is decided by the configuration
        /// CommonContextInitializer applies.
        /// </summary>
        public IDbSet<ViewActiveEmployees> ViewActiveEmployees { get; set; }
        public IDbSet<ViewActivityAlias> ViewActivityAlias { get; set; }
        public IDbSet<ViewAllDevices> ViewAllDevices { get; set; }

        public IDbSet<ViewCurrentClocks> ViewCurrentClocks { get; set; }
        public IDbSet<ViewCurrentKeytabs> ViewCurrentKeytabs { get; set; }
        public IDbSet<ViewCurrentlyAssignedVKDs> ViewCurrentlyAssignedVKDs { get; set; }
        public IDbSet<ViewDataTypeItemAlias> ViewDataTypeItemAlias { get; set; }
        public IDbSet<ViewDeviceHolderActivity> ViewDeviceHolderActivities { get; set; }
        public IDbSet<ViewDeviceHolderActivityAndTempClocks> ViewDeviceHolderActivityAndTempClocks { get; set; }
        public IDbSet<ViewEmployeeAlias> ViewEmployeeAliases { get; set; }
        public IDbSet<ViewEmployeeLastDate> ViewEmployeeLastDates { get; set; }
        public IDbSet<ViewEmployeePolicyGroup> ViewEmployeePolicyGroups { get; set; }
        public IDbSet<ViewEquipmentAlias> ViewEquipmentAliases { get; set; }
        public IDbSet<ViewLatestSessionByClockSerialNumber> ViewLatestSessionByClockSerialNumbers { get; set; }
        public IDbSet<ViewReconciledRawEvents> ViewReconciledRawEvents { get; set; }
        public IDbSet<ViewRMLXCurrentClocks> ViewRMLXCurrentClocks { get; set; }
        public IDbSet<ViewSiteAlias> ViewSiteAlias { get; set; }
        public IDbSet<ViewSitePolicyGroup> ViewSitePolicyGroups { get; set; }
        public IDbSet<ViewTimeRecord> ViewTimeRecords { get; set; }
        public IDbSet<ViewTimeRecordEquipment> ViewTimeRecordEquipment { get; set; }
        public IDbSet<ViewTimeRecordEquipmentName> ViewTimeRecordEquipmentNames { get; set; }
        public IDbSet<ViewTimeRecordOtherData> ViewTimeRecordOtherData { get; set; }
        public IDbSet<ViewTimeSummary> ViewTimeSummaries { get; set; }
        public IDbSet<ViewUDFEntityData> ViewUDFEntityData { get; set; }
        public IDbSet<ViewUserDefinedFieldData> ViewUserDefinedFieldData { get; set; }
        public IDbSet<ViewBudgetTimeHelper> ViewBudgetTimeHelper { get; set; }

        #endregion

        #region Model Creation

        /// <summary>
        /// Entity Framework calls this when it first builds the model for a context type and by
        /// default caches the result for the application domain. It therefore runs once per derived
        /// type rather than once per instance, so the mapping cannot vary with the connection an
        /// instance uses.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // A fresh initializer object is made for each model build and applies its
            // configuration to the builder. The base class's OnModelCreating is not invoked here,
            // so any mapping beyond Entity Framework's conventions comes from this initializer.
            var init = new CommonContextInitializer();
            init.InitializeContext(modelBuilder);
        }

        #endregion

        /// <summary>
        /// Wrapped property exposed from context.Configuration needed for extended framework
        /// </summary>
        public bool AutoDetectedChangesEnabled
        {
            // Reads the live setting of this instance, which is true for a newly created DbContext
            // unless something changes it.
            get { return this.Configuration.AutoDetectChangesEnabled; }
            // Turning it off stops Entity Framework from running DetectChanges automatically in
            // calls such as SaveChanges, Add and Attach. Edits to tracked entities are then saved
            // only if ChangeTracker.DetectChanges is called first. The setting lasts for this
            // instance only.
            set { this.Configuration.AutoDetectChangesEnabled = value; }
        }
    }
}
