/*
 * Copy options for an inclusive range of frame indices, with batch ids preserved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.DataTypes.ProjectInfo
{
    public class ProjectInfoFromSelectedRange : CopyProjectInfo, ICopyProjectInfo
    {
        public ProjectInfoFromSelectedRange(string filePath, int rangeStart, int rangeEnd, bool copyImages, bool copyComputedData, bool copyNotes)
            : base(filePath, copyComputedData, copyNotes)
        {
            // Equal bounds are allowed and select a single frame; only a start past the end
            // throws.
            if (rangeStart > rangeEnd)
            {
                throw new ArgumentException("rangeStart must be smaller than rangeEnd");
            }

            // The count is end minus start plus one, so a range of 5 to 8 gives 5, 6, 7, 8.
            // Negative bounds are not rejected here.
            FrameIndices = Enumerable.Range(rangeStart, rangeEnd - rangeStart + 1).ToArray();
            CopyImages = copyImages;
        }

        public IList<int> FrameIndices { get; }

        public bool IsCalibrationProject => false;

        public bool PreserveBatchIds => true;
        public bool CopyImages { get; }
    }
}
