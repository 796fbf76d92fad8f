/*
 * Flag values for the phase axis unit, radians divided by pi or degrees, each with a localization
 * key.
 */
using System;

namespace EvraRen.UI.Controls {
    [Flags]
    internal enum PhaseAxisType {
                                                          None        = 0x0,
        [LocalizedDescription("radiansSlashPiAmplitudeAxis")] RadiansSlashPi = 0x1,
        [LocalizedDescription("degreesAmplitudeAxis")] Degrees = 0x2
    }
}
