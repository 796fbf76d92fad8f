/*
 * Copy options that keep every nth frame of a sequence of a given length, starting at frame 0.
 * They can also copy images, computed data and notes.
 */
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.DataTypes.ProjectInfo
{
    public class ProjectInfoFromEveryNthFrame : CopyProjectInfo, ICopyProjectInfo
    {
        public ProjectInfoFromEveryNthFrame(string filePath, int nValue, int totalCount, bool copyImages, bool copyComputedData, bool copyNotes)
            : base(filePath, copyComputedData, copyNotes)
        {
            CopyImages = copyImages;
            // The count is totalCount divided by nValue, rounded up. With totalCount 10 and nValue
            // 3 that is (10+2)/3 = 4 indices: 0, 3, 6, 9. A totalCount of 0 gives none, and an
            // nValue of 0 throws DivideByZeroException.
            FrameIndices = Enumerable.Range(0, ((totalCount + nValue - 1)/ nValue)).Select(id => id*nValue).ToArray();
        }

        public IList<int> FrameIndices { get; }

        public bool IsCalibrationProject => false;

        public bool PreserveBatchIds => false;
        public bool CopyImages { get; }
    }
}
