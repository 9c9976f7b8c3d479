/*
 * Fluent wrapper over a Ninject binding whose implementation is already chosen. Each method
 * applies one scope, name or condition to that same binding and returns this, so calls can chain.
 */
using System;
using MitaTo.DependencyResolution.Intercept;
using Ninject.Extensions.Interception.Infrastructure.Language;
using Ninject.Syntax;

namespace MitaTo.DependencyResolution.Binding
{
    public class BindingOptions<T>
    {
        private readonly IBindingWhenInNamedWithOrOnSyntax<T> _bindingScope;

        public BindingOptions(IBindingWhenInNamedWithOrOnSyntax<T> bindingScope)
        {
            _bindingScope = bindingScope;
        }

        public BindingOptions<T> AsSingleton()
        {
            _bindingScope.InSingletonScope();
            return this;
        }

        public BindingOptions<T> InScope(Func<object, object> func)
        {
            _bindingScope.InScope(func);
            return this;
        }

        public BindingOptions<T> WithAlias(string name)
        {
            _bindingScope.Named(name);
            return this;
        }

        public BindingOptions<T> WhenAnyAncestorNamed(string ancestorNamed)
        {
            _bindingScope.WhenAnyAnchestorNamed(ancestorNamed);
            return this;
        }

        public BindingOptions<T> InThreadScope()
        {
            _bindingScope.InThreadScope();
            return this;
        }

        public void AddLoggingInterceptor()
        {
            // Unlike the automatic path in BindingItem, this checks only for public generic
            // methods on T, not the GlobalLogging setting or whether T is an interface.
            if (!typeof(T).HasGenericMethods())
                _bindingScope.Intercept().With<LoggingInterceptor>();

            
        }
    }
}
