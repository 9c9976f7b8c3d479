/*
 * Wraps a Ninject bind step for service type T. Each way of choosing an implementation (a type, a
 * fixed instance, a factory or T itself) becomes a BindingOptions for further configuration. Every
 * path goes through the shared BindingOptions helper, which may attach the logging interceptor
 * before handing the binding on.
 */
using System;
using MitaTo.DependencyResolution.Intercept;
using Ninject.Extensions.Interception.Infrastructure.Language;
using Ninject.Syntax;
using IBinding = Ninject.Planning.Bindings.IBinding;

namespace MitaTo.DependencyResolution.Binding
{
    public class BindingItem<T>
    {
        private readonly IBindingToSyntax<T> _bind;

        public BindingItem(IBindingToSyntax<T> bind)
        {
            _bind = bind;
        }

        public BindingOptions<TImplementation> With<TImplementation>() where TImplementation : T
        {
            var binding = _bind.To<TImplementation>();
            return BindingOptions(binding);
        }

        public BindingOptions<TImplementation> With<TImplementation>(TImplementation implementation)
            where TImplementation : T
        {
            var binding = _bind.ToConstant(implementation);
            return BindingOptions(binding);
        }

        public BindingOptions<TImplementation> WithMethod<TImplementation>(Func<TImplementation> func)
            where TImplementation : T
        {
            // The Ninject activation context is ignored, and func runs on each activation unless a
            // scope set on the returned options caches the result.
            var binding = _bind.ToMethod(context => func());
            return BindingOptions(binding);
        }

        public BindingOptions<T> ToSelf()
        {
            var binding = _bind.ToSelf();
            return BindingOptions(binding);
        }

        private static BindingOptions<TImplementation> BindingOptions<TImplementation>(
            IBindingWhenInNamedWithOrOnSyntax<TImplementation> binding) where TImplementation : T
        {

            // Logging is attached only when the GlobalLogging setting is true, T is an interface
            // and the implementation has no public generic methods; for example, a class with a
            // public Get<TItem>() is never intercepted.
            if (LoggingSettings.IsGlobalLoggingEnabled() && TypeIsAnInterface() &&
                DoesNotHaveGenericMethods(typeof (TImplementation)))
                binding.Intercept().With<LoggingInterceptor>();
            
            return new BindingOptions<TImplementation>(binding);
        }

        private static bool TypeIsAnInterface()
        {
            return typeof(T).IsInterface;
        }

        private static bool DoesNotHaveGenericMethods(Type typeOf)
        {
            return !typeOf.HasGenericMethods();
        }
    }
}
