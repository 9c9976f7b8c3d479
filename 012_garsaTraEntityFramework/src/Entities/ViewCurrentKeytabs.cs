/*
 * Flat keytab row with serial, holder and activity names and an issue date. Here EmployeeGUID is a
 * string, not a Guid.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewCurrentKeytabs
    {
        public string SerialNumber { get; set; }
        public string EmployeeGUID { get; set; }
        public string HolderName { get; set; }
        public string ActivityName { get; set; }
        public DateTime IssuedDate { get; set; }
    }
}
