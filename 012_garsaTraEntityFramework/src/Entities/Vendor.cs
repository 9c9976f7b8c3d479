/*
 * Represents a vendor with a name, account and vendor numbers, contact details, an optional
 * address and category, audit fields, and links to materials, images and user-defined field
 * values. GetUDFData and UDFData expose the UDFVendorData rows for IUDFEntityData. IDDisplayName
 * builds the label shown for the vendor from Name and VendorNumber, as Material does with its own
 * number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Common;

namespace garsaTra.EntityFramework.Entities
{
    public class Vendor : IUDFEntityData, IEntityStatus, IDisplayIDName, IgarsaTraEntity
    {
        #region IUDFEntityData Members

        /// <summary>
        /// Takes the first UDFVendorData row whose UDFGUID equals the argument and returns its Data
        /// as a string, or an empty string when none matches. A null argument never equals a row's
        /// non-nullable UDFGUID, so it always gives an empty string.
        /// </summary>
        public string GetUDFData(Guid? UDFGUID)
        {
            UDFVendorData item = UDFVendorData.Where(u => u.UDFGUID == UDFGUID).FirstOrDefault();
            if (item != null)
            {
                return item.Data.ToString();
            }
            return "";
        }

        /// <summary>
        /// Exposes UDFVendorData through AsQueryable as an untyped IQueryable for the interface.
        /// </summary>
        public System.Linq.IQueryable UDFData
        {
            get { return UDFVendorData.AsQueryable(); }
        }
        #endregion

        #region IDisplayIDName Members

        /// <summary>
        /// Passes Name, VendorNumber and the value of EntityDisplayNames.IDDisplaySetting(false) to
        /// CommonMethods.IDDisplayHelper, which forms the label.
        /// </summary>
        public string IDDisplayName
        {
            get { return CommonMethods.IDDisplayHelper(Name, VendorNumber, EntityDisplayNames.IDDisplaySetting(false)); }
        }

        #endregion

        /// <summary>
        /// The three collections start as empty lists, so a new vendor can take related rows at
        /// once.
        /// </summary>
        public Vendor()
        {
            this.VendorImages = new List<VendorImage>();
            this.MaterialVendors = new List<MaterialVendor>();
            this.UDFVendorData = new List<UDFVendorData>();
        }
        public System.Guid VendorGUID { get; set; }
        public string Name { get; set; }
        public Nullable<System.Guid> AddressGUID { get; set; }
        public string Note { get; set; }
        public string AccountNumber { get; set; }
        public Nullable<System.Guid> CategoryGUID { get; set; }
        public short Status { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string ContactFax { get; set; }
        public string ContactEmail { get; set; }
        public string VendorNumber { get; set; }
        public virtual Category Categories { get; set; }
        public virtual ICollection<MaterialVendor> MaterialVendors { get; set; }
        public virtual ICollection<VendorImage> VendorImages { get; set; }
        public virtual Address Addresses { get; set; }
        public virtual ICollection<UDFVendorData> UDFVendorData { get; set; }
    }
}
