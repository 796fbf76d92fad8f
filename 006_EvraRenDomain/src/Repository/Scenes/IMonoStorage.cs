/*
 * Coordinate systems organised by plane: an array of planes, a selected plane given as a double,
 * and the systems for that plane. Also reports whether those systems are interpolated and raises
 * an event when the selection changes.
 */
namespace EvraRen.Domain.Repository.Scenes
{
    using Computation;
    using log4net;
    using Utilities;

    public interface IMonoStorage
    {
        CoordinateSystem2DPlane[] CoordinateSystemPlanes { get; set; }

        double CoordinateSystemSelectedPlane { get; set; }

        bool IsCoordinateSystemForSelectedPlaneIsInterpolated { get; }

        event TypeSafePropertyChangedEventHandler<CoordinateSystemsSelectedPlaneChangedAttributes> CoordinateSystemSelectedPlaneChanged;

        CoordinateSystem2D[] CoordinateSystemsForSelectedPlane { get; }
    }
}
