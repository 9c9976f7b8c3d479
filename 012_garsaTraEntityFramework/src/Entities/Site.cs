/*
 * A site with an address, audit fields, aliases, budgets, item usages and user-defined field
 * values. GetUDFData and UDFData both read the UDFSiteData collection: the first looks up one
 * value as a string, the second exposes the whole collection as an untyped queryable.
 * IDDisplayName combines Name and SiteNumber through the shared display helpers, as Employee does.
 * Budgets and ItemUsages point back here, and BudgetItem uses a budget's SiteGUID to select time
 * records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Common;


namespace garsaTra.EntityFramework.Entities
{
    public class Site : IUDFEntityData, IEntityStatus, IDisplayIDName
    {
        /// <summary>
        /// Gets the UDF Data for a particular UDF
        /// </summary>
        /// <param name="UDFGUID">GUID of the UDF</param>
        public String GetUDFData(Guid? UDFGUID)
        {
            // Takes the first entry whose UDFGUID matches, so later duplicates are ignored. When
            // no entry matches, or the match has null Data, the method returns String.Empty rather
            // than null.
            UDFSiteData UDFdata = this.UDFSiteData.Where(u => u.UDFGUID == UDFGUID).FirstOrDefault();
            if (UDFdata != null && UDFdata.Data != null)
            {
                return UDFdata.Data;
            }
            return String.Empty;
        }

        /// <summary>
        /// Wraps the collection as it stands on this instance, so queries against it run in memory
        /// over the loaded entries.
        /// </summary>
        public System.Linq.IQueryable UDFData
        {
            get
            {
                return this.UDFSiteData.AsQueryable();
            }
        }

        public string IDDisplayName
        {
            get
            {
                // Recomputed on every read from Name and SiteNumber. The ID display setting is
                // requested with false.
                return CommonMethods.IDDisplayHelper(this.Name, this.SiteNumber, EntityDisplayNames.IDDisplaySetting(false)); 
            }
        }

        /// <summary>
        /// AllAliases is the only collection left null on a new instance; all the others start as
        /// empty lists.
        /// </summary>
        public Site()
        {
            this.Budgets = new List<Budget>();
            this.CustomRateAndPrices = new List<CustomRateAndPrice>();
            this.Equipment = new List<Equipment>();
            this.Expense = new List<Expense>();
            this.ItemUsages = new List<ItemUsage>();
            this.SiteAlias = new List<SiteAlias>();
            this.TimeRecord = new List<TimeRecord>();
            this.TimeRecord1 = new List<TimeRecord>();
            this.UDFSiteData = new List<UDFSiteData>();
            this.SiteActivityHierarchies = new List<LocationCostCodeHierarchy>();
        }

        public Guid SiteGUID { get; set; }
        public string HolderType { get; set; }
        public string Name { get; set; }
        public string SiteNumber { get; set; }
        public Guid? AddressGUID { get; set; }
        public string ContactName { get; set; }
        public short Status { get; set; }
        public string Notes { get; set; }
        public DateTime CreatedDate { get; set; }
        public string OtherData { get; set; }
        public decimal Cost { get; set; }
        public bool? Certified { get; set; }
        public Guid? CreatedByGUID { get; set; }
        public short? CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public Guid? ModifiedByGUID { get; set; }
        public short? ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public bool FollowsDST { get; set; }
        public bool AlwaysIncludeInGroups { get; set; }
        public virtual ICollection<Budget> Budgets { get; set; }
        public virtual ICollection<CustomRateAndPrice> CustomRateAndPrices { get; set; }
        public virtual Address Address { get; set; }
        public virtual ICollection<Equipment> Equipment { get; set; }
        public virtual ICollection<Expense> Expense { get; set; }
        public virtual ICollection<ItemUsage> ItemUsages { get; set; }
        public virtual ICollection<SiteAlias> SiteAlias { get; set; }
        /// <summary>
        /// TimeRecord and TimeRecord1 are two separate navigations of the same entity type, each
        /// for a different relationship to this site.
        /// </summary>
        public virtual ICollection<TimeRecord> TimeRecord { get; set; }
        public virtual ICollection<TimeRecord> TimeRecord1 { get; set; }
        public virtual ICollection<UDFSiteData> UDFSiteData { get; set; }
        public virtual ICollection<LocationCostCodeHierarchy> SiteActivityHierarchies { get; set; }
        public virtual ICollection<ViewSiteAlias> AllAliases { get; set; }
    }
}
