namespace garsaTra.EntityFramework.Interfaces
{
    /// <summary>
    /// Adds the wrapped entity to the ISelectable selection contract.
    /// </summary>
    public interface ISelectableEntity<TEntity> : ISelectable where TEntity: class
    {
        TEntity Entity { get; set; }
    }
}
