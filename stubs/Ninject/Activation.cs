// Stand-in for Ninject's activation context and instance cache (Ninject.Activation, Ninject.Activation.Caching).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ninject.Planning.Bindings;

namespace Ninject.Activation
{
    /// <summary>One resolution: the binding chosen and the resolution that asked for it.</summary>
    public interface IContext
    {
        IKernel Kernel { get; }
        IBinding Binding { get; }
        IContext Parent { get; }
    }

    internal class Context : IContext
    {
        public Context(IKernel kernel, Type service, IContext parent)
        {
            Kernel = kernel;
            Service = service;
            Parent = parent;
        }

        public IKernel Kernel { get; private set; }
        public Type Service { get; private set; }
        public IBinding Binding { get; set; }
        public IContext Parent { get; private set; }
    }
}

namespace Ninject.Activation.Caching
{
    public interface ICache
    {
        bool TryGet(IBinding binding, object scope, out object instance);
        void Remember(IBinding binding, object scope, object instance);
        /// <summary>Forgets (and disposes) every instance kept for the scope object.</summary>
        void Clear(object scope);
    }

    /// <summary>Instances per scope object, held only as long as the scope object lives.</summary>
    internal class Cache : ICache
    {
        private readonly ConditionalWeakTable<object, Dictionary<IBinding, object>> _entries = new ConditionalWeakTable<object, Dictionary<IBinding, object>>();

        public bool TryGet(IBinding binding, object scope, out object instance)
        {
            lock (_entries)
            {
                instance = null;
                Dictionary<IBinding, object> instances;
                return _entries.TryGetValue(scope, out instances) && instances.TryGetValue(binding, out instance);
            }
        }

        public void Remember(IBinding binding, object scope, object instance)
        {
            lock (_entries)
                _entries.GetOrCreateValue(scope)[binding] = instance;
        }

        public void Clear(object scope)
        {
            Dictionary<IBinding, object> instances;
            lock (_entries)
            {
                if (!_entries.TryGetValue(scope, out instances)) return;
                _entries.Remove(scope);
            }
            // Each instance is disposed directly here, while Ninject runs it through its
            // deactivation pipeline, where disposal is one step.
            foreach (object instance in instances.Values)
            {
                IDisposable disposable = instance as IDisposable;
                if (disposable != null) disposable.Dispose();
            }
        }
    }
}

namespace Ninject.Components
{
    public interface IComponentContainer
    {
        T Get<T>();
    }

    internal class ComponentContainer : IComponentContainer
    {
        private readonly Dictionary<Type, object> _components = new Dictionary<Type, object>();

        public void Add<T>(T component)
        {
            _components[typeof(T)] = component;
        }

        public T Get<T>()
        {
            return (T)_components[typeof(T)];
        }
    }
}
