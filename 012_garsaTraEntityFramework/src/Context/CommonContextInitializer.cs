/*
 * Sets up the shared Entity Framework code-first model on a DbModelBuilder. The single method
 * first removes the IncludeMetadataConvention from the builder's conventions. It then registers
 * one newly created configuration object for each map class listed in the region. The class keeps
 * no state and returns nothing: every effect lands on the builder passed in, which later turns the
 * collected conventions and configurations into the model. Because registrations are only recorded
 * here and applied together when the model is built, the order of the Add calls does not change
 * the resulting model.
 */
using System.Data.Entity;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Mapping;
using System.Data.Entity.Infrastructure;

namespace garsaTra.EntityFramework.Context
{
	/// <summary>
	/// Holds no fields, so one instance can be reused for any number of builders. Constructing it
	/// has no side effects; all the work happens in InitializeContext.
	/// </summary>
	public class CommonContextInitializer
	{
		/// <summary>
		/// Changes the given builder in place, so it must run before the model is built from that
		/// builder; the convention removal and the configurations only shape models built
		/// afterwards. The builder must not be null, since the first statement dereferences it.
		/// Calling this twice on one builder registers every map type again, which Entity Framework
		/// rejects as a duplicate configuration instead of merging the two.
		/// </summary>
		public void InitializeContext(DbModelBuilder modelBuilder)
		{
			//remove IncludeMetadata, causes problems with AuditableEntities, used for production tables
			//CreatedBy, EnteredByID, CreateDate, LastModBy, LastModByID, ModDate, ArchiveKey
			modelBuilder.Conventions.Remove<IncludeMetadataConvention>();

			#region Add Mappings to Model Configuration

			// Each call creates a new map object and hands it to the builder's configuration
			// registrar, which records it against the type the map configures. Settings made in
			// that map override the builder's conventions for that type. Registering a
			// configuration also puts the type into the model even when no DbSet property exposes
			// it.
			modelBuilder.Configurations.Add(new BudgetMap());
			modelBuilder.Configurations.Add(new BudgetItemMap());
			modelBuilder.Configurations.Add(new ItemUsageMap());
			modelBuilder.Configurations.Add(new CustomRateAndPriceMap());
			modelBuilder.Configurations.Add(new CustomRateAndPriceGroupMap());
			modelBuilder.Configurations.Add(new CustomRateAndPriceTypeMap());
			modelBuilder.Configurations.Add(new DataFieldTypeMap());
			// This map is registered four calls ahead of DataTypeMap. That is harmless even if the
			// two types relate to each other, because relationships across maps are resolved only
			// at build time, after every line in this method has run.
			modelBuilder.Configurations.Add(new DataTypeFieldMap());
			modelBuilder.Configurations.Add(new DataTypeItemMap());
			modelBuilder.Configurations.Add(new DataTypeItemAliasMap());
			modelBuilder.Configurations.Add(new DataTypeItemValueMap());
			modelBuilder.Configurations.Add(new DataTypeMap());
			modelBuilder.Configurations.Add(new StoryBoardMap());
			modelBuilder.Configurations.Add(new StoryBoardVersionMap());
			modelBuilder.Configurations.Add(new SystemTypeMap());
			modelBuilder.Configurations.Add(new AccountLinxEntityMergeIgnoreMap());
			modelBuilder.Configurations.Add(new AccountLinxExporterMap());
			modelBuilder.Configurations.Add(new AccountLinxExporterExportTemplateMap());
			modelBuilder.Configurations.Add(new AccountLinxExporterSettingsMap());
			modelBuilder.Configurations.Add(new AccountLinxExporterSupportDataMap());
			modelBuilder.Configurations.Add(new AccountLinxSettingsMap());
			modelBuilder.Configurations.Add(new ActivityMap());
			modelBuilder.Configurations.Add(new ActivityAliasMap());
			modelBuilder.Configurations.Add(new ActivityLanguageMap());
			modelBuilder.Configurations.Add(new ActivityTypeMap());
			modelBuilder.Configurations.Add(new AddressMap());
			modelBuilder.Configurations.Add(new ApplicationMap());
			modelBuilder.Configurations.Add(new CategoryMap());
			modelBuilder.Configurations.Add(new CategoryHolderMap());
			modelBuilder.Configurations.Add(new CategoryTypeMap());
			modelBuilder.Configurations.Add(new ClockMap());
			modelBuilder.Configurations.Add(new ClockTypeMap());
			modelBuilder.Configurations.Add(new CollectorTypeMap());
			modelBuilder.Configurations.Add(new CompanyMap());
			modelBuilder.Configurations.Add(new ConduitEmployeeMap());
			modelBuilder.Configurations.Add(new ConduitKeytabAssignmentMap());
			modelBuilder.Configurations.Add(new ContactInfoMap());
			modelBuilder.Configurations.Add(new ContactInfoTypeMap());
			modelBuilder.Configurations.Add(new CountryMap());
			modelBuilder.Configurations.Add(new DatesMap());
			modelBuilder.Configurations.Add(new DeviceHolderActivityMap());
			modelBuilder.Configurations.Add(new EmailerSessionHistoryMap());
			modelBuilder.Configurations.Add(new EmailerSessionStatusMap());
			modelBuilder.Configurations.Add(new EmailerSessionTypeMap());
			// Keep each entity type configured by a single map on this builder. If a second
			// configuration for an already configured type is added, whether here or elsewhere on
			// the same builder, Entity Framework throws an exception and does not combine the two.
			modelBuilder.Configurations.Add(new EmployeeMap());
			modelBuilder.Configurations.Add(new EmployeeApplicationMap());
			modelBuilder.Configurations.Add(new EmployeeAliasMap());
			modelBuilder.Configurations.Add(new EmployeeBiometricsMap());
			modelBuilder.Configurations.Add(new EmployeeImageMap());
			modelBuilder.Configurations.Add(new EmployeeParentChildMap());
			modelBuilder.Configurations.Add(new EmployeePolicyGroupMap());
			modelBuilder.Configurations.Add(new EmployeeTypeMap());
			modelBuilder.Configurations.Add(new EmployeeWorkDateFlagMap());
			modelBuilder.Configurations.Add(new EntityTypeMap());
			modelBuilder.Configurations.Add(new EquipmentMap());
			modelBuilder.Configurations.Add(new EquipmentAliasMap());
			modelBuilder.Configurations.Add(new EquipmentImageMap());
			modelBuilder.Configurations.Add(new EquipmentTypeMap());
			modelBuilder.Configurations.Add(new EventLevelMap());
			modelBuilder.Configurations.Add(new EventLogMap());
			modelBuilder.Configurations.Add(new EventTypeMap());
			modelBuilder.Configurations.Add(new ExpenseMap());
			modelBuilder.Configurations.Add(new ExpenseTypeMap());
			modelBuilder.Configurations.Add(new ExportMap());
			modelBuilder.Configurations.Add(new ExportRecordMap());
			modelBuilder.Configurations.Add(new ExportTypeMap());
			modelBuilder.Configurations.Add(new FieldNotesMap());
			modelBuilder.Configurations.Add(new FieldNotesTypeMap());
			modelBuilder.Configurations.Add(new GroupMap());
			modelBuilder.Configurations.Add(new GroupKindMap());
			modelBuilder.Configurations.Add(new GroupMemberMap());
			modelBuilder.Configurations.Add(new GuesstimatorMap());
			modelBuilder.Configurations.Add(new ImageMap());
			modelBuilder.Configurations.Add(new ImportSessionMap());
			modelBuilder.Configurations.Add(new KeytabMap());
			modelBuilder.Configurations.Add(new KeytabTypeMap());
			modelBuilder.Configurations.Add(new LanguageMap());
			modelBuilder.Configurations.Add(new LicenseMap());
			modelBuilder.Configurations.Add(new LocationCostCodeHierarchyMap());
			modelBuilder.Configurations.Add(new LoginTypeMap());
			modelBuilder.Configurations.Add(new NextIDMap());
			modelBuilder.Configurations.Add(new PayCodeMap());
			modelBuilder.Configurations.Add(new PocketClockActivityMap());
			modelBuilder.Configurations.Add(new PocketClockEmployeeMap());
			modelBuilder.Configurations.Add(new PocketClockSiteMap());
			modelBuilder.Configurations.Add(new PolicyMap());
			modelBuilder.Configurations.Add(new PolicyQueueJobMap());
			modelBuilder.Configurations.Add(new PolicyDefaultValueMap());
			modelBuilder.Configurations.Add(new PolicyGroupMap());
			modelBuilder.Configurations.Add(new PolicyGroupPolicyMap());
			modelBuilder.Configurations.Add(new PolicyGroupTypeMap());
			modelBuilder.Configurations.Add(new PolicyGroupValueMap());
			modelBuilder.Configurations.Add(new PolicyTypeMap());
			modelBuilder.Configurations.Add(new PolicyUIGroupMap());
			// The registrar does not check whether the mapped tables or columns exist in the
			// database. A mismatch between a map and the schema shows up only when the model is
			// used against a connection, not while this method runs.
			modelBuilder.Configurations.Add(new RawEventsMap());
			modelBuilder.Configurations.Add(new RawEventsDupMap());
			modelBuilder.Configurations.Add(new RawEventsErrorsMap());
			modelBuilder.Configurations.Add(new RawEventsImportStatusMap());
			modelBuilder.Configurations.Add(new RawEventsTimeRecordMap());
			modelBuilder.Configurations.Add(new RawEventsTypeMap());
			modelBuilder.Configurations.Add(new RawEventsTypeApplicationMap());
			modelBuilder.Configurations.Add(new RegExMap());
			modelBuilder.Configurations.Add(new ReportFavoriteMap());
			modelBuilder.Configurations.Add(new SecurityOptionMap());
			modelBuilder.Configurations.Add(new SecurityOptionUIGroupMap());
			modelBuilder.Configurations.Add(new SecurityRoleMap());
			modelBuilder.Configurations.Add(new SecurityRoleHolderMap());
			modelBuilder.Configurations.Add(new SecurityRoleOptionMap());
			modelBuilder.Configurations.Add(new SerialNumberMap());
			modelBuilder.Configurations.Add(new SessionMap());
			modelBuilder.Configurations.Add(new SettingsMap());
			modelBuilder.Configurations.Add(new ShiftMap());
			modelBuilder.Configurations.Add(new ShiftIncludedDefaultShiftMap());
			modelBuilder.Configurations.Add(new ShiftPolicyGroupMap());
			modelBuilder.Configurations.Add(new SiteMap());
			modelBuilder.Configurations.Add(new SiteAliasMap());
			modelBuilder.Configurations.Add(new SiteImageMap());
			modelBuilder.Configurations.Add(new SitePolicyGroupMap());
			modelBuilder.Configurations.Add(new StatusMap());
			modelBuilder.Configurations.Add(new NorneRixSettingsMap());
			modelBuilder.Configurations.Add(new NorneRixImporterImportTemplateMap());
			modelBuilder.Configurations.Add(new NorneRixImporterImportTemplateTypeMap());
			modelBuilder.Configurations.Add(new NorneRixImporterImportTemplateEntityTypeMap());
			modelBuilder.Configurations.Add(new TempClocksMap());
			modelBuilder.Configurations.Add(new TempKeytabsMap());
			modelBuilder.Configurations.Add(new TimeRecordMap());
			modelBuilder.Configurations.Add(new TimeRecordDateTypeMap());
			modelBuilder.Configurations.Add(new TimeRecordEquipmentMap());
			modelBuilder.Configurations.Add(new TimeRecordOtherDataMap());
			modelBuilder.Configurations.Add(new TimeRecordOtherDataTypeMap());
			modelBuilder.Configurations.Add(new TimeRecordTypeMap());
			modelBuilder.Configurations.Add(new UDFMap());
			modelBuilder.Configurations.Add(new UDFActivityDataMap());
			modelBuilder.Configurations.Add(new UDFEmployeeDataMap());
			modelBuilder.Configurations.Add(new UDFEntityTypeMap());
			modelBuilder.Configurations.Add(new UDFEquipmentDataMap());
			modelBuilder.Configurations.Add(new UDFExpenseDataMap());
			modelBuilder.Configurations.Add(new UDFExpenseTypeDataMap());
			modelBuilder.Configurations.Add(new UDFGroupMap());
			modelBuilder.Configurations.Add(new UDFGroupTypeMap());
			modelBuilder.Configurations.Add(new UDFMaterialDataMap());
			modelBuilder.Configurations.Add(new UDFObjectTypeMap());
			modelBuilder.Configurations.Add(new UDFSiteDataMap());
			modelBuilder.Configurations.Add(new UDFPayCodeDataMap());
			modelBuilder.Configurations.Add(new UDFValidationTypeMap());
			modelBuilder.Configurations.Add(new UDFValuesMap());
			modelBuilder.Configurations.Add(new UDFVendorDataMap());
			modelBuilder.Configurations.Add(new UsageStatisticsMap());
			modelBuilder.Configurations.Add(new VKDGroupMap());
			modelBuilder.Configurations.Add(new VKDGroupActivityMap());
			modelBuilder.Configurations.Add(new VKDGroupEmployeeMap());
			// Deleting any line here drops that type's explicit mapping. If the type is still
			// reachable through a DbSet or a navigation property, Entity Framework falls back to
			// conventions for its table name, key and columns, and those may no longer match the
			// database. If the type is not reachable at all, it leaves the model, and asking the
			// context for a set of it fails.
			modelBuilder.Configurations.Add(new ViewActiveEmployeesMap());
			modelBuilder.Configurations.Add(new ViewActivityAliasMap());
			modelBuilder.Configurations.Add(new ViewAllDevicesMap());
			modelBuilder.Configurations.Add(new ViewCurrentClocksMap());
			modelBuilder.Configurations.Add(new ViewCurrentKeytabsMap());
			modelBuilder.Configurations.Add(new ViewCurrentlyAssignedVKDsMap());
			modelBuilder.Configurations.Add(new ViewDataTypeItemAliasMap());
			modelBuilder.Configurations.Add(new ViewDeviceHolderActivityMap());
			modelBuilder.Configurations.Add(new ViewDeviceHolderActivityAndTempClocksMap());
			modelBuilder.Configurations.Add(new ViewEmployeeAliasMap());
			modelBuilder.Configurations.Add(new ViewEmployeeLastDateMap());
			modelBuilder.Configurations.Add(new ViewEmployeePolicyGroupMap());
			modelBuilder.Configurations.Add(new ViewEquipmentAliasMap());
			modelBuilder.Configurations.Add(new ViewLatestSessionByClockSerialNumberMap());
			modelBuilder.Configurations.Add(new ViewReconciledRawEventsMap());
			modelBuilder.Configurations.Add(new ViewRMLXCurrentClocksMap());
			modelBuilder.Configurations.Add(new ViewSiteAliasMap());
			modelBuilder.Configurations.Add(new ViewSitePolicyGroupMap());
			modelBuilder.Configurations.Add(new ViewTimeRecordMap());
			modelBuilder.Configurations.Add(new ViewTimeRecordEquipmentMap());
			modelBuilder.Configurations.Add(new ViewTimeRecordEquipmentNameMap());
			modelBuilder.Configurations.Add(new ViewTimeRecordOtherDataMap());
			modelBuilder.Configurations.Add(new ViewTimeRecordsMap());
			modelBuilder.Configurations.Add(new ViewTimeSummaryMap());
			modelBuilder.Configurations.Add(new ViewUDFEntityDataMap());
			modelBuilder.Configurations.Add(new ViewUserDefinedFieldDataMap());
			modelBuilder.Configurations.Add(new ViewBudgetTimeHelperMap());
			// MaterialVendorMap is added three calls before VendorMap, and this whole group comes
			// after the View maps. The sequence is neither alphabetical nor dependency ordered,
			// which works because the builder applies all registered configurations together when
			// it builds the model.
			modelBuilder.Configurations.Add(new MaterialMap());
			modelBuilder.Configurations.Add(new MaterialImageMap());
			modelBuilder.Configurations.Add(new VendorImageMap());
			modelBuilder.Configurations.Add(new MaterialVendorMap());
			modelBuilder.Configurations.Add(new VendorMap());
			// New map classes can be appended at the end of this region. Each one needs its own
			// Add call here, because nothing in this method discovers configurations
			// automatically, so a map left out of this list is never applied to the model.
			modelBuilder.Configurations.Add(new UOMMap());

			#endregion
		}
	}
}
