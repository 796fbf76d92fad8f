// Stand-in for the native correlation engine (not available): the crack detectors, width detector and point
// searcher that the wrappers hold. The deep-learning crack detector needs a trained model that cannot be had
// here: it reports no crack.
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelationNative;
using Sobriety.Geometry;

namespace dic
{
    public unsafe struct ICrackDetector
    {
        public bool StrictGrowDirection;

        /// <summary>A detector without its trained model.</summary>
        public static ICrackDetector* CreateDeepLearning(bool strictGrowDirection)
        {
            ICrackDetector* native = NativeHeap.New<ICrackDetector>();
            native->StrictGrowDirection = strictGrowDirection;
            return native;
        }

        /// <summary>The crack tip in the image; without the model no crack is ever reported.</summary>
        public Point2<float>? Detect(Matrix<byte> image)
        {
            return null;
        }
    }

    public struct ICrackEstimator
    {
        public double Threshold;
    }

    public struct ICrackAnalyzer
    {
        public double AngleMeasurementDistance;
    }

    public struct WidthDetector
    {
        public int Lines;
    }

    public struct WidthDetectorOptions
    {
        public bool UseAnchorPointToGetPerpendicularLocation;
    }

    /// <summary>Nearest-neighbour search over a fixed set of points.</summary>
    public unsafe struct PointSearcher
    {
        private IntPtr m_points;

        public static PointSearcher* Create(IList<Point2<float>> points)
        {
            PointSearcher* native = NativeHeap.New<PointSearcher>();
            native->m_points = NativeHeap.Hold(points.ToArray());
            return native;
        }

        public Point2<float>[] Points => NativeHeap.Get<Point2<float>[]>(m_points);

        public void Dispose()
        {
            NativeHeap.Release(ref m_points);
        }
    }
}
