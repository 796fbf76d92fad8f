/*
 * Describes how a scene's cameras are split into calibration groups. It also builds window titles
 * and per-frame file descriptions for each scene layout. Create picks a subclass from the scene
 * type. Each subclass fixes CameraCountPerCalibration, and the shared base methods derive
 * everything else from that count and the total camera count given at construction: the
 * calibration count, the calibration type, the camera indices of one calibration, and how filename
 * and mask arrays are chunked. Only GetFrameDescription and WindowDescription differ per layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvraRen.Domain.Calibrations;
using EvraRen.Domain.DataTypes;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Windows.Views;

namespace EvraRen.Presenter.Windows;

internal abstract class CalibrationStructureInfo
{
    /// <summary>
    /// Each supported scene type maps to exactly one subclass; any other enum value throws
    /// NotSupportedException rather than returning null.
    /// </summary>
    public static CalibrationStructureInfo Create(SceneGroupConfigType sceneType, int totalCameraCount)
    {
        switch (sceneType)
        {
            case SceneGroupConfigType.Mono:
                return new MonoCalibrationStructureInfo(totalCameraCount);
            case SceneGroupConfigType.StitchedMono:
                return new StitchedMonoCalibrationStructureInfo(totalCameraCount);
            case SceneGroupConfigType.Stereo:
                return new StereoCalibrationStructureInfo(totalCameraCount);
            case SceneGroupConfigType.StitchedStereo:
                return new StitchedStereoCalibrationStructureInfo(totalCameraCount);
            default:
                throw new NotSupportedException("Unsupported scene type.");
        }
    }



    /// <summary>
    /// Zero or negative counts are rejected here so that the count-based arithmetic in the base
    /// class never works with a non-positive total.
    /// </summary>
    protected CalibrationStructureInfo(int totalCameraCount)
    {
        if (totalCameraCount <= 0)
            throw new ArgumentException("Invalid number of cameras.");

        TotalCameraCount = totalCameraCount;
    }



    public abstract int CameraCountPerCalibration
    {
        get;
    }



    /// <summary>
    /// Integer division: five cameras in a stereo layout give 5 / 2 = 2 calibrations, and the fifth
    /// camera belongs to no group. Stitched stereo uses the whole total per calibration, so it
    /// always yields 1.
    /// </summary>
    public int CalibrationCount => TotalCameraCount / CameraCountPerCalibration;
    /// <summary>
    /// Chosen purely from the per-calibration camera count, not from the scene type: 1 gives Mono,
    /// 2 gives Stereo, and 3 or more gives StereoStitched; the throwing branch covers zero or
    /// negative counts.
    /// </summary>
    public CalibrationType GetCalibrationType =>
        CameraCountPerCalibration switch
        {
            1 => CalibrationType.Mono,
            2 => CalibrationType.Stereo,
            > 2 => CalibrationType.StereoStitched,
            _ => throw new ArgumentException(string.Format("Invalid number of cameras per calibration: {0}",
                CameraCountPerCalibration)),
        };

    public string GetWindowTitle(int sceneIndex)
    {
        return string.Format("{0}: {1} {2}", PresenterStrings.cameraCalibrationTitle, WindowDescription, sceneIndex);
    }



    public string GetWindowTitle(int sceneIndex, string calibrationFileName)
    {
        return string.Format("{0}: {1} {2} ({3})", PresenterStrings.cameraCalibrationTitle, WindowDescription, sceneIndex, calibrationFileName);
    }



    /// <summary>
    /// Cameras of one calibration are consecutive: in a stereo layout with 4 cameras, calibration
    /// index 1 gives Range(1 * 2, 2) = [2, 3]. An index outside 0 to CalibrationCount - 1 throws.
    /// </summary>
    public int[] GetCameraFrameIndices(int currentCalibrationIndex)
    {
        if ((currentCalibrationIndex < 0) || (currentCalibrationIndex >= CalibrationCount))
            throw new ArgumentException("Calibration index is invalid.");

        return Enumerable
            .Range(currentCalibrationIndex * CameraCountPerCalibration, CameraCountPerCalibration).ToArray();
    }



    public abstract CalibrationFrameDescriptionInfo GetFrameDescription(int frameId, int cameraIndex, ISceneFilePaths filePaths);


    /// <summary>
    /// Shared by GetGroupedFilenames; a length that is not a whole multiple of the group size, such
    /// as 5 names for stereo, throws ArgumentException.
    /// </summary>
    public void CheckFilenamesForGrouping(string[] filenames)
    {
        if (filenames == null)
            throw new ArgumentNullException();

        if (((filenames.Length) % (CameraCountPerCalibration)) != 0)
            throw new ArgumentException("Number of filename items must be divisible by the number of cameras per calibration.");
    }



    /// <summary>
    /// This is an iterator, so the check and any exception happen on the first MoveNext, not when
    /// the method is called. Six stereo filenames yield {0,1}, {2,3}, {4,5}.
    /// </summary>
    public IEnumerable<string[]> GetGroupedFilenames(string[] filenames)
    {
        CheckFilenamesForGrouping(filenames);

        for (int i = 0; i < filenames.Length; i += CameraCountPerCalibration)
            yield return Enumerable.Range(i, CameraCountPerCalibration).Select(index => filenames[index]).ToArray();
    }



    /// <summary>
    /// Keeps the first entry of each group: a 6-item stereo mask keeps indices 0, 2 and 4, giving 3
    /// items, one per calibration.
    /// </summary>
    public bool[] GetFilteredFrameMask(bool[] mask)
    {
        if (mask == null)
            throw new ArgumentNullException();

        if (((mask.Length) % (CameraCountPerCalibration)) != 0)
            throw new ArgumentException("Number of mask items must be divisible by the number of cameras per calibration.");

        // We do nothing by now, just return every CameraCountPerCalibration-th item;
        return mask.Where((item, i) => (i % CameraCountPerCalibration) == 0).ToArray();
    }



    protected int TotalCameraCount
    {
        get;
    }

    protected abstract string WindowDescription
    {
        get;
    }
}



internal class MonoCalibrationStructureInfo : CalibrationStructureInfo
{
    public MonoCalibrationStructureInfo(int totalCameraCount)
        : base(totalCameraCount)
    {
    }


    public override int CameraCountPerCalibration => 1;

    protected override string WindowDescription => PresenterStrings.monoCameraStr;

    /// <summary>
    /// The camera index is ignored; a mono scene has one camera, so only the frame id selects the
    /// file.
    /// </summary>
    public override CalibrationFrameDescriptionInfo GetFrameDescription(int frameId, int cameraIndex,
        ISceneFilePaths filePaths)
    {
        return new CalibrationFrameDescriptionInfo(frameId) { FilePath = filePaths.GetMonoCalibrationFrameFilePath(frameId) };
    }
}



internal class StitchedMonoCalibrationStructureInfo : CalibrationStructureInfo
{
    public StitchedMonoCalibrationStructureInfo(int totalCameraCount)
        : base(totalCameraCount)
    {
    }


    public override int CameraCountPerCalibration => 1;

    protected override string WindowDescription => PresenterStrings.monoStitchingStr;

    /// <summary>
    /// Unlike plain mono, the camera index is passed on so each stitched camera gets its own file
    /// for the same frame id.
    /// </summary>
    public override CalibrationFrameDescriptionInfo GetFrameDescription(int frameId, int cameraIndex,
        ISceneFilePaths filePaths)
    {
        return new CalibrationFrameDescriptionInfo(frameId)
            { FilePath = filePaths.GetMonoCalibrationFrameFilePath(cameraIndex, frameId) };
    }
}



internal class StereoCalibrationStructureInfo : CalibrationStructureInfo
{
    public StereoCalibrationStructureInfo(int totalCameraCount)
        : base(totalCameraCount)
    {
    }


    public override int CameraCountPerCalibration => 2;

    protected override string WindowDescription => PresenterStrings.stereoPairStr;

    /// <summary>
    /// Camera index 0 maps to the left frame and 'L'; every other index, including values above 1,
    /// maps to right and 'R'.
    /// </summary>
    public override CalibrationFrameDescriptionInfo GetFrameDescription(int frameId, int cameraIndex,
        ISceneFilePaths filePaths)
    {
        return new CalibrationFrameDescriptionInfo(frameId)
        {
            Description = cameraIndex == 0 ? "LeftFrame" : "RightFrame",
            FilePath = filePaths.GetStereoCalibrationFrameFilePath(frameId, cameraIndex == 0 ? 'L' : 'R')
        };
    }
}



internal class StitchedStereoCalibrationStructureInfo : CalibrationStructureInfo
{
    public StitchedStereoCalibrationStructureInfo(int totalCameraCount)
        : base(totalCameraCount)
    {
    }


    /// <summary>
    /// Every camera in the scene forms one group, so CalibrationCount is 1 and
    /// GetCameraFrameIndices(0) returns all camera indices.
    /// </summary>
    public override int CameraCountPerCalibration => TotalCameraCount;

    protected override string WindowDescription => PresenterStrings.stereoStitchingStr;

    public override CalibrationFrameDescriptionInfo GetFrameDescription(int frameId, int cameraIndex,
        ISceneFilePaths filePaths)
    {
        return new CalibrationFrameDescriptionInfo(frameId)
        {
            Description = string.Format("Camera{0}", cameraIndex),
            FilePath = filePaths.GetStitchedStereoCalibrationFrameFilePath(cameraIndex, frameId)
        };
    }
}
