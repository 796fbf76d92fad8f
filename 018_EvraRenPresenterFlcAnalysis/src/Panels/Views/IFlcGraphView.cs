/*
 * Graph view for FLC points, added singly with selection and enabled state, or grouped under
 * several project names.
 */
namespace EvraRen.Presenter.FlcAnalysis.Panels.Views
{
    public interface IFlcGraphView : IGraphView
    {
        void Clear(bool resetAxes = true);
        void AddGroupedPoint(double xValue, double yValue, string projectNames);
        void AddPoint(double xValue, double yValue, string projectName, bool isSelected, bool isEnabled);
    }
}
