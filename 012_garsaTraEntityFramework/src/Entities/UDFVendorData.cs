/*
 * Stores one user-defined field value for a vendor, keyed by UDF and vendor GUIDs. Data holds the
 * value as text that Vendor.GetUDFData returns; UDFValuesGUID is nullable, so a row may point to a
 * UDFValues entry or to none.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Common;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFVendorData : IgarsaTraEntity
    {
        public System.Guid UDFGUID { get; set; }
        public System.Guid VendorGUID { get; set; }
        public Nullable<System.Guid> UDFValuesGUID { get; set; }
        public string Data { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public int UDFEntityTypeID { get; set; }
        public virtual UDF UDF { get; set; }
        public virtual UDFValues UDFValues { get; set; }
        public virtual Vendor Vendor { get; set; }
    }
}
