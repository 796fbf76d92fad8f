/*
 * Draws a 2D array of doubles as a heat map whose cells are coloured by a category color axis
 * built from caller-supplied RGBA bytes. SetData checks the colors, stores the raw array and
 * reuses or adds the single heat map series. It then rebuilds the palette and calls SetColorScale.
 * SetColorScale uses the current scale transformator to rewrite the color-axis labels and map
 * every raw value into the series' own data array. Any call that changes the color scale needs
 * SetData to have run first, and Clear undoes this by dropping the stored data.
 */
namespace EvraRen.UI.Charts;

using System;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.UI.Charts.Common;
using EvraRen.UI.Controls;
using EvraRen.Utilities;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

/// <summary>
/// Base class for all plot panels which draw heat map chart.
/// </summary>
public class HeatMapChart : Chart
{
    /// <summary>
    /// Created in the constructor and left null in design mode, which is why Clear reaches it
    /// through a null check.
    /// </summary>
    private OxyPlot.Axes.CategoryColorAxis _colorAxis;
    private double[,] _originalData;
    private OxyPlot.Series.HeatMapSeries _series;
    /// <summary>
    /// Starts as linear and keeps whichever scale was chosen last, so a later SetData reapplies
    /// that scale.
    /// </summary>
    private IColorScaleTransformator _colorScaleTransformator = new LinearColorScaleTransformator();

    public HeatMapChart()
    {
        if (FormExtensions.IsInDesignMode())
        {
            // This allows Visual Studio use this class if needed.
            return;
        }

        AddColorAxis();
        SetAxisXType(AxisType.Category);
        SetAxisYType(AxisType.Category);
        // These keys, together with the color axis key, are what AddSeries uses to bind the series
        // to its three axes.
        this.XAxis.Key = "xKey";
        this.YAxis.Key = "yKey";
        ((OxyPlot.Axes.CategoryAxis)this.XAxis.AssociatedAxis).IsTickCentered = true;
        ((OxyPlot.Axes.CategoryAxis)this.YAxis.AssociatedAxis).IsTickCentered = true;
    }

    /// <summary>
    /// Sets the data to be drawn.
    /// </summary>
    /// <param name="seriesName">Series name</param>
    /// <param name="data">2D double array with colored data.</param>
    /// <param name="rgbaColors">Array of RGBA colors which are attached to values corresponding to the list indices.</param>
    public void SetData(string seriesName, double[,] data, byte[] rgbaColors)
    {
        if (rgbaColors == null)
        {
            throw new ArgumentNullException(nameof(rgbaColors));
        }

        // Eight bytes is the smallest palette allowed, two RGBA colors of four bytes each.
        if (rgbaColors.Length < 8)
        {
            throw new ArgumentException("At least two argb values must exist.");
        }

        if (rgbaColors.Length % 4 != 0)
        {
            throw new ArgumentException("Bad format of colors. RGBA expected.");
        }

        // Stored before SetColors and SetColorScale run, because both of the color-scale helpers
        // throw while this is null.
        _originalData = data ?? throw new ArgumentNullException(nameof(data));
        var series = (OxyPlot.Series.HeatMapSeries)(this.GetSeries(seriesName) ?? this.AddSeries(seriesName));

        // The palette must be rebuilt before the scale is applied, since label count and value
        // mapping both read the palette size.
        this.SetColors(rgbaColors);
        this.SetColorScale(_colorScaleTransformator);

        series.X0 = 0;
        // Cells sit on integer category positions, so a 10x5 array spans X 0..9 and Y 0..4.
        series.X1 = data.GetLength(0) - 1;
        series.Y0 = 0;
        series.Y1 = data.GetLength(1) - 1;
    }

    /// <summary>
    /// Sets the title of the color axis.
    /// </summary>
    /// <param name="title">Color axis title.</param>
    public void SetColorAxisTitle(string title) => _colorAxis.Title = title;

    public override void Clear(bool resetAxes = true)
    {
        base.Clear(resetAxes);
        _colorAxis?.Labels.Clear();
        // After this, the color-scale setters throw until SetData is called again.
        _originalData = null;
    }

    /// <summary>
    /// These limit overrides are empty, so calls on this chart leave the category axes unchanged.
    /// </summary>
    public override void SetAxisXAutoScale(double minBound, double maxBound)
    {
    }

    public override void SetAxisYAutoScale(double minBound, double maxBound)
    {
    }

    public override void AdjustAxisAbsoluteMinMaxToDataRange()
    {
    }

    public override void ClearAxisAbsoluteMinMaxLimit()
    {
    }

    public override void EnableInteractivity(bool enabled)
    {
        base.EnableInteractivity(enabled);
        if (enabled)
        {
            // With interactivity on, a left click shows the tracker only on the cell under the
            // mouse.
            this.PlotView.Controller.BindMouseDown(OxyMouseButton.Left, PlotCommands.HoverPointsOnlyTrack);
        }
        else
        {
            this.PlotView.Controller.UnbindMouseDown(OxyMouseButton.Left);
        }
        // Removed in both branches, so simply moving the mouse over the plot never starts
        // tracking.
        this.PlotView.Controller.UnbindMouseEnter();
    }

