/*
 * Entity for an activity: its own columns, three computed display strings, and navigation
 * collections to every related record type. The constructor fills each collection with an empty
 * list, so a new activity can have related items added without null checks. The single
 * ActivityType reference is the only navigation member the constructor leaves unset. The display
 * strings are read-only and computed from ActivityNumber and Description each time they are read.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Common;

namespace garsaTra.EntityFramework.Entities
{
    public class Activity : IEntityStatus, IDisplayIDName, IgarsaTraEntity
    {
        /// <summary>
        /// With ActivityNumber "A1" and Description "Dig" this gives "A1 - Dig"; a null part
        /// becomes an empty string, so a missing number yields " - Dig".
        /// </summary>
        public string ActivityNumberBeforeDescription => $"{ActivityNumber} - {Description}";

        /// <summary>
        /// Same parts in reverse order, so "A1" and "Dig" give "Dig - A1".
        /// </summary>
        public string ActivityNumberAfterDescription => $"{Description} - {ActivityNumber}";

        /// <summary>
        /// Order and format come from CommonMethods.IDDisplayHelper, given description, number and
        /// the setting that EntityDisplayNames.IDDisplaySetting returns for false.
        /// </summary>
        public string IDDisplayName => CommonMethods.IDDisplayHelper(Description, ActivityNumber, EntityDisplayNames.IDDisplaySetting(false));

        public Activity()
        {
            this.BudgetItems = new List<BudgetItem>();
            this.CustomRateAndPrices = new List<CustomRateAndPrice>();
            this.ActivityAlias = new List<ActivityAlias>();
            this.DeviceHolderActivity = new List<DeviceHolderActivity>();
            this.RawEventsTimeRecord = new List<RawEventsTimeRecord>();
            // Two separate TimeRecord collections are kept because a time record can refer to this
            // activity through two different relationships.
            this.TimeRecordStartActivity = new List<TimeRecord>();
            this.TimeRecordStopActivity = new List<TimeRecord>();
            this.UDFActivityData = new List<UDFActivityData>();
            this.VKDGroupActivity = new List<VKDGroupActivity>();
            this.SiteActivityHierarchies = new List<LocationCostCodeHierarchy>();
        }

        public Guid ActivityGUID { get; set; }
        public string ActivityNumber { get; set; }
        public string Description { get; set; }
        public short ActivityTypeID { get; set; }
        public string Notes { get; set; }
        public short Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public int Color { get; set; }
        public decimal Cost { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public bool AlwaysIncludeInGroups { get; set; }

        /// <summary>
        /// Navigation members are virtual, which lets Entity Framework proxies load them lazily on
        /// first access.
        /// </summary>
        public virtual ICollection<BudgetItem> BudgetItems { get; set; }
        public virtual ICollection<CustomRateAndPrice> CustomRateAndPrices { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned or loaded.
        /// </summary>
        public virtual ActivityType ActivityType { get; set; }
        public virtual ICollection<ActivityAlias> ActivityAlias { get; set; }
        public virtual ICollection<DeviceHolderActivity> DeviceHolderActivity { get; set; }
        public virtual ICollection<RawEventsTimeRecord> RawEventsTimeRecord { get; set; }
        public virtual ICollection<TimeRecord> TimeRecordStartActivity { get; set; }
        public virtual ICollection<TimeRecord> TimeRecordStopActivity { get; set; }
        public virtual ICollection<UDFActivityData> UDFActivityData { get; set; }
        public virtual ICollection<VKDGroupActivity> VKDGroupActivity { get; set; }
        public virtual ICollection<LocationCostCodeHierarchy> SiteActivityHierarchies { get; set; }
    }
}
