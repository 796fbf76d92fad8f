/*
 * Settings for manual movement: a slow and a fast travel speed in mm per minute and a slow and a
 * fast mouse step in mm.
 */
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    public class ManualControlParameters : MemberwiseEqualityAndClonableObject
    {
        [LocalizedDisplayName("movementSpeedSlowMmPerMin")]
        [LocalizedDescription("movementSpeedSlowMmPerMinDesc")]
        public double MovementSpeedSlowMmPerMin { get; set; }

        [LocalizedDisplayName("movementSpeedFastMmPerMin")]
        [LocalizedDescription("movementSpeedFastMmPerMinDesc")]
        public double MovementSpeedFastMmPerMin { get; set; }

        [LocalizedDisplayName("mouseStepSlowMm")]
        [LocalizedDescription("mouseStepSlowMmDesc")]
        public double MouseStepSlowMm { get; set; }

        [LocalizedDisplayName("mouseStepFastMm")]
        [LocalizedDescription("mouseStepFastMmDesc")]
        public double MouseStepFastMm { get; set; }

        public ManualControlParameters()
        {
            // Defaults: the fast speed is twice the slow one (60 vs 120 mm/min), and the mouse
            // steps are 3 and 5 mm.
            MovementSpeedSlowMmPerMin = 60.0;
            MovementSpeedFastMmPerMin = 120.0;
            MouseStepSlowMm = 3.0;
            MouseStepFastMm = 5.0;
        }
    }
}
