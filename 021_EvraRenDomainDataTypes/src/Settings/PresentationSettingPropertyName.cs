/*
 * Names the presentation setting entries by plain enum values, with no serialization or display
 * attributes.
 */
namespace EvraRen.Domain.DataTypes.Settings
{
    public enum PresentationSettingPropertyName
    {
        GraphParameters,
        ColorScaleParameters,
        MetrologyToolParameters,
        RecordedDataPlaybackParameters,
        PostProcessingParameters,
        VibrographyParameters,
        CoordinateSystemShown,
        DistortionsMapShown,
        ScreenFrameScale,
    }
}
