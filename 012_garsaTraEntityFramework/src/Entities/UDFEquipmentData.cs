using System;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    /// <summary>
    /// Custom field value for one piece of equipment. Unlike the employee and site data, it does
    /// not implement IgarsaTraUDFEntityData and has no EntityGUID.
    /// </summary>
    public class UDFEquipmentData : IgarsaTraEntity
    {
        #region Properties
        public Guid UDFGUID { get; set; }
        public Guid EquipmentGUID { get; set; }
        public Guid? UDFValuesGUID { get; set; }
        public string Data { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int UDFEntityTypeID { get; set; }



        public virtual Equipment Equipment { get; set; }
        public virtual UDF UDF { get; set; }
        public virtual UDFValues UDFValues { get; set; }
        #endregion
    }
}
