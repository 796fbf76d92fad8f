namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Custom enum for Action Button Types
    /// </summary>
    public enum ActionButtonType
    {
        /// <summary>
        /// No button defined
        /// </summary>
        None,

        /// <summary>
        /// Accept button (Pressing Enter result)
        /// </summary>
        AcceptOnEnterDefault,

        /// <summary>
        /// Cancel button (Pressing Escape results)
        /// </summary>
        CancelOnEsc,
    }
}
