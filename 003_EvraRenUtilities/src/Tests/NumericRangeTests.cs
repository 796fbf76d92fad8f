/*
 * Specifies RangeD, a range of doubles with a Min and a Max. The tests cover value equality and
 * hashing, Clone giving equal but separate objects, and validity, where Min above Max is invalid
 * and so is the default 0..0 range. They also cover inclusive containment, intersection returning
 * null for disjoint ranges, a union that spans both inputs, and MergeIntersections splitting
 * overlapping ranges at their bounds.
 */
namespace EvraRen.Utilities.Tests
{
    using NUnit.Framework;
    using System;

    [TestFixture]
    public class NumericRangeTests
    {
        [Test]
        public void RangeD_CloneEqualsHash()
        {
            var range1 = new RangeD(10.3, 20.5);
            var range2 = new RangeD(-15.4, -5.23);
            var range3 = new RangeD(-15.4, -5.23);

            // The two ranges are separate objects, so the equality checks below test value
            // equality, not reference identity.
            Assert.AreNotSame(range2, range3);


            var range1Hash = range1.GetHashCode();
            var range2Hash = range2.GetHashCode();
            var range3Hash = range3.GetHashCode();

            // The test expects these different ranges to hash differently, while equal ranges must
            // always share a hash.
            Assert.AreNotEqual(range1Hash, range2Hash);
            Assert.AreEqual(range2Hash, range3Hash);
            Assert.AreNotEqual(range1Hash, range3Hash);

            Assert.IsFalse(range1.Equals(range2));
            Assert.IsTrue(range2.Equals(range3));
            Assert.IsFalse(range1.Equals(range3));


            // Clone returns object, hence the cast back to RangeD.
            var rangeClone1 = (RangeD)range1.Clone();
            var rangeClone2 = (RangeD)range2.Clone();
            var rangeClone3 = (RangeD)range3.Clone();
            Assert.AreEqual(range1.Min, rangeClone1.Min);
            Assert.AreEqual(range1.Max, rangeClone1.Max);
            Assert.AreEqual(range2.Min, rangeClone2.Min);
            Assert.AreEqual(range2.Max, rangeClone2.Max);
            Assert.AreEqual(range3.Min, rangeClone3.Min);
            Assert.AreEqual(range3.Max, rangeClone3.Max);
            Assert.AreNotSame(rangeClone1, range1);
            Assert.AreNotSame(rangeClone2, range2);
            Assert.AreNotSame(rangeClone3, range3);
        }

        [Test]
        public void RangeD_DefaultRange()
        {
            var range = new RangeD();
            Assert.AreEqual(0, range.Min);
            Assert.AreEqual(0, range.Max);
            // A default 0..0 range is invalid, while RangeD(1, 1), with equal bounds, is valid. So
            // validity is not just Min <= Max.
            Assert.IsFalse(range.IsValid);
        }

        [Test]
        public void RangeD_InvalidRange()
        {
            var range = new RangeD(1, -1);
            Assert.IsFalse(range.IsValid);
        }

        [Test]
        public void RangeD_BarelyValidRange()
        {
            var range = new RangeD(1, 1);
            Assert.IsTrue(range.IsValid);
        }

