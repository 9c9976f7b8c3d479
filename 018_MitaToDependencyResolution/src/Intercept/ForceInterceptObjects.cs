/*
 * Its constructor builds a LinFu CallAdapter and a Ninject LinFuModule, then discards both.
 */
using LinFu.DynamicProxy;
using Ninject.Extensions.Interception;

namespace MitaTo.DependencyResolution.Intercept
{
    public class ForceInterceptObjects
    {
        public ForceInterceptObjects()
        {
            var ki = new CallAdapter(null);
            var ld = new LinFuModule();
        }
    }
}
