namespace DigitalImageCorrelation.Calibrations
{
    /// <summary>
    /// What a camera calibration solves for besides the focal lengths and the poses.
    /// </summary>
    public class CalibrationParams
    {
        public CalibrationParams()
        {
            NumberOfCalibratedDistortions = 2;
        }

        /// <summary>Radial distortion coefficients computed, k1 first (0 to 3).</summary>
        public uint NumberOfCalibratedDistortions { get; set; }

        /// <summary>The principal point stays at the image centre.</summary>
        public bool FixPrincipalPoint { get; set; }
    }
}
