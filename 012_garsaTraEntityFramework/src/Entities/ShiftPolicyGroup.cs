/*
 * Entity pairing a shift GUID with a policy group GUID.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class ShiftPolicyGroup
    {
        public Guid ShiftGuid { get; set; } 

        public Guid PolicyGroupGuid { get; set; }
    }
}
