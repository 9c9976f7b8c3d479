/*
 * Names a kind of contact entry by short ID and description; the constructor starts ContactInfo as
 * an empty list of entries of that kind.
 */
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Entities
{
    public class ContactInfoType
    {
        public ContactInfoType()
        {
            this.ContactInfo = new List<ContactInfo>();
        }

        public short ContactInfoTypeID { get; set; }
        public string Description { get; set; }
        public virtual ICollection<ContactInfo> ContactInfo { get; set; }
    }
}
