/*
 * Lookup that sorts custom fields by the kind of entity they belong to. Holds an integer ID, an
 * abbreviation and a description, plus the custom fields and merge-ignore rows that point back to
 * it.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public class UDFEntityType
    {
        /// <summary>
        /// Both collections start empty, so a new type can take fields and merge-ignore rows
        /// without a null check.
        /// </summary>
        public UDFEntityType() 
        {
            this.UDF = new List<UDF>();
            AccountLinxEntityMergeIgnores = new List<AccountLinxEntityMergeIgnore>();
        }
        public int UDFEntityTypeID { get; set; }
        public string Abbreviation { get; set; }
        public string Description { get; set; }
        
        public virtual ICollection<UDF> UDF { get; set; }
        public virtual ICollection<AccountLinxEntityMergeIgnore> AccountLinxEntityMergeIgnores { get; set; }
    }
}
