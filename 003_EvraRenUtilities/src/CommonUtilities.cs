/*
 * Generic helpers that exchange two variables by reference, or put a pair in ascending order and
 * return whether they were exchanged.
 */
using System;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Utilities{
    public static class CommonUtilities {
        public static void Swap<T>(ref T x1, ref T y1) {
            var tmp = x1;
            x1 = y1;
            y1 = tmp;
        }

        public static bool SwapIfGreater<T>(ref T smaller, ref T greater) where T : IComparable<T> {
            var hasSwapped = smaller.CompareTo(greater) > 0;
            if (hasSwapped) {
                Swap(ref smaller, ref greater);
            }
            return hasSwapped;
        }
    }
}
