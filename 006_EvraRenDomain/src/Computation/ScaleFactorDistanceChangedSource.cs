/*
 * Names where a change of scale factor distance came from; Undefined is zero, so it is the
 * default.
 */
namespace EvraRen.Domain.Computation
{
    public enum ScaleFactorDistanceChangedSource
    {
        Undefined,
        ScaleCaliperAddChange,
        ScaleCaliperNudChange,
        ScaleCaliperDragChange,
        CoordinateSystem2DChange,
        DoubleClick,
        ComboBox,
        Overlay,
        Calipers,
        ExportController,
        LoadScene
    }
}
