/*
 * Bit flags for the vibrography context menu actions: markers, copying, saving the graph and
 * exporting data, each with its own bit and localization key.
 */
using System;

namespace EvraRen.UI.Controls {
    [Flags]
    internal enum VibrographyContextMenuActionType {
                                                               None                     = 0x00,
        [LocalizedDescription("showMarkers"           )] ShowMarkers              = 0x01,
        [LocalizedDescription("copyGraph"             )] CopyGraphToClipboard     = 0x02,
        [LocalizedDescription("saveGraphAs"           )] SaveGraphAs              = 0x04,
        [LocalizedDescription("exportData"            )] ExportData               = 0x08
    }
}
