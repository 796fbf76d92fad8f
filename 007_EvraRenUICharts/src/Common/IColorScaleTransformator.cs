/*
 * Transform maps a fraction to a value between bounds. InverseTransform maps a value to one of
 * colorCount color indices.
 */
namespace EvraRen.UI.Charts.Common
{
    internal interface IColorScaleTransformator
    {
        double Transform(double minimum, double maximum, double fraction);
        int InverseTransform(double value, double minimum, double maximum, int colorCount);
    }
}
