/*
 * Shows FFT results for sweep subsets as a heat map with one row per result and one column per
 * frequency bin. SetData validates the results, stores the data unit, fills the grid without the
 * DC bin, labels the Y axis with the first result's frequencies and then reapplies the stored
 * amplitude axis type. When the overlap or bin-count spinner changes, the control asks the
 * presenter to reset, re-analyse and show data for the stored unit. The context menu switches the
 * colour scale, copies the graph or saves it to a file. Reinitialize must run before a spinner
 * changes, because the spinner handler reads the presenter.
 */
namespace EvraRen.UI.Panels
{
    using EvraRen.Domain.DataTypes;
    using EvraRen.Domain.DataTypes.GraphData;
    using EvraRen.Domain.DataTypes.Settings;
    using EvraRen.Domain.DataTypes.Vibrography;
    using EvraRen.Presenter.Base;
    using EvraRen.Presenter.Panels.Views;
    using EvraRen.Presenter.Windows;
    using EvraRen.UI.Base;
    using EvraRen.UI.Base.Controls.ContextMenus;
    using EvraRen.UI.Controls;
    using EvraRen.UI.Controls.ColorSetup;
    using EvraRen.UI.Properties;
    using EvraRen.Utilities;
    using EvraRen.Utilities.DomainTools;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    public sealed partial class VibrographyCampbellDiagram : UserControl, IVibrographyCampbellDiagramView
    {
        private readonly CampbellDiagramContextMenu _contextMenu;
        /// <summary>
        /// Set only by SetData and null until then; SetColorAxisColorScale uses the null to skip
        /// chart changes.
        /// </summary>
        private GraphDataUnitBase _selectedGraphDataUnit;
        /// <summary>
        /// Starts as Linear, and the constructor passes this value to the context menu so that the
        /// checked item matches it.
        /// </summary>
        private AmplitudeAxisType _selectedAmplitudeAxisType = AmplitudeAxisType.Linear;
        private Lazy<VibrographyPresenter> _presenter;
        private ICursorManager _cursorManager;

        public VibrographyCampbellDiagram()
        {
            InitializeComponent();

            // In design mode the constructor returns here, so the context menu, the chart axis
            // steps and the event handlers are never set up.
            if (FormExtensions.IsInDesignMode()) return;

            _contextMenu = new CampbellDiagramContextMenu(_selectedAmplitudeAxisType);
            this.ContextMenuStrip = _contextMenu;
            _chart.AxisX.MinorStep = 1;
            _chart.AxisY.MinorStep = 1;
            _chart.EnableInteractivity(true);

            RegisterUiEvents();
            ColorSetupFactory.SetControlColorSettings(this);
        }

        #region IView Members
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
        #endregion

        #region IPanelView Members
        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            // Reuses a presenter the factory already holds and creates one only when none exists.
            _presenter = factory.GetPresenter<VibrographyPresenter>() ??
                factory.CreatePresenter<VibrographyPresenter>();
        }

