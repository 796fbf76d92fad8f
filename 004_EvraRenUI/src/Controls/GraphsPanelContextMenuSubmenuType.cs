/*
 * Flag values for the two submenus of the graphs panel context menu, graph type and annotations,
 * each with a localization key.
 */
using System;

namespace EvraRen.UI.Controls {
    [Flags]
    internal enum GraphsPanelContextMenuSubmenuType {
                                                             None             = 0x0,
        [LocalizedDescription("contextMenuGraphType"        )] GraphType        = 0x1,
        [LocalizedDescription("contextMenuGraphAnnotations" )] GraphAnnotations = 0x2
    }
}
