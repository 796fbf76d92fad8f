using System;
using System.Globalization;
using System.Linq;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;

namespace EvraRen.Presenter.Dialogs
{
    /// <summary>
    /// Presenter for the dialog where the user gives the 3D coordinates of point probes: loads them
    /// from and saves them to CSV files of names and X, Y, Z in mm.
    /// </summary>
    public class ProbeCoordinatesPresenter : MasterViewProjectLifetimeAwarePresenter<IProbeCoordinatesView>
    {
        protected ProbeCoordinatesPresenter(EvraRenApplicationUiServices appServices, IProbeCoordinatesView view)
            : base(appServices, view)
        {
        }

        protected override void OnProjectOpened()
        {
        }

        protected override void OnProjectClosing()
        {
        }

        /// <summary>
        /// Joins the coordinates read from the file to those in the dialog, matched by probe name.
        /// </summary>
        /// <param name="dataFilename">The CSV file to read.</param>
        /// <param name="ignoreErrors">True if a file that cannot be read is to be passed over silently.</param>
        /// <returns>True if the file was read.</returns>
        public bool LoadCoordinateDataFromFile(string dataFilename, bool ignoreErrors)
        {
            var loader = new CoordinatePointsLoader3D();
            try
            {
                loader.LoadCsvFile(dataFilename);
            }
            catch (Exception ex)
            {
                if (!ignoreErrors)
                {
                    var infoShort = PresenterStrings.ResourceManager.GetString("loadCoordinateDataError", CultureInfo.InvariantCulture);
                    MessageReporter.ReportError(PresenterStrings.loadCoordinateDataError, infoShort, ex);
                }
                return false;
            }

            MasterView.JoinCoordinateData(loader.PointNames
                .Select((name, index) => new NameCoordinatesPair(name, loader.PointCoordinatesMm[index]))
                .ToArray());

            var shortInfo = PresenterStrings.ResourceManager.GetString("coordSystemDataLoadedFrom", CultureInfo.InvariantCulture);
            MessageReporter.ReportInfoSilent(
                PresenterStrings.coordSystemDataLoadedFrom + " " + dataFilename,
                shortInfo + " " + dataFilename);
            return true;
        }

        public void SaveCoordinateDataToFile(string dataFilename, NameCoordinatesPair[] data)
        {
            var loader = new CoordinatePointsLoader3D
            {
                PointNames = data.Select(item => item.Name).ToArray(),
                PointCoordinatesMm = data.Select(item => item.Coordinates).ToArray()
            };

            try
            {
                loader.SaveCsvFile(dataFilename);

                var infoShort = PresenterStrings.ResourceManager.GetString("coordSystemDataSavedTo", CultureInfo.InvariantCulture);
                MessageReporter.ReportInfoSilent(
                    PresenterStrings.coordSystemDataSavedTo + " " + dataFilename,
                    infoShort + " " + dataFilename);
            }
            catch (Exception ex)
            {
                var infoShort = PresenterStrings.ResourceManager.GetString("saveCoordinateDataError", CultureInfo.InvariantCulture);
                MessageReporter.ReportError(PresenterStrings.saveCoordinateDataError, infoShort, ex);
            }
        }
    }
}
