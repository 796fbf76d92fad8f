using System;
using System.Linq;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;

namespace EvraRen.Domain.Workflow.Processing;

/// <summary>
///     Repository which to find the indices of the project's frame that should be computed for recomputation.
/// </summary>
internal class RecomputationFramesProvider : BackgroundRunner, IFramesProvider
{
    private readonly ProjectStorage _projectStorage;

    /// <summary>
    ///     Initializes a new instance of the <see cref="RecomputationFramesProvider" /> class.
    /// </summary>
    public RecomputationFramesProvider(ProjectStorage projectStorage) : base("RecomputationFramesProvider", true)
    {
        _projectStorage = projectStorage;
    }

    /// <inheritdoc />
    public event EventHandler<FramesAddedEventArgs> FramesAdded;

    /// <summary>
    ///     Starts the retrieval of all the frames between the start and end frame indices of the project.
    /// </summary>
    public void RequestStart()
    {
        StartAsync();
    }

    /// <summary>
    ///     Stops the process of retrieval.
    /// </summary>
    public void RequestStop()
    {
        InterruptJob(false);
    }

    /// <inheritdoc />
    protected override void DoRunnerJob()
    {
        var frameIndices = GetFrameIndices(out var reversed);
        // An interrupt stops between frames; the current frame is completed first.
        for (var i = 0; i < frameIndices.Length && InterruptRequested == false; i++)
        {
            var batchFinished = i == frameIndices.Length - 1 || GetBatchFinishedFlag(frameIndices[i], reversed);

            FramesAdded?.Invoke(this,
                new FramesAddedEventArgs(frameIndices[i], batchFinished, false));
            // Progress is a percentage after each frame: with 4 frames it reports 25, 50, 75, 100.
            ReportIdentifiedProgress((double)((i + 1) * 100) / frameIndices.Length);
        }
    }

    /// <summary>
    ///     Returns the frame indices of frames between the ones of the project.
    /// </summary>
    /// <param name="reversed">Value indicating whether the array is reversed in time (i.e. negative time).</param>
    private int[] GetFrameIndices(out bool reversed)
    {
        var start = _projectStorage.ReferenceFrameIndexOrNegative;
        var end = _projectStorage.EndFrameIndexOrNegative;
        // If the reference index is after the end index, they are swapped and frames are processed
        // in reverse, e.g. reference 9 and end 5 gives 9, 8, 7, 6, 5.
        reversed = CommonUtilities.SwapIfGreater(ref start, ref end);
        var values = Enumerable.Range(start, end - start + 1);
        if (reversed == false)
        {
            return values.ToArray();
        }

        return values.Reverse().ToArray();
    }

    /// <summary>
    ///     Gets a value indicating whether the specified frame index corresponds to the end of a group of framesh (batch).
    /// </summary>
    private bool GetBatchFinishedFlag(int frameIndex, bool reversed)
    {
        // If the next index has a different batch id, this frame finishes a batch
        var frameStorage = _projectStorage.FrameStorage;
        var currentMeasuredData = frameStorage.GetMeasuredData(frameIndex);
        var nextIndex = reversed ? frameIndex - 1 : frameIndex + 1;
        var nextMeasuredData = nextIndex >= 0 && nextIndex < frameStorage.Count
            ? frameStorage.GetMeasuredData(nextIndex)
            : null;
        // The last frame in processing order, or any frame followed by one with a different batch
        // id, ends a batch.
        return nextMeasuredData == null || nextMeasuredData.BatchId != currentMeasuredData.BatchId;
    }
}
