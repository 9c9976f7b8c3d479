/*
 * Registers the XML-backed VKDXmlRepository as the IVKDRepository implementation when Resolve
 * runs.
 */
using MitaTo.DependencyResolution;

namespace garsaTra.VKD.Business
{
    public class VKDXmlDependencyModule : IDependencyModule
    {
        public void Resolve()
        {
            IoC.Resolve<IVKDRepository>().With<garsaTra.VKD.Business.Xml.VKDXmlRepository>();
        }
    }
}
