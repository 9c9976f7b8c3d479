/*
 * Links a security role to a security option by their GUIDs, with navigations to both; the
 * constructor does nothing.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public partial class SecurityRoleOption
    {
        
        public SecurityRoleOption()
        {
            
        }

        public System.Guid SecurityRoleGUID { get; set; }
        public System.Guid SecurityOptionGUID { get; set; }
        public virtual SecurityRole SecurityRole { get; set; }
        public virtual SecurityOption SecurityOption { get; set; }
    }
}
