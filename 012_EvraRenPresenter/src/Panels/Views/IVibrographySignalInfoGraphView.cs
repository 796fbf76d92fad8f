/*
 * Plots vibrography signal info results against given X values for a data unit. The axis titles
 * change with the hasExcFreq flag.
 */
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Vibrography;
using EvraRen.Presenter.Base;
using System.Collections.Generic;

namespace EvraRen.Presenter.Panels.Views;

public interface IVibrographySignalInfoGraphView : IPanelView
{
    void SetData(GraphDataUnitBase dataUnit, IReadOnlyList<SignalInfoResults> signalInfoResults, IReadOnlyList<double> xValues);
    void SetGraphParameters(GraphParameters graphParameters);
    void UpdateAxisTitles(bool hasExcFreq);
}
