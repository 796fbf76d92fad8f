using System.Collections.Generic;
using System.Linq;
using EvraRen.Utilities;

namespace EvraRen.Domain.FlcAnalysis
{
    internal static class ListExtensions
    {
        /// <summary>
        /// The index of the largest value (the first of equal ones), or -1 when no item has a value.
        /// </summary>
        public static int MaxAt(this IList<double?> values)
        {
            return values.Any(value => value.HasValue) ? values.IndexMaxBy(value => value).Item2 : -1;
        }
    }
}
