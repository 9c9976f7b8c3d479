/*
 * Names one login type by a short ID and a description.
 */
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class LoginType
    {
        public short LoginTypeID { get; set; }
        public string Description { get; set; }
    }
}
