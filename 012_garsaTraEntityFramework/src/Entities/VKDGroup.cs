/*
 * Entity with a GUID and a display name. Its virtual collections hold the group's activity and
 * employee links.
 */
using System;
using System.Collections.Generic;

namespace garsaTra.EntityFramework.Entities
{
    public class VKDGroup
    {
        /// <summary>
        /// Starts both collections empty, so links can be added to a new group before it is saved.
        /// </summary>
        public VKDGroup()
        {
            VKDGroupActivity = new List<VKDGroupActivity>();
            VKDGroupEmployee = new List<VKDGroupEmployee>();
        }

        public Guid VKDGroupGUID { get; set; }

        public string DisplayName { get; set; }

        public virtual ICollection<VKDGroupActivity> VKDGroupActivity { get; set; }

        public virtual ICollection<VKDGroupEmployee> VKDGroupEmployee { get; set; }
    }
}
