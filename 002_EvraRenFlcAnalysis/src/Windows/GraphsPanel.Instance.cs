/*
 * Flag set of graph context-menu actions, combinable by bitwise OR, each with a localized
 * description key.
 */
using EvraRen.Utilities;
using System;

namespace EvraRen.FlcAnalysis.Windows
{
    [Flags]
    internal enum GraphsPanelContextMenuActionType
    {
        None = 0,

        [LocalizedDescription("copyGraph")]
        CopyGraphToClipboard = 1,

        [LocalizedDescription("saveGraphAs")]
        SaveGraphAs = 1 << 1,
    }
}
