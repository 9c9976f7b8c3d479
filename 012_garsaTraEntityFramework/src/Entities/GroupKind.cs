/*
 * Names one group kind by a short ID and lists the groups of that kind; the constructor starts
 * that list empty.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class GroupKind
    {
        public GroupKind()
        {
            this.Group = new List<Group>();
        }
    
        public short GroupKindID { get; set; }
        public string Name { get; set; }
    
        public virtual ICollection<Group> Group { get; set; }
    }
}
