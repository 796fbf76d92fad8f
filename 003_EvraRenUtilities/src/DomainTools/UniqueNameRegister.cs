using System;
using System.Collections.Generic;

namespace EvraRen.Utilities.DomainTools
{
    /// <summary>
    /// Provides a singleton approach to the unique naming registration. Supports unregistration.
    /// </summary>
    public sealed class UniqueNameRegister
    {
        /// <summary>
        /// A list, so each lookup scans every name. Comparison is ordinal and case-sensitive; null
        /// can be registered too.
        /// </summary>
        private readonly List<string> _register = new List<string>();

        /// <summary>
        /// Gets the singleton instance of the <see cref="UniqueNameRegister"/> class.
        /// </summary>
        public static UniqueNameRegister Instance
        {
            // Lazy singleton with no locking; the register is not synchronized.
            get { return _instance ?? (_instance = new UniqueNameRegister()); }
        }

        private UniqueNameRegister()
        {
        }

        /// <summary>
        /// Checks if the <paramref name="name"/> is unique.
        /// </summary>
        /// <param name="name">The unique name.</param>
        /// <returns>True if the name is unique; False otherwise.</returns>
        public bool IsUnique(string name)
        {
            // This does not reserve the name; another registration can claim it before
            // RegisterName is called.
            return !_register.Contains(name);
        }

        /// <summary>
        /// Registers name if it is unique.
        /// </summary>
        /// <param name="uniqueName">A unique name to register.</param>
        /// <exception cref="ArgumentException">This method throws when the <paramref name="uniqueName"/> is not unique!</exception>
        public void RegisterName(string uniqueName)
        {
            if (_register.Contains(uniqueName))
            {
                throw new ArgumentException("Input name is not unique!");
            }
            _register.Add(uniqueName);
        }

        /// <summary>
        /// Unregisters the name if registered.
        /// </summary>
        /// <param name="uniqueName">The name to unregister from the register.</param>
        /// <exception cref="ArgumentException">Thrown when the name <paramref name="uniqueName"/> is not already registered!</exception>
        public void UnregisterName(string uniqueName)
        {
            if (!_register.Contains(uniqueName))
            {
                throw new ArgumentException("Input name is not registered yet!");
            }
            _register.Remove(uniqueName);
        }

        /// <summary>
        /// Appends a new suffix until the name is unique.
        /// </summary>
        /// <param name="name">Initial name to append a suffix to.</param>
        /// <returns>Unique name.</returns>
        public string AppendUniqueSuffix(string name)
        {
            string output;
            int i = 0;

            do
            {
                // Suffixes start at (1) even when the bare name is free. Example: "A" with "A(1)"
                // registered gives "A(2)". The result is not registered here.
                output = name + "(" + ++i + ")";
            } while (_register.Contains(output));

            return output;
        }

        /// <summary>
        /// Resets current register (clears internal list of names).
        /// </summary>
        public void Reset()
        {
            _register.Clear();
        }
        private static UniqueNameRegister _instance;
    }
}
