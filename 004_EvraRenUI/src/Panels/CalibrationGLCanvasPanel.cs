/*
 * A WinForms panel that shows a camera frame on an OpenGL 2D canvas and draws point markers over
 * it, kept in step with a ReferenceTrackedData object held in pixel coordinates. The constructor
 * sets up GL, registers an image overlay and then a markers overlay, and wires the mouse and
 * marker events. Clicks add probes, shift-clicks remove them and drags move them, but all of these
 * only edit ReferenceDataPx. The markers are rebuilt from its point probes only when UpdateMarkers
 * runs, which happens each time ReferenceDataPx is assigned. ReferenceDataPx must be set before
 * any edit handler fires, because each one dereferences it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.Cameras;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls.ColorSetup;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Overlays;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvasBase;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRen.UI.Controls;
using EvraRen.Presenter.Dialogs.Views;
using System.ComponentModel;

namespace EvraRen.UI.Panels
{
    public class CalibrationGLCanvasPanel : UserControl, ICalibrationGLCanvasPanelView
    {
        private readonly ImageOverlay _imageOverlay;
        private readonly CompositeMarkersOverlay _markersOverlay;
        private bool _addMarkerByClickActive = false;
        private static readonly Color DefaultProbeColor = Color.LimeGreen;
        private static readonly Color NotFoundProbeColor = Color.OrangeRed;
        private ReferenceTrackedData _refDataPx = null;
        #region ======== - Constructor and initialization - ========

        public CalibrationGLCanvasPanel()
        {
            InitializeComponent();

            // In the designer the method returns before GL setup, so both readonly overlay fields
            // stay null there.
            if (this.IsInDesignMode())
            {
                return;
            }

            var sysParams = SettingsLocator.Instance.GetSettings<SystemSettings>();
            _glCanvas.InitGL(sysParams.DebuggingParameters.UseOpenGlDebugContext);
            _glCanvas.FitToWindow();

            _imageOverlay = new ImageOverlay(_glCanvas, false);
            _glCanvas.RegisterOverlay(_imageOverlay);
            _markersOverlay = new CompositeMarkersOverlay(_glCanvas, false);
            _glCanvas.RegisterOverlay(_markersOverlay);
            RegisterUiEvents();
            ColorSetupFactory.SetControlColorSettings(this);
        }

        #endregion ////////////////////////////////////

        #region ======== - ICalibrationGLCanvasPanelView implementation - ========

        /// <summary>
        /// Reports on the overlay's markers, not on the tracked data, so it stays stale after data
        /// edits until UpdateMarkers runs.
        /// </summary>
        public bool Empty => _markersOverlay.CompositeMarkers.Count == 0;

        #endregion ////////////////////////////////////

        /// <summary>
        /// Filled by Reinitialize; the presenter itself is built on the first access to Value.
        /// </summary>
        private Lazy<CalibrationGLCanvasPanelPresenter> _presenter;

        private ICursorManager _cursorManager;

        #region ======== - Interface IPanelView implementation - ========

        /// <summary>
        /// Created on the first access and cached for later calls.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            // Reuses a presenter the factory already holds and creates one only if the factory
            // returns null.
            _presenter = factory.GetPresenter<CalibrationGLCanvasPanelPresenter>()
                         ?? factory.CreatePresenter<CalibrationGLCanvasPanelPresenter>();
        }

        public void ReleaseResources()
        {
            _glCanvas.Dispose();
        }

        #endregion ////////////////////////////////////

        #region ======== - ICalibrationGLCanvasPanelView implementation - ========
        [Browsable(false)]
        public bool AddMarkerByClickActive { 
            get { return _addMarkerByClickActive; }
            set {
                // The cross cursor marks click-to-add mode; turning the mode off hands the cursor
                // choice back to the canvas.
                if(value)
                _glCanvas.ReplaceCursor(Cursors.Cross);
                else
                    _glCanvas.RestoreAutoCursor();

                _addMarkerByClickActive = value; } }

        /// <summary>
        /// Updates the template size of all composite markers and refreshes the canvas.
        /// </summary>
        /// <param name="size"></param>
        public void SetTemplateSize(Size size)
        {
            // Only markers that exist now get the new size; markers added later by UpdatePoints
            // are not resized here.
            foreach (CompositeMarker marker in _markersOverlay.CompositeMarkers)
            {
                marker.TemplateSize = size;
            }
            RefreshCanvas();
        }
        [DefaultValue(null)]
        public ReferenceTrackedData ReferenceDataPx { get => _refDataPx; set 
            {
                _refDataPx = value;
                UpdateMarkers();
            } }
        /// <summary>
        /// Throws if ReferenceDataPx is null, and the property setter calls this even when the
        /// value assigned is null.
        /// </summary>
        public void UpdateMarkers()
        {
            var probes = ReferenceDataPx.GetPointProbes();
            UpdatePoints(probes);
            RefreshCanvas();
        }
        public void AddMarker(int markerId, PointF markerPos)
        {
            // Adds a single-point probe named from the id, for example id 7 gives "P7"; the
            // overlay is not updated here.
            var prim = ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint[] { markerPos });
            prim.Name = "P" + markerId;
            ReferenceDataPx.AddPrimitive(prim);
        }
        public void ClearAll() 
        {
            ReferenceDataPx.RemoveEverything();
        }
        public void DisplayImage(CameraFrameData frame)
        {
            // A null frame or a frame without data keeps the current image and skips the redraw.
            if (frame?.Data == null)
            {
                return;
            }
            // Builds a texture from the frame, passing in the overlay's current texture, and the
            // result becomes the overlay's texture.
            using (var tex = OpenGLCanvasHelper.GetOrUpdateStandaloneTexture(frame, _imageOverlay.ImageTexture))
            {
                _imageOverlay.ImageTexture = tex;
            }
            RefreshCanvas();
        }
          /// <summary>
          /// Subscriptions go straight to the canvas's MouseUp, so handlers receive the canvas as
          /// sender.
          /// </summary>
          public event MouseEventHandler CanvasMouseUp
        {
            add { _glCanvas.MouseUp += value; }
            remove { _glCanvas.MouseUp -= value; }
        }
        #endregion ////////////////////////////////////

        #region ======== - Presenter handling - ========

        private void RegisterUiEvents()
        {
            _glCanvas.CanvasMouseDown += GlCanvas_CanvasMouseDown;
            _markersOverlay.MarkerSelected += MarkersOverlay_MarkerSelected;
            _markersOverlay.MarkerMoved += MarkersOverlay_MarkerMoved;
            // Called after the handlers above are attached.
            _glCanvas.RegisterEvents();
        }

        /// <summary>
        /// Marker i always mirrors probe i. AddOrModify(i) creates or reuses it, and TrimExcess
        /// receives the probe count. With 5 markers and 3 probes, markers 0 to 2 are rewritten.
        /// </summary>
        private void UpdatePoints(ReferencePointProbe[] probes)
        {
            for (int i = 0; i < probes.Length; i++)
            {
                var point = probes[i];
                var marker = _markersOverlay.CompositeMarkers.AddOrModify(i);
                // A probe counts as valid only if it implements IEstimated and its first estimate
                // exists with IsValid true; any other probe is drawn OrangeRed and labelled "??".
                bool pointValid = (point as IEstimated)?.Estimates[0]?.IsValid == true;
                    marker.Name = point.Name;
                    marker.Position = point.Position;
                    marker.Color = pointValid ? DefaultProbeColor : NotFoundProbeColor;
                    // Decorator probes always show "~", but their colour still follows validity.
                    if (point.IsDecorator)
                        marker.Info = "~";
                    else
                    marker.Info = pointValid ? "" : "??";
            }

            _markersOverlay.CompositeMarkers.TrimExcess(probes.Length);
        }
        /// <summary>
        /// Reads names and positions from the tracked data, not from the markers on screen.
        /// </summary>
        public IReadOnlyList<NameCoordinatesPair> GetMarkerNameCoordinatePairs()
        {
            return ReferenceDataPx.GetPointProbes().Select((item) => new NameCoordinatesPair(item.Name, item.Position)).ToArray();
        }
        private void RefreshCanvas()
        {
            _glCanvas.RefreshWindow();
        }

        #endregion ////////////////////////////////////

        #region ======== - GLCanvas event handlers - ========

        /// <summary>
        /// Adds a probe only for a plain left click while add mode is on. The id comes from the
        /// project's TrackedPoint id provider, and the click is converted from screen to image
        /// coordinates.
        /// </summary>
        private void GlCanvas_CanvasMouseDown(object sender, CanvasMouseEventArgs e)
        {
            bool leftButtonPressed = e.Button == MouseButtons.Left;
            bool shiftPressed = ModifierKeys.HasFlag(Keys.Shift);
            if (AddMarkerByClickActive && leftButtonPressed && !shiftPressed)
            {
                int index = UniqueIdService.Instance.ProjectIdProvider.GetId((ProjectUniqueIdType.TrackedPoint));
                var imgCoord = _glCanvas.ConvertScreenToImagePoint((int)e.X, (int)e.Y);
                AddMarker(index, imgCoord);
            }
        }

        /// <summary>
        /// Shift plus left click on a marker removes the probe with that marker's id, but only
        /// while add mode is off, so it cannot clash with click-to-add.
        /// </summary>
        private void MarkersOverlay_MarkerSelected(object sender, MarkerSelectedEventArgs e)
        {
            bool leftButtonPressed = e.Button == MouseButtons.Left;
            bool shiftPressed = ModifierKeys.HasFlag(Keys.Shift);

            if (leftButtonPressed && !AddMarkerByClickActive && shiftPressed)
            {
                ReferenceDataPx.RemovePrimitive(PrimitiveType.PointProbe, e.MarkerId);
            }
        }

        /// <summary>
        /// Writes the dragged marker's new position back into the tracked data.
        /// </summary>
        private void MarkersOverlay_MarkerMoved(object sender, CompositeMarkerChangedEventArgs e)
        {
            ReferenceDataPx.ChangeProbe(PrimitiveType.PointProbe, e.MarkerId, e.MarkerPosition);
        }

        #endregion ////////////////////////////////////
        bool IView.Enabled { get => Enabled; set => Enabled = value; }

        #region ======== - Designer - ========

        private System.ComponentModel.IContainer components;
        private OpenGLCanvas2D _glCanvas;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Disposes only the designer's components container; the GL canvas is disposed separately
        /// by ReleaseResources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One column and two rows, with the canvas docked to fill the first row.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationGLCanvasPanel));
            this._glCanvas = new OpenGLCanvas2D();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _glCanvas
            // 
            this._glCanvas.AutoRefresh = true;
            this._glCanvas.BackgroundColor = Color.LightGray;
            this._glCanvas.BorderRelativeSize = 0.02F;
            this._glCanvas.ClipBackground = false;
            this._glCanvas.Dock = DockStyle.Fill;
            this._glCanvas.EventHandlingDisabled = false;
            this._glCanvas.FlipHorizontally = false;
            this._glCanvas.FlipVertically = false;
            this._glCanvas.HideComponentOverlays = false;
            this._glCanvas.HideLabels = false;
            this._glCanvas.Location = new Point(3, 3);
            this._glCanvas.MultisamplingEnabled = false;
            this._glCanvas.Name = "_glCanvas";
            this._glCanvas.RotateLeft = false;
            this._glCanvas.RotateRight = false;
            this._glCanvas.Size = new Size(458, 389);
            this._glCanvas.SubpixelModeEnabled = false;
            this._glCanvas.TabIndex = 0;
            this._glCanvas.TemplateOrientation = (PointF)resources.GetObject("_glCanvas.TemplateOrientation");
            this._glCanvas.Text = "openGLCanvas2D1";
            this._glCanvas.VectorMultiplier = 1F;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._glCanvas, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(464, 395);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // CalibrationGLCanvasPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CalibrationGLCanvasPanel";
            this.Size = new Size(464, 395);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion ////////////////////////////////////
    }
}
