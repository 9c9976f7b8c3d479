/*
 * Names a kind of custom rate or price by short ID; entries reference it through
 * CustomRateAndPriceTypeID, and the constructor starts their list empty.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace garsaTra.EntityFramework.Entities
{
    public partial class CustomRateAndPriceType
    {
        public CustomRateAndPriceType ()
	    {
            this.CustomRateAndPrices = new List<CustomRateAndPrice>();
	    }
        public short CustomRateAndPriceTypeID{ get; set; }
        public string Description{ get; set; }
        public virtual ICollection<CustomRateAndPrice> CustomRateAndPrices{ get; set; }
    }
}
