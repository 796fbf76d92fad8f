using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// A presenter of the panel that contains the main user interface for displaying the thermal calibration tab.
    /// </summary>
    public class ThermalCalibrationPresenter : MasterViewProjectLifetimeAwarePresenter<IThermalCalibrationView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalCalibrationPresenter"/> class.
        /// </summary>
        /// <param name="appServices">The application services.</param>
        /// <param name="view">Reference to the view controlled by the presenter.</param>
        protected ThermalCalibrationPresenter(EvraRenApplicationUiServices appServices, IThermalCalibrationView view)
            : base(appServices, view)
        {
        }

        protected override void OnProjectOpened()
        {
            MasterView.EnableUi(true);

            ProjectStorageOrNull.ComputedDataSet += ProjectStorage_DataSet;
            ProjectStorageOrNull.PostProcessedDataSet += ProjectStorage_DataSet;
            ProjectStorageOrNull.DataCleared += ProjectStorage_DataCleared;

            // The data events stay subscribed for every project type; ProjectStorage_DataSet
            // checks the type again on each event.
            if (ProjectStorageOrNull.ProjectType != ProjectType.ThermalCalibration)
            {
                MasterView.ClearCalibrationData();
                return;
            }

            // Obtain all calibration values for thermal calibration
            var units = GetAllThermalCalibrationUnitsInRange();
            MasterView.SetCalibrationData(units);
        }

        protected override void OnProjectClosing()
        {
            MasterView.EnableUi(false);

            ProjectStorageOrNull.ComputedDataSet -= ProjectStorage_DataSet;
            ProjectStorageOrNull.PostProcessedDataSet -= ProjectStorage_DataSet;
            ProjectStorageOrNull.DataCleared -= ProjectStorage_DataCleared;
        }

        /// <summary>
        /// Saves the thermal calibration for the given project to a file.
        /// </summary>
        /// <param name="filePath">The file to save the thermal calibration in.</param>
        public void SaveCalibrationToFile(string filePath)
        {
            var calibration = new ThermalCalibration(GetAllThermalCalibrationUnitsInRange());

            try
            {
                ObjectSerializer<ThermalCalibration>.Serialize(filePath, calibration);
            }
            catch (Exception e)
            {
                // The raw resource text, or empty if it is missing, is formatted as a second
                // message next to the one built from the resource property; both include the file
                // path.
                var info = PresenterStrings.ResourceManager.GetString("failedToSaveThermalCalibrationError") ?? string.Empty;
                MessageReporter.ReportError(
                    string.Format(
                        PresenterStrings.failedToSaveThermalCalibrationError,
                        filePath),
                    string.Format(info, filePath),
                    e);
                // Returns after reporting the error so a failed save never also reports success.
                return;
            }

            var msg = PresenterStrings.ResourceManager.GetString("thermalCalibrationSavedTo") ?? string.Empty;
            MessageReporter.ReportInfoSilent(
                string.Format(
                    PresenterStrings.thermalCalibrationSavedTo,
                    filePath),
                string.Format(msg, filePath));
        }

        private ThermalCalibrationUnit[] GetAllThermalCalibrationUnitsInRange()
        {
            // A reference index of -1 means no reference frame, so no units are collected.
            if (ProjectStorageOrNull.ReferenceFrameIndexOrNegative == -1)
                return new ThermalCalibrationUnit[0];

            var units = new List<ThermalCalibrationUnit>();

            // Get all thermal calibration units from the project storage.
            var loopStep = ProjectStorageOrNull.ReferenceFrameIndexOrNegative <= ProjectStorageOrNull.EndFrameIndexOrNegative ? 1 : -1;
            for (int i = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
                loopStep > 0 ? i <= ProjectStorageOrNull.EndFrameIndexOrNegative : i >= ProjectStorageOrNull.EndFrameIndexOrNegative;
                i += loopStep)
            {
                var calibrationUnit = GetThermalCalibrationUnit(i);
                if (calibrationUnit != null)
                    units.Add(calibrationUnit.Value);
            }

            return units.ToArray();
        }

        /// <summary>
        /// Gets a the thermal calibration unit corresponding to the given index or null
        /// if no unit could be calculated.
        /// </summary>
        /// <param name="momentIndex">The moment index for which to create or retrieve the unit.</param>
        /// <returns>The thermal calibration unit.</returns>
        private ThermalCalibrationUnit? GetThermalCalibrationUnit(int momentIndex)
        {
            // Frames without computed data give null and are skipped by callers instead of raising
            // an error.
            if (!ProjectStorageOrNull.CheckMomentForComputedData(momentIndex))
                return null;

            // Create a new calibration unit.
            var data = ProjectStorageOrNull.GetGraphData(momentIndex, ExternalDataBackstopType.None);
            // SingleOrDefault throws if a frame has more than one unit of this value type; having
            // none gives null and no calibration unit.
            var actualTemp = data
                .GetPrimitiveGraphDataUnits(string.Empty, GraphDataValueType.IrCameraAverageTemperature)
                .SingleOrDefault();
            var set2dCrossPosX = data
                .GetPrimitiveGraphDataUnits(string.Empty, GraphDataValueType.CalculatedGeometrySetVirtualCoordinateX)
                .SingleOrDefault();
            // A unit is made only when both the temperature and the X coordinate have values; a
            // frame missing either is left out.
            if (actualTemp == null ||
                actualTemp.DataValue == null ||
                set2dCrossPosX == null ||
                set2dCrossPosX.DataValue == null)
            {
                return null;
            }

            return new ThermalCalibrationUnit(
                actualTemp.DataValue.Value,
                set2dCrossPosX.DataValue.Value);
        }

        private void ProjectStorage_DataCleared(object sender, EventArgs e)
        {
            MasterView.ClearCalibrationData();
        }

        private void ProjectStorage_DataSet(object sender, FramesEventArgs e)
        {
            if (ProjectStorageOrNull.ProjectType != ProjectType.ThermalCalibration)
                return;

            // Each frame is added as its computed or post-processed data arrives; a frame with no
            // usable values adds nothing.
            var unit = GetThermalCalibrationUnit(e.Index);
            if (unit != null)
            {
                MasterView.AddCalibrationData(unit.Value);
            }
        }
    }
}
