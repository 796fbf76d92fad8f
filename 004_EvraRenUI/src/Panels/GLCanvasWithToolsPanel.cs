/*
 * Shows one camera's image on an OpenGL canvas, with a side toolbar of view buttons, and acts as
 * the view for a set of presenters. The constructor builds and registers a fixed set of overlays
 * and HUDs and wires the toolbar. Reinitialize must run before anything else, because it chooses
 * the presenters for the scene type, and the toolbar handlers and every redraw made here go
 * through the lazily created main presenter. The presenter then pushes state in through the public
 * Set, Show and Display methods, which mostly do their work inside Link.RunBlocking and redraw
 * through OpenGLCanvasRefreshWindow. Button toggles go the other way: they change the canvas or an
 * overlay, tell the presenter and redraw, while canvas and image-overlay property changes are
 * copied back into the check boxes.
 */
using EvraRen.Utilities;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Windows;
using EvraRen.UI.Base.Controls.Overlays;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Controls.Overlays;
using EvraRen.UI.Properties;
using EvraRen.Utilities.DomainTools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FontMercury.Sharp;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Overlays;
using OpenGLCanvas2DProps.HUDs;
using OpenGLCanvasBase;
using EvraRen.UI.Base;
using EvraRen.Domain.Repository;

namespace EvraRen.UI.Panels
{
    /// <summary>
    /// Both the image view and the displayed-image source for one camera slot, identified by Id.
    /// The constructor fills the readonly overlay fields. Presenter-driven calls need Link and
    /// Reinitialize to be set up first; while Link is null, the RunBlocking wrappers do nothing.
    /// </summary>
    [SuppressMessage( "Maintainability", "CC0091:Use static method", Justification = "Debug only" )]
    [SuppressMessage( "Maintainability", "CC0022:Method is too long", Justification = "Will be refactored")]
    public class GLCanvasWithToolsPanel : UserControl, IGLCanvasWithToolsView, IDisplayedCanvasImageProvider
    {
        /// <summary>
        /// Read once in the constructor. Its debugging parameters choose the OpenGL debug context
        /// and how every texture is created in this class.
        /// </summary>
        private readonly SystemSettings _systemSettings;
        private readonly ImageOverlay _imageOverlay;
        private readonly ColorMapOverlay _distortionsMapOverlay;
        private readonly TargeterOverlay _targeterOverlay;
        private readonly TargeterOverlay _opticalAxisOverlay;
        private readonly TargeterOverlay _aoiOverlay;
        private readonly MaskOverlay _focusToolOverlay;
        private readonly ResultingAreaOverlay _resultingAreaOverlay;
        private readonly ResultingThermalAreaOverlay _resultingThermalAreaOverlay;
        private readonly ResultingFieldOverlay _resultingFieldOverlay;
        private readonly InputAreaOverlay _inputAreaOverlay;
        private readonly InputThermalAreaOverlay _inputThermalAreaOverlay;
        private readonly InputFieldOverlay _inputFieldOverlay;
        private readonly CoordinateSystem2DOverlay _coordinateSystem2DOverlay;
        private readonly CoordinateSystem3DOverlay _coordinateSystem3DOverlay;
        private readonly CalibrationProbesOverlay _calibrationProbesOverlay;
        private readonly CalibrationLinesOverlay _calibrationLinesOverlay;
        private readonly ThermalProbesOverlay _thermalProbesOverlay;
        private readonly CaliperLinesOverlay _caliperLinesOverlay;
        private readonly ScaleCaliperLinesOverlay _scaleCaliperLinesOverlay;
        private readonly LinearColorScaleHud _distortionsMapScale;
        private readonly MessageHud _shownValuesHud;
        private readonly HistogramHud _histogramHud;
        private readonly MessageHud _messageHud;
        /// <summary>
        /// Holds the probe, gauge and input-area overlays that are configured together through
        /// ForEach loops: camera status, calibration, interactivity, template sizes, tracked data
        /// and disposal. Overlays kept only in local variables in the constructor are reached
        /// through this list alone.
        /// </summary>
        private readonly List<PrimitivesOverlayBase> _allPrimitivesOverlays = new List<PrimitivesOverlayBase>();

        /// <summary>
        /// Lazy wrappers come from the presenter factory in Reinitialize. Reading .Value before
        /// Reinitialize has assigned _presenter fails on a null field, so refreshes and handlers
        /// depend on that call order.
        /// </summary>
        private Lazy<GLCanvasWithToolsPresenter> _presenter;
        private Lazy<SceneAoiPresenter> _aoiPresenter;
        private Lazy<ToolsPresenter> _toolsPanelPresenter;

        /// <summary>
        /// Image size of the last displayed frame. A value of 0 in both fields means no frame has
        /// been shown since construction or since the last Reinitialize, and DisplaySceneImage
        /// treats that case as a first image.
        /// </summary>
        private int _lastImageWidth;
        private int _lastImageHeight;

        /// <summary>
        /// Set once the one-time camera-status setup in Reinitialize has run. Later calls to
        /// Reinitialize only swap presenters.
        /// </summary>
        private bool _uiInitialized;
        /// <summary>
        /// These three flags are combined in UpdateCustomCursor in a fixed order of precedence.
        /// Only the first one that is true picks the cursor.
        /// </summary>
        private bool _interactivityUnavailableCursor;
        private bool _primitivesAddedCursor;
        private bool _addingDisabledCursor;
        /// <summary>
        /// Remembered so that UpdateVisibilityOfTools can show either the save-video button or the
        /// stop-video button, never both, each time it recomputes visibility.
        /// </summary>
        private bool _stopVideoVisible;
        /// <summary>
        /// Image-tool half of the metrology button's enabled state. The other half is the
        /// coordinate-system check box, so SetCoordinateSystemBtnChecked and SetImageToolsEnabled
        /// each combine their own value with the other half.
        /// </summary>
        private bool _metrologyToolEnabled = true;
        private ICursorManager _cursorManager;
        private IPresenterFactory _factory;
        /// <summary>
        /// Kept so that Reinitialize can pass the latest calibration state to the primitive
        /// overlays, even when SetCameraCalibrated was called before the one-time setup.
        /// </summary>
        private bool _isCameraCalibrated = false;

        private IContainer components;
        private OpenGLCanvas2D _openGLCanvas;
        private IconButton _fitToWindow;
        private IconCheckBox _invertColors;
        private IconCheckBox _clippingsAndHistogram;
        private IconCheckBox _flipHorizontally;
        private IconCheckBox _flipVertically;
        private IconCheckBox _rotateLeft;
        private IconCheckBox _rotateRight;
        private IconCheckBox _focusTool;
        private IconCheckBox _gridTool;
        private Label _educationLabel;
        private IconButton _copyToClipboard;
        private IconButton _zoomOneToOne;
        private IconButton _saveVideoSequence;
        private IconCheckBox _hideLabels;
        private ToolStripSeparator _toolStripSeparator2;
        private IconCheckBox _showCoordSystemBtn;
        private IconButton _saveImageAs;
        private SaveFileDialog _saveAs;
        private IconCheckBox _showMetrologyTool;
        private IconCheckBox _pseudoColors;
        private IconButton _stopVideoSequence;
        private Label _pointGroupWarningLabel;
        private IconCheckBox _clipBackground;
        private IconCheckBox _hideProbes;
        private IconCheckBox _showOpticalAxis;
        private FlowLayoutPanel _menuPanel;
        private ToolTip toolTip1;
        private TableLayoutPanel tableLayoutPanel1;
        private SplitContainer _splitContainerToolbox;
        private IconButton _showSidePanel;
        private Label _coordinatesLabel;

        /// <summary>Initializes new instance of the <see cref="GLCanvasWithToolsPanel"/> class.</summary>
        public GLCanvasWithToolsPanel()
        {
            // Builds the designer controls first, because every line below uses the canvas, the
            // buttons or the split container it creates.
            InitializeComponent();

            // In the designer the panel stops here, so all overlay fields stay null and no OpenGL
            // context is created.
            if ( FormExtensions.IsInDesignMode() )
            {
                return;
            }

            // The education banner appears only when the current license has the Education
            // designation.
            _educationLabel.Visible = RegistrationManager.Instance.CurrentLicense.LicenseDesignation == LicenseDesignation.Education;

            _systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

            // The OpenGL context must exist before any overlay or texture is created on this
            // canvas.
            _openGLCanvas.InitGL( _systemSettings.DebuggingParameters.UseOpenGlDebugContext );

            _openGLCanvas.FitToWindow();
            // Overrides the designer's AutoRefresh = true. From here on the canvas is redrawn only
            // through explicit RefreshWindow calls, mostly OpenGLCanvasRefreshWindow, which also
            // notifies the presenter.
            _openGLCanvas.AutoRefresh = false;
            // The image overlay gets its pseudo-color lookup texture up front, so toggling
            // PseudoColors later needs no new texture.
            _imageOverlay = new ImageOverlay( _openGLCanvas )
            {
                PseudoColorsTexture = OpenGLCanvasHelper.GetPseudoColorsTexture()
            };
            // Lets changes made on the overlay itself be copied back into the invert, clippings
            // and pseudo-color buttons.
            _imageOverlay.PropertyChanged += ImageOverlay_PropertyChanged;
            _openGLCanvas.RegisterOverlay( _imageOverlay );

            // The distortions map and its scale HUD start hidden. They become visible only through
            // ShowOrHideDistortionsMap.
            _distortionsMapOverlay =new ColorMapOverlay(_openGLCanvas){Visible = false};
            _openGLCanvas.RegisterOverlay(_distortionsMapOverlay);

            _targeterOverlay = new TargeterOverlay( _openGLCanvas ) {Visible = false};
            _openGLCanvas.RegisterOverlay( _targeterOverlay );

            // The optical-axis crosshair is display-only, with a 3-pixel line and movement and
            // selection turned off. Its one vertical and one horizontal origin are placeholders
            // that SetOpticalAxis overwrites at index 0, so they must exist before the first call.
            _opticalAxisOverlay = new TargeterOverlay( _openGLCanvas ) {LineWidth = 3, MovementEnabled = false, SelectionEnabled = false, Visible = false };
            _opticalAxisOverlay.VerticalLineOrigins.Add( PointF.Empty );
            _opticalAxisOverlay.HorizontalLineOrigins.Add( PointF.Empty );
            _openGLCanvas.RegisterOverlay( _opticalAxisOverlay );

            // The AOI overlay starts with exactly two vertical and two horizontal lines.
            // SetAoiProperties, GetAoiSelection and the TargeterMoved handler all index [0] and
            // [1].
            _aoiOverlay = new TargeterOverlay( _openGLCanvas ) { Visible = false, LineColor = Color.GreenYellow };
            _aoiOverlay.VerticalLineOrigins.Add( PointF.Empty );
            _aoiOverlay.VerticalLineOrigins.Add( PointF.Empty );
            _aoiOverlay.HorizontalLineOrigins.Add( PointF.Empty );
            _aoiOverlay.HorizontalLineOrigins.Add( PointF.Empty );
            _openGLCanvas.RegisterOverlay( _aoiOverlay );

            // A green mask with alpha 120 of 255, so the image stays visible under the pixels that
            // the focus tool marks.
            _focusToolOverlay = new MaskOverlay( _openGLCanvas ) { Visible = false, Color = Color.FromArgb( 120, 0, 255, 0 ) };
            _openGLCanvas.RegisterOverlay( _focusToolOverlay );

            // The resulting-area, thermal-area and field overlays are kept outside
            // _allPrimitivesOverlays. The AreFullfieldResultsShown property and the tracked-data
            // methods handle them separately.
            _resultingAreaOverlay = new ResultingAreaOverlay( _openGLCanvas );
            _resultingThermalAreaOverlay = new ResultingThermalAreaOverlay( _openGLCanvas );
            _resultingFieldOverlay = new ResultingFieldOverlay( _openGLCanvas );
            var surfacesOverlay = new SurfacesOverlay( _openGLCanvas );

            _inputAreaOverlay = new InputAreaOverlay( _openGLCanvas );
            _inputThermalAreaOverlay = new InputThermalAreaOverlay( _openGLCanvas );
            _inputFieldOverlay = new InputFieldOverlay( _openGLCanvas );

            // The surfaces overlay is reachable only through the list, like the other locals added
            // below.
            _allPrimitivesOverlays.Add( surfacesOverlay );
            _allPrimitivesOverlays.Add( _inputAreaOverlay );
            _allPrimitivesOverlays.Add( _inputThermalAreaOverlay );
            _allPrimitivesOverlays.Add( _inputFieldOverlay );

            var strainGaugesOverlay = new StrainGaugesOverlay( _openGLCanvas );
            var neckGaugesOverlay = new NeckGaugesOverlay( _openGLCanvas );

            _allPrimitivesOverlays.Add( strainGaugesOverlay );
            _allPrimitivesOverlays.Add( neckGaugesOverlay );

            // The 2D coordinate system gets its canvas extent later, from DisplaySceneImage, once
            // the frame size is known.
            _coordinateSystem2DOverlay = new CoordinateSystem2DOverlay( _openGLCanvas, true );
            _coordinateSystem3DOverlay = new CoordinateSystem3DOverlay( _openGLCanvas );

            var pointProbesOverlay = new PointProbesOverlay( _openGLCanvas );
            var rigidPlaneProbesOverlay = new RigidPlaneProbesOverlay( _openGLCanvas );
            _calibrationProbesOverlay = new CalibrationProbesOverlay( _openGLCanvas );
            _calibrationLinesOverlay = new CalibrationLinesOverlay( _openGLCanvas );
            _thermalProbesOverlay = new ThermalProbesOverlay( _openGLCanvas );
            var lineProbesOverlay = new LineProbesOverlay( _openGLCanvas );
            var chainProbesOverlay = new ChainProbesOverlay( _openGLCanvas );
            var polylineProbesOverlay = new PolylineProbesOverlay( _openGLCanvas );
            var forceGaugesOverlay = new ForceGaugesOverlay( _openGLCanvas );
            var pointGroupsOverlay = new PointGroupsOverlay( _openGLCanvas );
            var angleProbesOverlay = new AngleProbesOverlay( _openGLCanvas );
            var shearProbesOverlay = new ShearProbesOverlay( _openGLCanvas );
            var crackProbeOverlay = new CrackProbeOverlay( _openGLCanvas );
            var torsionProbesOverlay = new TorsionProbesOverlay( _openGLCanvas );

            _allPrimitivesOverlays.Add( pointProbesOverlay );
            _allPrimitivesOverlays.Add( rigidPlaneProbesOverlay );
            _allPrimitivesOverlays.Add( _calibrationProbesOverlay );
            _allPrimitivesOverlays.Add( _calibrationLinesOverlay );
            _allPrimitivesOverlays.Add( _thermalProbesOverlay );
            _allPrimitivesOverlays.Add( lineProbesOverlay );
            _allPrimitivesOverlays.Add( chainProbesOverlay );
            _allPrimitivesOverlays.Add( polylineProbesOverlay );
            _allPrimitivesOverlays.Add( forceGaugesOverlay );
            _allPrimitivesOverlays.Add( pointGroupsOverlay );
            _allPrimitivesOverlays.Add( angleProbesOverlay );
            _allPrimitivesOverlays.Add( shearProbesOverlay );
            _allPrimitivesOverlays.Add( crackProbeOverlay );
            _allPrimitivesOverlays.Add( torsionProbesOverlay );

            // Caliper and scale-caliper overlays are handled one by one, not through the list,
            // because they take measuring data instead of reference tracked data.
            _caliperLinesOverlay = new CaliperLinesOverlay( _openGLCanvas );

            _scaleCaliperLinesOverlay = new ScaleCaliperLinesOverlay( _openGLCanvas );
            // Scale changes and removals on the scale caliper are forwarded to the tools presenter
            // through OnScaleCaliperScaleChanged and OnScaleCaliperRemoved.
            _scaleCaliperLinesOverlay.ScaleChanged += OnScaleCaliperScaleChanged;
            _scaleCaliperLinesOverlay.ScaleCaliperRemoved += OnScaleCaliperRemoved;

            _distortionsMapScale = new LinearColorScaleHud(_openGLCanvas){Visible = false};
            _openGLCanvas.RegisterOverlay(_distortionsMapScale);

            // The coordinates label follows the mouse over the canvas and is cleared when the
            // mouse leaves.
            _openGLCanvas.MouseLeave += GlCanvas_MouseLeave;
            _openGLCanvas.MouseMove += GlCanvas_MouseMove;

            // A bold top-left HUD with a background, filled by UpdateShownValues with the text
            // built by the presenter.
            _shownValuesHud = new MessageHud( _openGLCanvas )
                                 {
                                     FontStyle = FontStyle.Bold,
                                     Placement = MessagePlacementType.TopLeft,
                                     BackgroundEnabled = true
                                 };
            _openGLCanvas.RegisterOverlay( _shownValuesHud );

            _histogramHud = new HistogramHud( _openGLCanvas ) { Visible = false };
            _openGLCanvas.RegisterOverlay( _histogramHud );

            // A large light-gray HUD that DisplaySceneImage uses for the "image not found" and
            // "motion removal failed" messages. It is cleared when a frame displays.
            _messageHud = new MessageHud( _openGLCanvas ) {FontEmSize = 40, TextColor = Color.LightGray};
            _openGLCanvas.RegisterOverlay( _messageHud );

            // A large, mostly transparent "Trial" watermark, visible only when the license
            // designation is Trial.
            var trialEditionHud = new MessageHud( _openGLCanvas )
                                    {
                                        Message = "Trial",
                                        FontEmSize = 240,
                                        FontStyle = FontStyle.Italic,
                                        Transparency = 0.75f,
                                        Visible = RegistrationManager.Instance.CurrentLicense.LicenseDesignation == LicenseDesignation.Trial
                                    };
            _openGLCanvas.RegisterOverlay( trialEditionHud );

            // Canvas events are registered only after every overlay exists. RegisterUiEvents comes
            // after, because its handlers capture the overlay fields.
            _openGLCanvas.RegisterEvents();
            RegisterUiEvents();

            // A subscription to the application-wide registration manager. ReleaseResources
            // removes it, so the singleton stops calling into this panel.
            RegistrationManager.Instance.UiAccessChanged += RegistrationManager_UiAccessChanged;

            // Theme colors are applied only after the control tree is complete, so the settings
            // reach every child control.
            ColorSetupFactory.SetControlColorSettings( this );

            // Keeps the toolbox pane's minimum width in step with its buttons whenever one of them
            // resizes.
            SetButtonsResize();

            // Collapses or expands the toolbar pane. The chevron icon is then set to match the new
            // state: right when collapsed, left when expanded.
            _showSidePanel.Click += ( s, e ) => Link.RunEventHandler( () =>
            {
                var cont = _splitContainerToolbox;

                cont.Panel1Collapsed = !cont.Panel1Collapsed;
                _showSidePanel.IconChar = _splitContainerToolbox.Panel1Collapsed ? FontMercury.Sharp.IconChar.AngleDoubleRight : FontMercury.Sharp.IconChar.AngleDoubleLeft;
            } );

            // Pressing on the split container recomputes the minimum width of the toolbar pane
            // before the splitter can be dragged.
            _splitContainerToolbox.MouseDown += _splitContainerToolbox_MouseDown;
        }

