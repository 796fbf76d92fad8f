// Stand-in for OpenGLCanvas2DProps.Components.AnchoredMarker (the renderer's point-group marker, not served): a main
// marker joined by lines to its anchor markers.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenGLCanvas2DLib;

namespace OpenGLCanvas2DProps.Components
{
    public class AnchoredMarker
    {
        private readonly List<SimpleLine> _anchorLines = new List<SimpleLine>();

        public static Color DefaultMainColor { get; } = Color.Yellow;

        public NamedMarker MainMarker { get; } = new NamedMarker { MarkerColor = DefaultMainColor };

        public PointF Position
        {
            get => MainMarker.Position;
            set => MainMarker.Position = value;
        }

        public string Name
        {
            get => MainMarker.Name;
            set => MainMarker.Name = value;
        }

        public string Info
        {
            get => MainMarker.Info;
            set => MainMarker.Info = value;
        }

        /// <summary>The lines from the main marker to each anchor.</summary>
        public IReadOnlyList<SimpleLine> AnchorLines => _anchorLines;

        /// <summary>The anchor marker <paramref name="index"/>.</summary>
        public NamedMarker this[int index] => _anchorLines[index].EndMarker;

        /// <summary>Adds or removes anchors until there are <paramref name="count"/>.</summary>
        public void ChangeAnchors(int count)
        {
            while (_anchorLines.Count < count)
            {
                _anchorLines.Add(new SimpleLine(MainMarker, new NamedMarker { MarkerColor = DefaultMainColor }) { HideEndpoints = true, LineColor = Color.FromArgb(160, DefaultMainColor) });
            }

            if (_anchorLines.Count > count)
            {
                _anchorLines.RemoveRange(count, _anchorLines.Count - count);
            }
        }

        internal void Draw(Canvas2DContext context, int opacity)
        {
            foreach (SimpleLine line in _anchorLines.Where(l => l.EndMarker.IsShown && MainMarker.IsShown))
            {
                line.Draw(context, opacity);
            }

            foreach (SimpleLine line in _anchorLines)
            {
                line.EndMarker.Draw(context, opacity);
            }

            MainMarker.Draw(context, opacity);
        }
    }
}
