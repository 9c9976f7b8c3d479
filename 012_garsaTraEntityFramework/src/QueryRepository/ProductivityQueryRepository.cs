/*
 * Serves budget-tracking screens and a device XML exchange from one repository over a data
 * context. The budget part builds display rows for labor and material budget items. Labor hours
 * are summed from status-1 time records inside the budget's date window and site, and material
 * usage is summed from item usages. Each total is divided by the budgeted quantity to give
 * performance to budget. The exchange part first marks budget items with newer usage as modified,
 * then writes budgets, budget items, materials and units of measure as dataItems XML. It also
 * reads device XML back into entities, attaching unbudgeted item usages to a matching budget
 * before saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using garsaTra.DataLayer;
using garsaTra.EntityFramework;
using garsaTra.Common;
using CollectorType = garsaTra.Common.CollectorType;
using garsaTra.EntityFramework.Entities;
using Activity = garsaTra.EntityFramework.Entities.Activity;
using Employee = garsaTra.EntityFramework.Entities.Employee;
using TimeRecord = garsaTra.EntityFramework.Entities.TimeRecord;
using garsaTra.EntityFramework.CustomEntities;
using System.Data.Entity;
using garsaTra.EntityFramework.Common;
using garsaTra.Common.ExtensionMethods;
using garsaTra.Logging;
using EntityFramework.Extensions;
using System.Xml;
using System.Diagnostics;
using garsaTra.EntityFramework.Context;
using System.Xml.XPath;
using System.Xml.Linq;
using garsaTra.AddIns;

namespace garsaTra.EntityFramework.QueryRepository
{
    /// <summary>
    /// Combines budget display calculations with XML collection and processing over the context
    /// handed to the base repository.
    /// </summary>
    public class ProductivityQueryRepository : GenericQueryRepository, IXmlEntity
    {
        /// <summary>
        /// Identifies the data types this repository handles; XmlGetDataTypeItems filters DataType
        /// rows by it, and it is passed to every RalsaTixHelper call.
        /// </summary>
        internal static readonly Guid DataTypeProcessorGUID = new Guid("F4D597AD-86A6-4210-BEA3-4A9EBFB5D56D");

        /// <summary>
        /// Creates its own GarsaTraContext for this repository.
        /// </summary>
        public ProductivityQueryRepository()
            : base(new GarsaTraContext())
        {
        }

        /// <summary>
        /// Lets the caller supply the context that all queries and saves in this class run against.
        /// </summary>
        public ProductivityQueryRepository(AgarsaTraContext Context)
            : base(Context)
        {}
        
        #region Budget Labor

        /// <summary>
        /// Calculates Totals used for display at the control level
        /// </summary>
        /// <param name="bli"></param>
        private void CalculateDisplayTotals(BudgetLaborItem bli)
        {
            // Totals must be computed first, because the performance ratio divides the TotalHours
            // that CalculateLaborTotals sets.
            CalculateLaborTotals(bli);
            CalculateLaborPerformanceToBudget(bli);
        }
        

        /// <summary>
        /// Add a BudgetItem that does not exist to the context but not the database
        /// </summary>
        /// <param name="ActivityGUID"></param>
        /// <param name="budget"></param>
        /// <returns></returns>
        public BudgetLaborItem AddNewBudgetLaborItem(Guid ActivityGUID, Budget budget)        
        {
            // The budget item is created through the repository but not saved here, so it only
            // reaches the database on a later Save.
            BudgetItem bi = CreateNewEntity<BudgetItem>();
            bi.ActivityGUID = ActivityGUID;
            bi.BudgetGUID = budget.BudgetGUID;
            bi.CreatedByGUID = UserContext.LoggedInUser;
            // Loading the Activity onto the item lets callers read activity data from BudgetItem
            // without another lookup.
            bi.Activity = GetById<Activity>(ActivityGUID);

            // Description and number come from two separate Activity queries; both are null when
            // no activity matches the GUID.
            var tmp =
                new BudgetLaborItem()
                {
                    ActivityGUID = bi.ActivityGUID
                    , ActivityDescription = GetAll<Activity>(b => b.ActivityGUID == ActivityGUID).Select(s => s.Description).FirstOrDefault()
                    , ActivityNumber = GetAll<Activity>(b => b.ActivityGUID == ActivityGUID).Select(s => s.ActivityNumber).FirstOrDefault()
                    , LaborDetails = GetLaborDetails(ActivityGUID, budget),
                    NewItem = false
                    , BudgetItem = bi
                }
                ;
            // Fills TotalHours and, when the budget item has a non-zero quantity,
            // PerformanceToBudget before the row is returned.
            CalculateDisplayTotals(tmp);
            return tmp;
        }

        /// <summary>
        /// Returns one detail row per time record for the activity whose start and stop fall inside
        /// the budget window and whose site matches the budget. Only records with status 1 are
        /// included. Each row is left-joined to its employee, so a record with no matching employee
        /// still appears with a null Employee.
        /// </summary>
        public List<BudgetLaborItemDetail> GetLaborDetails(Guid ActivityGUID, Budget budget)
        {
            DateTime budgetStartDate;            
            // Compares the string forms against the default DateTime, so an unset start date is
            // replaced by the current time. With no start date set, only records starting from now
            // onward can qualify.
            if (budget.StartDate.ToString() == DateTime.Parse("0001-01-01 00:00:00").ToString())
            {
                budgetStartDate = DateTime.Now;
            }
            else
            {
                budgetStartDate = budget.StartDate;
            }            

            // An open budget (null EndDate) uses the current time as its end. RegHours falls back
            // to TimeSpan divided by 60 when Regular is null, so a TimeSpan of 90 gives 1.5 hours;
            // it becomes 0 when both are null. Missing overtime values count as 0.
            return (GetAll<TimeRecord>(tt => tt.StartDate >= budgetStartDate && tt.StopDate <= (budget.EndDate ?? DateTime.Now) && tt.SiteGuid == budget.SiteGUID && tt.Status == 1 && tt.ActivityGuid == ActivityGUID)                    
                    .GroupJoin(GetAll<Employee>(), time => time.EmployeeGuid, empName => empName.EmployeeGUID, (time, empTmp) => new { time, empTmp })
                    .SelectMany(e => e.empTmp.DefaultIfEmpty(),
                    (e, employeeName)
                    => new BudgetLaborItemDetail
                    {
                        ActiviyGUID = e.time.ActivityGuid
                        , Employee = employeeName
                        , OrderDate = e.time.OrderDate
                        , RegHours = e.time.Regular == null ? (decimal?)(e.time.TimeSpan == null ? 0 : e.time.TimeSpan / 60) : e.time.Regular
                        , OT1Hours = e.time.Ot1 ?? 0
                        , OT2Hours = e.time.Ot2 ?? 0
                    })).ToList();
        }
        
        /// <summary>
        /// Sums regular plus both overtime hours across LaborDetails. Rows from GetLaborDetails
        /// share one ActivityGUID and so form one group. With no details, FirstOrDefault leaves the
        /// default value.
        /// </summary>
        public void CalculateLaborTotals(BudgetLaborItem budgetLaborItem)
        {
            budgetLaborItem.TotalHours =
            (
                from l in budgetLaborItem.LaborDetails
                group l by new { l.ActiviyGUID } into g
                select g.Sum(s => s.RegHours + s.OT1Hours + s.OT2Hours)
            ).FirstOrDefault();
        }

        /// <summary>
        /// Leaves PerformanceToBudget unchanged when there is no budget item or its quantity is
        /// zero.
        /// </summary>
        public void CalculateLaborPerformanceToBudget(BudgetLaborItem budgetLaborItem)
        {
            if (budgetLaborItem.BudgetItem != null)
            {
                if (budgetLaborItem.BudgetItem.Quantity != Decimal.Zero)
                {
                    // TotalHours divided by budgeted quantity, for example 30 hours against a
                    // quantity of 40 gives 0.75.
                    budgetLaborItem.PerformanceToBudget = ((budgetLaborItem.TotalHours) / (budgetLaborItem.BudgetItem.Quantity == Decimal.Zero ? Decimal.One : budgetLaborItem.BudgetItem.Quantity));
                }
            }
        }

        #endregion


        #region Budget Materials and Equipment

        /// <summary>
        /// Same ratio for materials: QuantityUsed of 12 against a budgeted 16 gives 0.75. A missing
        /// QuantityUsed counts as zero, and a zero or absent budget item leaves the value
        /// untouched.
        /// </summary>
        public void CalculateMaterialPerformanceToBudget(BudgetMaterialItem budgetMaterialItem)
        {
            if (budgetMaterialItem.BudgetItem != null && budgetMaterialItem.BudgetItem.Quantity != Decimal.Zero)
            {
                budgetMaterialItem.PerformanceToBudget = ((budgetMaterialItem.QuantityUsed ?? Decimal.Zero) / (budgetMaterialItem.BudgetItem.Quantity == Decimal.Zero ? Decimal.One : budgetMaterialItem.BudgetItem.Quantity));
            }
        }
        
        /// <summary>
        /// Returns a collections of materials used on the budget and any records that currently exist on the collector
        /// from the user
        /// </summary>
        /// <param name="budget"></param>
        /// <returns></returns>
        public BindingList<BudgetMaterialItem> GetMaterialRecordsSummary(Budget budget)
        {
            // Left-joins every material budget item of the budget, including unsaved local ones,
            // to usage totals summed per material over the budget's item usages. A budget item
            // with no usage gets null QuantityUsed and null performance. A zero budgeted quantity
            // divides by one, so 12 used gives 12. Such items are flagged NewItem, which matches
            // the zero-quantity items created from usage elsewhere in this class.
            return new BindingList<BudgetMaterialItem>(
                (GetAllIncludingLocal<BudgetItem>(bb => bb.BudgetGUID == budget.BudgetGUID && bb.MaterialGUID != null)
                .GroupJoin(
                    (from used in
                         GetAllIncludingLocal<ItemUsage>(bb => (bb.BudgetGUID != null ? bb.BudgetGUID == budget.BudgetGUID : false))
                             group used by new { used.MaterialGUID, used.Material } into g
                             select new { MaterialGUID = g.Key.MaterialGUID, QtyUsed = g.Sum(s=>s.QtyUsed), Material = g.Key.Material}).AsEnumerable()
                             , bi => bi.MaterialGUID == null? Guid.Empty : bi.MaterialGUID
                             , use => use.MaterialGUID
                             , (bi, tmp) => new { bi, tmp }
                             ).SelectMany(s => s.tmp.DefaultIfEmpty(), (a, usage) =>
                                    new BudgetMaterialItem
                                    {
                                        BudgetItem = a.bi,
                                        Name = a.bi.Name,
                                        MaterialNumber = a.bi.Material.MaterialNumber,
                                        Description = a.bi.Description,
                                        Category = a.bi.Material.Categories == null ? "" : a.bi.Material.Categories.Description,
                                        UnitOfMeasure = a.bi.UOM,
                                        QuantityUsed = usage == null ? (decimal?)null : usage.QtyUsed,
                                        PerformanceToBudget = a.bi== null ? (decimal?)null :( usage == null ? (decimal?)null : usage.QtyUsed/(a.bi.Quantity == Decimal.Zero ? Decimal.One : a.bi.Quantity)),
                                        NewItem = a.bi.Quantity == Decimal.Zero ? true : false,
                                        MaterialGUID = a.bi.MaterialGUID == null ? Guid.Empty : (Guid)a.bi.MaterialGUID
                                    })).ToList());
        }                

        /// <summary>
        /// Add a material item not on the budget, and added during the job process
        /// </summary>
        /// <param name="material"></param>
        /// <param name="QtyUsed"></param>
        /// <param name="budget"></param>
        /// <returns></returns>
        public BudgetMaterialItem AddNewBudgetMaterialItem(Material material, decimal QtyUsed, Budget budget, ItemUsage iu = null, bool CreateBudgetItem = true)        
        {
            // Looks for an existing budget item for this material on this budget, unsaved local
            // ones included, so a second call does not add a duplicate.
            BudgetItem bi = null;

            bi = GetAllIncludingLocal<BudgetItem>(b => (b.MaterialGUID == material.MaterialGUID) && (b.BudgetGUID == budget.BudgetGUID)).FirstOrDefault();

            // With CreateBudgetItem false and no existing item, bi stays null and the row is
            // returned without a budget item.
            if (CreateBudgetItem && bi == null)
            {
                bi = CreateNewEntity<BudgetItem>();
                bi.BudgetGUID = budget.BudgetGUID;
                bi.MaterialGUID = material.MaterialGUID;
                bi.CreatedByGUID = UserContext.LoggedInUser;
                bi.Material = material;
                // A zero quantity marks the item as unbudgeted material added during the job; its
                // cost is taken from the material, or zero when the material has none.
                bi.Quantity = decimal.Zero;
                bi.Cost = bi.Material.Cost ?? decimal.Zero;
            }

            // PerformanceToBudget is zero without a budget item and divides by one when the
            // budgeted quantity is zero. The material must have a UOM, since its description is
            // read directly. Without an ItemUsage, ReportedDate and ItemUsageGUID take MinValue
            // and Empty.
            return new BudgetMaterialItem
            {
                BudgetItem = bi,
                Name = material.Name,
                MaterialNumber = material.MaterialNumber,
                Description = material.Description,
                Category = material.Categories == null ? "" : material.Categories.Description,
                UnitOfMeasure = material.UOM.Description,
                QuantityUsed = QtyUsed,
                PerformanceToBudget = (bi == null ? Decimal.Zero : QtyUsed / (bi.Quantity == Decimal.Zero ? Decimal.One : bi.Quantity))
                , NewItem = false
                , MaterialGUID = material.MaterialGUID
                ,ReportedDate = iu == null? DateTime.MinValue : iu.ReportedDate
                ,ItemUsageGUID = iu == null? Guid.Empty : iu.ItemUsageGUID
                                
            };
        }

        /// <summary>
        /// Update the material usage total after a user adds or modifies item usages
        /// </summary>
        /// <param name="itemUsage"></param>
        /// <param name="budgetMaterialEquipmentItem"></param>
        public void UpdateMaterialUsageTotal(ItemUsage itemUsage, BudgetMaterialItem budgetMaterialEquipmentItem)
        {
            BudgetMaterialItem bm = null;

            // When an itemUsage is given, its detail row must already be in MaterialDetails; First
            // throws if no row has its ItemUsageGUID.
            if (itemUsage != null)
            {
                bm = budgetMaterialEquipmentItem.MaterialDetails.
                    Where(b => b.ItemUsageGUID == itemUsage.ItemUsageGUID).First<BudgetMaterialItem>();
            }
             
            if (bm != null)
            {
                // Copies the edited quantity into the matching detail row before the total is
                // recomputed.
                bm.QuantityUsed = itemUsage.QtyUsed;
            }

            // Detail rows built by AddBudgetItemUsageToColleciton and GetMaterialUsageRecords do
            // not set MaterialGUID, so they fall into a single group and this sums every detail
            // row. With no details the total is the default value.
            budgetMaterialEquipmentItem.QuantityUsed = 
               (from m in budgetMaterialEquipmentItem.MaterialDetails
                group m by new { m.MaterialGUID } into g
                  select g.Sum(s=>s.QuantityUsed)
                ).FirstOrDefault();
            
            // Requires BudgetItem to be set; a zero budgeted quantity divides by one.
            budgetMaterialEquipmentItem.PerformanceToBudget = (budgetMaterialEquipmentItem.QuantityUsed / (budgetMaterialEquipmentItem.BudgetItem.Quantity == Decimal.Zero ? Decimal.One : budgetMaterialEquipmentItem.BudgetItem.Quantity));
        }

        public BudgetMaterialItem AddBudgetItemUsageToColleciton(ItemUsage itemUsage, BudgetMaterialItem budgetMaterialEquipmentItem, bool LastNameFirst)
        {
            // The display name comes from the employee who created the usage, or is empty when no
            // employee has that GUID.
            var employee = GetById<Employee>(itemUsage.CreatedByGUID);
            string me = String.Empty;
            me = employee == null? "": 
                StringManipulation.GenerateEmployeeDisplayName(LastNameFirst
                , employee.Prefix
                , employee.FirstName
                , employee.MiddleName
                , employee.LastName
                , employee.Suffix);
                

            // Builds a detail row that carries the ItemUsageGUID, which UpdateMaterialUsageTotal
            // later uses to find the row again.
            var bm = new BudgetMaterialItem{
                  ReportedDate = itemUsage.ReportedDate
                ,EmployeeName =me
                , QuantityUsed = itemUsage.QtyUsed
                , UnitOfMeasure = itemUsage.Material == null?  null: itemUsage.Material.UOM.Description
                , MaterialNumber = itemUsage.Material == null? String.Empty : itemUsage.Material.MaterialNumber
                , Note = itemUsage.Note
                ,ItemUsageGUID = itemUsage.ItemUsageGUID};

            // Appends to the parent's MaterialDetails and also returns the new row so the caller
            // can bind or edit it.
            budgetMaterialEquipmentItem.MaterialDetails.Add(bm);
            return bm;
        }

        /// <summary>
        /// Gets items used based on the budget GUID
        /// </summary>
        /// <param name="MaterialGUID"></param>
        /// <param name="budget"></param>
        /// <returns></returns>
        public BindingList<BudgetMaterialItem> GetMaterialUsageRecords(Guid MaterialGUID, Budget budget, bool LastNameFirst)
        {
            // Returns usage rows for one material on one budget, including unsaved local usages.
            // Each usage is left-joined to the budget's items for that material and then to the
            // creating employee. Only usage and employee fields are copied into the row, so the
            // joined budget item does not appear in the output.
            return new BindingList<BudgetMaterialItem>(
                                  (GetAllIncludingLocal<ItemUsage>(b => b.BudgetGUID == budget.BudgetGUID && b.MaterialGUID == MaterialGUID)
                                       .GroupJoin(GetAllIncludingLocal<BudgetItem>(uu=> uu.BudgetGUID == budget.BudgetGUID),
                                       u => u.MaterialGUID,
                                       bi2 => bi2.MaterialGUID,
                                       (u, tmp) => new {u, tmp})
                                       .SelectMany(a=> a.tmp.DefaultIfEmpty(), (a,bi) => new {a,bi})
                                       .GroupJoin(GetAll<Employee>(), 
                                       a => a.a.u.CreatedByGUID,
                                       emp => emp.EmployeeGUID, 
                                       (a, tmpEmp) => new {a, tmpEmp})
                                       .SelectMany(a => a.tmpEmp.DefaultIfEmpty(),                                        
                                       (a, employee) => new BudgetMaterialItem
                             {
                                 ReportedDate = a.a.a.u.ReportedDate                                 
                                 , EmployeeName = employee == null? null : employee.IDDisplayName(LastNameFirst)
                                 , QuantityUsed = a.a.a.u.QtyUsed
                                 , UnitOfMeasure = a.a.a.u.Material == null? null : a.a.a.u.Material.UOM.Description
                                 , MaterialNumber = a.a.a.u.Material == null? String.Empty : a.a.a.u.Material.MaterialNumber
                                 , Note = a.a.a.u.Note
                                 ,ItemUsageGUID = a.a.a.u.ItemUsageGUID
                             })).ToList());
        }
        
        /// <summary>
        /// Gets items used on the site
        /// </summary>
        /// <param name="SiteGUID"></param>
        /// <returns></returns>
        public BindingList<BudgetMaterialItem> GetItemUsageRecords(Guid SiteGUID)
        {
            // Selects usages recorded on the site either directly or through a budget on that
            // site. ToList runs that query before the employee join, so the join happens in
            // memory. Only employees with status 1 are joined, so other creators give an empty
            // EmployeeName. Each usage must have a Material with a UOM, since those fields are
            // read without a null check.
            return new BindingList<BudgetMaterialItem>(
                                  (GetAll<ItemUsage>(iu => iu.SiteGUID == SiteGUID
                                           || ((iu.BudgetGUID != null) && (iu.Budget.SiteGUID == SiteGUID))).ToList()
                                       .GroupJoin(GetAll<Employee>(b=>b.Status == 1),
                                       iu => iu.CreatedByGUID,
                                       emp => emp.EmployeeGUID,
                                       (iu, tmp) => new { iu, tmp })
                                       .SelectMany(a => a.tmp.DefaultIfEmpty(),
                                       (a, employee) => new BudgetMaterialItem
                                       {
                                           BudgetItem = null
                                           ,
                                           Name = a.iu.Material.Name
                                           ,
                                           MaterialNumber = a.iu.Material.MaterialNumber
                                           ,
                                           Description = a.iu.Material.Description
                                           ,
                                           Category = a.iu.Material.Categories == null ? "" : a.iu.Material.Categories.Description
                                           ,
                                           UnitOfMeasure = a.iu.Material.UOM.Description
                                           ,
                                           QuantityUsed = a.iu.QtyUsed
                                           ,
                                           ReportedDate = a.iu.ReportedDate
                                                    ,
                                           MaterialGUID = a.iu.MaterialGUID
                                                    ,
                                           BudgetGUID = a.iu.BudgetGUID
                                                    , EmployeeName = employee == null? "" : this.GetEntityFieldValue(employee, "DisplayName").ToString()
                                                    , ItemUsageGUID = a.iu.ItemUsageGUID
                                                    , SiteGUID = a.iu.SiteGUID
                                                    , Note = a.iu.Note
                                       })).ToList()
                );
        }
        #endregion

        public XmlDocument CollectXml(XmlDocument doc)
        {
            // Runs first so budget items with newer labor or usage carry a fresh ModifiedDate
            // before they are written out.
            UpdateModifiedDates();
            
            //union all the dataTypes
            if (doc.SelectSingleNode("/jobClockNET/packet/dataTypes") == null)
            {
                // When the packet has no dataTypes element, the whole generated element is
                // imported; the packet node at /jobClockNET/packet must already exist.
                doc.SelectSingleNode("/jobClockNET/packet").AppendChild(doc.ImportNode(RalsaTixHelper.XmlGetDataTypes(this, DataTypeProcessorGUID).ToXmlDocument().SelectSingleNode("/dataTypes"), true));
            }
            else
            {
                // Otherwise each generated dataType is appended to the existing dataTypes element,
                // merging with what other repositories added.
                foreach (XmlNode n in RalsaTixHelper.XmlGetDataTypes(this, DataTypeProcessorGUID).ToXmlDocument().SelectNodes("/dataTypes/dataType"))
                {
                    doc.SelectSingleNode("/jobClockNET/packet/dataTypes").AppendChild(doc.ImportNode(n, true));
                }
            }


            //union all the dataTypeItems
            if (doc.SelectSingleNode("/jobClockNET/packet/dataTypeItems") == null)
            {
                // A missing dataTypeItems element is filled from the helper's generation based on
                // the data type definitions of this processor.
                doc.SelectSingleNode("/jobClockNET/packet").AppendChild(doc.ImportNode(RalsaTixHelper.XmlGenerateDataTypeItemsFromDataTypeDefinition(this, DataTypeProcessorGUID).ToXmlDocument().SelectSingleNode("/dataTypeItems"), true));
            }
            else
            {
                // An existing element instead gets the dataItems children built by
                // XmlGetDataTypeItems in this class.
                foreach (XmlNode n in XmlGetDataTypeItems().ToXmlDocument().SelectNodes("/dataTypeItems/dataItems"))
                {
                    doc.SelectSingleNode("/jobClockNET/packet/dataTypeItems").AppendChild(doc.ImportNode(n, true));
                }
            }

            // Cleans empty elements at the dataItems level and at the individual value level once
            // both merges are done.
            FieldSetter.CleanEmptyElements(doc, "/jobClockNET/packet/dataTypeItems/dataItems");            
            FieldSetter.CleanEmptyElements(doc, "/jobClockNET/packet/dataTypeItems/dataItems/dataItem/values/value");
            return doc;
        }
        
        public bool ProcessXML(bool remoteLinx, Guid packetGUID, XmlDocument dataTypeItems, CollectorType deviceType, string deviceName, string appName, string version)
        {
            // Turning off automatic created and modified stamps keeps the dates carried in the
            // incoming XML on the saved entities.
            this.AutoUpdateCreatedFields = false;
            this.AutoUpdateModifiedFields = false;
            Boolean ret = false;
            // Writes the incoming dataTypeItems into tracked entities; the loop below reads the
            // local set of ItemUsage to find what this call added without a budget.
            RalsaTixHelper.ProcessXmlToDatabaseEntities(this, dataTypeItems, deviceName, deviceType, DataTypeProcessorGUID);
            //try to place the itemUsage on budget according to the budget of the site it was worked on

            //load all budgets and itemUsage
            foreach (var usage in
                from b in this.GetAll<Budget>().ToList() join iUsage in this.GetDbSetLocal<ItemUsage>().Where(i => i.BudgetGUID == null) on
                    b.SiteGUID equals iUsage.SiteGUID
                join bi in this.GetAll<BudgetItem>(b => b.MaterialGUID != null).ToList() on new { a = b.BudgetGUID, b = iUsage.MaterialGUID } equals new { a = bi.BudgetGUID, b = (Guid)bi.MaterialGUID } into tmp2
                from bItem in tmp2.DefaultIfEmpty()
                    where iUsage.ReportedDate >= b.StartDate
                        && iUsage.ReportedDate <= (b.EndDate == null ? DateTime.UtcNow : b.EndDate)
                select new { ItemUsage = iUsage, Budget = b, BudgetItem = bItem }
            )
            {
                // Each element pairs a budgetless local usage with a budget on the same site whose
                // date window contains the usage's ReportedDate; an open budget ends at the
                // current UTC time. When windows overlap, the usage takes the budget of the last
                // matching pair, since later pairs overwrite earlier ones.
                if (usage.Budget != null)
                {
                    // Checks both the joined database items and the local set, so budget items
                    // that are tracked but not yet saved also prevent a duplicate for the same
                    // budget and material.
                    if (usage.BudgetItem == null
                        && !GetDbSetLocal<BudgetItem>().Any(b2 => b2.BudgetGUID == usage.Budget.BudgetGUID && b2.MaterialGUID == usage.ItemUsage.MaterialGUID))
                    {
                        // A zero-quantity budget item records material used on the budget but
                        // never budgeted; its cost falls back to zero when the material or its
                        // cost is missing.
                        BudgetItem newBudgetItem = CreateNewEntity<BudgetItem>();
                        newBudgetItem.BudgetGUID = usage.Budget.BudgetGUID;
                        newBudgetItem.MaterialGUID = usage.ItemUsage.MaterialGUID;
                        newBudgetItem.Quantity = decimal.Zero;
                        newBudgetItem.Material = GetById<Material>(usage.ItemUsage.MaterialGUID);
                        newBudgetItem.Cost = newBudgetItem.Material == null ? decimal.Zero : newBudgetItem.Material.Cost ?? decimal.Zero;
                        // Uses the usage's creation date because automatic created stamps were
                        // switched off above.
                        newBudgetItem.CreatedDate = usage.ItemUsage.CreatedDate;
                    }
                    //update the itemUsage to point to the budget and budget siteGUID
                    usage.ItemUsage.BudgetGUID = usage.Budget.BudgetGUID;
                    // Moves the usage onto the budget's site as well, so later site and budget
                    // queries both find it.
                    usage.ItemUsage.SiteGUID = usage.Budget.SiteGUID;
                }
            }

            try
            {
                // A failed save is logged and reported as false rather than thrown to the caller.
                Save();
                ret = true;
            } catch (Exception e)
            {
                ret = false;
                Log.Error(string.Empty, e);
            }

            return ret;
        }
        
        /// <summary>
        /// Updates BudgetItem ModifiedDate property for Labor Items and Material Items
        /// </summary>
        private void UpdateModifiedDates()
        {
            // Times the update for the closing log entry.
            var startDate = DateTime.Now;
            Log.Verbose("Updating BudgetItem records with new usage data {0}", startDate.ToString());
            // update the records for the budgetItems where there are labor and materials being collected from the devices.

            //Labor
            var laborUnprocessedBudgetItems =
                this.GetAll<BudgetItem>().Join(
                        this.GetAll<TimeRecord>(),
                            bItem => bItem.ActivityGUID,
                            tr => tr.ActivityGuid,
                            (bItem, tr) => new { bItem, tr }
                    ).Where(res =>
                        (res.tr.ModifiedDate == null ? res.tr.CreatedDate : res.tr.ModifiedDate) >
                                (res.bItem.ModifiedDate == null ? res.bItem.CreatedDate : res.bItem.ModifiedDate)
                            && res.bItem.ActivityGUID != null
                                    //timerecord started after budget start date
                            && res.tr.StartDate >= res.bItem.Budget.StartDate
                                //timerecord stopped before end stop
                            && res.tr.StopDate <= (res.bItem.Budget.EndDate == null ?
                                                    DateTime.Now :
                                                        res.bItem.Budget.EndDate)
                                //and the site of the timetecord started is the budget site
                            && res.tr.SiteGuid == res.bItem.Budget.SiteGUID
                              ).Select(s => s.bItem);

            // Material items qualify when any usage of the same material changed after the budget
            // item last did. This check has no budget, site or date condition.
            var materialUnprocessedBudgetItems =
                this.GetAll<BudgetItem>().Join(
                        this.GetAll<ItemUsage>(),
                            bItem => bItem.MaterialGUID,
                            iUsage => iUsage.MaterialGUID,
                            (bItem, iUsage) => new { bItem, iUsage }
                    ).Where(res =>
                            res.bItem.MaterialGUID != null
                            && (res.iUsage.ModifiedDate == null ? res.iUsage.CreatedDate : res.iUsage.ModifiedDate) >
                                (res.bItem.ModifiedDate == null ? res.bItem.CreatedDate : res.bItem.ModifiedDate)
                              ).Select(s => s.bItem);

            // Counting the labor query first avoids concatenating it when it is empty. An item can
            // appear more than once, which only repeats the same assignment.
            var unprocessedBudgetData = (laborUnprocessedBudgetItems.Count() != 0 ?
                laborUnprocessedBudgetItems.Concat(materialUnprocessedBudgetItems)
                : materialUnprocessedBudgetItems);
            
            foreach (var x in unprocessedBudgetData)
            {
                // The new ModifiedDate is what CreateDataItem later writes as the modifiedDate
                // attribute for these items.
                x.ModifiedDate = DateTime.Now;
            }
            
            // Saves even when no item was changed.
            Save();
            Log.Verbose("Completed updating BudgetItem records with new usage data {0}", Math.Round(DateTime.Now.Subtract(startDate).TotalSeconds, 2).ToString());
        }



        public XElement XmlGetDataTypeItems()
        {
            XElement el = new XElement("dataTypeItems");

            // Loads this processor's data types once and shares the list with all four builders.
            var DataTypes = GetAll<DataType>(dt => dt.ProcessorGUID == ProductivityQueryRepository.DataTypeProcessorGUID).ToList();

            Stopwatch w = new Stopwatch();
            w.Start();

            // Output order is budget items, budgets, materials, then units of measure, each as its
            // own dataItems element.
            el.Add(GetBudgetItemsXML(DataTypes));
            el.Add(GetBudgetXML(DataTypes));
            el.Add(GetMaterialXML(DataTypes));
            el.Add(GetUOMXML(DataTypes));
            
            w.Stop();
            Log.Verbose("Time to Generate Budget XML: {0}", w.Elapsed.ToString());
            return el;
        }

        private XElement GetUOMXML(List<DataType> DataTypes)
        {
            // The processor must define a data type named UOM, matched case-insensitively; its
            // GUID labels the root element.
            DataType BudgetItemDataType = DataTypes.Where(dt => dt.Name.Equals("UOM", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault<DataType>();

            var root = GenerateRootDataItemsXElement(BudgetItemDataType);

            IQueryable<DataTypeField> dataTypeFields = GetDataTypeFields(BudgetItemDataType);

            

            foreach (var item in GetAll<UOM>().Select(b => b))
            {
                // Every unit of measure is written with status 1.
                root.Add(CreateDataItem(dataTypeFields, item, "UOMGUID", 1));
            }

            return root;
        }

        public XElement GetMaterialXML(List<DataType> DataTypes)
        {
            DataType BudgetItemDataType = DataTypes.Where(dt => 
                dt.Name.Equals("Material", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault<DataType>();

            var root = GenerateRootDataItemsXElement(BudgetItemDataType);

            IQueryable<DataTypeField> dataTypeFields = GetDataTypeFields(BudgetItemDataType);

        
            foreach(var item in GetAll<Material>().Select(b => b))
            {
                // Materials keep their own Status, unlike the other builders, which write status
                // 1.
                root.Add(CreateDataItem(dataTypeFields, item, "MaterialGUID", item.Status));
            }

            return root;
        }
        
        public XElement GetBudgetXML(List<DataType> DataTypes)
        {
            // Requires a data type named Budget, matched case-insensitively, for this processor.
            DataType BudgetItemDataType = DataTypes.Where(dt => 
                dt.Name.Equals("Budget", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault<DataType>();
            
            var root = GenerateRootDataItemsXElement(BudgetItemDataType);
            
            IQueryable<DataTypeField> dataTypeFields = GetDataTypeFields(BudgetItemDataType);

            

            foreach (var item in GetAll<Budget>().Select(b => b))
            {
                // Writes every budget, without date or site filtering, with status 1.
                root.Add(CreateDataItem(dataTypeFields, item, "BudgetGUID", 1));
            }

            return root;
        }
        
        /// <summary>
        /// Reads properties by name through PropertyValues: the key property gives the upper-cased
        /// guid attribute, and CreatedDate and ModifiedDate give the date attributes.
        /// </summary>
        private XElement CreateDataItem(IQueryable<DataTypeField> DataTypeFields, object DataItem, string DataItemGUIDProperty, int status = 1)
        {
            // When ModifiedDate is null the content is null, which LINQ to XML ignores, so the
            // modifiedDate attribute is left out entirely.
            XElement dataItem = new XElement("dataItem"
                                    , new XAttribute("guid", PropertyValues.GetValue(DataItem, DataItemGUIDProperty).ToString().ToUpper())
                                    , new XAttribute("status", status.ToString())
                                    , new XAttribute("createdDate", PropertyValues.GetValue(DataItem, "CreatedDate"))
                                    , (PropertyValues.GetValue(DataItem, "ModifiedDate") == null ? null : new XAttribute("modifiedDate", PropertyValues.GetValue(DataItem, "ModifiedDate")))
                                    , new XElement("values"));

            foreach (var dtf in DataTypeFields)
            {
                var val = PropertyValues.GetValue(DataItem, dtf.Name);
                // Adds one value per data type field whose property is non-null and not equal to
                // the item's own key, compared case-insensitively. For example, the BudgetGUID
                // field on a Budget is skipped because it repeats the guid attribute.
                if (val != null && !val.ToString().Equals(PropertyValues.GetValue(DataItem, DataItemGUIDProperty).ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                    string s = val.ToString();

                    // Guid values are upper-cased to match the casing of the guid and
                    // dataTypeFieldGuid attributes.
                    if (val is Guid) { s = val.ToString().ToUpper(); }

                    dataItem.Element("values").Add(new XElement("value", new XAttribute("dataTypeFieldGuid", dtf.DataTypeFieldGUID.ToString().ToUpper()), s));
                }
            }

            // An item with no values keeps only its attributes, with the empty values element
            // removed.
            if (dataItem.Element("values").Descendants().Count() == 0) { dataItem.Element("values").Remove(); }

            return dataItem;
        }
        
        public XElement GetBudgetItemsXML(List<DataType> DataTypes)
        {
            // Requires a data type named BudgetItem, matched case-insensitively, for this
            // processor.
            DataType BudgetItemDataType = DataTypes.Where(dt=> dt.Name.Equals("BudgetItem", StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault<DataType>();
            
            var root = GenerateRootDataItemsXElement(BudgetItemDataType);
            
            IQueryable<DataTypeField> dataTypeFields = GetDataTypeFields(BudgetItemDataType);

           
            foreach (var item in GetAll<BudgetItem>().Select(b => b))
            {
                // Budget items use the default status of 1.
                root.Add(CreateDataItem(dataTypeFields, item, "BudgetItemGUID"));
            }

            return root;
        }
        
        /// <summary>
        /// Returns the fields defined for one data type; CreateDataItem writes one value element
        /// per field that has a value.
        /// </summary>
        private IQueryable<DataTypeField> GetDataTypeFields(DataType DataType)
        {
            return this.GetAll<DataTypeField>(dtf => dtf.DataTypeGUID == DataType.DataTypeGUID);
        }
        
        /// <summary>
        /// Builds the container element for one data type; a null DataType would fail here when its
        /// GUID is read.
        /// </summary>
        private XElement GenerateRootDataItemsXElement(DataType DataType)
        {
            return new XElement("dataItems", new XAttribute("dataTypeGuid", DataType.DataTypeGUID.ToString().ToUpper()));
        }
    }
}
