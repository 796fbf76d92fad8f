/*
 * Acts as the WinForms view for correlation, template and post-processing parameters, sitting
 * between designer-built controls and a ParametersPanelPresenter. The constructor fills the combo
 * boxes, sets tooltips and hides sections per license, and only then attaches handlers. Each
 * handler converts its control's value and forwards it through Link to a presenter setter. Values
 * travel back via SetComputationParameters and lock states via SetControlsEnabled. _presenter is
 * assigned only in Reinitialize and Link only from outside, so both must be set before a user edit
 * reaches a handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp.WinForms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Base;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels
{
    public partial class ParametersPanel : UserControl, IParametersPanelView
    {
        /// <summary>
        /// Set once the scene-based hiding in Reinitialize has run, so later Reinitialize calls
        /// only refresh the presenter reference.
        /// </summary>
        private bool _uiInitialized;
        /// <summary>
        /// Last flags passed to SetControlsEnabled; SetComputationParameters reapplies them after
        /// changing the polygon mode, which decides whether the vertices box is enabled.
        /// </summary>
        private bool _testRunning;
        private bool _referenceLocked = false;

        /// <summary>
        /// Filled by Reinitialize; the handlers read .Value only when an event fires, so the
        /// presenter is obtained lazily on the first user edit.
        /// </summary>
        private Lazy<ParametersPanelPresenter> _presenter;
        /// <summary>
        /// Backing field for CursorManager, created on first read and reused afterwards.
        /// </summary>
        private ICursorManager _cursorManager;

        /// <summary>
        /// When false, Reinitialize skips all scene-based hiding and leaves visibility to the owner
        /// through the *Visible properties.
        /// </summary>
        [DefaultValue(true)]
        public bool UiDrivenByScene { get; set; } = true;

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new EvraRen.UI.Base.CursorManager(this));

        #region Ovládací prvky pro snadnější manipulaci

        /// <summary>
        /// Maps the view interface's Enabled onto Control.Enabled, so disabling the view disables
        /// every child control.
        /// </summary>
        bool IView.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        #endregion

        #region Konstruktor, bazální inicializační metody

        /// <summary>
        /// The order matters: combo data sources are bound before RegisterUiEvents, so selection
        /// changes raised while binding do not call the presenter, which does not exist yet.
        /// </summary>
        public ParametersPanel()
        {
            InitializeComponent();
            // The template size boxes span column 3, where the designer puts the auto template size buttons beside them;
            // Mono leaves a control whose cell is taken over the table's first cell, so the buttons take the next column.
            tableLayoutPanel6.SetColumn(_autoTemplateSize, 4);
            tableLayoutPanel6.SetColumn(_autoTemplateSizeStereo, 4);

            // In the designer only layout is wanted; license lookup, enum binding and color setup
            // are skipped.
            if (FormExtensions.IsInDesignMode()) { return; }

            InitComboBoxes();
            InitTooltips();
            RegisterUiEvents();
            // Runs before Reinitialize; that method only ever sets visibility flags to false, so
            // rows hidden here by license stay hidden.
            SetGuiBasedOnLicense();
            ColorSetupFactory.SetControlColorSettings(this);
        }

        /// <summary>
        /// Each combo gets its own Clone of the enum list; combo boxes bound to one shared list in
        /// the same binding context share a current position, so choosing in one would change the
        /// others.
        /// </summary>
        void InitComboBoxes()
        {
            var inputMethods = typeof (PolygonInputMethod).GetBrowsableValues();
            _polygonInputModeCmb.DataSource = inputMethods;

            var transformValues = typeof(CorrelatedParameters).GetBrowsableValues();
            _singleTransformType.DataSource = transformValues.Clone();
            _LRTransformType.DataSource = transformValues.Clone();
            _widthTransformType.DataSource = transformValues.Clone();
          
            var speeds = typeof (CorrelationSpeed).GetBrowsableValues();
            _singleCorrelationSpeed.DataSource = speeds.Clone();
            _LRCorrelationSpeed.DataSource = speeds.Clone();
            _widthCorrelationSpeed.DataSource = speeds.Clone();
        }

        /// <summary>
        /// The settings objects are built only to read property descriptions for tooltips. Property
        /// names are plain strings here, so renaming a settings property means changing its string
        /// too.
        /// </summary>
        void InitTooltips()
        {
            var pSettings = new PresentationSettings();
            var cSettings = new ComputationSettings();
            var corrParams = cSettings.CorrelationParameters;
            var widthParams = cSettings.WidthMeasurementParameters;
            // The polygon tooltips come from FullFieldMeasurementParameters, while both auto-size
            // buttons share one UI string.
            var polyPams = cSettings.FullFieldMeasurementParameters;

            _toolTip.SetToolTip(_polygonInputModeCmb, polyPams.GetPropertyDescription("PolygonInputMethod"));
            _toolTip.SetToolTip(_polygonInputVerticesNum, polyPams.GetPropertyDescription("DiscreteCircleVertices"));

            _toolTip.SetToolTip(_correlationFrameInterval, corrParams.IncrementalCorrelationParameters.GetPropertyDescription("ImagesBetweenReferenceImageResets"));

            _toolTip.SetToolTip(_vectorDensity, pSettings.PostProcessingParameters.GetPropertyDescription("VectorDensity"));

            _toolTip.SetToolTip(_vectorMultiplier, pSettings.PostProcessingParameters.GetPropertyDescription("VectorMultiplier"));

            _toolTip.SetToolTip(_singleTemplateSize, corrParams.GetPropertyDescription("InTimeCameraCorrelationTemplate"));

            _toolTip.SetToolTip(_LRTemplateSize, corrParams.GetPropertyDescription("BetweenStereoCorrelationTemplate"));

            _toolTip.SetToolTip(_widthTemplateSize, widthParams.GetPropertyDescription("WidthCorrelationTemplate"));

            _toolTip.SetToolTip(_singleCorrelationSpeed, corrParams.CorrelationInTimeParameters.GetPropertyDescription("Speed"));

            _toolTip.SetToolTip(_LRCorrelationSpeed, corrParams.CorrelationBetweenStereoCamerasParameters.GetPropertyDescription("Speed"));

            _toolTip.SetToolTip(_widthCorrelationSpeed, widthParams.WidthCorrelationParameters.GetPropertyDescription("Speed"));

            _toolTip.SetToolTip(_singleTransformType, corrParams.CorrelationInTimeParameters.GetPropertyDescription("Parameters"));

            _toolTip.SetToolTip(_LRTransformType, corrParams.CorrelationBetweenStereoCamerasParameters.GetPropertyDescription("Parameters"));

            _toolTip.SetToolTip(_widthTransformType, widthParams.WidthCorrelationParameters.GetPropertyDescription("Parameters"));

            _toolTip.SetToolTip(_autoTemplateSize, UiStrings.autoTemplateSize);

            _toolTip.SetToolTip(_autoTemplateSizeStereo, UiStrings.autoTemplateSize);
        }

        /// <summary>
        /// Every handler wraps its presenter call in Link.RunEventHandler and reads the control's
        /// current value at event time.
        /// </summary>
        void RegisterUiEvents()
        {
            
              // The pair value becomes a size for the presenter; the designer limits pairs to odd
              // numbers in 1..1000, with the bigger value at least 3.
              _singleTemplateSize.ValueChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetSingleTemplateSize(_singleTemplateSize.Value.ToSize()));

              _LRTemplateSize.ValueChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetLrTemplateSize(_LRTemplateSize.Value.ToSize()));

              _widthTemplateSize.ValueChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetWidthTemplateSize(_widthTemplateSize.Value.ToSize()));

              // NumericUpDown holds a decimal, so the cast to int drops any fraction before the
              // value reaches the presenter.
              _correlationFrameInterval.ValueChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetCorrelationFrameInterval((int) _correlationFrameInterval.Value));

              _polygonInputVerticesNum.ValueChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetPolygonInputVertices((int)_polygonInputVerticesNum.Value));

              _vectorDensity.ValueChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetVectorDensity((int) _vectorDensity.Value));

              _vectorMultiplier.ValueChanged += (s, e) =>
              {
                  // The spin step follows the value at one tenth of it, with 0.01 as the floor.
                  // For example, value 1 gives a step of 0.1, and value 0.05 gives 0.005, which is
                  // raised to 0.01. The step is updated before the value is forwarded.
                  _vectorMultiplier.Increment = Math.Max(_vectorMultiplier.Value*0.1m, 0.01m);
                  Link.RunEventHandler(() => _presenter.Value.SetVectorMultiplier((float) _vectorMultiplier.Value));
              };

              // SelectedItem is unboxed to the enum type, which holds because InitComboBoxes binds
              // these boxes to that enum's browsable values.
              _singleCorrelationSpeed.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetSingleCorrelationSpeed((CorrelationSpeed)_singleCorrelationSpeed.SelectedItem));

              _singleTransformType.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetSingleTransformType((CorrelatedParameters)_singleTransformType.SelectedItem));

              _LRCorrelationSpeed.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetLrCorrelationSpeed((CorrelationSpeed)_LRCorrelationSpeed.SelectedItem));

              _LRTransformType.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetLrTransformType((CorrelatedParameters)_LRTransformType.SelectedItem));

              _widthCorrelationSpeed.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetWidthCorrelationSpeed((CorrelationSpeed)_widthCorrelationSpeed.SelectedItem));

              _widthTransformType.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetWidthTransformType((CorrelatedParameters)_widthTransformType.SelectedItem));

              _polygonInputModeCmb.SelectedIndexChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetPolygonInputMethod((PolygonInputMethod)_polygonInputModeCmb.SelectedItem));

              // _presenter.Value is evaluated inside the lambda at click time, not at
              // registration, when _presenter is still unset.
              _autoTemplateSize.Click += (s, e) => Link.RunEventHandler(_presenter.Value.FindOptimalTemplateSize);

              _autoTemplateSizeStereo.Click += (s, e) => Link.RunEventHandler(_presenter.Value.FindOptimalStereoTemplateSize);

              // Forwards the check state on every change, including changes made by
              // SetComputationParameters.
              _detachTemplateChb.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
              _presenter.Value.SetDetachTemplateParameters(_detachTemplateChb.Checked));
        }

        /// <summary>
        /// Full-field rows (polygon input and vector density) need either the polygon or the radial
        /// feature. All three width rows depend on the single HORIZON_MEASUREMENT feature.
        /// </summary>
        void SetGuiBasedOnLicense()
        {
            ILicenseMapper mapper = RegistrationManager.Instance.CurrentMapper;

            var fullFieldEnabled = mapper.GetFeatureBool(LicensedFeature.POLYGON_INPUT) || mapper.GetFeatureBool(LicensedFeature.RADIAL_INPUT);
            PolygonInputVisible = fullFieldEnabled;
            VectorDensityVisible = fullFieldEnabled;

            TemplateSizeWidthVisible = mapper.GetFeatureBool(LicensedFeature.HORIZON_MEASUREMENT);
            TransformTypeWidthVisible = mapper.GetFeatureBool(LicensedFeature.HORIZON_MEASUREMENT);
            CorrelationSpeedWidthVisible = mapper.GetFeatureBool(LicensedFeature.HORIZON_MEASUREMENT);
        }

        /// <summary>
        /// Vrátí nebo pro sebe určuje okno v systému, v němž je tento panel umístěn.
        /// </summary>
        public WindowId Id { get; set; }

        /// <summary>
        /// Must be assigned before any control event or SetComputationParameters call; handlers
        /// dereference it directly.
        /// </summary>
        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// The existing presenter from the factory is reused when one is returned, else a new one
        /// is created. This runs on every call, even after the UI has been initialized.
        /// </summary>
        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.GetPresenter<ParametersPanelPresenter>() ?? factory.CreatePresenter<ParametersPanelPresenter>();


            if (_uiInitialized || !UiDrivenByScene)  //If UI initialized this already took place. Also if the UI is not driven by scene we need to do the initialization differently
            { return; }

            // Width rows stay only for STEREO_LOCAL scenes, while stereo rows stay for any scene
            // whose type reports IsStereo.
            if (Id.SceneType != SceneGroupConfigType.STEREO_LOCAL)
            {
                TemplateSizeWidthVisible = false;
                TransformTypeWidthVisible = false;
                CorrelationSpeedWidthVisible = false;
            }

            if (!Id.SceneType.IsStereo())
            {
                TemplateSizeStereoVisible = false;
                TransformTypeStereoVisible = false;
                CorrelationSpeedStereoVisible = false;
            }
 
            // The in-time caption label is hidden only when both sibling variants are hidden; for
            // example, a non-stereo scene without STEREO_LOCAL leaves just the in-time control.
            // The label's Visible is set directly, so the TemplateSizeInTimeVisible flag stays
            // true.
            if (!TemplateSizeWidthVisible && !TemplateSizeStereoVisible)
                _templateSizeInTimeLbl.Visible = false;

            if(!TransformTypeWidthVisible && !TransformTypeStereoVisible)
                _transformTypeInTimeLbl.Visible = false;

            if(!CorrelationSpeedWidthVisible && !CorrelationSpeedStereoVisible)
                _correlSpeedInTimeLbl.Visible = false;

            // Reached only on the scene-driven path, so a panel with UiDrivenByScene false never
            // sets this flag.
            _uiInitialized = true;
        }

        /// <summary>
        /// Nothing to release here; designer components are disposed in Dispose.
        /// </summary>
        public void ReleaseResources()
        {
           
        }

        #endregion

        #region IParametersPanelView implementace

        /// <summary>
        /// Each *Visible property below sets its flag and its controls to one value in a chained
        /// assignment, so the flag always matches what the setter last applied.
        /// </summary>
        private bool _incrementalStepVisible = true;
        [DefaultValue(true)]
        public bool IncrementalStepVisible
        {
            get { return _incrementalStepVisible; }
            set{ _incrementalStepVisible = _correlationFrameInterval.Visible = _incrementCorrelationLbl.Visible = value; 
            // The top splitter stays visible while any of the three top rows is visible; hiding
            // the incremental, density and multiplier rows all together removes it.
            _topSplitterLbl.Visible = _incrementalStepVisible || _vectorDensityVisible || _vectorMultiplierVisible;
            }
        }

        private bool _polygonInputVisible = true;
        [DefaultValue(true)]
        public bool PolygonInputVisible
        {
            get { return _polygonInputVisible; }
            // Hides or shows the whole polygon section, including its own splitter label.
            set { _polygonInputVisible = _polygonInputLbl.Visible = _polygonInputModeLbl.Visible = _polygonInputModeCmb.Visible = _polygonInputVerticesLbl.Visible = _polygonInputVerticesNum.Visible = _polygonInputSplitterLbl.Visible = value; }
        }

        private bool _vectorDensityVisible = true;
        [DefaultValue(true)]
        public bool VectorDensityVisible
        {
            get { return _vectorDensityVisible; }
            set
            {
                _vectorDensityVisible = _vectorDensity.Visible = _vectorDensityLbl.Visible = value;
                _topSplitterLbl.Visible = _incrementalStepVisible || _vectorDensityVisible || _vectorMultiplierVisible;
            }
        }

        private bool _vectorMultiplierVisible = true;
        [DefaultValue(true)]
        public bool VectorMultiplierVisible
        {
            get { return _vectorMultiplierVisible; }
            set
            {
                _vectorMultiplierVisible = _vectorMultiplier.Visible = _vectorMultiplierLbl.Visible = value;
                _topSplitterLbl.Visible = _incrementalStepVisible || _vectorDensityVisible || _vectorMultiplierVisible;
            }
        }

        private bool _templateSizeInTimeVisible = true;
        [DefaultValue(true)]
        public bool TemplateSizeInTimeVisible
        {
            get { return _templateSizeInTimeVisible; }
            set
            {
                // The auto template size button follows the in-time template row.
                _templateSizeInTimeVisible = _singleTemplateSize.Visible = _templateSizeInTimeLbl.Visible = _autoTemplateSize.Visible = value;
            }
        }

        private bool _templateSizeStereoVisible = true;
        [DefaultValue(true)]
        public bool TemplateSizeStereoVisible
        {
            get { return _templateSizeStereoVisible; }
            set
            {
                // The stereo auto-size button follows the stereo template row.
                _templateSizeStereoVisible = _LRTemplateSize.Visible = _templateSizeLRLbl.Visible = _autoTemplateSizeStereo.Visible = value;
            }
        }

        private bool _templateSizeWidthVisible = true;
        [DefaultValue(true)]
        public bool TemplateSizeWidthVisible
        {
            get { return _templateSizeWidthVisible; }
            set
            {
                _templateSizeWidthVisible = _widthTemplateSize.Visible = _templatSizeWidthLbl.Visible = value;
            }
        }

        private bool _correlationSpeedInTimeVisible = true;
        [DefaultValue(true)]
        public bool CorrelationSpeedInTimeVisible
        {

            get { return _correlationSpeedInTimeVisible; }
            set
            {
                _correlationSpeedInTimeVisible = _singleCorrelationSpeed.Visible = _correlSpeedInTimeLbl.Visible = value;
            }
        }

        private bool _correlationSpeedStereoVisible = true;
        [DefaultValue(true)]
        public bool CorrelationSpeedStereoVisible
        {

            get { return _correlationSpeedStereoVisible; }
            set
            {
                _correlationSpeedStereoVisible = _LRCorrelationSpeed.Visible = _correlSpeedLRLbl.Visible = value;
            }
        }

        private bool _correlationSpeedWidthVisible = true;
        [DefaultValue(true)]
        public bool CorrelationSpeedWidthVisible
        {
            get { return _correlationSpeedWidthVisible; }
            set
            {
                _correlationSpeedWidthVisible = _widthCorrelationSpeed.Visible = _correlSpeedWidthLbl.Visible = value;
            }
        }

        private bool _transformTypeInTimeVislibe = true;
        [DefaultValue(true)]
        public bool TransformTypeInTimeVislibe
        {
            get { return _transformTypeInTimeVislibe; }
            set
            {
                // Setting this after Reinitialize hid _transformTypeInTimeLbl will show that label
                // again together with the combo.
                _transformTypeInTimeVislibe = _singleTransformType.Visible = _transformTypeInTimeLbl.Visible =
                    value;
            }
        }

        private bool _transformTypeStereoVisible = true;

        public bool TransformTypeStereoVisible
        {
            get { return _transformTypeStereoVisible; }
            set { _transformTypeStereoVisible = _LRTransformType.Visible = _transformTypeLRLbl.Visible = value; }
        }

        private bool _transformTypeWidthVisible = true;

        [DefaultValue(true)]
        public bool TransformTypeWidthVisible
        {
            get { return _transformTypeWidthVisible; }
            set { _transformTypeWidthVisible = _widthTransformType.Visible = _transformTypeWidthLbl.Visible = value; }
        }

        private bool _detachTemplateVisible = true;

        [DefaultValue(true)]
        public bool DetachTemplateVisible
        {
            get { return _detachTemplateVisible; }
            // Only the checkbox itself changes; it has no separate label.
            set { _detachTemplateVisible = _detachTemplateChb.Visible = value; }
        }

        /// <summary>
        /// With Link null nothing is applied. Otherwise all controls are filled inside one
        /// RunBlocking call and lock states are reapplied at the end.
        /// </summary>
        public void SetComputationParameters(ComputationParameters value)
        {
            Link?.RunBlocking(() =>
                              {
                                  // Assigning SelectedItem raises SelectedIndexChanged when the
                                  // index changes, so the handlers from RegisterUiEvents run for
                                  // these assignments too.
                                  _polygonInputModeCmb.SelectedItem = value.PolygonInputMethod;
                                  _polygonInputVerticesNum.SetValueSafely(value.PolygonInputVertices);
                                  _correlationFrameInterval.SetValueSafely(value.IncrementalStep);
                                  _vectorDensity.SetValueSafely(value.VectorDensity);
                                  _vectorMultiplier.SetValueSafely((decimal)value.VectorMultiplier);
                                  
                                  
                                  //In time
                                  var inTimeSize = new NumericPair(value.InTime.TemplateWidth, value.InTime.TemplateHeight);
                                  // Width and height are packed into a NumericPair before going
                                  // into the pair control, matching the format the pair control's
                                  // ValueChanged handler converts back.
                                  _singleTemplateSize.SetAnyValue(inTimeSize);

                                  _singleCorrelationSpeed.SelectedItem = value.InTime.CorrelationSpeed;

                                  _singleTransformType.SelectedItem = value.InTime.TransformationType;

                                  //Stereo
                                  var stereoSize = new NumericPair(value.Stereo.TemplateWidth, value.Stereo.TemplateHeight);
                                  _LRTemplateSize.SetAnyValue(stereoSize);

                                  _LRCorrelationSpeed.SelectedItem = value.Stereo.CorrelationSpeed;

                                  _LRTransformType.SelectedItem = value.Stereo.TransformationType;

                                  //Width
                                  var widthSize = new NumericPair(value.Width.TemplateWidth, value.Width.TemplateHeight);
                                  _widthTemplateSize.SetAnyValue(widthSize);

                                  _widthCorrelationSpeed.SelectedItem = value.Width.CorrelationSpeed;

                                  _widthTransformType.SelectedItem = value.Width.TransformationType;

                                  //Detach template
                                  _detachTemplateChb.Checked = value.DetachTemplate;

                                  // Uses the cached flags, because the vertices box's enabled
                                  // state depends on the polygon mode that was just selected.
                                  SetControlsEnabled(_testRunning, _referenceLocked);
                              });
        }

        /// <summary>
        /// A running test disables every control. A locked reference disables all of them except
        /// vector density and multiplier. The flags are stored before RunBlocking, so they persist
        /// even when Link is null.
        /// </summary>
        public void SetControlsEnabled(bool testRunning, bool referenceLocked)
        {
            _testRunning = testRunning;
            _referenceLocked = referenceLocked;
            Link?.RunBlocking(() =>
                              {
                                  _polygonInputModeCmb.Enabled = !testRunning && !referenceLocked;
                                  // Vertices are editable only for the DiscreteCircle polygon
                                  // mode, and then only when neither lock applies.
                                  _polygonInputVerticesNum.Enabled = !testRunning && !referenceLocked && (PolygonInputMethod)_polygonInputModeCmb.SelectedItem == PolygonInputMethod.DiscreteCircle;

                                  _correlationFrameInterval.Enabled = !testRunning && !referenceLocked;

                                  // Density and multiplier stay editable while the reference is
                                  // locked, since they ignore referenceLocked.
                                  _vectorDensity.Enabled = !testRunning;
                                  _vectorMultiplier.Enabled = !testRunning;

                                  _singleTemplateSize.Enabled = !testRunning && !referenceLocked;
                                  _autoTemplateSize.Enabled = !testRunning && !referenceLocked;
                                  _singleCorrelationSpeed.Enabled = !testRunning && !referenceLocked;
                                  _singleTransformType.Enabled = !testRunning && !referenceLocked;

                                  _LRTemplateSize.Enabled = !testRunning && !referenceLocked;
                                  _autoTemplateSizeStereo.Enabled = !testRunning && !referenceLocked;
                                  _LRCorrelationSpeed.Enabled = !testRunning && !referenceLocked;
                                  _LRTransformType.Enabled = !testRunning && !referenceLocked;

                                  _widthTemplateSize.Enabled = !testRunning && !referenceLocked;
                                  _widthCorrelationSpeed.Enabled = !testRunning && !referenceLocked;
                                  _widthTransformType.Enabled = !testRunning && !referenceLocked;

                                  _detachTemplateChb.Enabled = !testRunning && !referenceLocked;
                              });
        }

        #endregion
    }
}
