/*
 * Copy options that keep the first nValue frames of each batch and preserve batch ids.
 * batchIndices holds the batch id of each frame, in frame order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.DataTypes.ProjectInfo
{
    public class ProjectInfoFromFirstNOfBatch : CopyProjectInfo, ICopyProjectInfo
    {
        public ProjectInfoFromFirstNOfBatch(string filePath, int nValue, IReadOnlyList<int> batchIndices, bool copyImages, bool copyComputedData, bool copyNotes)
            : base(filePath, copyComputedData, copyNotes)
        {
            if (batchIndices == null)
            {
                throw new ArgumentNullException(nameof(batchIndices));
            }

            CopyImages = copyImages;
            // A frame is kept if it is one of the first nValue frames, or if the frame nValue
            // positions earlier has a different batch id. For ids [1,1,1,2,2] and nValue 2 this
            // keeps frames 0, 1, 3 and 4. This equals "first n per batch" only when each batch's
            // frames are contiguous. An nValue of 0 keeps nothing.
            FrameIndices = Enumerable.Range(0, batchIndices.Count).Where(id => ((id - nValue) < 0) || (batchIndices[id] != batchIndices[id - nValue])).ToArray();
        }

        public IList<int> FrameIndices { get; }

        public bool IsCalibrationProject => false;

        public bool PreserveBatchIds => true;
        public bool CopyImages { get; }
    }
}
