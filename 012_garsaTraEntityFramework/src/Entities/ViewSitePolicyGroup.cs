/*
 * Flat row that ties a site to a policy group and one of its policies, with a name and the
 * group-policy link GUID.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ViewSitePolicyGroup
    {
        public Guid SiteID { get; set; }
        public Guid PolicyGroupID { get; set; }
        public string Name { get; set; }
        public Guid PolicyID { get; set; }
        public Guid PolicyGroupPolicyID { get; set; }
    }
}
