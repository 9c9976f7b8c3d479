/*
 * Stores one named default value string for a policy, with a navigation to the Policy.
 */
using System;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class PolicyDefaultValue
    {
        public System.Guid PolicyID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    
        public virtual Policy Policy { get; set; }
    }
}
