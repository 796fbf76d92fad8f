using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Base of value-like objects: two instances are equal when all their fields are equal
    /// (collections element by element), and <see cref="Clone"/> gives an equal, separate copy
    /// (nested objects, arrays and lists are copied too; event handlers are not).
    /// </summary>
    [DataContract]
    public abstract class MemberwiseEqualityAndClonableObject : ICloneable
    {
        /// <summary>
        /// DeclaredOnly is needed because GetFields walks the base types itself. Without it,
        /// inherited public and protected fields would be listed once per level.
        /// </summary>
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public virtual object Clone()
        {
            // MemberwiseClone gives a shallow copy first. The loop then replaces every field with
            // a deep copy, and sets delegate fields to null so the copy shares no event
            // subscribers.
            object copy = MemberwiseClone();
            foreach (FieldInfo field in GetFields(GetType()))
            {
                field.SetValue(copy, field.FieldType.IsSubclassOf(typeof(Delegate)) ? null : CloneValue(field.GetValue(this)));
            }
            return copy;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The types must match exactly, so a derived instance never equals its base and Equals
            // stays symmetric.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            return GetFields(GetType())
                .Where(field => !field.FieldType.IsSubclassOf(typeof(Delegate)))
                .All(field => ValuesEqual(field.GetValue(this), field.GetValue(obj)));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Collections (but not strings) and delegates are left out of the hash, because
                // Equals compares collections by element and ignores delegates. A reference-based
                // hash would give equal objects different hashes.
                int hash = GetType().GetHashCode();
                foreach (FieldInfo field in GetFields(GetType()))
                {
                    object value = field.GetValue(this);
                    if (value != null && (value is string || !(value is IEnumerable)) && !(value is Delegate))
                    {
                        hash = hash * 31 + value.GetHashCode();
                    }
                }
                return hash;
            }
        }

        private static IEnumerable<FieldInfo> GetFields(Type type)
        {
            // Stops before object, so fields of every base class up to it are included.
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                foreach (FieldInfo field in current.GetFields(InstanceFields))
                {
                    yield return field;
                }
            }
        }

        private static object CloneValue(object value)
        {
            switch (value)
            {
                case MemberwiseEqualityAndClonableObject cloneable:
                    return cloneable.Clone();
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    // Only one-dimensional arrays get their elements cloned. Arrays of higher rank
                    // keep the element references from the shallow Array.Clone.
                    for (int i = 0; i < arrayCopy.Length && array.Rank == 1; i++)
                    {
                        arrayCopy.SetValue(CloneValue(array.GetValue(i)), i);
                    }
                    return arrayCopy;
                // Only generic lists with a parameterless constructor are rebuilt item by item.
                // Any other collection or object is shared by reference with the copy.
                case IList list when value.GetType().IsGenericType && value.GetType().GetConstructor(Type.EmptyTypes) != null:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CloneValue(item));
                    }
                    return listCopy;
                default:
                    return value;
            }
        }

        private static bool ValuesEqual(object first, object second)
        {
            // Strings are IEnumerable but are compared as values. Nested collections are compared
            // recursively through ItemComparer, so a list of arrays is compared down to the
            // elements.
            if (first is IEnumerable firstItems && second is IEnumerable secondItems && !(first is string))
            {
                return firstItems.Cast<object>().SequenceEqual(secondItems.Cast<object>(), ItemComparer.Instance);
            }
            return Equals(first, second);
        }

        private sealed class ItemComparer : IEqualityComparer<object>
        {
            public static readonly ItemComparer Instance = new ItemComparer();

            public new bool Equals(object x, object y) => ValuesEqual(x, y);

            public int GetHashCode(object obj) => obj?.GetHashCode() ?? 0;
        }
    }
}
