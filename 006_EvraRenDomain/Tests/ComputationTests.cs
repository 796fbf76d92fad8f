/*
 * The tests run the domain's computers on inputs whose answers are known. A mono scene over the
 * fake camera tracks a point probe and a grid area from a reference speckle frame to a shifted or
 * stretched one. The stereo triangulator is given exact pinhole projections of one point. The
 * scene tests first attach primitives to the reference data, then build a scene computer on the
 * reference frame, compute one current frame, and read the results through GraphFrameData.
 */
using System;
using System.IO;
using System.Linq;
using DigitalImageCorrelation;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;
using NUnit.Framework;
using Sobriety.Geometry;

namespace EvraRen.Domain.Tests
{
    /// <summary>
    /// Tracking, triangulation, strain, stress and derivatives.
    /// </summary>
    [TestFixture]
    public class ComputationTests : DomainFixture
    {
        /// <summary>
        /// Measured data for a frame at the given time in seconds. Sensor data carrying the force
        /// is attached only when forceN has a value; otherwise it is null.
        /// </summary>
        private static MeasuredData At(double seconds, double? forceN = null) =>
            new MeasuredData(new CameraFrameInfo(0, DateTime.Now, seconds), 0, forceN.HasValue ? new SensorData { ForceN = forceN } : (SensorData?)null);

        [Test]
        public void TrackedPointFollowsAShiftedImageWithItsVelocity()
        {
            string images = SaveImages(Speckle(), Speckle(1));
            var domain = StartDomain(5, images);
            var services = Track(domain.Create(Path.Combine(NewFolder(), "mono.mpr"), SceneGroupConfigType.Mono));
            var scene = (SceneStorage)services.ProjectStorage.SceneStorages[0];
            var reference = scene.CameraStorages[0].ReferenceData;
            // The probe sits at the centre of the 160 x 120 speckle image. Selecting VelocityX is
            // what lets the graph data return that value later.
            var point = ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new[] { new DoublePoint(80, 60) });
            point.SelectedValueTypes.Add(GraphDataValueType.VelocityX);
            reference.AddPrimitive(point);

            // The reference frame is at 0 s, with one null range for the one camera.
            using (var computer = scene.CreateSceneComputer(new[] { Frame(Speckle()) }, new RangeD[] { null }, At(0), new PointIdentityFilter(), false))
            {
                // The current frame, 0.5 s later, is the reference moved 3 px right and 2 px up.
                computer.Compute(new[] { Frame(Speckle(3, -2)) }, At(0.5), true);

                var trackedPoint = computer.SceneComputedData.ImageData[0].GetPointProbes().Single().Position;
                Assert.That(trackedPoint.X, Is.EqualTo(83).Within(0.1));
                Assert.That(trackedPoint.Y, Is.EqualTo(58).Within(0.1));

                var graph = new GraphFrameData(reference, scene.ReferenceComputedData, computer.SceneComputedData.SceneData);
                double mmPerPx = scene.CameraStorages[0].ReferenceData.PointConverter.ConvertPxToMm(1.0);
                // 3 px in 0.5 s is 6 px/s, converted with the reference's mm per px; the tolerance
                // allows 0.3 px of error.
                Assert.That(graph.GetPrimitiveGraphDataUnits(point.Name, GraphDataValueType.VelocityX).Single().DataValue, Is.EqualTo(3 * mmPerPx / 0.5).Within(0.3 * mmPerPx));
            }
        }

