using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Finds the data contracts that an object graph of a type may hold under a base type or an interface: every
    /// [DataContract] class, struct or enum of the type's own assembly and of the product assemblies it references
    /// (those built on EvraRen.Utilities, and this one), except the ones marked [IgnoreInDiscovery].
    /// </summary>
    public static class DataContractDiscovery
    {
        private static readonly string UtilitiesName = typeof(DataContractDiscovery).Assembly.GetName().Name;

        public static Type[] GetKnownTypes(Type rootType)
        {
            var assemblies = new Dictionary<string, Assembly>();
            var pending = new Stack<Assembly>(new[] { rootType.Assembly, typeof(DataContractDiscovery).Assembly });
            while (pending.Count > 0)
            {
                Assembly assembly = pending.Pop();
                if (assemblies.ContainsKey(assembly.FullName))
                    continue;
                assemblies.Add(assembly.FullName, assembly);
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    Assembly referenced = TryLoad(reference);
                    if (referenced != null && IsProductAssembly(referenced))
                        pending.Push(referenced);
                }
            }

            return assemblies.Values
                .SelectMany(GetLoadableTypes)
                .Where(type => !type.IsGenericTypeDefinition && type != rootType
                               && type.IsDefined(typeof(DataContractAttribute), false)
                               && !type.IsDefined(typeof(IgnoreInDiscoveryAttribute), false))
                .ToArray();
        }

        private static bool IsProductAssembly(Assembly assembly)
        {
            return assembly.GetName().Name == UtilitiesName
                   || assembly.GetReferencedAssemblies().Any(item => item.Name == UtilitiesName);
        }

        private static Assembly TryLoad(AssemblyName name)
        {
            try
            {
                return Assembly.Load(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(type => type != null);
            }
        }
    }
}
