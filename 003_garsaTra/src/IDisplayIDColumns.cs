/*
 * Contract that exposes the names of a name column and an ID column.
 */
namespace garsaTra
{
    public interface IDisplayIDColumns
    {
        string NameColumn { get; }
        string IDColumn { get; }
    }
}
