using EvraRen.Domain.Computation.Computers;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// View contract for the extensometer calibration table, with one row per measured displacement.
/// </summary>
public interface IExtensometerCalibrationView : IPanelView
{
    /// <summary>
    /// Values read back from the table; null entries are rows without a value.
    /// </summary>
    double?[] MeasuredDisplacements { get; }

    MeasurementCalibrationAxis CalibrationAxis { get; }

    /// <summary>
    /// Enables the "Save" button in the panel.
    /// </summary>
    void EnableCalibrationSaving();

    /// <summary>
    /// Reinit the scene combobox with the provided number of scenes
    /// </summary>
    /// <param name="sceneCount"></param>
    void ReinitSceneComboBox(int sceneCount);

    /// <summary>
    /// Reset the axis combobox with the provided axis
    /// </summary>
    /// <param name="zAxisAvailable"></param>
    /// <param name="selectedAxisIndex"></param>
    void ResetAxisComboBox(bool zAxisAvailable, int selectedAxisIndex);

    /// <summary>
    /// Add a new row to the calibration table.
    /// </summary>
    /// <param name="measuredDisplacementInfo">Information about measured displacement in the new row to add.</param>
    void AddCalibrationData(MeasuredDisplacementInfo measuredDisplacementInfo);

    /// <summary>
    /// Show the already existing, but not synchronized grid with the calibration information.
    /// </summary>
    /// <param name="measuredDisplacementInfos">Measured data to display.</param>
    /// <param name="calibrationDisplacements">Manually guessed displacement calibration data to display.</param>
    void SetCalibrationData(MeasuredDisplacementInfo[] measuredDisplacementInfos, double?[] calibrationDisplacements);

    /// <summary>
    /// Clear all rows in the calibration table.
    /// </summary>
    void ClearCalibrationData();

    /// <summary>
    /// Make the grid focus the row of the provided index and select in.
    /// If rowIndex is -1, clears the selection.
    /// If control is locked or no rows were added, does nothing.
    /// </summary>
    /// <param name="rowIndex">Table Row index to select in the calibration grid.</param>
    void SelectCalibrationDataIfAble(int rowIndex);
}
