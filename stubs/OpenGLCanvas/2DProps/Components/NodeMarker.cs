// Stand-in for OpenGLCanvas2DProps.Components.NodeMarker and NodeAppearanceType (the renderer's polygon node, not
// served): a vertex of a polygon or grid with its colours, value and look.
using System.Drawing;
using System.Globalization;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.Components
{
    public enum NodeAppearanceType
    {
        Default,
        Normal,
        Active,
        ActivelySelected,
        SpecialMarker
    }

    public class NodeMarker
    {
        public PointF Position { get; set; }

        /// <summary>An invalid node is neither drawn nor hit.</summary>
        public bool IsValid { get; set; } = true;

        public NodeAppearanceType Appearance { get; set; }

        public Color MarkerColor { get; set; } = Color.Green;

        /// <summary>The colour of the first node of a polygon.</summary>
        public Color FirstMarkerColor { get; set; } = Color.Indigo;

        /// <summary>The colour of the last node of a polygon.</summary>
        public Color LastMarkerColor { get; set; } = Color.LimeGreen;

        /// <summary>float.MinValue means no value.</summary>
        public float Value { get; set; } = float.MinValue;

        public bool IsValueShown { get; set; }

        public string ValueSuffix { get; set; } = string.Empty;

        public Color TemplateColor { get; set; } = Color.White;

        /// <summary>The correlation template around the node, in image units; empty draws none.</summary>
        public SizeF TemplateSize { get; set; }

        /// <summary>Image units per window pixel when last drawn, for hit tolerances.</summary>
        internal float PixelSize { get; set; } = 1f;

        internal bool IsShown => IsValid && Draw2D.IsValid(Position);

        /// <summary>Whether <paramref name="location"/> (image coordinates) is on the node.</summary>
        public bool HitTest(PointF location)
        {
            return IsShown && Draw2D.Distance(location, Position) <= (NamedMarker.DefaultSize / 2 + 3) * PixelSize;
        }

        internal void Draw(Canvas2DContext context, Color color, int opacity, float size)
        {
            PixelSize = context.PixelSize;
            if (!IsShown)
            {
                return;
            }

            switch (Appearance)
            {
                case NodeAppearanceType.Active:
                case NodeAppearanceType.ActivelySelected:
                    Draw2D.Marker(context, Position, Draw2D.WithAlpha(Color.White, opacity), size + 6);
                    break;
                case NodeAppearanceType.SpecialMarker:
                    Draw2D.Marker(context, Position, Draw2D.WithAlpha(Color.Magenta, opacity), size + 6);
                    break;
            }

            Draw2D.Dot(context, Position, Draw2D.WithAlpha(color, opacity), size);
            Draw2D.Template(context, Position, TemplateSize, Draw2D.WithAlpha(TemplateColor, opacity));
            if (IsValueShown && Value != float.MinValue)
            {
                Draw2D.Label(context, Position, Value.ToString("0.###", CultureInfo.CurrentCulture) + ValueSuffix, Draw2D.WithAlpha(Color.White, opacity));
            }
            else if (Appearance == NodeAppearanceType.Active || Appearance == NodeAppearanceType.ActivelySelected)
            {
                Draw2D.Label(context, Position, ValueSuffix, Draw2D.WithAlpha(Color.White, opacity));
            }
        }
    }
}
