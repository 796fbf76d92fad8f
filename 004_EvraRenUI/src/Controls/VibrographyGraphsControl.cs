/*
 * Shows the amplitude and phase of the selected data series on one tab and power and energy on
 * another, and offers Campbell diagram and signal info tabs. Callers add series with
 * AddSeriesSelectorItem, set the picker with AdjustFrequencyPicker, push arrays through
 * SetDataPoints, then call FinalizeGraphs to set axes and enable interaction. SetDataPoints keeps
 * the raw arrays so that axis-type changes, phase offset changes and picker moves can redraw or
 * read values without asking the caller again. Data the control does not hold is requested by
 * raising events, such as power and energy on first opening of that tab or octave analysis.
 */
using System;
using System.ComponentModel;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.UI.Charts;
using EvraRen.UI.Charts.Annotations;
using EvraRen.UI.Charts.Common;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Controls {
    public partial class VibrographyGraphsControl : System.Windows.Forms.UserControl {
        /// <summary>
        /// Floor for the logarithmic amplitude axis, applied as the chart BaseValue so that zero
        /// amplitudes do not map to log(0).
        /// </summary>
        private const double LogGraphBaseValue = 1E-5;

        /// <summary>
        /// One vertical marker per graph; each is re-added to its graph whenever SetDataPoints
        /// clears that graph.
        /// </summary>
        private readonly IDraggableAnnotationLine _amplitudeFreqPicker;
        private readonly IDraggableAnnotationLine _energyFreqPicker;
        /// <summary>
        /// SetDataPoints indexes this array and _graphs with (int)graphType, so both keep the order
        /// amplitude, phase, power, energy.
        /// </summary>
        private readonly IDraggableAnnotationLine[] _frequencyPickers;
        private readonly IChart[] _graphs;
        private readonly IDraggableAnnotationLine _phaseFreqPicker;
        private readonly IDraggableAnnotationLine _powerFreqPicker;
        private readonly VibrographyContextMenu _vibrographyContextMenu;

        /// <summary>
        /// Axis modes chosen from the context menu; they drive ConvertValues and the Update*Axis
        /// methods.
        /// </summary>
        private AmplitudeAxisType _selectedAmpliudeAxisType = AmplitudeAxisType.Linear;
        private FrequencyAxisType _selectedFrequencyAxisType = FrequencyAxisType.LinearHertz;
        private PhaseAxisType _selectedPhaseAxisType = PhaseAxisType.RadiansSlashPi;

        /// <summary>
        /// Set only in Graph_Enter; used by the copy and save menu actions.
        /// </summary>
        private IChart _activeGraph;

        /// <summary>
        /// The picker is an integer TrackBar; frequency in Hz is _frequencyMin + _frequencyStep *
        /// picker value.
        /// </summary>
        private double _frequencyMin;
        private double _frequencyStep;

        /// <summary>
        /// Raw x array from the last non-octave SetDataPoints call, shared by all four value
        /// arrays.
        /// </summary>
        private double[] _frequencyValues;

        /// <summary>
        /// Band frequencies from the last octave analysis, used for category-axis labels and for
        /// placing markers on band graphs.
        /// </summary>
        private double[] _frequencyOctaveValues;

        /// <summary>
        /// Raw, unconverted y arrays; null until data arrives and reset by
        /// ClearGraphsAndStoredValues. Their null state decides what is shown and what is
        /// requested.
        /// </summary>
        private double[] _amplitudeValues;
        private double[] _phaseValues;
        private double[] _powerValues;
        private double[] _energyValues;

        /// <summary>
        /// In design mode the constructor returns early, so the pickers, menu and _graphs stay null
        /// there.
        /// </summary>
        public VibrographyGraphsControl() {
            InitializeComponent();
            // Set before the design-mode check so the designer also shows the two graphs split
            // evenly.
            splitContainer1.SplitterDistance = splitContainer1.Height / 2;

            if (FormExtensions.IsInDesignMode()) {
                return;
            }

            _amplitudeFreqPicker = new DraggableVAnnotationLine { ShowText = false, IsDraggingEnabled = false };
            _phaseFreqPicker = new DraggableVAnnotationLine { ShowText = false, IsDraggingEnabled = false };
            _powerFreqPicker = new DraggableVAnnotationLine { ShowText = false, IsDraggingEnabled = false };
            _energyFreqPicker = new DraggableVAnnotationLine { ShowText = false, IsDraggingEnabled = false };

            // Same order as _graphs so the enum value picks the matching marker.
            _frequencyPickers = new IDraggableAnnotationLine[] {
                _amplitudeFreqPicker,
                _phaseFreqPicker,
                _powerFreqPicker,
                _energyFreqPicker
            };

            // The menu starts with the current default axis modes checked.
            _vibrographyContextMenu = new VibrographyContextMenu(
                _selectedAmpliudeAxisType,
                _selectedPhaseAxisType,
                _selectedFrequencyAxisType);

            // One shared menu serves all four graphs; the copy and save actions fall back to its
            // SourceControl to find which graph it was opened on.
            _graphAmplitude.ContextMenuStrip = _vibrographyContextMenu;
            _graphPhase.ContextMenuStrip = _vibrographyContextMenu;
            _graphPower.ContextMenuStrip = _vibrographyContextMenu;
            _graphEnergy.ContextMenuStrip = _vibrographyContextMenu;

            // Handlers only run on later UI events, after _graphs below has been built.
            RegisterUiEvents();

            _graphs = new IChart[] {
                _graphAmplitude,
                _graphPhase,
                _graphPower,
                _graphEnergy
            };

            InitGraphs();
        }

        public event EventHandler SeriesIndexSelectionChanged;
        public event EventHandler FrequencyPickerValueChanged;
        public event EventHandler PowerAndEnergyDataRequested;
        public event EventHandler OctaveAnalysisDataRequested;
        public event EventHandler CampbellDiagramDataRequested;
        public event EventHandler SignalInfoDataRequested;
        public event EventHandler DataExportRequested;
        public event EventHandler SubsetSweepExportRequested;

        /// <summary>
        /// Applies only to graphs that implement IDataPointSeriesChart; the other setters below
        /// reach all four graphs.
        /// </summary>
        public int HighQualityPointCount {
            set => _graphs.OfType<IDataPointSeriesChart>().ForEach(item => item.HighQualityPointCount = value);
        }

        public int LineThickness {
            set => _graphs.OfType<IDataPointSeriesChart>().ForEach(item => item.SetLineThickness(value));
        }

        /// <summary>
        /// Lower clamp for decibel values in ConvertValues and the amplitude BaseValue in decibel
        /// mode; takes effect on the next redraw and axis update.
        /// </summary>
        public double LowestDecibelValue { get; set; }

        public int GraphScaleNumberOfDecimalPlaces {
            set => _graphs.ForEach(item => item.NumberOfDecimalPlaces = value);
        }

        public bool UseSuperExponentialFormat {
            set => _graphs.ForEach(item => item.UseSuperExponentialFormat = value);
        }

        public bool UseExactNumberOfDecimalPlaces {
            set => _graphs.ForEach(item => item.UseExactNumberOfDecimalPlaces = value);
        }

        /// <summary>
        /// Getter maps the picker index to Hz. The setter rounds to the nearest step, e.g. min 0,
        /// step 0.5, value 10.2 gives 20.4, rounded to index 20, read back as 10 Hz.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Frequency {
            get => _frequencyMin + _frequencyStep * _frequencyPicker.Value;
            private set {
                var adjustedValue = (int)Math.Round((value - _frequencyMin) / _frequencyStep);
                // Setting a TrackBar to its current value raises no ValueChanged, so the display
                // is refreshed here directly instead.
                if (_frequencyPicker.Value == adjustedValue) {
                    RefreshShownValues();
                }

                // A TrackBar throws if this lies outside Minimum..Maximum, so
                // AdjustFrequencyPicker must have set the range first.
                _frequencyPicker.Value = adjustedValue;
            }
        }

        /// <summary>
        /// Index into the stored value arrays: picker position 0 reads element 1 of each stored
        /// array.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FrequencyIndex => _frequencyPicker.Value + 1;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActiveSeriesIndex => _seriesSelector.SelectedIndex;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ActiveSeriesName => _seriesSelector.SelectedItem.ToString();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GraphDataUnitBase SelectedGraphDataUnit => _seriesSelector.SelectedItem as GraphDataUnitBase;

        /// <summary>
        /// Amplitude and phase arrive together, so the two checks are tested as a pair before
        /// redrawing from stored arrays.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private bool IsAmplitudeAndPhaseDataPresent => _amplitudeValues != null && _phaseValues != null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private bool IsPowerAndEnergyDataPresent => _powerValues != null && _energyValues != null;

        /// <summary>
        /// True while the power and energy tab is open; callers use it to decide whether to compute
        /// that data.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsPowerAndEnergyDataRequested => _tabControl.SelectedTab == _powerEnergyTp;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsOctaveAnalysisEnabled => _selectedFrequencyAxisType == FrequencyAxisType.Octaves;

        public bool IsCampbellDataRequested => _tabControl.SelectedTab == _campbellDiagramTab;
        public bool IsSignalInfoDataRequested => _tabControl.SelectedTab == _signalInfoTab;

        /// <summary>
        /// Strips the brackets of the unit description and, when escapeParens is true, wraps it in
        /// parentheses, e.g. "[m/s]" becomes "(m/s)" so it reads as "(m/s)^2/Hz" on the power axis.
        /// Non-dimensional units are never wrapped. Returns an empty string when no series is
        /// selected.
        /// </summary>
        private string GetSelectedGraphDataQuantityDescription(bool escapeParens) {
            if (SelectedGraphDataUnit == null) {
                return string.Empty;
            }

            var parentheses = escapeParens;

            var physicalUnit = SelectedGraphDataUnit.PhysicalUnit;
            var quantityDescription = physicalUnit.GetDescription();

            // Remove the surrounding '[' ']' from the quantity name if there is any.
            quantityDescription = quantityDescription.TrimStart('[').TrimEnd(']');

            // Apply parentheses if requested and not dimensionless the source unit.
            if (!parentheses || physicalUnit == GraphPhysicalUnit.NonDimensional) {
                return quantityDescription;
            }

            return $"({quantityDescription})";
        }

        public void AddSeriesSelectorItem(GraphDataUnitBase dataUnit) {
            _seriesSelector.Items.Add(dataUnit);
        }

        /// <summary>
        /// Leaves an existing selection alone; with an empty list nothing is selected.
        /// </summary>
        public void SelectFirstGraphSeriesIfNotSelected() {
            if (_seriesSelector.SelectedIndex == -1 && _seriesSelector.Items.Count > 0) {
                _seriesSelector.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Resets every stored array to null so later refreshes show empty boxes and power and
        /// energy get requested again.
        /// </summary>
        public void ClearGraphsAndStoredValues() {
            _amplitudeValues = _frequencyValues = _frequencyOctaveValues = _phaseValues = _powerValues = _energyValues = null;

            _graphs.ForEach(item => item.Clear(true));
            _graphs.ForEach(item => item.InvalidateChart());
        }

        /// <summary>
        /// Draws one graph from x and y. Non-octave data is stored first, and in octave mode only
        /// phase is drawn from it because the other graphs wait for octave results. Leading points
        /// with zero frequency are dropped before conversion and plotting. Octave results are
        /// plotted at x = 0, 1, 2… as categories, with their band frequencies kept for axis labels.
        /// </summary>
        public void SetDataPoints(VibrographyGraphType graphType, string seriesName, double[] x, double[] y, bool isFromOctaveAnalysis) {
            // Checked first so the index-based loops below never read past either array.
            if (x.Length != y.Length) {
                throw new InvalidOperationException("Add data points failed! X and Y array length is not the same.");
            }

            // Graph has to be cleared so the possibly toggled settings are safely applied.
            _graphs[(int)graphType].Clear(true);
            // Clear removes the annotations too, so the picker line must be re-added each time.
            _graphs[(int)graphType].AddChartAnnotation(_frequencyPickers[(int)graphType]);
            // The reminder shows only for octave results whose y values are all zero, and any
            // other call hides it.
            _octaveAnalysisReminderLbl.Visible = isFromOctaveAnalysis && y.All(item => Math.Abs(item) < double.Epsilon);

            if (!isFromOctaveAnalysis) {
                // Stores references to the caller's arrays, not copies; later redraws read these
                // same arrays.
                StoreValues(graphType, x, y);

                // Do not prepare regular graph when octave analysis is active.
                if (_selectedFrequencyAxisType == FrequencyAxisType.Octaves && graphType != VibrographyGraphType.PhaseValues) {
                    return;
                }
            }

            // Uses x, not y, in the predicate, so the same number of leading points is dropped
            // from both arrays and they stay aligned.
            var dataValues = y.SkipWhile((item, id) => Math.Abs(x[id]) < double.Epsilon).ToArray();
            var frequencyValues = x.SkipWhile(item => Math.Abs(item) < double.Epsilon).ToArray();

            // Amplitude in decibel mode and phase with an offset or in degrees come back as new
            // arrays; anything else is returned unchanged.
            dataValues = ConvertValues(graphType, dataValues);

            // Phase is plotted on frequency in Hz even in octave mode, so only the other graphs
            // record band frequencies.
            if (isFromOctaveAnalysis && graphType != VibrographyGraphType.PhaseValues) {
                _frequencyOctaveValues = frequencyValues;
            }

            // In octave mode x is the band index, matching the category axis set up in
            // UpdateAmplitudeAxis, UpdatePowerAxis and UpdateEnergyAxis.
            for (var i = 0; i < frequencyValues.Length; i++) {
                // Frequency is already in octaves - just add i.
                var frequency = isFromOctaveAnalysis ? i : frequencyValues[i];
                var dataValue = dataValues[i];
                ((IDataPointSeriesChart)_graphs[(int)graphType]).AddPoint(seriesName, frequency, dataValue);
            }
        }

        private void StoreValues(VibrographyGraphType graphType, double[] xValues, double[] yValues) {
            // Every graph type overwrites the shared frequency array, so all stored y arrays are
            // assumed to use the same x values.
            _frequencyValues = xValues;

            switch (graphType) {
                case VibrographyGraphType.AmplitudeValues:
                    _amplitudeValues = yValues;
                    break;
                case VibrographyGraphType.PhaseValues:
                    _phaseValues = yValues;
                    break;
                case VibrographyGraphType.PowerValues:
                    _powerValues = yValues;
                    break;
                case VibrographyGraphType.EnergyValues:
                    _energyValues = yValues;
                    break;
                // Any value outside the four graph types throws here, before anything is drawn.
                default:
                    throw new InvalidOperationException("VibrographyGraphsControl - VibrographyGraphType");
            }
        }

        /// <summary>
        /// Converts y values for display according to the selected axis modes. Decibels are
        /// relative to the largest value, e.g. with a maximum of 2, a value of 0.2 gives
        /// 20·log10(0.1) = −20 dB and a value of 0 gives −∞, which is clamped to
        /// LowestDecibelValue. An empty array makes Max throw.
        /// </summary>
        private double[] ConvertValues(VibrographyGraphType graphType, double[] values) {
            if (graphType == VibrographyGraphType.AmplitudeValues && _selectedAmpliudeAxisType == AmplitudeAxisType.Decibels) {
                // Get maximum amplitude as a reference value for the ratio in dBs.
                // The dimensionless units such as strain/deviation do not allow the axis log format. Using decibels to get around this limitation. 
                // Specify a graph BaseValue to avoid Log(0) = Minus Infinity. The BaseValue should be defined for traditional vibrographs and 
                // be defined same for vibrographs with same units. The base value currently cannot be changed in the VibrographyGraphsControl UI.
                var refValue = values.Max();

                // No log of dimensions allowed. Must to be transformed to dimensionless quantity - ratio of one amplitude to maximum amplitude.
                // Select absolute value - graph is not presenting the phase information.
                // Set the lowest decibel number to avoid the Minus Infinity values out of the selected graph range.
                return values.Select(item => Math.Max(LowestDecibelValue, 20d * Math.Log10(item / refValue))).ToArray();
            }

            // Phase values are in units of π, −1..1. An offset of N degrees shifts the shown
            // window to −1+N/180..1+N/180, matching UpdatePhaseAxis.
            if (graphType == VibrographyGraphType.PhaseValues && (_phaseOffsetBar.Value != 0 || _selectedPhaseAxisType != PhaseAxisType.RadiansSlashPi)) {
                // Make a copy of array of Phase values to avoid changing the input array.
                var tmpValues = values.Select(item => item).ToArray();

                // Example: offset 90 gives 0.5, so the window is −0.5..1.5; −0.8 becomes 1.2 and
                // 1.7 becomes −0.3.
                if (_phaseOffsetBar.Value != 0) {
                    var offsetValue = _phaseOffsetBar.Value / 180.0;

                    for (var i = 0; i < tmpValues.Length; i++) {
                        // Move the value over 1.0 to negative value.
                        if (tmpValues[i] > 1.0 + offsetValue) {
                            tmpValues[i] -= 2.0;
                        }
                        // Move the value below -1.0 to positive value.
                        else if (tmpValues[i] < -1.0 + offsetValue) {
                            tmpValues[i] += 2.0;
                        }
                    }
                }

                // Convert to degrees if needed.
                if (_selectedPhaseAxisType == PhaseAxisType.Degrees) {
                    // Runs after wrapping, so 1.2 becomes 216°, inside the −90..270 degree window
                    // for offset 90.
                    for (var i = 0; i < tmpValues.Length; i++) {
                        tmpValues[i] *= 180.0;
                    }
                }

                return tmpValues;
            }

            // Other graph types and unshifted phase in rad/π are returned as the same array.
            return values;
        }

        /// <summary>
        /// Sets every axis before turning on antialiasing, redrawing and enabling interaction, then
        /// places the markers at the current picker frequency.
        /// </summary>
        public void FinalizeGraphs() {
            UpdateAmplitudeAxis();
            UpdatePhaseAxis();
            UpdatePowerAxis();
            UpdateEnergyAxis();

            _graphs.ForEach(item => item.TurnOnAntialiasingIfPossible());
            _graphs.ForEach(item => item.InvalidateChart());

            _graphs.ForEach(item => item.EnableInteractivity(true));

            UpdatePickerPositions(Frequency);
        }

        /// <summary>
        /// _frequencyMin and _frequencyStep are stored before the Frequency setter runs because it
        /// uses them. Example: min 0, max 100, step 0.5 gives Maximum 200. When disabled, only the
        /// step data is kept and the range is left as it was.
        /// </summary>
        public void AdjustFrequencyPicker(bool pickerEnabled, double pickerMin, double pickerMax, double pickerStep) {
            // Data export depends on the picker, so the export menu item follows its enabled
            // state.
            _vibrographyContextMenu.GetMenuItemOrNull(VibrographyContextMenuActionType.ExportData).Enabled = pickerEnabled;

            _frequencyPicker.Enabled = pickerEnabled;
            _frequencyBox.Text = string.Empty;

            _frequencyMin = pickerMin;
            _frequencyStep = pickerStep;
            if (pickerEnabled) {
                _frequencyPicker.Minimum = 0;
                _frequencyPicker.Maximum = (int)(Math.Round((pickerMax - pickerMin) / pickerStep));
                // Moves the picker to index 0 and refreshes the displayed values even if it
                // already sat there.
                Frequency = pickerMin;
            }
        }

        public void ClearSignalInfo() {
            _minimumBox.Text = string.Empty;
            _maximumBox.Text = string.Empty;
            _peakBox.Text = string.Empty;
            _peakToPeakBox.Text = string.Empty;
            _rmsBox.Text = string.Empty;
            _crestFactorBox.Text = string.Empty;
            _averagesInfoLbl.Visible = false;
        }

        /// <summary>
        /// Every value gets the unit except crest factor, which is printed without it.
        /// </summary>
        public void DisplaySignalInfo(double min, double max, double peak,
            double peakToPeak, double rms, double crestFactor, bool areAverages) {
            var actualUnit = GetSelectedGraphDataQuantityDescription(false);
            _minimumBox.Text = $"{StringConversions.ToStringInUi(min)} {actualUnit}";
            _maximumBox.Text = $"{StringConversions.ToStringInUi(max)} {actualUnit}";
            _peakBox.Text = $"{StringConversions.ToStringInUi(peak)} {actualUnit}";
            _peakToPeakBox.Text = $"{StringConversions.ToStringInUi(peakToPeak)} {actualUnit}";
            _rmsBox.Text = $"{StringConversions.ToStringInUi(rms)} {actualUnit}";
            _crestFactorBox.Text = $"{StringConversions.ToStringInUi(crestFactor)}";
            _averagesInfoLbl.Visible = areAverages;
        }

        /// <summary>
        /// Reads each stored array at FrequencyIndex; an array not yet loaded leaves its box empty.
        /// The phase box always carries the rad/π suffix and reads the unconverted stored values.
        /// </summary>
        public void RefreshShownValues() {
            var frequency = Frequency;
            var actualUnit = GetSelectedGraphDataQuantityDescription(false);
            _frequencyBox.Text = $"{StringConversions.FormatValue(frequency, 1, true, false)} Hz";
            _amplitudeBox.Text = _amplitudeValues == null ? string.Empty : $"{StringConversions.ToStringInUi(_amplitudeValues[FrequencyIndex])} {actualUnit}";
            _phaseBox.Text = _phaseValues == null ? string.Empty : $"{StringConversions.ToStringInUi(_phaseValues[FrequencyIndex])} rad/π";
            _powerBox.Text = _powerValues == null ? string.Empty : $"{StringConversions.ToStringInUi(_powerValues[FrequencyIndex])}";
            _energyBox.Text = _energyValues == null ? string.Empty : $"{StringConversions.ToStringInUi(_energyValues[FrequencyIndex])}";

            // Redraws all graphs so the markers follow the new frequency.
            UpdatePickerPositions(frequency);
        }

        /// <summary>
        /// The Campbell tab exists only while subset analysis is on. If the signal info tab is
        /// already open, its graph is told to show its data at once because no tab change will
        /// trigger it.
        /// </summary>
        public void SubsetAnalysisEnabled(bool enabled) {
            if (enabled) {
                _tabControl.ShowTabPageByName(_campbellDiagramTab.Name);
                if (_tabControl.SelectedTab == _signalInfoTab) {
                    _signalInfoGraph.ShowSignalData();
                }
            } else {
                _tabControl.HideTabPageByName(_campbellDiagramTab.Name);
            }

            // The signal info graph and the single-signal text panel share the tab; exactly one of
            // them is visible.
            _signalInfoGraph.Visible = enabled;
            _singleSignalInfoPanel.Visible = !enabled;
        }

        private void RegisterUiEvents() {
            _frequencyPicker.ValueChanged += FrequencyPicker_ValueChanged;

            _graphAmplitude.SeriesPointClicked += SeriesPointClick;
            _graphAmplitude.Enter += Graph_Enter;

            _graphPhase.SeriesPointClicked += SeriesPointClick;
            _graphPhase.Enter += Graph_Enter;

            _graphPower.SeriesPointClicked += SeriesPointClick;
            _graphPower.Enter += Graph_Enter;

            _graphEnergy.SeriesPointClicked += SeriesPointClick;
            _graphEnergy.Enter += Graph_Enter;

            _campbellDiagram.ExportSubsetSweepsBtn.Click += ExportSubsetSweepsBtn_Click;
            _seriesSelector.SelectedValueChanged += SeriesSelector_SelectedValueChanged;
            _tabControl.SelectedIndexChanged += TabControl_SelectedIndexChanged;
            _vibrographyContextMenu.ItemClicked += ContextMenu_ItemClicked;

            // Moving the offset bar updates its tooltip and the phase axis range, then redraws
            // phase from the stored raw values so the wrap in ConvertValues uses the new offset.
            _phaseOffsetBar.ValueChanged += (s, e) => {
                _toolTip.SetToolTip(_phaseOffsetBar, _phaseOffsetBar.Value.ToString());
                UpdatePhaseAxis();

                if (IsAmplitudeAndPhaseDataPresent) {
                    SetDataPoints(VibrographyGraphType.PhaseValues, ActiveSeriesName, _frequencyValues, _phaseValues, false);
                    _graphPhase.InvalidateChart();
                }
            };
        }

        /// <summary>
        /// Titles come from the enum descriptions of the graph types.
        /// </summary>
        private void InitGraphs() {
            _graphAmplitude.Title = VibrographyGraphType.AmplitudeValues.GetDescription();
            _graphPhase.Title = VibrographyGraphType.PhaseValues.GetDescription();
            _graphPower.Title = VibrographyGraphType.PowerValues.GetDescription();
            _graphEnergy.Title = VibrographyGraphType.EnergyValues.GetDescription();
        }

        /// <summary>
        /// Builds the axis title from the mode: the unit, log(unit), or the mode's own description
        /// for decibels.
        /// </summary>
        private void UpdateAmplitudeAxis() {
            var isLogarithmicFormat = _selectedAmpliudeAxisType == AmplitudeAxisType.Logarithmic;
            var isDecibelsFormat = _selectedAmpliudeAxisType == AmplitudeAxisType.Decibels;

            var axisYLabel = _selectedAmpliudeAxisType switch {
                AmplitudeAxisType.Linear => GetSelectedGraphDataQuantityDescription(false),
                AmplitudeAxisType.Logarithmic => $"log({GetSelectedGraphDataQuantityDescription(false)})",
                _ => _selectedAmpliudeAxisType.GetDescription()
            };

            var xTitle = $"{UiStrings.frequencyStr} [Hz]";
            var yTitle = $"{UiStrings.amplitudeStr} [{axisYLabel}]";

            // Decibel mode draws stems from the decibel floor, logarithmic mode from
            // LogGraphBaseValue, linear mode from zero.
            _graphAmplitude.BaseValue = isDecibelsFormat ? LowestDecibelValue : isLogarithmicFormat ? LogGraphBaseValue : 0.0;
            // Octave mode shows band indices as categories labelled with the band frequencies;
            // labels are added only once octave results have arrived.
            _graphAmplitude.SetAxisXType(IsOctaveAnalysisEnabled ? AxisType.Category : AxisType.Linear);
            if (IsOctaveAnalysisEnabled && _frequencyOctaveValues != null) {
                _graphAmplitude.AddAxisXCustomLabels(_frequencyOctaveValues.Select(item => StringConversions.ToStringInUi(item)).ToArray());
            }
            _graphAmplitude.SetAxisYType(isLogarithmicFormat ? AxisType.Logarithmic : AxisType.Linear);

            _graphAmplitude.SetAxisTitles(xTitle, yTitle);
        }

        /// <summary>
        /// Axis range and steps follow the units: ±180° with steps of 90 and 22.5, or ±1 with steps
        /// of 1 and 0.2, both shifted by the offset bar.
        /// </summary>
        private void UpdatePhaseAxis() {
            var isDegreesFormat = _selectedPhaseAxisType == PhaseAxisType.Degrees;
            var axisType = $"[{_selectedPhaseAxisType.GetDescription()}]";

            var xTitle = $"{UiStrings.frequencyStr} [Hz]";
            var yTitle = $"{UiStrings.phaseStr} {axisType}";

            _graphPhase.SetAxisTitles(xTitle, yTitle);

            _graphPhase.AxisY.Minimum = isDegreesFormat ? -180.0 + _phaseOffsetBar.Value : -1.0 + (_phaseOffsetBar.Value / 180.0);
            _graphPhase.AxisY.Maximum = isDegreesFormat ? 180.0 + _phaseOffsetBar.Value : 1.0 + (_phaseOffsetBar.Value / 180.0);
            _graphPhase.AxisY.MajorStep = isDegreesFormat ? 90 : 1;

            _graphPhase.AxisY.MinorStep = isDegreesFormat ? 22.5 : 0.2;
        }

        /// <summary>
        /// Y unit is the squared unit per Hz, with the parentheses from
        /// GetSelectedGraphDataQuantityDescription(true) wrapping compound units.
        /// </summary>
        private void UpdatePowerAxis() {
            var actualUnit = GetSelectedGraphDataQuantityDescription(true);

            var xTitle = $"{UiStrings.frequencyStr} [Hz]";
            var yTitle = $"{UiStrings.powerStr} [{actualUnit}^2/Hz]";

            _graphPower.SetAxisTitles(xTitle, yTitle);
            _graphPower.SetAxisXType(IsOctaveAnalysisEnabled ? AxisType.Category : AxisType.Linear);
            if (IsOctaveAnalysisEnabled && _frequencyOctaveValues != null) {
                _graphPower.AddAxisXCustomLabels(_frequencyOctaveValues.Select(item => StringConversions.ToStringInUi(item)).ToArray());
            }
        }

        private void UpdateEnergyAxis() {
            var actualUnit = GetSelectedGraphDataQuantityDescription(true);

            var xTitle = $"{UiStrings.frequencyStr} [Hz]";
            var yTitle = $"{UiStrings.energyStr} [{actualUnit}^2/Hz^2]";

            _graphEnergy.SetAxisTitles(xTitle, yTitle);
            _graphEnergy.SetAxisXType(IsOctaveAnalysisEnabled ? AxisType.Category : AxisType.Linear);
            if (IsOctaveAnalysisEnabled && _frequencyOctaveValues != null) {
                _graphEnergy.AddAxisXCustomLabels(_frequencyOctaveValues.Select(item => StringConversions.ToStringInUi(item)).ToArray());
            }
        }

        /// <summary>
        /// Amplitude, power and energy markers use the band-aware position; phase always uses Hz
        /// because its graph is never drawn on bands.
        /// </summary>
        private void UpdatePickerPositions(double frequency) {
            var freqPickerFreq = GetPickerFrequnecy(frequency);
            _amplitudeFreqPicker.Position = freqPickerFreq;

            // Phase annotation line does not need a different position - freq is used!
            _phaseFreqPicker.Position = frequency;

            // Power and energy markers move only once their data exists.
            if (_powerValues != null) {
                _powerFreqPicker.Position = freqPickerFreq;
            }

            if (_energyValues != null) {
                _energyFreqPicker.Position = freqPickerFreq;
            }

            _graphs.ForEach(item => item.InvalidateChart());
        }

        /// <summary>
        /// In octave mode returns the index of the first band whose midpoint to the next band is at
        /// or above the frequency. Example: bands 31.5, 63 and 125 have midpoints 47.25 and 94, so
        /// 50 Hz maps to 1. Past the last midpoint, or outside octave mode, the frequency is
        /// returned unchanged.
        /// </summary>
        private double GetPickerFrequnecy(double frequency) {
            var retFreq = frequency;

            if (IsOctaveAnalysisEnabled && _frequencyOctaveValues != null) {
                // Set annotation line in the middle of an interval.
                for (var i = 0; i < _frequencyOctaveValues.Length - 1; i++) {
                    var freq1 = _frequencyOctaveValues[i];
                    var freq2 = _frequencyOctaveValues[i + 1];
                    var middle = freq1 + ((freq2 - freq1) / 2.0);

                    if (frequency <= middle) {
                        retFreq = i;
                        break;
                    }
                }
            }

            return retFreq;
        }

        // Housekeeping event handler.
        private void FrequencyPicker_ValueChanged(object sender, EventArgs e) {
            // Updates the boxes and markers before notifying listeners, so they read the new
            // Frequency.
            RefreshShownValues();
            FrequencyPickerValueChanged?.Invoke(this, EventArgs.Empty);
        }

        // Sets the frequency to wherever the data point was clicked.
        private void SeriesPointClick(object sender, SeriesPointClickedEventArgs e) {
            var clickedChart = sender as Chart;
            // In octave mode the other graphs plot band indices, not frequency bins, so only phase
            // clicks may move the picker.
            if (_selectedFrequencyAxisType == FrequencyAxisType.Octaves && clickedChart != _graphPhase) {
                return;
            }

            // The clicked point index becomes the picker index; ValueChanged then refreshes and
            // notifies.
            _frequencyPicker.Value = e.PointIndex;
        }

        // Saves (remembers) the chart which was active when some action occurred.
        private void Graph_Enter(object sender, EventArgs e) {
            _activeGraph = (IChart)sender;
        }

        private void ExportSubsetSweepsBtn_Click(object sender, EventArgs e) {
            SubsetSweepExportRequested?.Invoke(this, EventArgs.Empty);
        }

        private void SeriesSelector_SelectedValueChanged(object sender, EventArgs e) {
            SeriesIndexSelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e) {
            // The axis submenus apply only to the amplitude and phase tab, so they are disabled on
            // every other tab.
            _vibrographyContextMenu.GetMenuItemOrNull(VibrographyContextMenuSubmenuType.AmplitudeAxis).Enabled = _tabControl.SelectedTab == tabPage2;
            _vibrographyContextMenu.GetMenuItemOrNull(VibrographyContextMenuSubmenuType.PhaseAxis).Enabled = _tabControl.SelectedTab == tabPage2;

            // Power and energy are requested once, lazily: only when their tab opens, amplitude
            // and phase exist, and power and energy are not yet loaded.
            if (IsPowerAndEnergyDataRequested && IsAmplitudeAndPhaseDataPresent && !IsPowerAndEnergyDataPresent) {
                PowerAndEnergyDataRequested?.Invoke(this, EventArgs.Empty);
            }

            if (_tabControl.SelectedTab == _campbellDiagramTab) {
                CampbellDiagramDataRequested?.Invoke(this, EventArgs.Empty);
            }

            if (_tabControl.SelectedTab == _signalInfoTab) {
                SignalInfoDataRequested?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Dispatches on the type of the clicked item's Tag. Axis-type items store the mode, check
        /// it exclusively in the menu and redraw from stored data. Action items perform their
        /// action, and submenu headers do nothing.
        /// </summary>
        private void ContextMenu_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e) {
            var clickedItem = e.ClickedItem;

            // Separators and other non-menu items are ignored.
            if (!(clickedItem is System.Windows.Forms.ToolStripMenuItem menuItem)) {
                return;
            }

            switch (menuItem.Tag) {
                case AmplitudeAxisType type:
                    _selectedAmpliudeAxisType = type;
                    _vibrographyContextMenu.ExclusiveSetMenuItemsChecked(_selectedAmpliudeAxisType, true);

                    // Octave amplitude comes from outside, so it is requested again; otherwise the
                    // stored raw amplitude is reconverted here.
                    if (IsAmplitudeAndPhaseDataPresent) {
                        if (IsOctaveAnalysisEnabled) {
                            // Request rerun of octave analysis to update amplitude graph.
                            OctaveAnalysisDataRequested?.Invoke(this, EventArgs.Empty);
                        }
                        else {
                            SetDataPoints(VibrographyGraphType.AmplitudeValues, ActiveSeriesName, _frequencyValues, _amplitudeValues, false);
                        }
                    }
                    // The axis is updated even without data so the title and base value match the
                    // new mode.
                    UpdateAmplitudeAxis();
                    _graphAmplitude.InvalidateChart();
                    break;

                case PhaseAxisType type:
                    _selectedPhaseAxisType = type;
                    _vibrographyContextMenu.ExclusiveSetMenuItemsChecked(_selectedPhaseAxisType, true);

                    if (IsAmplitudeAndPhaseDataPresent) {
                        SetDataPoints(VibrographyGraphType.PhaseValues, ActiveSeriesName, _frequencyValues, _phaseValues, false);
                    }

                    UpdatePhaseAxis();
                    _graphPhase.InvalidateChart();
                    break;

                case FrequencyAxisType type:
                    _selectedFrequencyAxisType = type;
                    _vibrographyContextMenu.ExclusiveSetMenuItemsChecked(_selectedFrequencyAxisType, true);

                    // Switching to octaves asks for octave results. Switching back redraws
                    // amplitude, and power and energy when present, from the stored arrays; phase
                    // needs no redraw because it is drawn in Hz in both modes.
                    if (IsAmplitudeAndPhaseDataPresent) {
                        if (IsOctaveAnalysisEnabled) {
                            // Request octave analysis.
                            OctaveAnalysisDataRequested?.Invoke(this, EventArgs.Empty);
                        }
                        else {
                            _octaveAnalysisReminderLbl.Visible = false;

                            // Return to normal graphs.
                            SetDataPoints(VibrographyGraphType.AmplitudeValues, ActiveSeriesName, _frequencyValues, _amplitudeValues, false);
                            if (IsPowerAndEnergyDataPresent) {
                                SetDataPoints(VibrographyGraphType.PowerValues, ActiveSeriesName, _frequencyValues, _powerValues, false);
                                SetDataPoints(VibrographyGraphType.EnergyValues, ActiveSeriesName, _frequencyValues, _energyValues, false);
                            }
                        }
                    }
                    UpdateAmplitudeAxis();
                    UpdatePowerAxis();
                    UpdateEnergyAxis();
                    // Also re-enables interaction and repositions markers, since their positions
                    // depend on the frequency axis mode.
                    FinalizeGraphs();
                    break;

                case VibrographyContextMenuActionType type:
                    switch (type) {
                        case VibrographyContextMenuActionType.ShowMarkers:
                            // The item is toggled by hand, and all series charts follow its new
                            // checked state.
                            menuItem.Checked = !menuItem.Checked;

                            _graphs.OfType<IDataPointSeriesChart>().ForEach(item => item.SetMarkersVisibility(menuItem.Checked));
                            _graphs.OfType<IDataPointSeriesChart>().ForEach(item => item.InvalidateChart());
                            break;

                        case VibrographyContextMenuActionType.CopyGraphToClipboard:
                            // _activeGraph is set only by a graph's Enter event, so the copy and
                            // save actions act on the last graph that received focus, or on the
                            // graph the menu was opened on while none has.
                            (_activeGraph ?? _vibrographyContextMenu.SourceControl as IChart)?.CopyToClipboard();
                            break;

                        case VibrographyContextMenuActionType.SaveGraphAs:
                            // The menu is closed before the modal dialog opens, so it does not
                            // stay on screen behind it.
                            _vibrographyContextMenu.Close();

                            if (_saveChartAsFile.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                                (_activeGraph ?? _vibrographyContextMenu.SourceControl as IChart)?.SaveToFile(_saveChartAsFile.FileName);
                            }
                            break;

                        case VibrographyContextMenuActionType.ExportData:
                            // The listener performs the export; this control only signals the
                            // request.
                            _vibrographyContextMenu.Close();
                            DataExportRequested?.Invoke(this, EventArgs.Empty);
                            break;

                        default:
                            throw new InvalidOperationException("actionType");
                    }

                    break;

                // Clicking a submenu header needs no action; its child items carry the real Tags.
                case VibrographyContextMenuSubmenuType _:
                    break;

                // Any Tag of another type, including null, throws.
                default:
                    throw new InvalidEnumArgumentException("Unknown menu type.");
            }
        }
    }
}
