/*
 * Rates a marker template's pattern quality at one position or several, returning a nullable
 * PatternAnalyzer.Quality.
 */
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes.Geometry;
using System.Drawing;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    public interface IPatternQualityEvaluator
    {
        PatternAnalyzer.Quality? EvaluateMarkerTemplate(DoublePoint position, Size templateSize, bool isWidthMarker, bool isInStereo);
        PatternAnalyzer.Quality? EvaluateMarkerTemplate(DoublePoint[] positions, Size templateSize, bool areInStereo);
    }
}
