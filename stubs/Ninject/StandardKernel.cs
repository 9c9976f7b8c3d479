// Stand-in for Ninject's kernel (IKernel, StandardKernel, ActivationException): a small reflection container with
// Ninject's rules for choosing bindings, self-binding concrete classes, scoring constructors and scoping instances.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Ninject.Activation;
using Ninject.Activation.Caching;
using Ninject.Components;
using Ninject.Planning.Bindings;
using Ninject.Syntax;

namespace Ninject
{
    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message)
        {
        }
    }

    public interface IKernel
    {
        IComponentContainer Components { get; }
        IEnumerable<IBinding> GetBindings(Type service);
        IBindingToSyntax<T> Bind<T>();
        void Unbind<T>();
        void RemoveBinding(IBinding binding);
        T Get<T>();
        object Get(Type service);
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, List<IBinding>> _bindings = new Dictionary<Type, List<IBinding>>();
        private readonly ComponentContainer _components = new ComponentContainer();

        public StandardKernel()
        {
            _components.Add<ICache>(new Cache());
        }

        public IComponentContainer Components { get { return _components; } }

        public IEnumerable<IBinding> GetBindings(Type service)
        {
            lock (_bindings)
            {
                List<IBinding> bindings;
                return _bindings.TryGetValue(service, out bindings) ? bindings.ToList() : new List<IBinding>();
            }
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            Binding binding = new Binding(typeof(T));
            AddBinding(binding);
            return new BindingBuilder<T>(binding);
        }

        public void Unbind<T>()
        {
            lock (_bindings)
                _bindings.Remove(typeof(T));
        }

        public void RemoveBinding(IBinding binding)
        {
            lock (_bindings)
            {
                List<IBinding> bindings;
                if (_bindings.TryGetValue(binding.Service, out bindings)) bindings.Remove(binding);
            }
        }

        public T Get<T>()
        {
            return (T)Get(typeof(T));
        }

        public object Get(Type service)
        {
            return Resolve(service, null);
        }

        private void AddBinding(IBinding binding)
        {
            lock (_bindings)
            {
                List<IBinding> bindings;
                if (!_bindings.TryGetValue(binding.Service, out bindings)) _bindings[binding.Service] = bindings = new List<IBinding>();
                bindings.Add(binding);
            }
        }

        private object Resolve(Type service, IContext parent)
        {
            Context context = new Context(this, service, parent);
            IBinding binding = context.Binding = SelectBinding(context);
            for (IContext ancestor = parent; ancestor != null; ancestor = ancestor.Parent)
                if (ancestor.Binding == binding) throw new ActivationException(Error(service, "A cyclical dependency was detected."));

            ICache cache = _components.Get<ICache>();
            object scope = binding.ScopeCallback == null ? null : binding.ScopeCallback(context);
            object instance;
            if (scope != null && cache.TryGet(binding, scope, out instance)) return instance;

            instance = binding.Method != null ? binding.Method(context) : Construct(binding.Implementation, context);
            foreach (Func<IContext, object, object> action in binding.ActivationActions)
                instance = action(context, instance);
            if (scope != null) cache.Remember(binding, scope, instance);
            return instance;
        }

        /// <summary>
        /// Conditional bindings that hold come before unconditional ones, explicit ones before implicit self-bindings;
        /// two of the same rank are ambiguous. With none, a concrete class binds to itself.
        /// </summary>
        private IBinding SelectBinding(Context context)
        {
            lock (_bindings)
                return SelectBindingLocked(context);
        }

        private IBinding SelectBindingLocked(Context context)
        {
            List<IBinding> best = GetBindings(context.Service)
                .Where(binding => binding.Condition == null || binding.Condition(context))
                .GroupBy(binding => binding.IsConditional ? 0 : binding.IsImplicit ? 2 : 1)
                .OrderBy(rank => rank.Key).Select(rank => rank.ToList()).FirstOrDefault();
            if (best != null && best.Count > 1) throw new ActivationException(Error(context.Service, "More than one matching bindings are available."));
            if (best != null) return best[0];

            Type type = context.Service;
            if (type.IsInterface || type.IsAbstract || type.IsValueType || type == typeof(string) || type.ContainsGenericParameters)
                throw new ActivationException(Error(type, "No matching bindings are available, and the type is not self-bindable."));
            Binding self = new Binding(type) { Implementation = type, IsImplicit = true };
            AddBinding(self);
            return self;
        }

        /// <summary>
        /// Picks the public constructor as Ninject scores them: a point for each parameter, but one with neither an
        /// explicit binding nor a default value drops the constructor below all that can be filled.
        /// </summary>
        private object Construct(Type type, IContext context)
        {
            List<ConstructorInfo> best = type.GetConstructors()
                .GroupBy(Score).OrderByDescending(rank => rank.Key).Select(rank => rank.ToList()).FirstOrDefault();
            if (best == null) throw new ActivationException(Error(type, "No public constructor is available."));
            if (best.Count > 1) throw new ActivationException(Error(type, "Several constructors have the same priority."));

            object[] arguments = best[0].GetParameters()
                .Select(parameter => parameter.HasDefaultValue && !HasExplicitBinding(parameter.ParameterType)
                    ? parameter.DefaultValue
                    : Resolve(parameter.ParameterType, context))
                .ToArray();
            try
            {
                return best[0].Invoke(arguments);
            }
            catch (TargetInvocationException exception)
            {
                // A constructor's own exception reaches the caller as it was thrown, as with Ninject's injectors.
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
        }

        private int Score(ConstructorInfo constructor)
        {
            int score = 1;
            foreach (ParameterInfo parameter in constructor.GetParameters())
            {
                score++;
                if (score > 0 && !parameter.HasDefaultValue && !HasExplicitBinding(parameter.ParameterType))
                    score += int.MinValue;
            }
            return score;
        }

        private bool HasExplicitBinding(Type service)
        {
            return GetBindings(service).Any(binding => !binding.IsImplicit);
        }

        /// <summary>
        /// The message holds only the service name and the reason. Ninject's messages also give the
        /// activation path and suggestions.
        /// </summary>
        private static string Error(Type service, string reason)
        {
            return string.Format("Error activating {0}\n{1}", service.Name, reason);
        }
    }
}
