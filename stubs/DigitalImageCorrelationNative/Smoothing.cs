// Stand-in for the native correlation engine (not available): the Gauss smoothing filter of values given at
// scene points. Each value becomes the mean of the values around it, weighted by exp(-d^2 / (2 sigma^2)).
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelationNative;
using Sobriety.Geometry;

namespace dic
{
    public unsafe struct ISmoothingFilter
    {
        public double Sigma;
        public double MinAccumulatedWeight;
        public bool AllowExtrapolation;

        public static ISmoothingFilter* CreateGauss(double sigma, double minAccumulatedWeight, bool allowExtrapolation)
        {
            if (!(sigma > 0))
                throw new ArgumentOutOfRangeException(nameof(sigma), "Sigma must be positive.");
            ISmoothingFilter* native = NativeHeap.New<ISmoothingFilter>();
            native->Sigma = sigma;
            native->MinAccumulatedWeight = minAccumulatedWeight;
            native->AllowExtrapolation = allowExtrapolation;
            return native;
        }

        /// <summary>
        /// Smooths the values (one per point). A point without a position gets no value; a point without a value
        /// gets one only with extrapolation allowed; a value whose weights sum to less than MinAccumulatedWeight
        /// is dropped. Weights are cut off beyond three sigma.
        /// </summary>
        public double?[] Filter(std.NativeOrderedPoints* points, IList<double?> values)
        {
            Point3<double>?[] positions = points->Points;
            if (positions.Length != values.Count)
                throw new ArgumentException("One value is needed for each point.");
            double cutoff = 9 * Sigma * Sigma, twoSigma2 = 2 * Sigma * Sigma;
            var result = new double?[values.Count];
            for (int i = 0; i < result.Length; i++)
            {
                if (positions[i] == null || (values[i] == null && !AllowExtrapolation))
                    continue;
                Point3<double> p = positions[i].Value;
                double weights = 0, sum = 0;
                for (int j = 0; j < result.Length; j++)
                {
                    if (positions[j] == null || values[j] == null)
                        continue;
                    Point3<double> q = positions[j].Value;
                    double d2 = (p.X - q.X) * (p.X - q.X) + (p.Y - q.Y) * (p.Y - q.Y) + (p.Z - q.Z) * (p.Z - q.Z);
                    if (d2 > cutoff)
                        continue;
                    double w = Math.Exp(-d2 / twoSigma2);
                    weights += w;
                    sum += w * values[j].Value;
                }
                if (weights > 0 && weights >= MinAccumulatedWeight)
                    result[i] = sum / weights;
            }
            return result;
        }
    }
}
