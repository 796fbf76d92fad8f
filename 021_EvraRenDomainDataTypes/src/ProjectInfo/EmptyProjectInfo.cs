/*
 * Copy options for a new empty project. Computed data and images are never copied and batch ids
 * are not kept; only the notes flag and the calibration flag vary.
 */
using System.Collections.Generic;

namespace EvraRen.Domain.DataTypes.ProjectInfo
{
    public class EmptyProjectInfo : CopyProjectInfo, ICopyProjectInfo
    {
        public EmptyProjectInfo(string filePath, bool isCalibrationProject, bool copyNotes)
            : base(filePath, false, copyNotes)
        {
            IsCalibrationProject = isCalibrationProject;
        }

        /// <summary>
        /// Returns null rather than an empty list.
        /// </summary>
        public IList<int> FrameIndices => null;

        public bool IsCalibrationProject { get; }
        
        public bool PreserveBatchIds => false;

        public bool CopyImages => false;
    }
}
