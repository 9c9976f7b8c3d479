/*
 * Pairs a short collector type ID with its description text.
 */
namespace garsaTra.EntityFramework.Entities
{
    public partial class CollectorType
    {
        public short CollectorTypeID { get; set; }
        public string Description { get; set; }
    }
}
