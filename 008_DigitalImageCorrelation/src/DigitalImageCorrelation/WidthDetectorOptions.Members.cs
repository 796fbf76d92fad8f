namespace DigitalImageCorrelation
{
    public partial class WidthDetectorOptions
    {
        /// <summary>Size in pixels of the area searched around each edge point.</summary>
        public int PaeSize { get; set; } = 20;

        public WidthDetectionMethod Method { get; set; }
    }
}
