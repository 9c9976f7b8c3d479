/*
 * Plain data holder with settable kind, active flag, Guid and name for an entity.
 */
using System;
namespace garsaTra.CF.Util
{
    public class DefaultEntity
    {
        public short EntityKind { get; set; }
        public Boolean IsActive { get; set; }
        public Guid Guid { get; set; }
        public String Name { get; set; }

        public DefaultEntity() { }
    }
}
