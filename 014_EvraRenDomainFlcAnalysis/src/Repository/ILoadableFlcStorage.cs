/*
 * Read-only views of FLC settings: the geometry value, the crack line, and the selected section
 * paths with a flag for each path.
 */
using EvraRen.Domain.DataTypes.Primitives;
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Geometry;


namespace EvraRen.Domain.FlcAnalysis.Repository
{
    public interface IReadOnlySectionParameters
    {
        int Count { get; }
        double SpacingMm { get; }
    }
    public interface IReadOnlyFlcStorage
    {
        int GeometryMm { get; }
        DoubleLine CrackLine { get; }
        IReadOnlyList<ISelectedPath> SelectedPaths { get; } //Lokace jednotlivych sekci
        /// <summary>
        /// Read by the same index as SelectedPaths, so both lists must line up item for item.
        /// </summary>
        IReadOnlyList<bool> PathFlags { get; }
    }
    public interface IFlcPathInfo : IPathInfo
    {
        DoubleLine CrackLine { get; set; }
    }
}
