/*
 * Lists applications that have the mobile module, and can hide enterprise-only ones from
 * non-enterprise callers.
 */
using System.Linq;
using garsaTra.EntityFramework.Context;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Interfaces;

namespace garsaTra.EntityFramework.QueryRepository {
	public class ApplicationQueryRepository : GenericQueryRepository {
		public ApplicationQueryRepository() : base( new GarsaTraContext() ) {}

		public ApplicationQueryRepository( AgarsaTraContext context ) : base( context ) {
		}

		/// <summary>
		/// Where keeps the query deferred, so callers can compose more filters before it runs.
		/// </summary>
		public IQueryable<Application> GetMobileApplications() {
			return GetAll<Application>().Where( a => a.MobileModule );
		}
		public IQueryable<Application> GetMobileApplications(bool isEnterprise) {
			// An EnterpriseOnly application with no serial numbers drops out when isEnterprise is
			// false; it stays if isEnterprise is true or it has one serial number.
			return GetAll<Application>().Where(a => a.MobileModule && !(a.EnterpriseOnly && !isEnterprise && a.SerialNumbers.Count == 0) );
		}
	}
}
