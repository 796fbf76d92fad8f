// Stand-in for ReportGenerator.ReportDefinition (the maker's PDF report library, not served): what a report holds,
// and its page header and footer.
using System.Collections.Generic;
using ReportGenerator.ContentFormatters;
using ReportGenerator.PageFormatters;
using ReportGenerator.ReportDefinition.ReportItems;
using ReportGenerator.Style;

namespace ReportGenerator.ReportDefinition
{
    public interface IReportDocumentDefinition
    {
        ReportStylePreferences StylePreferences { get; }

        PageProperties PageProperties { get; }

        ReportHeaderFooter Header { get; }

        ReportHeaderFooter Footer { get; }

        IList<IReportContentItem> ContentItems { get; }
    }

    /// <summary>What stands in the top (header) or bottom (footer) margin of every page.</summary>
    public class ReportHeaderFooter
    {
        /// <summary>An image file, or null for none.</summary>
        public string ImagePath { get; set; }

        public double ImageHeightCm { get; set; }

        public ElementAlignment ImageAlignment { get; set; }

        /// <summary>Prints "page / pages" in the middle.</summary>
        public bool ShowPageCounter { get; set; }
    }
}
