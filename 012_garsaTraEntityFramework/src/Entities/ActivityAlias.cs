/*
 * Links an activity GUID to an alias GUID, with a navigation back to the Activity.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ActivityAlias
    {
        public System.Guid ActivityGUID { get; set; }
        public System.Guid AliasGUID { get; set; }
        public virtual Activity Activity { get; set; }
    }
}
