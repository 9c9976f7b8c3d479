/*
 * A GenericQueryRepository whose constructor switches off both AutoUpdateCreatedFields and
 * AutoUpdateModifiedFields, overriding whatever the base class sets.
 */
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using garsaTra.Common;
using garsaTra.Logging;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class AccountLinxGenericQueryRepository : GenericQueryRepository
    {
        public AccountLinxGenericQueryRepository()
        {
            AutoUpdateCreatedFields = false;
            AutoUpdateModifiedFields = false;
        }
    }
}
