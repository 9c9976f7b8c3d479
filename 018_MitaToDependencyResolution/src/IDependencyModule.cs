/*
 * Module contract: IoC.AddModule creates one and calls Resolve to register bindings.
 */
namespace MitaTo.DependencyResolution
{
    public interface IDependencyModule
    {
        void Resolve();
    }
}
