/*
 * Defines a pay code with a name, an identifier string, a Paid flag, an integer status and audit
 * fields, and lists the time records and user-defined field values that use it. UDFPayCodeData
 * rows reach it through their PayCodeGUID, and Shift holds a nullable PayCodeGuid of the same
 * kind.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using garsaTra.EntityFramework.Interfaces;
using garsaTra.Common;

namespace garsaTra.EntityFramework.Entities
{
    public class PayCode
    {
        public System.Guid PayCodeGuid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Paid { get; set; }
        public int Status { get; set; }
        public string PayCodeId { get; set; }
        public System.DateTime CreatedDate { get; set; }
        public Nullable<System.Guid> CreatedByGUID { get; set; }
        public Nullable<short> CreatedDeviceTypeID { get; set; }
        public string CreatedDeviceName { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public Nullable<System.Guid> ModifiedByGUID { get; set; }
        public Nullable<short> ModifiedDeviceTypeID { get; set; }
        public string ModifiedDeviceName { get; set; }

        // nav props
        public virtual ICollection<TimeRecord> TimeRecords { get; set; }
        public virtual ICollection<UDFPayCodeData> UDFPayCodeData { get; set; }
        
        /// <summary>
        /// Starts TimeRecords as an empty list and sets Description and PayCodeId to empty strings,
        /// so a new pay code holds no null in those three before they are filled.
        /// </summary>
        public PayCode()
        {
            TimeRecords = new List<TimeRecord>();

            Description = "";
            PayCodeId = "";
        }
    }
}
