/*
 * Links a site GUID to a policy group policy ID.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class SitePolicy
    {
        
        public System.Guid SiteGuid { get; set; }
        public System.Guid PolicyGroupPolicyId { get; set; }
    }
}
