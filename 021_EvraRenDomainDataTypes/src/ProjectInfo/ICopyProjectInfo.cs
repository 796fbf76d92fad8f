/*
 * Read-only options for copying a project: project file path, chosen frame indices, and switches
 * for calibration, batch ids, images, computed data and notes.
 */
using System.Collections.Generic;

namespace EvraRen.Domain.DataTypes.ProjectInfo
{
    /// <summary>
    /// Information about copying a project.
    /// </summary>
    public interface ICopyProjectInfo
    {
        string ProjectFilePath { get; }
        IList<int> FrameIndices { get; }
        bool IsCalibrationProject { get; }
        bool PreserveBatchIds { get; }
        bool CopyImages { get; }
        bool CopyComputedData { get; }
        bool CopyNotes { get; }
    }
}
