// Stand-in for ExpressionEvaluator.TypeRegistry (the expression library, not served): the types that
// an expression may name, each under its name.
using System;
using System.Collections.Generic;

namespace ExpressionEvaluator
{
    public class TypeRegistry
    {
        internal Dictionary<string, Type> Types { get; } = new Dictionary<string, Type>();

        public void RegisterType(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            Types[name] = type ?? throw new ArgumentNullException(nameof(type));
        }

        /// <summary>Registers the type under its own name.</summary>
        public void RegisterType<T>()
        {
            RegisterType(typeof(T).Name, typeof(T));
        }
    }
}
