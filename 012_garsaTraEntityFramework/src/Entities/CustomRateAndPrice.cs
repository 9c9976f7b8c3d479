/*
 * Holds one custom rate or price entry inside a CustomRateAndPriceGroup and of a
 * CustomRateAndPriceType. It is scoped by optional employee, activity and site GUIDs and by
 * optional category GUIDs for each of those three. REG, OT1 and OT2 hold the values as strings.
 * The Created, Modified and Inactivated field sets each record when, by whom and from which device
 * type and name the row was changed.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Common;

namespace garsaTra.EntityFramework.Entities
{
    public partial class CustomRateAndPrice
    {
        public System.Guid CustomRateAndPriceGUID { get; set; }
        public Nullable<System.Guid> EmployeeGUID { get; set; }
        public Nullable<System.Guid> ActivityGUID { get; set; }
        public Nullable<System.Guid> SiteGUID { get; set; }
        /// <summary>
        /// Non-nullable, unlike the scope GUIDs, so every entry belongs to exactly one group.
        /// </summary>
        public System.Guid CustomRateAndPriceGroupGUID { get; set; }
        public short CustomRateAndPriceTypeID { get; set; }
        public short Status { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        /// <summary>
        /// The inactivation fields are all nullable, so an active entry can leave them empty.
        /// </summary>
        public Nullable<System.DateTime> InactivatedDate { get; set; }
        public Nullable<System.Guid> InactivatedByGUID { get; set; }
        public Nullable<short> InactivatedDeviceTypeID { get; set; }
        public string InactivatedDeviceName { get; set; }
        /// <summary>
        /// These category scopes sit beside the direct employee, activity and site GUIDs; all six
        /// are nullable, so an entry may leave any of them unset.
        /// </summary>
        public Nullable<System.Guid> ActivityCategoryGUID { get; set; }
        public Nullable<System.Guid> EmployeeCategoryGUID { get; set; }
        public Nullable<System.Guid> SiteCategoryGUID { get; set; }
        /// <summary>
        /// Rates are kept as strings, so any conversion to numbers happens where they are read.
        /// </summary>
        public string REG { get; set; }
        public string OT1 { get; set; }
        public string OT2 { get; set; }
        public virtual CustomRateAndPriceGroup CustomRateAndPriceGroup { get; set; }
        public virtual CustomRateAndPriceType CustomRateAndPriceType { get; set; }
        public virtual Activity Activity { get; set; }
        public virtual Site Site { get; set; }
        public virtual Employee Employee { get; set; }
    }
}
