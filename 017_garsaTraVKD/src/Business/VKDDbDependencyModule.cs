/*
 * Registers the database-backed implementations with the container: IVKDRepository resolves to
 * VKDDbRepository and IGenericQueryRepository to QueryRepository.
 */
using garsaTra.EntityFramework.Interfaces;
using garsaTra.EntityFramework.QueryRepository;
using MitaTo.DependencyResolution;

namespace garsaTra.VKD.Business
{
    public class VKDDbDependencyModule : IDependencyModule
    {
        public void Resolve()
        {
            IoC.Resolve<IVKDRepository>().With<garsaTra.VKD.Business.Db.VKDDbRepository>();
            IoC.Resolve<IGenericQueryRepository>().With<QueryRepository>();

        }
    }
}
