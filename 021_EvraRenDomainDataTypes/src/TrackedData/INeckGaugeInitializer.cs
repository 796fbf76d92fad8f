/*
 * Sets up neck gauges by building cross sections along a measured line inside a bounding
 * rectangle, detecting their edges and then equalizing their lengths.
 */
using EvraRen.Domain.DataTypes.Geometry;
using System.Drawing;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    public interface INeckGaugeInitializer
    {
        int MinimumSize { get; }
        int DefaultNumberOfCrossSections { get; }
        Size EffectiveArea { get; }

        DoubleLine[] CreateCrossSections(DoubleLine measuredLine, DoubleRectangle boundingRectangle, int numberOfCrossSections);
        /// <summary>
        /// fixedMask and isCrossSectionDetected are indexed like crossSections; the detection
        /// result comes back through the out array.
        /// </summary>
        void DetectEdges(DoubleLine measuredLine, DoubleRectangle boundingRectangle, DoubleLine[] crossSections, bool[] fixedMask, out bool[] isCrossSectionDetected, bool edgesMostDistant);
        /// <summary>
        /// measuredLine is passed by ref, so the call may replace it; length and the reference
        /// index are optional.
        /// </summary>
        void MakeCrossSectionsSameLength(DoubleLine[] crossSections, ref DoubleLine measuredLine, DoubleRectangle boundingRectangle, int? referenceCrossSectionIndex, IPxToMmPointConverter pxToMmTransformation, double? length, bool[] crossSectionValidities);
    }
}