        /// <summary>
        /// Converts the mouse position to image pixel coordinates. Points outside the image read
        /// "X:0 Y:0". For example, with a 640×480 image, a mouse position mapping to (-3, 10) shows
        /// zeros, and (100, 50) shows "X:100 Y:50".
        /// </summary>
        private void GlCanvas_MouseMove( object sender, MouseEventArgs e )
        {
            var glCanvas2D = (OpenGLCanvas2D)sender;
            var imagePoint = glCanvas2D.ConvertScreenToImagePoint( e.Location.X, e.Location.Y );
            // Outside means a negative coordinate, or a coordinate past the canvas bounding
            // rectangle's width or height.
            if ( imagePoint.X < 0 || imagePoint.Y < 0 || glCanvas2D.BoundingRectangle.Width - imagePoint.X < 0 || glCanvas2D.BoundingRectangle.Height - imagePoint.Y < 0 )
            {
                _coordinatesLabel.Text = $"X:{0} Y:{0}";
                return;
            }

            _coordinatesLabel.Text = $"X:{imagePoint.X} Y:{imagePoint.Y}";
        }

        private void GlCanvas_MouseLeave( object sender, EventArgs e )
        {
            _coordinatesLabel.Text = string.Empty;
        }

        private void _splitContainerToolbox_MouseDown( object sender, MouseEventArgs e )
        {
            SetMinimumSizeForToolboxPanel();
        }

        /// <inheritdoc />
        public ICursorManager CursorManager => _cursorManager ?? ( _cursorManager = new CursorManager( this ) );

        /// <inheritdoc />
        public WindowId Id { get; set; }

        /// <inheritdoc />
        public IUserInterfaceLink Link { get; set; }

        /// <inheritdoc />
        public bool VetoWindowClose { get; set; }

        /// <inheritdoc />
        bool IView.Enabled
        {
            // Explicit implementation that forwards the view's Enabled flag to the WinForms
            // control's own Enabled property.
            get => Enabled;
            set => Enabled = value;
        }

        /// <inheritdoc />
        public void Reinitialize( IPresenterFactory factory )
        {
            // Kept for later use. The switch below reuses a presenter the factory already holds,
            // or creates the variant that matches the scene type.
            _factory = factory;

            // Only mono and stitched-mono scenes fetch a ToolsPresenter, so for stereo scenes
            // _toolsPanelPresenter keeps its earlier value, and on a first call it stays null. The
            // null checks further down depend on this.
            switch ( Id.SceneType )
            {
                case SceneGroupConfigType.Mono: // cam storage index can`t be > 0
                    _toolsPanelPresenter = factory.GetPresenter<ToolsPresenter>();
                    _presenter = factory.GetPresenter<GLCanvasWithToolsPresenter>() ?? factory.CreatePresenter<GLCanvasWithToolsMonoPresenter, GLCanvasWithToolsPresenter>();
                    _aoiPresenter = factory.GetPresenter<SceneAoiPresenter>() ?? factory.CreatePresenter<MonoSceneAoiPresenter, SceneAoiPresenter>();
                    break;

                case SceneGroupConfigType.Stereo:
                    _presenter = factory.GetPresenter<GLCanvasWithToolsPresenter>() ?? factory.CreatePresenter<GLCanvasWithToolsStereoPresenter, GLCanvasWithToolsPresenter>();
                    _aoiPresenter = factory.GetPresenter<SceneAoiPresenter>() ?? factory.CreatePresenter<StereoSceneAoiPresenter, SceneAoiPresenter>();
                    break;

                case SceneGroupConfigType.StitchedMono:// cam storage index can`t be > 0
                    _toolsPanelPresenter = factory.GetPresenter<ToolsPresenter>();
                    _presenter = factory.GetPresenter<GLCanvasWithToolsPresenter>() ?? factory.CreatePresenter<GLCanvasWithToolsStitchedMonoPresenter, GLCanvasWithToolsPresenter>();
                    _aoiPresenter = factory.GetPresenter<SceneAoiPresenter>() ?? factory.CreatePresenter<StitchedMonoSceneAoiPresenter, SceneAoiPresenter>();
                    break;

                case SceneGroupConfigType.StitchedStereo:
                    _presenter = factory.GetPresenter<GLCanvasWithToolsPresenter>() ?? factory.CreatePresenter<GLCanvasWithToolsStitchedStereoPresenter, GLCanvasWithToolsPresenter>();
                    _aoiPresenter = factory.GetPresenter<SceneAoiPresenter>() ?? factory.CreatePresenter<StitchedStereoSceneAoiPresenter, SceneAoiPresenter>();
                    break;

                // Any scene type other than the four handled cases makes the panel unusable, and
                // the exception leaves _uiInitialized unset.
                default:
                    throw new NotSupportedException( "Specified scene type is not supported by the GLCanvasWithToolsPanel." );
            }

            // This block runs once per panel. The overlays keep the camera status decided for the
            // first Id used here.
            if ( !_uiInitialized )
            {
                UpdateVisibilityOfTools();

                // Tells the 3D coordinate system overlay whether this panel shows the first camera
                // of the scene, which is storage index 0.
                _coordinateSystem3DOverlay.InitCameraStatus( Id.CamStorageIndex == 0 );

                // 2D handling and unit conversions apply to every mono scene, including stitched
                // mono, while width support is limited to plain mono scenes.
                var is2D = Id.SceneType.IsMono();
                var isWidthSupported = Id.SceneType == SceneGroupConfigType.Mono;
                var areConversionsSupported = Id.SceneType.IsMono();

                _resultingAreaOverlay.ReinitCameraStatus( is2D );
                _resultingThermalAreaOverlay.ReinitCameraStatus( is2D );
                _resultingFieldOverlay.ReinitCameraStatus( is2D );
                _allPrimitivesOverlays.ForEach( item => item.ReinitCameraStatus( is2D, isWidthSupported, areConversionsSupported ) );
                // Reapplies the stored calibration flag, because SetCameraCalibrated may have run
                // before the overlays got their camera status.
                _allPrimitivesOverlays.ForEach(item => item.SetCameraCalibrated(_isCameraCalibrated));
                _caliperLinesOverlay.ReinitCameraStatus( is2D, isWidthSupported, areConversionsSupported );
                _scaleCaliperLinesOverlay.ReinitCameraStatus( is2D, isWidthSupported, areConversionsSupported );

                // Parallel vision and all types of software stitching do not support direct manipulation of the coordinate systems.
                var noCoordManipulation = Id.SceneType == SceneGroupConfigType.StitchedMono;

                // The &= can only switch coordinate-system manipulation off. A value turned off
                // here is never turned back on by this method.
                _coordinateSystem2DOverlay.ManipulationAndSelectionEnabled &= !noCoordManipulation;
                _coordinateSystem3DOverlay.ManipulationAndSelectionEnabled &= !noCoordManipulation;

                _uiInitialized = true;
            }

            // Resetting the stored size makes the next DisplaySceneImage call treat its frame as a
            // first image. That rebuilds canvas metrics and the targeter, and rescales the
            // coordinate system for the possibly different camera.
            _lastImageWidth = _lastImageHeight = 0;
        }

        /// <inheritdoc />
        public void ReleaseResources()
        {
            // Disposes the overlays this panel tracks, then the canvas that owns their GL context.
            _allPrimitivesOverlays.ForEach( item => item.Dispose() );
            _resultingAreaOverlay.Dispose();
            _resultingThermalAreaOverlay.Dispose();
            _resultingFieldOverlay.Dispose();
            _calibrationLinesOverlay.Dispose();
            _openGLCanvas.Dispose();
            // Unsubscribing from the singleton's event ends the callbacks into this disposed
            // panel.
            RegistrationManager.Instance.UiAccessChanged -= RegistrationManager_UiAccessChanged;
        }

