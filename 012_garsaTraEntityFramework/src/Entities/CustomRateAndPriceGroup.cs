/*
 * Groups custom rate and price entries under one description and status, with the same created,
 * modified and inactivated audit fields as the entries it holds. Entries point back to it through
 * their CustomRateAndPriceGroupGUID, and the CustomRateAndPrices collection gives the reverse
 * path.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace garsaTra.EntityFramework.Entities
{
    public partial class CustomRateAndPriceGroup
    {
        /// <summary>
        /// CustomRateAndPrices starts as an empty list, so entries can be added to a new group
        /// before it is saved.
        /// </summary>
        public CustomRateAndPriceGroup ()
	    {
            this.CustomRateAndPrices = new List<CustomRateAndPrice>();
	    }
        public System.Guid CustomRateAndPriceGroupGUID { get; set; }
        public string Description { get; set; }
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
        /// Nullable, so a group can exist with none of the inactivation fields set.
        /// </summary>
        public Nullable<System.DateTime> InactivatedDate { get; set; }
        public Nullable<System.Guid> InactivatedByGUID { get; set; }
        public Nullable<short> InactivatedDeviceTypeID { get; set; }
        public string InactivatedDeviceName { get; set; }
        public virtual ICollection<CustomRateAndPrice> CustomRateAndPrices { get; set; }
    }
}
