/*
 * Holds the settable graph data type chosen for shown vectors.
 */
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    public interface IVectorSelectionInfo
    {
        GraphDataValueType ShownVectorType { get; set; }
    }
}
