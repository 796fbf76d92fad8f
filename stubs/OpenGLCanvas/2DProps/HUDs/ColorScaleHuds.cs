// Stand-in for OpenGLCanvas2DProps.HUDs.LinearColorScaleHud and CircularColorScaleHud (the renderer's colour-scale
// HUDs, not served): a colour bar with its range and title (a click on it, when ControlEnabled, switches between the
// global, local and custom range and tells so), and a colour ring for circular values.
using System;
using System.Windows.Forms;
using OpenGLCanvas2DLib;
using OpenGLCanvasBase;
using OpenGLCanvasBase.Colors;

namespace OpenGLCanvas2DProps.HUDs
{
    public class LinearColorScaleHud : GLHudBase
    {
        private readonly ColorScaleBar _bar = new ColorScaleBar();
        private CountedRef<ManagedTexture> _colorScaleTexture;

        public LinearColorScaleHud(OpenGLCanvas2D canvas, bool creatingSuspended = false)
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

        public string TitleFirst { get; set; } = string.Empty;

        public string TitleSecond { get; set; } = string.Empty;

        public ScaleRangeType RangeType { get => _bar.RangeType; set => _bar.RangeType = value; }

        public float GlobalMin { get => _bar.GlobalMin; set => _bar.GlobalMin = value; }

        public float GlobalMax { get => _bar.GlobalMax; set => _bar.GlobalMax = value; }

        public float LocalMin { get => _bar.LocalMin; set => _bar.LocalMin = value; }

        public float LocalMax { get => _bar.LocalMax; set => _bar.LocalMax = value; }

        public float MinValue { get => _bar.MinValue; set => _bar.MinValue = value; }

        public float MaxValue { get => _bar.MaxValue; set => _bar.MaxValue = value; }

        public bool ControlEnabled { get => _bar.ControlEnabled; set => _bar.ControlEnabled = value; }

        public AnchorStyles Anchor { get => _bar.Anchor; set => _bar.Anchor = value; }

        internal override void Draw(Canvas2DContext context)
        {
            _bar.Draw(context.Graphics, context.Size, _colorScaleTexture?.Value, (TitleFirst + " " + TitleSecond).Trim(), context.Font, Opacity);
        }

        internal override bool MouseDown(CanvasInput input)
        {
            if (!_bar.Area(Canvas.ClientSize).Contains(input.Screen))
            {
                return false;
            }

            ScaleChangedEventArgs change = input.Button == MouseButtons.Left ? _bar.Click() : null;
            if (change != null)
            {
                ScaleChanged?.Invoke(this, change);
            }

            return true;
        }
    }

    public class CircularColorScaleHud : GLHudBase
    {
        private CountedRef<ManagedTexture> _colorScaleTexture;

        public CircularColorScaleHud(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public CountedRef<ManagedTexture> ColorScaleTexture
        {
            get => _colorScaleTexture;
            set => SetTexture(ref _colorScaleTexture, value);
        }

        public string TitleFirst { get; set; } = string.Empty;

        public string TitleSecond { get; set; } = string.Empty;

        internal override void Draw(Canvas2DContext context)
        {
            ColorScaleBar.DrawRing(context.Graphics, context.Size, _colorScaleTexture?.Value, (TitleFirst + " " + TitleSecond).Trim(), context.Font, Opacity);
        }
    }
}
