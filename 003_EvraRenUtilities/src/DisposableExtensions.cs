using System;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Provides extension methods to the <see cref="IDisposable"/> objects.
    /// </summary>
    public static class DisposableExtensions
    {
        /// <summary>
        /// Releases some disposable object <paramref name="disposable"/> if that object is not null and returns a value that indicates if it was valid.
        /// </summary>
        /// <param name="disposable">The object to release; may be null.</param>
        /// <returns>
        /// True if the object was valid; false otherwise.
        /// </returns>
        public static bool DisposeIfValid(this IDisposable disposable)
        {
            // A null disposable is skipped and reported as false; for any other object Dispose is
            // called and true is returned.
            if (disposable != null)
            {
                disposable.Dispose();
                return true;
            }
            return false;
        }
    }
}