        [Test]
        public void RangeD_Methods()
        {
            var baseRange = new RangeD(-4.5, 18.9);
            var insideRange = new RangeD(-3.5, 17.9);
            var slightlyBelowRange = new RangeD(-4.6, 17.9);
            var slightlyAboveRange = new RangeD(-4.4, 19.9);
            var belowRange = new RangeD(-15, -10);
            // ContainsRange is inclusive, so a range contains itself. A range reaching past either
            // end, even by 0.1, is not contained.
            Assert.IsTrue(baseRange.ContainsRange(baseRange));
            Assert.IsTrue(baseRange.ContainsRange(insideRange));
            Assert.IsFalse(baseRange.ContainsRange(slightlyBelowRange));
            Assert.IsFalse(baseRange.ContainsRange(slightlyAboveRange));
            Assert.IsFalse(baseRange.ContainsRange(belowRange));
            // ContainsValue likewise accepts only values inside [-4.5, 18.9]: -5 and 20 fall
            // outside.
            Assert.IsTrue(baseRange.ContainsValue(0));
            Assert.IsTrue(baseRange.ContainsValue(-4.2));
            Assert.IsTrue(baseRange.ContainsValue(18.5));
            Assert.IsFalse(baseRange.ContainsValue(-5));
            Assert.IsFalse(baseRange.ContainsValue(20));
            Assert.AreEqual(baseRange, baseRange.GetIntersection(baseRange));
            Assert.AreEqual(new RangeD(-3.5, 17.9), baseRange.GetIntersection(insideRange));
            Assert.AreEqual(new RangeD(-4.5, 17.9), baseRange.GetIntersection(slightlyBelowRange));
            Assert.AreEqual(new RangeD(-4.4, 18.9), baseRange.GetIntersection(slightlyAboveRange));
            // Disjoint ranges have no intersection, and the result is null, not an empty range.
            Assert.AreEqual(null, baseRange.GetIntersection(belowRange));
            Assert.AreEqual(baseRange, baseRange.GetUnifyingUnion(baseRange));
            Assert.AreEqual(new RangeD(-4.5, 18.9), baseRange.GetUnifyingUnion(insideRange));
            Assert.AreEqual(new RangeD(-4.6, 18.9), baseRange.GetUnifyingUnion(slightlyBelowRange));
            Assert.AreEqual(new RangeD(-4.5, 19.9), baseRange.GetUnifyingUnion(slightlyAboveRange));
            // The union is not a set union. -15..-10 and -4.5..18.9 do not touch, yet the result
            // spans -15..18.9 and includes the gap.
            Assert.AreEqual(new RangeD(-15, 18.9), baseRange.GetUnifyingUnion(belowRange));
        }

        [Test]
        public void RangeD_Properties()
        {
            var range = new RangeD(-12.6, 34.5);
            Assert.AreEqual(-12.6, range.Min);
            Assert.AreEqual(34.5, range.Max);
            // MiddlePoint is (Min + Max) / 2, here (-12.6 + 34.5) / 2 = 10.95. RangeSize is Max -
            // Min = 47.1.
            Assert.AreEqual(10.95, range.MiddlePoint);
            Assert.AreEqual(47.1, range.RangeSize);
            Assert.IsTrue(range.IsValid);
        }

        [Test]
        public void RangeD_StaticMembers()
        {
            var range1 = new RangeD(-10, 12);
            var range2 = new RangeD(-9, 13);
            var range3 = new RangeD(-9, 12);
            var range4 = new RangeD(-11, 14);
            var range5 = new RangeD(-10, 15);
            var range6 = new RangeD(-100, -50);
            var ranges = new[] { range1, range2, range3, range4, range5, range6 };

            // With no second argument, the sorted bounds -100, -50, -11, -10, -9, 12, 13, 14, 15
            // cut the ranges into pieces. The seven covered pieces are returned in order. The
            // -50..-11 gap is dropped because no input covers it.
            var merge0 = RangeD.MergeIntersections(ranges);
            Assert.AreEqual(7, merge0.Length);
            Assert.AreEqual(new RangeD(-100, -50), merge0[0]);
            Assert.AreEqual(new RangeD(-11, -10), merge0[1]);
            Assert.AreEqual(new RangeD(-10, -9), merge0[2]);
            Assert.AreEqual(new RangeD(-9, 12), merge0[3]);
            Assert.AreEqual(new RangeD(12, 13), merge0[4]);
            Assert.AreEqual(new RangeD(13, 14), merge0[5]);
            Assert.AreEqual(new RangeD(14, 15), merge0[6]);

            // Passing 1 gives three pieces and passing 3 gives two. Across these calls, -100..-50,
            // which overlaps nothing, stays a piece of its own.
            var merge1 = RangeD.MergeIntersections(ranges, 1);
            Assert.AreEqual(3, merge1.Length);
            Assert.AreEqual(new RangeD(-100, -50), merge1[0]);
            Assert.AreEqual(new RangeD(-10, 12), merge1[1]);
            Assert.AreEqual(new RangeD(12, 14), merge1[2]);

            var merge3 = RangeD.MergeIntersections(ranges, 3);
            Assert.AreEqual(2, merge3.Length);
            Assert.AreEqual(new RangeD(-100, -50), merge3[0]);
            Assert.AreEqual(new RangeD(-10, 12), merge3[1]);
        }
    }
}
