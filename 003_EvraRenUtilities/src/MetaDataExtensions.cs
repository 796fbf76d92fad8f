using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Provides extension methods to various properties, classes and enums etc.
    /// </summary>
    public static class MetaDataExtensions
    {
        /// <summary>
        /// Cache keyed by the boxed enum value; it is filled lazily and never cleared, and every
        /// access to it is made under a lock on the dictionary itself.
        /// </summary>
        private static readonly Dictionary<Enum, string> EnumToDescription = new Dictionary<Enum, string>();

        /// <summary>
        /// Determines whether an enummerated type element has an attribute <see cref="BrowsableAttribute"/>= false
        /// </summary>
        /// <param name="value">This extension method is applied to this element.</param>
        /// <returns>True if this element is marked as <see cref="BrowsableAttribute"/>= false</returns>
        public static bool IsEnumObsolete(this Enum value)
        {
            // Scans every member rather than reflecting on the value directly, so a value that is
            // not a defined member always gives false.
            var type = value.GetType();
            foreach (Enum element in Enum.GetValues(type))
            {
                // The first member with the matching name is used; each member is reflected even
                // after the value has already been passed.
                var as_obsolete = type.GetMember(element.ToString())[0].GetCustomAttributes(typeof(BrowsableAttribute), false);
                if (as_obsolete.Length > 0 && !((BrowsableAttribute)as_obsolete[0]).Browsable && value.Equals(element))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the description associated with the specified property.
        /// </summary>
        /// <param name="obj">Any object which has the property <paramref name="propertyName"/></param>
        /// <param name="propertyName">The name of the property of <paramref name="obj"/></param>
        /// <returns>description if set; null otherwise.</returns>
        /// <exception cref="ArgumentException">
        /// If the <paramref name="propertyName"/> is not the name of the property in type of <paramref name="obj"/>.
        /// </exception>
        public static string GetPropertyDescription(this object obj, string propertyName)
        {
            string result = null;
            var prop = obj.GetType().GetProperty(propertyName);
            if (prop == null)
            {
                throw new ArgumentException("propertyName");
            }
            var attributes = prop.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                result = ((DescriptionAttribute)attributes[0]).Description;
            }
            return result;
        }

        /// <summary>
        /// Gets the description associated with the specified enumerated type element.
        /// </summary>
        /// <param name="value">An element of the enumerated type.</param>
        /// <returns>description if set; human readable element's name otherwise.</returns>
        public static string GetDescription(this Enum value)
        {
            string result = null;

            // Values are cached per boxed value, so two enum types sharing a numeric value stay
            // separate because Enum equality also compares the type.
            bool cached;
            lock (EnumToDescription)
            {
                cached = EnumToDescription.TryGetValue(value, out result);
            }
            if (!cached)
            {
                var type = value.GetType();
                // Undefined values, including combined flag values, have no name, so null is
                // cached and returned for them.
                var name = Enum.GetName(type, value);
                if (name != null)
                {
                    var field = type.GetField(name);
                    if (field != null)
                    {
                        var attr = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                        var attr2 = Attribute.GetCustomAttribute(field, typeof(DisplayNameAttribute)) as DisplayNameAttribute;
                        // Description takes priority over DisplayName, which takes priority over
                        // the raw member name.
                        if (attr != null && attr.Description != null)
                        {
                            result = attr.Description;
                        }
                        else if (attr2 != null && attr2.DisplayName != null)
                        {
                            result = attr2.DisplayName;
                        }
                        else
                        {
                            result = name;
                        }
                    }
                }
                // The indexer rather than Add, so a concurrent insert of the same key stores the
                // same result instead of throwing.
                lock (EnumToDescription)
                {
                    EnumToDescription[value] = result;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets an array of browsable values of an enumerated type.
        /// </summary>
        /// <param name="enumType">An enumerated type.</param>
        /// <returns>
        /// An array with only browsable values of enum type <paramref name="enumType"/>.
        /// </returns>
        public static Array GetBrowsableValues(this Type enumType)
        {
            // Non-enum types return null rather than an empty array, so callers must check for
            // null.
            if (!enumType.IsEnum)
            {
                return null;
            }
            var values = Enum.GetValues(enumType);
            var list = new List<object>();
            foreach (var value in values)
            {
                // For several members that share one value, GetValues yields that value more than
                // once and GetName picks one name, so the Browsable check uses that name's
                // attribute for each copy.
                var val = Enum.GetName(enumType, value);
                if (val != null)
                {
                    BrowsableAttribute attributes = Attribute.GetCustomAttribute(
                        enumType.GetField(val), typeof(BrowsableAttribute)) as BrowsableAttribute;
                    // Members without the attribute count as browsable; only an explicit
                    // Browsable(false) hides a member.
                    if (attributes == null || attributes.Browsable)
                    {
                        list.Add(value);
                    }
                }
            }
            // The result is object[], not an array of the enum type, so casting it to TEnum[]
            // fails.
            return list.ToArray();
        }

        /// <summary>
        /// Gets the specified attribute <typeparamref name="T"/> of an enumerated type element
        /// </summary>
        /// <typeparam name="T">A subclass of <see cref="Attribute"/>.</typeparam>
        /// <param name="value">An element of the enumerated type.</param>
        /// <returns>An attribute of type <typeparamref name="T"/> assigned to an enumerated type element.</returns>
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            var type = value.GetType();
            var name = Enum.GetName(type, value);
            if (name != null)
            {
                var field = type.GetField(name);
                if (field != null)
                {
                    // Returns null when the member lacks the attribute; multiple instances of T
                    // make GetCustomAttribute throw AmbiguousMatchException.
                    return (T)Attribute.GetCustomAttribute(field, typeof(T));
                }
            }

            // Undefined or combined flag values have no field, so they always give null.
            return null;
        }
    }
}
