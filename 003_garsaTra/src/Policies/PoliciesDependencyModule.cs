/*
 * Binds GenericQueryRepository to ApplicationQueryRepository, so resolving the generic repository
 * yields the application one.
 */
using garsaTra.EntityFramework.QueryRepository;
using MitaTo.DependencyResolution;

namespace garsaTra.Policies
{
    public class PoliciesDependencyModule : IDependencyModule
    {
        public void Resolve()
        {
            IoC.Resolve<GenericQueryRepository>().With<ApplicationQueryRepository>();
        }
    }
}
