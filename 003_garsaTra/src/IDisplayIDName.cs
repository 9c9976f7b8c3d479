/*
 * Contract for types that expose an IDDisplayName string.
 */
namespace garsaTra
{
    public interface IDisplayIDName
    {
        string IDDisplayName { get; }
    }
}
