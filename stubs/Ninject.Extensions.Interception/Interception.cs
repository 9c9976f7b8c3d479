// Stand-in for Ninject.Extensions.Interception: IInterceptor/IInvocation and binding.Intercept().With<T>(), handing
// the proxy work on to Castle.Core's DynamicProxy.
using System.Reflection;
using Castle.DynamicProxy;
using Ninject.Extensions.Interception.Request;

namespace Ninject.Extensions.Interception
{
    public interface IInterceptor
    {
        void Intercept(IInvocation invocation);
    }

    public interface IInvocation
    {
        IProxyRequest Request { get; }
        void Proceed();
    }

    /// <summary>Hands each call on a Castle proxy to a Ninject-style interceptor.</summary>
    internal class CastleInterceptor : Castle.DynamicProxy.IInterceptor
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();
        private readonly IInterceptor _interceptor;

        private CastleInterceptor(IInterceptor interceptor)
        {
            _interceptor = interceptor;
        }

        public static object Proxy(System.Type service, object target, IInterceptor interceptor)
        {
            CastleInterceptor adapter = new CastleInterceptor(interceptor);
            return service.IsInterface
                ? Generator.CreateInterfaceProxyWithTarget(service, target, adapter)
                : Generator.CreateClassProxyWithTarget(service, target, adapter);
        }

        public void Intercept(Castle.DynamicProxy.IInvocation invocation)
        {
            _interceptor.Intercept(new Invocation(invocation));
        }

        private class Invocation : IInvocation, IProxyRequest
        {
            private readonly Castle.DynamicProxy.IInvocation _invocation;

            public Invocation(Castle.DynamicProxy.IInvocation invocation)
            {
                _invocation = invocation;
            }

            public IProxyRequest Request { get { return this; } }
            public object Target { get { return _invocation.InvocationTarget; } }
            public MethodInfo Method { get { return _invocation.Method; } }

            public void Proceed()
            {
                _invocation.Proceed();
            }
        }
    }
}

namespace Ninject.Extensions.Interception.Request
{
    /// <summary>The intercepted call: the object it goes to and the method.</summary>
    public interface IProxyRequest
    {
        /// <summary>
        /// Only the target and the method are given. Ninject's IProxyRequest also carries the
        /// call's arguments, so an interceptor here cannot see them.
        /// </summary>
        object Target { get; }
        MethodInfo Method { get; }
    }
}

namespace Ninject.Extensions.Interception.Infrastructure.Language
{
    using Ninject.Planning.Bindings;
    using Ninject.Syntax;

    public interface IAdviceTargetSyntax
    {
        IAdviceTargetSyntax With<TInterceptor>() where TInterceptor : IInterceptor;
    }

    public static class ExtensionsForIBindingSyntax
    {
        /// <summary>Each instance the binding makes is handed out wrapped in a proxy of the bound service.</summary>
        public static IAdviceTargetSyntax Intercept<T>(this IBindingWhenInNamedWithOrOnSyntax<T> bindingSyntax)
        {
            return new AdviceTargetSyntax(bindingSyntax.Binding);
        }

        private class AdviceTargetSyntax : IAdviceTargetSyntax
        {
            private readonly IBinding _binding;

            public AdviceTargetSyntax(IBinding binding)
            {
                _binding = binding;
            }

            public IAdviceTargetSyntax With<TInterceptor>() where TInterceptor : IInterceptor
            {
                _binding.ActivationActions.Add((context, instance) =>
                    CastleInterceptor.Proxy(_binding.Service, instance, context.Kernel.Get<TInterceptor>()));
                return this;
            }
        }
    }
}
