/*
 * Changes the geofence radius stored on addresses, using the generic repository's bulk Update with
 * a filter and a projection of the new value.
 */
using System.Linq.Expressions;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.QueryRepository
{
    public class AddressQueryRepository : GenericQueryRepository
    {
        /// <summary>
        /// Without an argument, the repository builds its own GarsaTraContext.
        /// </summary>
        public AddressQueryRepository() : base(new GarsaTraContext())
        {
        }

        public AddressQueryRepository(AgarsaTraContext context) : base(context)
        {
        }

        public virtual int ChangeGeoFenceRadiusOnAddresses(decimal oldRadius, decimal newRadius)
        {
            // Only addresses whose Radius exactly equals oldRadius are matched, and only Radius is
            // set.
            return Update<Address>((address) => address.Radius == oldRadius, (updatedAddress => new Address { Radius = newRadius }));
        }
    }
}
