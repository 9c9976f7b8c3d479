/*
 * One stored value of a custom field. UDFGUID names the field, and Data, DisplayName and
 * ValidationData hold its text. The nine per-entity data collections list the rows whose UDFValues
 * link points at this value.
 */
using System;
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFValues
    {
        /// <summary>
        /// Seven of the nine collections start as empty lists, so a new value can take rows without
        /// null checks. UDFPayCodeData and UDFExpenseTypeData are not set here, so they are null on
        /// a new instance until something assigns them.
        /// </summary>
        public UDFValues()
        {
            this.UDFActivityData = new List<UDFActivityData>();
            this.UDFEmployeeData = new List<UDFEmployeeData>();
            this.UDFEquipmentData = new List<UDFEquipmentData>();
            this.UDFExpenseData = new List<UDFExpenseData>();
            this.UDFMaterialData = new List<UDFMaterialData>();
            this.UDFSiteData = new List<UDFSiteData>();
            this.UDFVendorData = new List<UDFVendorData>();
        }

        public Guid UDFGUID { get; set; }
        public string Data { get; set; }
        public string DisplayName { get; set; }
        public string ValidationData { get; set; }
        public bool Visible { get; set; }
        public Guid UDFValuesGUID { get; set; }

        public virtual UDF UDF { get; set; }
        public virtual ICollection<UDFActivityData> UDFActivityData { get; set; }
        public virtual ICollection<UDFEmployeeData> UDFEmployeeData { get; set; }
        public virtual ICollection<UDFEquipmentData> UDFEquipmentData { get; set; }
        public virtual ICollection<UDFExpenseData> UDFExpenseData { get; set; }
        public virtual ICollection<UDFMaterialData> UDFMaterialData { get; set; }
        public virtual ICollection<UDFSiteData> UDFSiteData { get; set; }
        public virtual ICollection<UDFVendorData> UDFVendorData { get; set; }
        public virtual ICollection<UDFPayCodeData> UDFPayCodeData { get; set; }
        public virtual ICollection<UDFExpenseTypeData> UDFExpenseTypeData { get; set; }
    }
}
