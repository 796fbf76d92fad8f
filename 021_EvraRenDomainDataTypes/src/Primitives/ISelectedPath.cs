using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A named path made of selected points, whose positions are worked out against a grid.
    /// Code Contracts binds this abstract class to the interface, so conditions declared in it
    /// apply to every implementation.
    /// </summary>
    [ContractClass(typeof(SelectedPathContract))]
    public interface ISelectedPath
    {
        string Name { get; }
        IList<ISelectedPoint> Points { get; }

        List<double?> GetPathPointsPositions(IGridData gridData);
    }

    /// <summary>
    /// Never instantiated; its members only host contract declarations, so the bodies throw.
    /// </summary>
    [ContractClassFor(typeof(ISelectedPath))]
    abstract class SelectedPathContract : ISelectedPath
    {
        #region Implementation of ISelectedPath

        public string Name { get { throw new NotImplementedException(); } }

        [Pure]
        public IList<ISelectedPoint> Points { get { throw new NotImplementedException(); } }

        [ContractInvariantMethod]
        private void ObjectInvariant()
        {

        }

        public List<double?> GetPathPointsPositions(IGridData gridData) { throw new NotImplementedException(); }

        #endregion
    }
}
