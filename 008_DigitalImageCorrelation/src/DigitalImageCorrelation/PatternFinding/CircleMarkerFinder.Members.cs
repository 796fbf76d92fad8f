/*
 * Members of a wrapper around a native circle-marker finder: the constructor creates the native
 * object, Find hands the image to it, and DisposeUnmanaged deletes it and marks the wrapper
 * finalized.
 */
using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    public partial class CircleMarkerFinder
    {
        unsafe public CircleMarkerFinder()
            : this(dic.PatternFinder.CreateCircleMarkerFinder())
        {
        }

        /// <summary>Centres of the round markers (filled or rings).</summary>
        unsafe public Point2<float>[] Find(Matrix<byte> image)
        {
            return GetNative()->Find(image);
        }

        unsafe private void DisposeUnmanaged()
        {
            dic.PatternFinder* native = this.m_native;
            // The null check together with the reset below makes a repeated call delete nothing.
            if (native != null)
                Utils.delete_DigitalImageCorrelation_PatternFinder_PTR(native);
            this.m_native = null;
            this.IsFinilized = true;
        }
    }
}
