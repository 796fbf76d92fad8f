/*
 * Bit flags for the Campbell panel context menu, copying or saving the graph, each with a
 * localization key.
 */
using System;

namespace EvraRen.UI.Panels {
    [Flags]
    internal enum CampbellContextMenuActionType {
                                                               None                    = 0x00,
        [LocalizedDescription("copyGraph"             )] CopyGraphToClipboard    = 0x01,
        [LocalizedDescription("saveGraphAs"           )] SaveGraphAs             = 0x02,
    }
}
