using System;

namespace EvraRen.Utilities.Contracts
{
    /// <summary>
    /// Provides simple precondition and assertion checks.
    /// </summary>
    public static class LegacyContract
    {
        /// <summary>
        /// Throws an exception of type <typeparamref name="TException"/> if the <paramref name="condition"/> is false.
        /// </summary>
        /// <typeparam name="TException">The type of exception to throw.</typeparam>
        /// <param name="condition">The condition that must hold.</param>
        public static void Requires<TException>(bool condition) where TException : Exception
        {
            if (!condition)
            {
                // TException needs a public parameterless constructor, otherwise Activator throws
                // MissingMethodException instead.
                throw (TException)Activator.CreateInstance(typeof(TException));
            }
        }

        /// <summary>
        /// Throws an exception of type <typeparamref name="TException"/> with <paramref name="userMessage"/> if the <paramref name="condition"/> is false.
        /// </summary>
        /// <typeparam name="TException">The type of exception to throw.</typeparam>
        /// <param name="condition">The condition that must hold.</param>
        /// <param name="userMessage">The message passed to the exception.</param>
        public static void Requires<TException>(bool condition, string userMessage) where TException : Exception
        {
            if (!condition)
            {
                // TException needs a public constructor taking one string. For ArgumentException
                // and ArgumentNullException this string binds to the message and the parameter
                // name respectively, so the text lands in different places.
                throw (TException)Activator.CreateInstance(typeof(TException), new object[] { userMessage });
            }
        }

        /// <summary>
        /// Throws an <see cref="InvalidOperationException"/> if the <paramref name="condition"/> is false.
        /// </summary>
        /// <param name="condition">The condition that must hold.</param>
        public static void Assert(bool condition)
        {
            if (!condition)
            {
                // Failures always give an InvalidOperationException with no message.
                throw new InvalidOperationException();
            }
        }
    }
}
