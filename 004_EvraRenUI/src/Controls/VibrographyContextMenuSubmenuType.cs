/*
 * Flag values for the vibrography context menu submenus, one per axis kind: amplitude, phase and
 * frequency, each with a localization key.
 */
using System;

namespace EvraRen.UI.Controls {
    [Flags]
    internal enum VibrographyContextMenuSubmenuType {
                                                             None                     = 0x0,
        [LocalizedDescription("amplitudeAxis"        )] AmplitudeAxis            = 0x1,
        [LocalizedDescription("phaseAxis"        )] PhaseAxis            = 0x2,
        [LocalizedDescription("frequencyAxis"        )] FrequencyAxis            = 0x4
    }
}
