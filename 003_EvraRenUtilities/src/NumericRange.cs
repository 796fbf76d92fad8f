/*
 * Models a closed numeric interval [Min, Max] for any T, using a TNumericOperations instance for
 * the arithmetic that T's interfaces cannot express. Containment, intersection and union compare
 * bounds with CompareTo. MergeIntersections splits a set of possibly overlapping ranges into
 * sorted, non-overlapping pieces at every bound and can snap nearby bounds together. The sealed
 * subclasses fix the element type and the data contract name; RangeD also exposes the protected
 * operations publicly and wraps their results as RangeD.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Utilities{
    [DataContract(Name = "NR")]
    public class NumericRange<T, TNumericOperations> : MemberwiseEqualityAndClonableObject where T : struct, IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable where TNumericOperations : INumericOperations<T>, new() {
        [DataMember(EmitDefaultValue = false)]
        public T Min { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public T Max { get; set; }

        [Browsable(false)]
        public bool IsValid => (Min.CompareTo(Max) < 0) || ((Min.CompareTo(Max) == 0) && (Min.CompareTo(default(T)) != 0));

        [Browsable(false)]
        public T RangeSize => Ops.Add(Max, Ops.Negate(Min));

        [Browsable(false)]
        public T MiddlePoint => Ops.Halve(Ops.Add(Max, Min));

        /// <summary>
        /// One shared instance per closed generic type, created through its required parameterless
        /// constructor.
        /// </summary>
        private static readonly TNumericOperations Ops = Activator.CreateInstance<TNumericOperations>();

        public NumericRange() : this(default(T), default(T)) {
        }

        protected NumericRange(T min, T max) {
            Min = min;
            Max = max;
        }

        protected NumericRange(NumericRange<T, TNumericOperations> other) : this(other.Min, other.Max) {
        }

        public bool ContainsValue(T value) {
            // Closed at both ends, so [1, 3] contains both 1 and 3.
            return (Min.CompareTo(value) <= 0) && (value.CompareTo(Max) <= 0);
        }

        protected bool ContainsRange(NumericRange<T, TNumericOperations> other) {
            return ContainsValue(other.Min) && ContainsValue(other.Max);
        }

        protected NumericRange<T, TNumericOperations> GetIntersection(NumericRange<T, TNumericOperations> other) {
            var maxLowerBound = GetMaxValue(Min, other.Min);
            var minUpperBound = GetMinValue(Max, other.Max);

            // The overlap runs from the larger lower bound to the smaller upper bound. For
            // example, [1, 5] and [3, 8] give [3, 5], touching ranges give a single point, and
            // disjoint ranges give null.
            return maxLowerBound.CompareTo(minUpperBound) <= 0 ? new NumericRange<T, TNumericOperations>(maxLowerBound, minUpperBound) : null;
        }

        protected NumericRange<T, TNumericOperations> GetUnifyingUnion(NumericRange<T, TNumericOperations> other) {
            var minLowerBound = GetMinValue(Min, other.Min);
            var maxUpperBound = GetMaxValue(Max, other.Max);

            // Spans both ranges including any gap between them; for example, [1, 2] and [5, 6]
            // give [1, 6].
            return new NumericRange<T, TNumericOperations>(minLowerBound, maxUpperBound);
        }

        protected static NumericRange<T, TNumericOperations>[] MergeIntersections(IEnumerable<NumericRange<T, TNumericOperations>> ranges, T maxUnifyingDistance) {
            var range = ranges.ToArray();
            // Bounds within maxUnifyingDistance count as equal. For example, [0, 2] and [2.1, 4]
            // with distance 0.2 add 0, 2 and 4 while 2.1 is dropped, which yields [0, 2] and [2,
            // 4] and closes the gap.
            var comparer = new ProximityComparer(maxUnifyingDistance);
            // Added one by one: the set's bulk constructor sorts and then drops neighbours, which
            // with this comparer keeps other bounds than adding them in the ranges' order.
            var boundaries = new SortedSet<T>(comparer);
            foreach (var bound in range.SelectMany(r => new[]{r.Min, r.Max})) {
                boundaries.Add(bound);
            }

            var mergedRanges = new List<NumericRange<T, TNumericOperations>>(boundaries.Count);
            T? lastBoundary = null;
            // Consecutive bounds form candidate pieces, and a piece is kept only if its midpoint
            // lies in some input range. For example, [0, 2], [1, 3] and [5, 6] give pieces [0, 1],
            // [1, 2], [2, 3] and [5, 6], while [3, 5] is dropped because its midpoint 4 lies in
            // none of them.
            foreach (var boundary in boundaries) {
                if (lastBoundary == null) {
                    lastBoundary = boundary;
                    continue;
                }

                var newRange = new NumericRange<T, TNumericOperations>(lastBoundary.Value, boundary);
                if (range.Any(r => r.ContainsValue(newRange.MiddlePoint))) {
                    mergedRanges.Add(newRange);
                }

                lastBoundary = boundary;
            }

            return mergedRanges.ToArray();
        }

        private static T GetAbsValue(T val1) {
            // Absolute value via Negate, used only by the comparer's distance test.
            if (val1.CompareTo(default(T)) < 0) {
                var ops = Ops;
                return ops.Negate(val1);
            }
            return val1;
        }

        private static T GetMinValue(T val1, T val2) {
            return val1.CompareTo(val2) <= 0 ? val1 : val2;
        }

        private static T GetMaxValue(T val1, T val2) {
            return val1.CompareTo(val2) >= 0 ? val1 : val2;
        }

        [ImmutableObject(true)]
        private sealed class ProximityComparer : IComparer<T> {
            private readonly T _maxUnifyingDistance;

            public ProximityComparer(T maxUnifyingDistance) {
                _maxUnifyingDistance = maxUnifyingDistance;
            }

            public int Compare(T x, T y) {
                var ops = Ops;
                // The equality here is not transitive: with distance 1, 0 equals 1 and 1 equals 2,
                // but 0 is less than 2.
                return GetAbsValue(ops.Add(x, ops.Negate(y))).CompareTo(_maxUnifyingDistance) <= 0 ? 0 : x.CompareTo(y);
            }
        }
    }

    [DataContract(Name = "RF")]
    public sealed class RangeF : NumericRange<float, NumericOperationsFloat> {
        public RangeF() {
        }

        public RangeF(float min, float max) : base(min, max) {
        }
    }

    [DataContract(Name = "RD")]
    public sealed class RangeD : NumericRange<double, NumericOperationsDouble> {
        public RangeD() {
        }

        public RangeD(double min, double max) : base(min, max) {
        }

        private RangeD(NumericRange<double, NumericOperationsDouble> other) : base(other) {
        }

        public bool ContainsRange(RangeD other) {
            return base.ContainsRange(other);
        }

        public RangeD GetIntersection(RangeD other) {
            var intersection = base.GetIntersection(other);
            // Wraps the base result as RangeD and keeps null when the ranges do not overlap.
            return intersection != null ? new RangeD(intersection) : null;
        }

        public RangeD GetUnifyingUnion(RangeD other) {
            var unifyingUnion = base.GetUnifyingUnion(other);
            return unifyingUnion != null ? new RangeD(unifyingUnion) : null;
        }

        public static RangeD[] MergeIntersections(IEnumerable<RangeD> ranges, double maxUnifyingDistance = 0) {
            // The default distance of 0 merges only bounds that are exactly equal.
            return NumericRange<double, NumericOperationsDouble>.MergeIntersections(ranges, maxUnifyingDistance).Select(range => new RangeD(range)).ToArray();
        }

        public static RangeD operator +(RangeD range, double offset) {
            // Shifts both bounds by the offset and keeps the size, so [1, 3] + 2 gives [3, 5].
            return new RangeD(range.Min + offset, range.Max + offset);
        }

        public static RangeD operator -(RangeD range, double offset) {
            return new RangeD(range.Min - offset, range.Max - offset);
        }
    }

    [DataContract(Name = "RI")]
    public sealed class RangeI : NumericRange<int, NumericOperationsInt> {
        public RangeI() {
        }

        public RangeI(int min, int max) : base(min, max) {
        }
    }

    [DataContract(Name = "RM")]
    public sealed class RangeM : NumericRange<decimal, NumericOperationsDecimal> {
        public RangeM() {
        }

        public RangeM(decimal min, decimal max) : base(min, max) {
        }
    }
}
