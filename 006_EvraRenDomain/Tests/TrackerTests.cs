/*
 * Exercises the computation trackers on synthetic input: drawn circles for the marker detector, a
 * bright speckled band for the width tracker, a uniformly stretched speckle for the tensile
 * tracker, a strain field on a grid area for the crack detector, and speckle against a uniform
 * image for pattern quality. Each test builds its input in memory, runs one detection or tracking
 * step, and compares the result with values that follow from the geometry it drew.
 */
using System;
using System.Linq;
using DigitalImageCorrelation;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Trackers;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;
using Sobriety.Geometry;

namespace EvraRen.Domain.Tests
{
    /// <summary>
    /// The marker detector, the width and tensile trackers, the strain crack detector and the pattern quality rating.
    /// </summary>
    [TestFixture]
    public class TrackerTests : DomainFixture
    {
        /// <summary>
        /// Gives MarkerDetector an IDisposable type with no members of its own, so it can be passed
        /// to Track like the other disposable objects.
        /// </summary>
        private sealed class DisposableDetector : MarkerDetector, IDisposable
        {
        }

        /// <summary>
        /// A bright specimen band between x0 and x1 with speckle on it, on a dark background.
        /// </summary>
        private static Matrix<byte> Band(double x0, double x1)
        {
            var speckle = Speckle();
            var image = new Matrix<byte>(Height, Width);
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    image[x, y] = x >= x0 && x < x1 ? (byte)(100 + speckle[x, y] / 2) : (byte)10;
            return image;
        }

        [Test]
        public void MarkerDetectorFindsDrawnCircles()
        {
            var centres = new[] { new DoublePoint(40, 40), new DoublePoint(110, 50), new DoublePoint(70, 90) };
            var image = new Matrix<byte>(Height, Width);
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    image[x, y] = centres.Any(c => Math.Pow(x - c.X, 2) + Math.Pow(y - c.Y, 2) < 36) ? (byte)20 : (byte)230;
            var parameters = SettingsLocator.Instance.GetSettings<ComputationSettings>().MarkerDetectionParameters;
            // Detection settings are shared and global; the circle type is set before SetFrame and
            // Detect.
            parameters.Type = MarkerDetectorType.CircleMarker;

            var detector = Track(new DisposableDetector());
            using (var frame = Frame(image))
            {
                detector.SetFrame(frame);
                DoublePoint[] found = detector.Detect(out _, null);
                // Exactly three markers must be found, with each drawn centre within 1 px of one
                // of them.
                Assert.That(found.Length, Is.EqualTo(3));
                foreach (var centre in centres)
                    Assert.That(found.Min(p => p.DistanceTo(centre)), Is.LessThan(1));
            }
        }

        [Test]
        public void WidthTrackerFollowsANarrowingSpecimen()
        {
            var referenceLine = new DoubleLine(new DoublePoint(40, 60), new DoublePoint(120, 60));
            // The tracked line runs from x 50 to 110; in the frame the band spans x 55 to 105, so
            // the width found must be 50 px, within 1.5 px.
            using (var tracker = new WidthTracker(new[] { new[] { new DoubleLine(new DoublePoint(50, 60), new DoublePoint(110, 60)) } }, null))
            using (var narrower = Frame(Band(55, 105)))
            {
                DoubleLine width = tracker.TrackWidth(narrower, new[] { referenceLine })[0][0];
                Assert.That(width.IsValid);
                Assert.That(width.Length, Is.EqualTo(50).Within(1.5));
            }
        }

        [Test]
        public void TensileTrackerFollowsTheDividersOfAStretchedChain()
        {
            // A chain probe of 80 mm gauge over a span of 5 sections, as a project file holds it (chain probes cannot be
            // added without a licence).
            string xml = ObjectSerializer<ReferenceChainProbe>.Serialize((ReferenceChainProbe)ReferencePrimitiveBase.Create(PrimitiveType.ChainProbe, new[] { new DoublePoint(40, 60), new DoublePoint(120, 60) }));
            // Sets a gauge span of 5 sections and an original gauge length of 80 by editing the
            // serialized text, which works only while both elements serialize with their default
            // 0.
            xml = xml.Replace("<GaugeSpan>0</GaugeSpan>", "<GaugeSpan>5</GaugeSpan>").Replace("<OriginalGaugeLength>0</OriginalGaugeLength>", "<OriginalGaugeLength>80</OriginalGaugeLength>");
            var system = new CoordinateSystem2D(true);
            var chain = ObjectSerializer<ReferenceChainProbe>.DeserializeFromString(xml);
            using (var reference = Frame(Speckle()))
            using (var tracker = new TensileTracker(new[] { system }, new[] { reference }, chain, null))
            using (var stretched = Frame(Speckle(scaleX: 1.05)))
            {
                tracker.Compute(new[] { stretched });
                DoublePoint[] after = tracker.ComputedImagePoints[0];
                // Six dividers, 16 px apart from 40 px, each moved away from the middle of the image by 5 % of its
                // distance to it.
                Assert.That(after.Length, Is.EqualTo(6));
                for (int i = 0; i < after.Length; i++)
                {
                    Assert.That(after[i].X, Is.EqualTo(Width / 2 + (40 + 16 * i - Width / 2) * 1.05).Within(0.3));
                    // The stretch is only along x, so every divider stays at y 60.
                    Assert.That(after[i].Y, Is.EqualTo(60).Within(0.2));
                }
            }
        }

