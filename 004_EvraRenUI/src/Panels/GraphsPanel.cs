/*
 * Hosts a set of tabbed line charts, one per graph preset plus a fixed area cross-section tab, and
 * relays chart actions to a lazily resolved GraphsPanelPresenter. Each tab owns a
 * ChartRealtimeService kept in _chartServices at the tab's original page index, and the preset
 * list is kept aligned with the same index, so every lookup goes from tab text to original index
 * to chart or preset. The presenter drives a cycle: CreatesGraphsForPresets and ShowGraphs build
 * and reveal tabs, PrepareGraphsForNewData switches the charts to a light realtime style,
 * AddPoints or AddPointsToChartHistory feed data, and FinalizeGraphs restores the configured style
 * and draws the annotations. Four spinners and a reset button let the user set the active chart's
 * axis ranges, and after each change they are refilled from the chart's actual ranges. Nearly all
 * view methods marshal their work through Link.RunBlocking, so they do nothing while Link is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.UI.Charts;
using EvraRen.UI.Charts.Services;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Charts.Common;
using EvraRen.Utilities;
using EvraRen.UI.Base;

namespace EvraRen.UI.Panels
{
    public partial class GraphsPanel : UserControl, IGraphsPanelView, IActiveGraphProvider
    {
        /// <summary>
        /// Lightweight drawing style used while data streams in. PrepareGraphsForNewData applies
        /// it, and FinalizeGraphs replaces it with the user's GraphParameters.
        /// </summary>
        private const bool ShowMarkersInRealtime = false;
        private const int LineThickessInRealtime = 1;
        private const SeriesType SeriesTypeInRealtime = SeriesType.Line;

        /// <summary>
        /// One context menu shared by all charts. It is attached as this control's ContextMenuStrip
        /// only while interactivity is enabled.
        /// </summary>
        private readonly GraphsPanelContextMenu _aggregatedContextMenu;
        /// <summary>
        /// Indexed by each tab's original page index, not by its visible position. Adding and
        /// removing tabs must insert or remove at the same index, or charts and tabs fall out of
        /// step.
        /// </summary>
        private readonly List<ChartRealtimeService> _chartServices;
        /// <summary>
        /// Parallel to _chartServices and indexed the same way. The area cross-section tab holds a
        /// placeholder preset.
        /// </summary>
        private List<GraphPreset> _presetOfVisibleAndHiddenGraphs;
        /// <summary>
        /// Assigned only in Reinitialize. Every handler and AddGraph read _presenter.Value, so
        /// Reinitialize must run before any menu event fires or any graph is added.
        /// </summary>
        private Lazy<GraphsPanelPresenter> _presenter;
        private bool _interactivityEnabled;
        private ICursorManager _cursorManager;

        public GraphsPanel()
        {
            InitializeComponent();

            // In the designer only the layout is built. Services, menu and events stay uncreated,
            // so _chartServices is null there.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            // The banner label shows only under the Education license designation.
            _educationLabel.Visible = RegistrationManager.Instance.CurrentLicense.LicenseDesignation == LicenseDesignation.Education;
            _chartServices = new List<ChartRealtimeService>();

            _aggregatedContextMenu = new GraphsPanelContextMenu(this);

            // This must come before InitializeUi and RegisterUiEvents, because it seeds
            // _chartServices with the area cross-section chart at that tab's index.
            InitializeAreaCrossSectionGraph();
            InitializeUi();
            RegisterUiEvents();
            SetGuiBasedOnLicense(RegistrationManager.Instance.CurrentMapper);
            ColorSetupFactory.SetControlColorSettings(this);
        }

        /// <summary>
        /// NumericUpDown defaults to a 0–100 range, and assigning a Value outside its range throws.
        /// Widening to the full decimal range lets any axis limit returned by DoubleToDecimalSafe
        /// be shown.
        /// </summary>
        private void InitializeUi()
        {
            _adjustableXAxisMax.Maximum = decimal.MaxValue;
            _adjustableXAxisMin.Maximum = decimal.MaxValue;
            _adjustableYAxisMax.Maximum = decimal.MaxValue;
            _adjustableYAxisMin.Maximum = decimal.MaxValue;

            _adjustableXAxisMax.Minimum = decimal.MinValue;
            _adjustableXAxisMin.Minimum = decimal.MinValue;
            _adjustableYAxisMax.Minimum = decimal.MinValue;
            _adjustableYAxisMin.Minimum = decimal.MinValue;
        }

        /// <summary>
        /// Shows the mapper's logo, scaled to fit, as the panel background behind the child
        /// controls.
        /// </summary>
        private void SetGuiBasedOnLicense(ILicenseMapper mapper)
        {
            BackgroundImage = mapper.LogoWithText;
            BackgroundImageLayout = ImageLayout.Zoom;
        }

        private void RegisterUiEvents()
        {
            _graphsTabControl.SelectedIndexChanged += GraphsTabControlOnSelectedIndexChanged;
            // These lambdas resolve the presenter when they are clicked, not when they are
            // registered, which is why construction can precede Reinitialize.
            _aggregatedContextMenu.ConfigureCustomSeriesClicked += (s, e) => _presenter.Value.ConfigureCustomSeries();
            _aggregatedContextMenu.ShowGraphConfiguratorClicked += (s, e) => _presenter.Value.ShowGraphConfigurator();
            _aggregatedContextMenu.ShowMarkersChanged += (s, e) => _presenter.Value.ShowMarkers(e.Checked);
            _aggregatedContextMenu.SeriesTypeChanged += (s, e) => _presenter.Value.SetSeriesType(e.SeriesType);
            _aggregatedContextMenu.AdjustAxisRangesChanged += (s, e) => _presenter.Value.EnabledAxisRangesAdjustment(e.Checked);

            _aggregatedContextMenu.CopyToClipboardClicked += (s, e) => ActiveGraph?.CopyToClipboard();
            // The dialog opens only when a chart is active, and the file is written only when the
            // user confirms with OK.
            _aggregatedContextMenu.SaveToFileClicked += (s, e) =>
            {
                if (ActiveGraph != null && _saveChartAsFile.ShowDialog() == DialogResult.OK)
                {
                    ActiveGraph.SaveToFile(_saveChartAsFile.FileName);
                }
            };

            // Each spinner writes one limit of the active chart's axis. AdjustGraphAxes then
            // redraws and refills all four spinners from the chart's actual ranges.
            _adjustableYAxisMax.ValueChanged += (s, e) => AdjustGraphAxes(() => { if (ActiveGraph != null) ActiveGraph.AxisY.Maximum = (double)_adjustableYAxisMax.Value; });
            _adjustableYAxisMin.ValueChanged += (s, e) => AdjustGraphAxes(() => { if (ActiveGraph != null) ActiveGraph.AxisY.Minimum = (double)_adjustableYAxisMin.Value; });
            _adjustableXAxisMax.ValueChanged += (s, e) => AdjustGraphAxes(() => { if (ActiveGraph != null) ActiveGraph.AxisX.Maximum = (double)_adjustableXAxisMax.Value; });
            _adjustableXAxisMin.ValueChanged += (s, e) => AdjustGraphAxes(() => { if (ActiveGraph != null) ActiveGraph.AxisX.Minimum = (double)_adjustableXAxisMin.Value; });

            // Restores automatic scaling: X autoscales with 0 and 0 as its bounds, and Y uses the
            // active preset's YScaleMinimum and YScaleMaximum. The absolute limits are then fitted
            // to the data before the axes are reset and redrawn. Finally the spinners are
            // resynced.
            _setAxesRangesToDefault.Click += (s, e) =>
            {
                if (ActiveGraph == null) return;
                ActiveGraph.SetAxisXAutoScale(0, 0);
                ActiveGraph.SetAxisYAutoScale(GraphPresetOfActiveGraph.Properties.YScaleMinimum, GraphPresetOfActiveGraph.Properties.YScaleMaximum);
                ActiveGraph.AdjustAxisAbsoluteMinMaxToDataRange();
                ActiveGraph.ResetAxes();
                ActiveGraph.InvalidateChart();
                UpdateUiAxisRangesAdjustment();
            };
        }

        /// <summary>
        /// Shared path for the spinner handlers. It runs inside Link.RunEventHandler and stops if
        /// no tab is selected. It applies the caller's change, resets and invalidates the chart,
        /// then pulls the actual axis limits back into the spinners. Link is not null-checked here,
        /// so it must be set before a spinner changes.
        /// </summary>
        private void AdjustGraphAxes(Action action)
        {
            Link.RunEventHandler(() =>
            {
                if (ActiveGraph == null)
                {
                    return;
                }

                action.Invoke();
                ActiveGraph.ResetAxes();
                ActiveGraph.InvalidateChart();
                UpdateUiAxisRangesAdjustment();
            });
        }

        #region IPanelView
        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// A cursor set on the panel is passed on to every chart, because each chart sets its own
        /// cursor. AddGraph-created charts pick it up through SetGraphParameters.
        /// </summary>
        public override Cursor Cursor
        {
            get => base.Cursor;
            set
            {
                base.Cursor = value;
                _chartServices.ForEach(service => service.Chart.SetCursor(value));
            }
        }

        /// <summary>
        /// Reuses a presenter the factory already holds, and creates one only when none exists.
        /// </summary>
        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.GetPresenter<GraphsPanelPresenter>() ?? factory.CreatePresenter<GraphsPanelPresenter>();
        }

        public void ReleaseResources()
        {
        }
        #endregion

        #region Events registration
        /// <summary>
        /// Switching tabs refreshes the annotation submenu and the axis spinners for the newly
        /// active chart.
        /// </summary>
        private void GraphsTabControlOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            UpdateAnnotationContextMenu();
            UpdateUiAxisRangesAdjustment();
        }

        /// <summary>
        /// A clicked point index is passed to the presenter as the frame to seek to.
        /// </summary>
        private void SeriesPointClicked(object sender, SeriesPointClickedEventArgs e)
        {
            Link.RunEventHandler((() => _presenter.Value.SeekToFrame(e.PointIndex)));
        }

        private void UpdateAnnotationContextMenu()
        {
            // Skips the update when no tab is selected or the selected tab has no preset
            // properties.
            if (_graphsTabControl.SelectedTab == null || ActiveGraphProperties == null) return;
            _aggregatedContextMenu.UpdateAnnotationSubContextMenu(ActiveGraphProperties);
        }

        /// <summary>
        /// Shows or hides all four axis-limit editors together with the reset button.
        /// </summary>
        private void EnableAxisRangesAdjustment(bool enabled)
        {
            _adjustXAxisMinFL.Visible = _adjustXAxisMaxFL.Visible = _adjustYAxisMinFL.Visible = _adjustYAxisMaxFL.Visible = enabled;
            _setAxesRangesToDefault.Visible = enabled;
        }

        private void SetAxisAdjustmentDecimals(int decimals)
        {
            Link?.RunBlocking(() =>
            {
                _adjustableYAxisMin.DecimalPlaces = decimals;
                _adjustableYAxisMax.DecimalPlaces = decimals;
                _adjustableXAxisMin.DecimalPlaces = decimals;
                _adjustableXAxisMax.DecimalPlaces = decimals;
            });
        }

        /// <summary>
        /// Forces a chart update first so that ActualMaximum and ActualMinimum reflect the current
        /// data. A NaN maximum maps to decimal.MaxValue and a NaN minimum to decimal.MinValue.
        /// </summary>
        private void UpdateUiAxisRangesAdjustment()
        {
            if (ActiveGraph == null) return;
            ActiveGraph.UpdateChart();

            _adjustableYAxisMax.SetValueSafely(DoubleToDecimalSafe(ActiveGraph.AxisY.ActualMaximum, decimal.MaxValue));
            _adjustableYAxisMin.SetValueSafely(DoubleToDecimalSafe(ActiveGraph.AxisY.ActualMinimum, decimal.MinValue));
            _adjustableXAxisMax.SetValueSafely(DoubleToDecimalSafe(ActiveGraph.AxisX.ActualMaximum, decimal.MaxValue));
            _adjustableXAxisMin.SetValueSafely(DoubleToDecimalSafe(ActiveGraph.AxisX.ActualMinimum, decimal.MinValue));
        }

        /// <summary>
        /// Converts an axis limit for a decimal spinner. NaN returns the caller's fallback, and
        /// values outside the decimal range clamp to its ends. For example 1e30 exceeds about
        /// 7.9e28 and yields decimal.MaxValue, and negative infinity yields decimal.MinValue.
        /// </summary>
        private static decimal DoubleToDecimalSafe(double value, decimal nanDecimalValue)
        {
            //The decimal type can not handle double values which are higher.
            const double decimalMinValueAsDouble = (double)decimal.MinValue;
            const double decimalMaxValueAsDouble = (double)decimal.MaxValue;

            if (double.IsNaN(value))
            {
                return nanDecimalValue;
            }

            if (value < decimalMinValueAsDouble)
            {
                return decimal.MinValue;
            }

            if (value > decimalMaxValueAsDouble)
            {
                return decimal.MaxValue;
            }

            return (decimal)value;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter runs only through Link. If Link is null, nothing changes, not even the stored
        /// flag. When enabled, the setter attaches the context menu, enables the spinners and reset
        /// button, and turns on interactivity in every chart.
        /// </summary>
        public bool InteractivityEnabled
        {
            get => _interactivityEnabled;
            set => Link?.RunBlocking(() =>
            {
                _interactivityEnabled = value;
                _aggregatedContextMenu.Enabled = value;
                _adjustableYAxisMin.Enabled = value;
                _adjustableYAxisMax.Enabled = value;
                _adjustableXAxisMin.Enabled = value;
                _adjustableXAxisMax.Enabled = value;
                _setAxesRangesToDefault.Enabled = value;
                ContextMenuStrip = value ? _aggregatedContextMenu : null;
                _chartServices.ForEach(item => item.Chart.EnableInteractivity(value));
            });
        }
        #endregion

        #region IGraphsPanelView
        /// <summary>
        /// Shows or hides the area cross-section tab, looked up by its fixed title.
        /// </summary>
        public void SetAreaCrossSectionGraphVisibility(bool visible)
        {
            Link?.RunBlocking(() =>
            {
                if (visible)
                {
                    _graphsTabControl.ShowTabPageByText(_areaCrossSectionTabPage.Text);
                }
                else
                {
                    _graphsTabControl.HideTabPageByText(_areaCrossSectionTabPage.Text);
                }
            });
        }

        /// <summary>
        /// Applies the settings to every chart, including the area cross-section chart. It then
        /// updates the context menu, toggles the axis editors, and sets the spinners' decimal
        /// places to match the scale.
        /// </summary>
        public void SetGraphParameters(GraphParameters parameters)
        {
            Link?.RunBlocking(() =>
            {
                _chartServices.ForEach(chartService => SetGraphParameters(parameters, chartService));

                _aggregatedContextMenu.UpdateGraphContextMenu(parameters);
                EnableAxisRangesAdjustment(parameters.AdjustAxisRanges);
                SetAxisAdjustmentDecimals(parameters.NumberOfDecimalPlacesInScale);
            });
        }

        /// <summary>
        /// Casts the chart to ILineChart, so a chart of any other type throws InvalidCastException.
        /// The chart is then configured, given the panel's cursor, and redrawn.
        /// </summary>
        private void SetGraphParameters(IReadOnlyGraphParameters parameters, ChartRealtimeService chartService)
        {
            chartService.SetHistorySize(parameters.HistorySize);

            var lineChart = (ILineChart)chartService.Chart;
            lineChart.HighQualityPointCount = parameters.HighQualityPointCount;
            lineChart.SetMarkersVisibility(parameters.ShowMarkers);
            lineChart.SetLineThickness(parameters.LineThickness);
            lineChart.SetSeriesType(parameters.SeriesType);
            lineChart.UseSuperExponentialFormat = parameters.UseSuperExponentialFormat;
            lineChart.UseExactNumberOfDecimalPlaces = parameters.UseExactNumberOfDecimalPlacesInScale;
            lineChart.NumberOfDecimalPlaces = parameters.NumberOfDecimalPlacesInScale;

            lineChart.SetCursor(Cursor);
            lineChart.TurnOnAntialiasingIfPossible();
            lineChart.InvalidateChart();
        }

        /// <summary>
        /// Points go straight to the chart series named by each x/y pair.
        /// </summary>
        public void AddPoints(string graphName, IReadOnlyList<GraphDataUnitBase> xVals,
            IReadOnlyList<GraphDataUnitBase> yVals)
        {
            Link?.RunBlocking(() => ProcessPoints(graphName, xVals, yVals, AddPoint));
        }

        private void AddPoint(ChartRealtimeService chartService, SeriesNamePair seriesNamePair, DoublePoint pt)
        {
            chartService.Chart.AddPoint(seriesNamePair, pt.X, pt.Y);
        }

        /// <summary>
        /// Points are pushed into each service's history instead of the live series. All services
        /// are invalidated afterwards so the new history is drawn.
        /// </summary>
        public void AddPointsToChartHistory(string graphName, IReadOnlyList<GraphDataUnitBase> xVals,
            IReadOnlyList<GraphDataUnitBase> yVals)
        {
            Link?.RunBlocking(() =>
            {
                ProcessPoints(graphName, xVals, yVals, AddPointToChartHistory);
                _chartServices.ForEach(item => item.Invalidate());
            });
        }

        private void AddPointToChartHistory(ChartRealtimeService chartService, SeriesNamePair seriesNamePair,
            DoublePoint pt)
        {
            chartService.PushPointToHistory(seriesNamePair.ToString(), pt.X, pt.Y);
        }

        public void HighlightGraphPoints(string graphName, IReadOnlyList<GraphDataUnitBase> xVals, IReadOnlyList<GraphDataUnitBase> yVals)
        {
            Link?.RunBlocking(() =>
            {
                ProcessPoints(graphName, xVals, yVals, HighlightPoint);
            });
        }

        /// <summary>
        /// Only ILineChart charts support highlighting, so other chart types are skipped.
        /// </summary>
        private void HighlightPoint(ChartRealtimeService chartService, SeriesNamePair seriesNamePair, DoublePoint pt)
        {
            if (chartService.Chart is ILineChart chart)
            {
                Link?.RunBlocking(() => chart.HighlightPoint(seriesNamePair, pt.X, pt.Y));
            }
        }

        /// <summary>
        /// Shared loop for adding, storing and highlighting points. xVals[i] pairs with yVals[i],
        /// and the series name is built from that pair. If the lists differ in length it throws. A
        /// graph name with no tab is ignored.
        /// </summary>
        private void ProcessPoints(string graphName,
            IReadOnlyList<GraphDataUnitBase> xVals,
            IReadOnlyList<GraphDataUnitBase> yVals,
            Action<ChartRealtimeService, SeriesNamePair, DoublePoint> processSinglePoint)

        {
            if (graphName == null) throw new ArgumentNullException(nameof(graphName));
            if (xVals == null) throw new ArgumentNullException(nameof(xVals));
            if (yVals == null) throw new ArgumentNullException(nameof(yVals));

            if (xVals.Count != yVals.Count)
            {
                throw new ArgumentException("xVals.Count and y.Count mismatch.");
            }

            // Data for a preset that has no tab is dropped without error.
            if (!_graphsTabControl.TabPageExistsByText(graphName))
            {
                return;
            }

            var tabIndex = _graphsTabControl.GetOriginalPageIndexByText(graphName);

            for (var i = 0; i < yVals.Count; ++i)
            {
                // A pair with a null on either side is skipped, and the others are still
                // processed.
                if (xVals[i] == null || yVals[i] == null) continue;
                // Builds the y value's point at the x value's DataValue, and turns invalid points
                // into NaN.
                var pt = GetChartValidPoint(yVals[i].GetDataPoint(xVals[i].DataValue));
                var seriesNamePair = new SeriesNamePair(xVals[i], yVals[i]);
                var chartService = _chartServices[tabIndex];
                processSinglePoint(chartService, seriesNamePair, pt);
            }
        }

        /// <summary>
        /// An invalid point becomes (NaN, NaN), and a valid one keeps its coordinates.
        /// </summary>
        private DoublePoint GetChartValidPoint(DoublePoint pt)
        {
            return new DoublePoint(pt.IsValid ? pt.X : double.NaN,
                pt.IsValid ? pt.Y : double.NaN);
        }

        public void UnhighlightAllGraphPoints()
        {
            Link?.RunBlocking(() =>
            {
                foreach (var chartService in _chartServices)
                {
                    if (chartService.Chart is ILineChart chart)
                    {
                        chart.UnhighlightAllPoints();
                    }
                }
            });
        }

        /// <summary>
        /// Only tabs that exist and are visible are finalized. Each gets the presenter's marker,
        /// thickness and series-type settings in place of the realtime style, then the annotations
        /// its preset enables. Antialiasing is then switched back on, and the axes are rescaled to
        /// the data.
        /// </summary>
        public void FinalizeGraphs(IReadOnlyList<GraphPreset> graphPresets)
        {
            Link?.RunBlocking(() =>
            {
                foreach (var preset in graphPresets)
                {
                    if (!_graphsTabControl.TabPageExistsAndIsVisible(preset.Name))
                    {
                        continue;
                    }

                    var index = _graphsTabControl.GetOriginalPageIndexByText(preset.Name);
                    var parameters = _presenter.Value.GraphParameters;
                    var destChart = (ILineChart)_chartServices[index].Chart;
                    destChart.UpdateChart();
                    destChart.SetMarkersVisibility(parameters.ShowMarkers);
                    destChart.SetLineThickness(parameters.LineThickness);
                    destChart.SetSeriesType(parameters.SeriesType);

                    var properties = preset.Properties;
                    if (properties.SeriesMaximum.Enabled)
                    {
                        destChart.ShowSeriesMaxY(properties.SeriesMaximum.Label);
                    }

                    if (properties.SeriesMinimum.Enabled)
                    {
                        destChart.ShowSeriesMinY(properties.SeriesMinimum.Label);
                    }

                    if (properties.LinearRegression.Enabled)
                    {
                        ShowLinRegerssionLine(destChart, properties.LinearRegression);
                    }

                    // Yield-strength analysis is checked on its own flag, so it is drawn even when
                    // the regression line itself is disabled.
                    if (properties.LinearRegression.EnableYieldStrengthAnalysis)
                    {
                        ShowYieldStrength(destChart, properties.LinearRegression);
                    }

                    if (properties.UserDefinedAnnotation.Enabled)
                    {
                        var annot = properties.UserDefinedAnnotation;
                        destChart.ShowLineAnnotation(annot.Label, annot.Position, annot.XAxisSelectedNotY);
                    }

                    destChart.TurnOnAntialiasingIfPossible();
                    _chartServices[index].RefreshAxesAutoScale();
                    _chartServices[index].AdjustAxisAbsoluteMinMaxToDataRange();
                }
            });
        }

        /// <summary>
        /// Inverse mode also passes MaxValue, converted to double, as an upper bound. Other modes
        /// pass only the minimum.
        /// </summary>
        private static void ShowLinRegerssionLine(IDataPointSeriesChart chart, LinearRegressionAnnotation annotation)
        {
            var minValue = annotation.MinValue;
            var labelText = annotation.Label;
            var slopeFactor = annotation.SlopeFactor;
            var xAxisSelectedNotY = annotation.XAxisSelectedNotY;
            var relativeY = annotation.IsRelative;

            if (annotation.Mode == LinearRegressionComputationalMode.Inverse)
            {
                var maxValue = annotation.MaxValue.ConvertTo<double>();
                chart.ShowLinearRegressionLine(labelText, slopeFactor, minValue, maxValue,
                    relativeY, xAxisSelectedNotY);
            }
            else
            {
                chart.ShowLinearRegressionLine(labelText, slopeFactor, minValue,
                    relativeY, xAxisSelectedNotY);
            }
        }

        /// <summary>
        /// Same mode split as ShowLinRegerssionLine. Inverse mode adds the converted MaxValue as
        /// the upper sigma bound.
        /// </summary>
        private static void ShowYieldStrength(IDataPointSeriesChart chart, LinearRegressionAnnotation annotation)
        {
            var sigmaYMin = annotation.MinValue;

            if (annotation.Mode == LinearRegressionComputationalMode.Inverse)
            {
                var sigmaYMax = annotation.MaxValue.ConvertTo<double>();
                chart.ShowYieldStrength(sigmaYMin, sigmaYMax, annotation.IsRelative, annotation.XAxisSelectedNotY);
            }
            else
            {
                chart.ShowYieldStrength(sigmaYMin, annotation.IsRelative, annotation.XAxisSelectedNotY);
            }
        }

        /// <summary>
        /// Unlike FinalizeGraphs, this also resets hidden tabs. Each is cleared, given the realtime
        /// style with antialiasing off, and freed from its absolute axis limits so the autoscale
        /// can follow incoming data.
        /// </summary>
        public void PrepareGraphsForNewData(IReadOnlyList<GraphPreset> graphPresets)
        {
            Link?.RunBlocking(() =>
            {
                foreach (var preset in graphPresets)
                {
                    if (!_graphsTabControl.TabPageExistsByText(preset.Name))
                    {
                        continue;
                    }

                    var index = _graphsTabControl.GetOriginalPageIndexByText(preset.Name);
                    _chartServices[index].Clear();
                    var destChart = (ILineChart)_chartServices[index].Chart;
                    destChart.SetMarkersVisibility(ShowMarkersInRealtime);
                    destChart.SetLineThickness(LineThickessInRealtime);
                    destChart.SetSeriesType(SeriesTypeInRealtime);
                    destChart.TurnOffAntialiasing();
                    destChart.ClearAxisAbsoluteMinMaxLimit();
                }
            });
        }

        /// <summary>
        /// Redraws every chart, then resyncs the spinners to the active chart.
        /// </summary>
        public void RenderGraphs()
        {
            Link?.RunBlocking(() =>
            {
                _chartServices.ForEach(item => item.Chart.InvalidateChart());
                UpdateUiAxisRangesAdjustment();
            });
        }

        /// <summary>
        /// Adds a tab and chart for each preset without a tab, and removes tabs whose preset is
        /// gone. The area cross-section tab is never removed. AddGraph reads _presenter.Value, so
        /// Reinitialize must have run first.
        /// </summary>
        public void CreatesGraphsForPresets(IReadOnlyList<GraphPreset> allPresets)
        {
            Link?.RunBlocking(() =>
            {
                _presetOfVisibleAndHiddenGraphs = new List<GraphPreset>(allPresets);

                // A placeholder preset is inserted at the area tab's index so that list positions
                // line up with tab indexes.
                var areaCrossSectionTabIndex = _graphsTabControl.GetOriginalPageIndexByText(_areaCrossSectionTabPage.Text);
                _presetOfVisibleAndHiddenGraphs.Insert(areaCrossSectionTabIndex, new GraphPreset());

                allPresets.Where(preset => !_graphsTabControl.TabPageExistsByText(preset.Name))
                    .ForEach(AddGraph);

                foreach (var tab in _graphsTabControl.GetAllTabPages())
                {
                    var tabLocal = tab;
                    // The fixed area tab title is excluded by name, so renaming that tab in
                    // InitializeAreaCrossSectionGraph must be matched here.
                    if (allPresets.All(preset => !preset.Name.Equals(tabLocal.Text)) && !tabLocal.Text.Equals("Area Cross-Sections"))
                    {
                        // The chart service is removed at the index the tab control reports for
                        // the removed tab, which keeps the list aligned.
                        var removedTabIndex = _graphsTabControl.RemoveTabByText(tabLocal.Text);
                        _chartServices.RemoveAt(removedTabIndex);
                    }
                }

                // Rebuilt in tab order so each preset sits at its tab's index, with a placeholder
                // for the area cross-section tab.
                _presetOfVisibleAndHiddenGraphs = _graphsTabControl.GetAllTabPages()
                    .Select(tab => allPresets.FirstOrDefault(preset => preset.Name.Equals(tab.Text)) ?? new GraphPreset())
                    .ToList();
            });
        }

        /// <summary>
        /// Shows the listed presets' tabs and sets their Y autoscale bounds and axis titles from
        /// the preset units. Every other tab except the area cross-section tab is hidden. An empty
        /// list hides the whole chart area.
        /// </summary>
        public void ShowGraphs(IReadOnlyList<GraphPreset> visibleGraphPresets)
        {
            Link?.RunBlocking(() =>
            {

                foreach (var preset in visibleGraphPresets)
                {
                    if (_graphsTabControl.TabPageExistsByText(preset.Name))
                    {
                        _graphsTabControl.ShowTabPageByText(preset.Name);
                        var indexInChartServiceCollection = _graphsTabControl.GetOriginalPageIndexByText(preset.Name);

                        var chart = _chartServices[indexInChartServiceCollection];
                        chart.SetAxisYAutoScale(preset.Properties.YScaleMinimum, preset.Properties.YScaleMaximum);

                        chart.Chart.SetAxisTitles(preset.AxisXUnit.GetDescription(), preset.AxisYUnit.GetDescription());
                    }
                }

                _graphsTabControl.TabPages.Cast<TabPage>()
                    .Where(tab => visibleGraphPresets.All(preset => !preset.Name.Equals(tab.Text)) && !tab.Text.Equals("Area Cross-Sections"))
                    .ForEach(tab => _graphsTabControl.HideTabPageByText(tab.Text));

                _tableLayoutPanel.Visible = visibleGraphPresets.Count != 0;

                UpdateAnnotationContextMenu();
                UpdateUiAxisRangesAdjustment();
            });
        }

        /// <summary>
        /// Runs on the calling thread without Link. Each visible tab is selected in turn, which
        /// leaves the last visible tab selected. The method returns the charts of those tabs in tab
        /// order.
        /// </summary>
        public IReadOnlyCollection<IDisplayedChartImageProvider> GetImageProviders()
        {
            var visibleTabs = _graphsTabControl.TabPages.OfType<TabPage>().Where(item =>
                _graphsTabControl.TabPageExistsAndIsVisible(item.Text)).ToArray();

            foreach (var item in visibleTabs)
            {
                _graphsTabControl.SelectedTab = item;
            }

            return (from item in visibleTabs
                    let chartIndex = _graphsTabControl.GetOriginalPageIndexByText(item.Text)
                    select _chartServices[chartIndex].Chart).ToArray();
        }

        /// <summary>
        /// Hides only the table layout. The education label and the background image stay as they
        /// are.
        /// </summary>
        public void HideAllGraphs()
        {
            Link?.RunBlocking(() =>
            {
                _tableLayoutPanel.Visible = false;
            });
        }

        /// <summary>
        /// Applies the visibility flags to every chart except the area cross-section one. It relies
        /// on _chartServices[i] matching GetAllTabPages()[i]. Redrawing is optional, so callers can
        /// batch several updates.
        /// </summary>
        public void UpdateSeriesVisibility(Dictionary<string, bool> visibilityFlags, bool invalidateCharts)
        {
            Link?.RunBlocking(() =>
            {
                var allTabs = _graphsTabControl.GetAllTabPages();

                foreach (var indexChartPair in _chartServices
                    .Where((item, id) => !allTabs[id].Text.Equals("Area Cross-Sections")))
                {
                    indexChartPair.Chart.SetSeriesVisibilityFlags(visibilityFlags);
                    if (invalidateCharts)
                    {
                        indexChartPair.Chart.InvalidateChart();
                    }
                }
            });
        }

        /// <summary>
        /// Maps the selected tab's text to its original index to find the chart. It returns null
        /// when no tab is selected.
        /// </summary>
        public IDataPointSeriesChart ActiveGraph
        {
            get
            {
                if (_graphsTabControl.SelectedTab == null) return null;
                var activeGraphIndex = _graphsTabControl.GetOriginalPageIndexByText(_graphsTabControl.SelectedTab.Text);
                return _chartServices[activeGraphIndex].Chart;
            }
        }

        /// <summary>
        /// Gives null when no tab is selected. For the area cross-section tab it gives the
        /// placeholder preset's properties.
        /// </summary>
        public GraphProperties ActiveGraphProperties
        {
            get
            {
                if (_graphsTabControl.SelectedTab == null) return null;
                var activeGraphIndex = _graphsTabControl.GetOriginalPageIndexByText(_graphsTabControl.SelectedTab.Text);
                return _presetOfVisibleAndHiddenGraphs[activeGraphIndex].Properties;
            }
        }

        private GraphPreset GraphPresetOfActiveGraph
        {
            get
            {
                if (_graphsTabControl.SelectedTab == null) return null;
                var activeGraphIndex = _graphsTabControl.GetOriginalPageIndexByText(_graphsTabControl.SelectedTab.Text);
                return _presetOfVisibleAndHiddenGraphs[activeGraphIndex];
            }
        }

        /// <summary>
        /// The tab is inserted in sorted position first, because the chart's list index is read
        /// back from where the tab landed. The service is then inserted at that same index. The new
        /// chart copies the current interactivity flag and the presenter's parameters.
        /// </summary>
        private void AddGraph(GraphPreset graphPreset)
        {
            var newChart = new LineChart { Dock = DockStyle.Fill };
            newChart.SeriesPointClicked += SeriesPointClicked;
            newChart.EnableInteractivity(InteractivityEnabled);

            var tab = new TabPage(graphPreset.Name)
            {
                ImageIndex = _tabImageList.Images.IndexOfKey("graph.ico")
            };

            // Adds the chart's parent container when it has one, otherwise the chart itself.
            tab.Controls.Add(newChart.Parent ?? newChart);
            _graphsTabControl.AddTabPageSorted(tab);
            var chartIndex = _graphsTabControl.GetOriginalPageIndexByText(graphPreset.Name);

            var chartService = new ChartRealtimeService(newChart);
            _chartServices.Insert(chartIndex, chartService);
            SetGraphParameters(_presenter.Value.GraphParameters, chartService);
        }

        /// <summary>
        /// Sets the fixed tab title that other methods match by text, then registers this chart at
        /// the tab's index. Because the field still holds its default when the constructor calls
        /// this, interactivity starts off. Default GraphParameters apply until SetGraphParameters
        /// runs.
        /// </summary>
        private void InitializeAreaCrossSectionGraph()
        {
            _areaCrossSectionTabPage.Text = "Area Cross-Sections";
            var areaCrossSectionChart = _areaCrossSectionGraph.Chart;

            areaCrossSectionChart.EnableInteractivity(InteractivityEnabled);

            var chartIndex = _graphsTabControl.GetOriginalPageIndexByText(_areaCrossSectionTabPage.Text);

            var chartService = new ChartRealtimeService(areaCrossSectionChart);
            _chartServices.Insert(chartIndex, chartService);
            SetGraphParameters(new GraphParameters(), chartService);
        }
        #endregion
    }
}
