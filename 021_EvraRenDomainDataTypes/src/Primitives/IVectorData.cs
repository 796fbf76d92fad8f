namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Data associated with a trajectory.
    /// </summary>
    public interface IVectorData
    {
        /// <summary>
        /// The vectors of the trajectory, kept as a table.
        /// </summary>
        TableOfVectors Vectors { get; }
    }
}
