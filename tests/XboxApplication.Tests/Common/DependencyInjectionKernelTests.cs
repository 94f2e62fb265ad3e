/*
 * Pins down how the dependency injection kernel resolves a type. A stored service instance comes
 * first, then a type-to-type mapping, then a mapping given as assembly-qualified name strings, and
 * last, plain creation of an unmapped class. It also checks that only properties marked Inject are
 * filled and that a type mapping yields a new object on each Get. A further test checks that the
 * static IoC facade shares one singleton between two registrations of the same class.
 */
using System;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;
using Microsoft.Xbox.Samples.Video.Common.InversionOfControl;
using Xunit;

namespace XboxApplication.Tests.Common
{
    public class DependencyInjectionKernelTests
    {
        public interface IPart
        {
        }

        public class PartA : IPart
        {
        }

        public class PartB : IPart
        {
        }

        public class Consumer
        {
            [Inject]
            public IPart Part { get; set; }

            public IPart NotInjected { get; set; }
        }

        [Fact]
        public void StoredServiceWinsOverTypeMapping()
        {
            var kernel = new DependencyInjectionKernel();
            var service = new PartB();
            kernel.AddByType(typeof(IPart), typeof(PartA));
            // Both kinds of entry exist for IPart, and Get returns the stored PartB rather than a
            // new PartA.
            kernel.AddService(typeof(IPart), service);

            Assert.Same(service, kernel.Get<IPart>());
        }

        [Fact]
        public void TypeMappingWinsOverNameMappingAndIsTransient()
        {
            var kernel = new DependencyInjectionKernel();
            kernel.AddByTypeNameString(typeof(IPart).AssemblyQualifiedName, typeof(PartB).AssemblyQualifiedName);
            kernel.AddByType(typeof(IPart), typeof(PartA));

            var first = kernel.Get<IPart>();

            Assert.IsType<PartA>(first);
            // A second Get gives another PartA, so type mappings are not cached.
            Assert.NotSame(first, kernel.Get<IPart>());
        }

        [Fact]
        public void NameMappingResolvesAndUnmappedClassesAreCreated()
        {
            var kernel = new DependencyInjectionKernel();
            kernel.AddByTypeNameString(typeof(IPart).AssemblyQualifiedName, typeof(PartB).AssemblyQualifiedName);

            Assert.IsType<PartB>(kernel.Get<IPart>());
            Assert.True(kernel.IsMapped(typeof(IPart)));
            Assert.False(kernel.IsMapped(typeof(Consumer)));
            // Consumer has no mapping at all, yet it is still created.
            Assert.NotNull(kernel.Get<Consumer>());
        }

        [Fact]
        public void FillsInjectPropertiesOnly()
        {
            var kernel = new DependencyInjectionKernel();
            var service = new PartA();
            kernel.AddService(typeof(IPart), service);

            var consumer = kernel.Get<Consumer>();

            Assert.Same(service, consumer.Part);
            // NotInjected has no Inject attribute, so it stays null even though an IPart service
            // is available.
            Assert.Null(consumer.NotInjected);
        }

        [Fact]
        public void SingletonOfItselfIsStoredOnce()
        {
            // IoC is static across tests, so it is cleared before registering, and DeclareReady is
            // called before any Get.
            IoC.Clear();
            IoC.RegisterAsSingleton<PartA, PartA>();
            IoC.RegisterAsSingleton<IPart, PartA>();
            IoC.DeclareReady();

            Assert.Same(IoC.Get<PartA>(), IoC.Get<IPart>());
        }

        [Fact]
        public void UnresolvableInterfaceThrows()
        {
            new System.Windows.Application();
            var kernel = new DependencyInjectionKernel();

            // ThrowsAny also accepts exception types derived from ArgumentException.
            Assert.ThrowsAny<ArgumentException>(() => kernel.Get<IPart>());
        }
    }
}
