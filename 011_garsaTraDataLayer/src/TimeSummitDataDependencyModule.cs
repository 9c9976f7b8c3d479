/*
 * When Resolve is called, it registers TimeSummitDbConnectionAdapter in the IoC container as the
 * implementation of IDbConnectionAdapter.
 */
using MitaTo.DependencyResolution;
using MitaTo.SaaS.Common;

namespace garsaTra.DataLayer
{
    public class TimeSummitDataDependencyModule : IDependencyModule
    {
        public void Resolve()
        {
            IoC.Resolve<IDbConnectionAdapter>().With<TimeSummitDbConnectionAdapter>();
        }
    }
}
