namespace EvraRen.UI.Controls
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Contract for a progress dialog shown modally while work runs elsewhere; callers own it and
    /// must dispose it.
    /// </summary>
    public interface IBackgroundModalDialog : IDisposable
    {
        bool Modal { get; }
        string Title { get; set; }
        /// <summary>
        /// Progress as a percentage of the work done.
        /// </summary>
        int Percentage { get; set; }
        DialogResult DialogResult { get; set; }

        // Implements IDisposable
        // Implementation of "ShowDialog" Method to display the Dialog modal
        DialogResult ShowDialog();

        // Implementation of "BringToFront" Method 
        void BringToFront();
    }
}
