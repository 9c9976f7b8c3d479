/*
 * Names one language by a short ID and lists both the activity-language links and the employees
 * using it; the constructor starts both collections as empty lists.
 */
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Language
    {
        public Language()
        {
            this.ActivityLanguage = new List<ActivityLanguage>();
            this.Employee = new List<Employee>();
        }
    
        public short LanguageID { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<ActivityLanguage> ActivityLanguage { get; set; }
        public virtual ICollection<Employee> Employee { get; set; }
    }
}
