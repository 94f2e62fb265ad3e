/*
 * Holds one process-wide injection kernel behind static methods and blocks reads during start-up.
 * DeclareInit records the initializing thread. Until DeclareReady sets threadId to 0 and signals
 * the event, Get and Buildup on any other thread block; registration methods are never gated.
 * Clear swaps in an empty kernel, dropping all registrations and singletons.
 */
using System;
using System.Threading;
using Microsoft.Xbox.Samples.Video.Common.DependencyInjection;

namespace Microsoft.Xbox.Samples.Video.Common.InversionOfControl
{
    public static class IoC
    {
        static ManualResetEvent readyEvent = new ManualResetEvent(false);
        /// <summary>
        /// It is -1 until DeclareInit and 0 once ready. While it is -1, no managed thread id
        /// matches, so every reading thread waits.
        /// </summary>
        static int threadId = -1;
        static DependencyInjectionKernel container = new DependencyInjectionKernel();

        public static void DeclareInit()
        {
            threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
        }

        public static void Clear()
        {
            container = new DependencyInjectionKernel();
        }

        public static void DeclareReady()
        {
            threadId = 0;
            // Nothing in this class resets the event, so once it is set, later reads never block,
            // even after Clear.
            readyEvent.Set();
        }

        public static void CheckAccess()
        {
            if (System.ComponentModel.DesignerProperties.IsInDesignTool)
            {
                return;
            }

            //we haven't even started getting objects yet - so wait for the readyEvent.
            if (threadId != 0 && System.Threading.Thread.CurrentThread.ManagedThreadId != threadId)
            {
                readyEvent.WaitOne();
            }
        }

        public static void Register<TFrom, TTo>()
            where TFrom : class
            where TTo : TFrom
        {
            container.AddByTemplatedType<TFrom, TTo>();
        }

        public static void RegisterAsSingleton<TFrom, TTo>()
            where TFrom : class
            where TTo : class, TFrom
        {
            // An instance already stored under TTo is reused, so mapping several interfaces to the
            // same class shares one object.
            TTo t = null;

            object tExisting = container.GetServiceOrSingleton(typeof(TTo));
            if (tExisting != null)
            {
                t = tExisting as TTo;
            }

            if (t == null)
            {
                t = Activator.CreateInstance<TTo>();
                container.AddService(typeof(TTo), t);
            }

            // Adding with Dictionary.Add throws if TFrom is already registered; a class registered
            // as itself is stored once, under TTo.
            if (typeof(TFrom) != typeof(TTo))
            {
                container.AddService(typeof(TFrom), t);
            }
        }

        public static void Register(Type from, Type to)
        {
            // A type mapping builds a fresh instance through Activator on every Get.
            container.AddByType(from, to);
        }

        public static void Register(Type from, object instance)
        {
            // A stored instance is returned as-is on every Get, with its Inject properties filled
            // again each time.
            container.AddService(from, instance);
        }

        public static void Register<T>(T instance)
        {
            container.AddService(typeof(T), instance);
        }

        public static T Get<T>()
            where T : class
        {
            CheckAccess();

            return container.Get<T>();
        }

        public static object Get(Type type)
        {
            CheckAccess();
            return container.Get(type);
        }

        public static void Buildup<T>(T t)
        {
            CheckAccess();
            // Fills the Inject properties of an object created elsewhere, resolving each one
            // through the same kernel.
            container.PopulateProperties(t);
        }

        public static bool IsRegistered(Type type)
        {
            return container.IsMapped(type);
        }

        public static void Unregister(Type interfaceType)
        {
            container.Remove(interfaceType);
        }
    }
}
