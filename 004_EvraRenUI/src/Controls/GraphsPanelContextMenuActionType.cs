/*
 * Bit flags for the graphs panel context menu actions, from marker display and copying or saving
 * the graph to series, configurator and axis-range dialogs; each uses its own bit, and each
 * non-zero member carries a localization key.
 */
using System;

namespace EvraRen.UI.Controls {
    [Flags]
    internal enum GraphsPanelContextMenuActionType {
                                                               None                    = 0x00,
        [LocalizedDescription("showMarkers"           )] ShowMarkers             = 0x01,
        [LocalizedDescription("copyGraph"             )] CopyGraphToClipboard    = 0x02,
        [LocalizedDescription("saveGraphAs"           )] SaveGraphAs             = 0x04,
        [LocalizedDescription("configureCustomSeries" )] ConfigureCustomSeries   = 0x08,
        [LocalizedDescription("graphConfigurator"     )] GraphConfigurator       = 0x10,
        [LocalizedDescription("adjustAxesRanges"      )] AdjustAxisRanges        = 0x20
    }
}
