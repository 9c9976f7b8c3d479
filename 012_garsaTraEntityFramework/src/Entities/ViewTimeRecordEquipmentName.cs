/*
 * Flat row that pairs a time record GUID with an equipment name.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewTimeRecordEquipmentName
    {
        public Guid TimeRecordGUID { get; set; }
        public string EquipmentName { get; set; }
    }
}
