using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    /// <summary>
    /// Finder of a kind of marker in an image.
    /// </summary>
    public interface IPatternFinder
    {
        /// <summary>Image positions of the markers found.</summary>
        Point2<float>[] Find(Matrix<byte> image);
    }

    /// <summary>
    /// Orientation of the lines to detect.
    /// </summary>
    public enum Orientation
    {
        Vertical = 0,
        Horizontal = 1,
    }
}
