using System;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    /// <summary>
    /// Custom field value for one employee, where the employee is the owning entity. Exposes
    /// EntityGUID so code written against IgarsaTraUDFEntityData can handle employee and site
    /// values alike.
    /// </summary>
    public class UDFEmployeeData : IgarsaTraUDFEntityData, IgarsaTraEntity
    {
        #region Properties
        public Guid UDFGUID { get; set; }
        public Guid EmployeeGUID { get; set; }
        /// <summary>
        /// Nullable: a value may be free text in Data instead of pointing at a predefined UDFValues
        /// choice.
        /// </summary>
        public Guid? UDFValuesGUID { get; set; }
        public string Data { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int UDFEntityTypeID { get; set; }



        public virtual Employee Employee { get; set; }
        public virtual UDF UDF { get; set; }
        public virtual UDFValues UDFValues { get; set; }
        #endregion

        #region Unmapped Properties
        /// <summary>
        /// EntityGUID is not mapped, so it has no column of its own and only reads and writes
        /// EmployeeGUID. Setting it moves the row to another employee.
        /// </summary>
        [NotMapped]
        public Guid EntityGUID { 
            get{
                return EmployeeGUID;
            }
            set {
                EmployeeGUID = value;
            }
        }
        #endregion
    }
}
