/*
 * Connects the camera side panel's controls to a CameraPanelPresenter and a scene AOI presenter.
 * User edits go out through Link.RunEventHandler to the presenters, and the presenters push camera
 * state back through the public view methods, each wrapped in Link.RunBlocking. The shutter value
 * is kept in milliseconds internally but shown in a unit stored in the application settings, so
 * each read and write of the shutter control converts between the two. Reinitialize must run
 * before any control event fires, because every handler dereferences the lazy presenters it
 * assigns. The panel's UiAccessChanged subscription must be dropped again through
 * ReleaseResources.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Windows;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using Settings = EvraRen.UI.Base.Properties.Settings;

namespace EvraRen.UI.Panels
{
    public partial class CameraPanel : UserControl, ICameraPanelView
    {
        public CameraPanel()
        {
            InitializeComponent();
            // In the designer only the layout is built; presenters, settings and the registration
            // manager are never touched.
            if (FormExtensions.IsInDesignMode())
                return;
            _aoiSelectionChb.InitializeContextMenuStrip(_aoiContextMenu);
            // This runs before RegisterUiEvents, so selecting the stored unit here does not reach
            // the unit-change handler.
            InitializeShutterUnitSelectorItems();
            RegisterUiEvents();
            EnableAoiValuesAndSetButtonText(false);
            // This subscription is removed only in ReleaseResources.
            RegistrationManager.Instance.UiAccessChanged += RegistrationManager_UiAccessChanged;
        }

        private void RegisterUiEvents()
        {
            // Setting Checked from code, as SetRunCameraButtonChecked does, also raises this
            // handler whenever the value actually changes.
            _startStopCamera.CheckedChanged += (s, e) =>
            {
                Link.RunEventHandler(() =>
                {
                    if (_startStopCamera.Checked)
                    {
                        _presenter.Value.StartCamera();
                    }
                    else
                    {
                        _presenter.Value.StopCamera();
                    }
                });
            };
            _shutterValue.ValueChanged += (s, e) =>
            {
                // This flag is set while SetShutterControl rewrites range and value, so values
                // pushed from the camera are not echoed back as user edits.
                if (_updatingShutterControl)
                {
                    return;
                }

                // Zero or a negative value is never forwarded to the presenter.
                if (_shutterValue.Value <= 0)
                {
                    return;
                }

                var shutterMs = GetDisplayedShutterValueInMilliseconds();
                // The cached value is kept in step with the user's edit, so a later unit switch
                // redisplays what the user typed and not the last value the camera reported.
                if (_hasCurrentShutter)
                {
                    _currentShutterMs.Value = shutterMs;
                }
                Link.RunEventHandler(() =>
                {
                    _presenter.Value.SetShutterMs(shutterMs);
                });
            };
            _shutterUnit.SelectedIndexChanged += (s, e) =>
            {
                if (_updatingShutterControl)
                {
                    return;
                }

                // The unit is saved to settings first, because SetShutterControl reads the unit
                // from settings and not from the combo box.
                SetConfiguredShutterDisplayUnit(GetSelectedShutterDisplayUnit());
                // The cached range is shown again in the new unit. For example, a range of 0.01–10
                // ms with value 5 becomes 10–10000 µs with value 5000.
                if (_hasCurrentShutter && _shutterValue.Enabled)
                {
                    SetShutterControl(_currentShutterMs);
                }
            };
            _autoShutterChb.CheckedChanged += (s, e) =>
            {
                Link.RunEventHandler(() =>
                {
                    // Visibility is refreshed first so that the read-only "auto" text box or the
                    // numeric box is swapped in at once.
                    UpdateVisibilityOfControls();
                    _presenter.Value.SetAutoShutterEnabled(_autoShutterChb.Checked);
                });
            };
            _gainISO.ValueChanged += (s, e) => { Link.RunEventHandler(() => { _presenter.Value.SetGainIso(_gainISO.Value); }); };
            _autoGainChb.CheckedChanged += (s, e) =>
            {
                Link.RunEventHandler(() =>
                {
                    UpdateVisibilityOfControls();
                    _presenter.Value.SetAutoGainEnabled(_autoGainChb.Checked);
                });
            };
            _highSnr.SelectedIndexChanged += (s, e) =>
            {
                Link.RunEventHandler(() =>
                {
                // The items are integer strings written with the invariant culture in
                // SetCameraProperties, so the selected text parses back to the HighSnr number.
                _presenter.Value.SetHighSnr(int.Parse(_highSnr.SelectedItem.ToString()));
                });
            };
            _cameraConfiguration.Click += (s, e) =>
            {
                Link.RunEventHandler(() =>
                {
                    _presenter.Value.ShowConfigDialog();
                });
            };
            _setFPS.ValueChanged += (s, e) =>
            {
                Link.RunEventHandler(() =>
                {
                    _presenter.Value.SetFps(_setFPS.Value);
                });
            };
            _syncAoiChb.CheckedChanged += (s, e) =>
            {
                Link.RunEventHandler(() =>
                {
                    // Width and height can be edited only while the AOIs are synchronised.
                    _frameWidth.Enabled = _syncAoiChb.Checked;
                    _frameHeight.Enabled = _syncAoiChb.Checked;
                    _aoiPresenter.Value.SetAoisInSync(_syncAoiChb.Checked);
                    // Turning sync on pushes the current width and height to the AOI presenter
                    // straight away.
                    if (_syncAoiChb.Checked)
                    {
                        UpdateAoiFrameSize();
                    }
                });
            };
            _frameWidth.ValueChanged += (s, e) => { Link.RunEventHandler(UpdateAoiFrameSize); };
            _frameHeight.ValueChanged += (s, e) => { Link.RunEventHandler(UpdateAoiFrameSize); };
            _aoiSelectionChb.CheckedChanged += (s, e) =>
            {
                Link.RunEventHandler(() =>
                {
                    // The selected context-menu item chooses between the image AOI and the
                    // auto-function AOI. Checking the button starts a selection, and unchecking it
                    // applies that selection.
                    if (_aoiSelectionChb.SelectedItem == _selectImageAoi)
                    {
                        if (_aoiSelectionChb.Checked)
                            _aoiPresenter.Value.ActivateImageAoiSelection();
                        else
                            _aoiPresenter.Value.ApplyImageAoiSelection();
                    }
                    else if (_aoiSelectionChb.SelectedItem == _selectAutoFunctionAoi)
                    {
                        if (_aoiSelectionChb.Checked)
                            _aoiPresenter.Value.ActivateAutoFunctionAoiSelection();
                        else
                            _aoiPresenter.Value.ApplyAutoFunctionAoiSelection();
                    }
                    // This runs after the presenter call so that the text, colour and editable
                    // fields match the new checked state.
                    EnableAoiValuesAndSetButtonText(_aoiSelectionChb.Checked);
                });
            };
            _lightOnOff.Click += (s, e) =>
            {
                Link.RunEventHandler(_presenter.Value.TurnLightsOnOff);
            };
            _laserOnOff.Click += (s, e) =>
            {
                Link.RunEventHandler(_presenter.Value.TurnLaserOnOff);
            };
        }

        /// <summary>
        /// Adds one combo item per CameraShutterDisplayUnit value, with its description as text and
        /// the enum value as tag, then selects the unit stored in settings.
        /// </summary>
        private void InitializeShutterUnitSelectorItems()
        {
            foreach (var unit in Enum.GetValues(typeof(CameraShutterDisplayUnit)).Cast<CameraShutterDisplayUnit>())
            {
                _shutterUnit.Items.Add(new ComboBoxItemWithTag(unit.GetDescription(), unit));
            }

            SelectShutterDisplayUnit(GetConfiguredShutterDisplayUnit());
            _shutterUnit.UpdateDropDownWidth();
        }

        /// <summary>
        /// Reads the numeric box in the configured unit. For example, 2500 shown in microseconds
        /// gives 2.5 ms.
        /// </summary>
        private decimal GetDisplayedShutterValueInMilliseconds()
        {
            return ConvertDisplayUnitToMilliseconds(_shutterValue.Value, GetConfiguredShutterDisplayUnit());
        }

        private void UpdateAoiFrameSize()
        {
            // The decimal values are cast to int before they form the AOI size.
            var aoi = new Size((int)_frameWidth.Value, (int)_frameHeight.Value);
            _aoiPresenter.Value.UpdateCameraAoiSize(aoi);
        }

        /// <summary>
        /// With restricted UI access and HideCameraSettings both on, every camera setting is
        /// hidden. Otherwise the auto checkboxes decide whether the editable value or the read-only
        /// auto text is shown.
        /// </summary>
        private void UpdateVisibilityOfControls()
        {
            // Layout is suspended so that the many Visible changes cause a single relayout at
            // ResumeLayout.
            SuspendLayout();

            bool isTechnicianAccessForbidden = RegistrationManager.Instance.IsUiAccessRestricted &&
                                              Settings.Default.SystemParameters.RestrictedAccessParameters.HideCameraSettings;
            _laserOnOff.Visible = !isTechnicianAccessForbidden;
            _shutterLbl.Visible = !isTechnicianAccessForbidden;
            if (_autoShutterChb.Checked)
            {
                _shutterAutoTxt.Visible = !isTechnicianAccessForbidden;
                _shutterValue.Visible = false;
            }
            else
            {
                _shutterValue.Visible = !isTechnicianAccessForbidden;
                _shutterAutoTxt.Visible = false;
            }
            if (_shutterUnit != null)
            {
                _shutterUnit.Visible = !isTechnicianAccessForbidden;
            }
            _autoShutterLbl.Visible = _autoShutterChb.Visible = !isTechnicianAccessForbidden;
            _gainIsoLbl.Visible = !isTechnicianAccessForbidden;
            if (_autoGainChb.Checked)
            {
                _gainAutoTxt.Visible = !isTechnicianAccessForbidden;
                _gainISO.Visible = false;
            }
            else
            {
                _gainISO.Visible = !isTechnicianAccessForbidden;
                _gainAutoTxt.Visible = false;
            }
            _autoGainLbl.Visible = _autoGainChb.Visible = !isTechnicianAccessForbidden;
            _fpsLbl.Visible = _setFPS.Visible = !isTechnicianAccessForbidden;
            _highSnrLbl.Visible = _highSnr.Visible = !isTechnicianAccessForbidden;
            _cameraConfiguration.Visible = !isTechnicianAccessForbidden;

            // Syncing AOIs only applies to multi-camera scene types, so these controls stay hidden
            // for Mono.
            _syncAoiLbl.Visible = _syncAoiChb.Visible =
                (Id.SceneType != SceneGroupConfigType.Mono) &&
                (!isTechnicianAccessForbidden);
            _aoiWidthLbl.Visible = _frameWidth.Visible = !isTechnicianAccessForbidden;
            _aoiHeightLbl.Visible = _frameHeight.Visible = !isTechnicianAccessForbidden;
            _aoiSelectionChb.Visible = !isTechnicianAccessForbidden;

            ResumeLayout();
        }

        private void RegistrationManager_UiAccessChanged(object sender, EventArgs e)
        {
            UpdateVisibilityOfControls();
        }

        /// <summary>
        /// The cursor manager is created on first access and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }
        /// <summary>
        /// Creates this panel's presenter and picks the AOI presenter. An existing
        /// SceneAoiPresenter from the factory is reused; otherwise the subclass for the window's
        /// scene type is created.
        /// </summary>
        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<CameraPanelPresenter>();
            switch (Id.SceneType)
            {
                case SceneGroupConfigType.Mono:
                    _aoiPresenter =
                        factory.GetPresenter<SceneAoiPresenter>() ??
                        factory.CreatePresenter<MonoSceneAoiPresenter, SceneAoiPresenter>();
                    break;
                case SceneGroupConfigType.Stereo:
                    _aoiPresenter =
                        factory.GetPresenter<SceneAoiPresenter>() ??
                        factory.CreatePresenter<StereoSceneAoiPresenter, SceneAoiPresenter>();
                    break;
                case SceneGroupConfigType.StitchedMono:
                    _aoiPresenter =
                        factory.GetPresenter<SceneAoiPresenter>() ??
                        factory.CreatePresenter<StitchedMonoSceneAoiPresenter, SceneAoiPresenter>();
                    break;
                case SceneGroupConfigType.StitchedStereo:
                    _aoiPresenter =
                        factory.GetPresenter<SceneAoiPresenter>() ??
                        factory.CreatePresenter<StitchedStereoSceneAoiPresenter, SceneAoiPresenter>();
                    break;
                default:
                    // Any scene type other than the four handled above stops initialisation with
                    // this exception.
                    throw new NotImplementedException($"Specified scene type is not supported by the {nameof(GLCanvasWithToolsPanel)}.");
            }
            // Visibility depends on Id.SceneType, so it can be worked out only once the scene type
            // is known here.
            UpdateVisibilityOfControls();
        }
        public void ReleaseResources()
        {
            RegistrationManager.Instance.UiAccessChanged -= RegistrationManager_UiAccessChanged;
        }
        /// <summary>
        /// When the camera is reported as running, the displayed shutter value is sent again,
        /// provided the control is usable and positive.
        /// </summary>
        public void SetRunCameraButtonChecked(bool value)
        {
            Link?.RunBlocking(() =>
            {
                _startStopCamera.Checked = value;
                if (value && _shutterValue.Enabled && _shutterValue.Visible && _shutterValue.Value > 0)
                {
                    _presenter.Value.SetShutterMs(GetDisplayedShutterValueInMilliseconds());
                }
            });
        }

        public void SetAoiSelectionActiveButtonChecked(bool value)
        {
            // Returning early when nothing changes avoids raising CheckedChanged, which would call
            // the AOI presenter again.
            if (_aoiSelectionChb.Checked == value)
                return;
            Link?.RunBlocking(() =>
            {
                // Changing Checked raises the CheckedChanged handler above, which activates or
                // applies the selection through the AOI presenter.
                _aoiSelectionChb.Checked = value;
                EnableAoiValuesAndSetButtonText(value);
            });
        }

        public void SetAoiFrameSize(Size value)
        {
            Link?.RunBlocking(() =>
            {
                _frameWidth.SetValueSafely(value.Width);
                _frameHeight.SetValueSafely(value.Height);
            });
        }
        /// <summary>
        /// Applies the camera's reported properties to the controls.
        /// </summary>
        public void SetCameraProperties(CameraPropertiesDto props)
        {
            Link?.RunBlocking(() =>
            {
                // The shutter range is cached even while the control is disabled, so a later unit
                // switch can show it again.
                _currentShutterMs = props.ShutterMs;
                _hasCurrentShutter = true;
                if (_shutterValue.Enabled)
                {
                    SetShutterControl(props.ShutterMs);
                }
                if (_gainISO.Enabled)
                {
                    _gainISO.Minimum = props.GainIso.Minimum;
                    _gainISO.Maximum = props.GainIso.Maximum;
                    _gainISO.SetValueSafely(props.GainIso.Value);
                }
                // FPS is updated whether or not its control is enabled, unlike shutter and gain.
                _setFPS.Minimum = props.Fps.Minimum;
                _setFPS.Maximum = props.Fps.Maximum;
                _setFPS.Value = props.Fps.Value;
                _highSnr.Items.Clear();
                if (props.HighSnr.RangeItems != null)
                {
                    _highSnr.Items.AddRange(props.HighSnr.RangeItems.
                                                        Select(number => number.ToString(CultureInfo.InvariantCulture)).
                                                        Cast<object>().ToArray());
                    // The current HighSnr value is formatted with the invariant culture as well,
                    // so it matches one of the item strings.
                    _highSnr.SelectedItem = props.HighSnr.Value.ToString(CultureInfo.InvariantCulture);
                }

                // The AOI fields are left alone during an active AOI selection, so values the user
                // is editing are not overwritten.
                if (!_aoiSelectionChb.Checked)
                {
                    // A non-empty common AOI means the AOIs are synchronised; changing this box
                    // raises its handler, which tells the AOI presenter.
                    _syncAoiChb.Checked = !props.CommonAoiOrEmpty.IsEmpty;
                    // If either maximum dimension is zero, the area is zero and the minimum drops
                    // to 0. This keeps Minimum from rising above a zero Maximum. For example,
                    // 1920×1080 gives a minimum of 1 and maximums of 1920 and 1080.
                    bool anyAoiUiLimitIsPositive = props.MaxCommonSize.Width * props.MaxCommonSize.Height > 0;
                    _frameWidth.Minimum = (decimal)(anyAoiUiLimitIsPositive ? 1 : 0);
                    _frameWidth.Maximum = (decimal)props.MaxCommonSize.Width;
                    // With no common AOI, the field shows the full maximum size.
                    _frameWidth.SetValueSafely(
                        (decimal)(!props.CommonAoiOrEmpty.IsEmpty ? props.CommonAoiOrEmpty.Width : props.MaxCommonSize.Width));
                    _frameHeight.Minimum = (decimal)(anyAoiUiLimitIsPositive ? 1 : 0);
                    _frameHeight.Maximum = (decimal)props.MaxCommonSize.Height;
                    _frameHeight.SetValueSafely(
                        (decimal)(!props.CommonAoiOrEmpty.IsEmpty ? props.CommonAoiOrEmpty.Height : props.MaxCommonSize.Height));
                }
            });
        }

        /// <summary>
        /// Any missing link in the settings chain falls back to milliseconds.
        /// </summary>
        private CameraShutterDisplayUnit GetConfiguredShutterDisplayUnit()
        {
            var cameraDisplayParameters = Settings.Default?.SystemParameters?.CameraParameters?.CameraDisplayParameters;
            return cameraDisplayParameters?.ShutterDisplayUnit ?? CameraShutterDisplayUnit.Milliseconds;
        }

        /// <summary>
        /// Settings are saved only when the unit actually changes. If the display parameters are
        /// missing, nothing is stored and the configured unit stays milliseconds.
        /// </summary>
        private void SetConfiguredShutterDisplayUnit(CameraShutterDisplayUnit unit)
        {
            var cameraDisplayParameters = Settings.Default.SystemParameters?.CameraParameters?.CameraDisplayParameters;
            if (cameraDisplayParameters == null || cameraDisplayParameters.ShutterDisplayUnit == unit)
            {
                return;
            }

            cameraDisplayParameters.ShutterDisplayUnit = unit;
            Settings.Default.Save();
        }

        /// <summary>
        /// When nothing is selected in the combo box, the unit stored in settings is used instead.
        /// </summary>
        private CameraShutterDisplayUnit GetSelectedShutterDisplayUnit()
        {
            var selectedItem = _shutterUnit.SelectedItem as ComboBoxItemWithTag;
            if (selectedItem == null)
            {
                return GetConfiguredShutterDisplayUnit();
            }

            return (CameraShutterDisplayUnit)selectedItem.Tag;
        }

        /// <summary>
        /// If no item carries the unit, the current selection stays as it is.
        /// </summary>
        private void SelectShutterDisplayUnit(CameraShutterDisplayUnit unit)
        {
            foreach (ComboBoxItemWithTag item in _shutterUnit.Items)
            {
                if ((CameraShutterDisplayUnit)item.Tag == unit)
                {
                    _shutterUnit.SelectedItem = item;
                    return;
                }
            }
        }

        /// <summary>
        /// Converts a millisecond range into the configured display unit and writes it to the
        /// numeric box.
        /// </summary>
        private void SetShutterControl(DecimalValueAndRange shutterMs)
        {
            // This is reset in finally, so an exception here cannot leave user edits suppressed.
            _updatingShutterControl = true;
            try
            {
                var displayUnit = GetConfiguredShutterDisplayUnit();
                // Selecting the unit can raise the unit-change handler, which the flag above turns
                // into a no-op.
                SelectShutterDisplayUnit(displayUnit);
                _shutterValue.DecimalPlaces = GetSuggestedDecimalPlaces(ConvertMillisecondsToDisplayUnit(shutterMs.Minimum, displayUnit));
                // One arrow step always equals 1 ms: an increment of 1 in milliseconds, or 1000 in
                // microseconds.
                _shutterValue.Increment = ConvertMillisecondsToDisplayUnit(1.0M, displayUnit);
                SetNumericRangeAndValue(
                    _shutterValue,
                    ConvertMillisecondsToDisplayUnit(shutterMs.Minimum, displayUnit),
                    ConvertMillisecondsToDisplayUnit(shutterMs.Maximum, displayUnit),
                    ConvertMillisecondsToDisplayUnit(shutterMs.Value, displayUnit));
            }
            finally
            {
                _updatingShutterControl = false;
            }
        }

        /// <summary>
        /// A unit outside the two handled cases throws ArgumentOutOfRangeException; the reverse
        /// conversion below does the same.
        /// </summary>
        private static decimal ConvertMillisecondsToDisplayUnit(decimal milliseconds, CameraShutterDisplayUnit displayUnit)
        {
            switch (displayUnit)
            {
                case CameraShutterDisplayUnit.Milliseconds:
                    return milliseconds;
                case CameraShutterDisplayUnit.Microseconds:
                    return milliseconds * MicrosecondsPerMillisecond;
                default:
                    throw new ArgumentOutOfRangeException(nameof(displayUnit), displayUnit, null);
            }
        }

        private static decimal ConvertDisplayUnitToMilliseconds(decimal displayValue, CameraShutterDisplayUnit displayUnit)
        {
            switch (displayUnit)
            {
                case CameraShutterDisplayUnit.Milliseconds:
                    return displayValue;
                case CameraShutterDisplayUnit.Microseconds:
                    return displayValue / MicrosecondsPerMillisecond;
                default:
                    throw new ArgumentOutOfRangeException(nameof(displayUnit), displayUnit, null);
            }
        }

        /// <summary>
        /// Clamps before assigning because NumericUpDown throws when Value lies outside
        /// Minimum..Maximum. An inverted range collapses to the minimum. For example, min 5, max 2,
        /// value 10 becomes max 5, value 5.
        /// </summary>
        private static void SetNumericRangeAndValue(NumericUpDown control, decimal minimum, decimal maximum, decimal value)
        {
            if (maximum < minimum)
            {
                maximum = minimum;
            }

            if (value < minimum)
            {
                value = minimum;
            }
            else if (value > maximum)
            {
                value = maximum;
            }

            control.Minimum = minimum;
            control.Maximum = maximum;
            control.Value = value;
        }

        /// <summary>
        /// Enables each control from the camera's feature flags and mirrors the running state in
        /// the start button's text and colour.
        /// </summary>
        public void EnableDisableCameraControls(CameraSupportedFeature currentFeatures, bool cameraRunning, bool isRecordingRunning, bool autoShutterEnabled, bool autoGainEnabled)
        {
            Link?.RunBlocking(() =>
            {
                _startStopCamera.Text = cameraRunning ? UiStrings.liveCameraStopStr : UiStrings.liveCameraRunStr;
                _startStopCamera.BackColor = cameraRunning ? Color.LightCoral : Color.SkyBlue;
                _lightOnOff.Enabled = currentFeatures.HasFlag(CameraSupportedFeature.Lights);
                _shutterValue.Enabled = currentFeatures.HasFlag(CameraSupportedFeature.ShutterMs);
                _shutterUnit.Enabled = currentFeatures.HasFlag(CameraSupportedFeature.ShutterMs);
                _autoShutterChb.Enabled = currentFeatures.HasFlag(CameraSupportedFeature.AutoShutter);
                _gainISO.Enabled = currentFeatures.HasFlag(CameraSupportedFeature.GainIso);
                _autoGainChb.Enabled = currentFeatures.HasFlag(CameraSupportedFeature.AutoGain);
                _highSnr.Enabled = currentFeatures.HasFlag(CameraSupportedFeature.HighSnr);
                _cameraConfiguration.Enabled = currentFeatures.HasFlag(CameraSupportedFeature.ConfigurationDialog);
                _aoiContextMenu.Enabled = currentFeatures.HasFlag(CameraSupportedFeature.AoiPosition);
                if (!_aoiContextMenu.Enabled)
                {
                    // Without AOI positioning, the button falls back to image AOI selection.
                    _aoiSelectionChb.SelectedItem = _selectImageAoi;
                }

                // Changing these checkboxes raises their handlers, which refresh visibility and
                // forward the auto states to the presenter.
                _autoShutterChb.Checked = autoShutterEnabled;
                _autoGainChb.Checked = autoGainEnabled;

                UpdateVisibilityOfControls();
            });
        }

        /// <summary>
        /// While selecting, the button offers "apply" in coral; otherwise it shows the chosen menu
        /// item's text in blue. Width and height are editable only while selecting an image AOI
        /// with sync on.
        /// </summary>
        private void EnableAoiValuesAndSetButtonText(bool buttonChecked)
        {
            if (buttonChecked)
            {
                _aoiSelectionChb.Text = UiStrings.applyAOISelection;
                _aoiSelectionChb.BackColor = Color.LightCoral;
            }
            else
            {
                _aoiSelectionChb.Text = _aoiSelectionChb.SelectedItem.Text;
                _aoiSelectionChb.BackColor = Color.SkyBlue;
            }
            var isImageAoiSelection = _aoiSelectionChb.SelectedItem == _selectImageAoi;
            _syncAoiChb.Enabled = buttonChecked & isImageAoiSelection;
            _frameWidth.Enabled = buttonChecked & isImageAoiSelection && _syncAoiChb.Checked;
            _frameHeight.Enabled = buttonChecked & isImageAoiSelection && _syncAoiChb.Checked;
        }

        /// <summary>
        /// Enables/Disables the Laser On/Off button.
        /// </summary>
        public void EnableTurningLaserOnOff(bool enabled)
        {
            // This sets Enabled directly, without Link.RunBlocking like the other view methods, so
            // it relies on being called on the thread that owns the control.
            _laserOnOff.Enabled = enabled;
        }

        /// <summary>
        /// Starts at three places and adds one per factor of ten the minimum times 1000 stays below
        /// 1. For example, 0.0005 becomes 0.5, then 5, which gives 4. A zero minimum keeps 3.
        /// </summary>
        private int GetSuggestedDecimalPlaces(decimal minimum)
        {
            int recommendedValue = 3;
            if (minimum == 0)
                return recommendedValue;
            var multiplier = MicrosecondsPerMillisecond;
            decimal recommendedMinimum = minimum * multiplier;
            while (recommendedMinimum < 1)
            {
                recommendedValue++;
                recommendedMinimum *= 10;
            }
            return recommendedValue;
        }

        private Lazy<SceneAoiPresenter> _aoiPresenter;
        private Lazy<CameraPanelPresenter> _presenter;
        private ICursorManager _cursorManager;
        /// <summary>
        /// True only inside SetShutterControl.
        /// </summary>
        private bool _updatingShutterControl;
        /// <summary>
        /// False until the first SetCameraProperties call, so the unit handler never redisplays an
        /// unset range.
        /// </summary>
        private bool _hasCurrentShutter;
        /// <summary>
        /// The last shutter range in milliseconds, updated both by the camera and by user edits.
        /// </summary>
        private DecimalValueAndRange _currentShutterMs;
        private const decimal MicrosecondsPerMillisecond = 1000M;
    }
}
