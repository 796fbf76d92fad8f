/*
 * Drives the main window's two actions: analysing the project data in a chosen directory and
 * exporting the aggregated result as CSV. Analysis delegates to the project manager and then shows
 * the aggregated project count on the view.
 */
using System;
using System.Globalization;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.FlcAnalysis.Services;
using EvraRen.Presenter.FlcAnalysis.Windows.Views;
using EvraRen.Utilities;

namespace EvraRen.Presenter.FlcAnalysis.Windows
{
    public class MainPresenter : FlcPresenterBase<IApplicationMainWindowView>
    {
        protected MainPresenter(FlcApplicationUiServices appServices, IApplicationMainWindowView view) :
            base(appServices, view)
        {
        }

        protected override void OnProjectOpened()
        {
        }

        protected override void OnProjectClosing()
        {
        }

        public void AnalyseProjectData(string directoryPath)
        {
            ProjectManager.AnalyseProjectData(directoryPath);

            View.ShowAggregatedDataInfo(ProjectAggregator.AggregatedProjectCount);
        }

        public void ExportData(string filePath)
        {
            // A null aggregator means there is nothing to export, so a warning is reported
            // instead; before first show, this getter throws rather than returning null.
            if (ProjectAggregator == null)
            {
                MessageReporter.ReportWarning(PresenterBaseStrings.noRecodedDataPresentInfo, null);
                return;
            }

            MessageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    // The using block disposes the exporter, closing the file, before the success
                    // message is reported.
                    using (var csvExporter = new CsvStreamExporter(filePath, new CsvFormatter()))
                        ProjectAggregator.ExportToCsvFile(csvExporter);

                    // The message text is also fetched with the invariant culture and passed
                    // alongside the localized string.
                    var message = PresenterBaseStrings.ResourceManager.GetString("dataExportedInfo", CultureInfo.InvariantCulture);
                    MessageReporter.ReportInfo(PresenterBaseStrings.dataExportedInfo, message);
                }
                catch (Exception e)
                {
                    var message = PresenterBaseStrings.ResourceManager.GetString("failedToExportError", CultureInfo.InvariantCulture);
                    MessageReporter.ReportError(PresenterBaseStrings.failedToExportError, message, e);
                }
            }, null);
        }
    }
}
