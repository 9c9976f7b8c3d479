/*
 * Holds three strings: an application name, a computer name and a hash.
 */
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class License
    {
        public string Application { get; set; }
        public string Computer { get; set; }
        public string Hash { get; set; }
    }
}
