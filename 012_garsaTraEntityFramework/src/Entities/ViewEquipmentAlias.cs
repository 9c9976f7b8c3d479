/*
 * Flat row that links an equipment GUID to one alias GUID.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewEquipmentAlias
    {
        public Guid EquipmentGUID { get; set; }
        public Guid AliasGUID { get; set; }
    }
}
