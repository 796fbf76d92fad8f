/*
 * Shows FFT results for a chosen graph series and lets the user limit the analysis to a contiguous
 * run of frames picked with a range slider and a size box. The presenter comes lazily from the
 * factory in Reinitialize. Methods the presenter calls go through Link.RunBlocking, and UI events
 * go through Link.RunEventHandler. PerformFft is the central refresh: it clears graphs and
 * canvases, asks the presenter to compute and show data, then refreshes canvases and finalizes
 * graphs. Slider, checkbox, size and settings changes all end in PerformFft, sometimes followed by
 * Campbell or signal-info recomputation.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Vibrography;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using Lazy = System.Lazy<EvraRen.Presenter.Windows.VibrographyPresenter>;

namespace EvraRen.UI.Windows
{
    public partial class VibrographyTool : Form, IVibrographyToolView
    {
        /// <summary>
        /// Stays null until Reinitialize runs, so any handler that reads _presenter.Value before
        /// then would throw a NullReferenceException.
        /// </summary>
        private Lazy _presenter;
        /// <summary>
        /// Last size applied by ChangeSubsetSize. It starts at 0, so the first call goes through
        /// unless the requested size is also 0.
        /// </summary>
        private int _currentSize;
        /// <summary>
        /// Created on first read of CursorManager and reused afterwards.
        /// </summary>
        private ICursorManager _cursorManager;

        public VibrographyTool()
        {
            InitializeComponent();
            // In the designer the method stops here, so no handlers are wired and the window is
            // not maximized.
            if (FormExtensions.IsInDesignMode()) return;

            _vibrographyGraphs.SeriesIndexSelectionChanged += VibrographyGraphs_SeriesIndexSelectionChanged;
            _vibrographyGraphs.FrequencyPickerValueChanged += VibrographyGraphs_FrequencyPickerValueChanged;
            _vibrographyGraphs.PowerAndEnergyDataRequested += VibrographyGraphs_PowerAndEnergyDataRequested;
            _vibrographyGraphs.OctaveAnalysisDataRequested += VibrographyGraphs_OctaveAnalysisDataRequested;
            _vibrographyGraphs.CampbellDiagramDataRequested += VibrographyGraphs_CampbellDiagramDataRequested;
            _vibrographyGraphs.SignalInfoDataRequested += VibrographyGraphs_SignalInfoDataRequested;
            _vibrographyGraphs.DataExportRequested += VibrographyGraphs_DataExportRequested;
            _vibrographyGraphs.SubsetSweepExportRequested += VibrographyGraphs_SubsetSweepExportRequested;
            _subsetChb.CheckedChanged += SubsetChb_CheckedChanged;
            // Dragging only updates the tooltip. The FFT runs on key-up or mouse-up, so it is not
            // recomputed for every intermediate slider step.
            _subsetRangeSlider.ValueChanged += (s, e) => Link.RunEventHandler(UpdateSubsetTooltip);
            _subsetRangeSlider.ValueChangedOnKeyUp += (s, e) => Link.RunEventHandler(PerformFft);
            _subsetRangeSlider.ValueChangedOnMouseUp += (s, e) => Link.RunEventHandler(PerformFft);
            // LostFocus, Leave and Return can all fire for one edit. The repeats return early
            // through the _currentSize check in ChangeSubsetSize.
            _subsetSizeNum.LostFocus += (s, e) => Link.RunEventHandler(() => ChangeSubsetSize(SubsetSize));
            _subsetSizeNum.Leave += (sender, e) => Link.RunEventHandler(() => ChangeSubsetSize(SubsetSize));
            _subsetSizeNum.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                    Link.RunEventHandler(() => ChangeSubsetSize(SubsetSize));
            };
            _displayOdsBtn.Click += DisplayOds_Click;
            _settingsBtn.Click += Settings_Click;
            _splitContainer.MouseDown += SplitContainer_MouseDown;
            _splitContainer.MouseUp += SplitContainer_MouseUp;
            _splitContainer.MouseMove += SplitContainer_MouseMove;
            ColorSetupFactory.SetFormColorSettings(this);
            WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// The dialog result is converted to EnhancedDialogResult by its numeric value.
        /// </summary>
        public EnhancedDialogResult ShowModal() => (EnhancedDialogResult)ShowDialog();

        #region IView properties

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new EvraRen.UI.Base.CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        #endregion

        #region IView interface

        public void Reinitialize(IPresenterFactory factory)
        {
            // Reuses a presenter the factory already holds and creates one only when GetPresenter
            // returns null.
            _presenter = factory.GetPresenter<VibrographyPresenter>() ?? factory.CreatePresenter<VibrographyPresenter>();
        }

        public void ReleaseResources()
        {
        }

        /// <summary>
        /// The cast drops any fractional part of the numeric box's decimal value.
        /// </summary>
        public int SubsetSize => (int)_subsetSizeNum.Value;

        /// <summary>
        /// Because of Link?. the call does nothing when Link is null; this holds for every
        /// RunBlocking method below.
        /// </summary>
        public void SetGraphParameters(GraphParameters parameters, double lowestDecibelValue) => Link?.RunBlocking(() =>
        {
            _vibrographyGraphs.HighQualityPointCount = parameters.HighQualityPointCount;
            _vibrographyGraphs.LineThickness = parameters.LineThickness;
            _vibrographyGraphs.GraphScaleNumberOfDecimalPlaces = parameters.NumberOfDecimalPlacesInScale;
            _vibrographyGraphs.UseExactNumberOfDecimalPlaces = parameters.UseExactNumberOfDecimalPlacesInScale;
            _vibrographyGraphs.UseSuperExponentialFormat = parameters.UseSuperExponentialFormat;
            _vibrographyGraphs.LowestDecibelValue = lowestDecibelValue;
        });

        public void AddGraphSeriesSelectorItems(GraphDataUnitBase[] dataUnits) => Link?.RunBlocking(() =>
        {
            dataUnits.ForEach(item => _vibrographyGraphs.AddSeriesSelectorItem(item));
        });

        public void SelectFirstGraphSeriesIfNotSelected() => Link?.RunBlocking(() =>
        {
            _vibrographyGraphs.SelectFirstGraphSeriesIfNotSelected();
            UpdateGraphSeriesSelections();
        });

        /// <summary>
        /// Empty results skip plotting but still reach AdjustFrequencyPicker with dataOk false and
        /// disable the ODS button. Power/energy and octave spectra are recomputed only when those
        /// views are active, so they match the new FFT.
        /// </summary>
        public void AddVibrographyData(FftResults data) => Link?.RunBlocking(() =>
        {
            bool dataOk = !data.IsEmpty;
            if (dataOk)
            {
                _vibrographyGraphs.SetDataPoints(VibrographyGraphType.AmplitudeValues, _vibrographyGraphs.ActiveSeriesName, data.FrequencySequence, data.AmplitudeSequence, false);
                _vibrographyGraphs.SetDataPoints(VibrographyGraphType.PhaseValues, _vibrographyGraphs.ActiveSeriesName, data.FrequencySequence, data.PhaseSequence, false);
                if (_vibrographyGraphs.IsPowerAndEnergyDataRequested)
                {
                    _presenter.Value.ComputeSpectrumAndShowGraphData(SpectrumType.SpectralDensity);
                }
                if (_vibrographyGraphs.IsOctaveAnalysisEnabled)
                {
                    _presenter.Value.ComputeSpectrumAndShowGraphData(SpectrumType.OctaveBandsSpectrum);
                }
            }
            _vibrographyGraphs.AdjustFrequencyPicker(dataOk, data.FrequencyMin, data.FrequencyMax, data.FrequencyStep);
            _displayOdsBtn.Enabled = dataOk;
        });

        public void AddVibrographyData(SpectralResults data, bool isOctaveBandsSpectrum) => Link?.RunBlocking(() =>
        {
            // Only octave results replace the amplitude curve; the power and energy curves are set
            // for both kinds of spectrum.
            if (data is OctaveAnalysisResults oadata)
            {
                _vibrographyGraphs.SetDataPoints(VibrographyGraphType.AmplitudeValues, _vibrographyGraphs.ActiveSeriesName, data.FrequencySequence, oadata.AmplitudeSequence, isOctaveBandsSpectrum);
            }
            _vibrographyGraphs.SetDataPoints(VibrographyGraphType.PowerValues, _vibrographyGraphs.ActiveSeriesName, data.FrequencySequence, data.PowerSequence, isOctaveBandsSpectrum);
            _vibrographyGraphs.SetDataPoints(VibrographyGraphType.EnergyValues, _vibrographyGraphs.ActiveSeriesName, data.FrequencySequence, data.EnergySequence, isOctaveBandsSpectrum);
        });

        /// <summary>
        /// Only the phase curve is replaced, and the amplitude curve is left as it is before the
        /// shown values are refreshed.
        /// </summary>
        public void UpdateVibrographyData(FftResults data) => Link?.RunBlocking(() =>
        {
            _vibrographyGraphs.SetDataPoints(VibrographyGraphType.PhaseValues, _vibrographyGraphs.ActiveSeriesName, data.FrequencySequence, data.PhaseSequence, false);
            _vibrographyGraphs.RefreshShownValues();
        });

        public void RefreshSubsetSelection(int frameOrBatchCount, int subRangeStart, bool subRangeBackwards) => Link?.RunBlocking(() =>
        {
            // This is the span (RangeEnd minus RangeStart), one less than the frame count. With
            // 100 frames: max(11, 4) - 1 = 10, so 11 frames. With 20 frames: max(3, 4) - 1 = 3, so
            // 4 frames.
            int initialSubsetSize = Math.Max(frameOrBatchCount / 10 + 1, 4) - 1;

            _subsetRangeSlider.Max = frameOrBatchCount - 1;
            // Backwards anchors the range to end near subRangeStart, clamped at 0; for example,
            // subRangeStart 5 and span 10 give 0..10. Forward starts the range at subRangeStart,
            // clamped at Max; for example, Max 99, subRangeStart 95 and span 10 give 89..99.
            if (subRangeBackwards)
            {
                _subsetRangeSlider.RangeStart = Math.Max(subRangeStart - initialSubsetSize, 0);
                _subsetRangeSlider.RangeEnd = _subsetRangeSlider.RangeStart + initialSubsetSize;
            }
            else
            {
                _subsetRangeSlider.RangeEnd = Math.Min(subRangeStart + initialSubsetSize, _subsetRangeSlider.Max);
                _subsetRangeSlider.RangeStart = _subsetRangeSlider.RangeEnd - initialSubsetSize;
            }
            // The thumb goes to the middle of the range, for example 89 + 10 / 2 = 94.
            _subsetRangeSlider.Value = _subsetRangeSlider.RangeStart + initialSubsetSize / 2;

            // The maximum equals the frame count, which is slider Max + 1, so a subset may cover
            // every frame. The size box shows the frame count, span + 1.
            _subsetSizeNum.Maximum = frameOrBatchCount;
            _subsetSizeNum.SetValueSafely(initialSubsetSize + 1);
        });

        public void DisplaySignalInfo(SignalInfoResults info, bool areAverages) => Link?.RunBlocking(() =>
        {
            _vibrographyGraphs.DisplaySignalInfo(info.Minimum, info.Maximum, info.Peak, info.PeakToPeak, info.RootMeanSquare, info.CrestFactor, areAverages);
        });

        /// <summary>
        /// Unlike the other view methods this is not wrapped in Link and runs on the calling
        /// thread.
        /// </summary>
        public void DisableSubsetAnalysis()
        {
            SetSubsetSelectionEnabled(false);
            _vibrographyGraphs.SubsetAnalysisEnabled(false);
        }

        #endregion

        /// <summary>
        /// The chained assignment gives the slider and the size box the same enabled state.
        /// </summary>
        private void SetSubsetSelectionEnabled(bool value) => _subsetRangeSlider.Enabled = _subsetSizeNum.Enabled = value;

        /// <summary>
        /// Subset bounds go to the presenter as RangeStart and RangeEnd + 1 (range 89..99 becomes
        /// 89, 100), or 0 and 0 when the subset is off. If the presenter reports failure without a
        /// subset, the checkbox is disabled and the frequency picker is reset to no data. Canvases
        /// and graphs are refreshed in either case.
        /// </summary>
        private void PerformFft()
        {
            _vibrographyGraphs.ClearGraphsAndStoredValues();
            _vibrographyGraphs.ClearSignalInfo();
            _vibrographyCanvases.HideEverything();
            bool subsetSelected = _subsetChb.Checked;
            if (!_presenter.Value.PerformFftAndShowData(_vibrographyGraphs.SelectedGraphDataUnit,
                                                        subsetSelected ? _subsetRangeSlider.RangeStart : 0,
                                                        subsetSelected ? (_subsetRangeSlider.RangeEnd + 1) : 0))
            {
                if (!subsetSelected)
                {
                    _subsetChb.Enabled = false;
                }
                _vibrographyGraphs.AdjustFrequencyPicker(false, 0, 0, 0);
            }
            _vibrographyCanvases.RefreshCanvases();
            _vibrographyGraphs.FinalizeGraphs();
        }

        /// <summary>
        /// Line one shows the computation times of the first and last frames of the range. Line two
        /// shows their excitation frequencies, each added only when that frame's SyncBoxData is a
        /// SyncBoxData with a frequency, so a missing start leaves just " - x Hz".
        /// </summary>
        private void UpdateSubsetTooltip()
        {
            MeasuredData measuredDataStart = _presenter.Value.GetFrameMeasuredData(_subsetRangeSlider.RangeStart);
            MeasuredData measuredDataEnd = _presenter.Value.GetFrameMeasuredData(_subsetRangeSlider.RangeEnd);
            string computationTimestampSecondsTimestampStart = measuredDataStart.ComputationTimestampSeconds.ToStringInUi() + " s";
            string computationTimestampSecondsTimestampEnd = " - " + measuredDataEnd.ComputationTimestampSeconds.ToStringInUi() + " s";
            string excitationFrequencyHzStart = "";
            string excitationFrequencyHzEnd = "";
            if (measuredDataStart.SyncBoxData is SyncBoxData syncData1 && syncData1.ExcitationFrequencyHz != null)
            {
                excitationFrequencyHzStart = syncData1.ExcitationFrequencyHz.Value.ToStringInUi() + " Hz";
            }
            if (measuredDataEnd.SyncBoxData is SyncBoxData syncData2 && syncData2.ExcitationFrequencyHz != null)
            {
                excitationFrequencyHzEnd = " - " + syncData2.ExcitationFrequencyHz.Value.ToStringInUi() + " Hz";
            }
            _toolTip.SetToolTip(_subsetRangeSlider, computationTimestampSecondsTimestampStart +
                                                    computationTimestampSecondsTimestampEnd + Environment.NewLine +
                                                    excitationFrequencyHzStart +
                                                    excitationFrequencyHzEnd);
        }

        /// <summary>
        /// A new series starts without a subset. The checkbox is unchecked and enabled again,
        /// slider and size are disabled, and the presenter's subset values are reset before the
        /// full-signal FFT runs.
        /// </summary>
        private void UpdateGraphSeriesSelections()
        {
            _subsetChb.Checked = false;
            _subsetChb.Enabled = true;
            SetSubsetSelectionEnabled(false);
            _presenter.Value.ResetFftSubsetValues();
            PerformFft();
        }

        private void VibrographyGraphs_SeriesIndexSelectionChanged(object sender, EventArgs e) => Link.RunEventHandler(() =>
        {
            UpdateGraphSeriesSelections();
        });

        /// <summary>
        /// Shows the data at the picked frequency index on the canvases, in the selected unit's
        /// physical unit.
        /// </summary>
        private void VibrographyGraphs_FrequencyPickerValueChanged(object sender, EventArgs e) => Link.RunEventHandler(() =>
        {
            _presenter.Value.DisplayVibrographyDataOnCanvases(_vibrographyGraphs.FrequencyIndex, _vibrographyGraphs.SelectedGraphDataUnit.PhysicalUnit);
            _vibrographyCanvases.RefreshCanvases();
        });

        private void VibrographyGraphs_PowerAndEnergyDataRequested(object sender, EventArgs e) => SpectralDataRequested(SpectrumType.SpectralDensity);
        private void VibrographyGraphs_OctaveAnalysisDataRequested(object sender, EventArgs e) => SpectralDataRequested(SpectrumType.OctaveBandsSpectrum);

        /// <summary>
        /// Shared by the power/energy and octave requests. The graphs are finalized before the
        /// shown values are refreshed.
        /// </summary>
        private void SpectralDataRequested(SpectrumType type) => Link.RunEventHandler(() =>
        {
            _presenter.Value.ComputeSpectrumAndShowGraphData(type);
            _vibrographyGraphs.FinalizeGraphs();
            _vibrographyGraphs.RefreshShownValues();
        });

        /// <summary>
        /// Subsets are analysed for the selected unit before the Campbell diagram data is shown.
        /// </summary>
        private void VibrographyGraphs_CampbellDiagramDataRequested(object sender, EventArgs e) => Link.RunEventHandler(() =>
        {
            GraphDataUnitBase dataUnit = _vibrographyGraphs.SelectedGraphDataUnit;
            _presenter.Value.AnalyseSubsets(dataUnit);
            _presenter.Value.ShowCampbelDiagramData(dataUnit);
        });

        /// <summary>
        /// Does nothing unless the subset checkbox is checked. Subset analysis runs before the
        /// signal info is shown.
        /// </summary>
        private void CalcSignalInfoData()
        {
            if (_subsetChb.Checked)
            {
                GraphDataUnitBase dataUnit = _vibrographyGraphs.SelectedGraphDataUnit;
                _presenter.Value.AnalyseSubsets(dataUnit);
                _presenter.Value.ShowSignalInfoData(dataUnit);
            }
        }

        private void VibrographyGraphs_SignalInfoDataRequested(object sender, EventArgs e) => Link.RunEventHandler(() => CalcSignalInfoData());

        private void VibrographyGraphs_DataExportRequested(object sender, EventArgs e) => Link.RunEventHandler(() =>
        {
            // When the non-trial license check fails, the method returns before the file dialog
            // opens.
            if (!_presenter.Value.CheckNonTrialLicense()) return;
            if (_exportFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _presenter.Value.ExportData(_vibrographyGraphs.SelectedGraphDataUnit, _exportFileDialog.FileName);
            }
        });

        private void VibrographyGraphs_SubsetSweepExportRequested(object sender, EventArgs e) => Link.RunEventHandler(() =>
        {
            if (_exportFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _presenter.Value.ExportSubsetSweep(_vibrographyGraphs.SelectedGraphDataUnit, _exportFileDialog.FileName);
            }
        });

        /// <summary>
        /// Turning the subset on enables slider and size and fills the tooltip. In both directions
        /// the graphs are told, the FFT reruns, and signal info is recomputed (which only acts
        /// while checked).
        /// </summary>
        private void SubsetChb_CheckedChanged(object sender, EventArgs e) => Link.RunEventHandler(() =>
        {
            SetSubsetSelectionEnabled(_subsetChb.Checked);
            if (_subsetChb.Checked)
            {
                UpdateSubsetTooltip();
            }
            _vibrographyGraphs.SubsetAnalysisEnabled(_subsetChb.Checked);
            PerformFft();
            CalcSignalInfoData();
        });

        /// <summary>
        /// Centres a range of newSize frames on the slider thumb, with the extra frame of an even
        /// size after it. Size 6 at Value 50: start 48, end 53. At Value 1: start -1, offset 1,
        /// range 0..5, Value 2. At Value 98 with Max 99: end 101, offset -2, range 94..99, Value
        /// 96. If both ends overflow, the end-side offset wins.
        /// </summary>
        private void ChangeSubsetSize(int newSize)
        {
            if (_currentSize == newSize) return;

            _currentSize = newSize;
            int halfRange1 = newSize - 1;
            int oldRangeStart = _subsetRangeSlider.Value - (halfRange1 / 2);
            int oldRangeEnd = _subsetRangeSlider.Value + (halfRange1 / 2) + (halfRange1 % 2);
            int offset = 0;
            if (oldRangeStart < _subsetRangeSlider.Min)
            {
                offset = _subsetRangeSlider.Min - oldRangeStart;
            }
            if (oldRangeEnd > _subsetRangeSlider.Max)
            {
                offset = _subsetRangeSlider.Max - oldRangeEnd;
            }
            _subsetRangeSlider.RangeStart = oldRangeStart + offset;
            _subsetRangeSlider.RangeEnd = oldRangeEnd + offset;
            _subsetRangeSlider.Value += offset;
            UpdateSubsetTooltip();
            PerformFft();
            GraphDataUnitBase dataUnit = _vibrographyGraphs.SelectedGraphDataUnit;
            // Subset values are reset after the FFT. Campbell data and signal info are rebuilt
            // only when their views asked for them.
            _presenter.Value.ResetFftSubsetValues();
            if (_vibrographyGraphs.IsCampbellDataRequested)
            {
                _presenter.Value.AnalyseSubsets(dataUnit);
                _presenter.Value.ShowCampbelDiagramData(dataUnit);
            }
            if (_vibrographyGraphs.IsSignalInfoDataRequested)
            {
                CalcSignalInfoData();
            }
        }

        /// <summary>
        /// Passes the current picked frequency and its index along with the selected unit.
        /// </summary>
        private void DisplayOds_Click(object sender, EventArgs e) => Link.RunEventHandler(() =>
            _presenter.Value.DisplayOdsIfAble(_vibrographyGraphs.SelectedGraphDataUnit, _vibrographyGraphs.Frequency, _vibrographyGraphs.FrequencyIndex));

        private void Settings_Click(object sender, EventArgs e) => Link.RunEventHandler(() =>
        {
            // The FFT reruns only when ModifySettings returns true and a series is active (index
            // not -1).
            if (_presenter.Value.ModifySettings() && _vibrographyGraphs.ActiveSeriesIndex != -1)
            {
                PerformFft();
            }
        });

        /// <summary>
        /// Escape closes the form from any focused control, and returning true marks the key as
        /// handled.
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

        /// <summary>
        /// Fixing the splitter turns off its built-in dragging while the button is down; MouseMove
        /// then moves it by hand and MouseUp releases it.
        /// </summary>
        private void SplitContainer_MouseDown(object sender, MouseEventArgs e)
        {
            ((SplitContainer)sender).IsSplitterFixed = true;
        }

        private void SplitContainer_MouseUp(object sender, MouseEventArgs e)
        {
            ((SplitContainer)sender).IsSplitterFixed = false;
        }

        /// <summary>
        /// The splitter follows the pointer only while it is fixed and the left button is held, and
        /// only for coordinates strictly inside the container. Any other button releases the fix.
        /// Refresh redraws at once during the drag.
        /// </summary>
        private void SplitContainer_MouseMove(object sender, MouseEventArgs e)
        {
            if (((SplitContainer)sender).IsSplitterFixed)
            {
                if (e.Button.Equals(MouseButtons.Left))
                {
                    if (((SplitContainer)sender).Orientation.Equals(Orientation.Vertical))
                    {
                        if (e.X > 0 && e.X < ((SplitContainer)sender).Width)
                        {
                            ((SplitContainer)sender).SplitterDistance = e.X;
                            ((SplitContainer)sender).Refresh();
                        }
                    }
                    else
                    {
                        if (e.Y > 0 && e.Y < ((SplitContainer)sender).Height)
                        {
                            ((SplitContainer)sender).SplitterDistance = e.Y;
                            ((SplitContainer)sender).Refresh();
                        }
                    }
                }
                else
                {
                    ((SplitContainer)sender).IsSplitterFixed = false;
                }
            }
        }
    }
}
