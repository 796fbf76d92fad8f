namespace EvraRen.UI.Controls {
    /// <summary>
    /// Vibrography graph kinds with explicit sequential values 0 to 3, not flags; each carries a
    /// localization key for its title.
    /// </summary>
    public enum VibrographyGraphType {
        [LocalizedDescription("amplitudeGraphTitle")] AmplitudeValues = 0,
        [LocalizedDescription("phaseGraphTitle")] PhaseValues     = 1,
        [LocalizedDescription("powerGraphTitle" )] PowerValues     = 2,
        [LocalizedDescription("energyGraphTitle")] EnergyValues    = 3,
    }
}
