// Stand-in for OpenGLCanvas2DProps.Components.LineDirection (the renderer's enum, not served): the direction of the
// dividing line of a CompositeRect.
namespace OpenGLCanvas2DProps.Components
{
    public enum LineDirection
    {
        Horizontal,
        Vertical
    }
}
