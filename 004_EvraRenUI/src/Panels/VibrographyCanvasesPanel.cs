/*
 * A WinForms user control that shows one camera frame on two stacked OpenGL canvases: amplitude on
 * top and phase below. Each canvas carries its own image, point, line and grid overlay. Each
 * Display method runs through Link.RunBlocking, gives the same input to both overlays of a pair
 * and then makes the pair visible; HideEverything undoes this. UpdateValuesInVisiblePrimitives
 * keeps the phase array so that, when the bottom grid reports a new zero-value index, the handler
 * can redraw the phase values and pass that index to the presenter. Reinitialize must have run
 * before that event fires, because the handler reads the presenter.
 */
namespace EvraRen.UI.Panels
{
	using DataTypes = Domain.DataTypes;

	/// <inheritdoc cref="Presenter.Panels.Views.IVibrographyCanvasesPanelView" />
	public partial class VibrographyCanvasesPanel : global::System.Windows.Forms.UserControl, Presenter.Panels.Views.IVibrographyCanvasesPanelView
	{
		private readonly global::EvraRen.UI.Controls.Overlays.VibrographyGridOverlay _gridOverlayBottom;
		private readonly global::EvraRen.UI.Controls.Overlays.VibrographyGridOverlay _gridOverlayTop;
		private readonly global::OpenGLCanvas2DProps.Overlays.ImageOverlay _imageOverlayBottom;
		private readonly global::OpenGLCanvas2DProps.Overlays.ImageOverlay _imageOverlayTop;
		private readonly global::EvraRen.UI.Controls.Overlays.VibrographyLineOverlay _lineOverlayBottom;
		private readonly global::EvraRen.UI.Controls.Overlays.VibrographyLineOverlay _lineOverlayTop;
		private readonly global::EvraRen.UI.Controls.Overlays.VibrographyPointOverlay _pointOverlayBottom;
		private readonly global::EvraRen.UI.Controls.Overlays.VibrographyPointOverlay _pointOverlayTop;

		/// <summary>
		/// Last phase array passed to UpdateValuesInVisiblePrimitives; it is null until that call,
		/// and the grid handler passes it on to UpdateValues as it is.
		/// </summary>
		private double?[] _phases = null;
		/// <summary>
		/// Set only by Reinitialize, so it is null before that call.
		/// </summary>
		private global::System.Lazy<global::EvraRen.Presenter.Windows.VibrographyPresenter> _presenter = null;
		/// <summary>
		/// Built on the first read of CursorManager and reused after that.
		/// </summary>
		private global::EvraRen.Presenter.Base.ICursorManager _cursorManager = null;

		#region Ctors

		/// <summary>
		/// Initializes the window.
		/// </summary>
		public VibrographyCanvasesPanel()
		{
			this.InitializeComponent();

			// In design mode the canvases get no GL context and no overlays, so the readonly
			// overlay fields stay null.
			if (global::EvraRen.UI.Controls.FormExtensions.IsInDesignMode())
			{
				return;
			}

			// The system settings decide whether both canvases get an OpenGL debug context.
			DataTypes.Settings.SystemSettings settings =
				Utilities.DomainTools.SettingsLocator.Instance.GetSettings<DataTypes.Settings.SystemSettings>();

			this._amplitudeCanvas.InitGL(settings.DebuggingParameters.UseOpenGlDebugContext);
			this._phaseCanvas.InitGL(settings.DebuggingParameters.UseOpenGlDebugContext);

			this._amplitudeCanvas.FitToWindow();
			// With automatic refresh off, each property change of the canvas requests a redraw
			// through the handler below.
			this._amplitudeCanvas.AutoRefresh = false;
			this._amplitudeCanvas.PropertyChanged += (s, e) => this._amplitudeCanvas.RefreshWindow();

			this._phaseCanvas.FitToWindow();
			this._phaseCanvas.AutoRefresh = false;
			this._phaseCanvas.PropertyChanged += (s, e) => this._phaseCanvas.RefreshWindow();

			// Each image overlay gets its own pseudo-color texture, and any property change on it
			// redraws the canvas it belongs to.
			this._imageOverlayTop = new global::OpenGLCanvas2DProps.Overlays.ImageOverlay(this._amplitudeCanvas, false)
			{
				PseudoColorsTexture = Base.OpenGLCanvasHelper.GetPseudoColorsTexture()
			};
			this._imageOverlayTop.PropertyChanged += (s, e) => this._amplitudeCanvas.RefreshWindow();
			this._amplitudeCanvas.RegisterOverlay(this._imageOverlayTop);

			this._imageOverlayBottom = new global::OpenGLCanvas2DProps.Overlays.ImageOverlay(this._phaseCanvas, false)
			{
				PseudoColorsTexture = Base.OpenGLCanvasHelper.GetPseudoColorsTexture()
			};
			this._imageOverlayBottom.PropertyChanged += (s, e) => this._phaseCanvas.RefreshWindow();
			this._phaseCanvas.RegisterOverlay(this._imageOverlayBottom);

			this._pointOverlayTop = new Controls.Overlays.VibrographyPointOverlay(this._amplitudeCanvas);
			this._pointOverlayBottom = new Controls.Overlays.VibrographyPointOverlay(this._phaseCanvas);

			this._lineOverlayTop = new Controls.Overlays.VibrographyLineOverlay(this._amplitudeCanvas);
			this._lineOverlayBottom = new Controls.Overlays.VibrographyLineOverlay(this._phaseCanvas);

			this._gridOverlayTop = new Controls.Overlays.VibrographyGridOverlay(this._amplitudeCanvas, false);
			// Only the phase grid is built with true, and only its zero-value index change is
			// subscribed to.
			this._gridOverlayBottom = new Controls.Overlays.VibrographyGridOverlay(this._phaseCanvas, true);
			this._gridOverlayBottom.ZeroValueIndexChanged += this.PhaseCanvas_SelectedPointChanged;

			// Canvas events are registered after all overlays on it exist.
			this._amplitudeCanvas.RegisterEvents();
			this._phaseCanvas.RegisterEvents();

			global::EvraRen.UI.Controls.ColorSetup.ColorSetupFactory.SetControlColorSettings(this);
		}

