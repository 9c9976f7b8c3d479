// Stand-in for Ninject's fluent binding syntax (Ninject.Syntax): only the calls that MitaTo.DependencyResolution makes.
using System;
using Ninject.Activation;
using Ninject.Planning.Bindings;

namespace Ninject.Syntax
{
    /// <summary>
    /// Declares only some of Ninject's binding calls (no ToProvider, for one); each call returns
    /// the syntax for the next call.
    /// </summary>
    public interface IBindingToSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<TImplementation> To<TImplementation>() where TImplementation : T;
        IBindingWhenInNamedWithOrOnSyntax<TImplementation> ToConstant<TImplementation>(TImplementation value) where TImplementation : T;
        IBindingWhenInNamedWithOrOnSyntax<TImplementation> ToMethod<TImplementation>(Func<IContext, TImplementation> method) where TImplementation : T;
        IBindingWhenInNamedWithOrOnSyntax<T> ToSelf();
    }

    public interface IBindingWhenInNamedWithOrOnSyntax<T>
    {
        IBinding Binding { get; }
        IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope();
        IBindingWhenInNamedWithOrOnSyntax<T> InThreadScope();
        IBindingWhenInNamedWithOrOnSyntax<T> InScope(Func<IContext, object> scope);
        IBindingWhenInNamedWithOrOnSyntax<T> Named(string name);
        IBindingWhenInNamedWithOrOnSyntax<T> WhenAnyAnchestorNamed(string name);
    }
}
