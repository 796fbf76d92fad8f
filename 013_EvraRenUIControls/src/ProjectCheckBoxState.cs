namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Custom enumeration to drive checkbox states *Checked* and *Unchecked*
    /// </summary>
    public enum ProjectCheckBoxState
    {
        /// <summary>
        /// Checked
        /// </summary>
        Checked,
        /// <summary>
        /// Unchecked
        /// </summary>
        Unchecked,
    }
}
