/*
 * Binds the shared overlay logic to one canvas overlay that a subclass creates and the constructor
 * registers, then pushes the transparency and interactivity flags onto it.
 */
namespace EvraRen.UI.Base.Controls.Overlays
{
	using EvraRen.Domain.DataTypes.Primitives;
	using OpenGLCanvas2DLib;

	public abstract class PrimitivesOverlayBase<TOverlay> : PrimitivesOverlayBase where TOverlay : GLOverlayBase
	{
		private const float TransparencyAlpha = 0.3f;

		protected PrimitivesOverlayBase(OpenGLCanvas2D glCanvas, PrimitiveType primitiveType)
			: base(glCanvas, primitiveType)
		{
			// This runs before the subclass constructor body, so CreateOverlay can use only base
			// state.
			this.Overlay = this.CreateOverlay(this.GLCanvas);
			this.GLCanvas.RegisterOverlay(this.Overlay);
		}

		protected TOverlay Overlay
		{
			get;
		}

		protected abstract TOverlay CreateOverlay(OpenGLCanvas2D glCanvas);

		public override void SetTransparency(bool enabled)
		{
			this.Overlay.Transparency = enabled ? TransparencyAlpha : 0f;
		}

		protected override void UpdateInteractivity()
		{
			// Movement also stays off while probe pairing is active; a null RefDataPx counts as
			// not pairing.
			this.Overlay.MovementEnabled = this.InteractivityEnabled &&
				this.ManipulationEnabled &&
				(this.RefDataPx?.IsProbePairingActive != true);

			this.Overlay.SelectionEnabled = this.InteractivityEnabled && this.SelectionEnabled;
		}
	}
}
