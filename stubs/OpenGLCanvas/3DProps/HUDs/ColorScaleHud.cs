// Stand-in for OpenGLCanvas3DProps.HUDs.ColorScaleHud (the renderer's 3D colour-scale HUD, not served): a colour bar
// with its range and title; a click on it, when ControlEnabled, switches between the global, local and custom range
// and tells so.
using System;
using System.Windows.Forms;
using OpenGLCanvas3DLib;
using OpenGLCanvasBase;
using OpenGLCanvasBase.Colors;

namespace OpenGLCanvas3DProps.HUDs
{
    public class ColorScaleHud : GLOverlay3DBase
    {
        private readonly ColorScaleBar _bar = new ColorScaleBar();
        private CountedRef<ManagedTexture> _colorScaleTexture;

        public ColorScaleHud(OpenGLCanvas3D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        /// <summary>The user switched the range shown.</summary>
        public event EventHandler<ScaleChangedEventArgs> ScaleChanged;

        public CountedRef<ManagedTexture> ColorScaleTexture
        {
            get => _colorScaleTexture;
            set => SetTexture(ref _colorScaleTexture, value);
        }

        public string Title { get; set; } = string.Empty;

        public ScaleRangeType RangeType { get => _bar.RangeType; set => _bar.RangeType = value; }

        public float GlobalMin { get => _bar.GlobalMin; set => _bar.GlobalMin = value; }

        public float GlobalMax { get => _bar.GlobalMax; set => _bar.GlobalMax = value; }

        public float LocalMin { get => _bar.LocalMin; set => _bar.LocalMin = value; }

        public float LocalMax { get => _bar.LocalMax; set => _bar.LocalMax = value; }

        public float MinValue { get => _bar.MinValue; set => _bar.MinValue = value; }

        public float MaxValue { get => _bar.MaxValue; set => _bar.MaxValue = value; }

        public bool ControlEnabled { get => _bar.ControlEnabled; set => _bar.ControlEnabled = value; }

        public AnchorStyles Anchor { get => _bar.Anchor; set => _bar.Anchor = value; }

        internal override bool IsHud => true;

        internal override void Draw(Canvas3DContext context)
        {
            _bar.Draw(context.Graphics, context.Size, _colorScaleTexture?.Value, Title, context.Font, Opacity);
        }

        internal override bool MouseDown(MouseEventArgs e)
        {
            if (!_bar.Area(Canvas.ClientSize).Contains(e.Location))
            {
                return false;
            }

            ScaleChangedEventArgs change = e.Button == MouseButtons.Left ? _bar.Click() : null;
            if (change != null)
            {
                ScaleChanged?.Invoke(this, change);
            }

            return true;
        }
    }
}
