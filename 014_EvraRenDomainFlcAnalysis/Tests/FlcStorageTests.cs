/*
 * Tests that an FlcStorage survives ObjectSerializer's XML round trip. MakeStorage builds a
 * storage with two named paths, a crack line, a geometry size and section parameters. The first
 * test checks every field after reloading. The second removes the PathFlags element from the XML
 * and checks that each path comes back enabled.
 */
using System.Linq;
using System.Xml.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Domain.FlcAnalysis.Tests
{
    [TestFixture]
    public class FlcStorageTests
    {
        private static FlcStorage MakeStorage()
        {
            // Path A's first point spreads its weight 0.5/0.5 over grid points 0 and 1, so the
            // round trip checks both the index array and the weight array with more than one
            // entry.
            var storage = new FlcStorage
            {
                GeometryMm = 50,
                CrackLine = new DoubleLine(new DoublePoint(10, 20), new DoublePoint(30, 20)),
                SelectedPaths = new ISelectedPath[]
                {
                    new SelectedPath(new[] { new SelectedPoint(new[] { 0, 1 }, new[] { 0.5f, 0.5f }), new SelectedPoint(new[] { 2 }, new[] { 1f }) }, "A"),
                    new SelectedPath(new[] { new SelectedPoint(new[] { 3 }, new[] { 1f }), new SelectedPoint(new[] { 4 }, new[] { 1f }) }, "B"),
                },
            };
            storage.SectionParameters.Count = 2;
            storage.SectionParameters.SpacingMm = 1.5;
            return storage;
        }

        [Test]
        public void FlcStorage_RoundTripsThroughItsDataContract()
        {
            var storage = MakeStorage();
            // Only the second flag is cleared, so the expected { true, false } shows that each
            // flag is kept at its own path's position.
            storage.PathFlags[1] = false;

            var loaded = ObjectSerializer<FlcStorage>.DeserializeFromString(ObjectSerializer<FlcStorage>.Serialize(storage));

            Assert.That(loaded.GeometryMm, Is.EqualTo(50));
            Assert.That(loaded.CrackLine.StartPoint.X, Is.EqualTo(10));
            Assert.That(loaded.CrackLine.EndPoint.X, Is.EqualTo(30));
            Assert.That(loaded.SelectedPaths.Select(p => p.Name), Is.EqualTo(new[] { "A", "B" }));
            Assert.That(loaded.SelectedPaths[0].Points[0].AssociatedGridPoints, Is.EqualTo(new[] { 0, 1 }));
            Assert.That(loaded.SelectedPaths[0].Points[0].AssociatedGridPointsWeights, Is.EqualTo(new[] { 0.5f, 0.5f }));
            Assert.That(loaded.PathFlags, Is.EqualTo(new[] { true, false }));
            Assert.That(loaded.SectionParameters.Count, Is.EqualTo(2));
            Assert.That(loaded.SectionParameters.SpacingMm, Is.EqualTo(1.5));
        }

        [Test]
        public void FlcStorage_FromOlderDataWithoutFlags_EnablesEveryPath()
        {
            var storage = MakeStorage();
            // The flag is cleared before saving, so an all-true result after loading can only come
            // from the default for missing flags.
            storage.PathFlags[0] = false;
            XElement xml = XElement.Parse(ObjectSerializer<FlcStorage>.Serialize(storage));
            // The element is matched by local name so that any XML namespace on it doesn't matter.
            xml.Elements().Single(e => e.Name.LocalName == "PathFlags").Remove();

            var loaded = ObjectSerializer<FlcStorage>.DeserializeFromString(xml.ToString());

            Assert.That(loaded.PathFlags, Is.EqualTo(new[] { true, true }));
        }
    }
}
