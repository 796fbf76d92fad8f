using System;
using System.Collections.Generic;

namespace DigitalImageCorrelation
{
    public partial class SmoothingFilter
    {
        /// <summary>
        /// Gauss filter: each value becomes the mean of the values around its point, weighted by exp(-d^2 / (2 sigma^2)).
        /// </summary>
        unsafe public static SmoothingFilter Create(GaussSmoothingFilterParameters parameters)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            return new SmoothingFilter(dic.ISmoothingFilter.CreateGauss(parameters.Sigma, parameters.MinAccumulatedWeight, parameters.AllowExtrapolation));
        }

        /// <summary>
        /// Smooths the values given at the points (one value per point, null for none).
        /// </summary>
        unsafe public double?[] Filter(OrderedNullablePoints3D points, IList<double?> values)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));
            if (values == null) throw new ArgumentNullException(nameof(values));
            return GetNative()->Filter(points.GetNative(), values);
        }

        unsafe private void DisposeUnmanaged()
        {
            dic.ISmoothingFilter* native = this.m_native;
            if (native != null)
                Utils.delete_DigitalImageCorrelation_SmoothingFilter_PTR(native);
            this.m_native = null;
            this.IsFinilized = true;
        }
    }
}
