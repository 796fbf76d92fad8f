/*
 * Wraps a read-only list of disposables in a DisposableIList. AsDisposable rejects a null list,
 * while AsDisposableOrNull returns null for it, so callers can wrap lists that may be absent.
 */
using System;
using System.Collections.Generic;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Utilities
{
    public static class DisposableIListExtensions
    {
        public static DisposableIList<T> AsDisposable<T>(this IReadOnlyList<T> list) where T : IDisposable
        {
            LegacyContract.Requires<ArgumentNullException>(list != null, "list");

            return new DisposableIList<T>(list);
        }

        public static DisposableIList<T> AsDisposableOrNull<T>(this IReadOnlyList<T> list) where T : IDisposable
        {
            if (list == null)
            {
                return null;
            }

            return new DisposableIList<T>(list);
        }
    }
}
