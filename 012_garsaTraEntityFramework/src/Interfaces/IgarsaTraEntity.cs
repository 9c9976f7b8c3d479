namespace garsaTra.EntityFramework.Interfaces
{
    /// <summary>
    /// Marks the entities that the generic repository hands out as IQueryable&lt;IgarsaTraEntity&gt;.
    /// </summary>
    public interface IgarsaTraEntity
    {
    }
}
