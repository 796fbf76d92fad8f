/*
 * Builds the vibrography graph menu once, in its constructor. It adds three submenus for the
 * amplitude, phase and frequency axes, fills each with the values of its enum and checks the
 * caller's default item. A separator and the action items follow, and export of data starts
 * disabled.
 */
using EvraRen.UI.Base.Controls.ContextMenus;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Context menu with options for the vibrography graphs
    /// </summary>
    internal class VibrographyContextMenu : AggregatedEnumMenuBase
    {
        public VibrographyContextMenu(AmplitudeAxisType defaultAmplitudeAxisType,
                                      PhaseAxisType defaultPhaseAxisType,
                                      FrequencyAxisType defaultFrequencyAxisType)
            : base(false, null)
        {
            // Each submenu is built in three steps: add the submenu entry, fill its DropDownItems
            // from the enum, then mark the given default as checked.
            var amplitudeMenu = AddNewMenuItem(VibrographyContextMenuSubmenuType.AmplitudeAxis);
            AddNewMenuItems<AmplitudeAxisType>(amplitudeMenu.DropDownItems);
            GetMenuItemOrNull(defaultAmplitudeAxisType).Checked = true;

            var phaseMenu = AddNewMenuItem(VibrographyContextMenuSubmenuType.PhaseAxis);
            AddNewMenuItems<PhaseAxisType>(phaseMenu.DropDownItems);
            GetMenuItemOrNull(defaultPhaseAxisType).Checked = true;

            var frequencyMenu = AddNewMenuItem(VibrographyContextMenuSubmenuType.FrequencyAxis);
            AddNewMenuItems<FrequencyAxisType>(frequencyMenu.DropDownItems);
            GetMenuItemOrNull(defaultFrequencyAxisType).Checked = true;

            AddNewSeparator();

            AddNewMenuItems<VibrographyContextMenuActionType>();
            GetMenuItemOrNull(VibrographyContextMenuActionType.ExportData).Enabled = false;
        }
    }
}
