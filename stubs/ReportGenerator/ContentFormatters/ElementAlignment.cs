// Stand-in for ReportGenerator.ContentFormatters.ElementAlignment (the maker's PDF report library, not served):
// where an element stands across the page.
namespace ReportGenerator.ContentFormatters
{
    public enum ElementAlignment
    {
        Left,
        Center
    }
}
