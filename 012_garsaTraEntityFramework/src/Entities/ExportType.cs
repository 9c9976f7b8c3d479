/*
 * Names one export type by an int ID and lists the exports of that type; the constructor starts
 * the list empty.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ExportType
    {
        public ExportType()
        {
            this.Export = new List<Export>();
        }
    
        public int ExportTypeID { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<Export> Export { get; set; }
    }
}
