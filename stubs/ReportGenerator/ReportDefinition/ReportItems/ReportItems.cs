// Stand-in for ReportGenerator.ReportDefinition.ReportItems (the maker's PDF report library, not served): the items
// of a report's content, in the order they are printed.
using System;
using ReportGenerator.ContentFormatters;

namespace ReportGenerator.ReportDefinition.ReportItems
{
    public interface IReportContentItem
    {
    }

    /// <summary>A text, wrapped to the width of the page; its line breaks are kept.</summary>
    public class ReportParagraph : IReportContentItem
    {
        public ReportParagraph(string text)
        {
            Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        internal string Text { get; }
    }

    /// <summary>
    /// An image file (any format GDI+ reads, or the first page of a PDF) printed this wide, or as wide as the page
    /// allows, keeping its proportions.
    /// </summary>
    public class ReportImage : IReportContentItem
    {
        public ReportImage(string imagePath, double imageWidthCm)
        {
            ImagePath = imagePath ?? throw new ArgumentNullException(nameof(imagePath));
            ImageWidthCm = imageWidthCm;
        }

        public ElementAlignment Alignment { get; set; }

        internal string ImagePath { get; }

        internal double ImageWidthCm { get; }
    }
}
