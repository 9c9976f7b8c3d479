/*
 * Custom field value for one material, shaped like the expense and equipment values: the field,
 * the material, a string value, an optional UDFValues link and created and modified dates. It has
 * no EntityGUID.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFMaterialData : IgarsaTraEntity
    {
        #region Properties
        public Guid UDFGUID { get; set; }
        public Guid MaterialGUID { get; set; }
        public Guid? UDFValuesGUID { get; set; }
        public string Data { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int UDFEntityTypeID { get; set; }

        public virtual Material Material { get; set; }
        public virtual UDF UDF { get; set; }
        public virtual UDFValues UDFValues { get; set; }
        #endregion
    }
}
