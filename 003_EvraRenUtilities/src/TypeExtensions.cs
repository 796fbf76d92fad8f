using System;
using System.Linq;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Provides useful extensions for <see cref="Type"/> class.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Returns types of interfaces declared at the top level of (inherited by) a given type.
        /// </summary>
        /// <param name="type">The type to get interfaces for.</param>
        /// <returns>The array of types of interfaces declared by a given <paramref name="type"/>.</returns>
        public static Type[] GetTopLevelInterfaces(this Type type)
        {
            // Types with no base type, such as interfaces and object, are rejected as well as
            // null, because BaseType is needed below.
            if (type == null || type.BaseType == null)
            {
                throw new ArgumentNullException("type");
            }

            var allInterfaces = type.GetInterfaces();
            // Keeps only interfaces not inherited through another implemented interface, then
            // removes those already implemented by the base type. Example: class C : B, IList<int>
            // where B : IDisposable gives { IList<int> }.
            return allInterfaces.Where(x => !allInterfaces.Any(y => y.GetInterfaces().Contains(x))).Except(type.BaseType.GetInterfaces()).ToArray();
        }

        /// <summary>
        /// Gets the first argument types of generic interface <paramref name="interfaceType"/> implemented by given <paramref name="type"/>.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Let we have a generic interface
        /// <code>public interface IGenericMath&lt;T1, T2&lt;</code>
        /// and let this interface be implemented several times by a class, e.g.
        /// <code>public class MyMath : IGenericMath&lt;int, int&lt;, IGenericMath&lt;float, double><</code>
        /// then narrowest <paramref name="type"/> and most generic <paramref name="interfaceType"/> for this interface are
        /// <code>typeof(MyMath)</code> and <code>typeof(IGenericMath&lt;,>)</code>.
        /// </para>
        /// <para>
        /// The method <see cref="GetFirstArgumentTypesOfGenericInterface"/> returns a <c>Type[2]</c> array of types <c>typeof(int)</c> and <c>typeof(float)</c>,
        /// because these are the first arguments <c>T1</c> of generic interface <c>IGenericMath&lt;T1, T2></c> implemented by <c>MyMath</c> class.
        /// </para>
        /// </remarks>
        /// <param name="type">The type to get generic interfaces for.</param>
        /// <param name="interfaceType">The most generic type of generic interface to search for.</param>
        /// <returns>The array of types of the first arguments of generic interfaces of given generic type definition.</returns>
        public static Type[] GetFirstArgumentTypesOfGenericInterface(this Type type, Type interfaceType)
        {
            // Matches only when interfaceType is an open generic definition such as
            // typeof(IGenericMath<,>); a closed type never matches. Order follows GetInterfaces,
            // which is unspecified.
            return (
                from t in type.GetInterfaces()
                where t.IsGenericType && t.GetGenericTypeDefinition() == interfaceType
                select t.GetGenericArguments()[0]).ToArray();
        }

        /// <summary>
        /// Checks if the <paramref name="type"/> is generic and if so, gets the generic type definition. If the type isn't generic, the <paramref name="type"/> is returned unmodified.
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <returns>Generic type definition or the type itself if it isn't generic.</returns>
        public static Type GetGenericTypeDefinitionIfApplicable(this Type type)
        {
            // Both generic definitions and constructed types count as generic here, so an open
            // definition is returned unchanged.
            if (!type.IsGenericType)
            {
                return type;
            }

            return type.GetGenericTypeDefinition();
        }

        /// <summary>
        /// Checks if the <paramref name="type"/> is generic and if so, makes the generic type using the type arguments of the <paramref name="concreteType"/>. If the type isn't generic, the <paramref name="type"/> is returned unmodified.
        /// </summary>
        /// <param name="type">The type to check.</param>
        /// <param name="concreteType">The concrete type that this type will be (created from).</param>
        /// <returns>Concrete type compatible with the <paramref name="concreteType"/>.</returns>
        public static Type GetConcreteTypeFromGenericTypeIfApplicable(this Type type, Type concreteType)
        {
            // MakeGenericType works only on a generic type definition, so a constructed type
            // throws InvalidOperationException, and the argument count of concreteType must match.
            if (!type.IsGenericType)
            {
                return type;
            }

            // A non-generic concreteType supplies no arguments, so MakeGenericType throws
            // ArgumentException.
            return type.MakeGenericType(concreteType.GetGenericArguments());
        }
    }
}
