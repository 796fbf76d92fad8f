/*
 * Axis abstraction for the charts. AxisType lists the scales that SetAxisType can switch to. IAxis
 * exposes the range, limits, steps, title and number format, plus labels for category axes.
 */
namespace EvraRen.UI.Charts.Common
{
    public enum AxisType
    {
        Linear,
        Logarithmic,
        Category
    }

    public interface IAxis
    {
        string Title { get; set; }
        double ActualMinimum { get; }
        double ActualMaximum { get; }
        double AbsoluteMinimum { get; set; }
        double AbsoluteMaximum { get; set; }
        double Minimum { get; set; }
        double Maximum { get; set; }
        double MajorStep { get; set; }
        double MinorStep { get; set; }
        string StringFormat { get; set; }
        bool UseSuperExponentialFormat { get; set; }

        void SetAxisType(AxisType type);
        void AddAxisLabels(string[] labels);
    }
}
