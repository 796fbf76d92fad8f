/*
 * Builds a fixed report layout for the report renderer: A4 portrait pages with margins of 3.5,
 * 2.5, 2.5 and 3.5 (left, right, top, bottom), a centred header image 1.4 cm high, a footer with a
 * page counter, default style preferences and the caller's content items. All values are set once
 * in the constructor and exposed through get-only properties.
 */
using System.Collections.Generic;
using ReportGenerator.PageFormatters;
using ReportGenerator.ReportDefinition;
using ReportGenerator.ReportDefinition.ReportItems;
using ReportGenerator.Style;

namespace EvraRen.Presenter.Base.ReportGenerator
{
    public class EvraRenReportDefinition : IReportDocumentDefinition
    {
        public EvraRenReportDefinition(string headerImagePath, IList<IReportContentItem> contentItems)
        {
            StylePreferences = new ReportStylePreferences();
            PageProperties = new PageProperties(PageFormatType.A4Portrait, new PageMargin(
                left: 3.5, right: 2.5, top: 2.5, bottom: 3.5));

            Header = new ReportHeaderFooter
            {
                ImageAlignment = global::ReportGenerator.ContentFormatters.ElementAlignment.Center,
                ImageHeightCm = 1.4,
                ImagePath = headerImagePath
            };

            Footer = new ReportHeaderFooter
            {
                ShowPageCounter = true
            };

            // The caller's list reference is stored directly, so items the caller adds or removes
            // afterwards also appear in the definition.
            ContentItems = contentItems;
        }

        public ReportStylePreferences StylePreferences { get; }
        public PageProperties PageProperties { get; }
        public ReportHeaderFooter Header { get; }
        public ReportHeaderFooter Footer { get; }
        public IList<IReportContentItem> ContentItems { get; }
    }
}
