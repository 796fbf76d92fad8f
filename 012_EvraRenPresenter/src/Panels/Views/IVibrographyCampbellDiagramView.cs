/*
 * A Campbell diagram view for vibrography. It draws FFT results for a data unit using an RGBA byte
 * color scale. The sweep subset overlap is read from the view, and the quantization bin count can
 * be read or set.
 */
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Vibrography;
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Panels.Views;

public interface IVibrographyCampbellDiagramView : IPanelView
{
    int SweepSubsetOverlap { get; }
    int QuantizationBinCount { get; set; }

    void SetGraphParameters(GraphParameters graphParameters);
    void SetData(GraphDataUnitBase dataUnit, IReadOnlyList<FftResults> results, byte[] rgbaColorScale);
    void Clear();
    void AddAxisXCustomLabels(IReadOnlyList<double> yValues);
    void UpdateAxisTitles(bool yDataIsExFreq, GraphDataUnitBase dataUnit);
}
