/*
 * Provides a modal dialog in which the user marks matching ranges on two charts, measured data
 * against frame-relative time and imported data against its index, and returns those ranges as
 * array indexes. The presenter fills the dialog through SetGraphParameters,
 * SetMeasuredGraphSeriesSelectorItems, AddMeasuredData and AddImportedData. Each chart's range is
 * held in three synced forms: a draggable range annotation, two vertical marker lines and two
 * numeric boxes. The import mode decides which range ends can be edited and whether a frequency
 * derives the missing end. On proceed, the chosen x positions are mapped to the nearest stored x
 * values, checked by the presenter and stored in ModalData before the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository.Import;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Charts;
using EvraRen.UI.Charts.Annotations;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Windows
{
    public partial class MeasuredDataImportTool : Form, IMeasuredDataImportToolView
    {
        /// <summary>
        /// Shared range state for each chart. Their MinimumX and MaximumX are the values the
        /// numeric boxes, marker lines and the proceed calculation all read.
        /// </summary>
        private readonly DraggableRangeAnnotation _measuredDataRange;
        private readonly DraggableRangeAnnotation _importedDataRange;

        /// <summary>
        /// Marker lines cannot be dragged themselves; their positions only mirror the edges of the
        /// matching range annotation.
        /// </summary>
        private readonly DraggableVAnnotationLine _measuredDataStart;
        private readonly DraggableVAnnotationLine _measuredDataEnd;
        private readonly DraggableVAnnotationLine _importedDataStart;
        private readonly DraggableVAnnotationLine _importedDataEnd;

        /// <summary>
        /// Complete x arrays from the latest AddMeasuredData and AddImportedData calls.
        /// FindNearestIndex turns chosen x positions back into array indexes through them, so both
        /// must be set before proceed is pressed.
        /// </summary>
        private double[] _allXMeasuredData;
        private double[] _allXImportedData;


        /// <summary>
        /// Created by Reinitialize; its Value is first used when a series is selected or proceed is
        /// pressed, so Reinitialize has to run before either.
        /// </summary>
        private Lazy<MeasuredDataImportToolPresenter> _presenter;

        private ICursorManager _cursorManager;
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));


        public MeasuredDataImportTool()
        {

            InitializeComponent();
            // In the designer the constructor stops here, leaving the annotations unset and no
            // handlers attached.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            Icon = LicenseManager.RegistrationManager.Instance.CurrentMapper.MainWindowIcon;

            _measuredDataChart.Title = UiStrings.measuredValuesGraphTitle;
            _importedDataChart.Title = UiStrings.importedValuesGraphTitle;

            _measuredDataChart.SetAxisTitles(MeasuredQuantityType.FrameRelativeTimeSeconds.GetDescription(), "");
            _importedDataChart.SetAxisTitles(UiStrings.indexOfImportedData, "");

            // SelectedIndex is set before ImportModeCmb_SelectedIndexChanged is subscribed further
            // down, so the mode handler does not run during construction. The starting state is
            // instead the defaults set below: both edges draggable and snapping on.
            _importModeCmb.DataSource = Enum.GetValues(typeof(MeasuredDataImportType));
            _importModeCmb.SelectedIndex = 0;

            _measuredDataStart = new DraggableVAnnotationLine { IsDraggingEnabled = false };
            _measuredDataEnd = new DraggableVAnnotationLine { IsDraggingEnabled = false };
            _importedDataStart = new DraggableVAnnotationLine { IsDraggingEnabled = false };
            _importedDataEnd = new DraggableVAnnotationLine { IsDraggingEnabled = false };

            _measuredDataRange = new DraggableRangeAnnotation();
            _importedDataRange = new DraggableRangeAnnotation();

            _measuredDataRange.Snap = true;
            _importedDataRange.Snap = true;

            _measuredDataRange.MinXDraggingEnabled = true;
            _measuredDataRange.MaxXDraggingEnabled = true;

            _importedDataRange.MinXDraggingEnabled = true;
            _importedDataRange.MaxXDraggingEnabled = true;

            // Both ranges share one handler, which refreshes all four numeric boxes and marker
            // lines whichever range raised the event.
            _measuredDataRange.RangeChanged += AnnotationLine_RangeChanged;
            _importedDataRange.RangeChanged += AnnotationLine_RangeChanged;

            // Typing a value moves the range edge and then puts the marker line on the edge's
            // resulting value, so the box, edge and line stay aligned.
            _measuredDataStartNum.ValueChanged += (s, e) => Link?.RunBlocking(() =>
            {
                _measuredDataRange.MinimumX = (double)_measuredDataStartNum.Value;
                _measuredDataStart.Position = _measuredDataRange.MinimumX;
            });
            _measuredDataEndNum.ValueChanged += (s, e) => Link?.RunBlocking(() =>
            {
                _measuredDataRange.MaximumX = (double)_measuredDataEndNum.Value;
                _measuredDataEnd.Position = _measuredDataRange.MaximumX;
            });

            _importedDataStartNum.ValueChanged += (s, e) => Link?.RunBlocking(() =>
            {
                _importedDataRange.MinimumX = (double)_importedDataStartNum.Value;
                _importedDataStart.Position = _importedDataRange.MinimumX;
            });
            _importedDataEndNum.ValueChanged += (s, e) => Link?.RunBlocking(() =>
            {
                _importedDataRange.MaximumX = (double)_importedDataEndNum.Value;
                _importedDataEnd.Position = _importedDataRange.MaximumX;
            });


            _seriesSelectorCmb.SelectedIndexChanged += GraphMerger_SeriesIndexSelectionChanged;
            _importModeCmb.SelectedIndexChanged += ImportModeCmb_SelectedIndexChanged;
            _proceedBtn.Click += ProceedBtn_Click;

            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// Read only in the two frequency modes, where it converts between measured seconds and
        /// imported indexes.
        /// </summary>
        private double SelectedFrequency => (double)_frequencyNum.Value;
        private MeasuredDataImportType SelectedMode => (MeasuredDataImportType)_importModeCmb.SelectedItem;

        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Keeps a lazy presenter instead of building it now; see _presenter for the required call
        /// order.
        /// </summary>
        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<MeasuredDataImportToolPresenter>();
        }

        public void ReleaseResources()
        {
            // Nothing to do here.
        }

        public MeasuredDataImportParams ModalData { get; set; }

        /// <summary>
        /// The cast keeps the numeric DialogResult value returned by ShowDialog.
        /// </summary>
        public EnhancedDialogResult ShowModal()
        {
            return (EnhancedDialogResult)this.ShowDialog();
        }

        /// <summary>
        /// Changing SelectedIndex raises SelectedIndexChanged, so this also makes the presenter
        /// show the newly selected series.
        /// </summary>
        public void SetActiveSeriesIndex(int value)
        {
            _seriesSelectorCmb.SelectedIndex = value;
        }

        /// <summary>
        /// Both charts get identical display settings so the two ranges can be compared visually.
        /// </summary>
        public void SetGraphParameters(GraphParameters parameters)
        {
            Link?.RunBlocking(() =>
            {
                _measuredDataChart.SetMarkersVisibility(parameters.ShowMarkers);
                _measuredDataChart.SetLineThickness(parameters.LineThickness);
                _measuredDataChart.SetSeriesType(parameters.SeriesType);

                _measuredDataChart.NumberOfDecimalPlaces = parameters.NumberOfDecimalPlacesInScale;
                _measuredDataChart.UseExactNumberOfDecimalPlaces = parameters.UseExactNumberOfDecimalPlacesInScale;
                _measuredDataChart.UseSuperExponentialFormat = parameters.UseSuperExponentialFormat;

                _measuredDataChart.EnableInteractivity(true);

                _importedDataChart.SetMarkersVisibility(parameters.ShowMarkers);
                _importedDataChart.SetLineThickness(parameters.LineThickness);
                _importedDataChart.SetSeriesType(parameters.SeriesType);

                _importedDataChart.NumberOfDecimalPlaces = parameters.NumberOfDecimalPlacesInScale;
                _importedDataChart.UseExactNumberOfDecimalPlaces = parameters.UseExactNumberOfDecimalPlacesInScale;
                _importedDataChart.UseSuperExponentialFormat = parameters.UseSuperExponentialFormat;

                _importedDataChart.EnableInteractivity(true);
            });
        }

        public void SetMeasuredGraphSeriesSelectorItems(GraphDataSeriesIdentifier[] outputValues)
        {
            Link?.RunBlocking(() =>
            {
                // The old items are removed first so repeated calls replace the list rather than
                // extending it.
                _seriesSelectorCmb.Items.Clear();
                _seriesSelectorCmb.Items.AddRange(outputValues.Cast<object>().ToArray());
            });
        }

        /// <summary>
        /// Empty arrays are accepted here, unlike AddImportedData; the chart is then cleared and
        /// left without annotations, and proceed later returns early.
        /// </summary>
        public void AddMeasuredData(string seriesName, double[] xValues, double[] yValues)
        {
            if (xValues == null)
            {
                throw new ArgumentNullException(nameof(xValues));
            }

            if (yValues == null)
            {
                throw new ArgumentNullException(nameof(yValues));
            }

            if (xValues.Length != yValues.Length)
            {
                throw new ArgumentException("xValues array length and yValues array length do not match.");
            }

            // Stored outside the blocking call so the proceed handler has the x values even when
            // no Link is set.
            _allXMeasuredData = xValues;
            Link?.RunBlocking(() =>
            {
                _measuredDataChart.Clear();

                for (int i = 0; i < xValues.Length; i++)
                {
                    _measuredDataChart.AddPoint(seriesName, xValues[i], yValues[i]);
                }

                // The initial range runs from the first to the last point with a non-NaN y value.
                // Example: x [0, 0.1, 0.2, 0.3] with y [NaN, 2, 5, NaN] gives 0.1 to 0.2. If every
                // y is NaN the negative search results fall back to the first and last x.
                if (xValues.Length != 0)
                {
                    var indexBeginning = yValues.IndexOfFirst(item => !double.IsNaN(item));
                    var indexEnd = yValues.IndexOfLast(item => !double.IsNaN(item));

                    AddMeasuredDataAnnotations(
                        xValues[indexBeginning >= 0 ? indexBeginning : 0],
                        xValues[indexEnd >= 0 ? indexEnd : xValues.Length - 1]);
                }
                // Redraws once, after every point and annotation has been added.
                _measuredDataChart.InvalidateChart();
            });
        }

        /// <summary>
        /// Attaches the range and both marker lines, puts them on the given span and writes the
        /// span into the numeric boxes.
        /// </summary>
        private void AddMeasuredDataAnnotations(double start, double end)
        {
            _measuredDataChart.AddChartAnnotation(_measuredDataRange);
            _measuredDataChart.AddChartAnnotation(_measuredDataStart);
            _measuredDataChart.AddChartAnnotation(_measuredDataEnd);

            _measuredDataRange.MinimumX = _measuredDataStart.Position = start;
            _measuredDataRange.MaximumX = _measuredDataEnd.Position = end;

            _measuredDataStartNum.SetValueSafely((decimal)start);
            _measuredDataEndNum.SetValueSafely((decimal)end);

            // Runs after the values are written so the new cap does not cut them; both boxes then
            // stop at the range end, e.g. an end of 12.5 s limits both boxes to 12.5.
            _measuredDataStartNum.Maximum = _measuredDataEndNum.Maximum = _measuredDataEndNum.Value;
        }

        /// <summary>
        /// Unlike measured data, empty arrays are rejected, and the range spans the first to last x
        /// whether or not y values are NaN.
        /// </summary>
        public void AddImportedData(string seriesName, double[] xValues, double[] yValues)
        {
            if (xValues == null)
            {
                throw new ArgumentNullException(nameof(xValues));
            }

            if (yValues == null)
            {
                throw new ArgumentNullException(nameof(yValues));
            }

            if (xValues.Length == 0)
            {
                throw new ArgumentException("The input arrays are empty!");
            }

            if (xValues.Length != yValues.Length)
            {
                throw new ArgumentException("xValues array length and yValues array length do not match!");
            }

            // Kept for FindNearestIndex when proceed converts the imported positions back into
            // indexes.
            _allXImportedData = xValues;

            Link?.RunBlocking(() =>
            {
                _importedDataChart.Clear();
                for (int i = 0; i < xValues.Length; i++)
                {
                    _importedDataChart.AddPoint(seriesName, xValues[i], yValues[i]);
                }

                if (xValues.Length != 0)
                {
                    AddImportedDataAnnotations(xValues[0], xValues[xValues.Length - 1]);
                }
                _importedDataChart.InvalidateChart();
            });
        }

        /// <summary>
        /// Mirrors AddMeasuredDataAnnotations for the imported chart, including capping both
        /// numeric boxes at the range end.
        /// </summary>
        private void AddImportedDataAnnotations(double start, double end)
        {
            _importedDataChart.AddChartAnnotation(_importedDataRange);
            _importedDataChart.AddChartAnnotation(_importedDataStart);
            _importedDataChart.AddChartAnnotation(_importedDataEnd);

            _importedDataRange.MinimumX = _importedDataStart.Position = start;
            _importedDataRange.MaximumX = _importedDataEnd.Position = end;

            _importedDataStartNum.SetValueSafely((decimal)start);
            _importedDataEndNum.SetValueSafely((decimal)end);

            _importedDataStartNum.Maximum = _importedDataEndNum.Maximum = _importedDataEndNum.Value;
        }

        /// <summary>
        /// double.MinValue and double.MaxValue mark an edge turned off by the import mode. Only
        /// real edges are copied into their boxes and lines, and lines for turned-off edges are
        /// hidden.
        /// </summary>
        private void AnnotationLine_RangeChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                bool isMeasuredStartValueValid = _measuredDataRange.MinimumX != double.MinValue;
                bool isMeasuredEndValueValid = _measuredDataRange.MaximumX != double.MaxValue;
                bool isImportedStartValueValid = _importedDataRange.MinimumX != double.MinValue;
                bool isImportedEndValueValid = _importedDataRange.MaximumX != double.MaxValue;

                if (isMeasuredStartValueValid)
                {
                    _measuredDataStartNum.SetValueSafely((decimal)_measuredDataRange.MinimumX);
                    _measuredDataStart.Position = _measuredDataRange.MinimumX;
                }
                if (isMeasuredEndValueValid)
                {
                    _measuredDataEndNum.SetValueSafely((decimal)_measuredDataRange.MaximumX);
                    _measuredDataEnd.Position = _measuredDataRange.MaximumX;
                }

                if (isImportedStartValueValid)
                {
                    _importedDataStartNum.SetValueSafely((decimal)_importedDataRange.MinimumX);
                    _importedDataStart.Position = _importedDataRange.MinimumX;
                }
                if (isImportedEndValueValid)
                {
                    _importedDataEndNum.SetValueSafely((decimal)_importedDataRange.MaximumX);
                    _importedDataEnd.Position = _importedDataRange.MaximumX;
                }

                _measuredDataStart.Visible = isMeasuredStartValueValid;
                _measuredDataEnd.Visible = isMeasuredEndValueValid;
                _importedDataStart.Visible = isImportedStartValueValid;
                _importedDataEnd.Visible = isImportedEndValueValid;
            });
        }

        /// <summary>
        /// Asks the presenter to show the data of the series chosen in the selector.
        /// </summary>
        private void GraphMerger_SeriesIndexSelectionChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                GraphDataSeriesIdentifier selectedSeriesId = (GraphDataSeriesIdentifier)_seriesSelectorCmb.SelectedItem;
                _presenter.Value.ShowGraphData(selectedSeriesId);
            });
        }

        /// <summary>
        /// StartAndEnd enables both edges, StartAndFrequency the start edge and frequency,
        /// EndAndFrequency the end edge and frequency; any other mode enables none. Both charts use
        /// the same edge flags.
        /// </summary>
        private void ImportModeCmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                MeasuredDataImportType mode = SelectedMode;

                bool isMeasuredDataStartEnabled = mode == MeasuredDataImportType.StartAndEnd || mode == MeasuredDataImportType.StartAndFrequency;
                bool isMeasuredDataEndEnabled = mode == MeasuredDataImportType.StartAndEnd || mode == MeasuredDataImportType.EndAndFrequency;
                bool isFramerateEnabled = mode == MeasuredDataImportType.StartAndFrequency || mode == MeasuredDataImportType.EndAndFrequency;

                _measuredDataRange.MinXDraggingEnabled = _importedDataRange.MinXDraggingEnabled = isMeasuredDataStartEnabled;
                _measuredDataRange.MaxXDraggingEnabled = _importedDataRange.MaxXDraggingEnabled = isMeasuredDataEndEnabled;

                // Snapping is switched off while edges are reset to the chart extents or to the
                // off markers, and switched back on afterwards; any earlier selection is
                // discarded.
                _measuredDataRange.Snap = false;
                _importedDataRange.Snap = false;

                _measuredDataRange.MinimumX =
                    isMeasuredDataStartEnabled ? _measuredDataChart.MinX() : double.MinValue;
                _measuredDataRange.MaximumX =
                    isMeasuredDataEndEnabled ? _measuredDataChart.MaxX() : double.MaxValue;

                _importedDataRange.MinimumX =
                    isMeasuredDataStartEnabled ? _importedDataChart.MinX() : double.MinValue;
                _importedDataRange.MaximumX =
                    isMeasuredDataEndEnabled ? _importedDataChart.MaxX() : double.MaxValue;

                _measuredDataRange.Snap = true;
                _importedDataRange.Snap = true;

                _importedDataStartNum.Visible = _measuredDataStartNum.Visible = isMeasuredDataStartEnabled;
                _importedDataEndNum.Visible = _measuredDataEndNum.Visible = isMeasuredDataEndEnabled;

                // The dash between the boxes only makes sense when both start and end are shown.
                _dash1Lbl.Visible = _dash2Lbl.Visible = mode == MeasuredDataImportType.StartAndEnd;

                _frequencyLbl.Visible = _frequencyNum.Visible = isFramerateEnabled;
            });
        }

        /// <summary>
        /// Builds the start and end x for each chart from the enabled edges. Min and Max make the
        /// result independent of which edge the user dragged past the other.
        /// </summary>
        private void ProceedBtn_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                double measuredStartIndex = 0;
                double measuredEndIndex = 0;
                double importedStartIndex = 0;
                double importedEndIndex = 0;

                MeasuredDataImportType mode = SelectedMode;

                if (mode == MeasuredDataImportType.StartAndEnd || mode == MeasuredDataImportType.StartAndFrequency)
                {
                    measuredStartIndex = Math.Min(_measuredDataRange.MinimumX, _measuredDataRange.MaximumX);
                    importedStartIndex = Math.Min(_importedDataRange.MinimumX, _importedDataRange.MaximumX);
                }

                if (mode == MeasuredDataImportType.StartAndEnd || mode == MeasuredDataImportType.EndAndFrequency)
                {
                    measuredEndIndex = Math.Max(_measuredDataRange.MinimumX, _measuredDataRange.MaximumX);
                    importedEndIndex = Math.Max(_importedDataRange.MinimumX, _importedDataRange.MaximumX);
                }

                // Frequency is imported indexes per measured second. The span in seconds is the
                // smaller of the room left in each chart. Example: measured start 2 of max 10
                // gives 8 s, imported start 100 of max 1099 at 1000 gives 0.999 s; ends become
                // 2.999 s and index 1099.
                if (mode == MeasuredDataImportType.StartAndFrequency)
                {
                    double frequency = SelectedFrequency;
                    double subRange = Math.Min(_measuredDataChart.MaxX() - measuredStartIndex, (_importedDataChart.MaxX() - importedStartIndex) * (1 / frequency));
                    measuredEndIndex = measuredStartIndex + subRange;
                    importedEndIndex = importedStartIndex + subRange * frequency;
                }

                // Mirror of the start mode, measuring the available room backwards from each end
                // toward the chart minimum.
                if (mode == MeasuredDataImportType.EndAndFrequency)
                {
                    double frequency = SelectedFrequency;
                    double subRange = Math.Min(measuredEndIndex - _measuredDataChart.MinX(), (importedEndIndex - _importedDataChart.MinX()) * (1 / frequency));
                    measuredStartIndex = measuredEndIndex - subRange;
                    importedStartIndex = importedEndIndex - subRange * frequency;
                }

                // With no measured points there is nothing to map, so the dialog stays open
                // without a result.
                if (_allXMeasuredData.Length == 0)
                {
                    return;
                }
                int measuredStart = FindNearestIndex(_allXMeasuredData, measuredStartIndex);
                int measuredEnd = FindNearestIndex(_allXMeasuredData, measuredEndIndex);

                // If the presenter rejects the indexes, the handler returns and the dialog stays
                // open for another attempt.
                bool indexesAreInRange = _presenter.Value.CheckReferenceIndexInRange(measuredStart, measuredEnd);
                if (!indexesAreInRange)
                {
                    return;
                }

                MeasuredDataImportParams data = new MeasuredDataImportParams
                {
                    MeasuredDataStartIndex = measuredStart,
                    MeasuredDataEndIndex = measuredEnd,
                    ImportedDataStartIndex = FindNearestIndex(_allXImportedData, importedStartIndex),
                    ImportedDataEndIndex = FindNearestIndex(_allXImportedData, importedEndIndex),
                };

                // ModalData is set first because assigning DialogResult on a modal form closes it
                // and ShowModal returns straight away.
                ModalData = data;
                DialogResult = DialogResult.OK;
            });
        }

        /// <summary>
        /// Linear scan for the value closest to searchedValue. Ties go to the later element, since
        /// the comparison is strict, and IndexOf then returns the first position holding that
        /// value. Example: [0, 1, 2] with 1.5 returns 2. An empty list makes Aggregate throw.
        /// </summary>
        private static int FindNearestIndex(IList<double> valueList, double searchedValue)
        {
            double closest = valueList.Aggregate((a, b) => Math.Abs(a - searchedValue) < Math.Abs(b - searchedValue) ? a : b);
            return valueList.IndexOf(closest);
        }

        /// <summary>
        /// Escape closes the dialog, which a modal form reports as Cancel; returning true marks the
        /// key as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
