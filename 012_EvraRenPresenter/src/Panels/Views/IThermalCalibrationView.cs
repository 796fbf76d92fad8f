using EvraRen.Domain.Computation.Computers;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// View contract for the thermal calibration table, with one row per calibration unit.
/// </summary>
public interface IThermalCalibrationView : IPanelView
{
    /// <summary>
    /// Add a new row to the calibration table.
    /// </summary>
    /// <param name="thermalCalibrationUnit">Information about measured data to show in the new row.</param>
    void AddCalibrationData(ThermalCalibrationUnit thermalCalibrationUnit);

    /// <summary>
    /// Set the calibration data in the table.
    /// </summary>
    /// <param name="thermalCalibrationUnits">The calibration data to show.</param>
    void SetCalibrationData(ThermalCalibrationUnit[] thermalCalibrationUnits);

    /// <summary>
    /// Clear the calibration data shown in the grid.
    /// </summary>
    void ClearCalibrationData();
}
