// Members of the correlation options that the settings (part 021) hand to the engine, with the
// kinds they take: the image interpolation, the correlated shape parameters, the speed, the method
// and the guard against losing a point.
namespace DigitalImageCorrelation.SceneTracking
{
    public enum CorrelationInterpolation
    {
        Linear = 1,
        Cubic = 2,
        Lanczos = 4,
        BSpline = 5,
    }

    /// <summary>
    /// Flags of the subset shape parameters: bit 0 scale X, 1 shear X, 2 translate X, 3 shear Y,
    /// 4 scale Y, 5 translate Y, 6 and 7 the perspective terms.
    /// </summary>
    public enum CorrelatedParameters
    {
        TranslateX = 1 << 2,
        TranslateY = 1 << 5,
        Translate = TranslateX | TranslateY,
        ScaleXAndTranslateX = (1 << 0) | (1 << 2),
        ScaleYAndTranslateY = (1 << 4) | (1 << 5),
        ScaleXAndTranslateAll = (1 << 0) | (1 << 2) | (1 << 5),
        ScaleYAndTranslateAll = (1 << 2) | (1 << 4) | (1 << 5),
        ScaleAndTranslate = (1 << 0) | (1 << 2) | (1 << 4) | (1 << 5),
        ShearXAndTranslateX = (1 << 1) | (1 << 2),
        ShearYAndTranslateY = (1 << 3) | (1 << 5),
        FullAffine = (1 << 6) - 1,
        FullPerspective = (1 << 8) - 1,
    }

    public enum CorrelationSpeed
    {
        Fastest = 0,
        Fast = 1,
        Normal = 2,
        Slow = 3,
    }

    public enum CorrelationMethod
    {
        Standard = 0,
        IlluminationRobust = 1,
        FullyRobust = 2,
    }
}

namespace DigitalImageCorrelation
{
    using DigitalImageCorrelation.SceneTracking;

    /// <summary>
    /// Extra points around a tracked point whose loss marks the point as lost too.
    /// </summary>
    public enum CorrelationLossGuard
    {
        None,
        OneVertical,
        TwoVertical,
        OneHorizontal,
        TwoHorizontal,
        Square,
        SmallDiamond,
        LargeDiamond,
    }

    public partial class CorrelationOptions
    {
        public CorrelationInterpolation Interpolation { get; set; } = CorrelationInterpolation.Cubic;

        public CorrelatedParameters Parameters { get; set; } = CorrelatedParameters.FullAffine;

        /// <summary>Lowest accepted correlation confidence [0; 1].</summary>
        public double ConfidenceInterval { get; set; } = 0.7;

        public double MaxSquareResidualPerPixel { get; set; } = 0.1;

        public int MaximumInterationCount { get; set; } = 50;

        public CorrelationSpeed Speed { get; set; } = CorrelationSpeed.Normal;

        public bool RemoveImageBlur { get; set; }

        /// <summary>0: the reference image stays; N: a new reference every N images; -1: every image.</summary>
        public int ImagesBetweenIcrementalResets { get; set; }

        public CorrelationLossGuard CorrelationLossGuard_ { get; set; }

        public CorrelationMethod Method { get; set; } = CorrelationMethod.Standard;
    }
}
