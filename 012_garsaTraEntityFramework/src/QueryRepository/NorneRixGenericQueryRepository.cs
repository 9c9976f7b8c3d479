/*
 * Query repository over GarsaTraContext. When it is built without a context, it also stops the
 * base class from auto-filling created and modified fields.
 */
using System.Linq.Expressions;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.QueryRepository
{
public class NorneRixGenericQueryRepository : GenericQueryRepository {

  public NorneRixGenericQueryRepository() : base(new GarsaTraContext())
  {
    AutoUpdateCreatedFields = false;
    AutoUpdateModifiedFields = false;
  }

  public NorneRixGenericQueryRepository(IDbContext context) : base(context) {}
    
}
}
