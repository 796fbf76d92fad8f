/*
 * Flag values for the amplitude axis scale, each non-zero member tagged with a localization key
 * for its display text.
 */
using System;

namespace EvraRen.UI.Controls {
    [Flags]
    internal enum AmplitudeAxisType {
                                                            None        = 0x0,
        [LocalizedDescription("linearAxis"         )] Linear      = 0x1,
        [LocalizedDescription("logarithmicAxis"    )] Logarithmic = 0x2,
        [LocalizedDescription("decibelsAmplitudeAxis" )] Decibels    = 0x4
    }
}
