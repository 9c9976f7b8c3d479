// Stand-in for Ninject's bindings (Ninject.Planning.Bindings): what a binding serves, how it builds, its scope and condition.
using System;
using System.Collections.Generic;
using System.Threading;
using Ninject.Activation;
using Ninject.Syntax;

namespace Ninject.Planning.Bindings
{
    public interface IBinding
    {
        Type Service { get; }
        string Name { get; set; }
        bool IsImplicit { get; set; }
        bool IsConditional { get; }
        Func<IContext, bool> Condition { get; set; }
        /// <summary>Builds the instance: a type to construct or a method to call.</summary>
        Type Implementation { get; set; }
        Func<IContext, object> Method { get; set; }
        /// <summary>Returns the object that owns cached instances; null means a new instance every time.</summary>
        Func<IContext, object> ScopeCallback { get; set; }
        /// <summary>Run on each new instance; each returns the object handed out (an interception proxy may replace it).</summary>
        IList<Func<IContext, object, object>> ActivationActions { get; }
    }

    internal class Binding : IBinding
    {
        public Binding(Type service)
        {
            Service = service;
            // Ninject's activation actions return nothing and cannot swap the instance; here each
            // result replaces it, and the interception stub relies on that to hand out its proxy.
            ActivationActions = new List<Func<IContext, object, object>>();
        }

        public Type Service { get; private set; }
        public string Name { get; set; }
        public bool IsImplicit { get; set; }
        public bool IsConditional { get { return Condition != null; } }
        public Func<IContext, bool> Condition { get; set; }
        public Type Implementation { get; set; }
        public Func<IContext, object> Method { get; set; }
        public Func<IContext, object> ScopeCallback { get; set; }
        public IList<Func<IContext, object, object>> ActivationActions { get; private set; }
    }

    internal class BindingBuilder<T> : IBindingToSyntax<T>, IBindingWhenInNamedWithOrOnSyntax<T>
    {
        public BindingBuilder(IBinding binding)
        {
            Binding = binding;
        }

        public IBinding Binding { get; private set; }

        public IBindingWhenInNamedWithOrOnSyntax<TImplementation> To<TImplementation>() where TImplementation : T
        {
            Binding.Implementation = typeof(TImplementation);
            return new BindingBuilder<TImplementation>(Binding);
        }

        public IBindingWhenInNamedWithOrOnSyntax<TImplementation> ToConstant<TImplementation>(TImplementation value) where TImplementation : T
        {
            Binding.Method = context => value;
            Binding.ScopeCallback = context => context.Kernel;
            return new BindingBuilder<TImplementation>(Binding);
        }

        public IBindingWhenInNamedWithOrOnSyntax<TImplementation> ToMethod<TImplementation>(Func<IContext, TImplementation> method) where TImplementation : T
        {
            Binding.Method = context => method(context);
            return new BindingBuilder<TImplementation>(Binding);
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> ToSelf()
        {
            Binding.Implementation = typeof(T);
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope()
        {
            return InScope(context => context.Kernel);
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> InThreadScope()
        {
            return InScope(context => Thread.CurrentThread);
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> InScope(Func<IContext, object> scope)
        {
            Binding.ScopeCallback = scope;
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> Named(string name)
        {
            Binding.Name = name;
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> WhenAnyAnchestorNamed(string name)
        {
            Binding.Condition = context =>
            {
                for (IContext parent = context.Parent; parent != null; parent = parent.Parent)
                    if (parent.Binding.Name == name) return true;
                return false;
            };
            return this;
        }
    }
}
