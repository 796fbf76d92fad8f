// Stand-in for ReportGenerator.ReportRenderer (the maker's PDF report library, not served): lays the report's
// paragraphs and images out on pages of the size and margins given, with the header image and page counter in the
// margins, over the template's first page, and writes the PDF through PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using ReportGenerator.ContentFormatters;
using ReportGenerator.ReportDefinition;
using ReportGenerator.ReportDefinition.ReportItems;

namespace ReportGenerator
{
    public class ReportRenderer
    {
        private const double PageWidthCm = 21;
        private const double PageHeightCm = 29.7;
        private static readonly double ItemSpacing = XUnit.FromCentimeter(0.4).Point;

        private readonly ReportInfo _info;
        private readonly IReportDocumentDefinition _definition;
        private readonly List<XGraphics> _pages = new List<XGraphics>();
        private PdfDocument _document;
        private XPdfForm _background;
        private XFont _font;
        private double _y;

        static ReportRenderer()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new FontResolver();
            }
        }

        public ReportRenderer(ReportInfo info, IReportDocumentDefinition definition)
        {
            _info = info ?? throw new ArgumentNullException(nameof(info));
            _definition = definition ?? throw new ArgumentNullException(nameof(definition));
        }

        private double Left => XUnit.FromCentimeter(_definition.PageProperties.Margin.Left).Point;

        private double Top => XUnit.FromCentimeter(_definition.PageProperties.Margin.Top).Point;

        private double ContentWidth => XUnit.FromCentimeter(PageWidthCm - _definition.PageProperties.Margin.Left - _definition.PageProperties.Margin.Right).Point;

        private double ContentBottom => XUnit.FromCentimeter(PageHeightCm - _definition.PageProperties.Margin.Bottom).Point;

        private XGraphics Page => _pages[_pages.Count - 1];

        /// <summary>
        /// Writes the report to the file. The template, where given, is a PDF whose first page is laid under every page
        /// (a letterhead); null or empty gives plain pages.
        /// </summary>
        public void SaveToFile(string filePath, byte[] template)
        {
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException(nameof(filePath));
            _pages.Clear();
            using (_document = new PdfDocument())
            {
                _document.Info.Author = _info.Author ?? string.Empty;
                _background = template != null && template.Length > 0 ? XPdfForm.FromStream(new MemoryStream(template)) : null;
                _font = new XFont("Sans", _definition.StylePreferences?.FontSizePt ?? 11);

                AddPage();
                foreach (var item in _definition.ContentItems)
                {
                    if (item is ReportParagraph paragraph)
                    {
                        AddParagraph(paragraph);
                    }
                    else if (item is ReportImage image)
                    {
                        AddImage(image);
                    }
                    else
                    {
                        throw new NotSupportedException($"A report item of type {item?.GetType().Name} cannot be printed.");
                    }
                }

                for (int i = 0; i < _pages.Count; i++)
                {
                    DrawFooter(_pages[i], i + 1);
                    _pages[i].Dispose();
                }

                _document.Save(filePath);
            }
        }

        private void AddPage()
        {
            var page = _document.AddPage();
            page.Width = XUnit.FromCentimeter(PageWidthCm);
            page.Height = XUnit.FromCentimeter(PageHeightCm);
            var graphics = XGraphics.FromPdfPage(page);
            if (_background != null)
            {
                graphics.DrawImage(_background, 0, 0, page.Width.Point, page.Height.Point);
            }

            _pages.Add(graphics);
            DrawHeader(graphics);
            _y = Top;
        }

        private void AddParagraph(ReportParagraph paragraph)
        {
            double lineHeight = _font.GetHeight();
            foreach (var line in WrapLines(paragraph.Text))
            {
                if (_y + lineHeight > ContentBottom)
                {
                    AddPage();
                }

                Page.DrawString(line, _font, XBrushes.Black, new XRect(Left, _y, ContentWidth, lineHeight), XStringFormats.TopLeft);
                _y += lineHeight;
            }

            _y += ItemSpacing;
        }

        private void AddImage(ReportImage reportImage)
        {
            using (var image = LoadImage(reportImage.ImagePath))
            {
                double width = Math.Min(XUnit.FromCentimeter(reportImage.ImageWidthCm).Point, ContentWidth);
                double height = width * image.PointHeight / image.PointWidth;
                double maxHeight = ContentBottom - Top;
                if (height > maxHeight)
                {
                    width *= maxHeight / height;
                    height = maxHeight;
                }

                if (_y + height > ContentBottom)
                {
                    AddPage();
                }

                double x = reportImage.Alignment == ElementAlignment.Center ? Left + (ContentWidth - width) / 2 : Left;
                Page.DrawImage(image, x, _y, width, height);
                _y += height + ItemSpacing;
            }
        }

        private void DrawHeader(XGraphics graphics)
        {
            var header = _definition.Header;
            if (string.IsNullOrEmpty(header?.ImagePath)) return;
            using (var image = LoadImage(header.ImagePath))
            {
                double height = XUnit.FromCentimeter(header.ImageHeightCm).Point;
                double width = height * image.PointWidth / image.PointHeight;
                double x = header.ImageAlignment == ElementAlignment.Center ? Left + (ContentWidth - width) / 2 : Left;
                graphics.DrawImage(image, x, Math.Max(0, (Top - height) / 2), width, height);
            }
        }

        private void DrawFooter(XGraphics graphics, int pageNumber)
        {
            if (_definition.Footer?.ShowPageCounter != true) return;
            double bottomMargin = XUnit.FromCentimeter(_definition.PageProperties.Margin.Bottom).Point;
            graphics.DrawString($"{pageNumber} / {_pages.Count}", _font, XBrushes.Black,
                new XRect(Left, ContentBottom, ContentWidth, bottomMargin), XStringFormats.Center);
        }

        /// <summary>The text's own lines, each broken between words (or inside a word longer than a line) to fit the width.</summary>
        private IEnumerable<string> WrapLines(string text)
        {
            var measure = Page;
            foreach (var sourceLine in text.Replace("\r\n", "\n").Split('\n'))
            {
                var line = new StringBuilder();
                foreach (var word in sourceLine.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (measure.MeasureString(candidate, _font).Width <= ContentWidth)
                    {
                        line.Clear().Append(candidate);
                        continue;
                    }

                    if (line.Length > 0)
                    {
                        yield return line.ToString();
                        line.Clear();
                    }

                    var rest = word;
                    while (rest.Length > 1 && measure.MeasureString(rest, _font).Width > ContentWidth)
                    {
                        int n = rest.Length - 1;
                        while (n > 1 && measure.MeasureString(rest.Substring(0, n), _font).Width > ContentWidth) n--;
                        yield return rest.Substring(0, n);
                        rest = rest.Substring(n);
                    }

                    line.Append(rest);
                }

                yield return line.ToString();
            }
        }

        /// <summary>A PDF file gives its first page; any other file is read by GDI+ and handed on as PNG.</summary>
        private static XImage LoadImage(string path)
        {
            var bytes = File.ReadAllBytes(path);
            if (bytes.Length > 4 && Encoding.ASCII.GetString(bytes, 0, 4) == "%PDF")
            {
                return XPdfForm.FromStream(new MemoryStream(bytes));
            }

            using (var bitmap = System.Drawing.Image.FromStream(new MemoryStream(bytes)))
            {
                var png = new MemoryStream();
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                png.Position = 0;
                return XImage.FromStream(png);
            }
        }
    }
}
