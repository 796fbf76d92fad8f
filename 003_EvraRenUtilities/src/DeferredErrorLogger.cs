using System;
using System.Collections.Generic;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Used e.g. when an error to be logged might cause loss of callstack (such as in exception
    /// handling), or the logger is not available yet.
    /// </summary>
    public class DeferredErrorLogger
    {
        readonly List<string> _errors = new List<string>();

        /// <summary>
        /// Adds given error message to errors to be retrieved later.
        /// </summary>
        /// <exception cref="ArgumentException"><paramref name="errorMessage"/> not specified.</exception>
        public void Add(string errorMessage)
        {
            // Null, empty or whitespace-only messages are rejected so every stored entry has text.
            if (String.IsNullOrWhiteSpace(errorMessage))
            {
                throw new ArgumentException("String 'errorMessage' must not be null, empty or whitespace.", "errorMessage");
            }

            _errors.Add(errorMessage);
        }

        /// <summary>
        /// Returns all error messages, if any.
        /// </summary>
        public IReadOnlyCollection<string> GetErrors()
        {
            // Returns the live list, so a later ClearErrors or Add is visible to holders of this
            // reference.
            return _errors;
        }

        /// <summary>
        /// Clears the collection of error messages.
        /// </summary>
        public void ClearErrors()
        {
            _errors.Clear();
        }
    }
}
