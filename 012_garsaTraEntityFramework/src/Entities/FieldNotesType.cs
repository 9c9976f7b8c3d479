/*
 * Names one field-note type by a short ID and lists the notes of that type; the constructor starts
 * the list empty.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class FieldNotesType
    {
        public FieldNotesType()
        {
            this.FieldNotes = new List<FieldNotes>();
        }
    
        public short FieldNotesTypeID { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<FieldNotes> FieldNotes { get; set; }
    }
}
