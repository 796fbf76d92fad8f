namespace EvraRen.Domain.Computation.Trackers
{
    /// <summary>
    /// The trackers that follow a probe from frame to frame.
    /// </summary>
    public enum TrackerType
    {
        Tensile,

        Width,
    }
}
