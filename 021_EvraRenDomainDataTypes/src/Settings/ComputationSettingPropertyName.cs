/*
 * Names computation setting groups with fixed values 0 to 9; with no serialization or description
 * attributes, a member is identified only by its name or number.
 */
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    public enum ComputationSettingPropertyName
    {
        CorrelationParameters = 0,
        WidthMeasurementParameters = 1,
        CalibrationGridParameters = 2,
        FullFieldMeasurementParameters = 3,
        MarkerDetectionParameters = 4,
        PointFilteringParameters = 5,
        StrainValuesParameters = 6,
        RoiCorrelationMode = 7,
        SpatialSettings = 8,
        TemplateSize = 9,
    }
}