    /// <summary>
    /// These setters replace the remembered scale and throw InvalidOperationException before the
    /// first SetData.
    /// </summary>
    public void SetLinearColorScale() => this.SetColorScale(new LinearColorScaleTransformator());

    public void SetLogColorScale() => this.SetColorScale(new LogColorScaleTransformator());

    public void SetDecibelColorScale() => this.SetColorScale(new DecibelColorScaleTransformator());

    protected override bool IsMaxHighQualityPointCountReached() => true;

    protected override OxyPlot.Series.Series AddSeries(object moniker)
    {
        // Only one series object exists, so adding a series again after Clear reuses it, together
        // with any data it still holds.
        if (_series == null)
        {
            _series = new OxyPlot.Series.HeatMapSeries();
        }

        _series.Title = moniker.ToString();
        _series.ColorAxisKey = _colorAxis.Key;
        _series.XAxisKey = XAxis.Key;
        _series.YAxisKey = YAxis.Key;
        _series.TrackerFormatString = "{0}\n{1}: {2:0.###}\n{3}: {4:0.###}\n";
        this.PlotModel.Series.Add(_series);

        // A reused series that already has cell data is redrawn straight away.
        if (_series.Data != null)
        {
            this.UpdateChart();
        }

        return _series;
    }

    private void SetColorScale(IColorScaleTransformator transofrmator)
    {
        if (_originalData == null)
        {
            throw new InvalidOperationException("Call SetData() firstly!");
        }

        // Sets color scale transformator
        _colorScaleTransformator = transofrmator;

        // Locking the plot model's sync root stops a render from seeing labels and cell values
        // that are only half rewritten.
        lock (this.PlotModel.SyncRoot)
        {
            this.SetColorScaleLabels(_colorScaleTransformator);
            this.SetColorCategoryData(_originalData, _series, _colorScaleTransformator);
        }
    }

    private void SetColorScaleLabels(IColorScaleTransformator transformator)
    {
        if (_originalData == null)
        {
            throw new InvalidOperationException("Call SetData() firstly!");
        }

        // Transforms labels
        _colorAxis.Labels.Clear();
        var divisions = _colorAxis.Palette.Colors.Count;
        double min = _originalData.Min2D(true);
        double max = _originalData.Max2D();
        // The loop is inclusive, giving one more label than there are colors; with 3 colors it
        // labels the fractions 0, 1/3, 2/3 and 1 of the min..max range.
        for (int i = 0; i <= divisions; ++i)
        {
            string label = transformator.Transform(min, max, (double)i / divisions).FormatValue(
                this.NumberOfDecimalPlaces,
                this.UseExactNumberOfDecimalPlaces,
                this.UseSuperExponentialFormat);
            _colorAxis.Labels.Add(label);
        }
    }

    private void SetColorCategoryData(
        double[,] data,
        OxyPlot.Series.HeatMapSeries series,
        IColorScaleTransformator transformator)
    {
        double min = data.Min2D(true);
        double max = data.Max2D();
        int divisions = _colorAxis.Palette.Colors.Count;

        // Same-sized data is written into the existing array in place.
        if (series.Data == null || series.Data.GetLength(0) != data.GetLength(0) || series.Data.GetLength(1) != data.GetLength(1))
        {
            // Series data must be recreated only if array dimensions were changed.
            series.Data = new double[data.GetLength(0), data.GetLength(1)];
        }

        for (int row = 0; row < data.GetLength(0); ++row)
        {
            for (int col = 0; col < data.GetLength(1); ++col)
            {
                // Each raw value becomes a position on the color axis, scaled by the current
                // transformator between the data's min and max over all palette divisions.
                series.Data[row, col] = transformator.InverseTransform(data[row, col], min, max, divisions);
            }
        }
    }

    private void AddColorAxis()
    {
        _colorAxis = new OxyPlot.Axes.CategoryColorAxis
        {
            Position = AxisPosition.Right,
            Key = "ccc",
            InvalidCategoryColor = OxyColors.Gray,
        };
        this.PlotModel.Axes.Add(_colorAxis);
    }

    private void SetColors(byte[] rgbaColors)
    {
        _colorAxis.Minimum = 0;
        // For 12 input bytes this gives 3 colors and an axis running from 0 to 3.
        _colorAxis.Maximum = rgbaColors.Length / 4;
        _colorAxis.Palette.Colors.Clear();
        // Walks backwards in steps of four, so the last input color comes first in the palette; at
        // i = 11 the alpha is byte 11 and R, G and B are bytes 8 to 10.
        for (int i = rgbaColors.Length - 1; i >= 3; i -= 4)
        {
            var color = OxyColor.FromArgb(rgbaColors[i], rgbaColors[i - 3], rgbaColors[i - 2], rgbaColors[i - 1]);
            _colorAxis.Palette.Colors.Add(color);
        }
    }
}
