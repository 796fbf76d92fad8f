/*
 * Holds the state shared by overlays that draw and edit one primitive type on an OpenGL canvas:
 * reference data sets, tracked and graph data, camera mode and interactivity flags. Callers supply
 * reference data through ReinitReferenceData and tracked data through SetTrackedData before
 * rendering or evaluating templates. Each flag or template size setter immediately calls the
 * matching abstract update so that subclasses reapply it. The context menu is built lazily, pruned
 * by camera support and licensed features, and cached until a reinit or Dispose drops it.
 */
namespace EvraRen.UI.Base.Controls.Overlays
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;

	using EvraRen.Domain.DataTypes.Geometry;
	using EvraRen.Domain.DataTypes.GraphData;
	using EvraRen.Domain.DataTypes.Primitives;
	using EvraRen.Domain.DataTypes.Settings;
	using EvraRen.Domain.DataTypes.TrackedData;
	using EvraRen.LicenseManager;
	using EvraRen.UI.Base.Controls.ContextMenus;
	using EvraRen.UI.Base.Properties;
	using EvraRen.Utilities.DomainTools;
	using OpenGLCanvas2DLib;

	public abstract class PrimitivesOverlayBase : IDisposable
	{
		protected static readonly Color UndeterminedPatternQualityColor = Color.Black;

		/// <summary>
		/// EvaluateMarkerTemplate uses this to map the smallest quality found across the reference
		/// data sets to a marker color; Excellent and Perfect both map to green.
		/// </summary>
		protected static readonly Dictionary<DigitalImageCorrelation.PatternAnalyzer.Quality, Color> PatternQualityToColor =
			new Dictionary<DigitalImageCorrelation.PatternAnalyzer.Quality, Color> { { DigitalImageCorrelation.PatternAnalyzer.Quality.Poor, Color.Red }, { DigitalImageCorrelation.PatternAnalyzer.Quality.Suspicious, Color.DarkRed }, { DigitalImageCorrelation.PatternAnalyzer.Quality.Good, Color.Olive }, { DigitalImageCorrelation.PatternAnalyzer.Quality.Excellent, Color.Green }, { DigitalImageCorrelation.PatternAnalyzer.Quality.Perfect, Color.Green } };

		/// <summary>
		/// GetOrCreateContextMenu builds this on first request, and it is kept until
		/// RemoveContextMenuIfAny disposes it.
		/// </summary>
		private ContextMenus.PrimitivesOverlayContextMenu _contextMenu;

		private bool _supportsMotionRemovalAndWidth;

		private bool _supportsConversionsAndDividerManipulationInDecoratorInstances;

		private bool _interactivityEnabled = true;

		private bool _manipulationEnabled = true;

		private bool _selectionEnabled = true;

		/// <summary>
		/// This is set only through SetPrimitiveEntryEnabled and is one of the three conditions of
		/// PrimitiveEntryActive.
		/// </summary>
		private bool _primitiveEntryEnabled;

		/// <summary>
		/// This holds every reference data set passed to ReinitReferenceData, the first included;
		/// it is null until then, which makes EvaluateMarkerTemplate throw.
		/// </summary>
		private ReferenceTrackedData[] _templateEvaluationDataPx;

		private Size _templateSize;

		private Size _widthTemplateSize;

		protected PrimitivesOverlayBase(OpenGLCanvas2D glCanvas, PrimitiveType primitiveType)
		{
			this.GLCanvas = glCanvas;
			this.PrimitiveType = primitiveType;
		}

		protected OpenGLCanvas2D GLCanvas
		{
			get;
		}

		protected PrimitiveType PrimitiveType
		{
			get;
		}

		/// <summary>
		/// This is the first entry of the latest ReinitReferenceData call, and its PropertyChanged
		/// event is subscribed while it is current.
		/// </summary>
		protected ReferenceTrackedData RefDataPx
		{
			get;
			private set;
		}

		protected IRenderableTrackedData TrackedDataPxOrMm
		{
			get;
			private set;
		}

		protected GraphFrameData GraphDataMm
		{
			get;
			private set;
		}

		protected bool Is2D
		{
			get;
			private set;
		}

		protected bool IsCameraCalibrated
		{
			get;
			private set;
		}

		protected abstract ContextMenuValueType ContextMenuValueTypes2D
		{
			get;
		}

		protected abstract ContextMenuValueType ContextMenuValueTypes3D
		{
			get;
		}

		protected abstract ContextMenuActionType ContextMenuActionTypes2D
		{
			get;
		}

		protected abstract ContextMenuActionType ContextMenuActionTypes3D
		{
			get;
		}

		public Size TemplateSize
		{
			get
			{
				return _templateSize;
			}

			set
			{
				// The setter does not compare against the old value, so every assignment updates
				// the overlay and then re-evaluates the templates.
				_templateSize = value;
				this.UpdateTemplateSize();
				this.RefreshTemplateEvalutions();
			}
		}

		public Size WidthTemplateSize
		{
			get
			{
				return _widthTemplateSize;
			}

			set
			{
				_widthTemplateSize = value;
				this.UpdateWidthTemplateSize();
				this.RefreshWidthTemplateEvalutions();
			}
		}

		public bool InteractivityEnabled
		{
			get
			{
				return _interactivityEnabled;
			}

			set
			{
				// Changing any of the three flags makes the subclass recombine them in
				// UpdateInteractivity.
				_interactivityEnabled = value;
				this.UpdateInteractivity();
			}
		}

		public bool ManipulationEnabled
		{
			get
			{
				return _manipulationEnabled;
			}

			set
			{
				_manipulationEnabled = value;
				this.UpdateInteractivity();
			}
		}

		public bool SelectionEnabled
		{
			get
			{
				return _selectionEnabled;
			}

			set
			{
				_selectionEnabled = value;
				this.UpdateInteractivity();
			}
		}

		/// <summary>
		/// This reads RefDataPx directly, so ReinitReferenceData must have run before it is
		/// evaluated.
		/// </summary>
		protected bool PrimitiveEntryActive => this.ManipulationEnabled && this.RefDataPx.ActivePrimitiveType == this.PrimitiveType && _primitiveEntryEnabled;

		public abstract void SetTransparency(bool enabled);

		public void SetPrimitiveEntryEnabled(bool value)
		{
			_primitiveEntryEnabled = value;
		}

		public abstract void RefreshTemplateEvalutions();

		public abstract void RefreshWidthTemplateEvalutions();

		public void ReinitCameraStatus(bool is2D, bool supportsMotionRemovalAndWidth, bool supportsConversionsAndDividerManipulationInDecoratorInstances)
		{
			this.Is2D = is2D;
			_supportsMotionRemovalAndWidth = supportsMotionRemovalAndWidth;
			_supportsConversionsAndDividerManipulationInDecoratorInstances = supportsConversionsAndDividerManipulationInDecoratorInstances;
			// The cached menu depends on Is2D and both support flags, so it is discarded here and
			// rebuilt on the next request.
			this.RemoveContextMenuIfAny();
		}

		public void SetCameraCalibrated(bool calibrated)
		{
			this.IsCameraCalibrated = calibrated;
		}

		public void ReinitReferenceData(params ReferenceTrackedData[] refDataPx)
		{
			if (refDataPx == null)
			{
				throw new ArgumentNullException(nameof(refDataPx));
			}

			if (refDataPx.Length == 0)
			{
				throw new ArgumentException(nameof(refDataPx));
			}

			// Detach the previous primary reference so that its pairing changes no longer drive
			// UpdateInteractivity.
			if (this.RefDataPx != null)
			{
				this.RefDataPx.PropertyChanged -= this.RefDataPx_PropertyChanged;
			}

			this.RefDataPx = refDataPx[0];
			this.RefDataPx.PropertyChanged += this.RefDataPx_PropertyChanged;
			// The whole array is kept for template evaluation; the cached menu held the old
			// primary, so it is dropped below.
			_templateEvaluationDataPx = refDataPx;

			this.RemoveContextMenuIfAny();
		}

		public void SetTrackedData(IRenderableTrackedData trackedDataPxOrMm, GraphFrameData graphDataMm)
		{
			// A null tracked data throws before anything is stored, while a null graph data throws
			// after the tracked data is stored; in both cases UpdateRenderables is skipped.
			this.TrackedDataPxOrMm = trackedDataPxOrMm ?? throw new ArgumentNullException(nameof(trackedDataPxOrMm));
			this.GraphDataMm = graphDataMm ?? throw new ArgumentNullException(nameof(graphDataMm));

			this.UpdateRenderables();
		}

		public abstract void UpdateRenderables();

		protected ContextMenus.PrimitivesOverlayContextMenu GetOrCreateContextMenu(GraphDataValueType[] supportedGraphDataTypes2D, GraphDataValueType[] supportedGraphDataTypes3D, PrimitivesOverlayContextMenuFlags flags = PrimitivesOverlayContextMenuFlags.None)
		{
			// Once the menu exists, it is returned as is and the arguments of later calls are
			// ignored.
			if (_contextMenu != null)
			{
				return _contextMenu;
			}

			var graphDataValueTypes = this.Is2D ? supportedGraphDataTypes2D : supportedGraphDataTypes3D;

			var valueTypes = this.Is2D ?
				this.ContextMenuValueTypes2D :
				this.ContextMenuValueTypes3D;

			var actionTypes = this.Is2D ?
				this.ContextMenuActionTypes2D :
				this.ContextMenuActionTypes3D;

			var rman = RegistrationManager.Instance;
			var mapper = rman.CurrentMapper;

			// Width features need both camera support and the license, and without either the
			// width value types and the reset action are removed. Example: a straight primitive on
			// a supporting camera without the license keeps ShowMixedPoints and the transformation
			// action.
			if (!_supportsMotionRemovalAndWidth || !mapper.GetFeatureBool(LicensedFeature.MotionRemovalAndWidth))
			{
				// remove all width kinds of graph data value types
				graphDataValueTypes = graphDataValueTypes.Except(GraphDataValueTypeExtensions.AllWidthTypes).ToArray();

				if (this.PrimitiveType != PrimitiveType.Straight)
				{
					// remove mixed point type option
					valueTypes &= ~ContextMenuValueType.ShowMixedPoints;
				}

				// remove reset action has to be removed
				actionTypes &= ~ContextMenuActionType.ResetAllFramesNonReferenceEdges;
			}

			// lengths and length changes are supported only for edge primitives
			// and are hidden unless supported by the license
			if (this.PrimitiveType == PrimitiveType.Edge)
			{
				// Edges lose both lengths and length changes when the specimen lengths feature is
				// not licensed.
				if (!mapper.GetFeatureBool(LicensedFeature.SpecimenLengthsInTestStateComputation))
				{
					// prune lengths and length changes
					var lengthChanges = GraphDataValueTypeExtensions.Lengths.Concat(GraphDataValueTypeExtensions.LengthChanges).ToArray();
					graphDataValueTypes = graphDataValueTypes.Except(lengthChanges).ToArray();
				}
			}

			// This check depends only on camera support, not on the license.
			if (!_supportsMotionRemovalAndWidth)
			{
				// transformation requires edges and motion removal
				actionTypes &= ~ContextMenuActionType.TransformationProcedureApplyRemovedMotion;
			}

			if (_supportsConversionsAndDividerManipulationInDecoratorInstances)
			{
				flags |= PrimitivesOverlayContextMenuFlags.SupportsConversionsAndDividerManipulationInDecoratorInstances;
			}

			_contextMenu = new ContextMenus.PrimitivesOverlayContextMenu(
				this.PrimitiveType,
				this.GLCanvas,
				this.RefDataPx,
				graphDataValueTypes,
				valueTypes,
				actionTypes,
				flags);

			return _contextMenu;
		}

		protected abstract void UpdateInteractivity();

		protected abstract void UpdateTemplateSize();

		protected abstract void UpdateWidthTemplateSize();

		/// <summary>
		/// A null point yields DoublePoint.Invalid and skips the conversion.
		/// </summary>
		protected DoublePoint ConvertMmToPxIfNeeded(DoublePoint? pointMm, ReferenceTrackedData refDataPx = null)
		{
			if (pointMm == null)
			{
				return DoublePoint.Invalid;
			}

			return this.ConvertMmToPxIfNeeded(new[] { pointMm.Value }, refDataPx).Single();
		}

		protected Color EvaluateMarkerTemplate(DoublePoint pointPxOrMm, bool isWidth = false)
		{
			var compSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
			// When pattern quality evaluation is off, black is returned, the same color as an
			// undetermined quality.
			if (!compSettings.CorrelationParameters.EvaluatePatternQuality)
			{
				// we should not be here in such case
				return Color.Black;
			}

			var qlist = new List<DigitalImageCorrelation.PatternAnalyzer.Quality>();

			if (_templateEvaluationDataPx == null)
			{
				throw new InvalidOperationException(
					"Reference data have not been initialized yet!");
			}

			// Each reference set converts the point with its own converter and rates it. Sets that
			// return null are skipped, and if every set does, the undetermined color results.
			foreach (var refData in _templateEvaluationDataPx)
			{
				var pointPx = this.ConvertMmToPxIfNeeded(pointPxOrMm, refData);

				var res = refData.EvaluateMarkerTemplate(
					pointPx,
					isWidth ? this.WidthTemplateSize : this.TemplateSize,
					isWidth,
					!this.Is2D);

				if (res != null)
				{
					qlist.Add(res.Value);
				}
			}

			if (qlist.Count > 0)
			{
				// Min takes the smallest Quality enum value collected, so one set with a smaller
				// value decides the color.
				var q = qlist.Min();
				return PatternQualityToColor[q];
			}

			return UndeterminedPatternQualityColor;
		}

		private DoublePoint[] ConvertMmToPxIfNeeded(DoublePoint[] pointsMm, ReferenceTrackedData refDataPx = null)
		{
			// Points are converted only when the tracked data are RealTrackedData; otherwise,
			// including before SetTrackedData, they are returned unchanged.
			if (!(this.TrackedDataPxOrMm is RealTrackedData))
			{
				return pointsMm;
			}

			if (refDataPx == null)
			{
				// Without an explicit reference set, the primary RefDataPx supplies the converter.
				refDataPx = this.RefDataPx;
			}

			return refDataPx.PointConverter.ConvertMmToPx(pointsMm);
		}

		private void RefDataPx_PropertyChanged(object sender, ReferenceTrackedDataPropertyName name)
		{
			switch (name)
			{
				// Only pairing state matters here, because the overlay's movement depends on
				// whether probe pairing is active.
				case ReferenceTrackedDataPropertyName.ActivePrimitivePairingState:
					this.UpdateInteractivity();
					break;
			}
		}

		protected abstract void ShowUpdatedContextMenu(int probeIndex, PointF imageLocation);

		public void RemoveContextMenuIfAny()
		{
			if (_contextMenu != null)
			{
				_contextMenu.Dispose();
				// Clearing the field lets GetOrCreateContextMenu build a fresh menu on its next
				// call.
				_contextMenu = null;
			}
		}

		public virtual void Dispose()
		{
			this.RemoveContextMenuIfAny();
		}

		protected static void DeselectRestrictedValueTypesIfNeeded(ReferencePrimitiveBase primitive)
		{
			// Pruning applies only in restricted UI mode, and the restricted access setting can
			// turn it off there.
			if (!RegistrationManager.Instance.IsUiAccessRestricted)
			{
				// we are not in a restricted mode
				return;
			}

			if (Settings.Default.SystemParameters.RestrictedAccessParameters.ShowAllPrimitivesInRestrictedMode)
			{
				// user has explicitly requested to show all primitives in restricted mode
				return;
			}

			// The list is materialized first because the loop removes from the same collection
			// that Except reads.
			var nonSupportedTypes = primitive.SelectedValueTypes
					.Except(ContextMenuTypeExtensions.NonRestrictedGraphDataTypes)
					.ToArray();

			foreach (var nonSupportedType in nonSupportedTypes)
			{
				primitive.SelectedValueTypes.Remove(nonSupportedType);
			}
		}
	}
}
