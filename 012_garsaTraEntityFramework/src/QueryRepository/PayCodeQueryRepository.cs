/*
 * Looks up a single pay code by its GUID through the inherited filtered GetAll, and returns null
 * when no pay code matches.
 */
using System;
using System.Linq;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.Context;

namespace garsaTra.EntityFramework.QueryRepository {
    public class PayCodeQueryRepository : GenericQueryRepository {
        public PayCodeQueryRepository()
            : base(new GarsaTraContext()) { }

        public PayCodeQueryRepository(AgarsaTraContext context)
            : base(context) { }

        public PayCode GetPayCodeByGuid(Guid payCodeGuid) {
            return GetAll<PayCode>(x => x.PayCodeGuid == payCodeGuid).FirstOrDefault();
        }
    }
}