        public void ReleaseResources()
        {
        }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }
        #endregion

        #region IVibrographyCampbellDiagramView Members
        /// <summary>
        /// The designer sets the range to 0 to 99 in steps of 25, with a default of 95.
        /// </summary>
        public int SweepSubsetOverlap => (int)_subsetOverlap.Value;

        public int QuantizationBinCount
        {
            get => (int)_quantizationBins.Value;
            // The setter writes through the same spinner whose ValueChanged handler asks the
            // presenter to recompute.
            set => _quantizationBins.Value = value;
        }

        public void SetGraphParameters(GraphParameters parameters)
        {
            _chart.NumberOfDecimalPlaces = parameters.NumberOfDecimalPlacesInScale;
            _chart.UseExactNumberOfDecimalPlaces = parameters.UseExactNumberOfDecimalPlacesInScale;
            _chart.UseSuperExponentialFormat = parameters.UseSuperExponentialFormat;
        }

        public void SetData(GraphDataUnitBase dataUnit, IReadOnlyList<FftResults> results, byte[] rgbaColorScale)
        {
            // Throws on null or on fewer than two results, and then throws if any result's
            // FrequencySequence length differs from the first one's.
            var dimension1 = results?.Count ?? throw new ArgumentNullException(nameof(results));
            if (dimension1 < 2) throw new ArgumentException("results must have at least two items.");

            // All items must have the same dimenion
            if (results.Any(item => item.FrequencySequence.Length != results[0].FrequencySequence.Length))
                throw new ArgumentException("Results dimension mismatch.");

            // Stored only after the results pass validation, so a rejected call keeps the previous
            // unit.
            _selectedGraphDataUnit = dataUnit ?? throw new ArgumentNullException(nameof(dataUnit));

            int dimension2 = results.Count;
            // Column index j reads amplitude j+1. For example, 3 results with 5 frequencies each
            // give a 3×4 grid, and data[2,0] is results[2].AmplitudeSequence[1].
            int dimension3 = results[0].FrequencySequence.Length - 1; // 0th value is DC. Omit it.

            double[,] data = new double[dimension2, dimension3];

            for (int i = 0; i < dimension2; i++)
            {
                for (int j = 0; j < dimension3; j++)
                {
                    data[i, j] = results[i].AmplitudeSequence[j + 1];
                }
            }

            // SetColorAxisColorScale comes after _selectedGraphDataUnit is assigned; called before
            // that on the first load, it would return early without a scale.
            _chart.SetData(dataUnit.SeriesName, data, rgbaColorScale);
            AddAxisYaCustomLabels(results);
            // Reapplies the scale chosen in the menu to the new data and refreshes the colour axis
            // title.
            SetColorAxisColorScale(_selectedAmplitudeAxisType);
            _chart.InvalidateChart();
        }

        public void Clear()
        {
            _chart.Clear(true);
            _chart.InvalidateChart();
        }

        public void AddAxisXCustomLabels(IReadOnlyList<double> xValues)
        {
            // Formats with the global presentation settings, not with values passed to
            // SetGraphParameters.
            PresentationSettings presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            var graphParams = presentationSettings.GraphParameters;
            var formatedXValues = xValues.Select(value =>
                value.FormatValue(graphParams.NumberOfDecimalPlacesInScale,
                graphParams.UseExactNumberOfDecimalPlacesInScale,
                graphParams.UseSuperExponentialFormat)).ToArray();
            _chart.AddAxisXCustomLabels(formatedXValues);
        }

        public void UpdateAxisTitles(bool dataIsExFreq, GraphDataUnitBase dataUnit)
        {
            // The horizontal title is either the excitation frequency or the subset sweep time,
            // depending on the flag; the vertical axis is always frequency in Hz.
            var horizontalAxisTitle = dataIsExFreq ? MeasuredQuantityType.ExcitationFrequencyHz.GetDescription() : UiStrings.subsetSweepTime + " [s]";
            _chart.SetAxisTitles(horizontalAxisTitle, UiStrings.frequencyStr + " [Hz]");

            string unit = dataUnit.PhysicalUnit.GetDescription();
            UpdateColorAxisTitle(unit);
        }
        #endregion

        #region private methods
        private void RegisterUiEvents()
        {
            _subsetOverlap.ValueChanged += CampbellDiagramParams_ValueChanged;
            _quantizationBins.ValueChanged += CampbellDiagramParams_ValueChanged;
            _contextMenu.ItemClicked += ContextMenu_ItemClicked;
        }

        private void AddAxisYaCustomLabels(IReadOnlyList<FftResults> results)
        {
            // Frequency has a well-defined steps 
            var formatedYValues = GetYAxisLabels(results);
            _chart.AddAxisYCustomLabels(formatedYValues);
        }

        private void UpdateColorAxisTitle(string unit)
        {
            if (_selectedAmplitudeAxisType == AmplitudeAxisType.Logarithmic)
            {
                // A unit such as "[m/s]" becomes "[log(m/s)]".
                unit = "[log(" + unit.TrimStart('[').TrimEnd(']') + ")]";
            }
            else if (_selectedAmplitudeAxisType == AmplitudeAxisType.Decibels)
            {
                // For decibels the physical unit is replaced by the axis type's description;
                // Linear keeps the unit unchanged.
                unit = "[" + _selectedAmplitudeAxisType.GetDescription() + "]";
            }
            _chart.SetColorAxisTitle(UiStrings.amplitudeStr + " " + unit);
        }

        private void CampbellDiagramParams_ValueChanged(object sender, EventArgs e)
        {
            // Both spinners share this handler, and the three presenter calls run in order on the
            // last unit given to SetData.
            _presenter.Value.ResetFftSubsetValues();
            _presenter.Value.AnalyseSubsets(_selectedGraphDataUnit);
            _presenter.Value.ShowCampbelDiagramData(_selectedGraphDataUnit);
        }

        private string[] GetYAxisLabels(IReadOnlyList<FftResults> results)
        {
            PresentationSettings presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            var graphParams = presentationSettings.GraphParameters;
            // Skips index 0 so that each label matches a data column in SetData; SetData's
            // equal-length check lets the first result stand for all rows.
            var formatedYValues = results[0].FrequencySequence.Skip(1).Select(item =>
                item.FormatValue(graphParams.NumberOfDecimalPlacesInScale,
                    graphParams.UseExactNumberOfDecimalPlacesInScale,
                    graphParams.UseSuperExponentialFormat)).ToArray();
            return formatedYValues;
        }

        private void SetColorAxisColorScale(AmplitudeAxisType axisType)
        {
            // Stored before the null check so that a choice made before any data is applied by the
            // next SetData.
            _selectedAmplitudeAxisType = axisType;
            // Before any data the chart has no colour scale to change; SetData applies the stored
            // axis type.
            if (_selectedGraphDataUnit == null) return;
            switch (axisType)
            {
                case AmplitudeAxisType.Logarithmic:
                    _chart.SetLogColorScale();
                    break;
                case AmplitudeAxisType.Linear:
                    _chart.SetLinearColorScale();
                    break;
                case AmplitudeAxisType.Decibels:
                    _chart.SetDecibelColorScale();
                    break;
                default:
                    // Any other enum value throws, after the type has already been stored.
                    throw new NotSupportedException();
            }
            string unit = _selectedGraphDataUnit.PhysicalUnit.GetDescription();
            UpdateColorAxisTitle(unit);
            _chart.InvalidateChart();
        }

        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items that are not menu items, such as separators, are ignored.
            if (!(e.ClickedItem is ToolStripMenuItem clickedMenuItem)) return;
            switch (clickedMenuItem.Tag)
            {
                case AmplitudeAxisType amplitudeAxisType:
                    // Checks only the clicked axis type among its group before the scale changes.
                    _contextMenu.ExclusiveSetMenuItemsChecked(amplitudeAxisType, true);
                    SetColorAxisColorScale(amplitudeAxisType);
                    break;
                case FrequencyAxisType frequencyAxisType:
                    // Only the check marks change; the chart is left as it is.
                    _contextMenu.ExclusiveSetMenuItemsChecked(frequencyAxisType, true);
                    break;
                case CampbellContextMenuActionType actionType:
                    switch (actionType)
                    {
                        case CampbellContextMenuActionType.CopyGraphToClipboard:
                            _chart.CopyToClipboard();
                            break;
                        case CampbellContextMenuActionType.SaveGraphAs:
                            // Cancelling the dialog leaves nothing saved.
                            if (_saveChartAsFile.ShowDialog() != DialogResult.OK)
                                break;
                            _chart.SaveToFile(_saveChartAsFile.FileName);
                            break;
                        default:
                            throw new InvalidOperationException(nameof(actionType));
                    }
                    break;
                default:
                    // Clicking a submenu header does nothing; any other tag type throws.
                    if (!(clickedMenuItem.Tag is VibrographyContextMenuSubmenuType))
                        throw new InvalidEnumArgumentException("Unknown menu type.");
                    break;
            }
        }     
        #endregion
    }
}
