/*
 * A modal view that works with a SaveVideoDialogPresenter to collect the settings for saving a
 * video: output file, frame range on the range slider, frames per second, frame step,
 * computed-frames and backwards flags, and output format. The presenter fills the controls through
 * the Init methods, and on OK the values are packed into a SaveVideoInfo in ModalData. Video
 * length and fps are kept in step: a change to the range, step, fps or the computed-frames flag
 * recalculates the length, while editing the length recalculates the fps.
 */
using System;
using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Dialogs;
using EvraRen.Presenter.Base.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    public partial class SaveVideoDialog : Form, ISaveVideoDialogView
    {
        /// <summary>
        /// Set only by Reinitialize, so it must run before any handler or UpdateVideoLength reads
        /// _presenter.Value; until then the field is null.
        /// </summary>
        private Lazy<SaveVideoDialogPresenter> _presenter;
        private ICursorManager _cursorManager;

        #region IModalDialog Members

        public SaveVideoInfo ModalData { get; set; }

        public EnhancedDialogResult ShowModal()
        {
            // The cast converts by numeric value, so its meaning depends on EnhancedDialogResult
            // members sharing DialogResult's values.
            return (EnhancedDialogResult)ShowDialog();
        }

        #endregion

        #region IWindowView Members

        public ICursorManager CursorManager
        {
            get
            {
                // Built on first read and then reused for the life of the form.
                return _cursorManager ??
                    (_cursorManager = new CursorManager(this));
            }
        }

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        void IWindowView.Close()
        {
            Close();
        }

        void IWindowView.Hide()
        {
            Hide();
        }

        void IWindowView.Activate()
        {
            Activate();
        }

        #endregion

        #region IView Members

        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        #endregion

        #region IInitializable Members

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<
                SaveVideoDialogPresenter>();
        }

        /// <summary>
        /// The form holds nothing here that needs releasing.
        /// </summary>
        public void ReleaseResources()
        {
        }

        #endregion

        public SaveVideoDialog()
        {
            InitializeComponent();

            // In the designer, return before the data source and handlers are wired, so only the
            // bare layout is shown.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            // The combo box lists every SaveVideoFormat value, and the Format getter casts
            // SelectedItem back to the enum.
            _formatChb.DataSource = Enum.GetValues(typeof(SaveVideoFormat));
            _formatChb.SelectedItem = SaveVideoFormat.Yuv420;

            _chooseVideoFile.Click += ChooseVideoFile_Click;
            _selectedRangeSlider.RangeChanged +=
                SelectedRangeSlider_RangeChanged;
            _selectedRangeSlider.ValueChanged +=
                SelectedRangeSlider_ValueChanged;
            _setStartBtn.Click += SetStartBtn_Click;
            _setEndBtn.Click += SetEndBtn_Click;
            _fpsNum.ValueChanged += FpsNum_ValueChanged;
            _stepNum.ValueChanged += StepNum_ValueChanged;
            _onlyComputedFramesChb.CheckedChanged +=
                OnlyComputedFramesChb_CheckedChanged;
            _lengthNum.ValueChanged += LengthNum_ValueChanged;
            _okBtn.Click += OkBtn_Click;
            ColorSetupFactory.SetFormColorSettings(this);
        }

        private string VideoFilePath
        {
            get { return _videoFileTxt.Text; }
            set { _videoFileTxt.Text = value; }
        }

        private int RangeStart
        {
            get { return _selectedRangeSlider.RangeStart; }
            set { _selectedRangeSlider.RangeStart = value; }
        }

        private int RangeEnd
        {
            get { return _selectedRangeSlider.RangeEnd; }
            set { _selectedRangeSlider.RangeEnd = value; }
        }

        private double Fps
        {
            get { return (double)_fpsNum.Value; }
            set { _fpsNum.SetValueSafely((decimal)value); }
        }

        private int FrameStep
        {
            // Read-only here: the step comes only from the user, as a whole number from 1 to 10000
            // under the designer limits.
            get { return (int)_stepNum.Value; }
        }

        private bool OnlyComputedFrames
        {
            get { return _onlyComputedFramesChb.Checked; }
            set { _onlyComputedFramesChb.Checked = value; }
        }

        private bool RecordBackwards
        {
            get { return _recordBackwardsChb.Checked; }
            set { _recordBackwardsChb.Checked = value; }
        }

        private SaveVideoFormat Format
        {
            get { return (SaveVideoFormat)_formatChb.SelectedItem; }
            set { _formatChb.SelectedItem = value; }
        }

        public void InitPlaybackParameters(
            double fps, bool computedFramesOnly, bool computedDataAvailable)
        {
            // With no Link set, none of the values are applied.
            Link?.RunBlocking(() =>
            {
                Fps = fps;
                OnlyComputedFrames = computedFramesOnly;
                _onlyComputedFramesChb.Enabled = computedDataAvailable;
            });
        }

        public void InitRangeSelection(
            int frameCount,
            int currentFrame,
            int rangeStart,
            int rangeEnd,
            bool rangeBackwards)
        {
            Link?.RunBlocking(() =>
            {
                // Slider positions are zero-based frame indices: 100 frames give 0 to 99. Max is
                // set first, so the current frame and range ends are placed against the new limit.
                _selectedRangeSlider.Max = frameCount - 1;
                _selectedRangeSlider.Value = currentFrame;
                RangeStart = rangeStart;
                RangeEnd = rangeEnd;
                RecordBackwards = rangeBackwards;
            });
        }

        public void SuppressSaveFunction()
        {
            Link?.RunBlocking(() =>
            {
                // Disabling the table panel disables every control inside it, while the OK and
                // Cancel buttons sit in a separate panel and stay usable.
                _tableLayoutPanel.Enabled = false;
            });
        }

        public void UpdateVideoLength()
        {
            Link?.RunBlocking(() =>
            {
                // Seconds of video, rounded up: 250 saved frames at 24 fps give 10.42, so 11. Fps
                // is at least 1 by the control's minimum, so the division cannot be by zero.
                var length = (int)Math.Ceiling(
                    _presenter.Value.GetSavedFrameCount(
                        RangeStart, RangeEnd, FrameStep,
                        OnlyComputedFrames) / Fps);
                // LengthNum_ValueChanged works the other way, deriving fps from this length, so
                // the two handlers feed each other whenever setting the value raises ValueChanged.
                _lengthNum.SetValueSafely(length);
            });
        }

        private void ChooseVideoFile_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                // The text box is read-only, so the path can only come from this save dialog,
                // which appends avi when no extension is typed.
                if (_saveVideoDialog.ShowDialog() == DialogResult.OK)
                {
                    VideoFilePath = _saveVideoDialog.FileName;
                    _okBtn.Enabled = true;
                }
            });
        }

        private void SelectedRangeSlider_RangeChanged(object sender,
            EventArgs e)
        {
            // Any move of a range end changes the saved frame count and hence the length.
            Link.RunEventHandler(UpdateVideoLength);
        }

        private void SelectedRangeSlider_ValueChanged(object sender,
            EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                // Moving the slider thumb has the presenter seek to that frame.
                _presenter.Value.SeekToFrame(_selectedRangeSlider.Value);
            });
        }

        private void SetStartBtn_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                // The thumb position becomes the new start of the saved range; SetEndBtn_Click
                // does the same for the end.
                RangeStart = _selectedRangeSlider.Value;
            });
        }

        private void SetEndBtn_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                RangeEnd = _selectedRangeSlider.Value;
            });
        }

        private void FpsNum_ValueChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(UpdateVideoLength);
        }

        private void StepNum_ValueChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(UpdateVideoLength);
        }

        private void OnlyComputedFramesChb_CheckedChanged(object sender,
            EventArgs e)
        {
            Link.RunEventHandler(UpdateVideoLength);
        }

        private void LengthNum_ValueChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                // The fps needed to fit the saved frames into the requested length: 250 frames
                // over 10 seconds give 25.
                var fps = _presenter.Value.GetSavedFrameCount(
                    RangeStart, RangeEnd, FrameStep, OnlyComputedFrames) /
                    (double)_lengthNum.Value;

                // Below 1 fps is under _fpsNum's minimum, so rather than set it, the length is
                // reset from the current fps: 5 frames asked to last 10 seconds give 0.5, and the
                // length is recalculated instead.
                if (fps >= 1)
                {
                    _fpsNum.SetValueSafely((decimal)fps);
                }
                else
                {
                    UpdateVideoLength();
                }
            });
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                // The OK button carries no DialogResult (Mono would close the dialog by it before
                // this handler runs), so the dialog closes with OK here, once ModalData is filled;
                // Cancel leaves ModalData unchanged.
                ModalData = new SaveVideoInfo(VideoFilePath,
                    RangeStart, RangeEnd, Fps, FrameStep, OnlyComputedFrames,
                    RecordBackwards, Format);
                // Setting DialogResult closes the modal form, so ShowModal returns OK.
                DialogResult = DialogResult.OK;
            });
        }
    }
}
