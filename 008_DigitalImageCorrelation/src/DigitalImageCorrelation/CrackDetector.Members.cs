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
