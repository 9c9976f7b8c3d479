/*
 * Carries a site together with its category, an optional job clock number and a GPS flag.
 */
namespace garsaTra.EntityFramework.DTO
{
    using garsaTra.EntityFramework.Entities;

    public class SiteGrid
    {
        public Site Site { get; set; }
        public Category Category { get; set; }
        public int? BestJobClock { get; set; }

        public bool HasGps { get; set; }
    }
}
