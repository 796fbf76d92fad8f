/*
 * Flag values for the 3D graph context menu combo boxes, rotation pivot and displayed value, each
 * with a localization key.
 */
using System;

namespace EvraRen.UI.Panels {
    [Flags]
    internal enum Graph3DContextMenuComboBoxType {
                                                               None                     = 0x0,
        [LocalizedDescription("viewRotationPivot"     )] ViewRotationPivot        = 0x1,
        [LocalizedDescription("displayedValue"        )] DisplayedValue           = 0x2
    }
}
