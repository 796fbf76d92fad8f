// Stand-in for ReportGenerator.ReportInfo (the maker's PDF report library, not served): the document's information.
namespace ReportGenerator
{
    public class ReportInfo
    {
        /// <summary>Written as the PDF's author.</summary>
        public string Author { get; set; }
    }
}
