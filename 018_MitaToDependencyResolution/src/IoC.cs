/*
 * Static facade over one process-wide Ninject kernel shared by all callers. Resolve starts a
 * binding for T, Get and Get(Type) activate instances, and AddModule runs a module's
 * registrations. Resolve first removes earlier unconditional bindings for T, so the latest
 * registration wins, while conditional bindings stay alongside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MitaTo.DependencyResolution.Binding;
using MitaTo.DependencyResolution.Intercept;
using Ninject;
using Ninject.Activation.Caching;
using Ninject.Extensions.Interception;
using Ninject.Planning.Bindings;

namespace MitaTo.DependencyResolution
{
    public static class IoC
    {
        private static readonly IKernel _kernel = new StandardKernel();

        public static T Get<T>()
        {
            try
            {
                return _kernel.Get<T>();
            }
            catch (Ninject.ActivationException exception)
            {
                // Only the typed Get converts Ninject's ActivationException, and Get(Type) lets it
                // propagate. The message is kept, but the inner exception is not passed on.
                throw new MissingObjectBindingException(exception.Message);
            }
        }


        public static BindingItem<T> Resolve<T>()
        {
            var bindings = _kernel.GetBindings(typeof(T));

            if (BindingAlreadyDefined(bindings)) RemoveUnconditionalBindings<T>();

            return new BindingItem<T>(_kernel.Bind<T>());
        }

        private static void RemoveUnconditionalBindings<T>()
        {
            // ToList collects the matches first, so removing bindings does not alter the sequence
            // being enumerated.
            var bindings = _kernel.GetBindings(typeof(T)).Where(binding => !binding.IsConditional).ToList();
            bindings.ForEach(item => _kernel.RemoveBinding(item));
        }

        private static bool BindingAlreadyDefined(IEnumerable<IBinding> bindings)
        {
            return bindings.Any();
        }

        public static void Remove<T>()
        {
            _kernel.Unbind<T>();
        }

        public static void AddModule<TModule>() where TModule : IDependencyModule, new()
        {
            var module = new TModule();
            module.Resolve();
        }

        public static object Get(Type type)
        {
            return _kernel.Get(type);
        }

        public static void ClearObjectsInScope(object scope)
        {
            _kernel.Components.Get<ICache>()
                .Clear(scope);
        }
    }
}
