using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    public partial class BaseCrackDetector
    {
        /// <summary>
        /// The crack tip in the image; null when no crack is found.
        /// </summary>
        unsafe public Point2<float>? Detect(DicImage image)
        {
            return GetNative()->Detect(image.Matrix);
        }

        unsafe private void DisposeUnmanaged()
        {
            dic.ICrackDetector* native = this.m_native;
            if (native != null)
                Utils.delete_DigitalImageCorrelation_CrackDetector_PTR(native);
            this.m_native = null;
            this.IsFinilized = true;
        }
    }

    public partial class CrackEstimator
    {
        /// <summary>Estimator of the crack that starts at the tip and runs along the direction, where the strain reaches the threshold.</summary>
        unsafe public CrackEstimator(Point2<double> tip, Point2<double> direction, double threshold)
            : this(dic.ICrackEstimator.Create(tip, direction, threshold))
        {
        }

        /// <summary>The crack tip from the strain at the grid points (null where a point is lost); null without points.</summary>
        unsafe public Point2<double>? Estimate(Point2<float>?[] points, double[] strains)
        {
            if (points == null) throw new System.ArgumentNullException(nameof(points));
            if (strains == null) throw new System.ArgumentNullException(nameof(strains));
            if (points.Length != strains.Length)
                throw new System.ArgumentException("One strain is needed for each point.", nameof(strains));
            return GetNative()->Estimate(points, strains);
        }

        unsafe private void DisposeUnmanaged()
        {
            dic.ICrackEstimator* native = this.m_native;
            if (native != null)
                Utils.delete_DigitalImageCorrelation_CrackEstimator_PTR(native);
            this.m_native = null;
            this.IsFinilized = true;
        }
    }

    public partial class CrackAnalyzer
    {
        /// <summary>Analyzer of the crack from the notch (start) to its initial end; the angle is measured over the distance.</summary>
        unsafe public CrackAnalyzer(Point2<float> start, Point2<float> end, double angleMeasurementDistance)
            : this(dic.ICrackAnalyzer.Create(start, end, angleMeasurementDistance))
        {
        }

        /// <summary>Takes the crack's latest end; gives its length from the notch.</summary>
        unsafe public double? ActualizeCrackEnd(Point2<float> end)
        {
            return GetNative()->ActualizeCrackEnd(end);
        }

        /// <summary>The greatest length that the crack has had.</summary>
        unsafe public double? MaxLength()
        {
            return GetNative()->MaxLength;
        }

        /// <summary>Direction (radians) of the crack's last part.</summary>
        unsafe public double GetAngle()
        {
            return GetNative()->GetAngle();
        }

        unsafe private void DisposeUnmanaged()
        {
            dic.ICrackAnalyzer* native = this.m_native;
            if (native != null)
                Utils.delete_DigitalImageCorrelation_CrackAnalyzer_PTR(native);
            this.m_native = null;
            this.IsFinilized = true;
        }
    }
}