        /// <summary>
        /// The crack probe's strain detector: the tip stays at the probe's start until the strain of the grid reaches the
        /// probe's threshold along its axis, then goes as far along the axis as the strain does.
        /// </summary>
        [Test]
        public void StrainCrackDetectorFollowsTheStrainAlongTheProbesAxis()
        {
            var reference = new ReferenceTrackedData();
            reference.Initialize(null, null, null, null, null);
            // The grid area is built by hand: a first vertex at (200, 100), three more that close
            // a 100 by 60 rectangle, and a grid spacing of 5.
            reference.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType.GridArea, new DoublePoint(200, 100), 1);
            foreach (var vertex in new[] { new DoublePoint(300, 100), new DoublePoint(300, 160), new DoublePoint(200, 160) })
                reference.PolygonalAreaModifier.AddVertex(PrimitiveType.GridArea, 0, vertex);
            reference.PolygonalAreaModifier.SetGridSpacing(PrimitiveType.GridArea, 0, 5);
            // The probe crosses the area horizontally at y 130, from x 200 to 300, with a strain
            // threshold of 0.5.
            var detector = new CtCrackDetector(new ReferenceCrackProbe(new DoublePoint(200, 130), new DoublePoint(300, 130)) { CrackStrainThreshold = 0.5 });
            DoublePoint Tip(Func<DoublePoint, double> strain)
            {
                // Each call copies the reference area as a deformed area, attaches one GrainStrain
                // value per grid point from the given function, and asks the detector for the tip.
                DeformedGridArea area = new ImageTrackedData(reference, DeformedPrimitiveCategory.CopiedImagePrimitive).GetGridArea();
                area.Values.Add(GraphDataValueType.GrainStrain, area.GridPoints.Select(p => (double?)strain(p)).ToArray());
                return detector.DetectCrack(area);
            }

            // A strain of 0.1 everywhere never reaches 0.5, so the tip stays at the probe start
            // (200, 130).
            Assert.That(Tip(p => 0.1), Is.EqualTo(new DoublePoint(200, 130)));
            // Strain is 0.8 up to x 250 and 0.1 beyond, so the tip stops where the strained part
            // ends: x between 245 and 250 on the 5 px grid, and y on the axis.
            DoublePoint tip = Tip(p => p.X <= 250 ? 0.8 : 0.1);
            Assert.That(tip.X, Is.InRange(245.0, 250.0));
            Assert.That(tip.Y, Is.EqualTo(130).Within(1e-9));
        }

        [Test]
        public void PatternQualityRatesSpeckleAboveAFlatImage()
        {
            // A new matrix is left uniform, with no texture to rate.
            var flat = new Matrix<byte>(Height, Width);
            using (var evaluator = new PatternQualityEvaluator())
            using (var speckle = Frame(Speckle()))
            using (var plain = Frame(flat))
            {
                var position = new DoublePoint(80, 60);
                evaluator.SetFrame(speckle);
                // A 21 by 21 template at (80, 60) is rated on each frame; the speckle must rate
                // Good or better and the uniform image Poor.
                PatternAnalyzer.Quality? good = evaluator.EvaluateMarkerTemplate(position, new System.Drawing.Size(21, 21), false, false);
                evaluator.SetFrame(plain);
                PatternAnalyzer.Quality? bad = evaluator.EvaluateMarkerTemplate(position, new System.Drawing.Size(21, 21), false, false);
                Assert.That(good, Is.GreaterThanOrEqualTo(PatternAnalyzer.Quality.Good));
                Assert.That(bad, Is.EqualTo(PatternAnalyzer.Quality.Poor));
            }
        }
    }
}
