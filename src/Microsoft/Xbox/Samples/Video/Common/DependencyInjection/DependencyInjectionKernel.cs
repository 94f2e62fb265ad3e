using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace Microsoft.Xbox.Samples.Video.Common.DependencyInjection
{
    /// <summary>
    /// A reflection-based container. Stored service instances win over type mappings, which win
    /// over name mappings, and unmapped classes are created on the fly. Every returned object has
    /// its [Inject] properties filled.
    /// </summary>
    public class DependencyInjectionKernel
    {
        /// <summary>
        /// used by the IoC container to store string to type mappings
        /// </summary>
        Dictionary<string, string> nameMap = new Dictionary<string, string>();

        /// <summary>
        /// used by the IoC container to store type to type mappings
        /// </summary>
        Dictionary<Type, Type> typeMap = new Dictionary<Type, Type>();

        /// <summary>
        /// used by the IoC container to store service mappings
        /// </summary>
        Dictionary<Type, object> serviceMap = new Dictionary<Type, object>();

        ///<summary>
        ///adds a mapping from an assembly qualified type name to the assembly qualified name of the type to create
        ///</summary>
        ///<param name="from">the assembly qualified name of the requested type</param>
        ///<param name="to">the assembly qualified name of the concrete type</param>
        public void AddByTypeNameString(String from, String to)
        {
            // Dictionary.Add throws on duplicates in all three maps, so each key can be registered
            // only once.
            nameMap.Add(from, to);
        }

        public void AddByTemplatedType<TFrom, TTo>()
            where TFrom : class
            where TTo : TFrom
        {
            AddByType(typeof(TFrom), typeof(TTo));
        }

        public void AddByType(Type from, Type to)
        {
            typeMap.Add(from, to);
        }

        public void AddService(Type from, object service)
        {
            serviceMap.Add(from, service);
        }

        public void Remove(Type t)
        {
            if (serviceMap.ContainsKey(t))
            {
                serviceMap.Remove(t);
            }
            if (typeMap.ContainsKey(t))
            {
                typeMap.Remove(t);
            }
            if (nameMap.ContainsKey(t.AssemblyQualifiedName))
            {
                nameMap.Remove(t.AssemblyQualifiedName);
            }
        }

        public bool IsMapped(Type t)
        {
            // A type created on the fly without any registration reports false here.
            return serviceMap.ContainsKey(t) || typeMap.ContainsKey(t) || nameMap.ContainsKey(t.AssemblyQualifiedName);
        }
        
        public T Get<T>()
            where T : class
        {
            return Get(typeof(T)) as T;
        }
        
        public object GetServiceOrSingleton(Type type)
        {
            object foundValue;
            if (serviceMap.TryGetValue(type, out foundValue))
            {
                return foundValue;
            }
            return null;
        }

        public object Get(Type tGet)
        {
            object valueFound;

            //if we find an instance for the interface passed in at any stage of the lookup then return it
            #region service lookup

            if (serviceMap.ContainsKey(tGet))
            {
                // The stored instance has its [Inject] properties filled again on every Get, which
                // overwrites values that were set earlier.
                valueFound = serviceMap[tGet];
                PopulateProperties(valueFound);
                return valueFound;
            }

            string value;
            Type typeFrom;
            Type typeTo;

            //basically setup all name map mappings as type mappings - because lookups for assembly qualified interfaces can no longer be resolved
            if (nameMap.TryGetValue(tGet.AssemblyQualifiedName, out value))
            {
                typeFrom = tGet;
                typeTo = Type.GetType(value);
                // A name mapping is converted into a type mapping on first use. If the type
                // mapping already exists, it is kept and the name entry is dropped.
                nameMap.Remove(tGet.AssemblyQualifiedName);
                if (!typeMap.ContainsKey(typeFrom))
                {
                    typeMap.Add(typeFrom, typeTo);
                }
            }
            #endregion

            #region type lookup
            Type resolvedType;
            if (typeMap.TryGetValue(tGet, out resolvedType))
            {
                // Mapped types produce a new instance on every call, so they behave as transient,
                // not singleton.
                object resolvedInterface = Activator.CreateInstance(resolvedType);
                PopulateProperties(resolvedInterface);
                return resolvedInterface;
            }
            #endregion

            #region concrete type resolution

            //maybe its a class we just need to create and not store? 
            if (tGet.IsClass)
            {
                // Unregistered classes are created through their parameterless constructor. Each
                // one is new and not stored.
                var tValue = Activator.CreateInstance(tGet);
                PopulateProperties(tValue);
                return tValue;
            }

            #endregion

            // For non-class types, the designer and http hosts still try to create an instance
            // instead of throwing.
            if (DesignerProperties.IsInDesignTool || Application.Current.Host.Source.ToString().StartsWith("http://"))
            {
                object instance = Activator.CreateInstance(tGet);
                PopulateProperties(instance);
                return instance;
            }

            //no resolution path was found
            throw new DependencyInjectionException("missing registration:" + tGet.FullName);
        }

        internal void PopulateProperties(object instance)
        {
            var infos = instance.GetType().GetProperties();
            var toPopulate = new List<PropertyInfo>();
            foreach (var i in infos)
            {
                if (
                    i.IsDefined(typeof(InjectAttribute), true))
                {
                    toPopulate.Add(i);
                }
            }

            foreach (var prop in toPopulate)
            {
                // Each [Inject] property is resolved recursively. A cycle between types repeats
                // without end, and a failed resolution throws through the caller's Get.
                var matchingMapping = Get(prop.PropertyType);
                prop.SetValue(instance, matchingMapping, null);
            }
        }

        internal class DependencyInjectionException : ArgumentException
        {
            public DependencyInjectionException(string message)
                : base(message)
            {
            }
        }
    }
}
