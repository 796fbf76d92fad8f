using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    public partial class PointSearcher
    {
        /// <summary>Indices of the count points nearest to the point, nearest first.</summary>
        unsafe public int[] KnnSearch(Point2<float> point, int count)
        {
            return m_wrapper.GetNative()->Knn(point, count);
        }
    }
}
