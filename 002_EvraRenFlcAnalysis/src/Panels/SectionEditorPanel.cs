/*
 * A section editor made of a tool strip over an OpenGL canvas. The canvas has two overlays: one
 * for the scene frame and one for the grid area and crack line. Edits in the tool strip go to the
 * presenter through Link.RunEventHandler. The presenter pushes state back through the
 * ISectionEditorView methods, each run through Link.RunBlocking, and each ends with RefreshWindow
 * because the canvas does not redraw by itself. Outside the designer the constructor sets up the
 * GL context and the overlays, and only then wires the UI events.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.FlcAnalysis.Controls;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.FlcAnalysis.Panels;
using EvraRen.Presenter.FlcAnalysis.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Overlays;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EvraRen.FlcAnalysis.Panels
{
    /// <summary>
    /// Section editor of the opened project: the scene image with the grid area of the marked time
    /// slice, the crack line drawn over it, and the section count, spacing and geometry that the
    /// presenter turns into sections across the crack line.
    /// </summary>
    public class SectionEditorPanel : UserControl, ISectionEditorView
    {
        /// <summary>
        /// The UI event handlers read _presenter.Value and call Link without a null check, so
        /// Reinitialize and Link must both be set before the first edit or click.
        /// </summary>
        private Lazy<SectionEditorPresenter> _presenter;
        private ICursorManager _cursorManager;
        /// <summary>
        /// Both overlays stay null when the panel is built in the designer, because the constructor
        /// returns before creating them.
        /// </summary>
        private readonly ImageOverlay _imageOverlay;
        private readonly FlcResultingAreaOverlay _areaOverlay;

        private TableLayoutPanel _tableLayoutPanel;
        private FlowLayoutPanel _toolsPanel;
        private OpenGLCanvas2D _openGLCanvas;
        private Label _sectionCountLbl;
        private NumericUpDown _sectionCount;
        private Label _sectionSpacingLbl;
        private NumericUpDown _sectionSpacing;
        private Label _geometryLbl;
        private NumericUpDown _geometry;
        private CheckBox _enterCrackLine;
        private Button _markedFrameBtn;
        private Button _nextFrameBtn;
        private Label _averageSegmentCountLbl;
        private Label _averageSegmentCount;

        public SectionEditorPanel()
        {
            InitializeComponent();
            // In the designer the panel gets no GL context, no overlays and no event handlers.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }
            _openGLCanvas.InitGL(SettingsLocator.Instance.GetSettings<SystemSettings>().DebuggingParameters.UseOpenGlDebugContext);
            _openGLCanvas.FitToWindow();
            // Redrawn only through RefreshWindow, as the other canvas panels are.
            _openGLCanvas.AutoRefresh = false;
            _imageOverlay = new ImageOverlay(_openGLCanvas) { PseudoColorsTexture = OpenGLCanvasHelper.GetPseudoColorsTexture() };
            _openGLCanvas.RegisterOverlay(_imageOverlay);
            // The area overlay stays hidden until DisplayAreaData makes it visible.
            _areaOverlay = new FlcResultingAreaOverlay(_openGLCanvas) { Visible = false };
            _openGLCanvas.RegisterEvents();
            RegisterUiEvents();
        }

        private void RegisterUiEvents()
        {
            // The casts follow the designer ranges: count 1 to 100, spacing 0.1 to 100 with one
            // decimal place, and geometry 0 to 1000. When SetSectionData or SetGeometryMm sets a
            // different value, the same ValueChanged handler runs and passes that value back to
            // the presenter.
            _sectionCount.ValueChanged += (s, e) => Link.RunEventHandler(() => _presenter.Value.SetSectionCount((int)_sectionCount.Value));
            _sectionSpacing.ValueChanged += (s, e) => Link.RunEventHandler(() => _presenter.Value.SetSectionSpacingMm((double)_sectionSpacing.Value));
            _geometry.ValueChanged += (s, e) => Link.RunEventHandler(() => _presenter.Value.SetGeometryMm((int)_geometry.Value));
            // The toggle acts on the overlay alone; the presenter is not told.
            _enterCrackLine.CheckedChanged += (s, e) => _areaOverlay.SetEnteringPathsEnabled(_enterCrackLine.Checked);
            _markedFrameBtn.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.ReturnToMarkedFrame());
            _nextFrameBtn.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.AdvanceToNextFrame());
        }

        #region ISectionEditorView interface

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.GetPresenter<SectionEditorPresenter>() ?? factory.CreatePresenter<SectionEditorPresenter>();
        }

        public void ReleaseResources()
        {
        }

        #endregion ISectionEditorView interface

        #region ISectionEditorView members

        /// <summary>
        /// Reference data is loaded before the tracked data of the marked slice, and the overlay is
        /// shown only once both are set.
        /// </summary>
        public void DisplayAreaData(uint[] colorScale, ReferenceTrackedData referenceDataPx, ImageTrackedData markedDataPx)
        {
            Link?.RunBlocking(() =>
            {
                // The path info is set before (SetSectionData), as the overlay draws its crack line.
                _areaOverlay.SetColorScale(OpenGLCanvasHelper.GetColorScaleTexture(colorScale));
                _areaOverlay.ReinitReferenceData(referenceDataPx);
                _areaOverlay.SetTrackedData(markedDataPx);
                _areaOverlay.Visible = true;
                _openGLCanvas.RefreshWindow();
            });
        }

        public void DisplaySceneImage(CameraFrameData frame, bool isMarkedFrame, bool isLastFrame)
        {
            Link?.RunBlocking(() =>
            {
                // The current texture is passed in so that it can be updated rather than replaced.
                // A null frame hides the image overlay.
                _imageOverlay.ImageTexture = OpenGLCanvasHelper.GetOrUpdateTexture(frame, _imageOverlay.ImageTexture);
                _imageOverlay.Visible = frame != null;
                // For example, on the marked frame that is also the last one, both buttons are
                // disabled.
                _markedFrameBtn.Enabled = !isMarkedFrame;
                _nextFrameBtn.Enabled = !isLastFrame;
                _openGLCanvas.FitToWindow();
                _openGLCanvas.RefreshWindow();
            });
        }

        public void SetCrackLineAvailable(bool available)
        {
            Link?.RunBlocking(() =>
            {
                // Sections run across the crack line, so there is nothing to set without one.
                _sectionCount.Enabled = _sectionSpacing.Enabled = available;
                _areaOverlay.SetCrackLineInteractivityEnabled(available);
            });
        }

        public void SetSectionData(IFlcPathInfo pathInfo, IReadOnlySectionParameters sectionParameters)
        {
            Link?.RunBlocking(() =>
            {
                _areaOverlay.SetPathInfo(pathInfo);
                // Unchecking the toggle raises CheckedChanged, which also turns off path entering
                // on the overlay.
                if (pathInfo == null)
                {
                    _enterCrackLine.Checked = false;
                    _areaOverlay.Visible = false;
                }
                // A null sectionParameters leaves the inputs unchanged. A count or spacing outside
                // the input's range makes the Value setter throw.
                if (sectionParameters != null)
                {
                    _sectionCount.Value = sectionParameters.Count;
                    _sectionSpacing.Value = (decimal)sectionParameters.SpacingMm;
                }
                _openGLCanvas.RefreshWindow();
            });
        }

        public void SetAverageSegmentCount(int count)
        {
            Link?.RunBlocking(() => _averageSegmentCount.Text = count.ToString());
        }

        public void SetGeometryMm(int geometryMm)
        {
            // A value above 1000 or below 0 throws ArgumentOutOfRangeException from the Value
            // setter.
            Link?.RunBlocking(() => _geometry.Value = geometryMm);
        }

        public void RefreshAreaDisplay()
        {
            Link?.RunBlocking(() =>
            {
                // The overlay rebuilds its drawing data before the canvas is redrawn.
                _areaOverlay.UpdateRenderables();
                _openGLCanvas.RefreshWindow();
            });
        }

        #endregion ISectionEditorView members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check covers a panel built in the designer, where the overlay was never
                // created.
                _areaOverlay?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-row table: the tool strip takes its own height, and the canvas takes the
        /// remaining height.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SectionEditorPanel));
            _tableLayoutPanel = new TableLayoutPanel();
            _toolsPanel = new FlowLayoutPanel();
            _openGLCanvas = new OpenGLCanvas2D();
            _sectionCountLbl = new Label();
            _sectionCount = new NumericUpDown();
            _sectionSpacingLbl = new Label();
            _sectionSpacing = new NumericUpDown();
            _geometryLbl = new Label();
            _geometry = new NumericUpDown();
            _enterCrackLine = new CheckBox();
            _markedFrameBtn = new Button();
            _nextFrameBtn = new Button();
            _averageSegmentCountLbl = new Label();
            _averageSegmentCount = new Label();
            ((ISupportInitialize)_sectionCount).BeginInit();
            ((ISupportInitialize)_sectionSpacing).BeginInit();
            ((ISupportInitialize)_geometry).BeginInit();
            _tableLayoutPanel.SuspendLayout();
            _toolsPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.ColumnCount = 1;
            _tableLayoutPanel.RowCount = 2;
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.Dock = DockStyle.Fill;
            _tableLayoutPanel.Controls.Add(_toolsPanel, 0, 0);
            _tableLayoutPanel.Controls.Add(_openGLCanvas, 0, 1);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _toolsPanel
            // 
            _toolsPanel.AutoSize = true;
            _toolsPanel.Dock = DockStyle.Fill;
            _toolsPanel.Controls.Add(_sectionCountLbl);
            _toolsPanel.Controls.Add(_sectionCount);
            _toolsPanel.Controls.Add(_sectionSpacingLbl);
            _toolsPanel.Controls.Add(_sectionSpacing);
            _toolsPanel.Controls.Add(_geometryLbl);
            _toolsPanel.Controls.Add(_geometry);
            _toolsPanel.Controls.Add(_averageSegmentCountLbl);
            _toolsPanel.Controls.Add(_averageSegmentCount);
            _toolsPanel.Controls.Add(_enterCrackLine);
            _toolsPanel.Controls.Add(_markedFrameBtn);
            _toolsPanel.Controls.Add(_nextFrameBtn);
            _toolsPanel.Name = "_toolsPanel";
            // 
            // _sectionCountLbl
            // 
            resources.ApplyResources(_sectionCountLbl, "_sectionCountLbl");
            _sectionCountLbl.AutoSize = true;
            _sectionCountLbl.Anchor = AnchorStyles.Left;
            _sectionCountLbl.Name = "_sectionCountLbl";
            // 
            // _sectionCount
            // 
            _sectionCount.Width = 60;
            _sectionCount.Minimum = 1;
            _sectionCount.Maximum = 100;
            _sectionCount.Value = 3;
            _sectionCount.Name = "_sectionCount";
            // 
            // _sectionSpacingLbl
            // 
            resources.ApplyResources(_sectionSpacingLbl, "_sectionSpacingLbl");
            _sectionSpacingLbl.AutoSize = true;
            _sectionSpacingLbl.Anchor = AnchorStyles.Left;
            _sectionSpacingLbl.Name = "_sectionSpacingLbl";
            // 
            // _sectionSpacing
            // 
            _sectionSpacing.Width = 60;
            _sectionSpacing.DecimalPlaces = 1;
            _sectionSpacing.Increment = 0.5m;
            _sectionSpacing.Minimum = 0.1m;
            _sectionSpacing.Maximum = 100;
            _sectionSpacing.Value = 2;
            _sectionSpacing.Name = "_sectionSpacing";
            // 
            // _geometryLbl
            // 
            resources.ApplyResources(_geometryLbl, "_geometryLbl");
            _geometryLbl.AutoSize = true;
            _geometryLbl.Anchor = AnchorStyles.Left;
            _geometryLbl.Name = "_geometryLbl";
            // 
            // _geometry
            // 
            _geometry.Width = 60;
            _geometry.Maximum = 1000;
            _geometry.Name = "_geometry";
            // 
            // _averageSegmentCountLbl
            // 
            resources.ApplyResources(_averageSegmentCountLbl, "_averageSegmentCountLbl");
            _averageSegmentCountLbl.AutoSize = true;
            _averageSegmentCountLbl.Anchor = AnchorStyles.Left;
            _averageSegmentCountLbl.Name = "_averageSegmentCountLbl";
            // 
            // _averageSegmentCount
            // 
            resources.ApplyResources(_averageSegmentCount, "_averageSegmentCount");
            _averageSegmentCount.AutoSize = true;
            _averageSegmentCount.Anchor = AnchorStyles.Left;
            _averageSegmentCount.Name = "_averageSegmentCount";
            // 
            // _enterCrackLine
            // 
            resources.ApplyResources(_enterCrackLine, "_enterCrackLine");
            _enterCrackLine.AutoSize = true;
            _enterCrackLine.Appearance = Appearance.Button;
            _enterCrackLine.Name = "_enterCrackLine";
            _enterCrackLine.UseVisualStyleBackColor = true;
            // 
            // _markedFrameBtn
            // 
            resources.ApplyResources(_markedFrameBtn, "_markedFrameBtn");
            _markedFrameBtn.AutoSize = true;
            _markedFrameBtn.Name = "_markedFrameBtn";
            _markedFrameBtn.UseVisualStyleBackColor = true;
            // 
            // _nextFrameBtn
            // 
            resources.ApplyResources(_nextFrameBtn, "_nextFrameBtn");
            _nextFrameBtn.AutoSize = true;
            _nextFrameBtn.Name = "_nextFrameBtn";
            _nextFrameBtn.UseVisualStyleBackColor = true;
            // 
            // _openGLCanvas
            // 
            _openGLCanvas.Dock = DockStyle.Fill;
            _openGLCanvas.Name = "_openGLCanvas";
            // 
            // SectionEditorPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_tableLayoutPanel);
            Name = "SectionEditorPanel";
            Size = new System.Drawing.Size(400, 312);
            ((ISupportInitialize)_sectionCount).EndInit();
            ((ISupportInitialize)_sectionSpacing).EndInit();
            ((ISupportInitialize)_geometry).EndInit();
            _toolsPanel.ResumeLayout(false);
            _toolsPanel.PerformLayout();
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
