// The correlation kinds stand in the namespace that the settings (part 021) import; the other kinds beside the engine types.
namespace DigitalImageCorrelation.SceneTracking
{
    /// <summary>
    /// Interpolation of the grey values between the pixels.
    /// </summary>
    public enum CorrelationInterpolation
    {
        Linear = 1,
        Cubic = 2,
        Lanczos = 4,
        BSpline = 5,
    }

    /// <summary>
    /// Parameters of the subset's shape function, one bit each: scale x, shear x, translate x, shear y, scale y,
    /// translate y and the two perspective terms.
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
    /// <summary>
    /// Neighbours of a point (one or two on each side vertically or horizontally, the eight around it, or a small
    /// or large diamond) whose loss makes that point lost too.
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

    /// <summary>
    /// Layout of the generated mesh: a square grid, or rows of equilateral triangles.
    /// </summary>
    public enum MeshType
    {
        Orthogonal,
        Equilateral,
    }

    /// <summary>
    /// How the width detector finds the edges: by the grey-value edges or by correlating the two sides.
    /// </summary>
    public enum WidthDetectionMethod
    {
        Edge,
        Correlation,
    }
}
