/*
 * Holds one batch's mean measured displacement in millimetres and its standard deviation, either
 * of which may be null.
 */
namespace EvraRen.Presenter.Panels
{
    public class MeasuredDisplacementInfo
    {
        public MeasuredDisplacementInfo(double? averageDisplacmentMm, double? standardDeviation)
        {
            AverageDisplacementMm = averageDisplacmentMm;
            StandardDeviation = standardDeviation;
        }

        public double? AverageDisplacementMm { get; }

        public double? StandardDeviation { get; }
    }
}
