/*
 * Hosts the coordinate-system calibration dialog. It shows camera frames on an OpenGL canvas and
 * lets the user place, move, delete and label keypoint markers for each camera and each plane
 * offset. All per-plane state lives in _planeOffset2Components, keyed by plane offset, and
 * _currentPlane and _currentCameraIndex select which overlay, status buttons and origin values are
 * live. User actions run through Link.RunEventHandler and call the CoordinateSystemPresenter. The
 * presenter pushes results back through the view methods (DisplayImage, SetKeypoints, SetPlanes,
 * SetGridImagesFound), which run their work through Link.RunBlocking. Reinitialize must run before
 * any handler touches _currentComponents, because it assigns the presenter and creates plane 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Presenter.Base;
using System.IO;
using EvraRen.Domain.Cameras;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.UI.Base;
using EvraRen.LicenseManager;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using DomainTools = EvraRen.Utilities.DomainTools;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvas2DProps.Overlays;

namespace EvraRen.UI.Windows
{
    public partial class CoordinateSystemForm : System.Windows.Forms.Form, ICoordinateSystemView
    {
        /// <summary>
        /// Holds the per-plane state, with each array indexed by camera. GetKeypoints reads
        /// OrigCoordinates and RealCoordinates at every marker index, so each code path that adds
        /// or removes a marker updates all three per-camera lists together.
        /// </summary>
        private class PlaneOffsetComponents
        {
            /// <summary>
            /// Index in this list is the camera index. Element 0 is always the designer button
            /// _detectionStatusBtn, shared by every plane; the rest are created per plane in
            /// AddNewPlaneComponent.
            /// </summary>
            public readonly List<Button> DetectionStatuses = new List<Button>();
            public CompositeMarkersOverlay[] MarkersOverlays;
            /// <summary>
            /// Reference pixel positions of the markers. GetKeypoints returns these instead of the
            /// live marker positions when asked for reference keypoints.
            /// </summary>
            public List<DoublePoint>[] OrigCoordinates;
            /// <summary>
            /// Origin in millimetres per camera, edited through _originXmm and _originYmm.
            /// </summary>
            public DoublePoint[] OriginPositions;
            /// <summary>
            /// Millimetre coordinates per marker. A point added by clicking starts as
            /// DoublePoint.Invalid until SetKeypoints supplies a value.
            /// </summary>
            public List<DoublePoint>[] RealCoordinates;
        }

        /// <summary>
        /// Wraps a plane offset for _planeComboBox; ToString gives the shown text, e.g. 5 becomes
        /// "5 mm".
        /// </summary>
        public class PlaneComboBoxItem
        {
            private double _plane;
            public double Plane => _plane;

            public PlaneComboBoxItem(double plane)
            {
                this._plane = plane;
            }

            public override string ToString()
            {
                return Plane.ToString() + " mm";
            }
        }

        private readonly ImageOverlay _imageOverlay;

        /// <summary>
        /// Keys are compared by exact double equality, which is also how SetPlanes and SelectPlane
        /// match offsets.
        /// </summary>
        private Dictionary<double, PlaneOffsetComponents>
            _planeOffset2Components = new Dictionary<double, PlaneOffsetComponents>();

        private int _currentCameraIndex;
        private double _currentPlane;
        private bool _planeOffsetDisabled;

        private static readonly Color NotDetectedColor = Color.LightCoral;
        private static readonly Color DetectedColor = Color.LightSeaGreen;
        private static readonly Color MarkerColor = Color.GreenYellow;

        /// <summary>
        /// Throws KeyNotFoundException if _currentPlane has no entry, so it is only usable after
        /// Reinitialize has added plane 0.
        /// </summary>
        private PlaneOffsetComponents _currentComponents => _planeOffset2Components[_currentPlane];

        private bool _uiInitialized;
        private System.Lazy<CoordinateSystemPresenter> _presenter;
        private ICursorManager _cursorManager;

        /// <summary>
        /// Creates the CursorManager on first access and reuses it afterwards.
        /// </summary>
        public ICursorManager CursorManager =>
            _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }

        public CoordinateSystemForm()
        {
            InitializeComponent();

            var systemSettings = DomainTools.SettingsLocator.Instance.GetSettings<SystemSettings>();
            // The GL context must exist before the image overlay is created and registered below.
            _openGLCanvas.InitGL(systemSettings.DebuggingParameters.UseOpenGlDebugContext);
            _openGLCanvas.FitToWindow();

            _imageOverlay = new ImageOverlay(_openGLCanvas, true);
            _imageOverlay.PseudoColorsTexture = OpenGLCanvasHelper.GetPseudoColorsTexture();

            _openGLCanvas.RegisterOverlay(_imageOverlay);

            RegisterUiEvents();

            var mapper = LicenseManager.RegistrationManager.Instance.CurrentMapper;
            // Applies license-based visibility once at construction; UpdateControlsEnabled reads
            // the EditGridCoordSys feature again each time it runs.
            SetGuiBasedOnLicense(mapper);

            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// Without EditCoordSys the file load/save buttons are hidden; without EditGridCoordSys the
        /// add, edit and clear tools are hidden. The MarkerSelected handler later treats
        /// _addPoint.Visible as permission to delete markers.
        /// </summary>
        private void SetGuiBasedOnLicense(ILicenseMapper mapper)
        {
            Icon = mapper.CoordinateSystemWinIcon;

            bool editCoordsSys = mapper.GetFeatureBool(LicensedFeature.EditCoordSys);
            bool editGridCoordSys = mapper.GetFeatureBool(LicensedFeature.EditGridCoordSys);

            _loadDataFromFile.Visible = _saveToFile.Visible = editCoordsSys;
            _loadSaveSeparator.Visible = editCoordsSys;
            _addPoint.Visible = _editCoordinates.Visible = _clearAll.Visible = editGridCoordSys;
            _pointSeparator.Visible = editGridCoordSys;
        }

        private void RegisterCanvasEvents()
        {
            // In add mode a plain left click adds a marker at the clicked image position. Shift is
            // excluded because Shift+left click on a marker deletes it. The new marker gets the
            // name "p" plus a project-unique id, and a matching reference pixel and an Invalid
            // millimetre entry keep the three lists aligned.
            _openGLCanvas.CanvasMouseDown += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    if (_addPoint.Checked && e.Button == MouseButtons.Left && !ModifierKeys.HasFlag(Keys.Shift))
                    {
                        var id = DomainTools.UniqueIdService.Instance.ProjectIdProvider.GetId(
                            ProjectUniqueIdType.CoordinateFormPoint);
                        var position = _openGLCanvas.ConvertScreenToImagePoint((int) e.X, (int) e.Y);
                        _currentComponents.MarkersOverlays[_currentCameraIndex].CompositeMarkers.Add(
                            new CompositeMarker("p" + id, position, MarkerColor));
                        _currentComponents.OrigCoordinates[_currentCameraIndex].Add(new DoublePoint(position));
                        _currentComponents.RealCoordinates[_currentCameraIndex].Add(DoublePoint.Invalid);
                        _openGLCanvas.Refresh();
                    }
                });

            // A right mouse-up leaves add mode; the CheckedChanged handler then restores the
            // cursor and control states.
            _openGLCanvas.MouseUp += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        //stop adding points
                        _addPoint.Checked = false;
                    }
                });
        }

        /// <summary>
        /// Does nothing if the plane already exists. Otherwise it creates one marker overlay per
        /// camera, shown only if it belongs to the current plane and camera. With CameraCount 3,
        /// the list gets the shared designer button plus new buttons "1" and "2".
        /// </summary>
        private void AddNewPlaneComponent(double planeOffset)
        {
            if (_planeOffset2Components.ContainsKey(planeOffset)) return;

            var components = new PlaneOffsetComponents();
            components.MarkersOverlays = new CompositeMarkersOverlay[Id.CameraCount];
            components.OrigCoordinates = new List<DoublePoint>[Id.CameraCount];
            components.RealCoordinates = new List<DoublePoint>[Id.CameraCount];
            components.OriginPositions = new DoublePoint[Id.CameraCount];

            components.DetectionStatuses.Add(_detectionStatusBtn);
            for (int i = 0; i < Id.CameraCount; i++)
            {
                components.MarkersOverlays[i] =
                    new CompositeMarkersOverlay(_openGLCanvas, true)
                    {
                        Visible = i == _currentCameraIndex && _currentPlane == planeOffset,
                    };
                _openGLCanvas.RegisterOverlay(components.MarkersOverlays[i]);

                components.OrigCoordinates[i] = new List<DoublePoint>();
                components.RealCoordinates[i] = new List<DoublePoint>();

                // Camera 0 already uses the designer button added above, so buttons are generated
                // only from index 1.
                if (i > 0)
                {
                    //generate Buttons dynamically
                    var statusBtn = GenerateStatusButton(i);
                    statusBtn.Visible = _currentPlane == planeOffset;
                    // The camera index is looked up from the clicked button's position in this
                    // plane's list, not from its text.
                    statusBtn.Click +=
                        (s, e) => Link.RunEventHandler(
                            () => SwitchCurrentCamera(components.DetectionStatuses.IndexOf((Button) s)));
                    _statusLayoutPanel.Controls.Add(statusBtn);
                    components.DetectionStatuses.Add(statusBtn);
                }
            }

            //event handlers
            foreach (var overlay in components.MarkersOverlays)
            {
                // Shift+left click on a marker deletes it and the entries at the same index in
                // both coordinate lists. _currentCameraIndex is used because only the current
                // camera's overlay is visible and can raise this event.
                overlay.MarkerSelected += (s, e) =>
                    Link.RunEventHandler(() =>
                    {
                        if (_addPoint.Visible && e.Button == MouseButtons.Left &&
                            ModifierKeys.HasFlag(Keys.Shift))
                        {
                            ((CompositeMarkersOverlay) s).CompositeMarkers.RemoveAt(e.MarkerId);

                            components.OrigCoordinates[_currentCameraIndex].RemoveAt(e.MarkerId);
                            components.RealCoordinates[_currentCameraIndex].RemoveAt(e.MarkerId);

                            _openGLCanvas.Refresh();
                        }
                    });

                // A drag updates only the reference pixel position; the millimetre value for that
                // marker stays as it was.
                overlay.MarkerMoved += (s, e) =>
                {
                    Link.RunEventHandler(() =>
                    {
                        components.OrigCoordinates[_currentCameraIndex][e.MarkerId] =
                            (DoublePoint) e.MarkerPosition;
                    });
                };
            }

            // Re-registers canvas events after new overlays have been registered.
            _openGLCanvas.RegisterEvents();

            _planeOffset2Components.Add(planeOffset, components);
        }

        /// <summary>
        /// Hides the plane's overlays and buttons instead of unregistering them. This also hides
        /// the shared camera-0 button, which SwitchCurrentPlaneOffset shows again for the next
        /// plane.
        /// </summary>
        private void RemovePlaneComponent(double planeOffset)
        {
            if (!_planeOffset2Components.ContainsKey(planeOffset)) return;

            _planeOffset2Components[planeOffset].MarkersOverlays.ForEach((item, id) =>
            {
                item.Visible = false;
            });
            _planeOffset2Components[planeOffset].DetectionStatuses.ForEach((item, id) =>
            {
                item.Visible = false;
            });

            _planeOffset2Components.Remove(planeOffset);

            // Falls back to the smallest remaining offset. Min throws if no plane remains, and the
            // combo handler keeps _planeRemove disabled unless more than one plane is listed.
            _currentPlane = _planeOffset2Components.Min(i => i.Key);
        }

        private void RegisterUiEvents()
        {
            _applyBtn.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // Collects live (non-reference) keypoints for every plane and camera. They are
                    // written to files and the dialog closes with OK only when the presenter
                    // accepts them.
                    var allKeypointsForAllPlanes = GetKeypointsOfSceneCameras(false);
                    if (_presenter.Value.ApplyCoordinateSystems(allKeypointsForAllPlanes))
                    {
                        SaveCoordinateFormStateToFile(allKeypointsForAllPlanes);
                        DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                });
            _resetBtn.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // Also saves the current keypoints after a successful reset, then closes with
                    // OK.
                    if (_presenter.Value.ResetCoordinateSystems())
                    {
                        SaveCoordinateFormStateToFile(GetKeypointsOfSceneCameras(false));
                        DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                });
            _cancelBtn.Click += (s, e) => Link.RunEventHandler(() => DialogResult = DialogResult.Cancel);

            _loadImageFromFile.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // The loaded image is applied to the currently selected camera.
                    if (_openImageDialog.ShowDialog(this) == DialogResult.OK)
                        _presenter.Value.LoadImageFromFile(_currentCameraIndex, _openImageDialog.FileName);
                });

            _loadDataFromFile.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    if (_openDataDialog.ShowDialog(this) == DialogResult.OK)
                        _presenter.Value.LoadCoordinateDataFromFile(_currentCameraIndex, _openDataDialog.FileName,
                            false);
                });

            _saveToFile.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // Saves only the current plane and camera, using live marker positions.
                    if (_saveDataDialog.ShowDialog(this) == DialogResult.OK)
                        _presenter.Value.SaveCoordinateDataToFile(
                            _currentPlane, _currentCameraIndex, GetKeypoints(_currentPlane, _currentCameraIndex, false),
                            _saveDataDialog.FileName);
                });

            _addPoint.CheckedChanged += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // The cross cursor marks add mode. UpdateControlsEnabled then locks the plane
                    // offset and marker editing while adding.
                    if (_addPoint.Checked)
                    {
                        _openGLCanvas.ReplaceCursor(Cursors.Cross);
                    }
                    else
                    {
                        _openGLCanvas.RestoreAutoCursor();
                    }

                    UpdateControlsEnabled();
                });

            _editCoordinates.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    var keypoints = GetKeypoints(_currentPlane, _currentCameraIndex, false);
                    _presenter.Value.EditCoordinateData(_currentCameraIndex, keypoints);
                });

            _clearAll.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // Asks the presenter for confirmation once for each plane that has markers for
                    // the current camera. If one request is refused, the method returns and planes
                    // cleared in earlier iterations stay cleared.
                    foreach (var plane2Components in _planeOffset2Components)
                    {
                        var components = plane2Components.Value;
                        if (components.MarkersOverlays[_currentCameraIndex].CompositeMarkers.Count == 0)
                        {
                            continue;
                        }

                        if (!_presenter.Value.ShowClearAllDialogIfNecessary())
                        {
                            return;
                        }

                        components.MarkersOverlays[_currentCameraIndex].CompositeMarkers.Clear();
                        components.OrigCoordinates[_currentCameraIndex].Clear();
                        components.RealCoordinates[_currentCameraIndex].Clear();
                    }
                    _openGLCanvas.Refresh();
                });

            _planeOffsetMm.ValueChanged += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // For each camera, reference keypoints are taken from plane 0. The same object
                    // goes to ApplyPlaneOffset and is then shown on the current plane with
                    // SetKeypoints, so the display shows whatever ApplyPlaneOffset leaves in it.
                    double newPlaneOffsetMm = (double) _planeOffsetMm.Value;
                    for (int i = 0; i < Id.CameraCount; i++)
                    {
                        var keypoints = GetKeypoints(0, i, true);
                        _presenter.Value.ApplyPlaneOffset(i, keypoints, newPlaneOffsetMm);
                        SetKeypoints(_currentPlane, i, keypoints);
                    }

                    // A nonzero offset disables adding, moving and selecting markers.
                    UpdateControlsEnabled();
                });

            _planeAdd.Click += (s, e) =>
                Link.RunEventHandler(() => { _presenter.Value.AddPlane(); });
            _planeRemove.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // The offset is captured first because RemovePlaneComponent changes
                    // _currentPlane to the smallest remaining plane.
                    var plane = _currentPlane;
                    _presenter.Value.RemovePlane(plane);
                    RemovePlaneComponent(plane);
                });

            _planeComboBox.SelectedIndexChanged += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // Removal stays enabled only while more than one plane is listed, so at least
                    // one plane always remains.
                    _planeRemove.Enabled = _planeComboBox.Items.Count > 1;
                    // A null selection falls back to plane 0.
                    double plane = _planeComboBox.SelectedItem == null ? 0 : ((PlaneComboBoxItem) _planeComboBox.SelectedItem).Plane;
                    SwitchCurrentPlaneOffset(plane);
                });

            _detectGrid.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // Asks for confirmation only when the current camera has more than 4 markers.
                    // With 5 markers the dialog can cancel detection; with 4 it runs directly.
                    if (_planeOffset2Components[_currentPlane].MarkersOverlays[_currentCameraIndex].CompositeMarkers
                            .Count > 4 &&
                        !_presenter.Value.ShowRefreshAndDetectDialogIfNecessary())
                    {
                        return;
                    }

                    _presenter.Value.DetectCalibrationGrid();
                });

            _refreshAndDetectFrame.Click += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // Uses the same guard as detection. Status colours are cleared before the
                    // current camera's frame is refreshed and detection runs.
                    if (_planeOffset2Components[_currentPlane].MarkersOverlays[_currentCameraIndex].CompositeMarkers
                            .Count > 4 &&
                        !_presenter.Value.ShowRefreshAndDetectDialogIfNecessary())
                    {
                        return;
                    }

                    ResetDetectionStatusColors();
                    _presenter.Value.RefreshFramesForDetection(_currentCameraIndex);
                    _presenter.Value.DetectCalibrationGrid();
                });

            // The designer button is element 0 in every plane's list, so this always switches to
            // camera 0.
            _detectionStatusBtn.Click +=
                (s, e) => Link.RunEventHandler(() =>
                    SwitchCurrentCamera(_currentComponents.DetectionStatuses.IndexOf((Button) s)));
            _originXmm.ValueChanged +=
                (s, e) => Link.RunEventHandler(() =>
                {
                    // Each box updates one coordinate of the current plane and camera origin and
                    // keeps the other.
                    _currentComponents.OriginPositions[_currentCameraIndex] = new DoublePoint((double) _originXmm.Value,
                        _currentComponents.OriginPositions[_currentCameraIndex].Y);
                });

            _originYmm.ValueChanged +=
                (s, e) => Link.RunEventHandler(() =>
                {
                    _currentComponents.OriginPositions[_currentCameraIndex] = new DoublePoint(
                        _currentComponents.OriginPositions[_currentCameraIndex].X, (double) _originYmm.Value);
                });

            KeyDown += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // The presenter's activation key runs the refresh-and-detect sequence, without
                    // the more-than-4-markers confirmation.
                    if (_presenter.Value.IsActivationKeyPressed((PresenterKeyCode)e.KeyCode))
                    {
                        ResetDetectionStatusColors();
                        _presenter.Value.RefreshFramesForDetection(_currentCameraIndex);
                        _presenter.Value.DetectCalibrationGrid();
                    }
                });

            KeyDown += (s, e) =>
                Link.RunEventHandler(() =>
                {
                    // A first Escape leaves add mode and a second one cancels the dialog.
                    // KeyPreview lets the form see keys before child controls.
                    if (e.KeyCode == Keys.Escape)
                    {
                        if (_addPoint.Checked)
                        {
                            _addPoint.Checked = false;
                        }
                        else
                        {
                            _cancelBtn.PerformClick();
                        }
                    }
                });
        }

        /// <summary>
        /// Writes the coordinate data and the displayed frame for each plane and camera whose
        /// keypoints are not empty; list position is the camera index.
        /// </summary>
        private void SaveCoordinateFormStateToFile(
            Dictionary<double, List<CoordinateSystemKeypoints>> allKeypointsForAllPlanes)
        {
            foreach (var keyValuePair in allKeypointsForAllPlanes)
            {
                var planeOffset = keyValuePair.Key;
                var keypointsPerPlane = keyValuePair.Value;
                for (var cameraIndex = 0; cameraIndex < keypointsPerPlane.Count; cameraIndex++)
                {
                    var keypointsForCurrentCamera = keypointsPerPlane[cameraIndex];
                    if (!keypointsForCurrentCamera.AreEmpty)
                    {
                        _presenter.Value
                            .SaveCoordinateDataToFile(planeOffset, cameraIndex, keypointsForCurrentCamera);

                        _presenter.Value.SaveDisplayedFrameToFile(planeOffset, cameraIndex);
                    }
                }
            }
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);

            // Offers a copy effect only for file drops; anything else is refused.
            drgevent.Effect = drgevent.Data.GetDataPresent(DataFormats.FileDrop)
                ? DragDropEffects.Copy
                : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            string[] existingFiles = (string[]) drgevent.Data.GetData(DataFormats.FileDrop, false);

            // Only the first dropped file is used. Supported image formats load as a frame, a .csv
            // extension (any case) loads coordinate data, and anything else is reported as
            // unsupported. Nothing happens while Link is null.
            if (existingFiles.Any())
            {
                Link?.RunBlocking(() =>
                {
                    if (CameraFrameData.IsImageFormatSupported(existingFiles[0]))
                    {
                        _presenter.Value.LoadImageFromFile(_currentCameraIndex, existingFiles[0]);
                    }
                    else if (Path.GetExtension(existingFiles[0])?.ToLower() == ".csv")
                    {
                        _presenter.Value.LoadCoordinateDataFromFile(_currentCameraIndex, existingFiles[0], false);
                    }
                    else
                    {
                        _presenter.Value.MessageReporter
                            .ReportInfo(UiStrings.unsupportedCoordinateSystemWindowFileFormat, null);
                    }
                });
            }
        }

        private void SwitchCurrentCamera(int cameraIndex)
        {
            // Returns early when the camera is already selected, so repeated clicks do nothing.
            if (_currentCameraIndex == cameraIndex) return;

            _currentCameraIndex = cameraIndex;
            _presenter.Value.SwitchDisplayedFrame(_currentCameraIndex);
            // Switch marker overlays
            _currentComponents.MarkersOverlays.ForEach((item, id) => item.Visible = id == _currentCameraIndex);
            // The current camera's button is disabled, so the enabled buttons act as switches to
            // the other cameras.
            _currentComponents.DetectionStatuses.ForEach((item, id) => item.Enabled = id != _currentCameraIndex);

            // Update origin position
            DoublePoint originPosition = _currentComponents.OriginPositions[_currentCameraIndex];
            _originXmm.SetValueSafely((decimal) originPosition.X);
            _originYmm.SetValueSafely((decimal) originPosition.Y);
        }

        /// <summary>
        /// Does not return early for the same plane; it hides and then shows the same components
        /// again. The old plane must be hidden before _currentPlane changes, because
        /// _currentComponents reads it.
        /// </summary>
        private void SwitchCurrentPlaneOffset(double planeOffset)
        {
            //hide old plane components
            _currentComponents.MarkersOverlays.ForEach((item, id) => item.Visible = false);
            _currentComponents.DetectionStatuses.ForEach((item, id) => item.Visible = false);
            
            //update new plane component
            _currentPlane = planeOffset;
            _currentComponents.MarkersOverlays.ForEach((item, id) => item.Visible = id == _currentCameraIndex);
            _currentComponents.DetectionStatuses.ForEach((item, id) =>
            {
                item.Enabled = id != _currentCameraIndex;
                item.Visible = true;
            });

            DoublePoint originPosition = _currentComponents.OriginPositions[_currentCameraIndex];
            _originXmm.SetValueSafely((decimal)originPosition.X);
            _originYmm.SetValueSafely((decimal)originPosition.Y);

            // The presenter is told about the plane before it displays the current camera's frame
            // for it.
            _presenter.Value.SelectPlane(planeOffset);
            _presenter.Value.SwitchDisplayedFrame(_currentCameraIndex);
        }

        /// <summary>
        /// Example: with offset 1.5 _addPoint is disabled and markers cannot be moved or selected.
        /// With offset 0 and add mode off, both are allowed only if the EditGridCoordSys feature is
        /// licensed. Only the current plane's overlays are updated.
        /// </summary>
        private void UpdateControlsEnabled()
        {
            bool editGridCoordSys =
                LicenseManager.RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature
                    .EditGridCoordSys);
            bool addPointChecked = _addPoint.Checked;
            bool isOffsetNotZero = _planeOffsetMm.Value != 0;

            _addPoint.Enabled = !isOffsetNotZero;
            _planeOffsetMm.Enabled = !_planeOffsetDisabled && !addPointChecked;

            foreach (var overlay in _currentComponents.MarkersOverlays)
            {
                overlay.MovementEnabled = editGridCoordSys && !addPointChecked && !isOffsetNotZero;
                overlay.SelectionEnabled = editGridCoordSys && !addPointChecked && !isOffsetNotZero;
            }
        }

        /// <summary>
        /// Builds arrays sized to the marker count, e.g. three markers give three pixel, millimetre
        /// and tag entries. Pixels come from OrigCoordinates for reference requests and from live
        /// marker positions otherwise. Tags are the marker names.
        /// </summary>
        private CoordinateSystemKeypoints GetKeypoints(double planeOffset, int cameraIndex, bool areReference)
        {
            var components = _planeOffset2Components[planeOffset];
            var keypoints = new CoordinateSystemKeypoints();
            IList<CompositeMarker> markers = components.MarkersOverlays[cameraIndex].CompositeMarkers;
            int count = markers.Count;

            keypoints.PointCoordinatesPx = new DoublePoint[count];
            keypoints.PointCoordinatesMm = new DoublePoint[count];
            keypoints.PointTags = new string[count];

            for (int i = 0; i < count; i++)
            {
                var position = markers[i].Position;

                keypoints.PointCoordinatesPx[i] = areReference
                    ? components.OrigCoordinates[cameraIndex][i]
                    : new DoublePoint(position.X, position.Y);
                keypoints.PointCoordinatesMm[i] = components.RealCoordinates[cameraIndex][i];
                keypoints.PointTags[i] = markers[i].Name;
            }

            keypoints.OriginPosition = components.OriginPositions[cameraIndex];
            keypoints.AreReference = areReference;

            return keypoints;
        }

        /// <summary>
        /// Returns one entry per camera in camera-index order for a single plane.
        /// </summary>
        private List<CoordinateSystemKeypoints> GetKeypointsOfPlaneOffsetAndSceneCameras(double planeOffset, bool areReference)
        {
            var keypoints = new List<CoordinateSystemKeypoints>();
            for (int i = 0; i < Id.CameraCount; i++)
            {
                keypoints.Add(GetKeypoints(planeOffset, i, areReference));
            }
            return keypoints;
        }

        /// <summary>
        /// Maps each plane offset to a per-camera list, with list position equal to camera index,
        /// as SaveCoordinateFormStateToFile expects.
        /// </summary>
        private Dictionary<double, List<CoordinateSystemKeypoints>> GetKeypointsOfSceneCameras(bool areReference)
        {
            var keypoints = new Dictionary<double, List<CoordinateSystemKeypoints>>();
            foreach (var keyValuePair in _planeOffset2Components)
            {
                var planeOffset = keyValuePair.Key;
                var some = new List<CoordinateSystemKeypoints>();
                for (int i = 0; i < Id.CameraCount; i++)
                {
                    some.Add(GetKeypoints(planeOffset, i, areReference));
                }
                keypoints.Add(planeOffset, some);
            }
            return keypoints;
        }

        private void ResetDetectionStatusColors()
        {
            // Resets only the current plane's buttons to the default control colour.
            _currentComponents.DetectionStatuses.ForEach(btn => btn.BackColor = SystemColors.Control);
        }

        // -----------------------------------------------------------------------------------------

        private static Button GenerateStatusButton(int cameraIndex)
        {
            // A 24 by 24 button labelled with its camera index.
            return new Button {Size = new Size(24, 24), Text = cameraIndex.ToString()};
        }

        // -----------------------------------------------------------------------------------------

        public void Reinitialize(IPresenterFactory factory)
        {
            // The presenter is replaced on every call; everything below runs only once per form.
            _presenter = factory.CreatePresenter<CoordinateSystemPresenter>();

            if (_uiInitialized) return;

            //handle 1 camera
            bool multipleCams = Id.CameraCount > 1;
            // The origin inputs are shown only when there is more than one camera.
            _originPosLbl.Visible = multipleCams;
            _originPosPanel.Visible = multipleCams;

            // _currentPlane is still 0 here, so plane 0's overlay for camera 0 is created visible.
            AddNewPlaneComponent(0);
            _currentPlane = 0;

            if (Id.CameraCount > 0) _detectionStatusBtn.Text = 0.ToString();
            
            // Canvas events are registered before this form's own canvas handlers are added.
            _openGLCanvas.RegisterEvents();
            RegisterCanvasEvents();

            UpdateControlsEnabled();

            _uiInitialized = true;
        }

        public void ReleaseResources()
        {
            _openGLCanvas.Dispose();
        }

        public EnhancedDialogResult ShowModal()
        {
            // Converts the WinForms result by numeric cast.
            return (EnhancedDialogResult)ShowDialog();
        }

        public void DisplayImage(CountedRef<CameraFrameData> frameRef)
        {
            var frame = frameRef.GetValueOrNull();
            // Missing frames or frames without data are ignored.
            if (frame?.Data == null) return;
            
            Link?.RunBlocking(() =>
            {
                using (var newTexture =
                    OpenGLCanvasHelper.GetOrUpdateStandaloneTexture(frame, _imageOverlay.ImageTexture))
                {
                    _imageOverlay.ImageTexture = newTexture;
                }
                // Redraws the canvas after the image overlay's texture has been updated.
                _openGLCanvas.RefreshWindow();
            });
        }

        public void SetPlaneOffsetDisabled(bool disabled)
        {
            Link?.RunBlocking(() =>
            {
                // Stored so UpdateControlsEnabled keeps _planeOffsetMm disabled whenever it
                // re-evaluates.
                _planeOffsetDisabled = disabled;
                UpdateControlsEnabled();
            });
        }

        public void SetGridImagesFound(double planeOffset, bool gridFound, int badCameraIndex)
        {
            Link?.RunBlocking(() =>
            {
                // The previous error is cleared first, so a successful detection removes an old
                // error.
                _errorProvider.SetError(_statusLayoutPanel, string.Empty);
                if (gridFound)
                {
                    _planeOffset2Components[planeOffset].DetectionStatuses.ForEach(
                        btn => btn.BackColor = DetectedColor);
                }
                else
                {
                    _errorProvider.SetError(_statusLayoutPanel, UiStrings.gridNotFoundForCoordinateCalibrationStr);
                    // Cameras before the failing one are marked detected and the failing one is
                    // marked not detected; later buttons keep their colour. With 3 cameras and
                    // badCameraIndex 1, button 0 turns green, button 1 coral and button 2 stays
                    // unchanged. The view then switches to the failing camera.
                    for (int i = 0; i < badCameraIndex; i++)
                    {
                        _planeOffset2Components[planeOffset].DetectionStatuses[i].BackColor = DetectedColor;
                    }

                    _planeOffset2Components[planeOffset].DetectionStatuses[badCameraIndex].BackColor =
                        NotDetectedColor;

                    SwitchCurrentCamera(badCameraIndex);
                }
            });
        }

        public void SetKeypoints(double planeOffset, int cameraIndex, CoordinateSystemKeypoints keypoints)
        {
            Link?.RunBlocking(() =>
            {
                // Markers are rebuilt with empty names; names are set from PointTags in the loop
                // below.
                _planeOffset2Components[planeOffset].MarkersOverlays[cameraIndex].CompositeMarkers.Clear();

                foreach (var point in keypoints.PointCoordinatesPx)
                {
                    _planeOffset2Components[planeOffset].MarkersOverlays[cameraIndex].CompositeMarkers.Add(new CompositeMarker("",
                        new PointF((float) point.X, (float) point.Y), MarkerColor));
                }

                // Reference keypoints reset the offset input to 0 and replace the stored reference
                // pixels.
                if (keypoints.AreReference)
                {
                    _planeOffsetMm.Value = 0;
                    UpdateControlsEnabled();

                    _planeOffset2Components[planeOffset].OrigCoordinates[cameraIndex].Clear();
                }

                _planeOffset2Components[planeOffset].RealCoordinates[cameraIndex].Clear();

                // Marker i is indexed by the millimetre array's position, so PointCoordinatesPx,
                // PointCoordinatesMm and PointTags are expected to have equal lengths.
                for (int i = 0; i < keypoints.PointCoordinatesMm.Length; i++)
                {
                    if (keypoints.AreReference)
                    {
                        _planeOffset2Components[planeOffset].OrigCoordinates[cameraIndex].Add(keypoints.PointCoordinatesPx[i]);
                    }

                    var valCoords = keypoints.PointCoordinatesMm[i];
                    _planeOffset2Components[planeOffset].RealCoordinates[cameraIndex].Add(valCoords);

                    // Valid millimetre values are shown as marker info with three decimals, e.g.
                    // (12.5, -3) becomes "12.500; -3.000".
                    if (valCoords.IsValid)
                    {
                        _planeOffset2Components[planeOffset].MarkersOverlays[cameraIndex].CompositeMarkers[i].Info =
                            $"{valCoords.X:0.000}; {valCoords.Y:0.000}";
                    }

                    _planeOffset2Components[planeOffset].MarkersOverlays[cameraIndex].CompositeMarkers[i].Name = keypoints.PointTags[i];
                }

                var origin = keypoints.OriginPosition;
                // An invalid origin leaves the stored origin unchanged. The input boxes change
                // only when the keypoints belong to the displayed camera.
                if (origin.IsValid)
                {
                    _planeOffset2Components[planeOffset].OriginPositions[cameraIndex] = origin;

                    if (cameraIndex == _currentCameraIndex)
                    {
                        _originXmm.SetValueSafely((decimal) origin.X);
                        _originYmm.SetValueSafely((decimal) origin.Y);
                    }
                }

                _openGLCanvas.Refresh();
            });
        }

        /// <summary>
        /// Sorts the caller's list in place, rebuilds the combo box, adds components for new
        /// offsets and removes those no longer listed. Example: with current plane 5 and planes
        /// [10, 0, 5], the sorted list is [0, 5, 10] and index 1 stays selected. An absent previous
        /// plane selects index 0; an empty list makes Items[selectedIndex] throw.
        /// </summary>
        public void SetPlanes(List<double> planes)
        {
            var lastPlane = _currentPlane;
            var selectedIndex = 0;

            _planeComboBox.Items.Clear();

            planes.Sort();

            for (int i = 0; i < planes.Count; i++)
            {
                _planeComboBox.Items.Add(new PlaneComboBoxItem(planes[i]));
                if (planes[i] == lastPlane)
                {
                    selectedIndex = i;
                }
                if (!_planeOffset2Components.ContainsKey(planes[i]))
                {
                    AddNewPlaneComponent(planes[i]);
                }
            }

            var toRemove = new HashSet<double>();

            foreach (var plane in _planeOffset2Components)
            {
                if (!planes.Contains(plane.Key))
                {
                    toRemove.Add(plane.Key);
                }
            }

            foreach (var planeToRemove in toRemove)
            {
                RemovePlaneComponent(planeToRemove);
            }

            // After Items.Clear the index is -1, so this assignment can also raise
            // SelectedIndexChanged before the explicit switch below.
            _planeComboBox.SelectedIndex = selectedIndex;
            // Overrides the fallback _currentPlane that RemovePlaneComponent may have set.
            _currentPlane = (_planeComboBox.Items[selectedIndex] as PlaneComboBoxItem).Plane;
            SwitchCurrentPlaneOffset(_currentPlane);
        }

        public void SelectPlane(double planeOffset)
        {
            // First throws InvalidOperationException when no listed plane equals planeOffset
            // exactly.
            var planeComboBoxItem = _planeComboBox.Items.Cast<PlaneComboBoxItem>()
                .First(i => i.Plane == planeOffset);

            if (planeComboBoxItem != null)
            {
                _planeComboBox.SelectedItem = planeComboBoxItem;
                SwitchCurrentPlaneOffset(planeOffset);
            }
        }
    }
}