        /// <summary>
        /// Wires every toolbar control and canvas event. Each handler runs inside
        /// Link.RunEventHandler and reads Link when the event fires, so Link must be set before the
        /// user can interact.
        /// </summary>
        private void RegisterUiEvents()
        {
            // Only reports the new state. The presenter answers through SetOpticalAxis and
            // SetOpticalAxisBtnEnabledAndChecked, which move and show the crosshair.
            _showOpticalAxis.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                                 {
                                                                                     _presenter.Value.SetOpticalAxisShown( _showOpticalAxis.Checked );
                                                                                 } );

            _showCoordSystemBtn.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                                    {
                                                                                        // The presenter may refuse the change. In that case
                                                                                        // the check box is flipped back, so it keeps showing
                                                                                        // the state the presenter accepted.
                                                                                        if ( !_presenter.Value.SetCoordSystemShown( _showCoordSystemBtn.Checked ) )
                                                                                        {
                                                                                            _showCoordSystemBtn.Checked = !_showCoordSystemBtn.Checked;
                                                                                        }
                                                                                    } );

            _showMetrologyTool.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                                   {
                                                                                       if ( !_presenter.Value.SetMetrologyToolShown( _showMetrologyTool.Checked ) )
                                                                                       {
                                                                                           _showMetrologyTool.Checked = !_showMetrologyTool.Checked;
                                                                                       }
                                                                                   } );

            // Changes the zoom only. Refreshing afterwards both redraws and notifies the presenter
            // through WindowCanvasRefreshed.
            _fitToWindow.Click += ( s, e ) => Link.RunEventHandler( () =>
                                                                    {
                                                                        _openGLCanvas.FitToWindow();
                                                                        OpenGLCanvasRefreshWindow();
                                                                    } );

            _zoomOneToOne.Click += ( s, e ) => Link.RunEventHandler( () =>
                                                                     {
                                                                         _openGLCanvas.SetZoomOneToOne();
                                                                         OpenGLCanvasRefreshWindow();
                                                                     } );

            // The overlay property changes here; the canvas is then redrawn.
            _invertColors.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                              {
                                                                                  _imageOverlay.Inverted = _invertColors.Checked;

                                                                                  OpenGLCanvasRefreshWindow();
                                                                              } );

            // One button drives both the clipping highlight in the image and the histogram HUD, so
            // the two always switch together.
            _clippingsAndHistogram.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                                       {
                                                                                           _imageOverlay.Clippings = _clippingsAndHistogram.Checked;
                                                                                           _histogramHud.Visible = _clippingsAndHistogram.Checked;

                                                                                           OpenGLCanvasRefreshWindow();
                                                                                       } );

            _pseudoColors.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                              {
                                                                                  _imageOverlay.PseudoColors = _pseudoColors.Checked;

                                                                                  OpenGLCanvasRefreshWindow();
                                                                              } );

            // Flip and rotate handlers notify the presenter first, passing this view so it can
            // record the per-camera setting, then apply the change to the canvas and redraw.
            _flipVertically.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                                {
                                                                                    _presenter.Value.SetFlipV( this, _flipVertically.Checked );

                                                                                    _openGLCanvas.FlipVertically = _flipVertically.Checked;
                                                                                    OpenGLCanvasRefreshWindow();
                                                                                } );

            _flipHorizontally.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                                  {
                                                                                      _presenter.Value.SetFlipH( this, _flipHorizontally.Checked );

                                                                                      _openGLCanvas.FlipHorizontally = _flipHorizontally.Checked;
                                                                                      OpenGLCanvasRefreshWindow();
                                                                                  } );

            _rotateRight.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                             {
                                                                                 _presenter.Value.SetRotateR( this, _rotateRight.Checked );

                                                                                 _openGLCanvas.RotateRight = _rotateRight.Checked;
                                                                                 OpenGLCanvasRefreshWindow();
                                                                             } );
            _rotateLeft.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                            {
                                                                                _presenter.Value.SetRotateL( this, _rotateLeft.Checked );

                                                                                _openGLCanvas.RotateLeft = _rotateLeft.Checked;
                                                                                OpenGLCanvasRefreshWindow();
                                                                            } );

            // Same pattern as flip and rotate, but the redraw and the presenter notification are
            // written out here instead of going through OpenGLCanvasRefreshWindow.
            _hideLabels.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                            {
                                                                                _presenter.Value.SetLabelsHidden( this, _hideLabels.Checked );

                                                                                _openGLCanvas.HideLabels = _hideLabels.Checked;
                                                                                _openGLCanvas.RefreshWindow();
                                                                                _presenter.Value.WindowCanvasRefreshed();
                                                                            } );

            // Hiding is a canvas-wide switch. When probes are shown again, the presenter is also
            // asked to show all probes, so probes hidden one by one return as well.
            _hideProbes.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                            {
                                                                                _openGLCanvas.HideComponentOverlays = _hideProbes.Checked;

                                                                                OpenGLCanvasRefreshWindow();

                                                                                // ShowAllProbes runs only when the button is
                                                                                // unchecked, after the redraw above.
                                                                                if ( !_hideProbes.Checked )
                                                                                {
                                                                                    _presenter.Value.ShowAllProbes();
                                                                                }
                                                                            } );

            // Turning the focus tool on fetches the in-focus pixel mask for this camera. Turning
            // it off only hides the overlay and keeps the last mask texture.
            _focusTool.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                           {
                                                                               _focusToolOverlay.Visible = _focusTool.Checked;

                                                                               if ( _focusToolOverlay.Visible )
                                                                               {
                                                                                   var focusedPixels = _presenter.Value.GetFocusedPixels( Id.CamStorageIndex );

                                                                                   // A null mask keeps whatever texture the overlay
                                                                                   // already had.
                                                                                   if ( focusedPixels != null )
                                                                                   {
                                                                                       // The overlay's current texture is passed in as the
                                                                                       // first argument, and the returned texture is
                                                                                       // assigned back to the overlay.
                                                                                       using ( var texture = GLResourceManager.Instance.CreateOrUpdateTexture( _focusToolOverlay.MaskTexture, null, focusedPixels, 0, true, _systemSettings.DebuggingParameters.DoNotUseImmutableTextureStorage ) )
                                                                                       {
                                                                                           _focusToolOverlay.MaskTexture = texture;
                                                                                       }
                                                                                   }
                                                                               }

                                                                               OpenGLCanvasRefreshWindow();
                                                                           } );

            // The grid tool is the movable targeter overlay. The presenter is told of its
            // visibility so it can be restored later through RestoreCameraParameters.
            _gridTool.CheckedChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                          {
                                                                              _presenter.Value.SetTargeterVisible( this, _gridTool.Checked );

                                                                              _targeterOverlay.Visible = _gridTool.Checked;

                                                                              OpenGLCanvasRefreshWindow();
                                                                          } );

            // Reports the x of both vertical lines and the y of both horizontal lines. The
            // targeter must hold at least two lines of each kind by now, which ReinitTargeter or
            // RestoreCameraParameters ensure.
            _targeterOverlay.TargeterMoved += ( s, e ) => Link.RunEventHandler( () =>
                                                                                {
                                                                                    _presenter.Value.SetTargeterLines( this,
                                                                                                                       _targeterOverlay.VerticalLineOrigins[0].X,
                                                                                                                       _targeterOverlay.VerticalLineOrigins[1].X,
                                                                                                                       _targeterOverlay.HorizontalLineOrigins[0].Y,
                                                                                                                       _targeterOverlay.HorizontalLineOrigins[1].Y );
                                                                                    OpenGLCanvasRefreshWindow();
                                                                                } );

            // Dragging an AOI line converts the four line positions into a rectangle and hands it
            // to the AOI presenter for this camera.
            _aoiOverlay.TargeterMoved += ( s, e ) => Link.RunEventHandler( () => _aoiPresenter.Value.UpdateCameraAoi( Id.CamStorageIndex, GetAoiSelection() ) );

            // When the canvas changes its own view state, the toolbar check boxes are updated to
            // match.
            _openGLCanvas.PropertyChanged += ( s, e ) => Link.RunEventHandler( () =>
                                                                               {
                                                                                   _flipVertically.Checked = _openGLCanvas.FlipVertically;
                                                                                   _flipHorizontally.Checked = _openGLCanvas.FlipHorizontally;
                                                                                   _rotateRight.Checked = _openGLCanvas.RotateRight;
                                                                                   _rotateLeft.Checked = _openGLCanvas.RotateLeft;
                                                                                   _hideLabels.Checked = _openGLCanvas.HideLabels;
                                                                                   _hideProbes.Checked = _openGLCanvas.HideComponentOverlays;
                                                                               } );

            // The displayed image may be null, for example when Link is null. In that case nothing
            // is copied.
            _copyToClipboard.Click += ( s, e ) => Link.RunEventHandler( () =>
                                                                        {
                                                                            using ( var bmp = AcquireDisplayedImage( true ) )
                                                                            {
                                                                                if ( bmp != null )
                                                                                {
                                                                                    // The second argument asks the clipboard to keep the
                                                                                    // data after the application exits, so the bitmap
                                                                                    // can be disposed right afterwards.
                                                                                    Clipboard.SetDataObject( bmp, true );
                                                                                }
                                                                            }
                                                                        } );

            // The dialog comes first. Cancelling returns before any image is captured.
            _saveImageAs.Click += ( s, e ) => Link.RunEventHandler( () =>
                                                                    {
                                                                        if ( _saveAs.ShowDialog() != DialogResult.OK )
                                                                        {
                                                                            return;
                                                                        }

                                                                        using ( var bmp = AcquireDisplayedImage( true ) )
                                                                        {
                                                                            // No capture happened, so nothing is written.
                                                                            if ( bmp == null)
                                                                            {
                                                                                return;
                                                                            }

                                                                            bmp.Save( _saveAs.FileName );
                                                                        }
                                                                    } );

            _saveVideoSequence.Click += ( s, e ) => Link.RunEventHandler( () =>
                                                                          {
                                                                              _presenter.Value.SaveVideoSequence( this );

                                                                          } );

            // Stop and save are shown as alternatives. SetStopVideoVisible decides which one is
            // visible.
            _stopVideoSequence.Click += ( s, e ) => Link.RunEventHandler( () => _presenter.Value.StopVideoSequence() );

            _clipBackground.CheckedChanged += ( s, e ) => Link.RunEventHandler( () => _openGLCanvas.ClipBackground = _clipBackground.Checked );

            // A right-button release on the canvas clears the presenter's reference-data
            // modifiers.
            _openGLCanvas.MouseUp += ( s, e ) => Link.RunEventHandler( () =>
                                                                       {
                                                                           if ( Link == null )
                                                                           {
                                                                               return;
                                                                           }

                                                                           if ( e.Button == MouseButtons.Right )
                                                                           {
                                                                               _presenter.Value.UncheckRefDataModifiers();
                                                                           }
                                                                       } );
        }

        /// <summary>
        /// Stores the flag for later calls to Reinitialize and pushes it to every primitive overlay
        /// right away.
        /// </summary>
        public void SetCameraCalibrated( bool calibrated )
        {
            _isCameraCalibrated = calibrated;
            _allPrimitivesOverlays.ForEach( item => item.SetCameraCalibrated( calibrated ) );
        }

        /// <summary>
        /// Recomputes which toolbar buttons are visible from the scene type, the project type and
        /// the restricted-access settings. SuspendLayout batches the changes into one layout pass.
        /// </summary>
        private void UpdateVisibilityOfTools()
        {
            SuspendLayout();

            var isMono = Id.SceneType.IsMono();
            // True only for thermal calibration projects whose camera or scene is thermal.
            var isThermalDeformed = Id.ProjectType == ProjectType.ThermalCalibration && Id.IsCameraOrSceneThermal;
            // The toolbar is restricted only when UI access is restricted and the settings also
            // ask to hide the camera tools panel.
            var isToolsPanelManipulationRestricted = RegistrationManager.Instance.IsUiAccessRestricted &&
                                                     EvraRen.UI.Base.Properties.Settings.Default.SystemParameters.RestrictedAccessParameters.HideCameraToolsPanel;

            // Under restriction, every button handled by this method is hidden.
            _showOpticalAxis.Visible = !isToolsPanelManipulationRestricted;

            // The coordinate system button is not offered for stitched stereo scenes or thermal
            // cameras of thermal calibration projects.
            _showCoordSystemBtn.Visible = Id.SceneType != SceneGroupConfigType.StitchedStereo &&
                                          !isThermalDeformed &&
                                          !isToolsPanelManipulationRestricted;

            // Metrology is limited to mono scene types, and is also hidden for thermal calibration
            // cameras.
            _showMetrologyTool.Visible = isMono &&
                                         !isThermalDeformed &&
                                         !isToolsPanelManipulationRestricted;

            // The separator appears only when at least one of the two buttons it separates is
            // visible.
            _toolStripSeparator2.Visible = ( _showCoordSystemBtn.Visible || _showMetrologyTool.Visible ) &&
                                           !isToolsPanelManipulationRestricted;

            _fitToWindow.Visible = !isToolsPanelManipulationRestricted;
            _zoomOneToOne.Visible = !isToolsPanelManipulationRestricted;
            _invertColors.Visible = !isToolsPanelManipulationRestricted;
            _pseudoColors.Visible = !isToolsPanelManipulationRestricted;
            _flipHorizontally.Visible = !isToolsPanelManipulationRestricted;
            _flipVertically.Visible = !isToolsPanelManipulationRestricted;
            _rotateLeft.Visible = !isToolsPanelManipulationRestricted;
            _rotateRight.Visible = !isToolsPanelManipulationRestricted;
            _hideLabels.Visible = !isToolsPanelManipulationRestricted;
            _hideProbes.Visible = !isToolsPanelManipulationRestricted;
            _copyToClipboard.Visible = !isToolsPanelManipulationRestricted;
            // These two lines show exactly one of save-video or stop-video, unless both are hidden
            // by restriction.
            _saveVideoSequence.Visible = !_stopVideoVisible && !isToolsPanelManipulationRestricted;
            _stopVideoSequence.Visible = _stopVideoVisible && !isToolsPanelManipulationRestricted;
            _clipBackground.Visible = !isToolsPanelManipulationRestricted;

            ResumeLayout();
        }

        /// <summary>
        /// Raised by the registration manager when UI access changes. The toolbar is rebuilt, and
        /// any open overlay context menu is removed, because its entries may depend on the old
        /// access level.
        /// </summary>
        private void RegistrationManager_UiAccessChanged( object sender, EventArgs e )
        {
            UpdateVisibilityOfTools();

            _allPrimitivesOverlays.ForEach( item => item.RemoveContextMenuIfAny() );
        }

        /// <summary>
        /// Copies the image overlay's state back into the buttons and the histogram HUD, then
        /// redraws, so changes made on the overlay and not through the toolbar stay visible in the
        /// toolbar.
        /// </summary>
        private void ImageOverlay_PropertyChanged( object sender, EventArgs e )
        {
            _invertColors.Checked = _imageOverlay.Inverted;
            _clippingsAndHistogram.Checked = _imageOverlay.Clippings;
            _histogramHud.Visible = _imageOverlay.Clippings;
            _pseudoColors.Checked = _imageOverlay.PseudoColors;

            OpenGLCanvasRefreshWindow();
        }

        /// <inheritdoc />
        public void RefreshCanvas()
        {
            // With Link null, no refresh happens.
            Link?.RunBlocking( OpenGLCanvasRefreshWindow );
        }

        /// <inheritdoc />
        public void UncheckRefDataModifiers()
        {
            Link?.RunBlocking( () => _presenter.Value.UncheckRefDataModifiers() );
        }

        /// <inheritdoc />
        public void AdvanceFrame( int frameOffset )
        {
            Link?.RunBlocking( () => _presenter.Value.AdvanceFrame( frameOffset ) );
        }

        /// <inheritdoc />
        public void SetCoordinateSystem2D( CoordinateSystem2D coordinateSystem, bool refreshCanvas )
        {
            Link?.RunBlocking( () =>
                               {
                                   // The earlier visibility is recorded so that a redraw also
                                   // happens when the coordinate system has just been hidden.
                                   var prevShown = _coordinateSystem2DOverlay.Visible;

                                   _coordinateSystem2DOverlay.SetCoordinateSystem( coordinateSystem );

                                   _scaleCaliperLinesOverlay.SetCoordinateSystem( coordinateSystem );
                                   _caliperLinesOverlay.SetCoordinateSystem( coordinateSystem );

                                   // A locked coordinate system also freezes both caliper
                                   // overlays, turning off their selection and interactivity
                                   // together.
                                   _scaleCaliperLinesOverlay.SelectionEnabled = _scaleCaliperLinesOverlay.InteractivityEnabled = !coordinateSystem.PositionLocked;
                                   _caliperLinesOverlay.SelectionEnabled = _caliperLinesOverlay.InteractivityEnabled = !coordinateSystem.PositionLocked;

                                   // Redraws only when an image is shown and the coordinate system
                                   // was or is visible. Otherwise nothing on screen changed.
                                   if ( refreshCanvas && _imageOverlay.Visible )
                                   {
                                       if ( prevShown || _coordinateSystem2DOverlay.Visible )
                                       {
                                           OpenGLCanvasRefreshWindow();
                                       }
                                   }

                                   // Copies the metrology-tool state stored in the coordinate
                                   // system into its button.
                                   _showMetrologyTool.Checked = coordinateSystem.MetrologyToolShown;
                               } );
        }

        public void SetCoordinateSystem3D( CoordinateSystem3D coordinateSystem, bool refreshCanvas )
        {
            Link?.RunBlocking( () =>
                               {
                                   var prevShown = _coordinateSystem3DOverlay.Visible;

                                   _coordinateSystem3DOverlay.SetCoordinateSystem3D( coordinateSystem );

                                   if ( refreshCanvas && _imageOverlay.Visible )
                                   {
                                       if ( prevShown || _coordinateSystem3DOverlay.Visible )
                                       {
                                           OpenGLCanvasRefreshWindow();
                                       }
                                   }
                               } );
        }

        /// <inheritdoc />
        public void SetOpticalAxis( DoublePoint centerPx, bool refreshCanvas )
        {
            Link?.RunBlocking( () =>
                               {
                                   // Both crosshair lines share the same origin. The vertical line
                                   // uses its X and the horizontal line uses its Y.
                                   _opticalAxisOverlay.VerticalLineOrigins[0] = (PointF)centerPx;
                                   _opticalAxisOverlay.HorizontalLineOrigins[0] = (PointF)centerPx;

                                   // Moving a hidden crosshair needs no redraw.
                                   if ( refreshCanvas && _opticalAxisOverlay.Visible )
                                   {
                                       OpenGLCanvasRefreshWindow();
                                   }
                               } );
        }

        /// <inheritdoc />
        public void SetOpticalAxisBtnEnabledAndChecked( bool isEnabled, bool isChecked, bool refreshCanvas )
        {
            Link?.RunBlocking( () =>
                               {
                                   _showOpticalAxis.Enabled = isEnabled;
                                   _showOpticalAxis.Checked = isChecked;

                                   var prev = _opticalAxisOverlay.Visible;

                                   // The crosshair is shown only when the button is both enabled
                                   // and checked. A redraw happens only when that visibility
                                   // actually changed.
                                   _opticalAxisOverlay.Visible = isEnabled && isChecked;

                                   if ( refreshCanvas && prev != _opticalAxisOverlay.Visible )
                                   {
                                       OpenGLCanvasRefreshWindow();
                                   }
                               } );
        }

        /// <inheritdoc />
        public void SetCoordinateSystemBtnEnabled( bool value )
        {
            Link?.RunBlocking( () => _showCoordSystemBtn.Enabled = value );
        }

        /// <inheritdoc />
        public void SetCoordinateSystemBtnChecked( bool value )
        {
            Link?.RunBlocking( () =>
                               {
                                   _showCoordSystemBtn.Checked = value;
                                   // The metrology button is usable only while the coordinate
                                   // system is shown and the image tools are enabled.
                                   _showMetrologyTool.Enabled = value && _metrologyToolEnabled;
                               } );
        }

        /// <inheritdoc />
        public void SetScaleCaliperEnabled( bool value )
        {
            // Runs directly, without RunBlocking, and requires _toolsPanelPresenter to have been
            // set by a mono or stitched-mono Reinitialize.
            _toolsPanelPresenter.Value.SetScaleCaliperEnabled( value );
        }

        /// <inheritdoc />
        public void SetImageToolsEnabled( bool value )
        {
            Link?.RunBlocking( () =>
                               {
                                   // Stores the image-tool half of the metrology condition, then
                                   // combines it with the coordinate-system button's current check
                                   // state.
                                   _metrologyToolEnabled = value;
                                   _showMetrologyTool.Enabled = value && _showCoordSystemBtn.Checked;
                                   _focusTool.Enabled = value;
                                   // Disabling the image tools hides the focus mask. Enabling them
                                   // shows it again only if the focus button is still checked.
                                   _focusToolOverlay.Visible = value && _focusTool.Checked;
                               } );
        }

        /// <inheritdoc />
        public void SetVideoSavingEnabled( bool value )
        {
            Link?.RunBlocking( () => _saveVideoSequence.Enabled = value );
        }

        /// <inheritdoc />
        public void SetStopVideoVisible( bool visible )
        {
            Link?.RunBlocking( () =>
                               {
                                   // The flag must be stored before UpdateVisibilityOfTools runs,
                                   // because that method reads it.
                                   _stopVideoVisible = visible;

                                   UpdateVisibilityOfTools();
                               } );
        }

        /// <inheritdoc />
        public void SetOverlayInteractivityEnabled( bool value )
        {
            Link?.RunBlocking( delegate ()
                               {
                                   // The busy cursor set here takes precedence over the
                                   // primitive-adding cursors in UpdateCustomCursor.
                                   _interactivityUnavailableCursor = !value;
                                   UpdateCustomCursor();

                                   _coordinateSystem2DOverlay.InteractivityEnabled = value;
                                   _coordinateSystem3DOverlay.InteractivityEnabled = value;
                                   _resultingAreaOverlay.InteractivityEnabled = value;
                                   _resultingThermalAreaOverlay.InteractivityEnabled = value;
                                   _resultingFieldOverlay.InteractivityEnabled = value;

                                   // Applied to every overlay that takes user input, so the whole
                                   // canvas is locked or unlocked at once.
                                   _allPrimitivesOverlays.ForEach( item => item.InteractivityEnabled = value );

                                   _caliperLinesOverlay.InteractivityEnabled = value;
                                   _scaleCaliperLinesOverlay.InteractivityEnabled = value;
                               } );
        }

        /// <inheritdoc />
        public void UpdateCoordinateSystem3DVisibilityAndInteractivity()
        {
            Link?.RunBlocking( () =>
                               {
                                   // The overlay decides its own visibility. A redraw happens only
                                   // if the call changed it.
                                   var prev = _coordinateSystem3DOverlay.Visible;
                                   _coordinateSystem3DOverlay.UpdateVisibilityAndInteractivity();

                                   if ( prev != _coordinateSystem3DOverlay.Visible )
                                   {
                                       OpenGLCanvasRefreshWindow();
                                   }
                               } );
        }

        /// <inheritdoc />
        public void SetAoiProperties( Rectangle aoi, bool isSelectionActive, bool isSelectionCentered, bool isVisibleWhenInactive, bool refreshCanvas )
        {
            Link?.RunBlocking( () =>
                               {
                                   // The AOI stays drawn while inactive if isVisibleWhenInactive
                                   // asks for it. Only an active selection can be moved or
                                   // selected, and it is drawn 2 pixels wide.
                                   _aoiOverlay.Visible = isSelectionActive || isVisibleWhenInactive;
                                   _aoiOverlay.AreLinesEquidistantFromCenter = isSelectionCentered;
                                   _aoiOverlay.MovementEnabled = _aoiOverlay.SelectionEnabled = isSelectionActive;
                                   _aoiOverlay.LineWidth = isSelectionActive ? 2 : TargeterOverlay.DefaultLineWidth;

                                   // The count check skips the update when the line lists are
                                   // empty. The writes below index [0] and [1].
                                   if ( _aoiOverlay.VerticalLineOrigins.Count != 0 &&
                                        _aoiOverlay.HorizontalLineOrigins.Count != 0 )
                                   {
                                       // The rectangle edges become line origins. For example, aoi
                                       // (X 100, Y 50, W 200, H 100) gives vertical lines at x 100
                                       // and 300 and horizontal lines at y 50 and 150.
                                       _aoiOverlay.VerticalLineOrigins[0] = new PointF( aoi.X, 0 );
                                       _aoiOverlay.VerticalLineOrigins[1] = new PointF( aoi.X + aoi.Width, 0 );
                                       _aoiOverlay.HorizontalLineOrigins[0] = new PointF( 0, aoi.Y );
                                       _aoiOverlay.HorizontalLineOrigins[1] = new PointF( 0, aoi.Y + aoi.Height );
                                   }

                                   if ( refreshCanvas )
                                   {
                                       OpenGLCanvasRefreshWindow();
                                   }
                               } );
        }

        /// <summary>
        /// Rebuilds a rectangle from the four AOI lines. Positions are truncated to int, and Min
        /// and Max allow the lines to have been dragged past each other.
        /// </summary>
        private Rectangle GetAoiSelection()
        {
            var lineX1 = (int)_aoiOverlay.VerticalLineOrigins[0].X;
            var lineX2 = (int)_aoiOverlay.VerticalLineOrigins[1].X;
            var lineY1 = (int)_aoiOverlay.HorizontalLineOrigins[0].Y;
            var lineY2 = (int)_aoiOverlay.HorizontalLineOrigins[1].Y;

            // For example, vertical lines at 300.7 and 100.2 become 300 and 100, giving X 100 and
            // Width 200. Equal lines give a width of 0.
            return new Rectangle
                   {
                       X = Math.Min( lineX1, lineX2 ),
                       Y = Math.Min( lineY1, lineY2 ),
                       Width = Math.Max( lineX1, lineX2 ) - Math.Min( lineX1, lineX2 ),
                       Height = Math.Max( lineY1, lineY2 ) - Math.Min( lineY1, lineY2 )
                   };
        }

        /// <inheritdoc />
        public void SetPrimitivesAdded( bool addedHere, bool addedInOtherDisplays )
        {
            Link?.RunBlocking( () =>
                               {
                                   // Three cases. Primitives added here give the cross cursor.
                                   // Primitives added only in another display give the "no"
                                   // cursor. Neither case restores the automatic cursor, unless
                                   // interactivity is off.
                                   _primitivesAddedCursor = addedHere;
                                   _addingDisabledCursor = !addedHere && addedInOtherDisplays;
                                   UpdateCustomCursor();

                                   // Canvas event handling stays disabled while primitives are
                                   // being added anywhere, here or in another display.
                                   _openGLCanvas.EventHandlingDisabled = addedHere || addedInOtherDisplays;
                               } );
        }

        /// <inheritdoc />
        public void SetProbesHidden( bool value )
        {
            // Hiding can be requested here, but a false value leaves the box checked while the
            // canvas still hides component overlays.
            Link?.RunBlocking( () => _hideProbes.Checked = value || _openGLCanvas.HideComponentOverlays );
        }

        /// <inheritdoc />
        public void SetInvertColors( bool value )
        {
            Link?.RunBlocking( () =>
                               {
                                   // The chained assignment sets the check box first and then
                                   // gives the same value to the overlay.
                                   _imageOverlay.Inverted = _invertColors.Checked = value;
                                   OpenGLCanvasRefreshWindow();
                               } );
        }

        /// <inheritdoc />
        public void SetClippings( bool value )
        {
            Link?.RunBlocking( () =>
                               {
                                   _imageOverlay.Clippings = _clippingsAndHistogram.Checked = value;
                                   OpenGLCanvasRefreshWindow();
                               } );
        }

        /// <inheritdoc />
        public void SetFocus( bool value )
        {
            Link?.RunBlocking( () =>
                               {
                                   _focusToolOverlay.Visible = _focusTool.Checked = value;
                                   OpenGLCanvasRefreshWindow();
                               } );
        }

        /// <inheritdoc />
        public void SetPseudoColors( bool value )
        {
            Link?.RunBlocking( () =>
                               {
                                   _imageOverlay.PseudoColors = _pseudoColors.Checked = value;
                                   OpenGLCanvasRefreshWindow();
                               } );
        }

        /// <inheritdoc />
        public void SetColorScheme( uint[] colorScale )
        {
            Link?.RunBlocking( () =>
                               {
                                   // One color-scale texture is built and shared by the
                                   // distortions map, its scale HUD and the three result overlays,
                                   // so they all use the same colors.
                                   var colorScaleTexture = OpenGLCanvasHelper.GetColorScaleTexture(colorScale);
                                   _distortionsMapOverlay.ColorScaleTexture = colorScaleTexture;
                                   _distortionsMapScale.ColorScaleTexture = colorScaleTexture;
                                   _resultingAreaOverlay.SetColorScale( colorScaleTexture );
                                   _resultingThermalAreaOverlay.SetColorScale( colorScaleTexture );
                                   _resultingFieldOverlay.SetColorScale( colorScaleTexture );
                               } );
        }

        /// <inheritdoc />
        public void ShowOrHideDistortionsMap(bool showNotHide, float[,] map, double min, double max)
        {
            Link?.RunBlocking(() =>
            {
                // Showing uploads the float map as a texture, then sets the value range on both
                // the map and its scale.
                if (showNotHide)
                {
                    // The map's existing texture is passed in, and the returned one replaces it.
                    using ( var texture = GLResourceManager.Instance.CreateOrUpdateTexture(_distortionsMapOverlay.FloatArrayTexture, null, map, 0, true, _systemSettings.DebuggingParameters.DoNotUseImmutableTextureStorage) )
                    {
                        // No texture came back. The presenter is told to hide the map, and the
                        // return skips the range setup and the redraw below.
                        if ( texture == null )
                        {
                            _presenter.Value.HideDistortionMapForLackingSupport();
                            return;
                        }

                        _distortionsMapOverlay.FloatArrayTexture = texture;
                    }

                    // Min and max are narrowed to float. The same range goes to the overlay and to
                    // the scale, so the colors and the legend match.
                    _distortionsMapOverlay.SetRange((float)min, (float)max);
                    _distortionsMapOverlay.Visible = true;
                    _distortionsMapScale.MinValue = (float)min;
                    _distortionsMapScale.MaxValue = (float)max;
                    _distortionsMapScale.Visible = true;
                }
                else
                {
                    // Hiding turns off both the map and its scale. The texture stays on the
                    // overlay.
                    _distortionsMapOverlay.Visible = false;
                    _distortionsMapScale.Visible = false;
                }
                // Reached in both branches, except after the early return for a missing texture.
                OpenGLCanvasRefreshWindow();
            });
        }

        /// <inheritdoc />
        public void RestoreCameraParameters( CameraUiParameters cameraParams )
        {
            Link?.RunBlocking( () =>
                               {
                                   // Each line sets the check box and then the canvas to the
                                   // stored camera setting, in the same order as in the
                                   // user-driven handlers.
                                   _openGLCanvas.FlipVertically = _flipVertically.Checked = cameraParams.FlippedV;
                                   _openGLCanvas.FlipHorizontally = _flipHorizontally.Checked = cameraParams.FlippedH;
                                   _openGLCanvas.RotateRight = _rotateRight.Checked = cameraParams.RotatedR;
                                   _openGLCanvas.RotateLeft = _rotateLeft.Checked = cameraParams.RotatedL;
                                   _openGLCanvas.HideLabels = _hideLabels.Checked = cameraParams.LabelsHidden;

                                   // The targeter's visibility and the grid button are restored
                                   // together.
                                   _targeterOverlay.Visible = _gridTool.Checked = cameraParams.TargeterVisible;

                                   // Lines are replaced only when both values of a pair are
                                   // present. A half-filled pair keeps the current lines, and
                                   // ReinitTargeter then keeps them on a first image.
                                   if ( cameraParams.TargeterFirstVerticalLine.HasValue && cameraParams.TargeterSecondVerticalLine.HasValue )
                                   {
                                       _targeterOverlay.VerticalLineOrigins.Clear();
                                       _targeterOverlay.VerticalLineOrigins.Add( new PointF( cameraParams.TargeterFirstVerticalLine.Value, 0 ) );
                                       _targeterOverlay.VerticalLineOrigins.Add( new PointF( cameraParams.TargeterSecondVerticalLine.Value, 0 ) );
                                   }

                                   if ( cameraParams.TargeterFirstHorizontalLine.HasValue && cameraParams.TargeterSecondHorizontalLine.HasValue )
                                   {
                                       _targeterOverlay.HorizontalLineOrigins.Clear();
                                       _targeterOverlay.HorizontalLineOrigins.Add( new PointF( 0, cameraParams.TargeterFirstHorizontalLine.Value ) );
                                       _targeterOverlay.HorizontalLineOrigins.Add( new PointF( 0, cameraParams.TargeterSecondHorizontalLine.Value ) );
                                   }
                               } );
        }

        /// <inheritdoc />
        public void SetThermalData( EvraRen.Utilities.CountedRef<EvraRen.Domain.Cameras.CameraFrameData> frameData, RangeD tempRange )
        {
            Link?.RunBlocking( () => _thermalProbesOverlay.SetThermalData( frameData, tempRange ) );
        }

        /// <inheritdoc />
        public void DisplaySceneImage( EvraRen.Domain.Cameras.CameraFrameData frame, PerspectiveTransformMatrix t, DoubleCoordinateSystem? motionRemovalSystem )
        {
            Link?.RunBlocking( () =>
                               {
                                   // A frame counts as valid only when both the frame and its data
                                   // are non-null.
                                   var frameValid = frame?.Data != null;

                                   bool[,] focusedPixels = null;

                                   // The focus mask is computed only while the focus overlay is
                                   // visible, and before any early return.
                                   if ( frameValid && _focusToolOverlay.Visible )
                                   {
                                       focusedPixels = _presenter.Value.GetFocusedPixels( frame );
                                   }

                                   // Adding new primitives and measurements is allowed only while
                                   // a real frame is displayed.
                                   _allPrimitivesOverlays.ForEach( item => item.SetPrimitiveEntryEnabled( frameValid ) );
                                   _caliperLinesOverlay.SetPrimitiveEntryEnabled( frameValid );
                                   _scaleCaliperLinesOverlay.SetPrimitiveEntryEnabled( frameValid );

                                   // Copy and save-image are available only with a valid frame.
                                   _copyToClipboard.Enabled = _saveImageAs.Enabled = frameValid;

                                   // Without a frame, the image and histogram are cleared and a
                                   // message is shown. The return leaves _lastImageWidth and
                                   // _lastImageHeight unchanged, so a later frame of the same size
                                   // is not treated as a resize.
                                   if ( !frameValid )
                                   {
                                       _messageHud.Message = UIBaseResources.imageNotFound;

                                       _imageOverlay.ImageTexture = null;
                                       _imageOverlay.Visible = false;
                                       _histogramHud.ImageData = null;
                                       return;
                                   }

                                   // The frame is drawn only if the perspective transform is valid
                                   // and any motion-removal system given is valid too. Otherwise
                                   // the else branch reports that motion removal failed.
                                   if ( t.IsValid && ( motionRemovalSystem == null || motionRemovalSystem.Value.IsValid ) )
                                   {
                                       _messageHud.Message = string.Empty;

                                       // The same perspective warp goes to the image, the focus
                                       // mask and the targeter, so the three stay aligned on
                                       // screen.
                                       foreach ( var overlay in new GLSceneOverlayBase[] {_imageOverlay, _focusToolOverlay, _targeterOverlay} )
                                       {
                                           overlay.SetPerspectiveWarp( (float) t.Sxx, (float) t.Sxy, (float) t.Syx, (float) t.Syy, (float) t.Tx, (float) t.Ty,
                                                                        (float) t.Px, (float) t.Py );
                                       }

                                       // The mask is uploaded only after the warp is set, and only
                                       // when one was computed above.
                                       if ( focusedPixels != null )
                                       {
                                           using ( var texture = GLResourceManager.Instance.CreateOrUpdateTexture( _focusToolOverlay.MaskTexture, null, focusedPixels, 0, true, _systemSettings.DebuggingParameters.DoNotUseImmutableTextureStorage ) )
                                           {
                                               _focusToolOverlay.MaskTexture = texture;
                                           }
                                       }

                                       // Subpixel display follows the metrology setting but stays
                                       // off for stereo scenes.
                                       var subpixelModeEnabled = SettingsLocator.Instance.GetSettings<PresentationSettings>()
                                                                                .MetrologyToolParameters
                                                                                .SubpixelModeEnabled;

                                       _openGLCanvas.SubpixelModeEnabled = subpixelModeEnabled && !Id.SceneType.IsStereo();
                                       // The overlay's current texture is passed in, and the
                                       // returned texture replaces it.
                                       _imageOverlay.ImageTexture = OpenGLCanvasHelper.GetOrUpdateTexture(frame, _imageOverlay.ImageTexture);
                                       _imageOverlay.Visible = true;
                                       _histogramHud.ImageData = frame.Data;

                                       _allPrimitivesOverlays.ForEach( item => item.RefreshTemplateEvalutions() );
                                       _allPrimitivesOverlays.ForEach( item => item.RefreshWidthTemplateEvalutions() );

                                       // The size-dependent setup below runs only when the frame
                                       // size differs from the last one shown. After a
                                       // Reinitialize, the stored 0×0 guarantees it runs.
                                       if ( _lastImageWidth != frame.Width || _lastImageHeight != frame.Height )
                                       {
                                           // First time means nothing has been shown since
                                           // construction or since Reinitialize. ReinitTargeter
                                           // then keeps any targeter lines that were already
                                           // restored.
                                           var firstTime = _lastImageWidth == 0 && _lastImageHeight == 0;
                                           
                                           // Canvas metrics reach from half a pixel before the
                                           // origin to one pixel past the frame. A 640×480 frame
                                           // gives (-0.5, -0.5) to (641, 481).
                                           _coordinateSystem2DOverlay.SetCanvasMetrics(new DoublePoint( -0.5, -0.5 ),
                                                                                        new DoublePoint( frame.Width + 1, frame.Height + 1 ) );

                                           // Places default targeter lines for the new size, or
                                           // keeps restored ones on a first image.
                                           ReinitTargeter( frame.Width, frame.Height, firstTime);

                                           // The presenter rescales this camera's coordinate
                                           // system to the new frame size.
                                           _presenter.Value.RescaleCoordSystem( Id.CamStorageIndex, frame.Width, frame.Height );

                                           // A visible distortions map is requested again with the
                                           // new size, so it keeps matching the image.
                                           if (_distortionsMapOverlay.Visible)
                                           {
                                               _presenter.Value.ShowOrHideDistortionsMap(Id.CamStorageIndex, new Size(frame.Width, frame.Height));
                                           }

                                           // A default calibration probe or line is created only
                                           // for the first camera, only in a project, and only
                                           // while the AOI selection is hidden. Extensometer calibration projects
                                           // and thermal cameras get a probe (the last argument
                                           // tells which); all others get a line.
                                           if ( Id.CamStorageIndex == 0 &&
                                                Id.ProjectType != ProjectType.None &&
                                                !_aoiOverlay.Visible )
                                           {
                                               if (Id.ProjectType == ProjectType.ExtensometerCalibration)
                                               {
                                                   _calibrationProbesOverlay.InitCalibrationProbeIfNecessary(frame.Width, frame.Height, false);
                                               }
                                               else if ( Id.IsCameraOrSceneThermal)
                                               {
                                                   _calibrationProbesOverlay.InitCalibrationProbeIfNecessary(frame.Width, frame.Height, true);
                                               }
                                               else
                                               {
                                                   _calibrationLinesOverlay.InitCalibrationLineIfNecessary(frame.Width, frame.Height);
                                               }    
                                           }
                                       }

                                       // The size is stored only on the successful path, so the
                                       // resize check compares against the last frame actually
                                       // drawn.
                                       _lastImageWidth = frame.Width;
                                       _lastImageHeight = frame.Height;
                                   }
                                   else
                                   {
                                       // The frame is valid but cannot be placed. The message
                                       // replaces the image.
                                       _messageHud.Message = UiStrings.motionRemovalFailed;

                                       // Clearing happens only if the image was visible, so
                                       // repeated failures do not reset the texture and histogram
                                       // again.
                                       if ( _imageOverlay.Visible )
                                       {
                                           _imageOverlay.ImageTexture = null;
                                           _imageOverlay.Visible = false;
                                           _histogramHud.ImageData = null;
                                       }
                                   }
                               } );
        }

        /// <inheritdoc />
        public void UpdateShownValues( string aggregatedGraphDataValues )
        {
            Link?.RunBlocking( () => _shownValuesHud.Message = aggregatedGraphDataValues );
        }

        /// <inheritdoc />
        public void SetTemplateSize( Size templateSize, Size widthTemplateSize )
        {
            Link?.RunBlocking( () =>
                               {
                                   // Every primitive overlay gets both template sizes.
                                   foreach ( var overlay in _allPrimitivesOverlays )
                                   {
                                       overlay.TemplateSize = templateSize;
                                       overlay.WidthTemplateSize = widthTemplateSize;
                                   }

                                   // The caliper overlay's template size is updated only for
                                   // stereo scenes.
                                   if ( Id.SceneType.IsStereo() )
                                   {
                                       _caliperLinesOverlay.TemplateSize = templateSize;
                                   }
                               } );
        }

        /// <inheritdoc />
        public void SetVectorMultiplier( float vectorMultiplier, bool refreshCanvas )
        {
            Link?.RunBlocking( () =>
                               {
                                   _openGLCanvas.VectorMultiplier = vectorMultiplier;

                                   if ( refreshCanvas )
                                   {
                                       OpenGLCanvasRefreshWindow();
                                   }
                               } );
        }

        /// <inheritdoc />
        public void InitReferenceData( ReferenceTrackedData trackedDataPx )
        {
            Link?.RunBlocking( delegate ()
                               {
                                   // The list overlays take an array of reference data, so the
                                   // single set is wrapped in a one-element array. The result
                                   // overlays take it directly.
                                   _allPrimitivesOverlays.ForEach( item => item.ReinitReferenceData( new[] {trackedDataPx} ) );
                                   _resultingAreaOverlay.ReinitReferenceData( trackedDataPx );
                                   _resultingThermalAreaOverlay.ReinitReferenceData( trackedDataPx );
                                   _resultingFieldOverlay.ReinitReferenceData( trackedDataPx );
                               } );
        }

        /// <inheritdoc />
        public void InitMeasuringData( ReferenceTrackedData measuringDataPx )
        {
            // Each caliper overlay is reinitialized in its own RunBlocking call, with the data
            // wrapped in a one-element array.
            Link?.RunBlocking( () => _caliperLinesOverlay.ReinitReferenceData( new[] {measuringDataPx} ) );
            Link?.RunBlocking( () => _scaleCaliperLinesOverlay.ReinitReferenceData( new[] {measuringDataPx} ) );
        }

        /// <inheritdoc />
        public void ShowReferenceTrackedData( ReferenceTrackedData trackedDataPx, GraphFrameData graphDataMm )
        {
            Link?.RunBlocking( () =>
                               {
                                   // In the reference state, primitives are editable and drawn
                                   // opaque, with the reference positions.
                                   foreach ( var overlay in _allPrimitivesOverlays )
                                   {
                                       overlay.ManipulationEnabled = true;
                                       overlay.SetTransparency( false );
                                       overlay.SetTrackedData( trackedDataPx, graphDataMm ); 
                                   }

                                   // If the motion-removal system is being shown, the regular 3D
                                   // coordinate system is restored first.
                                   if ( _coordinateSystem3DOverlay.MotionRemovalSystemShown )
                                   {
                                       _coordinateSystem3DOverlay.RestoreCoordinateSystem3D();
                                   }

                                   // Setting this false hides the three result overlays and shows
                                   // the input area and field overlays again.
                                   AreFullfieldResultsShown = false;
                                   _coordinateSystem3DOverlay.SetTransparencyEnabled( false );

                                   // The warning appears only in stereo scenes, and only when some
                                   // point group selects an angle change, angular velocity or
                                   // angular acceleration value type.
                                   _pointGroupWarningLabel.Visible = Id.SceneType.IsStereo()
                                                                    && trackedDataPx.GetPointGroups().Any( item => GraphDataValueTypeExtensions.AngleChanges
                                                                                                                    .Concat( GraphDataValueTypeExtensions.AngularVelocities )
                                                                                                                    .Concat( GraphDataValueTypeExtensions.AngularAccelerations )
                                                                                                                    .Intersect( item.SelectedValueTypes )
                                                                                                                    .Any() );
                               } );
        }

        /// <inheritdoc />
        public void ShowDeformedTrackedData( ImageTrackedData dataPx, GraphFrameData graphDataMm )
        {
            Link?.RunBlocking( delegate ()
                               {
                                   // Deformed frames clear the template sizes and lock editing.
                                   // The overlays turn semi-transparent when no deformed data
                                   // exists for this frame.
                                   foreach ( var overlay in _allPrimitivesOverlays )
                                   {
                                       overlay.TemplateSize = Size.Empty;
                                       overlay.WidthTemplateSize = Size.Empty;
                                       overlay.ManipulationEnabled = false;
                                       overlay.SetTransparency( dataPx == null );
                                   }

                                   // Only with both image and graph data are the results drawn.
                                   // The full-field overlays are shown only if this frame has
                                   // full-field results.
                                   if ( dataPx != null && graphDataMm != null )
                                   {
                                       if ( dataPx.MotionRemovalSystem.HasValue )
                                       {
                                           _coordinateSystem3DOverlay.SetCoordinateSystem3D( dataPx.MotionRemovalSystem.Value );
                                       }

                                       // Also toggles the input overlays, through the property
                                       // setter.
                                       AreFullfieldResultsShown = dataPx.FullfieldResultsAvailable;

                                       _allPrimitivesOverlays.ForEach( item => item.SetTrackedData( dataPx, graphDataMm ) );

                                       _resultingAreaOverlay.SetTrackedData( dataPx );
                                       _resultingThermalAreaOverlay.SetTrackedData( dataPx );
                                       _resultingFieldOverlay.SetTrackedData( dataPx );
                                   }
                                   else
                                   {
                                       // Without new data, the overlays redraw what they already
                                       // hold.
                                       _allPrimitivesOverlays.ForEach( item => item?.UpdateRenderables() );

                                       // The three result overlays are redrawn only if at least
                                       // one of them is currently visible.
                                       if ( AreFullfieldResultsShown )
                                       {
                                           _resultingAreaOverlay.UpdateRenderables();
                                           _resultingThermalAreaOverlay.UpdateRenderables();
                                           _resultingFieldOverlay.UpdateRenderables();
                                       }
                                   }

                                   // Transparency of the motion-removal system follows the same
                                   // rule as the primitives: transparent when this frame has no
                                   // data.
                                   if ( _coordinateSystem3DOverlay.MotionRemovalSystemShown )
                                   {
                                       _coordinateSystem3DOverlay.SetTransparencyEnabled( dataPx == null );
                                   }

                                   _resultingAreaOverlay.SetTransparencyEnabled( dataPx == null );
                                   _resultingThermalAreaOverlay.SetTransparencyEnabled( dataPx == null );
                                   _resultingFieldOverlay.SetTransparencyEnabled( dataPx == null );

                                   // The point-group warning is shown only for reference data, so
                                   // it is always hidden for deformed frames.
                                   _pointGroupWarningLabel.Visible = false;
                               } );
        }

        /// <inheritdoc />
        public void ShowMeasuringData( ReferenceTrackedData imageDataPx, GraphFrameData graphDataMm, bool refreshCanvas )
        {
            Link?.RunBlocking( () =>
                               {
                                   // Caliper lines always take the new measuring data.
                                   _caliperLinesOverlay.SetTrackedData( imageDataPx, graphDataMm );
                                   _caliperLinesOverlay.RefreshTemplateEvalutions();
                                   // Scale calipers need a 2D coordinate system, so they are
                                   // skipped until one has been set.
                                   if ( _coordinateSystem2DOverlay.CoordinateSystem != null )
                                   {
                                       _scaleCaliperLinesOverlay.SetTrackedData( imageDataPx, graphDataMm );
                                       _scaleCaliperLinesOverlay.RefreshTemplateEvalutions();
                                   }

                                   // Only mono and stitched-mono panels have a tools presenter to
                                   // update.
                                   if ( _toolsPanelPresenter != null )
                                   {
                                       UpdateToolsPresenter();
                                   }

                                   if ( refreshCanvas )
                                   {
                                       OpenGLCanvasRefreshWindow();
                                   }
                               } );
        }

        /// <inheritdoc />
        public void ResetScaleRange()
        {
            // Resets the color scale of the three full-field result overlays only.
            Link?.RunBlocking( () =>
                               {
                                   _resultingAreaOverlay.ResetColorScale();
                                   _resultingThermalAreaOverlay.ResetColorScale();
                                   _resultingFieldOverlay.ResetColorScale();
                               } );
        }

        /// <inheritdoc />
        public void SetExtensometerCalibrationActive( bool active )
        {
            Link?.RunBlocking( () =>
                               {
                                   // Parallel vision and all types of software stitching do not support direct manipulation of the coordinate systems.
                                   var noCoordManipulation = Id.SceneType.IsStitched();

                                   // Plain assignment, unlike the &= in Reinitialize, so ending
                                   // extensometer calibration can enable manipulation again for
                                   // non-stitched scenes.
                                   _coordinateSystem2DOverlay.ManipulationAndSelectionEnabled = !active && !noCoordManipulation;
                                   _coordinateSystem3DOverlay.ManipulationAndSelectionEnabled = !active && !noCoordManipulation;
                               } );
        }

        /// <inheritdoc />
        public void SetThermalCalibrationActive( bool active )
        {
            // Forwards the calibration state to the thermal probes overlay, which is the only
            // overlay affected.
            Link?.RunBlocking( () => _thermalProbesOverlay.SetThermalCalibrationActive( active ) );
        }

        /// <inheritdoc />
        public Size GetDisplayedImageSize => _openGLCanvas.GetCapturedAoi().Size;

        /// <inheritdoc />
        public Bitmap AcquireDisplayedImage( bool includeAlphaChannelToRgb )
        {
            // The local is filled by the closure. If Link is null, the call returns null.
            Bitmap image = null;

            // The canvas renders the current view into a bitmap. The flag asks for alpha to be
            // folded into the RGB channels.
            Link?.RunBlocking( () => image = _openGLCanvas.GetDisplayedImage( includeAlphaChannelToRgb ) );

            return image;
        }

        /// <summary>
        /// Picks the cursor by precedence: busy while interactivity is off, then cross while adding
        /// here, then "no" while adding elsewhere. Otherwise the canvas's automatic cursor is
        /// restored.
        /// </summary>
        private void UpdateCustomCursor()
        {
            if ( _interactivityUnavailableCursor )
            {
                _openGLCanvas.ReplaceCursor( Cursors.AppStarting );
            }
            else if ( _primitivesAddedCursor )
            {
                _openGLCanvas.ReplaceCursor( Cursors.Cross );
            }
            else if ( _addingDisabledCursor )
            {
                _openGLCanvas.ReplaceCursor( Cursors.No );
            }
            else
            {
                _openGLCanvas.RestoreAutoCursor();
            }
        }

        /// <summary>
        /// Sets two targeter lines at one third and two thirds of the frame in each direction. On a
        /// first image, lines already present (for example from RestoreCameraParameters) are kept.
        /// On a later size change they are always replaced.
        /// </summary>
        private void ReinitTargeter( int frameWidth, int frameHeight, bool isFirstImage )
        {
            if ( !isFirstImage || _targeterOverlay.VerticalLineOrigins.Count == 0)
            {
                _targeterOverlay.VerticalLineOrigins.Clear();
                // Integer division: a 1000×600 frame gives vertical lines at 333 and 666 and
                // horizontal lines at 200 and 400.
                _targeterOverlay.VerticalLineOrigins.Add( new PointF( frameWidth / 3, 0 ) );
                _targeterOverlay.VerticalLineOrigins.Add( new PointF( frameWidth /3 * 2, 0 ) );
            }

            if ( !isFirstImage || _targeterOverlay.HorizontalLineOrigins.Count == 0)
            {
                _targeterOverlay.HorizontalLineOrigins.Clear();
                _targeterOverlay.HorizontalLineOrigins.Add( new PointF( 0, frameHeight / 3 ) );
                _targeterOverlay.HorizontalLineOrigins.Add( new PointF( 0, frameHeight / 3 * 2 ) );
            }

            // Only a real resize tells the presenter to reset its stored targeter lines, so
            // restored positions survive the first frame.
            if (!isFirstImage)
            {
                _presenter.Value.ResetTargeterLines(this);
            }
        }

        /// <summary>
        /// Reads true when any result overlay is visible. Writing shows all three result overlays
        /// and hides the input area and field overlays, or the reverse.
        /// </summary>
        private bool AreFullfieldResultsShown
        {
            get => _resultingAreaOverlay.Visible || _resultingFieldOverlay.Visible || _resultingThermalAreaOverlay.Visible;
            set
            {
                _inputAreaOverlay.SetVisibility( !value );
                _inputFieldOverlay.SetVisibility( !value );

                _resultingAreaOverlay.Visible = value;
                _resultingThermalAreaOverlay.Visible = value;
                _resultingFieldOverlay.Visible = value;
            }
        }

        /// <summary>
        /// Applies only when a 2D coordinate system exists and is unlocked, the scale caliper
        /// distance is a positive number (not NaN or ≤ 0), a tools presenter exists and the sender
        /// has the expected info type. It then records which source changed the scale factor and
        /// refreshes the tools panel.
        /// </summary>
        private void OnScaleCaliperScaleChanged( object sender, EventArgs e )
        {
            // The event passes its info object as the sender, not as the event arguments.
            var eventSource = (ScaleFactorDistanceChangedInfo)sender;

            if ( _coordinateSystem2DOverlay.CoordinateSystem != null
                 && !_coordinateSystem2DOverlay.CoordinateSystem.PositionLocked
                 && !double.IsNaN( _scaleCaliperLinesOverlay.CoordinateSystem.ScaleCaliperDistanceMm )
                 && _scaleCaliperLinesOverlay.CoordinateSystem.ScaleCaliperDistanceMm > 0
                 && _toolsPanelPresenter != null
                 && eventSource != null )
            {
                // Records the source before UpdateToolsPresenter, so the tools panel reads the
                // updated value.
                _coordinateSystem2DOverlay.CoordinateSystem.CurrentScaleFactorDistanceChangedSource = eventSource.Source;
                UpdateToolsPresenter();
            }
        }

        /// <summary>
        /// Removal does not go through the checks above. The tools panel is refreshed in every
        /// case.
        /// </summary>
        private void OnScaleCaliperRemoved( object sender, EventArgs e )
        {
            UpdateToolsPresenter();
        }

        /// <summary>Passes the current scale caliper lines and coordinate system to the tools panel.</summary>
        public void UpdateToolsPresenter()
        {
            // The Lazy wrapper is checked, not its value, so stereo panels without a tools
            // presenter skip the whole update.
            if ( _toolsPanelPresenter != null )
            {
                _toolsPanelPresenter.Value.SetScaleCaliperLinesOverlay( _scaleCaliperLinesOverlay );
                _toolsPanelPresenter.Value.SetCoordinateSystem( _coordinateSystem2DOverlay.CoordinateSystem );
                _toolsPanelPresenter.Value.SetDistanceNud();
            }
        }

        private void _splitContainerToolbox_SplitterMoved( object sender, SplitterEventArgs e )
        {
        }


        private class MyToolStripRenderer : ToolStripSystemRenderer
        {
            protected override void OnRenderButtonBackground( ToolStripItemRenderEventArgs e )
            {
                var btn = e.Item as ToolStripButton;
                if ( btn != null && btn.CheckOnClick &&
                     btn.Checked && btn.BackColor != SystemColors.Control &&
                     btn.BackColor != Color.Transparent )
                {
                    var bgBounds = new Rectangle( Point.Empty, e.Item.Size );
                    e.Graphics.FillRectangle( new SolidBrush( btn.BackColor ), bgBounds );
                }
                else
                {
                    base.OnRenderButtonBackground( e );
                }
            }
        }


        /// <summary>
        /// Subscribes a resize handler to each icon check box and icon button in the toolbar.
        /// Removing before adding keeps exactly one subscription, even if this method runs again.
        /// </summary>
        private void SetButtonsResize()
        {
            foreach ( Control con in _menuPanel.Controls )
            {
                if ( con is IconCheckBox )
                {
                    con.Resize -= Con_Resize;
                    con.Resize += Con_Resize;
                }
                if ( con is IconButton )
                {
                    con.Resize -= Con_Resize;
                    con.Resize += Con_Resize;
                }
            }
        }

        /// <summary>
        /// Any toolbar button resize recomputes the minimum width of the pane.
        /// </summary>
        private void Con_Resize( object sender, EventArgs e )
        {
            SetMinimumSizeForToolboxPanel();
        }

        /// <summary>
        /// Walks the toolbar buttons and keeps the size of each button whose icon size exceeds the
        /// width kept so far, then uses the final width as the minimum width of the toolbar pane.
        /// With no buttons the minimum is 0.
        /// </summary>
        private void SetMinimumSizeForToolboxPanel()
        {
            var maxSize = new Size( 0, 0 );
            foreach ( Control con in _menuPanel.Controls )
            {
                if ( con is IconCheckBox && ( (IconCheckBox) con ).IconSize > maxSize.Width )
                {
                    maxSize = new Size( ( (IconCheckBox)con ).Size.Width, con.Size.Height );
                }

                if ( con is IconButton && ( (IconButton)con ).IconSize > maxSize.Width )
                {
                    maxSize = new Size( ( (IconButton)con ).Size.Width, con.Size.Height );
                }
            }

            // The pane cannot be dragged narrower than this width.
            _splitContainerToolbox.Panel1MinSize = maxSize.Width;
        }

        /// <summary>
        /// The common redraw path. Every redraw here is followed by a presenter notification, so
        /// this method must not run before Reinitialize has assigned _presenter.
        /// </summary>
        private void OpenGLCanvasRefreshWindow()
        {
            _openGLCanvas.RefreshWindow();
            _presenter.Value.WindowCanvasRefreshed();
        }

        /// <inheritdoc />
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer's component container, which holds the tooltip.
            if ( disposing && components != null )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer-built control tree: a table layout with the education banner, the split
        /// container (toolbar pane left, canvas and side-panel button right), the point-group
        /// warning and the coordinates label. The canvas settings here, such as AutoRefresh, are
        /// defaults that the constructor partly overrides.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager( typeof( GLCanvasWithToolsPanel ) );
            this._openGLCanvas = new OpenGLCanvas2D();
            this._educationLabel = new Label();
            this._saveAs = new SaveFileDialog();
            this._pointGroupWarningLabel = new Label();
            this._showOpticalAxis = new IconCheckBox();
            this._showCoordSystemBtn = new IconCheckBox();
            this._showMetrologyTool = new IconCheckBox();
            this._toolStripSeparator2 = new ToolStripSeparator();
            this._fitToWindow = new IconButton();
            this._zoomOneToOne = new IconButton();
            this._invertColors = new IconCheckBox();
            this._clippingsAndHistogram = new IconCheckBox();
            this._pseudoColors = new IconCheckBox();
            this._flipHorizontally = new IconCheckBox();
            this._flipVertically = new IconCheckBox();
            this._rotateLeft = new IconCheckBox();
            this._rotateRight = new IconCheckBox();
            this._hideLabels = new IconCheckBox();
            this._hideProbes = new IconCheckBox();
            this._focusTool = new IconCheckBox();
            this._gridTool = new IconCheckBox();
            this._copyToClipboard = new IconButton();
            this._saveImageAs = new IconButton();
            this._saveVideoSequence = new IconButton();
            this._stopVideoSequence = new IconButton();
            this._clipBackground = new IconCheckBox();
            this._menuPanel = new FlowLayoutPanel();
            this.toolTip1 = new ToolTip( this.components );
            this._splitContainerToolbox = new SplitContainer();
            this._showSidePanel = new IconButton();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._coordinatesLabel = new Label();
            this._menuPanel.SuspendLayout();
            ( (ISupportInitialize)this._splitContainerToolbox ).BeginInit();
            this._splitContainerToolbox.Panel1.SuspendLayout();
            this._splitContainerToolbox.Panel2.SuspendLayout();
            this._splitContainerToolbox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _openGLCanvas
            // 
            this._openGLCanvas.AutoRefresh = true;
            this._openGLCanvas.BackgroundColor = Color.DarkGray;
            this._openGLCanvas.BorderRelativeSize = 0.01f;
            this._openGLCanvas.ClipBackground = false;
            this._openGLCanvas.Cursor = Cursors.Hand;
            resources.ApplyResources( this._openGLCanvas, "_openGLCanvas" );
            this._openGLCanvas.EventHandlingDisabled = false;
            this._openGLCanvas.FlipHorizontally = false;
            this._openGLCanvas.FlipVertically = false;
            this._openGLCanvas.HideComponentOverlays = false;
            this._openGLCanvas.HideLabels = false;
            this._openGLCanvas.MultisamplingEnabled = false;
            this._openGLCanvas.Name = "_openGLCanvas";
            this._openGLCanvas.RotateLeft = false;
            this._openGLCanvas.RotateRight = false;
            this._openGLCanvas.SubpixelModeEnabled = false;
            this._openGLCanvas.TabStop = false;
            this._openGLCanvas.TemplateOrientation = (PointF)resources.GetObject( "_openGLCanvas.TemplateOrientation" );
            this._openGLCanvas.VectorMultiplier = 1f;
            // 
            // _educationLabel
            // 
            resources.ApplyResources( this._educationLabel, "_educationLabel" );
            this._educationLabel.BackColor = SystemColors.Control;
            this.tableLayoutPanel1.SetColumnSpan( this._educationLabel, 2 );
            this._educationLabel.Name = "_educationLabel";
            // 
            // _saveAs
            // 
            this._saveAs.DefaultExt = "png";
            resources.ApplyResources( this._saveAs, "_saveAs" );
            this._saveAs.RestoreDirectory = true;
            // 
            // _pointGroupWarningLabel
            // 
            resources.ApplyResources( this._pointGroupWarningLabel, "_pointGroupWarningLabel" );
            this._pointGroupWarningLabel.AutoEllipsis = true;
            this._pointGroupWarningLabel.BackColor = SystemColors.Control;
            this.tableLayoutPanel1.SetColumnSpan( this._pointGroupWarningLabel, 2 );
            this._pointGroupWarningLabel.ForeColor = Color.Red;
            this._pointGroupWarningLabel.Name = "_pointGroupWarningLabel";
            // 
            // _showOpticalAxis
            // 
            resources.ApplyResources( this._showOpticalAxis, "_showOpticalAxis" );
            this._showOpticalAxis.DisabledTextColor = Color.DarkGray;
            this._showOpticalAxis.IconChar = IconChar.OpticalAxis;
            this._showOpticalAxis.IconColor = Color.Black;
            this._showOpticalAxis.IconFont = IconFont.Auto;
            this._showOpticalAxis.IconSize = 30;
            this._showOpticalAxis.Name = "_showOpticalAxis";
            this._showOpticalAxis.RealText = "";
            this._showOpticalAxis.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._showOpticalAxis, resources.GetString( "_showOpticalAxis.ToolTip" ) );
            // 
            // _showCoordSystemBtn
            // 
            resources.ApplyResources( this._showCoordSystemBtn, "_showCoordSystemBtn" );
            this._showCoordSystemBtn.Checked = true;
            this._showCoordSystemBtn.CheckState = CheckState.Checked;
            this._showCoordSystemBtn.DisabledTextColor = Color.DarkGray;
            this._showCoordSystemBtn.IconChar = IconChar.CoordinateSystem;
            this._showCoordSystemBtn.IconColor = Color.Black;
            this._showCoordSystemBtn.IconFont = IconFont.Auto;
            this._showCoordSystemBtn.IconSize = 30;
            this._showCoordSystemBtn.Name = "_showCoordSystemBtn";
            this._showCoordSystemBtn.RealText = "";
            this._showCoordSystemBtn.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._showCoordSystemBtn, resources.GetString( "_showCoordSystemBtn.ToolTip" ) );
            // 
            // _showMetrologyTool
            // 
            resources.ApplyResources( this._showMetrologyTool, "_showMetrologyTool" );
            this._showMetrologyTool.DisabledTextColor = Color.DarkGray;
            this._showMetrologyTool.IconChar = IconChar.MetrologyTool;
            this._showMetrologyTool.IconColor = Color.Black;
            this._showMetrologyTool.IconFont = IconFont.Auto;
            this._showMetrologyTool.IconSize = 30;
            this._showMetrologyTool.Name = "_showMetrologyTool";
            this._showMetrologyTool.RealText = "";
            this._showMetrologyTool.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._showMetrologyTool, resources.GetString( "_showMetrologyTool.ToolTip" ) );
            // 
            // _toolStripSeparator2
            // 
            this._toolStripSeparator2.Name = "_toolStripSeparator2";
            resources.ApplyResources( this._toolStripSeparator2, "_toolStripSeparator2" );
            // 
            // _fitToWindow
            // 
            resources.ApplyResources( this._fitToWindow, "_fitToWindow" );
            this._fitToWindow.IconChar = IconChar.FitToWindow;
            this._fitToWindow.IconColor = Color.Black;
            this._fitToWindow.IconFont = IconFont.Auto;
            this._fitToWindow.IconSize = 30;
            this._fitToWindow.Name = "_fitToWindow";
            this._fitToWindow.RealText = "";
            this._fitToWindow.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._fitToWindow, resources.GetString( "_fitToWindow.ToolTip" ) );
            // 
            // _zoomOneToOne
            // 
            resources.ApplyResources( this._zoomOneToOne, "_zoomOneToOne" );
            this._zoomOneToOne.IconChar = IconChar.ZoomOneToOne;
            this._zoomOneToOne.IconColor = Color.Black;
            this._zoomOneToOne.IconFont = IconFont.Auto;
            this._zoomOneToOne.IconSize = 30;
            this._zoomOneToOne.Name = "_zoomOneToOne";
            this._zoomOneToOne.RealText = "";
            this._zoomOneToOne.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._zoomOneToOne, resources.GetString( "_zoomOneToOne.ToolTip" ) );
            // 
            // _invertColors
            // 
            resources.ApplyResources( this._invertColors, "_invertColors" );
            this._invertColors.DisabledTextColor = Color.DarkGray;
            this._invertColors.IconChar = IconChar.InvertColors;
            this._invertColors.IconColor = Color.Black;
            this._invertColors.IconFont = IconFont.Auto;
            this._invertColors.IconSize = 30;
            this._invertColors.Name = "_invertColors";
            this._invertColors.RealText = "";
            this._invertColors.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._invertColors, resources.GetString( "_invertColors.ToolTip" ) );
            // 
            // _clippingsAndHistogram
            // 
            resources.ApplyResources( this._clippingsAndHistogram, "_clippingsAndHistogram" );
            this._clippingsAndHistogram.DisabledTextColor = Color.DarkGray;
            this._clippingsAndHistogram.IconChar = IconChar.Histogram;
            this._clippingsAndHistogram.IconColor = Color.Black;
            this._clippingsAndHistogram.IconFont = IconFont.Auto;
            this._clippingsAndHistogram.IconSize = 30;
            this._clippingsAndHistogram.Name = "_clippingsAndHistogram";
            this._clippingsAndHistogram.RealText = "";
            this._clippingsAndHistogram.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._clippingsAndHistogram, resources.GetString( "_clippingsAndHistogram.ToolTip" ) );
            // 
            // _pseudoColors
            // 
            resources.ApplyResources( this._pseudoColors, "_pseudoColors" );
            this._pseudoColors.DisabledTextColor = Color.DarkGray;
            this._pseudoColors.IconChar = IconChar.PseudoColors;
            this._pseudoColors.IconColor = Color.Black;
            this._pseudoColors.IconFont = IconFont.Auto;
            this._pseudoColors.IconSize = 30;
            this._pseudoColors.Name = "_pseudoColors";
            this._pseudoColors.RealText = "";
            this._pseudoColors.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._pseudoColors, resources.GetString( "_pseudoColors.ToolTip" ) );
            // 
            // _flipHorizontally
            // 
            resources.ApplyResources( this._flipHorizontally, "_flipHorizontally" );
            this._flipHorizontally.DisabledTextColor = Color.DarkGray;
            this._flipHorizontally.IconChar = IconChar.FlipHorizontal;
            this._flipHorizontally.IconColor = Color.Black;
            this._flipHorizontally.IconFont = IconFont.Auto;
            this._flipHorizontally.IconSize = 30;
            this._flipHorizontally.Name = "_flipHorizontally";
            this._flipHorizontally.RealText = "";
            this._flipHorizontally.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._flipHorizontally, resources.GetString( "_flipHorizontally.ToolTip" ) );
            // 
            // _flipVertically
            // 
            resources.ApplyResources( this._flipVertically, "_flipVertically" );
            this._flipVertically.DisabledTextColor = Color.DarkGray;
            this._flipVertically.IconChar = IconChar.FlipVertical;
            this._flipVertically.IconColor = Color.Black;
            this._flipVertically.IconFont = IconFont.Auto;
            this._flipVertically.IconSize = 30;
            this._flipVertically.Name = "_flipVertically";
            this._flipVertically.RealText = "";
            this._flipVertically.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._flipVertically, resources.GetString( "_flipVertically.ToolTip" ) );
            // 
            // _rotateLeft
            // 
            resources.ApplyResources( this._rotateLeft, "_rotateLeft" );
            this._rotateLeft.DisabledTextColor = Color.DarkGray;
            this._rotateLeft.IconChar = IconChar.RotateLeft;
            this._rotateLeft.IconColor = Color.Black;
            this._rotateLeft.IconFont = IconFont.Auto;
            this._rotateLeft.IconSize = 30;
            this._rotateLeft.Name = "_rotateLeft";
            this._rotateLeft.RealText = "";
            this._rotateLeft.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._rotateLeft, resources.GetString( "_rotateLeft.ToolTip" ) );
            // 
            // _rotateRight
            // 
            resources.ApplyResources( this._rotateRight, "_rotateRight" );
            this._rotateRight.DisabledTextColor = Color.DarkGray;
            this._rotateRight.IconChar = IconChar.RotateRight;
            this._rotateRight.IconColor = Color.Black;
            this._rotateRight.IconFont = IconFont.Auto;
            this._rotateRight.IconSize = 30;
            this._rotateRight.Name = "_rotateRight";
            this._rotateRight.RealText = "";
            this._rotateRight.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._rotateRight, resources.GetString( "_rotateRight.ToolTip" ) );
            // 
            // _hideLabels
            // 
            resources.ApplyResources( this._hideLabels, "_hideLabels" );
            this._hideLabels.DisabledTextColor = Color.DarkGray;
            this._hideLabels.IconChar = IconChar.HideLabels;
            this._hideLabels.IconColor = Color.Black;
            this._hideLabels.IconFont = IconFont.Auto;
            this._hideLabels.IconSize = 30;
            this._hideLabels.Name = "_hideLabels";
            this._hideLabels.RealText = "";
            this._hideLabels.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._hideLabels, resources.GetString( "_hideLabels.ToolTip" ) );
            // 
            // _hideProbes
            // 
            resources.ApplyResources( this._hideProbes, "_hideProbes" );
            this._hideProbes.DisabledTextColor = Color.DarkGray;
            this._hideProbes.IconChar = IconChar.HideProbes;
            this._hideProbes.IconColor = Color.Black;
            this._hideProbes.IconFont = IconFont.Auto;
            this._hideProbes.IconSize = 30;
            this._hideProbes.Name = "_hideProbes";
            this._hideProbes.RealText = "";
            this._hideProbes.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._hideProbes, resources.GetString( "_hideProbes.ToolTip" ) );
            // 
            // _focusTool
            // 
            resources.ApplyResources( this._focusTool, "_focusTool" );
            this._focusTool.DisabledTextColor = Color.DarkGray;
            this._focusTool.IconChar = IconChar.Focus;
            this._focusTool.IconColor = Color.Black;
            this._focusTool.IconFont = IconFont.Auto;
            this._focusTool.IconSize = 30;
            this._focusTool.Name = "_focusTool";
            this._focusTool.RealText = "";
            this._focusTool.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._focusTool, resources.GetString( "_focusTool.ToolTip" ) );
            // 
            // _gridTool
            // 
            resources.ApplyResources( this._gridTool, "_gridTool" );
            this._gridTool.DisabledTextColor = Color.DarkGray;
            this._gridTool.IconChar = IconChar.Grid;
            this._gridTool.IconColor = Color.Black;
            this._gridTool.IconFont = IconFont.Auto;
            this._gridTool.IconSize = 30;
            this._gridTool.Name = "_gridTool";
            this._gridTool.RealText = "";
            this._gridTool.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._gridTool, resources.GetString( "_gridTool.ToolTip" ) );
            // 
            // _copyToClipboard
            // 
            resources.ApplyResources( this._copyToClipboard, "_copyToClipboard" );
            this._copyToClipboard.IconChar = IconChar.Copy;
            this._copyToClipboard.IconColor = Color.Black;
            this._copyToClipboard.IconFont = IconFont.Auto;
            this._copyToClipboard.IconSize = 30;
            this._copyToClipboard.Name = "_copyToClipboard";
            this._copyToClipboard.RealText = "";
            this._copyToClipboard.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._copyToClipboard, resources.GetString( "_copyToClipboard.ToolTip" ) );
            // 
            // _saveImageAs
            // 
            resources.ApplyResources( this._saveImageAs, "_saveImageAs" );
            this._saveImageAs.IconChar = IconChar.SaveImage;
            this._saveImageAs.IconColor = Color.Black;
            this._saveImageAs.IconFont = IconFont.Auto;
            this._saveImageAs.IconSize = 30;
            this._saveImageAs.Name = "_saveImageAs";
            this._saveImageAs.RealText = "";
            this._saveImageAs.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._saveImageAs, resources.GetString( "_saveImageAs.ToolTip" ) );
            // 
            // _saveVideoSequence
            // 
            resources.ApplyResources( this._saveVideoSequence, "_saveVideoSequence" );
            this._saveVideoSequence.IconChar = IconChar.Video;
            this._saveVideoSequence.IconColor = Color.Black;
            this._saveVideoSequence.IconFont = IconFont.Auto;
            this._saveVideoSequence.IconSize = 30;
            this._saveVideoSequence.Name = "_saveVideoSequence";
            this._saveVideoSequence.RealText = "";
            this._saveVideoSequence.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._saveVideoSequence, resources.GetString( "_saveVideoSequence.ToolTip" ) );
            // 
            // _stopVideoSequence
            // 
            resources.ApplyResources( this._stopVideoSequence, "_stopVideoSequence" );
            this._stopVideoSequence.IconChar = IconChar.Stop;
            this._stopVideoSequence.IconColor = Color.Black;
            this._stopVideoSequence.IconFont = IconFont.Auto;
            this._stopVideoSequence.IconSize = 30;
            this._stopVideoSequence.Name = "_stopVideoSequence";
            this._stopVideoSequence.RealText = "";
            this._stopVideoSequence.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._stopVideoSequence, resources.GetString( "_stopVideoSequence.ToolTip" ) );
            // 
            // _clipBackground
            // 
            resources.ApplyResources( this._clipBackground, "_clipBackground" );
            this._clipBackground.DisabledTextColor = Color.DarkGray;
            this._clipBackground.IconChar = IconChar.ClipBackground;
            this._clipBackground.IconColor = Color.Black;
            this._clipBackground.IconFont = IconFont.Auto;
            this._clipBackground.IconSize = 30;
            this._clipBackground.Name = "_clipBackground";
            this._clipBackground.RealText = "";
            this._clipBackground.Tag = "CanvasButton";
            this.toolTip1.SetToolTip( this._clipBackground, resources.GetString( "_clipBackground.ToolTip" ) );
            // 
            // _menuPanel
            // 
            this._menuPanel.Controls.Add( this._showOpticalAxis );
            this._menuPanel.Controls.Add( this._showCoordSystemBtn );
            this._menuPanel.Controls.Add( this._showMetrologyTool );
            this._menuPanel.Controls.Add( this._fitToWindow );
            this._menuPanel.Controls.Add( this._zoomOneToOne );
            this._menuPanel.Controls.Add( this._invertColors );
            this._menuPanel.Controls.Add( this._clippingsAndHistogram );
            this._menuPanel.Controls.Add( this._pseudoColors );
            this._menuPanel.Controls.Add( this._flipHorizontally );
            this._menuPanel.Controls.Add( this._flipVertically );
            this._menuPanel.Controls.Add( this._rotateLeft );
            this._menuPanel.Controls.Add( this._rotateRight );
            this._menuPanel.Controls.Add( this._hideLabels );
            this._menuPanel.Controls.Add( this._hideProbes );
            this._menuPanel.Controls.Add( this._focusTool );
            this._menuPanel.Controls.Add( this._gridTool );
            this._menuPanel.Controls.Add( this._copyToClipboard );
            this._menuPanel.Controls.Add( this._saveImageAs );
            this._menuPanel.Controls.Add( this._saveVideoSequence );
            this._menuPanel.Controls.Add( this._stopVideoSequence );
            this._menuPanel.Controls.Add( this._clipBackground );
            resources.ApplyResources( this._menuPanel, "_menuPanel" );
            this._menuPanel.Name = "_menuPanel";
            // 
            // _splitContainerToolbox
            // 
            this.tableLayoutPanel1.SetColumnSpan( this._splitContainerToolbox, 2 );
            resources.ApplyResources( this._splitContainerToolbox, "_splitContainerToolbox" );
            this._splitContainerToolbox.FixedPanel = FixedPanel.Panel1;
            this._splitContainerToolbox.Name = "_splitContainerToolbox";
            this._splitContainerToolbox.Panel1.Controls.Add( this._menuPanel );
            this._splitContainerToolbox.Panel2.Controls.Add( this._showSidePanel );
            this._splitContainerToolbox.Panel2.Controls.Add( this._openGLCanvas );
            this._splitContainerToolbox.SplitterMoved += this._splitContainerToolbox_SplitterMoved;
            // 
            // _showSidePanel
            // 
            resources.ApplyResources( this._showSidePanel, "_showSidePanel" );
            this._showSidePanel.IconChar = IconChar.AngleDoubleLeft;
            this._showSidePanel.IconColor = Color.Black;
            this._showSidePanel.IconFont = IconFont.Auto;
            this._showSidePanel.IconSize = 18;
            this._showSidePanel.Name = "_showSidePanel";
            this._showSidePanel.RealText = "";
            this._showSidePanel.Tag = "ShowSidePanel";
            this._showSidePanel.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources( this.tableLayoutPanel1, "tableLayoutPanel1" );
            this.tableLayoutPanel1.Controls.Add( this._splitContainerToolbox, 0, 1 );
            this.tableLayoutPanel1.Controls.Add( this._pointGroupWarningLabel, 0, 2 );
            this.tableLayoutPanel1.Controls.Add( this._educationLabel, 0, 0 );
            this.tableLayoutPanel1.Controls.Add( this._coordinatesLabel, 1, 3 );
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _coordinatesLabel
            // 
            resources.ApplyResources( this._coordinatesLabel, "_coordinatesLabel" );
            this._coordinatesLabel.ForeColor = Color.AliceBlue;
            this._coordinatesLabel.Name = "_coordinatesLabel";
            // 
            // GLCanvasWithToolsPanel
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add( this.tableLayoutPanel1 );
            this.Name = "GLCanvasWithToolsPanel";
            this._menuPanel.ResumeLayout( false );
            this._menuPanel.PerformLayout();
            this._splitContainerToolbox.Panel1.ResumeLayout( false );
            this._splitContainerToolbox.Panel2.ResumeLayout( false );
            ( (ISupportInitialize)this._splitContainerToolbox ).EndInit();
            this._splitContainerToolbox.ResumeLayout( false );
            this.tableLayoutPanel1.ResumeLayout( false );
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout( false );
        }
    }
}
