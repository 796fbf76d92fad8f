namespace EvraRen.Presenter.Windows
{
    /// <summary>
    /// Pairs a point of the source cloud with the point of the target cloud that matches it, both
    /// given by their index in their cloud.
    /// </summary>
    public struct Correspondence
    {
        public Correspondence(int sourceIndex, int targetIndex)
        {
            SourceIndex = sourceIndex;
            TargetIndex = targetIndex;
        }

        public int SourceIndex { get; set; }

        public int TargetIndex { get; set; }
    }
}
