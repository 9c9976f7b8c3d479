/*
 * Declares plain entity classes for policies, raw clock events, security roles and options,
 * sessions, sites, story boards, exporters, applications, images, serial numbers, time records and
 * user-defined fields; they hold only auto-properties and no logic. Scalar properties carry keys,
 * codes and audit stamps. Virtual properties point either to one related entity or to a collection
 * of them. Join classes such as SiteImage or SecurityRoleHolder pair two keys, each with its own
 * navigation. Constructors of types that own collections seed each one with an empty List, so a
 * new object can take children at once, though any setter still accepts null. Both namespace
 * blocks name the same namespace, so all of these classes end up together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.EntityFramework.Enums;
using Site = garsaTra.EntityFramework.Entities.Site;

namespace garsaTra.EntityFramework.Entities
{
    /// <summary>
    /// Join row between one Policy and one PolicyGroup, switched on or off through Enabled. Its
    /// values point back at PolicyGroupPolicyID, not at the PolicyID and PolicyGroupID pair, so
    /// that ID is what they depend on.
    /// </summary>
    public class PolicyGroupPolicy
    {
        public PolicyGroupPolicy()
        {
            // Seeded empty so values can be added before the row is saved or loaded.
            PolicyGroupValues = new List<PolicyGroupValue>();
        }

        public Guid PolicyGroupPolicyID { get; set; }
        public Guid PolicyID { get; set; }
        public Guid PolicyGroupID { get; set; }
        public bool Enabled { get; set; }
        public virtual Policy Policy { get; set; }
        public virtual PolicyGroup PolicyGroup { get; set; }
        public virtual ICollection<PolicyGroupValue> PolicyGroupValues { get; set; }
    }

    public class PolicyGroupType
    {
        public PolicyGroupType()
        {
            this.PolicyGroup = new List<PolicyGroup>();
        }

        /// <summary>
        /// A byte key limits this lookup to 256 IDs, 0 through 255.
        /// </summary>
        public byte PolicyGroupTypeID { get; set; }
        public string Description { get; set; }
        public virtual ICollection<PolicyGroup> PolicyGroup { get; set; }
    }

    /// <summary>
    /// Holds one Name and Value string pair for a PolicyGroupPolicy, plus a NamedGroup string.
    /// Nothing here parses or checks Value, so any typing rests on the code that reads it.
    /// </summary>
    public class PolicyGroupValue
    {
        public PolicyGroupValue()
        {
        }

        /// <summary>
        /// Spelled Id here but ID in PolicyGroupPolicy; C# names are case-sensitive, so code that
        /// pairs the two must spell each as declared.
        /// </summary>
        public Guid PolicyGroupPolicyId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string NamedGroup { get; set; }
        public virtual PolicyGroupPolicy PolicyGroupPolicy { get; set; }
    }

    public class PolicyType
    {
        public PolicyType()
        {
            this.Policy = new List<Policy>();
        }

        /// <summary>
        /// Same byte range as PolicyGroupTypeID, so there can be at most 256 policy types.
        /// </summary>
        public byte PolicyTypeID { get; set; }
        public string Description { get; set; }
        public virtual ICollection<Policy> Policy { get; set; }
    }

    public class PolicyUIGroup
    {
        public PolicyUIGroup()
        {
            this.Policy = new List<Policy>();
        }

        public Guid UIGroupID { get; set; }
        public string UIGroupName { get; set; }
        public virtual ICollection<Policy> Policy { get; set; }
    }

    /// <summary>
    /// One raw event row, keyed by a string rather than a System.Guid. It links to any number of
    /// TimeRecords through RawEventsTimeRecord rows.
    /// </summary>
    public class RawEvents
    {
        public RawEvents()
        {
            this.RawEventsTimeRecord = new List<RawEventsTimeRecord>();
        }

        /// <summary>
        /// RawEventsTimeRecord.RawEventsGUID is a string too, and the two must match as strings:
        /// under C#'s default ordinal equality, the same GUID written in upper case and in lower
        /// case does not compare equal.
        /// </summary>
        public string RawEventsGUID { get; set; }
        public short RawEventsTypeID { get; set; }
        public string SessionGUID { get; set; }
        public string ClockSerialNumber { get; set; }
        public string KeytabSerialNumber { get; set; }
        /// <summary>
        /// A string here but a Guid in RawEventsTimeRecord, so comparing the two needs Guid.Parse
        /// or ToString first; Guid.Parse throws FormatException on a malformed string.
        /// </summary>
        public string ActivityGUID { get; set; }
        public DateTime TouchDate { get; set; }
        /// <summary>
        /// TouchDate always has a value, but OriginalTouchDate may be null, so readers must handle
        /// the empty case.
        /// </summary>
        public DateTime? OriginalTouchDate { get; set; }
        public bool DoNotProcess { get; set; }
        /// <summary>
        /// Error and ImportStatus are plain short codes. RawEventsErrors and RawEventsImportStatus
        /// hold descriptions keyed by the same short type, but no navigation property joins them,
        /// so a description lookup has to match the numbers by value.
        /// </summary>
        public short Error { get; set; }
        public short ImportStatus { get; set; }
        public DateTime CreatedDate { get; set; }
        public long Sequence { get; set; }
        public string OtherData { get; set; }
        public string Equipment { get; set; }
        public virtual RawEventsType RawEventsType { get; set; }
        public virtual ICollection<RawEventsTimeRecord> RawEventsTimeRecord { get; set; }
    }

    /// <summary>
    /// Holds a subset of the RawEvents columns, without RawEventsTypeID, DoNotProcess, Sequence,
    /// OtherData, Equipment or any navigation, so it cannot reach related rows. Turning it back
    /// into a RawEvents means filling in those fields.
    /// </summary>
    public class RawEventsDup
    {
        public RawEventsDup()
        {
        }

        public string RawEventsGUID { get; set; }
        public string SessionGUID { get; set; }
        public string ClockSerialNumber { get; set; }
        public string KeytabSerialNumber { get; set; }
        public string ActivityGUID { get; set; }
        public DateTime TouchDate { get; set; }
        public DateTime? OriginalTouchDate { get; set; }
        public short Error { get; set; }
        public short ImportStatus { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    /// <summary>
    /// Gives descriptions for the short Error codes carried by RawEvents and RawEventsDup.
    /// </summary>
    public class RawEventsErrors
    {
        public RawEventsErrors()
        {
        }

        public short Error { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Gives descriptions for the short ImportStatus codes carried by RawEvents and RawEventsDup.
    /// </summary>
    public class RawEventsImportStatus
    {
        public RawEventsImportStatus()
        {
        }

        public short ImportStatus { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Four-way link row joining one raw event, one TimeRecord, one Activity and one ImportSession,
    /// each with a matching navigation. The raw event key is a string; the other three are Guid.
    /// </summary>
    public class RawEventsTimeRecord
    {
        public RawEventsTimeRecord()
        {
        }

        public string RawEventsGUID { get; set; }
        /// <summary>
        /// Spelled TimeRecordGUID here but TimeRecordGuid on TimeRecord, and case matters when
        /// mapping or comparing the two.
        /// </summary>
        public Guid TimeRecordGUID { get; set; }
        public Guid ActivityGUID { get; set; }
        public Guid ImportSessionGUID { get; set; }
        public virtual Activity Activity { get; set; }
        public virtual ImportSession ImportSession { get; set; }
        public virtual RawEvents RawEvents { get; set; }
        public virtual TimeRecord TimeRecord { get; set; }
    }

    /// <summary>
    /// Lookup of raw event kinds with a short key that RawEvents.RawEventsTypeID refers to. Its
    /// RawEvents collection is the reverse side of that link.
    /// </summary>
    public class RawEventsType
    {
        public RawEventsType()
        {
            this.RawEvents = new List<RawEvents>();
        }

        public short RawEventsTypeID { get; set; }
        public string Description { get; set; }
        public bool UsesSerialNumbers { get; set; }
        public short DateTypeID { get; set; }
        public virtual ICollection<RawEvents> RawEvents { get; set; }
    }

    /// <summary>
    /// Pairs a raw event type ID with an Application string. It declares no navigation to either
    /// side, so both are matched by value alone.
    /// </summary>
    public class RawEventsTypeApplication
    {
        public RawEventsTypeApplication()
        {
        }

        public short RawEventsTypeID { get; set; }
        public string Application { get; set; }
    }

    /// <summary>
    /// Differs from System.Text.RegularExpressions.Regex only in letter case, which C# treats as a
    /// separate type name. UDF rows point here through their nullable RegExGUID, so a UDF without a
    /// pattern has no RegEx.
    /// </summary>
    public class RegEx
    {
        public RegEx()
        {
            this.UDF = new List<UDF>();
        }

        public Guid RegExGUID { get; set; }
        /// <summary>
        /// Kept as unchecked text. Building a Regex from it throws ArgumentException when the text
        /// is not a valid pattern.
        /// </summary>
        public string ValidationRegEx { get; set; }
        public string Description { get; set; }
        public virtual ICollection<UDF> UDF { get; set; }
    }

    /// <summary>
    /// Holds only a ReportID string and no owner key, so this class on its own ties the entry to
    /// nobody.
    /// </summary>
    public class ReportFavorite
    {
        public ReportFavorite()
        {
        }

        public string ReportID { get; set; }
    }

    /// <summary>
    /// An option can hang under another option through ParentOptionGUID and is ordered by
    /// DisplayOrder. It belongs to one SecurityOptionUIGroup and reaches roles through its
    /// SecurityRoleOptions.
    /// </summary>
    public class SecurityOption
    {
        public SecurityOption()
        {
            SecurityRoleOptions = new List<SecurityRoleOption>();
        }

        public Guid SecurityOptionGUID { get; set; }
        public Guid SecurityOptionUIGroupGUID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so an option may carry no mask at all. Code using the value must handle null
        /// first, for example with Mask.GetValueOrDefault(), which yields 0.
        /// </summary>
        public long? Mask { get; set; }
        public short Status { get; set; }
        public string Notes { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// Null means the option has no parent; otherwise this holds another option's
        /// SecurityOptionGUID.
        /// </summary>
        public Guid? ParentOptionGUID { get; set; }
        public int DisplayOrder { get; set; }
        public virtual SecurityOptionUIGroup SecurityOptionUIGroup { get; set; }
        public virtual ICollection<SecurityRoleOption> SecurityRoleOptions { get; set; }
    }

    /// <summary>
    /// Groups both options and roles. Each SecurityOption and each SecurityRole carries a
    /// SecurityOptionUIGroupGUID that points here, and the two collections are the reverse sides of
    /// those links.
    /// </summary>
    public class SecurityOptionUIGroup
    {
        public SecurityOptionUIGroup()
        {
            this.SecurityOption = new List<SecurityOption>();
            SecurityRoles = new List<SecurityRole>();
        }

        public Guid SecurityOptionUIGroupGUID { get; set; }
        public string Description { get; set; }
        public int DisplayOrder { get; set; }
        public string Notes { get; set; }
        public virtual ICollection<SecurityOption> SecurityOption { get; set; }
        public virtual ICollection<SecurityRole> SecurityRoles { get; set; }
    }

    /// <summary>
    /// CreatedDate is required, while the CreatedBy fields and all Modified fields are nullable, so
    /// a role can exist with none of them set. A role reaches employees through SecurityRoleHolder
    /// rows and reaches options through SecurityRoleOptions.
    /// </summary>
    public class SecurityRole
    {
        public SecurityRole()
        {
            this.SecurityRoleHolder = new List<SecurityRoleHolder>();
            SecurityRoleOptions = new List<SecurityRoleOption>();
        }

        public Guid SecurityRoleGUID { get; set; }
        public Guid SecurityOptionUIGroupGUID { get; set; }
        public string Description { get; set; }
        public short Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        /// <summary>
        /// Nullable parent key, like SecurityOption.ParentOptionGUID; null means the role has no
        /// parent.
        /// </summary>
        public Guid? ParentGUID { get; set; }
        public virtual ICollection<SecurityRoleHolder> SecurityRoleHolder { get; set; }
        public virtual SecurityOptionUIGroup SecurityOptionUIGroup { get; set; }
        public virtual ICollection<SecurityRoleOption> SecurityRoleOptions { get; set; }
    }

    /// <summary>
    /// Join row holding one SecurityRole GUID and one Employee GUID, with a navigation for each
    /// side.
    /// </summary>
    public class SecurityRoleHolder
    {
        public SecurityRoleHolder()
        {
        }

        public Guid SecurityRoleGUID { get; set; }
        public Guid EmployeeGUID { get; set; }
        public virtual SecurityRole SecurityRole { get; set; }
        public virtual Employee Employee { get; set; }
    }

    /// <summary>
    /// Keyed by a string SessionGUID, the same string type that RawEvents.SessionGUID uses. It
    /// records a collector, a PC and a clock, each with its own DateTime.
    /// </summary>
    public class Session
    {
        public Session()
        {
        }

        /// <summary>
        /// Matching this key against RawEvents.SessionGUID is exact string equality, letter case
        /// included.
        /// </summary>
        public string SessionGUID { get; set; }
        public string SessionGroupID { get; set; }
        public DateTime SessionDate { get; set; }
        public string CollectorID { get; set; }
        public short CollectorType { get; set; }
        public DateTime CollectorDate { get; set; }
        public string PCID { get; set; }
        public DateTime PCDate { get; set; }
        public string ClockSerialNumber { get; set; }
        public DateTime ClockDateTime { get; set; }
        public short ClockVoltage { get; set; }
        public short ClockTypeID { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CollectorAppVersion { get; set; }
        public string ClockFirmwareVersion { get; set; }
        /// <summary>
        /// Null leaves the EmailerSessionHistory navigation with nothing to load.
        /// </summary>
        public Guid? EmailerSessionGUID { get; set; }
        public string ClockModelNumber { get; set; }
        public string ClockHardwareVersion { get; set; }
        public Guid? CreatedByGUID { get; set; }
        /// <summary>
        /// Nullable, unlike ClockVoltage, which always has a value (0 on a new object).
        /// </summary>
        public short? CollectorVoltage { get; set; }
        public virtual ClockType ClockType { get; set; }
        public virtual EmailerSessionHistory EmailerSessionHistory { get; set; }
    }

    /// <summary>
    /// Name and Value are both strings, so a numeric or boolean setting must be parsed by the code
    /// that reads it; int.Parse throws FormatException on bad text.
    /// </summary>
    public class Settings
    {
        public Settings()
        {
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Maps a site to an alias GUID. Only the Site side has a navigation, so the alias is matched
    /// by value.
    /// </summary>
    public class SiteAlias
    {
        public SiteAlias()
        {
        }

        public Guid SiteGUID { get; set; }
        public Guid AliasGUID { get; set; }
        public virtual Site Site { get; set; }
    }

    /// <summary>
    /// Join of a site and an Image. Only the Image navigation is declared, so the site side is
    /// reached through SiteGUID alone.
    /// </summary>
    public class SiteImage
    {
        public SiteImage()
        {
        }

        public Guid SiteGUID { get; set; }
        public Guid ImageGUID { get; set; }
        public virtual Image Image { get; set; }
    }

    /// <summary>
    /// Links a site to a PolicyGroup. The site key is spelled SiteID here, where SiteAlias and
    /// SiteImage use SiteGUID, and only the PolicyGroup side has a navigation.
    /// </summary>
    public class SitePolicyGroup
    {
        public SitePolicyGroup()
        {
        }

        public Guid SiteID { get; set; }
        public Guid PolicyGroupID { get; set; }
        public virtual PolicyGroup PolicyGroup { get; set; }
    }

    public class Status
    {
        public Status()
        {
        }

        public short StatusID { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// A StoryBoard owns many StoryBoardVersion rows, and each version points back through
    /// StoryBoardGUID.
    /// </summary>
    public class StoryBoard
    {
        public StoryBoard()
        {
            StoryBoardVersions = new List<StoryBoardVersion>();
        }

        public Guid StoryBoardGUID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<StoryBoardVersion> StoryBoardVersions { get; set; }
    }

    public class StoryBoardVersion
    {
        public StoryBoardVersion()
        {
            DataTypeItems = new List<DataTypeItem>();
        }

        public Guid StoryBoardVersionGUID { get; set; }
        public Guid StoryBoardGUID { get; set; }
        /// <summary>
        /// All pages are held as one string with no structure enforced here, so any parsing is left
        /// to the code that reads it.
        /// </summary>
        public string Pages { get; set; }
        public short Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        /// <summary>
        /// Uses the same DataTypeItem type as TimeRecord.DataTypeItems, so items of that type hang
        /// under both versions and time records.
        /// </summary>
        public virtual ICollection<DataTypeItem> DataTypeItems { get; set; }
        public virtual StoryBoard StoryBoard { get; set; }
    }

    /// <summary>
    /// Lookup of system types by a short key, each owning a DataTypes collection.
    /// </summary>
    public class SystemType
    {
        public SystemType()
        {
            DataTypes = new List<DataType>();
        }

        public short SystemTypeID { get; set; }
        public string Description { get; set; }
        public virtual ICollection<DataType> DataTypes { get; set; }
    }
}

namespace garsaTra.EntityFramework.Entities
{
    /// <summary>
    /// The exporter also carries an importer side through Importer, ImporterDescription and
    /// ImporterMethod. The constructor seeds its three collections empty.
    /// </summary>
    public class AccountLinxExporter
    {
        public AccountLinxExporter()
        {
            this.AccountLinxExporterSettings = new List<AccountLinxExporterSettings>();
            this.AccountLinxExporterSupportData = new List<AccountLinxExporterSupportData>();
            AccountLinxEntityMergeIgnores = new List<AccountLinxEntityMergeIgnore>();
        }

        public Guid ExporterGUID { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string FileName { get; set; }
        public string Version { get; set; }
        public short Status { get; set; }
        public bool Active { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Icon and License are byte arrays, and a null array differs from an empty one, so readers
        /// should check for null before reading Length.
        /// </summary>
        public byte[] Icon { get; set; }
        public string HelpFile { get; set; }
        public byte[] License { get; set; }
        public string ExportMethod { get; set; }
        public string Abbreviation { get; set; }
        public string IconResourceFile { get; set; }
        public bool PreExportForm { get; set; }
        public string FileExtension { get; set; }
        public string FileExtFilter { get; set; }
        public bool OptionsForm { get; set; }
        public bool Seed { get; set; }
        public string XsltFile { get; set; }
        public string XsltParameter { get; set; }
        public bool Importer { get; set; }
        public string ImporterDescription { get; set; }
        public string ImporterMethod { get; set; }
        public virtual ICollection<AccountLinxExporterSettings> AccountLinxExporterSettings { get; set; }
        public virtual ICollection<AccountLinxExporterSupportData> AccountLinxExporterSupportData { get; set; }
        public virtual ICollection<AccountLinxEntityMergeIgnore> AccountLinxEntityMergeIgnores { get; set; }
    }

    /// <summary>
    /// Keyed by the string MitaToApplication and owns EmployeeApplications and SerialNumbers, both
    /// seeded empty.
    /// </summary>
    public class Application
    {
        public Application()
        {
            EmployeeApplications = new List<EmployeeApplication>();
            SerialNumbers = new List<SerialNumber>();
        }

        public string MitaToApplication { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Unlike SecurityOption.Mask, this long cannot be null, so a new Application reads 0 here
        /// until it is set.
        /// </summary>
        public long Mask { get; set; }
        public bool MobileModule { get; set; }
        public bool EnterpriseOnly { get; set; }
        public virtual ICollection<EmployeeApplication> EmployeeApplications { get; set; }
        public virtual ICollection<SerialNumber> SerialNumbers { get; set; }
    }

    /// <summary>
    /// Country lookup with a short key and the Address rows that refer to it.
    /// </summary>
    public class Country
    {
        public Country()
        {
            this.Address = new List<Address>();
        }

        public short CountryID { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public virtual ICollection<Address> Address { get; set; }
    }

    /// <summary>
    /// One stored image can be reached from five owner kinds: employees, equipment, sites,
    /// materials and vendors, each through its own join collection.
    /// </summary>
    public class Image
    {
        public Image()
        {
            EmployeeImages = new List<EmployeeImage>();
            this.EquipmentImage = new List<EquipmentImage>();
            this.SiteImage = new List<SiteImage>();
            MaterialImages = new List<MaterialImage>();
            VendorImages = new List<VendorImage>();
        }

        public Guid ImageGUID { get; set; }
        /// <summary>
        /// Raw bytes with no format or size field beside them, so any format has to be read from
        /// the bytes themselves.
        /// </summary>
        public byte[] EntityImage { get; set; }
        public DateTime CreatedDate { get; set; }
        public virtual ICollection<EmployeeImage> EmployeeImages { get; set; }
        public virtual ICollection<EquipmentImage> EquipmentImage { get; set; }
        public virtual ICollection<SiteImage> SiteImage { get; set; }
        public virtual ICollection<MaterialImage> MaterialImages { get; set; }
        public virtual ICollection<VendorImage> VendorImages { get; set; }
    }

    /// <summary>
    /// SerialNumber.Application holds the key of the related Application. The navigation to it is
    /// named MitaToApplication after that key.
    /// </summary>
    public class SerialNumber
    {
        /// <summary>
        /// Has nothing to seed, since SerialNumber owns no collection.
        /// </summary>
        public SerialNumber()
        {
        }

        public int Sequence { get; set; }
        public string ApplicationSerialNumber { get; set; }
        public string Application { get; set; }
        public short Users { get; set; }
        /// <summary>
        /// Stored as given; nothing in this class computes or checks it.
        /// </summary>
        public string Hash { get; set; }
        public DateTime CreatedDate { get; set; }
        public virtual Application MitaToApplication { get; set; }
    }

    /// <summary>
    /// Has a long key and a required ClockTypeID, whose ClockType navigation loads the matching
    /// type row.
    /// </summary>
    public class TempClocks
    {
        public TempClocks()
        {
        }

        public long TempClockID { get; set; }
        public DateTime IssuedDate { get; set; }
        public string SerialNumber { get; set; }
        public string ClockName { get; set; }
        public short ClockTypeID { get; set; }
        /// <summary>
        /// The same string type that Session.SessionGroupID uses.
        /// </summary>
        public string SessionGroupID { get; set; }
        public virtual ClockType ClockType { get; set; }
    }

    /// <summary>
    /// Shaped like TempClocks but for keytabs and with no type link. ActivityName is plain text,
    /// not an Activity key.
    /// </summary>
    public class TempKeytabs
    {
        public TempKeytabs()
        {
        }

        public long TempKeytabID { get; set; }
        public DateTime IssuedDate { get; set; }
        public string SerialNumber { get; set; }
        public string KeytabName { get; set; }
        public string ActivityName { get; set; }
    }

    /// <summary>
    /// Start and stop are kept in matching sets: site, activity, clock date, date and date type,
    /// all nullable, each with its own navigation such as StartSite and StopSite. Only
    /// EmployeeGuid, TimeRecordTypeId and a few flags and counters are required.
    /// </summary>
    public class TimeRecord
    {
        public TimeRecord()
        {
            DataTypeItems = new List<DataTypeItem>();
            this.RawEventsTimeRecord = new List<RawEventsTimeRecord>();
            this.TimeRecordEquipment = new List<TimeRecordEquipment>();
            this.TimeRecordOtherData = new List<TimeRecordOtherData>();
        }

        public Guid TimeRecordGuid { get; set; }
        /// <summary>
        /// Spelled TimeRecordTypeId here but TimeRecordTypeID on TimeRecordType.
        /// </summary>
        public short TimeRecordTypeId { get; set; }
        public DateTime? WorkDate { get; set; }
        public Guid EmployeeGuid { get; set; }
        public Guid? StartSiteGuid { get; set; }
        public Guid? StartActivityGuid { get; set; }
        public DateTime? StartClockDate { get; set; }
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// StartDateTypeId and StopDateTypeId both refer to TimeRecordDateType rows. That class
        /// keeps a separate collection for each, TimeRecordStartDate and TimeRecordStopDate.
        /// </summary>
        public short? StartDateTypeId { get; set; }
        public Guid? StopSiteGuid { get; set; }
        public Guid? StopActivityGuid { get; set; }
        public DateTime? StopClockDate { get; set; }
        public DateTime? StopDate { get; set; }
        public short? StopDateTypeId { get; set; }
        public string Comments { get; set; }
        public long Reconciled { get; set; }
        public short Status { get; set; }
        public DateTime? OrderDate { get; set; }
        /// <summary>
        /// Inside this class the simple name TimeSpan resolves to this int? property, so
        /// TimeSpan.FromMinutes(5) written here fails to compile; System.TimeSpan.FromMinutes(5)
        /// must be used instead.
        /// </summary>
        public int? TimeSpan { get; set; }
        public short TimeSpanMultiplier { get; set; }
        /// <summary>
        /// Regular, Ot1 and Ot2 are nullable decimals. In C#, 2.5m + null yields null, not 2.5, so
        /// code combining them must replace null first, for example with Regular ?? 0.
        /// </summary>
        public decimal? Regular { get; set; }
        public decimal? Ot1 { get; set; }
        public decimal? Ot2 { get; set; }
        public long PolicyStatus { get; set; }
        public bool Exported { get; set; }
        public Guid? TransferSessionGuid { get; set; }
        /// <summary>
        /// Separate from the start and stop pairs, and no navigation is declared for either.
        /// </summary>
        public Guid? ActivityGuid { get; set; }
        public Guid? SiteGuid { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid? CreatedByGuid { get; set; }
        public short? CreatedDeviceTypeId { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGuid { get; set; }
        public short? ModifiedDeviceTypeId { get; set; }
        public string ModifiedDeviceName { get; set; }
        public Guid? ShiftGuid { get; set; }
        public Guid? PayCodeGuid { get; set; }
        /// <summary>
        /// These flags are independent auto-properties, so assigning ShiftGuid or PayCodeGuid does
        /// not change them; code that changes a GUID must set its flag itself.
        /// </summary>
        public bool ShiftGuidManuallyChanged { get; set; }
        public bool PayCodeGuidManuallyChanged { get; set; }
        public virtual ICollection<DataTypeItem> DataTypeItems { get; set; }
        public virtual Activity StartActivity { get; set; }
        public virtual Activity StopActivity { get; set; }
        public virtual EmailerSessionHistory EmailerSessionHistory { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual ICollection<RawEventsTimeRecord> RawEventsTimeRecord { get; set; }
        public virtual Site StartSite { get; set; }
        public virtual Site StopSite { get; set; }
        public virtual TimeRecordDateType TimeRecordStartDateType { get; set; }
        public virtual TimeRecordDateType TimeRecordStopDateType { get; set; }
        public virtual TimeRecordType TimeRecordType { get; set; }
        public virtual ICollection<TimeRecordEquipment> TimeRecordEquipment { get; set; }
        public virtual ICollection<TimeRecordOtherData> TimeRecordOtherData { get; set; }
        public virtual Shift Shift { get; set; }
        public virtual PayCode PayCode { get; set; }
    }

    /// <summary>
    /// Date type lookup. Records that use it as a start date type and those that use it as a stop
    /// date type are kept in two separate collections.
    /// </summary>
    public class TimeRecordDateType
    {
        public TimeRecordDateType()
        {
            TimeRecordStartDate = new List<TimeRecord>();
            TimeRecordStopDate = new List<TimeRecord>();
        }

        public short DateTypeID { get; set; }
        public string Description { get; set; }
        public virtual ICollection<TimeRecord> TimeRecordStartDate { get; set; }
        public virtual ICollection<TimeRecord> TimeRecordStopDate { get; set; }
    }

    /// <summary>
    /// Links one time record to one piece of equipment under a TimeRecordOtherDataType, with a
    /// navigation to each of the three.
    /// </summary>
    public class TimeRecordEquipment
    {
        public TimeRecordEquipment()
        {
        }

        public Guid TimeRecordGUID { get; set; }
        public short TimeRecordOtherDataTypeID { get; set; }
        public Guid EquipmentGUID { get; set; }
        public virtual Equipment Equipment { get; set; }
        public virtual TimeRecord TimeRecord { get; set; }
        public virtual TimeRecordOtherDataType TimeRecordOtherDataType { get; set; }
    }

    /// <summary>
    /// Extra data for a TimeRecord, tagged by TimeRecordOtherDataTypeID. Latitude and Longitude are
    /// nullable and set independently, so one can be present without the other.
    /// </summary>
    public class TimeRecordOtherData
    {
        public TimeRecordOtherData()
        {
        }

        public Guid TimeRecordGUID { get; set; }
        public short TimeRecordOtherDataTypeID { get; set; }
        public string OtherData { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public bool HasBlobs { get; set; }
        public virtual TimeRecord TimeRecord { get; set; }
        public virtual TimeRecordOtherDataType TimeRecordOtherDataType { get; set; }
    }

    /// <summary>
    /// Type lookup shared by TimeRecordEquipment and TimeRecordOtherData rows, with a collection
    /// for each.
    /// </summary>
    public class TimeRecordOtherDataType
    {
        public TimeRecordOtherDataType()
        {
            this.TimeRecordEquipment = new List<TimeRecordEquipment>();
            this.TimeRecordOtherData = new List<TimeRecordOtherData>();
        }

        public short TimeRecordOtherDataTypeID { get; set; }
        public string Description { get; set; }
        public virtual ICollection<TimeRecordEquipment> TimeRecordEquipment { get; set; }
        public virtual ICollection<TimeRecordOtherData> TimeRecordOtherData { get; set; }
    }

    /// <summary>
    /// A TimeRecordType owns the time records that carry its ID and holds the
    /// IncludeInAutoLunchRollUp flag.
    /// </summary>
    public class TimeRecordType
    {
        public TimeRecordType()
        {
            this.TimeRecord = new List<TimeRecord>();
        }

        public short TimeRecordTypeID { get; set; }
        public string Description { get; set; }
        public bool IncludeInAutoLunchRollUp { get; set; }
        public virtual ICollection<TimeRecord> TimeRecord { get; set; }
    }

    /// <summary>
    /// Defines one user-defined field: its entity type, object type, optional validation type,
    /// optional RegEx, group and display settings. It also has ten collections of per-entity data
    /// rows and values, all seeded empty by the constructor.
    /// </summary>
    public class UDF
    {
        public UDF()
        {
            this.UDFActivityData = new List<UDFActivityData>();
            this.UDFEmployeeData = new List<UDFEmployeeData>();
            this.UDFEquipmentData = new List<UDFEquipmentData>();
            this.UDFExpenseData = new List<UDFExpenseData>();
            this.UDFMaterialData = new List<UDFMaterialData>();
            this.UDFSiteData = new List<UDFSiteData>();
            this.UDFValues = new List<UDFValues>();
            this.UDFVendorData = new List<UDFVendorData>();
            this.UDFPayCodeData = new List<UDFPayCodeData>();
            this.UDFExpenseTypeData = new List<UDFExpenseTypeData>();
        }

        public Guid UDFGUID { get; set; }
        public int UDFEntityTypeID { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public int UDFObjectTypeID { get; set; }
        /// <summary>
        /// UDFValidationTypeID and RegExGUID may be null, while UDFObjectTypeID and UDFEntityTypeID
        /// always hold an int.
        /// </summary>
        public int? UDFValidationTypeID { get; set; }
        public Guid? RegExGUID { get; set; }
        public Guid UDFGroupGUID { get; set; }
        public bool Visible { get; set; }
        public bool Display { get; set; }
        public int DisplayOrder { get; set; }
        public string DefaultData { get; set; }
        public string HeaderText { get; set; }
        public string FooterText { get; set; }
        public string PivotName { get; set; }
        public short ALXRequired { get; set; }
        public DateTime CreatedDate { get; set; }
        public virtual RegEx RegEx { get; set; }
        public virtual UDFEntityType UDFEntityType { get; set; }
        public virtual UDFGroup UDFGroup { get; set; }
        public virtual UDFObjectType UDFObjectType { get; set; }
        public virtual UDFValidationType UDFValidationType { get; set; }
        public virtual ICollection<UDFActivityData> UDFActivityData { get; set; }
        public virtual ICollection<UDFEmployeeData> UDFEmployeeData { get; set; }
        public virtual ICollection<UDFEquipmentData> UDFEquipmentData { get; set; }
        public virtual ICollection<UDFExpenseData> UDFExpenseData { get; set; }
        public virtual ICollection<UDFMaterialData> UDFMaterialData { get; set; }
        public virtual ICollection<UDFSiteData> UDFSiteData { get; set; }
        public virtual ICollection<UDFValues> UDFValues { get; set; }
        public virtual ICollection<UDFVendorData> UDFVendorData { get; set; }
        public virtual ICollection<UDFPayCodeData> UDFPayCodeData { get; set; }
        public virtual ICollection<UDFExpenseTypeData> UDFExpenseTypeData { get; set; }
    }

    /// <summary>
    /// Holds one UDF's value for one Activity and is the only class here that implements
    /// IgarsaTraEntity. It stores its own UDFEntityTypeID rather than reading it through UDF.
    /// </summary>
    public class UDFActivityData : IgarsaTraEntity
    {
        public UDFActivityData()
        {
        }

        public Guid UDFGUID { get; set; }
        public Guid ActivityGUID { get; set; }
        /// <summary>
        /// A nullable link to a UDFValues row sits beside the free-text Data string. Nothing here
        /// ties the two together, so a row may carry either, both or neither.
        /// </summary>
        public Guid? UDFValuesGUID { get; set; }
        public string Data { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// CreatedDate is required, while ModifiedDate stays null until something sets it.
        /// </summary>
        public DateTime? ModifiedDate { get; set; }
        public int UDFEntityTypeID { get; set; }
        public virtual Activity Activity { get; set; }
        public virtual UDF UDF { get; set; }
        public virtual UDFValues UDFValues { get; set; }
    }
}
