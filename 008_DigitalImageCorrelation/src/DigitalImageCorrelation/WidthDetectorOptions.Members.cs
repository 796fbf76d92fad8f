namespace DigitalImageCorrelation
{
    /// <summary>
    /// How the width detector finds the crack's sides: from the intensity edges across the crack or
    /// by correlating the two sides.
    /// </summary>
    public enum WidthDetectionMethod
    {
        Edge,
        Correlation,
    }

    public partial class WidthDetectorOptions
    {
        /// <summary>Size in pixels of the area searched on each side of the crack.</summary>
        public int PaeSize { get; set; } = 20;

        public WidthDetectionMethod Method { get; set; }
    }
}
