/*
 * Exercises the static IoC container. Resolve<T>().With<U>() binds an interface to a type and
 * Get<T> builds instances; AsSingleton and AddLoggingInterceptor change how a binding is served.
 * The tests go through static calls and reset nothing, so each uses its own interfaces, and
 * IRepository is rebound only within its own test.
 */
using System;
using MitaTo.DependencyResolution;
using Xunit;

namespace Foundation.Tests
{
    public class IoCTests
    {
        public interface IRepository { }
        public class DbRepository : IRepository { }
        public class XmlRepository : IRepository { }

        public interface IClock { }
        public class SystemClock : IClock { }

        public interface ISettings { }
        public class Settings : ISettings { }

        public interface IUnbound { }

        public interface ICalculator
        {
            int Add(int a, int b);
            void Fail();
        }

        public class Calculator : ICalculator
        {
            public int Add(int a, int b) { return a + b; }
            public void Fail() { throw new InvalidOperationException("fail"); }
        }

        /// <summary>Like VKDGroupAssignment: an unbound class whose constructors IoC chooses between.</summary>
        public class Assignment
        {
            public Assignment() { }
            public Assignment(IClock clock) { Clock = clock; }
            public IClock Clock { get; private set; }
        }

        [Fact]
        public void BoundInterfaceResolvesAndResolvingAgainReplacesTheBinding()
        {
            IoC.Resolve<IRepository>().With<DbRepository>();
            Assert.IsType<DbRepository>(IoC.Get<IRepository>());
            // Without AsSingleton, each Get builds a new instance.
            Assert.NotSame(IoC.Get<IRepository>(), IoC.Get<IRepository>());

            // A second With on the same interface replaces the first binding instead of adding to
            // it.
            IoC.Resolve<IRepository>().With<XmlRepository>();
            Assert.IsType<XmlRepository>(IoC.Get<IRepository>());
        }

        [Fact]
        public void UnboundClassIsBuiltThroughTheConstructorItCanFill()
        {
            IoC.Resolve<IClock>().With<SystemClock>();
            // Assignment itself is unbound; the container is expected to choose the constructor
            // taking IClock, which it can fill, over the parameterless one.
            Assert.IsType<SystemClock>(IoC.Get<Assignment>().Clock);
        }

        [Fact]
        public void SingletonIsBuiltOnce()
        {
            IoC.Resolve<ISettings>().With<Settings>().AsSingleton();
            Assert.Same(IoC.Get<ISettings>(), IoC.Get<ISettings>());
        }

        [Fact]
        public void UnboundInterfaceThrowsMissingObjectBinding()
        {
            // No test binds IUnbound, so this outcome does not depend on test order.
            Assert.Throws<MissingObjectBindingException>(() => IoC.Get<IUnbound>());
        }

        [Fact]
        public void LoggingInterceptorPassesResultsAndExceptionsThrough()
        {
            IoC.Resolve<ICalculator>().With<Calculator>().AddLoggingInterceptor();
            ICalculator calculator = IoC.Get<ICalculator>();
            // The interceptor hands back a proxy rather than the Calculator itself, yet results
            // and the original exception type still pass through.
            Assert.IsNotType<Calculator>(calculator);
            Assert.Equal(5, calculator.Add(2, 3));
            Assert.Throws<InvalidOperationException>(() => calculator.Fail());
        }
    }
}
