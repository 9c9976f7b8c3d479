/*
 * Adds the automatic change-detection switch to the partial context interface.
 */
#pragma warning disable 1591

namespace garsaTra.EntityFramework.Interfaces
{
    public partial interface IgarsaTraContext
    {
        bool AutoDetectedChangesEnabled { get; set; }
    }
}
