/*
 * Defines one policy by GUID with a description, sequence, policy type and optional UI group. It
 * lists its default values and the policy-group links that include it; the constructor starts both
 * as empty lists.
 */
using System;
using System.Collections.Generic;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class Policy
    {
        public Policy()
        {
            this.PolicyDefaultValue = new List<PolicyDefaultValue>();
            this.PolicyGroupPolicy = new List<PolicyGroupPolicy>();
        }
    
        public System.Guid PolicyID { get; set; }
        public string Description { get; set; }
        public int Sequence { get; set; }
        /// <summary>
        /// Nullable, so a policy can belong to no PolicyUIGroup.
        /// </summary>
        public Nullable<System.Guid> UIGroupID { get; set; }
        public byte PolicyTypeID { get; set; }
        
        public virtual PolicyType PolicyType { get; set; }
        public virtual PolicyUIGroup PolicyUIGroup { get; set; }
        public virtual ICollection<PolicyDefaultValue> PolicyDefaultValue { get; set; }
        public virtual ICollection<PolicyGroupPolicy> PolicyGroupPolicy { get; set; }
    }
}
