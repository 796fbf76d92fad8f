/*
 * Flag values for the frequency axis scale, linear hertz or octaves, each tagged with a
 * localization key.
 */
using System;

namespace EvraRen.UI.Controls {
    [Flags]
    internal enum FrequencyAxisType {
                                                                    None         = 0x0,
        [LocalizedDescription("linearAxis"                 )] LinearHertz  = 0x1,
        [LocalizedDescription("octavesFrequencyAxis"       )] Octaves      = 0x2
    }
}
