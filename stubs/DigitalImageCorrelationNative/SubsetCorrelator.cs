// Stand-in for the native correlation engine (not available): correlation of a set of points of one image in
// other images, each point by the subset of the first image around it (integer search, then sub-pixel refinement).
using System;
using System.Linq;
using DigitalImageCorrelationNative;
using Sobriety.Geometry;

namespace dic
{
    public sealed class SubsetCorrelator
    {
        private readonly Subset[] _subsets;

        private SubsetCorrelator(Subset[] subsets)
        {
            _subsets = subsets;
        }

        /// <summary>The subsets (template width x height, within the area when one is given) around the points.</summary>
        public static SubsetCorrelator Create(Matrix<byte> reference, Point2<float>[] points, int templateWidth, int templateHeight, Func<double, double, bool> area)
        {
            return new SubsetCorrelator(points.Select(p => Subset.Create(reference, p, templateWidth, templateHeight, area)).ToArray());
        }

        /// <summary>
        /// Finds each point in the image, searching from its start (null: where it was found last); null where it
        /// is lost. Points not reached before a cancellation are null too.
        /// </summary>
        public Point2<float>?[] Track(Matrix<byte> image, Point2<float>?[] starts, Func<bool> cancelled, out double[] sigmaX, out double[] sigmaY)
        {
            var found = new Point2<float>?[_subsets.Length];
            sigmaX = new double[_subsets.Length];
            sigmaY = new double[_subsets.Length];
            for (int i = 0; i < _subsets.Length; i++)
            {
                Subset subset = _subsets[i];
                if (subset == null || (cancelled != null && cancelled()))
                    continue;
                if (starts != null && starts[i].HasValue)
                    subset.StartAt(starts[i].Value);
                if (subset.Track(image))
                {
                    found[i] = subset.Current;
                    sigmaX[i] = subset.SigmaX;
                    sigmaY[i] = subset.SigmaY;
                }
            }
            return found;
        }
    }
}
