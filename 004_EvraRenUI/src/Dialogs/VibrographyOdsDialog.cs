/*
 * Shows an animated 3D view of a measured grid. Each node is shifted along one axis by its sample
 * at the current index, scaled by a user multiplier around a per-node zero-frequency amplitude,
 * and colored by that sample over camera image textures. SetupDisplay must run first: it validates
 * the inputs, builds the polygon's nodes, triangles and textures, and starts a timer. Each timer
 * tick advances the shared sample index cyclically, and UpdateDisplayedPolygon recomputes the node
 * positions and axis labels and then repaints. SeekToOrigin, HasNextImage and GetNextImage let a
 * caller step through the same index and capture each rendered frame, and ShowModal refuses to
 * open before SetupDisplay has run.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DigitalImageCorrelation.IO;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.Cameras;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Dialogs;
using EvraRen.Presenter.Dialogs.Views;
using OpenGLCanvas3DLib;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvas3DProps.Components;
using OpenGLCanvas3DProps.HUDs;
using OpenGLCanvas3DProps.Overlays;
using OpenGLCanvasBase;
using Sobriety.Geometry;
using Color = System.Drawing.Color;

namespace EvraRen.UI.Dialogs
{
    public partial class VibrographyOdsDialog : Form, IVibrographyOdsView
    {
        /// <summary>
        /// Kept as a field so UpdateAxisLabelMultipliers can scale the labels of whichever axis
        /// carries the displacement.
        /// </summary>
        private readonly AxesOverlay _axesOverlay;
        /// <summary>
        /// Drives the animation; UpdateTimerInterval sets its period so that one pass over all
        /// _valueResolution samples takes _loopSecondsNum seconds.
        /// </summary>
        private readonly Timer _refreshTimer = new Timer();
        private readonly ColorScaleHud _colorScaleHud;
        private readonly InnerPolygon _polygon;
        /// <summary>
        /// Assigned in Reinitialize, and SaveToVideo reads its Value, so Reinitialize must run
        /// before a video is saved.
        /// </summary>
        private Lazy<VibrographyOdsPresenter> _presenter;

        /// <summary>
        /// Index into every node's sample series, shared by the timer, the frame-stepping methods
        /// and the rendering code.
        /// </summary>
        int _currentValueIndex;
        bool _displayInitialized;
        /// <summary>
        /// Undisplaced base positions; GetDisplacedPositions always starts from these, so repeated
        /// frames never accumulate offsets.
        /// </summary>
        PointF3D[] _positions;
        /// <summary>
        /// Number of samples in one loop, taken from the first non-empty series in SetupDisplay.
        /// </summary>
        int _valueResolution;
        double[][] _values;
        GraphDataValueType _valueType;
        /// <summary>
        /// One entry per node; a null entry hides the node and leaves it undisplaced.
        /// </summary>
        double?[] _zeroFrequencyAmplitudes;
        ICursorManager _cursorManager;

        public VibrographyOdsDialog()
        {
            InitializeComponent();

            // Returning here in design mode skips all OpenGL setup, so the overlay fields stay
            // null inside the designer.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            // specifying context menu for stateSplitButton does not work in designer (throws exception), therefore I'm doing it post-construction here
            _saveToVideo.InitializeContextMenuStrip(_saveToVideoMenu);

            // The tags carry the format that SaveToVideoOnCheckedChanged reads back through
            // SelectedItem.Tag.
            _saveAsMjpeg.Tag = SaveVideoFormat.MotionJpeg;
            _saveAsYuv420.Tag = SaveVideoFormat.Yuv420;

            var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

            _openGLCanvas3D.InitGL(systemSettings.DebuggingParameters.UseOpenGlDebugContext);
            // The designer turns auto refresh on, but here it is switched off after init; repaints
            // come only from the explicit RefreshWindow calls in UpdateDisplayedPolygon and the
            // PropertyChanged handler.
            _openGLCanvas3D.AutoRefresh = false;
            _axesOverlay = new AxesOverlay(_openGLCanvas3D, false)
            {
                AxisLineColor = Color.DarkSlateGray,
                TextColor = Color.Black
            };
            _openGLCanvas3D.RegisterOverlay(_axesOverlay);

            ColorScaleParameters cParams = SettingsLocator.Instance.GetSettings<PresentationSettings>().ColorScaleParameters;
            // A single texture is given to both the components overlay and the HUD, so the polygon
            // colors and the scale legend use the same scheme.
            OpenGLCanvasBase.CountedRef<ManagedTexture> colorScaleTexture =
                OpenGLCanvasHelper.GetColorScaleTexture(
                    CommonUtils.GetSimpleColorScheme(cParams.LevelCount, 0.5, cParams.HueRange, cParams.ReverseColors));

            var componentsOverlay = new ComponentsOverlay(_openGLCanvas3D, false)
            {
                ColorScaleTexture = colorScaleTexture
            };
            _openGLCanvas3D.RegisterOverlay(componentsOverlay);

            _colorScaleHud = new ColorScaleHud(_openGLCanvas3D, false)
            {
                ColorScaleTexture = colorScaleTexture
            };
            _openGLCanvas3D.RegisterOverlay(_colorScaleHud);

            // The only inner polygon in the overlay; SetupDisplay fills its nodes and
            // UpdateDisplayedPolygon moves them.
            _polygon = new InnerPolygon();
            componentsOverlay.InnerPolys.Add(_polygon);

            _openGLCanvas3D.RegisterEvents();

            RegisterUiEvents();

            ColorSetupFactory.SetFormColorSettings(this);
        }

        public void SetupDisplay(GraphDataValueType valueType, double frequencyHz, DoublePoint[] gridPoints,
            double?[] zeroFrequencyAmplitudes, double[][] values, Vector3<int>[][] groupedTriangles, DoublePoint[][] gridPointsOnFrames,
            CameraFrameData[] frames)
        {
            // When Link is null nothing runs, so _displayInitialized stays false and ShowModal
            // will throw.
            Link?.RunBlocking(() =>
            {
                // check

                if (gridPoints == null)
                {
                    throw new ArgumentNullException(nameof(gridPoints));
                }
                if (zeroFrequencyAmplitudes == null)
                {
                    throw new ArgumentNullException(nameof(zeroFrequencyAmplitudes));
                }
                if (values == null)
                {
                    throw new ArgumentNullException(nameof(values));
                }
                // Jagged inputs are checked per element as well, because later loops index into
                // every inner array.
                if (groupedTriangles == null || groupedTriangles.Any(item => item == null))
                {
                    throw new ArgumentNullException(nameof(groupedTriangles));
                }
                if (gridPointsOnFrames == null || gridPointsOnFrames.Any(item => item == null))
                {
                    throw new ArgumentNullException(nameof(gridPointsOnFrames));
                }
                if (frames == null)
                {
                    throw new ArgumentNullException(nameof(frames));
                }

                // gridPoints, zeroFrequencyAmplitudes and values hold one entry per node;
                // groupedTriangles, gridPointsOnFrames and frames hold one entry per frame; each
                // gridPointsOnFrames item again holds one entry per node.
                if (gridPoints.Length != zeroFrequencyAmplitudes.Length)
                {
                    throw new ArgumentException($"Lengths of {nameof(gridPoints)} and {nameof(zeroFrequencyAmplitudes)} must match!");
                }
                if (gridPoints.Length != values.Length)
                {
                    throw new ArgumentException($"Lengths of {nameof(gridPoints)} and {nameof(values)} must match!");
                }
                if (groupedTriangles.Length != gridPointsOnFrames.Length)
                {
                    throw new ArgumentException($"Lengths of {nameof(groupedTriangles)} and {nameof(gridPointsOnFrames)} must match!");
                }
                if (groupedTriangles.Length != frames.Length)
                {
                    throw new ArgumentException($"Lengths of {nameof(groupedTriangles)} and {nameof(frames)} must match!");
                }
                if (gridPointsOnFrames.Any(item => item.Length != gridPoints.Length))
                {
                    throw new ArgumentException($"Lengths of {nameof(gridPoints)} and gridPointsOnFrame items must match!");
                }

                _zeroFrequencyAmplitudes = zeroFrequencyAmplitudes;
                _values = values;
                _valueType = valueType;

                // hud & title
                _colorScaleHud.Title = valueType.GetDescription() + " " + valueType.GetValueQuantityDescription() + " (@ " +
                    frequencyHz.ToStringInUi() + "Hz)";

                // initialize polygon

                _positions = new PointF3D[gridPoints.Length];
                // Clearing the nodes lets a repeated SetupDisplay rebuild the polygon instead of
                // appending to it.
                _polygon.Nodes.Clear();
                for (int i = 0; i < gridPoints.Length; i++)
                {
                    _positions[i] = new PointF3D((float)gridPoints[i].X, (float)gridPoints[i].Y, (float)gridPoints[i].Z);

                    // A node is shown only when its grid point is valid and it has a
                    // zero-frequency amplitude; these flags later filter the triangles.
                    bool visible = gridPoints[i].IsValid && zeroFrequencyAmplitudes[i].HasValue;
                    var node = new NodeComponent
                    {
                        Position = _positions[i],
                        Visible = visible
                    };
                    _polygon.Nodes.Add(node);
                }
                // Pixel coordinates are normalized by the frame size, e.g. point (320, 240) on a
                // 640x480 frame gives UV (0.5, 0.5). Null frames are skipped, and since each node
                // holds one UV pair, a later frame with a valid point overwrites an earlier one.
                for (int i = 0; i < gridPointsOnFrames.Length; i++)
                {
                    DoublePoint[] points = gridPointsOnFrames[i];
                    CameraFrameData frame = frames[i];
                    if (frame == null)
                    {
                        continue;
                    }

                    for (int j = 0; j < _polygon.Nodes.Count; j++)
                    {
                        NodeComponent node = _polygon.Nodes[j];
                        if (j < points.Length && points[j].IsValid)
                        {
                            node.UVs = new PointF((float)(points[j].X / frame.Width), (float)(points[j].Y / frame.Height));
                        }
                    }
                }

                // initialize triangles
                bool[] visibilityFlags = _polygon.Nodes.Select(item => item.Visible).ToArray();
                // Each group's triangles are filtered against the visibility flags and flattened
                // into index triples, so triangle (3, 7, 8) becomes indices 3, 7, 8.
                uint[][] indexGroups = groupedTriangles.Select(item => item.FilterTriangles(visibilityFlags)
                    .SelectMany(t => new[] { (uint)t.X, (uint)t.Y, (uint)t.Z }).ToArray())
                    .ToArray();
                _polygon.SetIndexGroups(indexGroups);

                // prepare limits for values (visible nodes only (value=0))
                var visibleValues = values.Where(item => item.Length != 0).DefaultIfEmpty().ToArray();
                _valueResolution = visibleValues.First().Length;
                _polygon.MinValue = _colorScaleHud.MinValue = (float)visibleValues.Min(item => item.Min());
                _polygon.MaxValue = _colorScaleHud.MaxValue = (float)visibleValues.Max(item => item.Max());

                // initialize image textures
                _polygon.Appearance = frames.All(item => item != null) ? InnerPolygonAppearanceType.DisplayImagePlusValues
                    : InnerPolygonAppearanceType.DisplayValue;
                // The texture already held at the same index is passed in for reuse, and the local
                // reference is disposed once SetImageTexture has taken it.
                for (int i = 0; i < frames.Length; i++)
                {
                    // use texture cache
                    using (var t = OpenGLCanvasHelper.GetOrUpdateStandaloneTexture(frames[i], _polygon.ImageTextures[i]))
                    {
                        _polygon.SetImageTexture(t, i);
                    }
                }

                // center view
                _openGLCanvas3D.EnableOnDemandBBComputationAndRecomputeBoundingBox();
                _openGLCanvas3D.ResetViewToXYPlane();
                // Rotation is locked when every node has |Z| below double.Epsilon, meaning the
                // grid is planar.
                _openGLCanvas3D.LockRotation = gridPoints.All(item => Math.Abs(item.Z) < double.Epsilon);

                // set initial value
                _currentValueIndex = 0;

                // start video
                _displayInitialized = true;
                // _valueResolution is already set at this point, so the interval computation has a
                // sample count to divide by.
                UpdateTimerInterval();
                _refreshTimer.Start();

                // Renders sample 0 at once rather than waiting for the first tick.
                UpdateDisplayedPolygon();
            });
        }

        public void SeekToOrigin()
        {
            // Only resets the index; nothing is rendered until GetNextImage is called.
            _currentValueIndex = 0;
        }

        public bool HasNextImage()
        {
            // With 4 samples, starting from index 0, this allows three GetNextImage calls (indices
            // 1, 2, 3) before it returns false.
            return _currentValueIndex + 1 < _valueResolution;
        }

        public Bitmap GetNextImage()
        {
            // The index is incremented before rendering, so the first image captured after
            // SeekToOrigin shows index 1, not 0.
            _currentValueIndex++;
            UpdateDisplayedPolygon();
            return _openGLCanvas3D.GetDisplayedImage(false);
        }

        //
        // ui events
        //

        private void RegisterUiEvents()
        {
            // A multiplier change re-renders immediately, without waiting for the next tick.
            _multiplierNum.ValueChanged += (s, e) => Link.RunEventHandler(UpdateDisplayedPolygon);
            _loopSecondsNum.ValueChanged += (s, e) => Link.RunEventHandler(UpdateTimerInterval);
            _refreshTimer.Tick += (s, e) => Link.RunEventHandler(() =>
            {
                // The index wraps around, e.g. with 4 samples, index 3 goes back to 0.
                _currentValueIndex = (_currentValueIndex + 1) % _valueResolution;
                UpdateDisplayedPolygon();
            });

            _saveToVideo.CheckedChanged += (s, e) => Link.RunEventHandler(SaveToVideoOnCheckedChanged);
            // Needed because AutoRefresh is off; otherwise canvas property changes would not
            // repaint.
            _openGLCanvas3D.PropertyChanged += (s, e) => _openGLCanvas3D.RefreshWindow();
        }

        private void SaveToVideoOnCheckedChanged()
        {
            Link.RunBlocking(() =>
            {
                // combo-box
                VideoFormat format = SaveVideoInfo.ToVideoFormat((SaveVideoFormat)_saveToVideo.SelectedItem.Tag);
                // The format comes from the tag of the selected menu item; SaveToVideo returns
                // early if the file dialog is cancelled.
                SaveToVideo(format);

                // toggle result
                _saveToVideo.Checked = !_saveToVideo.Checked;
            });
        }

        private void SaveToVideo(VideoFormat format)
        {
            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }

            DialogResult dialogResult = _saveVideoDialog.ShowDialog(this);
            if (dialogResult != DialogResult.OK)
            {
                // cancelled
                return;
            }

            // Stopping the timer keeps ticks from changing _currentValueIndex and repainting while
            // the presenter runs.
            _refreshTimer.Stop();

            // Matches the on-screen loop speed, e.g. 100 samples over 10 s gives 10 frames per
            // second.
            double frameRate = _valueResolution / (double)_loopSecondsNum.Value;
            // Frames are sized to the canvas control as it is currently laid out.
            var frameSize = new Size2<int>(_openGLCanvas3D.Size.Width, _openGLCanvas3D.Size.Height);

            _presenter.Value.SaveToVideo(_saveVideoDialog.FileName, format, frameRate, frameSize);

            _refreshTimer.Start();
        }

        private void UpdateTimerInterval()
        {
            // For example, 10 s over 100 samples gives 0.1 s and so a 100 ms interval. The Max
            // keeps the interval at least 1 ms, which also covers a loop length of 0.
            double periodSec = (double)_loopSecondsNum.Value / _valueResolution;
            _refreshTimer.Interval = Math.Max((int)(periodSec * 1000), 1);
        }

        private void UpdateDisplayedPolygon()
        {
            // Nodes and _positions have equal length because both are built from gridPoints.
            PointF3D[] displacedPositions = GetDisplacedPositions();
            for (int i = 0; i < _polygon.Nodes.Count; i++)
            {
                NodeComponent node = _polygon.Nodes[i];
                node.Position = displacedPositions[i];
                // A node whose series is shorter than the current index shows value 0.
                node.Value = _currentValueIndex < _values[i].Length ? (float)_values[i][_currentValueIndex] : 0;
            }

            UpdateAxisLabelMultipliers();
            _openGLCanvas3D.RefreshWindow();
        }


        /* Utilities */

        private PointF3D[] GetDisplacedPositions()
        {
            // Entries are filled only for nodes that have an amplitude and a sample at the index;
            // all other entries keep the array's default value.
            var displacedPositions = new PointF3D[_positions.Length];
            for (int i = 0; i < displacedPositions.Length; i++)
            {
                PointF3D position = _positions[i];
                double? zeroFrequencyAmplitude = _zeroFrequencyAmplitudes[i];
                if (zeroFrequencyAmplitude.HasValue && _currentValueIndex < _values[i].Length)
                {
                    double v = _values[i][_currentValueIndex];
                    double m = (double)_multiplierNum.Value;
                    // Exaggerates the deviation from the zero-frequency amplitude, e.g. v = 0.3,
                    // amplitude 0.1, multiplier 10 gives (0.2 × 10) + 0.1 = 2.1, which is added
                    // along the value type's axis.
                    double offset = (v - zeroFrequencyAmplitude.Value) * m + zeroFrequencyAmplitude.Value;
                    switch (_valueType)
                    {
                        case GraphDataValueType.DisplacementInX:
                        case GraphDataValueType.VelocityX:
                        case GraphDataValueType.AccelerationX:
                        case GraphDataValueType.StrainX:
                            displacedPositions[i] = new PointF3D((float)(position.X + offset), position.Y, position.Z);
                            break;
                        case GraphDataValueType.DisplacementInY:
                        case GraphDataValueType.VelocityY:
                        case GraphDataValueType.AccelerationY:
                        case GraphDataValueType.StrainY:
                            displacedPositions[i] = new PointF3D(position.X, (float)(position.Y + offset), position.Z);
                            break;
                        case GraphDataValueType.DisplacementInZ:
                        case GraphDataValueType.VelocityZ:
                        case GraphDataValueType.AccelerationZ:
                        case GraphDataValueType.StrainZ:
                            displacedPositions[i] = new PointF3D(position.X, position.Y, (float)(position.Z + offset));
                            break;
                        // Any value type not tied to X, Y or Z makes every render throw, starting
                        // with the one at the end of SetupDisplay.
                        default:
                            throw new InvalidOperationException("Value type is not applicable for display of ODS.");
                    }
                }
            }
            return displacedPositions;
        }

        private void UpdateAxisLabelMultipliers()
        {
            // All three axes are reset to 1 first, so only the axis matching the current value
            // type carries the multiplier.
            _axesOverlay.XLabelMultiplier = _axesOverlay.YLabelMultiplier = _axesOverlay.ZLabelMultiplier = 1;
            switch (_valueType)
            {
                case GraphDataValueType.DisplacementInX:
                case GraphDataValueType.VelocityX:
                case GraphDataValueType.AccelerationX:
                case GraphDataValueType.StrainX:
                    _axesOverlay.XLabelMultiplier = (float)_multiplierNum.Value;
                    break;
                case GraphDataValueType.DisplacementInY:
                case GraphDataValueType.VelocityY:
                case GraphDataValueType.AccelerationY:
                case GraphDataValueType.StrainY:
                    _axesOverlay.YLabelMultiplier = (float)_multiplierNum.Value;
                    break;
                case GraphDataValueType.DisplacementInZ:
                case GraphDataValueType.VelocityZ:
                case GraphDataValueType.AccelerationZ:
                case GraphDataValueType.StrainZ:
                    _axesOverlay.ZLabelMultiplier = (float)_multiplierNum.Value;
                    break;
                default:
                    throw new InvalidOperationException("Value type is not applicable for display of ODS.");
            }
        }

        #region IView

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager =>
            _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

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

        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary>
        /// Indicates whether the user request to close the window should be vetoed.
        /// Some dialogs should not close right away after the user clicks the OK
        /// button, and should instead stay open until some background operation
        /// is completed.
        /// </summary>
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            // The presenter is held lazily and is created when SaveToVideo first reads its Value.
            _presenter = factory.CreatePresenter<VibrographyOdsPresenter>();
        }

        public void ReleaseResources()
        {
            // Stops the animation source and releases the canvas together with its OpenGL
            // resources.
            _refreshTimer.Dispose();
            _openGLCanvas3D.Dispose();
        }

        #endregion

        #region IModalDialog

        public EnhancedDialogResult ShowModal()
        {
            // Guards against opening an empty view; SetupDisplay sets this flag only after a full,
            // validated setup.
            if (!_displayInitialized)
            {
                throw new InvalidOperationException(
                    $"Display is not initialized! Use {nameof(SetupDisplay)}() method first!");
            }

            DialogResult result = ShowDialog();
            // _closeBtn carries DialogResult.OK, so closing through it returns OK cast directly to
            // EnhancedDialogResult.
            return (EnhancedDialogResult)result;
        }

        #endregion

    }
}
