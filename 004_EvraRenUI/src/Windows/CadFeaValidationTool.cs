/*
 * Shows a computed model and an imported model together in one OpenGL 3D canvas, and lets the user
 * translate, rotate and flip the imported model until it lines up, then switch to a geometry or
 * value comparison and export it. The presenter pushes data in through the view methods
 * SetComputedPolygon, SetImportedPolygon, UpdateValues, SetCrossSections and SetColorScheme. Each
 * of these does its UI work inside Link.RunBlocking, and UI events go back to the presenter
 * through Link.RunEventHandler. Both models sit in one components overlay at fixed slots 0 and 1.
 * The transform numerics hold the current transform: every change is applied to the imported
 * polygon, stored in the presenter, and the imported node positions are sent again. Reinitialize
 * has to run before any handler that reads _presenter, because the field is null until then.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DigitalImageCorrelation;
using FontMercury.Sharp;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Panels;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using OpenGLCanvas3DLib;
using OpenGLCanvas3DProps.Components;
using OpenGLCanvas3DProps.HUDs;
using OpenGLCanvas3DProps.Overlays;
using OpenGLCanvasBase;

namespace EvraRen.UI.Windows
{
    /// <summary>
    /// Class for validation of CAD using a digital image.
    /// </summary>
    public class CadFeaValidationTool : Form, ICadFeaValidationToolView
    {
        #region Fields

        /// <summary>
        /// Slot in _componentsOverlay.InnerPolys that holds the computed model; AddOrModify with
        /// this index creates the slot the first time and reuses it afterwards.
        /// </summary>
        private const int ComputedInnerPolygonIndex = 0;

        /// <summary>
        /// Slot of the imported model. Translate and AlignCentersBtn_Click check the list count
        /// before using it, while the other handlers index it directly and so expect
        /// SetImportedPolygon to have run.
        /// </summary>
        private const int ImportedInnerPolygonIndex = 1;

        /// <summary>
        /// Holds both model polygons and, while a comparison is active, the correspondence lines
        /// appended to its Lines list.
        /// </summary>
        private readonly ComponentsOverlay _componentsOverlay;
        /// <summary>
        /// Separate overlay used only for cross-section lines, so adding and removing
        /// correspondence lines in _componentsOverlay never shifts these.
        /// </summary>
        private readonly ComponentsOverlay _sectionsOverlay;

        /// <summary>
        /// Colour legend for the computed values; its range is copied from the computed polygon's
        /// visible nodes whenever those values change.
        /// </summary>
        private readonly ColorScaleHud _computedColorScaleHud;

        /// <summary>
        /// Colour legend for imported values, anchored at the top and shown only while the imported
        /// model carries values.
        /// </summary>
        private readonly ColorScaleHud _importedColorScaleHud;

        /// <summary>
        /// True when the last imported model came with grouped indices, so it can be drawn with
        /// faces or a wireframe; UpdateValues reads it to choose the imported appearance.
        /// </summary>
        private bool _importedIndicesPresent;

        /// <summary>
        /// True when the last imported model came with per-node values; gates the imported legend,
        /// the value-comparison checkbox and the appearance chosen in UpdateValues.
        /// </summary>
        private bool _importedValuesPresent;

        /// <summary>
        /// Filled by Reinitialize; the value is resolved on first use by a handler or helper.
        /// </summary>
        private Lazy<CadFeaValidationPresenter> _presenter;

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CadFeaValidationTool"/> class.
        /// </summary>
        public CadFeaValidationTool()
        {
            // Builds the controls first, because every later step here uses the canvas and
            // checkboxes it creates.
            InitializeComponent();

            // In the designer the form stops after building its controls, so no GL context,
            // overlays or event wiring are set up and the overlay fields stay null.
            if (FormExtensions.IsInDesignMode())
                return;

            var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

            // Setup OpenGL on the canvas.
            _openGLCanvas3D.InitGL(systemSettings.DebuggingParameters.UseOpenGlDebugContext);
            // The designer turns automatic refresh on; it is turned off here, so each change in
            // this class is followed by an explicit RefreshWindow call.
            _openGLCanvas3D.AutoRefresh = false;

            // Register overlays to the 3D canvas.
            AxesOverlay axesOverlay = new AxesOverlay(_openGLCanvas3D)
            {
                AxisLineColor = Color.DarkSlateGray,
                TextColor = Color.Black
            };
            _openGLCanvas3D.RegisterOverlay(axesOverlay);

            // The same overlay instance gets the computed and imported polygons plus the
            // correspondence lines, and it also receives the shared colour-scale texture.
            _componentsOverlay = new ComponentsOverlay(_openGLCanvas3D);
            _openGLCanvas3D.RegisterOverlay(_componentsOverlay);
            _sectionsOverlay = new ComponentsOverlay(_openGLCanvas3D);
            _openGLCanvas3D.RegisterOverlay(_sectionsOverlay);

            _computedColorScaleHud = new ColorScaleHud(_openGLCanvas3D);
            _openGLCanvas3D.RegisterOverlay(_computedColorScaleHud);

            // Both HUDs are registered now but the imported one stays hidden until
            // SetImportedPolygon finds values.
            _importedColorScaleHud = new ColorScaleHud(_openGLCanvas3D)
            {
                Anchor = AnchorStyles.Top,
                Visible = false
            };
            _openGLCanvas3D.RegisterOverlay(_importedColorScaleHud);

            // Canvas input events are hooked only after every overlay is registered, and the view
            // then starts looking at the XY plane.
            _openGLCanvas3D.RegisterEvents();
            _openGLCanvas3D.ResetViewToXYPlane();

            // UI handlers are attached last because they reach into the overlays and HUDs created
            // above.
            RegisterUiEvents();

            // Setup colors for background
            ColorSetupFactory.SetFormColorSettings(this);
        }

        #endregion // Constructor

        #region ICadFeaValidationToolView Members

        /// <summary>
        /// Runs the form modally; the close button's Cancel result is what ends the dialog, and the
        /// WinForms result is cast to the enhanced enum.
        /// </summary>
        public EnhancedDialogResult ShowModal()
        {
            return (EnhancedDialogResult)ShowDialog();
        }

        /// <summary>
        /// Created on first access of CursorManager and kept for the life of the form.
        /// </summary>
        private ICursorManager _cursorManager;

        /// <summary>
        /// Gets <see cref="ICursorManager"/> for the managed window.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        /// <summary>
        /// Gets or sets the unique <see cref="EvraRen.Presenter.Base.WindowId"/> of the managed window.
        /// </summary>
        public WindowId Id { get; set; }

        /// <summary>
        /// Gets or sets the instance of <see cref="IUserInterfaceLink"/> (intended for internal use only).
        /// </summary>
        public IUserInterfaceLink Link { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the window should be able to veto its closing.
        /// </summary>
        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Locates or instantiates associated presenter and ties the view with it.
        /// </summary>
        /// <param name="factory">The instance of presenter creator.</param>
        public void Reinitialize(IPresenterFactory factory)
        {
            // Reuses an existing presenter from the factory when there is one, and only otherwise
            // asks the factory to create it.
            _presenter = factory.GetPresenter<CadFeaValidationPresenter>() ??
                factory.CreatePresenter<CadFeaValidationPresenter>();
        }

        /// <summary>
        /// Invokes release of associated resources.
        /// </summary>
        public void ReleaseResources()
        {
            // Frees only the GL canvas; the other components are released through Dispose.
            _openGLCanvas3D.Dispose();
        }

        /// <summary>
        /// Registers basic form events.
        /// </summary>
        private void RegisterUiEvents()
        {
            // The optimize-alignment button is not wired here; InitializeComponent attaches its
            // Click handler.
            _importBtn.Click += ImportBtn_Click;
            _exportComparisonBtn.Click += ExportComparisonBtn_Click;

            _fillCadModelChb.CheckedChanged += FillCadModelChb_CheckedChanged;
            _compareGeometryChb.CheckedChanged += CompareGeometryChb_CheckedChanged;
            _compareValuesChb.CheckedChanged += CompareValuesChb_CheckedChanged;

            _transXNum.ValueChanged += TranslationNumeric_ValueChanged;
            _transYNum.ValueChanged += TranslationNumeric_ValueChanged;
            _transZNum.ValueChanged += TranslationNumeric_ValueChanged;

            _alignCentersBtn.Click += AlignCentersBtn_Click;
            _rotXNum.ValueChanged += RotationNumeric_ValueChanged;
            _rotYNum.ValueChanged += RotationNumeric_ValueChanged;
            _rotZNum.ValueChanged += RotationNumeric_ValueChanged;

            _flipChb.CheckedChanged += FlipChb_CheckedChanged;

            // Any canvas property change causes a redraw, which is needed because automatic
            // refresh is off.
            _openGLCanvas3D.PropertyChanged += (s, e) => _openGLCanvas3D.RefreshWindow();
            _openGLCanvas3D.ZoomChanged += OpenGLCanvas3D_ZoomChanged;
        }

        /// <summary>
        /// Updates the last imported model positions.
        /// </summary>
        /// <param name="polygon">The polygon representing the model.</param>
        private void UpdateImportedModelPositions(InnerPolygon polygon)
        {
            // Every node is copied, hidden ones included, so position i in the array sent to the
            // presenter still belongs to node i of the imported polygon.
            DoublePoint[] positions = polygon.Nodes
                .Select(item => new DoublePoint(
                    item.Position.X,
                    item.Position.Y,
                    item.Position.Z))
                .ToArray();

            _presenter.Value.UpdateImportedModelPositions(positions);
        }

        /// <summary>
        /// Sets transformation parameters to imported polygon.
        /// </summary>
        /// <param name="translation">Translation vector.</param>
        /// <param name="rotation">Rotation vector.</param>
        /// <param name="flipped">Flag if polygon should be flipped.</param>
        public void InitTransformationParams(DoublePoint translation, DoublePoint rotation, bool flipped)
        {
            // Assigning each numeric raises its ValueChanged handler, so the polygon and the
            // presenter are updated as a side effect. WinForms throws if a value lies outside the
            // control range of ±100000 for translation or ±360 for rotation.
            Link?.RunBlocking(() =>
            {
                _transXNum.Value = (decimal)translation.X;
                _transYNum.Value = (decimal)translation.Y;
                _transZNum.Value = (decimal)translation.Z;

                _rotXNum.Value = (decimal)rotation.X;
                _rotYNum.Value = (decimal)rotation.Y;
                _rotZNum.Value = (decimal)rotation.Z;

                _flipChb.Checked = flipped;
            });
        }

        /// <summary>
        /// Builds one texture from the colour table and shares it between the model overlay and
        /// both legends, so all three use the same mapping.
        /// </summary>
        public void SetColorScheme(uint[] colorScale)
        {
            if (colorScale == null)
                throw new ArgumentNullException(nameof(colorScale));

            Link?.RunBlocking(() =>
            {
                var colorTexture = OpenGLCanvasHelper.GetColorScaleTexture(colorScale);
                _componentsOverlay.ColorScaleTexture = colorTexture;
                _computedColorScaleHud.ColorScaleTexture = colorTexture;
                _importedColorScaleHud.ColorScaleTexture = colorTexture;
                _openGLCanvas3D.RefreshWindow();
            });
        }

        /// <summary>
        /// Checks that the positions, texture coordinates and values arrays have equal lengths,
        /// because node i is built from element i of each. The grouped indices must be present, but
        /// their contents are not checked here.
        /// </summary>
        public void SetComputedPolygon(FeaModelData data, CameraFrameData[] frames)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (data.Positions == null)
                throw new InvalidOperationException("Positions are not assigned!");

            if (data.TextureCoordinates == null)
                throw new InvalidOperationException("Texture coordinates are not assigned!");

            if (data.Values == null)
                throw new InvalidOperationException("Values are not assigned!");

            if (data.GroupedIndices == null)
                throw new InvalidOperationException("Indices are not assigned!");

            if (data.Positions.Length != data.TextureCoordinates.Length)
                throw new ArgumentException("Lengths of data.Positions and data.TextureCoordinates must match!");

            if (data.Positions.Length != data.Values.Length)
                throw new ArgumentException("Lengths of data.Positions and data.Values must match!");

            Link?.RunBlocking(() =>
            {
                // Slot 0 is reused and its nodes are rebuilt from scratch on each call.
                InnerPolygon polygon = _componentsOverlay.InnerPolys.AddOrModify(ComputedInnerPolygonIndex);

                polygon.Nodes.Clear();

                for (int i = 0; i < data.Positions.Length; i++)
                {
                    DoublePoint pos = data.Positions[i];
                    PointF texCoords = data.TextureCoordinates[i];
                    double value = data.Values[i];

                    NodeComponent node = new NodeComponent(new PointF3D((float)pos.X, (float)pos.Y, (float)pos.Z), texCoords, (float)value)
                    {
                        // Invalid positions still get a hidden node so that indices in
                        // GroupedIndices and frame texture coordinates keep pointing at the right
                        // nodes.
                        Visible = pos.IsValid
                    };

                    polygon.Nodes.Add(node);
                }

                var validNodes = polygon.Nodes
                    .Where(item => item.Visible)
                    .ToArray();

                // If any camera frame is present the model is drawn with its image texture,
                // otherwise as a wireframe; for example, frames [null, f] gives TextureOnly.
                polygon.Appearance = frames.Any(item => item != null) ?
                    InnerPolygonAppearanceType.TextureOnly :
                    InnerPolygonAppearanceType.Wireframe;

                // The range covers visible nodes only. If no position is valid the sequence is
                // empty and Enumerable.Min throws InvalidOperationException.
                polygon.MinValue = validNodes.Min(item => item.Value);
                polygon.MaxValue = validNodes.Max(item => item.Value);

                polygon.SetIndexGroups(data.GroupedIndices);

                // Frame i goes into image texture slot i of the polygon, and the texture already
                // in that slot is handed over to be updated.
                for (int i = 0; i < frames.Length; i++)
                {
                    // The texture in the frame's own slot is passed in to be updated. The object
                    // returned is disposed once it has been set on the polygon.
                    using (var texture = OpenGLCanvasHelper.GetOrUpdateStandaloneTexture(frames[i], polygon.ImageTextures[i]))
                        polygon.SetImageTexture(texture, i);
                }

                // The computed legend follows the range just computed, and its title comes from
                // the data's value description.
                _computedColorScaleHud.MinValue = polygon.MinValue;
                _computedColorScaleHud.MaxValue = polygon.MaxValue;
                _computedColorScaleHud.Title = data.ValueDescription;

                _openGLCanvas3D.ResetViewToXYPlane();
                _openGLCanvas3D.RefreshWindow();
            });
        }

        public void SetCrossSections(
            IList<ISelectedPath> paths,
            DeformedGridArea gridData)
        {
            // Cross sections live in their own overlay, so redrawing them leaves the models and
            // correspondence lines alone.
            Link?.RunBlocking(() =>
            {
                // Each section is shown in the 3D view as the line from its first to its last point
                // on the grid.
                _sectionsOverlay.ShowSectionLines(paths, gridData);
                _openGLCanvas3D.RefreshWindow();
            });
        }

        public void SetImportedPolygon(FeaModelData data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (data.Positions == null)
                throw new InvalidOperationException("Positions are not assigned!");

            Link?.RunBlocking(() =>
            {
                // The flags are recorded before the length check below, so they already describe
                // the new data even if that check throws.
                _importedIndicesPresent = data.GroupedIndices != null;
                _importedValuesPresent = data.Values != null;

                // Thrown inside the blocking call, after the node list of the previous import is
                // still in place.
                if (_importedValuesPresent && data.Positions.Length != data.Values.Length)
                    throw new ArgumentException("If values are provided, their count must match the number of positions!");

                InnerPolygon polygon = _componentsOverlay.InnerPolys.AddOrModify(ImportedInnerPolygonIndex);

                polygon.Nodes.Clear();

                for (int i = 0; i < data.Positions.Length; i++)
                {
                    DoublePoint pos = data.Positions[i];

                    // Imported nodes carry no texture coordinates; invalid positions are kept as
                    // hidden nodes so that indices stay aligned.
                    NodeComponent node = new NodeComponent(new PointF3D((float)pos.X, (float)pos.Y, (float)pos.Z))
                    {
                        Visible = pos.IsValid
                    };

                    if (_importedValuesPresent)
                        node.Value = (float)data.Values[i];

                    polygon.Nodes.Add(node);
                }

                // Without indices the polygon gets no groups and is drawn from its nodes alone.
                uint[][] indices = _importedIndicesPresent ? data.GroupedIndices : Array.Empty<uint[]>();
                polygon.SetIndexGroups(indices);

                // Both indices and values give Color; indices only give a wireframe and show the
                // fill checkbox; values only give ColorOnly; neither gives GrayOnly.
                if (_importedIndicesPresent && _importedValuesPresent)
                    polygon.Appearance = InnerPolygonAppearanceType.Color;
                else if (_importedIndicesPresent)
                {
                    _fillCadModelChb.Visible = true;
                    polygon.Appearance = InnerPolygonAppearanceType.WireframeOnly;
                }
                else if (_importedValuesPresent)
                    polygon.Appearance = InnerPolygonAppearanceType.ColorOnly;
                else
                    polygon.Appearance = InnerPolygonAppearanceType.GrayOnly;

                // It is important to keep the order
                polygon.SetAsOriginForTransformations();
                // The transform currently in the numerics is applied to the new model, so a
                // previous alignment carries over to a re-import.
                polygon.SetTranslation((float)_transXNum.Value, (float)_transYNum.Value, (float)_transZNum.Value);
                polygon.SetRotation((float)_rotXNum.Value,(float)_rotYNum.Value, (float)_rotZNum.Value);
                polygon.SetFlip(false, false, _flipChb.Checked);

                // The imported range and legend are only touched when values exist; otherwise the
                // legend keeps its old range but is hidden below.
                if (_importedValuesPresent)
                {
                    NodeComponent[] validNodes = polygon.Nodes
                        .Where(item => item.Visible)
                        .ToArray();

                    polygon.MinValue = validNodes.Min(item => item.Value);
                    polygon.MaxValue = validNodes.Max(item => item.Value);

                    _importedColorScaleHud.MinValue = polygon.MinValue;
                    _importedColorScaleHud.MaxValue = polygon.MaxValue;
                    _importedColorScaleHud.Title = data.ValueDescription;
                }

                _importedColorScaleHud.Visible = _importedValuesPresent;
                _openGLCanvas3D.ResetViewToXYPlane();
                _openGLCanvas3D.RefreshWindow();

                // After an import the transform controls and geometry comparison become usable,
                // while value comparison needs imported values.
                _transformControlsLayout.Enabled = true;
                _compareGeometryChb.Enabled = true;
                _compareValuesChb.Enabled = _importedValuesPresent;

                // Sends the node positions to the presenter last, after the transform has been
                // applied.
                UpdateImportedModelPositions(polygon);
            });
        }

        /// <summary>
        /// Index in _componentsOverlay.Lines of the first correspondence line, or -1 after they are
        /// cleared.
        /// </summary>
        private int _correspondenceLinesStartIndex;

        /// <summary>
        /// Number of correspondence lines currently in _componentsOverlay.Lines; zero means there
        /// is nothing to remove.
        /// </summary>
        private int _correspondenceLinesCount;

        /// <summary>
        /// Draws the correspondences (lines) between the computed (source) model
        /// and the imported (target) model, connecting each source position
        /// with its associated target position.
        /// </summary>
        private void DrawCorrespondences()
        {
            // Old lines go first so that a second call replaces the block instead of adding
            // another one.
            ClearCorrespondences();

            // Correspondences are fetched before the position arrays are read. SourceIndex points
            // into the computed positions and TargetIndex into the imported positions.
            Correspondence[] correspondences = _presenter.Value.UpdateAndGetCorrespondences();
            DoublePoint[] target = _presenter.Value.ImportedModelPositions;
            DoublePoint[] source = _presenter.Value.ComputedModelPositions;

            // The block starts at the current end of the list; with 5 lines already present and 3
            // correspondences, the new lines take indices 5 to 7.
            _correspondenceLinesStartIndex = _componentsOverlay.Lines.Count;
            _correspondenceLinesCount = correspondences.Length;

            for (int i = 0; i < _correspondenceLinesCount; i++)
            {
                var cs = correspondences[i];

                var line = new LineComponent
                {
                    StartNode = { Position = source[cs.SourceIndex].ToPointF3D() },
                    EndNode = { Position = target[cs.TargetIndex].ToPointF3D() },
                    PlainLineOnly = true,
                    LineColor = Color.Black
                };

                _componentsOverlay.Lines.Add(line);
            }
        }

        /// <summary>
        /// Removes all the correspondences (lines) which connect the
        /// computed model and the imported model.
        /// </summary>
        private void ClearCorrespondences()
        {
            if (_correspondenceLinesCount < 1)
                return;

            if (_correspondenceLinesStartIndex < 0)
                return;

            // Removal runs from the last index back to the first so earlier indices stay valid;
            // start 5 and count 3 remove 7, 6 and then 5. This expects nothing else to have been
            // appended after the block.
            for (int i = _correspondenceLinesStartIndex + _correspondenceLinesCount - 1;
                _correspondenceLinesStartIndex <= i; i--)
            {
                _componentsOverlay.Lines.RemoveAt(i);
            }

            _correspondenceLinesCount = 0;
            _correspondenceLinesStartIndex = -1;
        }

        /// <summary>
        /// Rewrites the computed polygon's values and visibility in place. values must have one
        /// entry per node, and validityFlags is indexed the same way, so it needs at least that
        /// many entries.
        /// </summary>
        public void UpdateValues(bool[] validityFlags, uint[][] groupedIndices, double[] values, string description,
            bool hideImportedValues)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            Link?.RunBlocking(() =>
            {
                // AddOrModify creates slot 0 if SetComputedPolygon never ran; its node count would
                // then be zero, so only an empty values array passes the check below.
                InnerPolygon polygon = _componentsOverlay.InnerPolys.AddOrModify(ComputedInnerPolygonIndex);

                if (values.Length != polygon.Nodes.Count)
                    throw new ArgumentException("The number of values must match the number of nodes in the computed polygon!");

                for (int i = 0; i < polygon.Nodes.Count; i++)
                {
                    NodeComponent node = polygon.Nodes[i];
                    double value = values[i];

                    node.Value = (float)value;
                    node.Visible = validityFlags[i];
                }

                polygon.SetIndexGroups(groupedIndices);
                // The new index groups are set first and then filtered, so triangles that touch
                // nodes just hidden by validityFlags can be dropped.
                polygon.FilterOutInvalidTriangles();

                var validNodes = polygon.Nodes
                    .Where(item => item.Visible)
                    .ToArray();

                // As in SetComputedPolygon, the range is taken from visible nodes only and throws
                // if every flag is false.
                polygon.MinValue = validNodes.Min(item => item.Value);
                polygon.MaxValue = validNodes.Max(item => item.Value);

                _computedColorScaleHud.MinValue = polygon.MinValue;
                _computedColorScaleHud.MaxValue = polygon.MaxValue;
                _computedColorScaleHud.Title = description;

                // Imported colours can be hidden while computed values are shown. With indices the
                // model falls back to a wireframe, and without indices it falls back to gray
                // points.
                if (_importedValuesPresent)
                {
                    InnerPolygon importedPolygon = _componentsOverlay.InnerPolys.AddOrModify(ImportedInnerPolygonIndex);

                    if (_importedIndicesPresent)
                        importedPolygon.Appearance = hideImportedValues ?
                            InnerPolygonAppearanceType.WireframeOnly :
                            InnerPolygonAppearanceType.Color;
                    else
                        importedPolygon.Appearance = hideImportedValues ?
                            InnerPolygonAppearanceType.GrayOnly :
                            InnerPolygonAppearanceType.ColorOnly;

                    _importedColorScaleHud.Visible = !hideImportedValues;
                }

                _openGLCanvas3D.RefreshWindow();
            });
        }

        #endregion // ICadFeaValidationToolView Members

        /// <summary>
        /// Does nothing when no imported model exists yet.
        /// </summary>
        private void Translate(double x, double y, double z)
        {
            if (ImportedInnerPolygonIndex >= _componentsOverlay.InnerPolys.Count)
                return;

            InnerPolygon polygon = _componentsOverlay.InnerPolys[ImportedInnerPolygonIndex];
            polygon.SetTranslation((float)x, (float)y, (float)z);

            // Each assignment that changes a value raises TranslationNumeric_ValueChanged, which
            // applies the numerics as they stand at that moment; after the third assignment they
            // match x, y and z.
            _transXNum.Value = (decimal)x;
            _transYNum.Value = (decimal)y;
            _transZNum.Value = (decimal)z;

            // Forces a repaint so the numerics update visibly while FitBestTransformation keeps
            // the UI thread busy.
            _transXNum.Refresh();
            _transYNum.Refresh();
            _transZNum.Refresh();

            // Storing the translation and resending positions lets the presenter's alignment cost
            // see the new placement straight away.
            _presenter.Value.StoreTranslation(new DoublePoint(x, y, z));
            UpdateImportedModelPositions(polygon);
        }

        /// <summary>
        /// Translate the model by the specified vector.
        /// </summary>
        /// <param name="vector">The vector to translate the model by.</param>
        private void Translate(DoublePoint vector)
        {
            Translate(vector.X, vector.Y, vector.Z);
        }

        private void Rotate(double rotX, double rotY, double rotZ)
        {
            // Keep angles in bounds (-360, 360).
            DoublePoint normRotation = new DoublePoint(rotX, rotY, rotZ) % 360.0;

            // Unlike Translate, this indexes slot 1 without checking the count, so an imported
            // model must exist.
            InnerPolygon polygon = _componentsOverlay.InnerPolys[ImportedInnerPolygonIndex];
            polygon.SetRotation((float)normRotation.X, (float)normRotation.Y, (float)normRotation.Z);

            // Each assignment that changes a value re-enters Rotate through
            // RotationNumeric_ValueChanged with the values set so far; the numerics end at
            // normRotation.
            _rotXNum.Value = (decimal)normRotation.X;
            _rotYNum.Value = (decimal)normRotation.Y;
            _rotZNum.Value = (decimal)normRotation.Z;

            _rotXNum.Refresh();
            _rotYNum.Refresh();
            _rotZNum.Refresh();

            // The presenter stores the normalized angles, not the raw input, and the positions are
            // sent again so the cost reflects the rotation.
            _presenter.Value.StoreRotation(normRotation);
            UpdateImportedModelPositions(polygon);
        }

        /// <summary>
        /// Rotates model around X, Y, and Z axis.
        /// </summary>
        /// <param name="rot">The vector containing rotations around X, Y, and Z axis.</param>
        private void Rotate(DoublePoint rot)
        {
            Rotate(rot.X, rot.Y, rot.Z);
        }

        /// <summary>
        /// Uses simple gradient descent, iteratively alternating between translation and rotation parameters approximating
        /// Jacobian vector with its signum in the currently optimized parameter variable.
        /// </summary>
        /// <param name="maxIteration">Maximum number of iterations to execute.</param>
        /// <param name="initialDerivativeStepSizeMagnitude">The initial derivative step size.</param>
        /// <param name="initialShiftMagnitude">Initial magnitude of random jittering added to the iterated 
        /// parameter variable's value to find new minimum if none is found along the gradient's direction.</param>
        /// <param name="minimalChangeSize">Minimal change size of a variable in the transformation parameters for which 
        /// the shift sizes are no longer halved during the gradient descent algorithm.</param>
        private void FitBestTransformation(
            uint maxIteration = 24,
            double initialDerivativeStepSizeMagnitude = 32.0,
            double initialShiftMagnitude = 256.0,
            double minimalChangeSize = 0.01)
        {
            // the algorithm starting point 
            var translation = new DoublePoint((double)_transXNum.Value, (double)_transYNum.Value, (double)_transZNum.Value);
            // Parameters 0 to 2 are translation X, Y and Z, and 3 to 5 are rotation X, Y and Z;
            // the current numerics are the starting point.
            var rotation = new DoublePoint((double)_rotXNum.Value, (double)_rotYNum.Value, (double)_rotZNum.Value);
            // Lower cost is better: a step is accepted only when the presenter's cost drops.
            var cost = _presenter.Value.AlignmentCostFunction();
            // The button label is borrowed for progress output and restored after the loop.
            var previousText = _optimizeAlignmentBtn.Text;

            var derStep = initialDerivativeStepSizeMagnitude;
            var shiftAmount = initialShiftMagnitude;
            var gen = new Random();

            uint ittc = 0;
            int parameterToOptimize = 0;
            // The loop stops after maxIteration passes or once shiftAmount has been halved down to
            // minimalChangeSize.
            while (ittc++ < maxIteration && shiftAmount > minimalChangeSize)
            {
                // Progress is written to the button and repainted at once, because the loop runs
                // on the UI thread.
                _optimizeAlignmentBtn.Text = string.Format("Iteration {0}/{1}", ittc, maxIteration);
                _optimizeAlignmentBtn.Refresh();

                bool cont = false;

                // Builds a unit vector on axis parameterToOptimize % 3, used for both translation
                // and rotation; for parameter 4 it is (0, 1, 0).
                int hasMagnitude = parameterToOptimize % 3 == 0 ? 1 : 0; 
                var vectorDirection = new DoublePoint(hasMagnitude,
                    parameterToOptimize % 3 == 1 ? 1 : 0,
                    parameterToOptimize % 3 == 2 ? 1 : 0);

                // Probes by a random step of 0.1 to 2.0 times derStep; with derStep 32 the probe
                // lies between 3.2 and 64.
                double localShiftAmount = (gen.NextDouble() * 1.9 + 0.1) * derStep;
                if (parameterToOptimize < 3) Translate(translation + localShiftAmount * vectorDirection);
                else Rotate(rotation + localShiftAmount * vectorDirection);
                var newcost = _presenter.Value.AlignmentCostFunction();

                // The sign of the cost change gives the downhill direction. Changes smaller than
                // 0.001 leave the parameter index unchanged, so the same parameter is probed again
                // on the next pass.
                var side = newcost - cost;
                if (!(Math.Abs(side) < 0.001))
                {
                    DoublePoint localShiftAmount2;
                    var shift = (gen.NextDouble() * 1.9 + 0.1) * shiftAmount;

                    // Cost rose, so the line search moves opposite to the probe; if it fell, it
                    // moves the same way.
                    if (side > 0) localShiftAmount2 = -shift * vectorDirection;
                    else localShiftAmount2 = shift * vectorDirection;

                    // Line search: a trial that lowers the cost is accepted into translation or
                    // rotation, so later and smaller trials start from the improved point.
                    do
                    {
                        if (parameterToOptimize < 3) Translate(translation + localShiftAmount2);
                        else Rotate(rotation + localShiftAmount2);
                        newcost = _presenter.Value.AlignmentCostFunction();

                        if (newcost < cost)
                        {
                            if (parameterToOptimize < 3) translation += localShiftAmount2;
                            else rotation += localShiftAmount2;

                            cost = newcost;
                            cont = true;
                        }

                        // Halves the trial until its component on the active axis drops below
                        // derStep. With shift 100 and derStep 32, trials of 100 and 50 run and
                        // then 25 ends the loop.
                        localShiftAmount2 /= 2;
                    } 
                    while (!(Math.Abs(localShiftAmount2[parameterToOptimize % 3]) < derStep));

                    // Puts the model back on the best accepted point, because the last trial may
                    // have been rejected.
                    if (parameterToOptimize < 3) Translate(translation);
                    else Rotate(rotation);

                    // Moves on to the next of the six parameters in turn, wrapping from rotation Z
                    // back to translation X.
                    parameterToOptimize = (parameterToOptimize + 1) % 6;

                    // A full line search without any improvement halves both the probe size and
                    // the search size, which narrows the search and eventually meets the
                    // shiftAmount stop.
                    if (!cont)
                    {
                        derStep /= 2;
                        shiftAmount /= 2;
                    }
                }
            }

            _optimizeAlignmentBtn.Text = previousText;
        }

        #region Event Handlers

        /// <summary>
        /// Resets comparison state before importing; unchecking a comparison checkbox that was
        /// checked runs its handler, which restores values and clears correspondence lines.
        /// </summary>
        private void ImportBtn_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                if (_loadModelDialog.ShowDialog() != DialogResult.OK)
                    return;

                _fillCadModelChb.Visible = false;
                _fillCadModelChb.Checked = false;
                _compareGeometryChb.Checked = false;
                _compareValuesChb.Checked = false;
                _exportComparisonBtn.Enabled = false;

                // The extension is lowercased so that, for example, ".STL" takes the same branch
                // as ".stl".
                string fileExt = Path.GetExtension(_loadModelDialog.FileName).ToLower();

                if (fileExt == ".stl")
                {
                    _presenter.Value.ImportStlModel(_loadModelDialog.FileName);
                }
                else if (fileExt == ".csv")
                {
                    int posColOffset;
                    int dataColOffset;

                    // CSV files need column positions chosen by the user; cancelling that dialog
                    // ends the handler before any import.
                    using (var csvModelSettingsDialog = new CsvModelSettingsDialog())
                    {
                        csvModelSettingsDialog.InitCsvPreview(_loadModelDialog.FileName);
                        csvModelSettingsDialog.ShowDialog();

                        if (csvModelSettingsDialog.DialogResult != DialogResult.OK)
                            return;

                        posColOffset = csvModelSettingsDialog.PositionColumnStartIndex;
                        dataColOffset = csvModelSettingsDialog.ValuesColumnIndex;
                    }

                    _presenter.Value.ImportCsvFile(_loadModelDialog.FileName, posColOffset, dataColOffset);
                }
                else if (fileExt == ".vtk")
                {
                    _presenter.Value.ImportVtkModel(_loadModelDialog.FileName);
                }
                else if (fileExt.ToLower().StartsWith(".m0")) // pamStamp model preproc [combination of *.m00 or *.m01]
                {
                    _presenter.Value.ImportPamStampModel(_loadModelDialog.FileName);
                }
                else
                {
                    _presenter.Value.MessageReporter.ReportWarning(UiStrings.importedFileIsNotSupported, null);
                }

                // Alignment optimization is enabled only when the presenter reports a successful
                // import; an unsupported extension leaves it as it was.
                if (_presenter.Value.ModelImportedSuccessfully())
                {
                    _optimizeAlignmentBtn.Enabled = true;
                }
            });
        }

        private void ExportComparisonBtn_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                // The license check runs before the save dialog, so a trial session never gets to
                // pick a file.
                if (!_presenter.Value.CheckNonTrialLicense())
                    return;

                if (_exportFileDialog.ShowDialog() != DialogResult.OK)
                    return;

                InnerPolygon polygon = _componentsOverlay.InnerPolys[ComputedInnerPolygonIndex];

                // One entry per computed node, null for hidden nodes, so the exported array keeps
                // node order; the computed legend title serves as the value label.
                _presenter.Value.ExportComparison(
                    _exportFileDialog.FileName,
                    polygon.Nodes
                        .Select(item =>
                        {
                            NodeComponent node = item;

                            if (!node.Visible)
                                return null;

                            return (double?)node.Value;
                        })
                        .ToArray(),
                    _computedColorScaleHud.Title);
            });
        }

        /// <summary>
        /// The fill checkbox is shown only for an imported model that has indices but no values.
        /// </summary>
        private void FillCadModelChb_CheckedChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                InnerPolygon polygon = _componentsOverlay.InnerPolys[ImportedInnerPolygonIndex];

                // Filled gray faces use triangle Z ordering; unchecking returns to the bare
                // wireframe.
                polygon.Appearance = _fillCadModelChb.Checked ?
                    InnerPolygonAppearanceType.Gray :
                    InnerPolygonAppearanceType.WireframeOnly;
                polygon.TriangleZOrderingEnabled = _fillCadModelChb.Checked;

                _openGLCanvas3D.RefreshWindow();
            });
        }

        /// <summary>
        /// Geometry comparison locks the transform controls and the optimizer so the compared
        /// placement cannot change while lines are shown.
        /// </summary>
        private void CompareGeometryChb_CheckedChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                _transformControlsLayout.Enabled = !_compareGeometryChb.Checked;
                // The two comparisons exclude each other; unchecking the value checkbox runs its
                // handler, which restores values and clears lines before this handler draws its
                // own.
                _compareValuesChb.Checked = false;
                _exportComparisonBtn.Enabled = _compareGeometryChb.Checked;
                _optimizeAlignmentBtn.Enabled = !_compareGeometryChb.Checked;

                if (_compareGeometryChb.Checked)
                {
                    _presenter.Value.ShowGeometryComparison();
                    DrawCorrespondences();
                }
                else
                {
                    _presenter.Value.RestoreValues();
                    ClearCorrespondences();
                }

                _openGLCanvas3D.RefreshWindow();
            });
        }

        /// <summary>
        /// Mirrors the geometry handler for value comparison; the presenter computes differences
        /// and correspondence lines are drawn the same way.
        /// </summary>
        private void CompareValuesChb_CheckedChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                _transformControlsLayout.Enabled = !_compareValuesChb.Checked;
                _compareGeometryChb.Checked = false;
                _exportComparisonBtn.Enabled = _compareValuesChb.Checked;
                _optimizeAlignmentBtn.Enabled = !_compareValuesChb.Checked;

                if (_compareValuesChb.Checked)
                {
                    _presenter.Value.ComputeValueComparison();
                    DrawCorrespondences();
                }
                else
                {
                    _presenter.Value.RestoreValues();
                    ClearCorrespondences();
                }

                _openGLCanvas3D.RefreshWindow();
            });
        }

        private void TranslationNumeric_ValueChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                // Reads all three numerics, so a change to any one axis reapplies the whole
                // translation.
                InnerPolygon polygon = _componentsOverlay.InnerPolys[ImportedInnerPolygonIndex];
                polygon.SetTranslation((float)_transXNum.Value, (float)_transYNum.Value, (float)_transZNum.Value);

                _openGLCanvas3D.RefreshWindow();
                _presenter.Value.StoreTranslation(new DoublePoint(
                    (double)_transXNum.Value,
                    (double)_transYNum.Value,
                    (double)_transZNum.Value));
                UpdateImportedModelPositions(polygon);
            });
        }

        /// <summary>
        /// Moves the imported model so its center lands on the computed model's center, on top of
        /// the current translation.
        /// </summary>
        private void AlignCentersBtn_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                if (ImportedInnerPolygonIndex >= _componentsOverlay.InnerPolys.Count)
                    return;

                // computed model
                InnerPolygon computed = _componentsOverlay.InnerPolys[ComputedInnerPolygonIndex];

                // imported (CAD) model
                InnerPolygon imported = _componentsOverlay.InnerPolys[ImportedInnerPolygonIndex];

                // With computed center (10, 0, 0) and imported center (4, 2, 0), the translation
                // numerics grow by (6, -2, 0).
                PointF3D translation = computed.Center - imported.Center;
                // Each += raises TranslationNumeric_ValueChanged as well, so the polygon is
                // already moved before the explicit call below.
                _transXNum.Value += (decimal)translation.X;
                _transYNum.Value += (decimal)translation.Y;
                _transZNum.Value += (decimal)translation.Z;

                imported.SetTranslation((float)_transXNum.Value, (float)_transYNum.Value, (float)_transZNum.Value);
                _openGLCanvas3D.RefreshWindow();

                _presenter.Value.StoreTranslation(new DoublePoint(
                    (double)_transXNum.Value,
                    (double)_transYNum.Value,
                    (double)_transZNum.Value));
                UpdateImportedModelPositions(imported);
            });
        }

        /// <summary>
        /// Rotate also normalizes the angles and writes them back to the numerics before the
        /// redraw.
        /// </summary>
        private void RotationNumeric_ValueChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                Rotate((double)_rotXNum.Value, (double)_rotYNum.Value, (double)_rotZNum.Value);

                _openGLCanvas3D.RefreshWindow();
            });
        }

        private void FlipChb_CheckedChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                InnerPolygon polygon = _componentsOverlay.InnerPolys[ImportedInnerPolygonIndex];
                // Only the third flip argument follows the checkbox; the first two are always
                // false.
                polygon.SetFlip(false, false, _flipChb.Checked);

                _openGLCanvas3D.RefreshWindow();
                _presenter.Value.StoreFlip(_flipChb.Checked);
                UpdateImportedModelPositions(polygon);
            });
        }

        /// <summary>
        /// Runs synchronously on the UI thread and outside Link.RunEventHandler; the controls that
        /// could change the transform are disabled for the duration and enabled again afterwards.
        /// </summary>
        private void _optimizeAlignmentBtn_Click(object sender, EventArgs e)
        {
            _compareGeometryChb.Enabled = false;
            _transformControlsLayout.Enabled = false;
            _optimizeAlignmentBtn.Enabled = false;
            FitBestTransformation();
            _compareGeometryChb.Enabled = true;
            _transformControlsLayout.Enabled = true;
            _optimizeAlignmentBtn.Enabled = true;
        }

        /// <summary>
        /// Scales the translation spin step with the zoom, for example zoom 500 gives a step of
        /// 1.0.
        /// </summary>
        private void OpenGLCanvas3D_ZoomChanged(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                decimal increment = (decimal)(_openGLCanvas3D.Zoom * 0.002f);

                _transXNum.Increment = _transYNum.Increment = _transZNum.Increment = increment;
            });
        }

        #endregion // Event Handlers

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private OpenFileDialog _loadModelDialog;
        private IconButton _importBtn;
        private IconButton _closeBtn;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private ToolTip toolTip1;
        private IconCheckBox _compareValuesChb;
        private IconCheckBox _compareGeometryChb;
        private IconButton _exportComparisonBtn;
        private SaveFileDialog _exportFileDialog;
        private EnhancedTabControl _tabControl;
        private TabPage _3dViewTabPage;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private IconCheckBox _fillCadModelChb;
        private OpenGLCanvas3D _openGLCanvas3D;
        /// <summary>
        /// Disabling this panel disables every translation and rotation numeric, the align button
        /// and the flip checkbox together.
        /// </summary>
        private TableLayoutPanel _transformControlsLayout;
        private NumericUpDownEx _rotZNum;
        private Label label8;
        private NumericUpDownEx _rotYNum;
        private Label label7;
        private NumericUpDownEx _rotXNum;
        private Label label6;
        private NumericUpDownEx _transZNum;
        private Label label5;
        private NumericUpDownEx _transYNum;
        private Label label4;
        private Label label1;
        private Label label2;
        private Label label3;
        private NumericUpDownEx _transXNum;
        private IconButton _alignCentersBtn;
        private IconCheckBox _flipChb;
        private TabPage _sectionGraphTabPage;
        private CadFeaCrossSectionGraphPanel cadFeaCrossSectionGraphPanel1;
        private IconButton _optimizeAlignmentBtn;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container, which owns the tooltip, then lets the
            // base form dispose its controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the translation numerics span ±100000 and the rotations ±360, all with
        /// three decimals. Each minimum is the negative of its maximum, set through the sign bit in
        /// the last element of the decimal constructor array.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CadFeaValidationTool));
            this._loadModelDialog = new OpenFileDialog();
            this._importBtn = new IconButton();
            this._closeBtn = new IconButton();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this._optimizeAlignmentBtn = new IconButton();
            this._compareValuesChb = new IconCheckBox();
            this._compareGeometryChb = new IconCheckBox();
            this._exportComparisonBtn = new IconButton();
            this._tabControl = new EnhancedTabControl();
            this._3dViewTabPage = new TabPage();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this._fillCadModelChb = new IconCheckBox();
            this._openGLCanvas3D = new OpenGLCanvas3D();
            this._transformControlsLayout = new TableLayoutPanel();
            this._rotZNum = new NumericUpDownEx();
            this.label8 = new Label();
            this._rotYNum = new NumericUpDownEx();
            this.label7 = new Label();
            this._rotXNum = new NumericUpDownEx();
            this.label6 = new Label();
            this._transZNum = new NumericUpDownEx();
            this.label5 = new Label();
            this._transYNum = new NumericUpDownEx();
            this.label4 = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this._transXNum = new NumericUpDownEx();
            this._alignCentersBtn = new IconButton();
            this._flipChb = new IconCheckBox();
            this._sectionGraphTabPage = new TabPage();
            this.cadFeaCrossSectionGraphPanel1 = new CadFeaCrossSectionGraphPanel();
            this.toolTip1 = new ToolTip(this.components);
            this._exportFileDialog = new SaveFileDialog();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._3dViewTabPage.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this._transformControlsLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._rotZNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._rotYNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._rotXNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._transZNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._transYNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._transXNum)).BeginInit();
            this._sectionGraphTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // _loadModelDialog
            // 
            this._loadModelDialog.DefaultExt = "stl";
            resources.ApplyResources(this._loadModelDialog, "_loadModelDialog");
            // 
            // _importBtn
            // 
            resources.ApplyResources(this._importBtn, "_importBtn");
            this._importBtn.IconChar = IconChar.None;
            this._importBtn.IconColor = Color.Black;
            this._importBtn.IconFont = IconFont.Auto;
            this._importBtn.IconSize = 24;
            this._importBtn.Name = "_importBtn";
            this._importBtn.UseVisualStyleBackColor = true;
            // 
            // _closeBtn
            // 
            resources.ApplyResources(this._closeBtn, "_closeBtn");
            this._closeBtn.DialogResult = DialogResult.Cancel;
            this._closeBtn.IconChar = IconChar.None;
            this._closeBtn.IconColor = Color.Black;
            this._closeBtn.IconFont = IconFont.Auto;
            this._closeBtn.IconSize = 24;
            this._closeBtn.Name = "_closeBtn";
            this._closeBtn.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this._tabControl, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._optimizeAlignmentBtn, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this._compareValuesChb, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this._importBtn, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._compareGeometryChb, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this._exportComparisonBtn, 5, 0);
            this.tableLayoutPanel3.Controls.Add(this._closeBtn, 7, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _optimizeAlignmentBtn
            // 
            resources.ApplyResources(this._optimizeAlignmentBtn, "_optimizeAlignmentBtn");
            this._optimizeAlignmentBtn.IconChar = IconChar.None;
            this._optimizeAlignmentBtn.IconColor = Color.Black;
            this._optimizeAlignmentBtn.IconFont = IconFont.Auto;
            this._optimizeAlignmentBtn.IconSize = 24;
            this._optimizeAlignmentBtn.Name = "_optimizeAlignmentBtn";
            this._optimizeAlignmentBtn.UseVisualStyleBackColor = true;
            this._optimizeAlignmentBtn.Click += new EventHandler(this._optimizeAlignmentBtn_Click);
            // 
            // _compareValuesChb
            // 
            resources.ApplyResources(this._compareValuesChb, "_compareValuesChb");
            this._compareValuesChb.IconChar = IconChar.None;
            this._compareValuesChb.IconColor = Color.Black;
            this._compareValuesChb.IconFont = IconFont.Auto;
            this._compareValuesChb.IconSize = 18;
            this._compareValuesChb.Name = "_compareValuesChb";
            this._compareValuesChb.UseVisualStyleBackColor = true;
            // 
            // _compareGeometryChb
            // 
            resources.ApplyResources(this._compareGeometryChb, "_compareGeometryChb");
            this._compareGeometryChb.IconChar = IconChar.None;
            this._compareGeometryChb.IconColor = Color.Black;
            this._compareGeometryChb.IconFont = IconFont.Auto;
            this._compareGeometryChb.IconSize = 18;
            this._compareGeometryChb.Name = "_compareGeometryChb";
            this._compareGeometryChb.UseVisualStyleBackColor = true;
            // 
            // _exportComparisonBtn
            // 
            resources.ApplyResources(this._exportComparisonBtn, "_exportComparisonBtn");
            this._exportComparisonBtn.IconChar = IconChar.None;
            this._exportComparisonBtn.IconColor = Color.Black;
            this._exportComparisonBtn.IconFont = IconFont.Auto;
            this._exportComparisonBtn.IconSize = 24;
            this._exportComparisonBtn.Name = "_exportComparisonBtn";
            this._exportComparisonBtn.UseVisualStyleBackColor = true;
            // 
            // _tabControl
            // 
            this._tabControl.ActiveText = Color.FromArgb(255, 255, 255);
            this._tabControl.AutoSelectTabWhenShown = false;
            this._tabControl.Background = Color.Gray;
            this._tabControl.BackgroundTab = Color.DarkGray;
            this._tabControl.Border = Color.DarkGray;
            this._tabControl.BorderSize = 0;
            this._tabControl.Controls.Add(this._3dViewTabPage);
            this._tabControl.Controls.Add(this._sectionGraphTabPage);
            this._tabControl.DividerSize = 0;
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.InActiveTab = Color.FromArgb(0, 0, 0);
            this._tabControl.InActiveText = Color.FromArgb(255, 255, 255);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _3dViewTabPage
            // 
            this._3dViewTabPage.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this._3dViewTabPage, "_3dViewTabPage");
            this._3dViewTabPage.Name = "_3dViewTabPage";
            this._3dViewTabPage.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._transformControlsLayout, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._fillCadModelChb);
            this.panel1.Controls.Add(this._openGLCanvas3D);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // _fillCadModelChb
            // 
            resources.ApplyResources(this._fillCadModelChb, "_fillCadModelChb");
            this._fillCadModelChb.IconChar = IconChar.Fill;
            this._fillCadModelChb.IconColor = Color.Black;
            this._fillCadModelChb.IconFont = IconFont.Auto;
            this._fillCadModelChb.IconSize = 18;
            this._fillCadModelChb.Name = "_fillCadModelChb";
            this.toolTip1.SetToolTip(this._fillCadModelChb, resources.GetString("_fillCadModelChb.ToolTip"));
            this._fillCadModelChb.UseVisualStyleBackColor = true;
            // 
            // _openGLCanvas3D
            // 
            this._openGLCanvas3D.AutoRefresh = true;
            this._openGLCanvas3D.BackColor = Color.DarkGray;
            this._openGLCanvas3D.BackgroundColor = Color.White;
            this._openGLCanvas3D.Cursor = Cursors.Hand;
            resources.ApplyResources(this._openGLCanvas3D, "_openGLCanvas3D");
            this._openGLCanvas3D.LockRotation = false;
            this._openGLCanvas3D.MultisamplingEnabled = false;
            this._openGLCanvas3D.Name = "_openGLCanvas3D";
            this._openGLCanvas3D.Ortho = false;
            this._openGLCanvas3D.TwoLevelRotation = false;
            // 
            // _transformControlsLayout
            // 
            resources.ApplyResources(this._transformControlsLayout, "_transformControlsLayout");
            this._transformControlsLayout.Controls.Add(this._rotZNum, 13, 1);
            this._transformControlsLayout.Controls.Add(this.label8, 12, 1);
            this._transformControlsLayout.Controls.Add(this._rotYNum, 11, 1);
            this._transformControlsLayout.Controls.Add(this.label7, 10, 1);
            this._transformControlsLayout.Controls.Add(this._rotXNum, 9, 1);
            this._transformControlsLayout.Controls.Add(this.label6, 8, 1);
            this._transformControlsLayout.Controls.Add(this._transZNum, 5, 1);
            this._transformControlsLayout.Controls.Add(this.label5, 4, 1);
            this._transformControlsLayout.Controls.Add(this._transYNum, 3, 1);
            this._transformControlsLayout.Controls.Add(this.label4, 2, 1);
            this._transformControlsLayout.Controls.Add(this.label1, 0, 0);
            this._transformControlsLayout.Controls.Add(this.label2, 8, 0);
            this._transformControlsLayout.Controls.Add(this.label3, 0, 1);
            this._transformControlsLayout.Controls.Add(this._transXNum, 1, 1);
            this._transformControlsLayout.Controls.Add(this._alignCentersBtn, 6, 1);
            this._transformControlsLayout.Controls.Add(this._flipChb, 14, 1);
            this._transformControlsLayout.Name = "_transformControlsLayout";
            // 
            // _rotZNum
            // 
            resources.ApplyResources(this._rotZNum, "_rotZNum");
            this._rotZNum.BorderColor = Color.White;
            this._rotZNum.DecimalPlaces = 3;
            this._rotZNum.IgnoreMouseWheelWhenNotFocused = false;
            this._rotZNum.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this._rotZNum.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this._rotZNum.Name = "_rotZNum";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _rotYNum
            // 
            resources.ApplyResources(this._rotYNum, "_rotYNum");
            this._rotYNum.BorderColor = Color.White;
            this._rotYNum.DecimalPlaces = 3;
            this._rotYNum.IgnoreMouseWheelWhenNotFocused = false;
            this._rotYNum.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this._rotYNum.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this._rotYNum.Name = "_rotYNum";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _rotXNum
            // 
            resources.ApplyResources(this._rotXNum, "_rotXNum");
            this._rotXNum.BorderColor = Color.White;
            this._rotXNum.DecimalPlaces = 3;
            this._rotXNum.IgnoreMouseWheelWhenNotFocused = false;
            this._rotXNum.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this._rotXNum.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this._rotXNum.Name = "_rotXNum";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _transZNum
            // 
            resources.ApplyResources(this._transZNum, "_transZNum");
            this._transZNum.BorderColor = Color.White;
            this._transZNum.DecimalPlaces = 3;
            this._transZNum.IgnoreMouseWheelWhenNotFocused = false;
            this._transZNum.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this._transZNum.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this._transZNum.Name = "_transZNum";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _transYNum
            // 
            resources.ApplyResources(this._transYNum, "_transYNum");
            this._transYNum.BorderColor = Color.White;
            this._transYNum.DecimalPlaces = 3;
            this._transYNum.IgnoreMouseWheelWhenNotFocused = false;
            this._transYNum.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this._transYNum.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this._transYNum.Name = "_transYNum";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this._transformControlsLayout.SetColumnSpan(this.label1, 7);
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this._transformControlsLayout.SetColumnSpan(this.label2, 7);
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _transXNum
            // 
            resources.ApplyResources(this._transXNum, "_transXNum");
            this._transXNum.BorderColor = Color.White;
            this._transXNum.DecimalPlaces = 3;
            this._transXNum.IgnoreMouseWheelWhenNotFocused = false;
            this._transXNum.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this._transXNum.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this._transXNum.Name = "_transXNum";
            // 
            // _alignCentersBtn
            // 
            resources.ApplyResources(this._alignCentersBtn, "_alignCentersBtn");
            this._alignCentersBtn.IconChar = IconChar.AlignCenters;
            this._alignCentersBtn.IconColor = Color.Black;
            this._alignCentersBtn.IconFont = IconFont.Auto;
            this._alignCentersBtn.IconSize = 18;
            this._alignCentersBtn.Name = "_alignCentersBtn";
            this.toolTip1.SetToolTip(this._alignCentersBtn, resources.GetString("_alignCentersBtn.ToolTip"));
            this._alignCentersBtn.UseVisualStyleBackColor = true;
            // 
            // _flipChb
            // 
            resources.ApplyResources(this._flipChb, "_flipChb");
            this._flipChb.IconChar = IconChar.Flip;
            this._flipChb.IconColor = Color.Black;
            this._flipChb.IconFont = IconFont.Auto;
            this._flipChb.IconSize = 18;
            this._flipChb.Name = "_flipChb";
            this.toolTip1.SetToolTip(this._flipChb, resources.GetString("_flipChb.ToolTip"));
            this._flipChb.UseVisualStyleBackColor = true;
            // 
            // _sectionGraphTabPage
            // 
            this._sectionGraphTabPage.Controls.Add(this.cadFeaCrossSectionGraphPanel1);
            resources.ApplyResources(this._sectionGraphTabPage, "_sectionGraphTabPage");
            this._sectionGraphTabPage.Name = "_sectionGraphTabPage";
            this._sectionGraphTabPage.UseVisualStyleBackColor = true;
            // 
            // cadFeaCrossSectionGraphPanel1
            // 
            resources.ApplyResources(this.cadFeaCrossSectionGraphPanel1, "cadFeaCrossSectionGraphPanel1");
            this.cadFeaCrossSectionGraphPanel1.Id = null;
            this.cadFeaCrossSectionGraphPanel1.Link = null;
            this.cadFeaCrossSectionGraphPanel1.Name = "cadFeaCrossSectionGraphPanel1";
            this.cadFeaCrossSectionGraphPanel1.VetoWindowClose = false;
            // 
            // _exportFileDialog
            // 
            this._exportFileDialog.DefaultExt = "csv";
            resources.ApplyResources(this._exportFileDialog, "_exportFileDialog");
            // 
            // CadFeaValidationTool
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "CadFeaValidationTool";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this._3dViewTabPage.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this._transformControlsLayout.ResumeLayout(false);
            this._transformControlsLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._rotZNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._rotYNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._rotXNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._transZNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._transYNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._transXNum)).EndInit();
            this._sectionGraphTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion // Windows Form Designer generated code
    }
}
