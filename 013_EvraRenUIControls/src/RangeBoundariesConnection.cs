namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Represents the allowed types of range boundaries
    /// </summary>
    public enum RangeBoundariesConnection
    {
        /// <summary>
        /// Inner: the second value should be greater than the first value
        /// </summary>
        Inner,

        /// <summary>
        /// Outer: the second value should be smaller than the first value
        /// </summary>
        Outer,
    }
}