		#endregion

		#region Events Handlers
		/// <summary>
		/// Handles changed selected point in phase canvas and updates values
		/// </summary>
		private void PhaseCanvas_SelectedPointChanged(object sender, Controls.Overlays.ZeroValueIndexChangedEventArgs e)
		{
			// Inside RunEventHandler, the handler redraws the phase grid from the stored phases,
			// refreshes the phase canvas, and then asks the presenter to update the graphs for the
			// new index.
			this.Link.RunEventHandler(() =>
			{
				this._gridOverlayBottom.UpdateValues(this._phases, Properties.UiStrings.phaseStr + " [rad/PI]");
				this._phaseCanvas.RefreshWindow();

				this._presenter.Value.UpdateVibrographyDataInGraphs(e.ZeroValueIndex);
			});
		}
		#endregion

		#region Properties
		/// <inheritdoc />
		public global::EvraRen.Presenter.Base.ICursorManager CursorManager =>
			this._cursorManager ?? (this._cursorManager = new Base.CursorManager(this));
		#endregion

		#region Implementation of IVibrographyCanvasesPanelView

		/// <inheritdoc />
		public Presenter.Base.WindowId Id { get; set; }

		/// <inheritdoc />
		bool Presenter.Base.IView.Enabled
		{
			get => this.Enabled;
			set => this.Enabled = value;
		}

		/// <inheritdoc />
		public Presenter.Base.IUserInterfaceLink Link { get; set; }

		/// <inheritdoc />
		public bool VetoWindowClose { get; set; }

		/// <inheritdoc />
		public void Reinitialize(Presenter.Base.IPresenterFactory factory)
		{
			// An existing presenter from the factory is reused; a new one is created only when
			// none exists.
			this._presenter = factory.GetPresenter<global::EvraRen.Presenter.Windows.VibrographyPresenter>() ??
				factory.CreatePresenter<global::EvraRen.Presenter.Windows.VibrographyPresenter>();
		}

		/// <inheritdoc />
		public void ReleaseResources()
		{
			this._amplitudeCanvas.Dispose();
			this._phaseCanvas.Dispose();
		}

		/// <inheritdoc />
		public void DisplaySceneImage(Domain.Cameras.CameraFrameData frame)
		{
			// When Link is null the call does nothing.
			this.Link?.RunBlocking(() =>
			{
				// A missing frame or missing frame data clears every overlay instead of drawing.
				if (frame?.Data == null)
				{
					this.HideEverything();
					return;
				}

				// The helper returns a counted reference made from the frame, passing in the top
				// overlay's current texture. Assigning it to each overlay gives that overlay its
				// own hold, so both overlays share one texture, and the using block drops only the
				// local reference.
				using (OpenGLCanvasBase.CountedRef<OpenGLCanvasBase.ManagedTexture> imageData =
							Base.OpenGLCanvasHelper.GetOrUpdateStandaloneTexture(frame, this._imageOverlayTop.ImageTexture))
				{
					this._imageOverlayTop.ImageTexture = imageData; //aacquire a new lock on the texture

					// Update the other overlay
					this._imageOverlayBottom.ImageTexture = imageData;
				}

				// Both image overlays are shown only after they hold the texture.
				this._imageOverlayTop.Visible = true;
				this._imageOverlayBottom.Visible = true;
			});
		}

