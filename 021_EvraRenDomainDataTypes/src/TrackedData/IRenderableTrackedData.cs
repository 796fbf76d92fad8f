using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.DataTypes.TrackedData
{
    /// <summary>
    /// Contains only those methods that TrackedData along with already aggregated points and lines to render
    /// in <see cref="EvraRen.Domain.DataTypes.Presentation.MeasurementVisualizer"/> where primitive objects are not relevant anymore. For another decoupling case when requested information
    /// by method needs to be aggregated over all <see cref="EvraRen.Domain.DataTypes.Primitives.ReferencePrimitiveBase"/> objects.
    /// </summary>
    /// <remarks>
    /// All implementations of <see cref="IRenderableTrackedData"/> must store data of the same type on index of <see cref="EvraRen.Domain.DataTypes.Primitives.ProbeCategory"/>
    /// in <see cref="ReferenceTrackedData.primitiveTypes"/> array.
    /// </remarks>
    public interface IRenderableTrackedData
    {
        #region Rendering support methods
        /// <summary>
        /// Every method returns an array already aggregated over all primitives, so the visualizer
        /// never touches primitive objects.
        /// </summary>
        IPoint[] GetRenderablePointProbes();
        IPoint[] GetRenderableRigidPlaneProbes();
        IPoint[] GetRenderableThermalProbes();
        IPoint[] GetRenderableCalibrationProbes();
        ILine[] GetRenderableCalibrationLines();
        ILine[] GetRenderableLineProbes();
        ILine[] GetRenderableChainProbes();
        ILine[] GetRenderablePolylineProbes();
        ILine[] GetRenderableForceGauges();
        /// <summary>
        /// Strain gauges are rendered as quads, not lines.
        /// </summary>
        IQuad[] GetRenderableStrainGauges();
        ILine[] GetRenderableNeckGauges();
        /// <summary>
        /// Surfaces are rendered as polygons.
        /// </summary>
        IPolygon[] GetRenderableSurfaces();
        /// <summary>
        /// Point groups have their own renderable type rather than plain points.
        /// </summary>
        IPointGroup[] GetRenderablePointGroups();
        ILine[] GetRenderableCrackProbes();
        /// <summary>
        /// Angle and shear probes each have a dedicated renderable type.
        /// </summary>
        IAngle[] GetRenderableAngleProbes();
        IShear[] GetRenderableShearProbes();
        ILine[] GetRenderableCaliperLines();
        ILine[] GetRenderableScaleCaliperLines();
        ILine[] GetRenderableTorsionProbes();
        #endregion          
    }
}
