namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Represents the allowed modes of changing a pair of numeric values
    /// </summary>
    public enum NumericPairUpDownMode
    {
        /// <summary>
        /// Increment and decrement the smaller value.
        /// If it becomes bigger than the other, increment/decrement the other.
        /// </summary>
        ModifySmaller,
        /// <summary>
        /// Increment and decrement the bigger value.
        /// If it becomes smaller than the other, increment/decrement the other.
        /// </summary>
        ModifyBigger,
        /// <summary>
        /// Increment and decrement both values at the same time. Keep the distance.
        /// </summary>
        ModifyBoth,
        /// <summary>
        /// Increment and decrement both values, each to the next odd number beyond it, so that an
        /// even value becomes odd (sizes of correlation templates).
        /// </summary>
        OddNumbers,
    }
}
