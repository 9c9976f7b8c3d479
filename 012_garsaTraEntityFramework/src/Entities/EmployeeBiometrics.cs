/*
 * Stores one fingerprint as raw bytes for an employee, with an optional finger number, the name of
 * the device it came from, and optional create and modify dates.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class EmployeeBiometrics
    {
        public System.Guid FingerprintGUID { get; set; }
        public System.Guid EmployeeGUID { get; set; }
        public Nullable<int> Finger { get; set; }
        public byte[] Fingerprint { get; set; }
        public string DeviceName { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> ModifyDate { get; set; }
    
        public virtual Employee Employee { get; set; }
    }
}
