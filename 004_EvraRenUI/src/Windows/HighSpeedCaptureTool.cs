/*
 * Configures a high-speed recording (frame rate, sequence length in frames or milliseconds,
 * pre-trigger share), arms and triggers it, then lets the user browse recorded frames on an OpenGL
 * canvas and choose per-camera frame ranges to download. UI events are wrapped in
 * Link.RunEventHandler and forwarded to a lazily created presenter. The presenter pushes values
 * back through properties such as Fps, MaxRecordedFrames and CameraCount, and calls
 * NotifyRecordingFinished and DisplayFrame. Reinitialize must run before any handler touches
 * _presenter, and CameraCount must be set before _frameRanges is used, because its setter
 * allocates that array.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DLib.ImageSettings;
using OpenGLCanvas2DProps.Overlays;
using OpenGLCanvasBase;
using OpenGLCanvasBase.Colors;

namespace EvraRen.UI.Windows
{
    public partial class HighSpeedCaptureTool : Form, IHighSpeedCaptureToolView
    {
        public HighSpeedCaptureTool()
        {
            InitializeComponent();

            // In design mode the method returns here, so the designer never reads settings,
            // initialises OpenGL or registers handlers.
            if (FormExtensions.IsInDesignMode())
                return;

            Icon = RegistrationManager.Instance.CurrentMapper.MainWindowIcon;

            // Initialize step size combobox
            _stepSizeCmb.SelectedIndex = 0;

            // Initialize pre-trigger length combobox
            _preTriggerLengthCmb.DataSource = Enum.GetValues(typeof(PretriggerLengthPercentage));

            // Initialize sequence length unit combobox
            _sequenceLengthUnitCmb.DataSource = Enum.GetValues(typeof(SequenceLengthUnit));
            // Binding DataSource selects the first enum value; it is stored so the unit-change
            // handler can tell a real unit switch from a repeated selection.
            _currentLengthUnit = (SequenceLengthUnit)_sequenceLengthUnitCmb.SelectedItem;

            var settings = SettingsLocator.Instance.GetSettings<SystemSettings>();

            // The GL context is created before the overlay, because the overlay is built on this
            // canvas.
            _glCanvas.InitGL(settings.DebuggingParameters.UseOpenGlDebugContext);
            // With auto refresh off, the canvas redraws only when DisplayFrame calls
            // RefreshWindow.
            _glCanvas.AutoRefresh = false;

            _imageOverlay = new ImageOverlay(_glCanvas, false)
            {
                PseudoColorsTexture = OpenGLCanvasHelper.GetPseudoColorsTexture(),
            };

            _glCanvas.RegisterOverlay(_imageOverlay);

            // Handlers are attached after the comboboxes are filled, so the initial selections
            // made above reach no handler while _presenter is still unset.
            RegisterUiEvents();

            // Range and download controls stay disabled until NotifyRecordingFinished reports
            // recorded frames.
            SetDownloadControlsEnabled(false);

            // sets colors to all controls based on ColorSetupFactory
            ColorSetupFactory.SetFormColorSettings(this);
        }

        public EnhancedDialogResult ShowModal()
        {
            // The cast keeps the numeric value of the WinForms DialogResult.
            return (EnhancedDialogResult)ShowDialog();
        }

        public bool CanClose()
        {
            // Closing is allowed without asking once frames were downloaded or when no recording
            // exists; otherwise it is allowed only if the user answers Yes to the warning.
            return
                   _framesDownloaded
                   || !_framesExposed
                   || MessageBox.Show(
                       UiStrings.framesExposedWarningStr,
                       UIBaseResources.warningStr,
                       MessageBoxButtons.YesNo,
                       MessageBoxIcon.Warning
                   ) == DialogResult.Yes;
        }

        private void RegisterUiEvents()
        {
            FormClosing += (s, e) => Link.RunEventHandler(() =>
            {
                // Forces OK after a download so ShowModal reports success even when the user
                // leaves through the close button, whose DialogResult is Cancel.
                if (_framesDownloaded)
                    DialogResult = DialogResult.OK;
            });

            _fpsNum.ValueChanged += (s, e) => Link.RunEventHandler(() => _presenter.Value.Fps = _fpsNum.Value);

            _setShadingBtn.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.SetShading());

            _sequenceLengthUnitCmb.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
            {
                // The bound items are SequenceLengthUnit values, so the cast matches the
                // DataSource set in the constructor.
                var selectedUnit = (SequenceLengthUnit)_sequenceLengthUnitCmb.SelectedItem;

                if (_currentLengthUnit == selectedUnit)
                    return;

                _currentLengthUnit = selectedUnit;

                // _currentLengthUnit already holds the new unit here, so the ms branch converts an
                // old frame count and vice versa; e.g. 500 frames at 1000 fps becomes 500 ms.
                decimal newSequenceLength = IsSequenceLengthInMs
                    ? (decimal)ConvertFramesToMs((int)_sequenceLengthNum.Value)
                    : (decimal)ConvertMsToFrames((double)_sequenceLengthNum.Value);

                // The maximum is expressed in the new unit, e.g. 2000 recordable frames at 1000
                // fps gives 2000 ms.
                decimal maxSequenceLength = IsSequenceLengthInMs ? (decimal)ConvertFramesToMs(MaxRecordedFrames) : MaxRecordedFrames;

                _sequenceLengthNum.DecimalPlaces = IsSequenceLengthInMs ? 2 : 0;
                // Maximum is updated before Value so the converted value is not checked against
                // the old unit's limit.
                _sequenceLengthNum.Maximum = maxSequenceLength;
                // Clamps the converted length into the range from 1 to the new maximum.
                _sequenceLengthNum.Value = Math.Max(Math.Min(newSequenceLength, maxSequenceLength), decimal.One);
            });

            _readyChb.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                if (_readyChb.Checked)
                {
                    // Arming a new recording discards frames that were recorded but not
                    // downloaded, so the user must confirm first.
                    if (!_framesExposed
                        ||
                        _framesExposed && MessageBox.Show(
                            UiStrings.framesExposedWarningStr,
                            UIBaseResources.warningStr,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Warning
                        ) == DialogResult.Yes)
                    {
                        // The previous recording counts as gone from here until the next
                        // NotifyRecordingFinished.
                        _framesExposed = false;

                        SetSettingsControlsEnabled(false);
                        SetDownloadControlsEnabled(false);
                        _triggerChb.Enabled = true;
                        // Closing is blocked while armed by disabling the close button.
                        VetoWindowClose = true;

                        var preTriggerLengthPercentage = (PretriggerLengthPercentage)_preTriggerLengthCmb.SelectedItem;
                        // The enum's numeric value is used as a percentage with integer division;
                        // e.g. 1000 frames and a value of 25 give 250 pre-trigger frames.
                        int preTriggerSequenceLength = SequenceLengthInFrames * (int)preTriggerLengthPercentage / 100;

                        _presenter.Value.ReadyRecording(SequenceLengthInFrames, preTriggerSequenceLength);
                    }
                    else Link?.RunBlocking(() => _readyChb.Checked = false);
                }
                else
                {
                    // Unchecked means stop: settings become editable again, the trigger is
                    // disabled and closing is allowed before the presenter cancels.
                    SetSettingsControlsEnabled(true);
                    _triggerChb.Enabled = false;
                    _triggeredLbl.Visible = false;
                    VetoWindowClose = false;

                    _presenter.Value.CancelRecording();
                }

                // The checkbox caption toggles between its start and stop text.
                _readyChb.Text = _readyChb.Checked ? UiStrings.stopButtonText : UiStrings.readyButtonText;
            });

            _triggerChb.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                // Only the change to checked triggers; unchecking is done by
                // NotifyRecordingFinished and needs no action here.
                if (!_triggerChb.Checked)
                    return;

                _triggerChb.Checked = true;
                _triggeredLbl.Visible = true;

                _presenter.Value.TriggerRecording();
            });

            // Frames are fetched only when the mouse is released or a key moves the slider, not on
            // every step while dragging.
            _rangeSlider.ValueChangedOnMouseUp += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.RetrieveFrame(_rangeSlider.Value, SelectedCameraIndex);
            });
            _rangeSlider.ValueChangedOnKeyPressed += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.RetrieveFrame(_rangeSlider.Value, SelectedCameraIndex);
            });

            // Range edits run through RangeSlider_RangeChanged, which keeps the per-camera ranges
            // consistent.
            _rangeSlider.RangeChanged += RangeSlider_RangeChanged;

            // Selecting the slider on hover sends keyboard input to it, which then reaches
            // ValueChangedOnKeyPressed.
            _rangeSlider.MouseEnter += (s, e) => Link.RunEventHandler(_rangeSlider.Select);

            _setAsBeginBtn.Click += (s, e) => Link.RunEventHandler(() => _rangeSlider.RangeStart = _rangeSlider.Value);

            _setAsEndBtn.Click += (s, e) => Link.RunEventHandler(() => _rangeSlider.RangeEnd = _rangeSlider.Value);

            _seekToBeginBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                // A frame is requested only when the position actually changes.
                if (_rangeSlider.Value != _rangeSlider.RangeStart)
                {
                    _rangeSlider.Value = _rangeSlider.RangeStart;
                    _presenter.Value.RetrieveFrame(_rangeSlider.Value, SelectedCameraIndex);
                }
            });

            _seekToEndBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                if (_rangeSlider.Value != _rangeSlider.RangeEnd)
                {
                    _rangeSlider.Value = _rangeSlider.RangeEnd;
                    _presenter.Value.RetrieveFrame(_rangeSlider.Value, SelectedCameraIndex);
                }
            });

            _stepBackwardsBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                if (_rangeSlider.Value > _rangeSlider.Min)
                {
                    // Clamped to Min; e.g. value 3 with step 5 and Min 0 moves to 0.
                    _rangeSlider.Value = Math.Max(_rangeSlider.Value - StepSize, _rangeSlider.Min);
                    _presenter.Value.RetrieveFrame(_rangeSlider.Value, SelectedCameraIndex);
                }
            });

            _stepForwardsBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                if (_rangeSlider.Value < _rangeSlider.Max)
                {
                    // Clamped to Max in the same way as the backward step.
                    _rangeSlider.Value = Math.Min(_rangeSlider.Value + StepSize, _rangeSlider.Max);
                    _presenter.Value.RetrieveFrame(_rangeSlider.Value, SelectedCameraIndex);
                }
            });

            _stepSizeCmb.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
            {
                // Keeps the slider's own step size equal to the combobox choice.
                _rangeSlider.StepSize = StepSize;
            });

            _downloadBtn.Click += (s, e) => Link.RunEventHandler(() =>
            {
                // Downloading replaces data in the project storage, so a non-empty storage needs
                // confirmation; answering No cancels.
                if (!_presenter.Value.IsProjectStorageEmpty
                    && MessageBox.Show(
                        UiStrings.highSpeedErasesDataWarningStr,
                        UIBaseResources.warningStr,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning
                    ) == DialogResult.No)
                    return;

                var result = _presenter.Value.DownloadFrames(_frameRanges);
                // DuplicateName also counts as downloaded, so a later close needs no warning and
                // returns OK, but only Ok closes the window at once.
                _framesDownloaded |= result == EnhancedDialogResult.Ok
                                     || result == EnhancedDialogResult.DuplicateName;

                if (result == EnhancedDialogResult.Ok)
                    Close();
            });

            _cameraCmbbox.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
            {
                if (!_framesExposed)
                {
                    // With no recording there are no stored ranges to show, so only the note is
                    // hidden.
                    Link?.RunBlocking(() => _subsetNote.Visible = false);
                    return;
                }

                Link?.RunBlocking(() =>
                {
                    // Crossing is switched on while the stored start and end are written one after
                    // the other, then restored to its prior setting.
                    var previousCrossingState = _rangeSlider.RangeCrossingEnabled;
                    _rangeSlider.RangeCrossingEnabled = true;

                    _rangeSlider.RangeStart = _frameRanges[SelectedCameraIndex].Min;
                    _rangeSlider.RangeEnd = _frameRanges[SelectedCameraIndex].Max;

                    _rangeSlider.RangeCrossingEnabled = previousCrossingState;

                    // The note is shown for every camera except the reference camera at index 0.
                    _subsetNote.Visible = SelectedCameraIndex != 0;
                });

                // Reloads the frame at the current position for the newly chosen camera.
                _presenter.Value.RetrieveFrame(_rangeSlider.Value, SelectedCameraIndex);
            });
        }

        private void RangeSlider_RangeChanged(object sender, EventArgs e) => Link.RunEventHandler(
            () =>
            {
                // Adjusting first may rewrite the slider range; only then is the result stored for
                // the selected camera and the tooltip recounted.
                AdujstSliderRange();
                StoreRange(SelectedCameraIndex);
                UpdateRangeSliderTooltip();
            }
        );

        private int StepSize
        {
            get
            {
                var numberString = (string)_stepSizeCmb.SelectedItem;
                // Parses the item text up to its first 'x', e.g. "5x" gives 5; text without 'x'
                // makes Substring throw ArgumentOutOfRangeException.
                return StringConversions.ConvertTo<int>(numberString.Substring(0, numberString.IndexOf('x')));
            }
        }

        /// <summary>
        /// Index 0 is the reference camera; -1 means no selection.
        /// </summary>
        public int SelectedCameraIndex => _cameraCmbbox.SelectedIndex;

        /// <summary>
        /// The range of camera 0 sets the size every other camera's range keeps.
        /// </summary>
        private int ReferenceCameraRangeSize => _frameRanges[0].RangeSize;

        private void UpdateRange(int sequenceLength)
        {
            // Frames are numbered from 0, so 1000 recorded frames give a slider from 0 to 999.
            int sliderMax = sequenceLength - 1;

            _rangeSlider.Value = _rangeSlider.RangeStart = 0;
            _rangeSlider.RangeEnd = _rangeSlider.Max = sliderMax;

            // Every camera starts with the full recording selected.
            for (int i = 0; i < _frameRanges.Length; i++)
                StoreRange(i);
        }

        private bool IsSequenceLengthInMs => _currentLengthUnit == SequenceLengthUnit.Milliseconds;

        private readonly OpenGLCanvas2DProps.Overlays.ImageOverlay _imageOverlay;
        /// <summary>
        /// One frame range per camera, indexed like the camera combobox; allocated by the
        /// CameraCount setter.
        /// </summary>
        private RangeI[] _frameRanges;
        private bool _framesDownloaded;
        /// <summary>
        /// True from a finished recording until the user arms the next one.
        /// </summary>
        private bool _framesExposed;
        /// <summary>
        /// Null until Reinitialize; the Lazy postpones building the presenter until first use.
        /// </summary>
        private Lazy<HighSpeedCaptureToolPresenter> _presenter;
        private SequenceLengthUnit _currentLengthUnit;
        private int _maxRecordedFrames;
        private int _cameraCount;
        private ICursorManager _cursorManager;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { set; get; }
        /// <summary>
        /// Vetoing close is the same as disabling the close button, which is also the form's
        /// CancelButton.
        /// </summary>
        public bool VetoWindowClose { get => !_closeBtn.Enabled; set => _closeBtn.Enabled = !value; }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<HighSpeedCaptureToolPresenter>();
        }

        public void ReleaseResources()
        {
            _glCanvas.Dispose();
        }

        public DecimalValueAndRange Fps
        {
            get
            {
                // Returns a new snapshot of the current limits and value on every read.
                return new DecimalValueAndRange
                {
                    Maximum = _fpsNum.Maximum,
                    Minimum = _fpsNum.Minimum,
                    Value = _fpsNum.Value
                };
            }
            set
            {
                Link?.RunBlocking(() =>
                {
                    // Minimum and Maximum are set before the value so the limits apply to it.
                    _fpsNum.Minimum = value.Minimum;
                    _fpsNum.Maximum = value.Maximum;
                    _fpsNum.SetValueSafely(value.Value);

                    // In ms mode the length maximum depends on fps, so it is recomputed with the
                    // new rate.
                    if (IsSequenceLengthInMs)
                        UpdateSequenceLengthMs((double)_fpsNum.Value);
                });
            }
        }

        public int MaxRecordedFrames
        {
            get => _maxRecordedFrames;
            set
            {
                Link?.RunBlocking(() =>
                {
                    _maxRecordedFrames = value;
                    // The limit is stored in the current unit; e.g. 2000 frames at 500 fps gives a
                    // maximum of 4000 ms.
                    _sequenceLengthNum.Maximum = IsSequenceLengthInMs ? (decimal)ConvertFramesToMs(value) : value;
                });
            }
        }

        public int SequenceLengthInFrames
        {
            get
            {
                // Converts to frames and clamps between 1 and the presenter's MaxSequenceLength;
                // e.g. 100 ms at 1000 fps gives 100 frames.
                return (int)Math.Min(Math.Max(
                    IsSequenceLengthInMs ? (decimal)ConvertMsToFrames((double)_sequenceLengthNum.Value) : _sequenceLengthNum.Value, decimal.One),
                    _presenter.Value.MaxSequenceLength);
            }
            set
            {
                Link?.RunBlocking(() =>
                {
                    // The control shows the current unit, so frames are converted to ms in ms
                    // mode.
                    _sequenceLengthNum.Value = IsSequenceLengthInMs ? (decimal)ConvertFramesToMs(value) : value;
                });
            }
        }

        public int CameraCount
        {
            get => _cameraCount;
            set
            {
                Link?.RunBlocking(() =>
                {
                    _cameraCount = value;

                    // The combobox entries are the camera indices 0 to count-1, and a new array
                    // holds one range per camera.
                    InitCameraCombobox(_cameraCount);
                    PrepareFrameRanges(_cameraCount);
                    // A single camera leaves nothing to choose, so the selector stays disabled.
                    _cameraCmbbox.Enabled = _cameraCount > 1;
                });
            }
        }

        public SequenceLengthUnit SequenceLengthUnit
        {
            get => (SequenceLengthUnit)_sequenceLengthUnitCmb.SelectedItem;
            set => _sequenceLengthUnitCmb.SelectedItem = value;
        }

        public PretriggerLengthPercentage PretriggerLengthPercentage
        {
            get => (PretriggerLengthPercentage)_preTriggerLengthCmb.SelectedItem;
            set => _preTriggerLengthCmb.SelectedItem = value;
        }

        public void SetShadingSupported(bool supported)
        {
            _setShadingBtn.Enabled = supported;
        }

        public void NotifyRecordingFinished(int recordedFrameCount)
        {
            // Runs after recording ends: the whole recording is selected, settings and downloads
            // are re-enabled, and ready and trigger are cleared.
            Link?.RunBlocking(() =>
            {
                _framesExposed = true;
                UpdateRange(recordedFrameCount);
                UpdateRangeSliderTooltip();

                SetSettingsControlsEnabled(true);
                SetDownloadControlsEnabled(true);
                // The chain assigns right to left: the trigger is disabled, then unchecked, then
                // the ready box is unchecked.
                _readyChb.Checked = _triggerChb.Checked = _triggerChb.Enabled = false;
                _triggeredLbl.Visible = false;
                VetoWindowClose = false;
                _readyChb.Text = UiStrings.readyButtonText;
            });

            // After the UI update, the first frame of the selected camera is requested.
            this.InvokeIfRequired(() => _presenter.Value.RetrieveFrame(0, _cameraCmbbox.SelectedIndex), true);
        }

        public void DisplayFrame(CameraFrameData frame)
        {
            Link?.RunBlocking(() =>
            {
                // True when the overlay was inactive before this frame.
                var previousImageVisibility = !_imageOverlay.Active;

                var texture = OpenGLCanvasHelper.GetOrUpdateTexture(frame, _imageOverlay.ImageTexture);
                _imageOverlay.ImageTexture = texture;
                // A null texture hides the image overlay.
                _imageOverlay.Visible = texture is not null;

                // The view is fitted to the window only when an image first becomes active, so
                // later frames keep the user's zoom and pan.
                if (previousImageVisibility && _imageOverlay.Active)
                    _glCanvas.FitToWindow();

                _glCanvas.RefreshWindow();
            });
        }

        private void SetSettingsControlsEnabled(bool value)
        {
            _fpsNum.Enabled = _sequenceLengthNum.Enabled = _sequenceLengthUnitCmb.Enabled = _preTriggerLengthCmb.Enabled = value;
        }

        private void SetDownloadControlsEnabled(bool value)
        {
            _rangeSlider.Enabled = _seekNavigatorFlowLayout.Enabled = _downloadBtn.Enabled = value;
            // The camera selector follows the camera count, not the value passed in.
            _cameraCmbbox.Enabled = _cameraCount > 1;
        }

        private void PrepareFrameRanges(int cameraCount) => _frameRanges = new RangeI[cameraCount];

        private void InitCameraCombobox(int cameraCount)
        {
            Link?.RunBlocking(() =>
            {
                for (int i = 0; i < cameraCount; i++)
                    _cameraCmbbox.Items.Add(i);

                _cameraCmbbox.SelectedIndex = 0;
                // The whole selector row is hidden for a single camera.
                _cameraSelectorFlowLayout.Visible = cameraCount > 1;
            });
        }

        private void UpdateRangeSliderTooltip()
        {
            // Both ends are inclusive, so a range from 10 to 19 counts 10 frames.
            var selectedFrameCount = _rangeSlider.RangeEnd - _rangeSlider.RangeStart + 1;
            _toolTip.SetToolTip(_rangeSlider, (decimal)selectedFrameCount + " " + UiStrings.framesSelectedStr);
        }

        /// <summary>
        /// Copies the slider's current selection into the given camera's slot.
        /// </summary>
        private void StoreRange(int cameraIndex) => _frameRanges[cameraIndex] = new RangeI(_rangeSlider.RangeStart, _rangeSlider.RangeEnd);

        /// <summary>
        /// Non-reference cameras keep their range size: moving one end shifts the other by the same
        /// amount, then the range is clamped into the slider. E.g. old range 100 to 199 and end
        /// dragged to 250 gives start 100 - (199 - 250) = 151, so 151 to 250; start moved to 50
        /// gives end 199 - (100 - 50) = 149.
        /// </summary>
        private void AdujstSliderRange()
        {
            int newStart = _rangeSlider.RangeStart;
            int newEnd = _rangeSlider.RangeEnd;

            var oldStart = _frameRanges[SelectedCameraIndex].Min;
            var oldEnd = _frameRanges[SelectedCameraIndex].Max;

            if (SelectedCameraIndex != 0)
            {
                //Adjusting the start of the range
                if (newStart == oldStart)
                    newStart -= oldEnd - newEnd;
                //Adjusting the end of the range
                else
                    newEnd -= oldStart - newStart;

                //Limiting the start
                if (newStart < _rangeSlider.Min)
                    newStart = _rangeSlider.Min;
                else if (newStart > _rangeSlider.Max - ReferenceCameraRangeSize)
                    newStart = _rangeSlider.Max - ReferenceCameraRangeSize;

                //Limiting the end
                if (newEnd < _rangeSlider.Min + ReferenceCameraRangeSize)
                    newEnd = _rangeSlider.Min + ReferenceCameraRangeSize;
                else if (newEnd > _rangeSlider.Max)
                    newEnd = _rangeSlider.Max;

                //Adjusting the slider range
                Link?.RunBlocking(() =>
                {
                    _rangeSlider.RangeStart = newStart;
                    _rangeSlider.RangeEnd = newEnd;
                });
            }
            //Propagating reference camera changes to all the other cameras
            else
            {
                // A change to camera 0 copies the slider selection to every other camera,
                // replacing their own ranges.
                for (int i = 1; i < _frameRanges.Length; i++)
                {
                    StoreRange(i);
                }
            }
        }

        private double ConvertFramesToMs(int frames)
        {
            return ConvertFramesToMs(frames, (double)_fpsNum.Value);
        }

        private double ConvertFramesToMs(int frames, double fps)
        {
            // E.g. 500 frames at 1000 fps give 500 ms.
            return ((double)frames / fps) * 1000;
        }

        private int ConvertMsToFrames(double ms)
        {
            return ConvertMsToFrames(ms, (double)_fpsNum.Value);
        }

        private int ConvertMsToFrames(double ms, double fps)
        {
            // Rounds to the nearest frame; e.g. 33.3 ms at 30 fps gives 0.999, so 1 frame.
            return (int)Math.Round((ms / 1000) * fps);
        }

        private void UpdateSequenceLengthMs(double newFps)
        {
            // Only the maximum is recomputed here; the current value is left as it is.
            _sequenceLengthNum.Maximum = (decimal)ConvertFramesToMs(MaxRecordedFrames, newFps);
        }
    }
}
