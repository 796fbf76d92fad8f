// Stand-in for ReportGenerator.PageFormatters (the maker's PDF report library, not served): the page size and margins.
namespace ReportGenerator.PageFormatters
{
    public enum PageFormatType
    {
        /// <summary>21 × 29.7 cm.</summary>
        A4Portrait
    }

    /// <summary>Margins in centimetres.</summary>
    public class PageMargin
    {
        public PageMargin(double left, double right, double top, double bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public double Left { get; }

        public double Right { get; }

        public double Top { get; }

        public double Bottom { get; }
    }

    public class PageProperties
    {
        public PageProperties(PageFormatType format, PageMargin margin)
        {
            Format = format;
            Margin = margin;
        }

        public PageFormatType Format { get; }

        public PageMargin Margin { get; }
    }
}
