/*
 * Defines an activity type by short ID and description; the constructor starts Activity as an
 * empty list, so a new type can take activities at once.
 */
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Entities
{
    public partial class ActivityType
    {
        public ActivityType()
        {
            this.Activity = new List<Activity>();
        }

        public short ActivityTypeID { get; set; }
        public string Description { get; set; }
        public virtual ICollection<Activity> Activity { get; set; }
    }
}
