/*
 * Represents a material with a name, number, unit of measure, optional cost and category, audit
 * fields, and links to budget items, usages, vendors, images and user-defined field values.
 * GetUDFData and UDFData expose the UDFMaterialData rows for IUDFEntityData. IDDisplayName builds
 * the label shown for the material from Name and MaterialNumber.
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
    public class Material : IUDFEntityData, IEntityStatus, IDisplayIDName, IgarsaTraEntity
    {
        #region IUDFEntityData Members

        /// <summary>
        /// Takes the first UDFMaterialData row whose UDFGUID equals the argument and returns its
        /// Data as a string, or an empty string when none matches. A null argument never equals a
        /// row's non-nullable UDFGUID, so it always gives an empty string.
        /// </summary>
        public string GetUDFData(Guid? UDFGUID)
        {
            UDFMaterialData item = UDFMaterialData.Where(u => u.UDFGUID == UDFGUID).FirstOrDefault();
            if (item != null)
            {
                return item.Data.ToString();
            }
            return "";
        }

        /// <summary>
        /// Exposes UDFMaterialData through AsQueryable as an untyped IQueryable for the
        /// IUDFEntityData interface.
        /// </summary>
        public System.Linq.IQueryable UDFData
        {
            get { return UDFMaterialData.AsQueryable(); }
        }
        #endregion

        #region IDisplayIDName Members

        /// <summary>
        /// Passes Name, MaterialNumber and the value of EntityDisplayNames.IDDisplaySetting(false)
        /// to CommonMethods.IDDisplayHelper, which forms the label.
        /// </summary>
        public string IDDisplayName
        {
            get { return CommonMethods.IDDisplayHelper(this.Name, this.MaterialNumber, EntityDisplayNames.IDDisplaySetting(false)); }
        }

        #endregion

        /// <summary>
        /// All five collections start as empty lists, so a new material can take related rows
        /// before saving.
        /// </summary>
        public Material()
        {
            this.BudgetItems = new List<BudgetItem>();
            this.MaterialVendors = new List<MaterialVendor>();
            this.MaterialImages = new List<MaterialImage>();
            this.ItemUsages = new List<ItemUsage>();
            this.UDFMaterialData = new List<UDFMaterialData>();
        }

        public System.Guid MaterialGUID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Note { get; set; }
        public System.Guid UOMGUID { get; set; }
        public Nullable<decimal> Cost { get; set; }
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
        public string MaterialNumber { get; set; }
        public virtual Category Categories { get; set; }
        public virtual UOM UOM { get; set; }
        public virtual ICollection<BudgetItem> BudgetItems { get; set; }
        public virtual ICollection<ItemUsage> ItemUsages { get; set; }
        public virtual ICollection<MaterialVendor> MaterialVendors { get; set; }
        public virtual ICollection<MaterialImage> MaterialImages { get; set; }
        public virtual ICollection<UDFMaterialData> UDFMaterialData { get; set; }
    }
}
