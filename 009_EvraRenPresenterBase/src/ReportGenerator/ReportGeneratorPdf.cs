/*
 * Produces a PDF report from project notes and the images currently shown in charts and canvases.
 * Non-blank notes become the first paragraph. Chart providers return image file paths directly,
 * while each canvas bitmap is saved to a temporary .bmp file. All paths then become left-aligned
 * images 17 cm wide, chart images before canvas images. The content is wrapped in
 * EvraRenReportDefinition and rendered with the product name from the registration manager as
 * author and a resource template. Every collected image file is then deleted, including the files
 * returned by chart providers.
 */
using System.Collections.Generic;
using System.IO;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Properties;
using ReportGenerator;
using ReportGenerator.ContentFormatters;
using ReportGenerator.ReportDefinition.ReportItems;

namespace EvraRen.Presenter.Base.ReportGenerator
{
    public static class ReportGeneratorPdf
    {
        public static void GenerateReport(string pdfFilePath, string headerImagePath, string projectNotes, IReadOnlyCollection<IDisplayedChartImageProvider> chartImageProviders, IReadOnlyCollection<IDisplayedCanvasImageProvider> canvasImageProviders)
        {
            List<IReportContentItem> contentItems = new List<IReportContentItem>();
            List<string> imagePaths = new List<string>();
            // Width in centimetres, passed as imageWidthCm to every image item.
            const double imageWidth = 17;

            //add notes at the beginning of the report
            if (!string.IsNullOrWhiteSpace(projectNotes))
                contentItems.Add(new ReportParagraph(projectNotes));

            //add images from chart providers
            foreach (var chartImageProvider in chartImageProviders)
            {
                string imagePath = chartImageProvider.AcquireDisplayedImage();
                imagePaths.Add(imagePath);
            }

            //add images from canvas providers
            foreach (var canvasProvider in canvasImageProviders)
            {
                string path = Path.GetTempFileName();
                // Only the path string gets the .bmp extension here; nothing is written to it
                // until bitmap.Save below.
                path = Path.ChangeExtension(path, "bmp");

                using (var bitmap = canvasProvider.AcquireDisplayedImage(true))
                {
                    // A null bitmap skips this provider entirely: no path is recorded, so no image
                    // is added and no file is deleted for it.
                    if (bitmap == null)
                        continue;
                    bitmap.Save(path);
                }
                imagePaths.Add(path);
            }

            foreach (string path in imagePaths)
            {
                contentItems.Add(new ReportImage(path, imageWidthCm: imageWidth) { Alignment = ElementAlignment.Left });
            }

            var mapper = RegistrationManager.Instance.CurrentMapper;
            //create report under the hood
            global::ReportGenerator.ReportInfo reportInfo = new global::ReportGenerator.ReportInfo
            {
                Author = mapper.ProductName
            };
            EvraRenReportDefinition reportDefinition =
                new EvraRenReportDefinition(headerImagePath, contentItems);

            global::ReportGenerator.ReportRenderer reportRenderer =
                new global::ReportGenerator.ReportRenderer(reportInfo, reportDefinition);

            // Deletion comes after SaveToFile because the renderer reads the images from these
            // paths. If rendering throws, the delete step is never reached.
            reportRenderer.SaveToFile(pdfFilePath, Resources.ReportTemplate);

            //remove temporary images
            imagePaths.ForEach(File.Delete);
        }
    }
}
