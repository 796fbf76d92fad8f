/*
 * Modal import dialog that returns MeasuredDataImportParams. It lists measured series, tracks the
 * active one by index, and plots named X/Y series.
 */
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository.Import;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Windows.Views;

public interface IMeasuredDataImportToolView : IModalDialog<MeasuredDataImportParams>
{
    void SetActiveSeriesIndex(int value);

    void SetGraphParameters(GraphParameters parameters);

    void SetMeasuredGraphSeriesSelectorItems(GraphDataSeriesIdentifier[] outputValue);

    /// <summary>
    /// Measured and imported data share one signature, so only the method called tells them apart.
    /// </summary>
    void AddMeasuredData(string seriesName, double[] xValues, double[] yValues);

    void AddImportedData(string seriesName, double[] xValues, double[] yValues);
}
