using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Several width lines with a selected id, plus anchor points and a switch enabling them.
    /// </summary>
    public interface IMultiWidthLines
    {
        DoubleLine[] WidthLines { get; }
        int SelectedWidthLineId { get; }
        DoublePoint[] AnchorPoints { get; }
        bool AnchorPointsEnabled { get; }
    }
}
