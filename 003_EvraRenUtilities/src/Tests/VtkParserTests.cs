/*
 * Parses two VTK files and checks the title, the point count, the triangle count and the point
 * data. Triangles holds three entries per triangle, hence the division by 3. Values is null for
 * the first file. For the second it maps the array name "pressure" to as many entries as there are
 * points.
 */
namespace EvraRen.Utilities.Tests
{
    using NUnit.Framework;

    [TestFixture]
    public class VtkParserTests
    {
        static readonly string FilePrefix = TestContext.CurrentContext.TestDirectory + "\\..\\..\\..\\EvraRen.Utilities\\TestData\\";
        [Test]
        public void VtkParseA()
        {
            var filePath = FilePrefix + "rbc_001.vtk";
            var parser = new VtkParser();
            var model = parser.Parse(filePath);
            // The title keeps the header text as it is, including the double space.
            Assert.AreEqual("rbc_001.vtk  3D Unstructured Grid of Triangles", model.Title);
            Assert.AreEqual(500, model.Points.Count);
            Assert.AreEqual(996, model.Triangles.Count / 3);
            Assert.IsNull(model.Values);
        }

        [Test]
        public void VtkParseB()
        {
            var filePath = FilePrefix + "triangle_mesh_linear.vtk";
            var parser = new VtkParser();
            var model = parser.Parse(filePath);
            Assert.AreEqual(
                "2D Unstructured Grid of Linear Triangles",
                model.Title);
            Assert.AreEqual(8, model.Points.Count);
            Assert.AreEqual(6, model.Triangles.Count / 3);
            Assert.IsNotNull(model.Values);
            Assert.IsTrue(model.Values.ContainsKey("pressure"));
            // Eight pressure entries for eight points, matching the point count checked above.
            Assert.AreEqual(8, model.Values["pressure"].Count);
        }
    }
}
