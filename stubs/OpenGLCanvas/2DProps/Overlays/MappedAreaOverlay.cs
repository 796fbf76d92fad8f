// Stand-in for OpenGLCanvas2DProps.Overlays.MappedAreaOverlay (the renderer's result-grid layer, not served):
// triangulated grids whose nodes are coloured by value through a colour scale; a press on a grid picks its nearest
// node (ValuedPolygon.AutoSelectedNodeId), and so does every step of a drag over it.
using System;
using OpenGLCanvas2DLib;
using OpenGLCanvas2DProps.Components;
using OpenGLCanvasBase;

namespace OpenGLCanvas2DProps.Overlays
{
    public class MappedAreaOverlay : GLOverlayBase
    {
        private CountedRef<ManagedTexture> _colorScaleTexture;

        public MappedAreaOverlay(OpenGLCanvas2D canvas, bool creatingSuspended = false)
            : base(canvas, creatingSuspended)
        {
        }

        public event EventHandler<PolygonChangedOrSelectedEventArgs> PolygonMovedOrSelected;

        public ComponentList<ValuedPolygon> ValuedPolygons { get; } = new ComponentList<ValuedPolygon>(() => new ValuedPolygon());

        public CountedRef<ManagedTexture> ColorScaleTexture
        {
            get => _colorScaleTexture;
            set => SetTexture(ref _colorScaleTexture, value);
        }

        public override void Dispose()
        {
            ColorScaleTexture = null;
            base.Dispose();
        }

        internal override void Draw(Canvas2DContext context)
        {
            foreach (ValuedPolygon polygon in ValuedPolygons)
            {
                polygon.Draw(context, _colorScaleTexture?.Value, Opacity);
            }
        }

        internal override bool MouseDown(CanvasInput input)
        {
            return TakePress(ValuedPolygons.Count, id => Hit(id, input), id => Raise(id, input));
        }

        private Action<CanvasInput> Hit(int id, CanvasInput input)
        {
            if (!ValuedPolygons[id].HitTest(input.Location, input.Tolerance(6)))
            {
                return null;
            }

            return drag =>
            {
                if (ValuedPolygons[id].HitTest(drag.Location, drag.Tolerance(6)))
                {
                    Raise(id, drag);
                }
            };
        }

        private void Raise(int id, CanvasInput input)
        {
            PolygonMovedOrSelected?.Invoke(this, new PolygonChangedOrSelectedEventArgs(input.Button, id, input.Location));
        }
    }
}
