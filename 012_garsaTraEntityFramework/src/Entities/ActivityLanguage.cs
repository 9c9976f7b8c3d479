/*
 * Stores an activity's description and notes in one language, keyed by the activity GUID and a
 * short language ID.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ActivityLanguage
    {
        public System.Guid ActivityGUID { get; set; }
        public short LanguageID { get; set; }
        public string Description { get; set; }
        public string Notes { get; set; }
        public virtual Language Language { get; set; }
    }
}
