/*
 * Picks the smallest color-scale range allowed for a graph data type from the presentation
 * settings' ColorScaleParameters. A None type gets an empty RangeF, and types not in mm units use
 * MinResolutionOther. Mm types use a pixel range converted to mm through the given converter in
 * the mono case, or a range already in mm in the stereo case.
 */
using System;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Computation
{
    public static class ScaleComputer
    {
        /// <summary>
        /// Gets the smallest allowed scale length, based on the type of measure and the PixelToMmConversionService.
        /// This is used to determine how many colors to show.
        /// </summary>
        public static RangeF GetMinScaleLengthMono(IPxToMmPointConverter pcs, GraphDataValueType selectedDataType)
        {
            if (GraphDataValueType.None == selectedDataType)
            {
                return new RangeF();
            }

            ColorScaleParameters scaleParams = SettingsLocator.Instance.GetSettings<PresentationSettings>().ColorScaleParameters;
            if (!selectedDataType.IsInMmUnits())
            {
                return scaleParams.MinResolutionOther;
            }

            // Both ends of the pixel range are converted separately, so the mm range follows the
            // converter's scale.
            return MapPxMinMaxToMm(pcs, scaleParams.MinResolutionPx.Min, scaleParams.MinResolutionPx.Max);
        }

        public static RangeF GetMinScaleLengthStereo(GraphDataValueType selectedDataType)
        {
            if (GraphDataValueType.None == selectedDataType)
            {
                return new RangeF();
            }

            ColorScaleParameters scaleParams = SettingsLocator.Instance.GetSettings<PresentationSettings>().ColorScaleParameters;
            if (!selectedDataType.IsInMmUnits())
            {
                return scaleParams.MinResolutionOther;
            }

            // Unlike the mono path, no converter is used here; the range is read directly in mm.
            return scaleParams.MinResolutionMmIn3D;
        }      

        private static RangeF MapPxMinMaxToMm(IPxToMmPointConverter pcs, float scaleMinPx, float scaleMaxPx)
        {
            var mmMinMax = (float)MapPxScaleValueToMm(pcs, scaleMinPx);
            var mmMaxMmMin = (float)MapPxScaleValueToMm(pcs, scaleMaxPx);

            return new RangeF(mmMinMax, mmMaxMmMin);
        }

        /// <summary>
        /// Only the magnitude goes through the converter and the sign is put back afterwards. For
        /// example, -10 px converts 10 and returns the negated mm value. An input of 0 gives 0
        /// whatever the converter returns.
        /// </summary>
        private static double MapPxScaleValueToMm(IPxToMmPointConverter pcs, double scaleValue)
        {
            var sign = Math.Sign(scaleValue);
            scaleValue *= sign;
            var mmMinMax = pcs.ConvertPxToMm(scaleValue);
            return sign * mmMinMax;
        }
    }
}
