/*
 * Defines one policy group by GUID with description, notes and a byte group type. It lists its
 * policy links and the site and employee links that use it; the constructor starts all three
 * collections as empty lists so links can be added at once.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class PolicyGroup
    {
        public PolicyGroup()
        {
            this.PolicyGroupPolicies = new List<PolicyGroupPolicy>();
            this.SitePolicyGroups = new List<SitePolicyGroup>();
            this.EmployeePolicyGroups = new List<EmployeePolicyGroup>();
        }
    
        public System.Guid PolicyGroupID { get; set; }
        public string Description { get; set; }
        public string Notes { get; set; }
        public byte PolicyGroupTypeID { get; set; }
        
        public virtual PolicyGroupType PolicyGroupType { get; set; }
        public virtual ICollection<PolicyGroupPolicy> PolicyGroupPolicies { get; set; }
        public virtual ICollection<SitePolicyGroup> SitePolicyGroups { get; set; }
        public virtual ICollection<EmployeePolicyGroup> EmployeePolicyGroups { get; set; }
    }
}
