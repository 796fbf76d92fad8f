/*
 * Helpers that grow a list on demand and shrink it from the end, disposing the items they remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Utilities{
    public static class CanvasExtensions {
        /// <summary>
        /// Appends new items until the index is valid, then returns the element at it; for example,
        /// Count 2 and index 4 adds three items.
        /// </summary>
        public static T AddOrModify<T>(this IList<T> collection, int index) where T: new() {
            while (index >= collection.Count) {
                collection.Add(new T());
            }
            return collection[index];
        }

        public static void TrimExcess<T>(this IList<T> collection, int count) where T : IDisposable{
            if (collection.Count <= count) {
                return;
            }

            // A List<T> disposes its tail and removes it with a single RemoveRange; other lists
            // dispose and remove their last item one at a time.
            var typedColl = collection as List<T>;
            if (typedColl != null) {
                typedColl.TrimExcess(count);
                return;
            }

            while (collection.Count > count) {
                var last = collection.Last();
                last.Dispose();
                collection.RemoveAt(collection.Count - 1);
            }
        }

        private static void TrimExcess<T>(this List<T> collection, int count) where T : IDisposable {
            // Items from index count onward are disposed first, in ascending order, and then
            // removed.
            for (var i = count; i < collection.Count; i++) {
                collection[i].Dispose();
            }
            collection.RemoveRange(count, collection.Count - count);
        }
    }
}
