/*
 * Checks StlParser on one ASCII file and on an ASCII and a binary file of the same part. Each test
 * reads with the Gen3DVector comparison epsilon at 0, then sets it to 1e-4 before comparing faces.
 * TestStl checks the face count and the three indices per face, and that the indexed vertices
 * match the first and last faces' corners. The epsilon is static, so the value a test leaves
 * behind affects later Gen3DVector comparisons.
 */
namespace EvraRen.Utilities.Tests
{
    using NUnit.Framework;

    [TestFixture]
    public class StlHelperTests
    {
        const double ComparisonEpsilon = 1e-4;
        static readonly string FilePrefix = TestContext.CurrentContext.TestDirectory + "\\..\\..\\..\\EvraRen.Utilities\\TestData\\";

        /// <summary>
        /// Shared by the ASCII and binary SolidWorks tests. Both files must yield 5966 faces with
        /// the same first and last faces.
        /// </summary>
        void SoliWorksStlFileParsedCorrectly(StlParser parser)
        {
            var face0 = new Triangle3DFace(
                new Gen3DVector(25.5, 0, 0),
                new Gen3DVector(32, 0, 0),
                new Gen3DVector(32, 0, 158),
                new Gen3DVector(-5.782412E-16, -1, 0));

            var faceLast = new Triangle3DFace(
                new Gen3DVector(25.1708, 4, 975.6611),
                new Gen3DVector(25.1708, 0, 975.6611),
                new Gen3DVector(25.5, 4, 976.0902),
                new Gen3DVector(-0.7829375, 0, 0.6221004));

            TestStl(parser, 5966, face0, faceLast);
        }

        void TestStl(StlParser parser, int count, Triangle3DFace firstFace, Triangle3DFace lastFace)
        {
            Assert.AreEqual(count, parser.Triangle3DFaces.Count);
            // Each face contributes three vertex indices, so 5966 faces give 17898 indices.
            Assert.AreEqual(3 * count, parser.TriangleVertexIndices.Count);

            Assert.AreEqual(firstFace, parser.Triangle3DFaces[0]);
            TestFace(parser, firstFace, 0);
            Assert.AreEqual(lastFace, parser.Triangle3DFaces[parser.Triangle3DFaces.Count - 1]);
            // The last face's indices start three entries before the end of the index list.
            TestFace(parser, lastFace, parser.TriangleVertexIndices.Count - 3);
        }

        void TestFace(StlParser parser, Triangle3DFace face, int index)
        {
            // Each corner is looked up through its index into the shared vertex list, with P, Q
            // and R taking three consecutive index slots.
            Assert.AreEqual(face.P, parser.TriangleVertices[(int)parser.TriangleVertexIndices[index]]);
            Assert.AreEqual(face.Q, parser.TriangleVertices[(int)parser.TriangleVertexIndices[index + 1]]);
            Assert.AreEqual(face.R, parser.TriangleVertices[(int)parser.TriangleVertexIndices[index + 2]]);
        }

        [Test]
        public void AnsysStlAsciiFileIsParsedCorrectly()
        {
            Gen3DVector.SetComparisonEpsilon(0);    // All faces exactly match, normals as well

            var parser = new StlParser();
            Assert.IsTrue(parser.Read(FilePrefix + "model.stl"));

            // The expected faces below are compared under this 1e-4 tolerance, not exactly.
            Gen3DVector.SetComparisonEpsilon(ComparisonEpsilon);

            var face0 = new Triangle3DFace(
                new Gen3DVector(42.89645845, 20.36403922, 0),
                new Gen3DVector(43.75065259, 19.71881082, 0),
                new Gen3DVector(44.1788105, 20.82082516, 0),
                new Gen3DVector(0, 0, 1.217593835));

            var faceLast = new Triangle3DFace(
                new Gen3DVector(66.45833333, 0, 0),
                new Gen3DVector(65.95198041, 3.093228393, 0),
                new Gen3DVector(64.9277709, 1.470257106, 0),
                new Gen3DVector(0, 0, 3.989910187));

            TestStl(parser, 1764, face0, faceLast);
        }

        [Test]
        public void SolidWorksStlAsciiFileIsParsedCorrectly()
        {
            Gen3DVector.SetComparisonEpsilon(0);    // All faces exactly match, normals as well

            var parser = new StlParser();
            Assert.IsTrue(parser.Read(FilePrefix + "80x40x4-1000.STL"));

            Gen3DVector.SetComparisonEpsilon(ComparisonEpsilon);

            SoliWorksStlFileParsedCorrectly(parser);
        }

        [Test]
        public void SolidWorksStlBinaryFileIsParsedCorrectly()
        {
            Gen3DVector.SetComparisonEpsilon(0);    // All faces exactly match, normals as well

            var parser = new StlParser();
            // The binary file is checked by the same method as the ASCII one, so both formats must
            // produce identical faces and vertices.
            Assert.IsTrue(parser.Read(FilePrefix + "80x40x4-1000_bin.STL"));

            Gen3DVector.SetComparisonEpsilon(ComparisonEpsilon);

            SoliWorksStlFileParsedCorrectly(parser);
        }
    }
}
