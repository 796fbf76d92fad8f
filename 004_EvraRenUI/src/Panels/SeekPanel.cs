/*
 * The panel is a WinForms view that turns clicks on playback, reference, end, mark, loop and clip
 * buttons, and moves of a range slider, into calls on a SeekPanelPresenter, while the presenter
 * pushes state back through the public Set, Enable and Uncheck methods, which change controls
 * inside Link?.RunBlocking. Reinitialize must run before any handler that reads _presenter.Value
 * fires. License features decide which buttons are visible, both at construction and in
 * EnableRangeManipulation. _lastSeekedNonReference remembers the last non-reference position so
 * that unchecking the seek-to-reference box can return there.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using FontMercury.Sharp;

using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Panels
{
    public partial class SeekPanel : UserControl, ISeekPanelView
    {
        /// <summary>
        /// Last frame shown while not at the reference. It stays null until SetFrameSeekerPosition
        /// runs with isReference false, and the _seekToReference handler reads it.
        /// </summary>
        private int? _lastSeekedNonReference = null;
        /// <summary>
        /// Null until Reinitialize assigns it from the presenter factory.
        /// </summary>
        private Lazy<SeekPanelPresenter> _presenter;
        private ICursorManager _cursorManager;

        public SeekPanel()
        {
            // Must come first, since every control field used below is created in
            // InitializeComponent.
            InitializeComponent();

            // In the designer, only the controls are built: no event wiring and no license lookup.
            if (FormExtensions.IsInDesignMode())
                return;

            // The loop button starts out showing the circular-loop item's icon and tooltip.
            // DropDownItemClicked later swaps them for the chosen mode.
            _playerLoop.Image = _circleLoop.Image;
            _playerLoop.ToolTipText = _circleLoop.ToolTipText;

            RegisterUiEvents();
            SetGuiBasedOnLicense(LicenseManager.RegistrationManager.Instance.CurrentMapper);

            // ReleaseResources removes this handler with a new delegate for the same method, which
            // matches because delegate equality compares target and method.
            LicenseManager.RegistrationManager.Instance.UiAccessChanged += new EventHandler(RegistrationManager_UiAccessChanged);
        }

        private void RegisterUiEvents()
        {
            _frameSeeker.ValueChanged += FrameSeeker_ValueChanged;
            // A change of the slider's range reports the new end to the presenter and re-checks
            // whether clipping is possible.
            _frameSeeker.RangeChanged += (s, e) => Link.RunEventHandler(() => 
            { 
                _presenter.Value.SetAsEndFrame(_frameSeeker.RangeEnd);
                UpdateClipRangeButtonEnabled();
            }); 

            // The range start moves only if the presenter accepts the current frame as reference.
            // Re-setting the position with isReference true then disables this button and checks
            // _seekToReference.
            _setAsReference.Click += (s, e) => Link.RunEventHandler(() =>
            {
                int val = _frameSeeker.Value;
                if (_presenter.Value.SetAsReference(val))
                {
                    SetReferenceIndex(val);
                    SetFrameSeekerPosition(val, true);
                }
            });

            _setAsEnd.Click += (s, e) => Link.RunEventHandler(() =>
            { 
                _frameSeeker.RangeEnd = _frameSeeker.Value;
            });

            _setTimeSliceMark.Click += (s, e) => Link.RunEventHandler(() =>
            {
                int val = _frameSeeker.Value;
                // The button toggles the mark. If the current frame already carries the mark, null
                // clears it; otherwise the mark moves here. Example: with the mark at 40 and the
                // value 40, the mark becomes null; with the value 55, it becomes 55.
                int? setMark = (val == _frameSeeker.SliderMark) ? default(int?) : _frameSeeker.Value;
                _presenter.Value.SetAsTimeSliceMark(setMark);
                _frameSeeker.SliderMark = setMark;
                UpdateSetMarkButtonText();
            });

            _clipRange.Click += (s, e) => Link.RunEventHandler(_presenter.Value.ClipRange);

            // Checking the box seeks to the reference. Unchecking it returns to the last
            // non-reference frame if one exists and still lies within Max; otherwise the box is
            // checked again. Example: last frame 120 and Max 99 leaves the box checked.
            _seekToReference.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            { 
                if(_seekToReference.Checked)
                    _presenter.Value.SeekToReference();
                else if(_lastSeekedNonReference != null && _frameSeeker.Max >= _lastSeekedNonReference)
                    _presenter.Value.SeekToFrame(_lastSeekedNonReference.Value, false);
                else
                    _seekToReference.Checked = true;
            });

            // Hovering over any direct child or over the panel itself gives the slider focus, so
            // keyboard input goes to it.
            foreach (var ctrl in Controls.OfType<Control>().Concat(new[] { this }))
            {
                ctrl.MouseEnter += (s, e) =>
                {
                    _frameSeeker.Select();
                };
            }

            // event registration for input elements
            _playerNextFrame.Click += PlayerNextFrame_Click;
            _playerPrevFrame.Click += PlayerPrevFrame_Click;

            _playerPlay.Click += (s, e) => Link.RunEventHandler(PlayerPlay);
            _playerBackplay.Click += (s, e) => Link.RunEventHandler(PlayerBackplay);
            _playerStop.Click += (s, e) => Link.RunEventHandler(PlayerStop);

            // Flips the presenter's loop flag and mirrors the result into the button's checked
            // state.
            _playerLoop.Click += (s, e) => Link.RunEventHandler(() => 
            {
                _presenter.Value.IsLoopActive =!_presenter.Value.IsLoopActive;
                _playerLoop.Checked = _presenter.Value.IsLoopActive;
            });

            _playerLoop.DropDownItemClicked += (s, e) => Link.RunEventHandler(() =>
            {
                _playerLoop.Image = e.ClickedItem.Image;
                _playerLoop.ToolTipText = e.ClickedItem.ToolTipText;
                // The mode is chosen by comparing the clicked item's text with the bidirectional
                // item's text, so any other item turns bidirectional looping off.
                _presenter.Value.SetBidirectionalLoopActive(e.ClickedItem.ToString() == _bidirectionalLoop.ToString());
            });
        }

        /// <summary>
        /// Reference, end and clip buttons need the TEnable feature. The mark button needs SliceM
        /// or SliceT.
        /// </summary>
        private void SetGuiBasedOnLicense(LicenseManager.ILicenseMapper mapper)
        {
            bool hasBaseLicense = mapper.GetFeatureBool(LicenseManager.LicensedFeature.TEnable);
            _setAsReference.Visible = _setAsEnd.Visible = hasBaseLicense;
            _setTimeSliceMark.Visible = mapper.GetFeatureBool(LicenseManager.LicensedFeature.SliceM) || mapper.GetFeatureBool(LicenseManager.LicensedFeature.SliceT);
            _clipRange.Visible = hasBaseLicense;
        }

        /// <summary>
        /// Created on first access and cached afterwards.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Explicit IView member that forwards to the control's own Enabled.
        /// </summary>
        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<SeekPanelPresenter>();
        }

        public void ReleaseResources()
        {
            LicenseManager.RegistrationManager.Instance.UiAccessChanged -= new EventHandler(RegistrationManager_UiAccessChanged);
        }

        private void RegistrationManager_UiAccessChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies the same license checks as SetGuiBasedOnLicense, further gated by the two flags.
        /// When reference and end editing is off, the range handles are hidden and the end is
        /// fixed.
        /// </summary>
        public void EnableRangeManipulation(bool referenceAndEndEnabled, bool markEnabled)
        {
            Link?.RunBlocking(() => 
            {
                var mapper = LicenseManager.RegistrationManager.Instance.CurrentMapper;
                bool hasBaseLicense = mapper.GetFeatureBool(LicenseManager.LicensedFeature.TEnable);
                _frameSeeker.ShowRangeStart = _frameSeeker.ShowRangeEnd = referenceAndEndEnabled;
                _frameSeeker.RangeEndFixed = !referenceAndEndEnabled;
                _setAsReference.Visible = hasBaseLicense && referenceAndEndEnabled;
                _setAsEnd.Visible = hasBaseLicense && referenceAndEndEnabled;
                _setTimeSliceMark.Visible = (mapper.GetFeatureBool(LicenseManager.LicensedFeature.SliceM) || mapper.GetFeatureBool(LicenseManager.LicensedFeature.SliceT))
                                                    && markEnabled;
                _clipRange.Visible = hasBaseLicense && referenceAndEndEnabled;
            });
        }

        public void SetReferenceIndex(int referenceFrameIndex)
        {
            // -1 means no reference. An index equal to the current RangeStart is skipped, so no
            // blocking UI call is made for it. The subrange start follows the reference.
            if(referenceFrameIndex != -1 && referenceFrameIndex != _frameSeeker.RangeStart)
            { 
                Link?.RunBlocking(() =>
                {
                    _frameSeeker.RangeStart = referenceFrameIndex;
                    _frameSeeker.SubrangeStart = referenceFrameIndex;
                    UpdateClipRangeButtonEnabled();
                });
            }
        }

        public void SetEndIndex(int endFrameIndex)
        {
            Link?.RunBlocking(() => 
            { 
                // -1 collapses the range onto its start. Example: with RangeStart 10, the end
                // becomes 10.
                _frameSeeker.RangeEnd = (endFrameIndex != -1) ? endFrameIndex : _frameSeeker.RangeStart;
                UpdateClipRangeButtonEnabled();
            });
        }

        public void SetTimeSliceMark(int? mark)
        {
            Link?.RunBlocking(() => 
            {
                _frameSeeker.SliderMark = mark;
                UpdateSetMarkButtonText();
            });
        }

        public void SetFrameSeekerLength(int length)
        {
            Link?.RunBlocking(() => 
            {
                // The slider spans 0 to length-1. Example: length 100 gives Max 99. With no
                // frames, Max and Value are reset to 0 and the frame-dependent controls are
                // disabled.
                bool hasFrames = length > 0;
                if (hasFrames)
                {
                    _frameSeeker.Max = length - 1;
                }
                else
                {
                    _frameSeeker.Max = _frameSeeker.Value = 0;
                }

                _setAsReference.Enabled = hasFrames;
                _setAsEnd.Enabled = hasFrames;
                _seekToReference.Enabled = hasFrames;
                _frameSeeker.Enabled = hasFrames;
                _setTimeSliceMark.Enabled = hasFrames;
                UpdateClipRangeButtonEnabled();
            });
        }

        public void SetFrameSeekerPosition(int globalFrameIndex, bool isReference)
        {
            Link?.RunBlocking(() =>
            {
                _frameSeeker.Value = globalFrameIndex;
                _setAsReference.Enabled = !isReference;
                // Changing Checked here can raise the _seekToReference CheckedChanged handler
                // registered above.
                _seekToReference.Checked = isReference;

                // Only non-reference positions are remembered for the seek-to-reference toggle.
                if (!isReference)
                    _lastSeekedNonReference = globalFrameIndex;
            });
        }


        public void UncheckPlayButtons()
        {
            Link?.RunBlocking(() => 
            { 
                PlayerPlayButtonChecked = false;
                PlayerBackplayButtonChecked = false;
            });
        }


        public void SetComputedRange(int start, int end, bool allDataComputed)
        {
            Link?.RunBlocking(() => 
            {
                _frameSeeker.SubrangeStart = start;
                _frameSeeker.SubrangeEnd = end;
                // The subrange marks the computed frames: GreenYellow once all data is computed,
                // Yellow while some is still missing.
                _frameSeeker.SubrangeColor = allDataComputed 
                    ? System.Drawing.Color.GreenYellow : System.Drawing.Color.Yellow;
            });
        }

        public int CurrentValue => _frameSeeker.Value;

        private void PlayerNextFrame_Click(object sender, EventArgs e)
        {
            // The target is clamped to Max and read before the handler runs. Example: with Max 99,
            // a value of 98 or 99 both give 99.
            int nextFrame =  (_frameSeeker.Value + 1 >= _frameSeeker.Max) ? _frameSeeker.Max : (_frameSeeker.Value + 1);
            Link.RunEventHandler(() => _presenter.Value.SeekToFrame(nextFrame, false));
        }

        private void PlayerPrevFrame_Click(object sender, EventArgs e)
        {
            // The target is clamped to Min in the same way.
            int prevFrame = (_frameSeeker.Value - 1 <= _frameSeeker.Min) ? _frameSeeker.Min : (_frameSeeker.Value - 1);
            Link.RunEventHandler(() => _presenter.Value.SeekToFrame(prevFrame, false));

        }

        private void PlayerPlay()
        {
            // Forward and backward play exclude each other, and the loop flag is re-synced from
            // the loop button before starting. An unchecked box pauses.
            PlayerPlayButtonChecked = _playerPlay.Checked;
            PlayerBackplayButtonChecked = false;

            _presenter.Value.IsLoopActive = _playerLoop.Checked;

            if (_playerPlay.Checked)
                _presenter.Value.PlayerPlayStart();
            else
                _presenter.Value.PlayerPause();
        }

        private void PlayerBackplay()
        {
            // Mirror of PlayerPlay with the roles of the two buttons swapped.
            PlayerBackplayButtonChecked = _playerBackplay.Checked;
            PlayerPlayButtonChecked = false;

            _presenter.Value.IsLoopActive = _playerLoop.Checked;

            if (_playerBackplay.Checked)
                _presenter.Value.PlayerBackplayStart();
            else
                _presenter.Value.PlayerPause();
        }

        /// <summary>
        /// Stop hands control to the presenter, which stops playback and seeks to the reference.
        /// </summary>
        private void PlayerStop() => _presenter.Value.PlayerStopAndSeekToReference();

        private void FrameSeeker_ValueChanged(object sender, EventArgs e)
        {
            // Every slider move seeks the presenter to the new frame. The mark button label is
            // then refreshed on the UI thread.
            Link.RunEventHandler(() => _presenter.Value.SeekToFrame(_frameSeeker.Value, false));


            this.InvokeIfRequired(UpdateSetMarkButtonText);
        }

        private void UpdateClipRangeButtonEnabled()
        {
            // Clipping needs frames and a range that leaves some out. Example: with Max 99, a
            // range of 0 to 99 disables the button, and 5 to 99 enables it.
            _clipRange.Enabled = _frameSeeker.Max > 0 && (_frameSeeker.RangeStart > 0 || _frameSeeker.RangeEnd < _frameSeeker.Max);
        }

        private void UpdateSetMarkButtonText()
        {
            // The label offers to unset when the slider sits on the mark and to set it otherwise.
            _setTimeSliceMark.Text = (_frameSeeker.Value == _frameSeeker.SliderMark) ? UiStrings.unsetMark : UiStrings.setMark;
        }

        /// <summary>
        /// Write-only. The checked state and the icon change together, showing pause while playing
        /// and play otherwise.
        /// </summary>
        private bool PlayerPlayButtonChecked
        {
            set
            {
                Link?.RunBlocking(() =>
                {
                    _playerPlay.Checked = value;
                    _playerPlay.IconChar = value ? IconChar.PauseCircle : IconChar.PlayCircle;
                });
            }
        }

        private bool PlayerBackplayButtonChecked
        {
            set
            {
                // Same as PlayerPlayButtonChecked, with the backward icon when not playing.
                Link?.RunBlocking(() =>
                {
                    _playerBackplay.Checked = value;
                    _playerBackplay.IconChar = value ? IconChar.PauseCircle : IconChar.Backward;
                });
            }
        }
    }
}
