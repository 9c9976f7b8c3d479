/*
 * Kinds of entity, with All at zero and Material at seven.
 */
namespace garsaTra.Common
{
    public enum EntityType
    {
        All,
        Employee,
        Site,
        Activity,
        TimeRecord,
        Clock,
        Equipment = 6,
        Material = 7
    }
}
