/*
 * Extends scene storage with a settable bounding box, settable FEA transformation settings and a
 * read-only camera calibration.
 */
namespace EvraRen.Domain.Repository.Scenes
{
    using DataTypes;
    using DataTypes.Geometry;
    using Calibrations;

    public interface IStereoStorage : ISceneStorage
    {
        DoubleRectangle BoundingBox { get; set; }

        FeaModelTransformationSettings TransformationSettings { get; set; }

        CameraCalibration CameraCalibration { get; }
    }
}
