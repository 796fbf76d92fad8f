// Stand-in for ReportGenerator.Style.ReportStylePreferences (the maker's PDF report library, not served): the text style.
namespace ReportGenerator.Style
{
    public class ReportStylePreferences
    {
        public double FontSizePt { get; set; } = 11;
    }
}
