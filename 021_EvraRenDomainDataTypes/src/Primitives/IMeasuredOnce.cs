namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Exposes one read-only table of averages for a primitive measured once.
    /// </summary>
    public interface IMeasuredOnce
    {
        TableOfAverages Averages { get; }
    }
}