        [Test]
        public void StereoTriangulationFindsAKnownPoint()
        {
            // Two pinhole cameras 100 mm apart, looking along Z.
            var intrinsics = new IntrinsicCameraInfo(new CameraMatrix(1000, 1000, 80, 60), new RadialDistortionCoefficients(0, 0, 0));
            var left = new CameraInfo(intrinsics, new ExtrinsicCameraInfo(new Vector3<double>(0, 0, 0), new Vector3<double>(0, 0, 0)));
            var right = new CameraInfo(intrinsics, new ExtrinsicCameraInfo(new Vector3<double>(0, 0, 0), new Vector3<double>(-100, 0, 0)));
            var calibration = new CalibrationInfo(new[] { left, right }, null, new CalibrationProperties(1, 0));
            var (x, y, z) = (10.0, 5.0, 1000.0);

            // The left image point is (10 + 80, 5 + 60) = (90, 65) and the right one is (-90 + 80,
            // 65) = (-10, 65). The 100 px disparity gives Z = f * B / d = 1000 * 100 / 100 = 1000.
            DoublePoint[] points = new StereoTriangulator(calibration).Triangulate(
                new[] { new DoublePoint(1000 * x / z + 80, 1000 * y / z + 60) },
                new[] { new DoublePoint(1000 * (x - 100) / z + 80, 1000 * y / z + 60) });

            // With zero distortion the projections are exact, hence the 1e-6 tolerance.
            Assert.That(points.Single().X, Is.EqualTo(x).Within(1e-6));
            Assert.That(points.Single().Y, Is.EqualTo(y).Within(1e-6));
            Assert.That(points.Single().Z, Is.EqualTo(z).Within(1e-6));
        }

        [Test]
        public void GridAreaOnAStretchedImageGivesItsStrainAndStress()
        {
            string images = SaveImages(Speckle(), Speckle(1));
            var domain = StartDomain(5, images);
            var services = Track(domain.Create(Path.Combine(NewFolder(), "grid.mpr"), SceneGroupConfigType.Mono));
            var scene = (SceneStorage)services.ProjectStorage.SceneStorages[0];
            var reference = scene.CameraStorages[0].ReferenceData;
            // The grid area is made as a 4-vertex polygon and its vertices are moved onto an 80 x
            // 60 px rectangle. The grid then holds more points than its vertices.
            reference.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType.GridArea, new DoublePoint(40, 30), 4);
            reference.PolygonalAreaModifier.MoveVertices(PrimitiveType.GridArea, 0,
                new[] { new DoublePoint(40, 30), new DoublePoint(120, 30), new DoublePoint(120, 90), new DoublePoint(40, 90) });
            var area = reference.GetGridArea();
            area.SelectedValueTypes.Add(GraphDataValueType.StrainExx);
            area.SelectedValueTypes.Add(GraphDataValueType.StrainEyy);
            area.SelectedValueTypes.Add(GraphDataValueType.StressX);
            Assert.That(area.GridPoints.Length, Is.GreaterThan(4));
            // Young's modulus in MPa and Poisson's ratio are what the stress is computed from.
            var material = (HelperConstantProvider)reference.ConstantProvider;
            material.YoungsModulusMPa = 200000;
            material.PoissonRatio = 0.3;

            using (var computer = scene.CreateSceneComputer(new[] { Frame(Speckle()) }, new RangeD[] { null }, At(0), new PointIdentityFilter(), false))
            {
                // The current frame is the reference stretched 2 % along X about the image middle,
                // with no change along Y.
                computer.Compute(new[] { Frame(Speckle(scaleX: 1.02)) }, At(1), true);
                var graph = new GraphFrameData(reference, scene.ReferenceComputedData, computer.SceneComputedData.SceneData);
                // Lagrangian strain of a 2 % stretch, and plane stress by Hooke's law.
                double strain = 0.5 * (1.02 * 1.02 - 1);
                double average(GraphDataValueType type) => graph.GetPrimitiveGraphDataUnits(area.Name, type).Single(u => u.StatisticalSelectorType == GraphDataSelectorType.Average).DataValue.Value;
                Assert.That(average(GraphDataValueType.StrainExx), Is.EqualTo(strain).Within(0.002));
                Assert.That(average(GraphDataValueType.StrainEyy), Is.EqualTo(0).Within(0.002));
                // Plane stress σx = E / (1 - ν²) * (εx + ν εy), with 1 - 0.3² = 0.91, is checked
                // against the computed averages rather than the ideal strain. With εx = 0.0202 and
                // εy = 0 it comes to about 4440 MPa.
                Assert.That(average(GraphDataValueType.StressX), Is.EqualTo(200000 / (1 - 0.09) * (average(GraphDataValueType.StrainExx) + 0.3 * average(GraphDataValueType.StrainEyy))).Within(1e-6));
            }
        }
    }
}
