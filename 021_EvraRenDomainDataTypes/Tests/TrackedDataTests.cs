/*
 * Exercises reference tracked data under the licence manager and settings that the set-up fixture
 * starts. A shared builder adds probes and a grid area and counts the refusals. The tests then
 * check the licence limits and the order of correlable points. They also check a probe pairing
 * that the licence refuses, and a binary round trip of an area's grid values and vectors into a
 * second computed copy.
 */
using System.IO;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using NUnit.Framework;

namespace EvraRen.Domain.DataTypes.Tests
{
    [TestFixture]
    public class TrackedDataTests
    {
        /// <summary>Reference data with two point probes and a 100 x 60 px grid area at (200, 100).</summary>
        private static ReferenceTrackedData ReferenceWithProbesAndArea(out int refused)
        {
            var reference = new ReferenceTrackedData();
            // Every dependency is passed as null, so the reference data here stands alone.
            reference.Initialize(null, null, null, null, null);
            int refusals = 0;
            // The handler counts each refusal the reference data reports, so a test can check that
            // refused adds raised the event as well as returning false.
            reference.LicensingLimitsExceeded += (sender, e) => refusals++;

            Assert.IsTrue(reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(10, 20))));
            Assert.IsTrue(reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(30, 40))));
            // Without a licence two point probes are the most, and line and polyline probes need
            // their licensed features.
            Assert.IsFalse(reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(50, 60))));
            Assert.IsFalse(reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.LineProbe, new DoublePoint(0, 0), new DoublePoint(90, 0))));
            Assert.IsFalse(reference.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PolylineProbe, new DoublePoint(0, 9), new DoublePoint(90, 9))));

            // The area starts as one polygon component at (200, 100). The loop below adds the
            // other three corners of the 100 x 60 rectangle, and the refresh then lays the grid
            // over the finished outline.
            reference.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType.GridArea, new DoublePoint(200, 100), 1);
            foreach (var vertex in new[] { new DoublePoint(300, 100), new DoublePoint(300, 160), new DoublePoint(200, 160) })
                reference.PolygonalAreaModifier.AddVertex(PrimitiveType.GridArea, 0, vertex);
            reference.PolygonalAreaModifier.RefreshGridIfAny(PrimitiveType.GridArea);
            // An out parameter cannot be captured by a lambda, so the count lives in a local and
            // is copied out only after every add has run.
            refused = refusals;
            return reference;
        }

        [Test]
        public void PrimitivesAreAddedWithinTheLicenceAndGiveThePointsToTrack()
        {
            var reference = ReferenceWithProbesAndArea(out int refused);
            // The three refusals are the third point probe, the line probe and the polyline probe.
            Assert.AreEqual(3, refused);
            Assert.AreEqual(2, reference.GetPointProbes().Length);
            CollectionAssert.IsEmpty(reference.GetLineProbes());

            var grid = reference.GetGridArea().GridPoints;
            Assert.That(grid.Length, Is.GreaterThan(10));
            // The check allows a 10 px margin around the rectangle from (200, 100) to (300, 160).
            Assert.That(grid.All(p => p.X >= 190 && p.X <= 310 && p.Y >= 90 && p.Y <= 170));
            Assert.That(reference.GetGridArea().Triangles.Length, Is.GreaterThan(0));

            // The probes in the order added; the area separately: its vertices, then its grid.
            var probePoints = reference.GetCorrelablePoints(false, false);
            CollectionAssert.AreEqual(new[] { new DoublePoint(10, 20), new DoublePoint(30, 40) }, probePoints);
            // There is one correlation estimate for each probe point.
            Assert.AreEqual(probePoints.Length, reference.GetCorrelationEstimates(false).Length);
            var areaPoints = reference.GetCorrelablePoints(PrimitiveType.GridArea, false);
            // Index 2 is the third vertex added, after the start (200, 100) and (300, 100).
            Assert.AreEqual(new DoublePoint(300, 160), areaPoints[2]);
            // Skipping the four vertices leaves exactly the grid points, in the grid's own order.
            CollectionAssert.AreEqual(grid, areaPoints.Skip(4).ToArray());
        }

        [Test]
        public void PairingTwoPointProbesThatTheLicenceRefusesAsALineKeepsBothProbes()
        {
            var reference = ReferenceWithProbesAndArea(out _);

            // Pairing probes 0 and 1 would make a line probe. Line probes need a licensed feature,
            // so the call returns false and both point probes keep their positions.
            Assert.IsFalse(reference.GroupingModifier.PairProbes(0, 1));
            CollectionAssert.AreEquivalent(new[] { new DoublePoint(10, 20), new DoublePoint(30, 40) }, reference.GetPointProbes().Select(p => p.Position));
            CollectionAssert.IsEmpty(reference.GetLineProbes());
        }

        [Test]
        public void ComputedAreaSavesAndLoadsItsGridValuesAndVectors()
        {
            var reference = ReferenceWithProbesAndArea(out _);
            var computed = new ImageTrackedData(reference, DeformedPrimitiveCategory.CopiedImagePrimitive);
            var area = computed.GetGridArea();
            int n = area.GridPoints.Length;
            // Every third value (indices 0, 3, 6, ...) is null, so the round trip must keep gaps.
            // The others are i * 0.01, for example 0.01 at index 1.
            area.Values.Add(GraphDataValueType.StrainE1, Enumerable.Range(0, n).Select(i => i % 3 == 0 ? (double?)null : i * 0.01).ToArray());
            // Index 1 holds the invalid point; every other vector is (i, -i, 0.5).
            area.Vectors.Add(GraphDataValueType.DisplacementEuclidean, Enumerable.Range(0, n).Select(i => i == 1 ? DoublePoint.Invalid : new DoublePoint(i, -i, 0.5)).ToArray());

            var stream = new MemoryStream();
            computed.SaveAreaData(PrimitiveType.GridArea, new BinaryWriter(stream));
            // The stream is rewound so that loading reads from the first byte that was saved.
            stream.Position = 0;
            // A second copy from the same reference, in the empty-image category, receives the
            // saved area.
            var loaded = new ImageTrackedData(reference, DeformedPrimitiveCategory.EmptyImagePrimitive);
            loaded.LoadAreaData(PrimitiveType.GridArea, new BinaryReader(stream), false);

            var loadedArea = loaded.GetGridArea();
            CollectionAssert.AreEqual(area.GridPoints, loadedArea.GridPoints);
            CollectionAssert.AreEqual(area.Values.Get(GraphDataValueType.StrainE1), loadedArea.Values.Get(GraphDataValueType.StrainE1));
            CollectionAssert.AreEqual(area.Vectors.Get(GraphDataValueType.DisplacementEuclidean), loadedArea.Vectors.Get(GraphDataValueType.DisplacementEuclidean));
            // The invalid vector at index 1 must load still marked invalid, not as a usable point.
            Assert.IsFalse(loadedArea.Vectors.Get(GraphDataValueType.DisplacementEuclidean)[1].IsValid);
        }
    }
}
