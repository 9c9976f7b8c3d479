/*
 * Flat row that names a clock by serial number, with its holder and issue date.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewCurrentClocks
    {
        public string SerialNumber { get; set; }
        public string HolderName { get; set; }
        public DateTime IssuedDate { get; set; }
    }
}
