/*
 * Builds the right-click menu for the vibrography graph: a marker-display item, a separator, then
 * copy-to-clipboard and save-as items, each added from its VibrographyContextMenuActionType value.
 */
using JetBrains.Annotations;
using EvraRen.UI.Base.Controls.ContextMenus;
using EvraRen.UI.Controls;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Panels
{
    internal class VibrographySignalInfoContextMenu : AggregatedEnumMenuBase
    {
        public VibrographySignalInfoContextMenu()
            : base(false)
        {
            AddNewMenuItem(VibrographyContextMenuActionType.ShowMarkers);

            AddNewSeparator();

            AddNewMenuItem(VibrographyContextMenuActionType.CopyGraphToClipboard);
            AddNewMenuItem(VibrographyContextMenuActionType.SaveGraphAs);
        }
    }
}
