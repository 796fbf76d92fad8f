namespace DigitalImageCorrelation.Calibrations
{
    /// <summary>
    /// What a camera calibration estimates besides the camera's pose and focal length.
    /// </summary>
    public class CalibrationParams
    {
        /// <summary>Number of radial distortion coefficients estimated (1 to 3).</summary>
        public uint NumberOfCalibratedDistortions { get; set; } = 2;

        /// <summary>The principal point stays at the image centre.</summary>
        public bool FixPrincipalPoint { get; set; }
    }
}