		/// <inheritdoc />
		public void DisplayPoint(string name, DataTypes.Geometry.DoublePoint point)
		{
			this.Link?.RunBlocking(() =>
			{
				// The same named point goes to both canvases, so it marks the same position over
				// amplitude and phase.
				this._pointOverlayTop.UpdatePoint(name, point);
				this._pointOverlayBottom.UpdatePoint(name, point);

				this._pointOverlayTop.Visible = true;
				this._pointOverlayBottom.Visible = true;
			});
		}

		/// <inheritdoc />
		public void DisplayLine(string name, DataTypes.Geometry.DoubleLine line)
		{
			this.Link?.RunBlocking(() =>
			{
				this._lineOverlayTop.UpdateLine(name, line);
				this._lineOverlayBottom.UpdateLine(name, line);

				this._lineOverlayTop.Visible = true;
				this._lineOverlayBottom.Visible = true;
			});
		}

		/// <inheritdoc />
		public void DisplayGrid(DataTypes.Primitives.ReferencePolygonalArea polygonalArea, bool[] validityFlags,
			uint[] indices)
		{
			this.Link?.RunBlocking(() =>
			{
				this._gridOverlayTop.UpdateGrid(polygonalArea, validityFlags, indices);
				this._gridOverlayBottom.UpdateGrid(polygonalArea, validityFlags, indices);

				this._gridOverlayTop.Visible = true;
				this._gridOverlayBottom.Visible = true;
			});
		}

		/// <inheritdoc />
		public void UpdateValuesInVisiblePrimitives(double?[] amplitudes, double?[] phases, string physicalUnit)
		{
			this.Link?.RunBlocking(() =>
			{
				//Store phases so we could update phase grid later when selected point is changed in the phase grid
				this._phases = phases;

				// The top overlay's visibility stands for its pair, because the Display methods
				// and HideEverything always change both together. Point and line use only element
				// 0, so the arrays must hold at least one element whenever those overlays are
				// visible.
				if (this._pointOverlayTop.Visible)
				{
					this._pointOverlayTop.UpdateValue(amplitudes[0], Properties.UiStrings.amplitudeStr, physicalUnit);
					this._pointOverlayBottom.UpdateValue(phases[0], Properties.UiStrings.phaseStr, "rad/PI");
				}

				if (this._lineOverlayTop.Visible)
				{
					this._lineOverlayTop.UpdateValue(amplitudes[0], Properties.UiStrings.amplitudeStr, physicalUnit);
					this._lineOverlayBottom.UpdateValue(phases[0], Properties.UiStrings.phaseStr, "rad/PI");
				}

				if (this._gridOverlayTop.Visible)
				{
					// The grids get the whole arrays; for example, physicalUnit "mm" gives the
					// amplitude label followed by " [mm]".
					this._gridOverlayTop.UpdateValues(amplitudes, Properties.UiStrings.amplitudeStr + " [" + physicalUnit + "]");
					this._gridOverlayBottom.UpdateValues(phases, Properties.UiStrings.phaseStr + " [rad/PI]");
				}
			});
		}

		/// <inheritdoc />
		public void SetColorScheme(uint[] colorScale, uint[] circularColorScale)
		{
			this.Link?.RunBlocking(() =>
			{
				// The amplitude grid uses the linear color scale, and the phase grid uses the
				// circular one, which suits phase values that wrap around.
				this._gridOverlayTop.SetColorScale(Base.OpenGLCanvasHelper.GetColorScaleTexture(colorScale));
				this._gridOverlayBottom.SetColorScale(Base.OpenGLCanvasHelper.GetCircularColorScaleTexture(circularColorScale));
			});
		}

		/// <inheritdoc />
		public void HideEverything()
		{
			// Runs on the calling thread without Link; DisplaySceneImage calls it from inside its
			// RunBlocking block.
			this._pointOverlayTop.Visible = false;
			this._pointOverlayBottom.Visible = false;

			this._lineOverlayTop.Visible = false;
			this._lineOverlayBottom.Visible = false;

			this._gridOverlayTop.Visible = false;
			this._gridOverlayBottom.Visible = false;

			// Setting the texture to null drops each overlay's reference to the shared texture
			// assigned in DisplaySceneImage.
			this._imageOverlayTop.ImageTexture = null;
			this._imageOverlayTop.Visible = false;

			this._imageOverlayBottom.ImageTexture = null;
			this._imageOverlayBottom.Visible = false;
		}

		/// <inheritdoc />
		public void RefreshCanvases()
		{
			// Requests a redraw of both canvases, because their automatic refresh is turned off in
			// the constructor.
			this._amplitudeCanvas.RefreshWindow();
			this._phaseCanvas.RefreshWindow();
		}
		#endregion
	}
}
