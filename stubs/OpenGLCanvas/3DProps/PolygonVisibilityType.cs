// Stand-in for OpenGLCanvas3DProps.PolygonVisibilityType (the renderer's enum, not served): which polygons a 3D
// components overlay shows: all, only the grid areas (inner polygons) or only the surfaces (outer polygons).
namespace OpenGLCanvas3DProps
{
    public enum PolygonVisibilityType
    {
        None,
        AreasOnly,
        SurfacesOnly
    }
}
