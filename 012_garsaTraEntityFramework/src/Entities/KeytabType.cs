/*
 * Names one keytab type by a short ID and lists the keytabs of that type; the constructor starts
 * the list empty.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class KeytabType
    {
        public KeytabType()
        {
            this.Keytab = new List<Keytab>();
        }
    
        public short KeytabTypeID { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<Keytab> Keytab { get; set; }
    }
}
