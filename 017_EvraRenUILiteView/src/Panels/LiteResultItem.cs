using EvraRen.UI.Controls;

namespace EvraRen.UI.LiteView.Panels
{
    /// <summary>
    /// One value of the results display: the result item of the main program's display, set by
    /// the calls that LiteResultsDisplay makes.
    /// </summary>
    internal class LiteResultItem : ScrollableResultItem
    {
        public void SetTitle(string title)
        {
            Title = OriginalName = title;
        }

        /// <summary>
        /// Names the I/O services that send the value out; LiteView has no visual alarms.
        /// </summary>
        public void SetTooltip(string[] serviceNames)
        {
            SetSettingsTooltip(serviceNames, new string[0]);
        }
    }
}
