namespace EvraRen.Domain.Cameras {
	/// <summary>
	/// Identifies which live camera property changed when the property-changed event is raised.
	/// </summary>
	public enum LiveCameraPropertyName {
		/// <summary>
		/// If ShutterMs is zero all bets are off
		/// </summary>
		ShutterMs,
		/// <summary>
		/// If Gain is zero all bets are off
		/// </summary>
		GainIso,
		/// <summary>
		/// If Framerate is zero all bets are off
		/// </summary>
		Fps,
		HighSnr,
		Aoi,
	}
}
