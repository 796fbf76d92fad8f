using System.Collections.Generic;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Holds a settable list of selected paths on a primitive.
    /// </summary>
    public interface IPathInfo
    {
        IList<ISelectedPath> SelectedPaths { get; set; }
    }
}
