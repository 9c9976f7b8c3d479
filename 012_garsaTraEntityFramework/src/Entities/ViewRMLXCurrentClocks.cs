/*
 * Holds the same three fields as the other current-clock rows: serial number, holder name and
 * issue date.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewRMLXCurrentClocks
    {
        public string SerialNumber { get; set; }
        public string HolderName { get; set; }
        public DateTime IssuedDate { get; set; }
    }
}
