/*
 * Pairs a name string with a long number value.
 */
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.Entities
{
    public partial class NextID
    {
        public string Name { get; set; }
        public long Value { get; set; }
    }
}
