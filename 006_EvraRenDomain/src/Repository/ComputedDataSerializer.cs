/*
 * Reads and writes ComputedData in the two layouts that ISceneFilePaths locates. One layout is a
 * single file for all frames. The other is a scene-data directory with one file per frame index.
 * Each layout also has one area file per reference area. Saving the split layout wraps each frame
 * in a ComputedData whose lists hold one element, and loading copies element 0 of each such file
 * back into slot i of a full-length container. The load methods return null when their file or
 * directory is missing, and CleanComputedData deletes both layouts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository
{
    internal class ComputedDataSerializer
    {
        private readonly ISceneFilePaths _filePaths;

        public ComputedDataSerializer(ISceneFilePaths filePaths)
        {
            _filePaths = filePaths;
        }

        public ComputedData LoadComputedDataFileIfAble(ReferencePolygonalArea[] referenceAreas)
        {
            string mainPath = _filePaths.GetComputedDataSingleFilePath();
            if (!File.Exists(mainPath))
                return null;

            // Area files are matched to reference areas by name, and each area's type and legacy
            // flag drive the binary read.
            ComputedData result = ObjectSerializer<ComputedData>.DeserializeFromFile(mainPath, true);
            foreach (ReferencePolygonalArea refArea in referenceAreas)
            {
                string areaPath = _filePaths.GetComputedAreaSingleFilePath(refArea.Name);
                result.LoadAreaData(areaPath, refArea.Type, refArea.LoadedFromLegacyProject);
            }

            return result;
        }

        public ComputedData LoadComputedDataSubdirectoryIfAble(int dataLength, int cameraCount, ReferencePolygonalArea[] referenceAreas)
        {
            // Only the directory's existence is checked. Frames without a file keep null slots;
            // for example, with dataLength 4 and files for 0 and 2, slots 1 and 3 stay null.
            if (!Directory.Exists(_filePaths.GetSceneDataDirPath()))
                return null;

            ComputedData result = new ComputedData(dataLength, cameraCount);
            for (int i = 0; i < dataLength; i++)
            {
                string singlePath = _filePaths.GetComputedDataSplitFilePath(i);
                if (File.Exists(singlePath))
                {
                    ComputedData singleComputedData = ObjectSerializer<ComputedData>.DeserializeFromFile(singlePath, true);
                    foreach (ReferencePolygonalArea refArea in referenceAreas)
                    {
                        string areaPath = _filePaths.GetComputedAreaSplitFilePath(i, refArea.Name);
                        singleComputedData.LoadAreaData(areaPath, refArea.Type, refArea.LoadedFromLegacyProject);
                    }

                    // Reads element 0 of each list, matching the one-element lists that
                    // SaveComputedDataSubdirectory writes. The loop runs over this container's
                    // camera count, so each split file needs at least that many camera lists.
                    result.SceneComputedData[i] = singleComputedData.SceneComputedData[0];
                    for (int j = 0; j < result.CameraComputedData.Length; j++)
                        result.CameraComputedData[j][i] = singleComputedData.CameraComputedData[j][0];
                }
            }

            return result;
        }

        /// <summary>
        /// Directory.Delete with recursion removes the folder together with any files that remain.
        /// </summary>
        public void CleanComputedData(bool keepSceneDataDirectory)
        {
            string computedDataFile = _filePaths.GetComputedDataSingleFilePath();
            if (File.Exists(computedDataFile))
                File.Delete(computedDataFile);

            string sceneDataDir = _filePaths.GetSceneDataDirPath();
            if (!Directory.Exists(sceneDataDir))
                return;

            // Keeping the directory empties it in place; otherwise the directory itself is
            // removed.
            if (keepSceneDataDirectory)
                FileManager.DeleteFolderContent(sceneDataDir);
            else
                Directory.Delete(sceneDataDir, true);
        }

        public void SaveComputedDataFile(List<RealTrackedData> sceneComputedData, List<ImageTrackedData>[] cameraComputedData, ReferencePolygonalArea[] referenceAreas)
        {
            // Nothing is written when every scene entry is null, or when the list is empty because
            // All is true on an empty sequence. Any existing single file is left as it is.
            if (sceneComputedData.All(item => item == null))
                return;

            string filePath = _filePaths.GetComputedDataSingleFilePath();
            // The caller's lists are wrapped without copying and serialized as they are.
            ComputedData result = new ComputedData(sceneComputedData, cameraComputedData);
            ObjectSerializer<ComputedData>.Serialize(filePath, result, true);

            foreach (ReferencePolygonalArea refArea in referenceAreas)
            {
                string areaPath = _filePaths.GetComputedAreaSingleFilePath(refArea.Name);
                result.SaveAreaData(areaPath, refArea.Type);
            }
        }

        public void SaveComputedDataSubdirectory(List<RealTrackedData> sceneComputedData, List<ImageTrackedData>[] cameraComputedData, ReferencePolygonalArea[] referenceAreas)
        {
            // A frame is skipped when its scene entry is null, even if cameras have data for it.
            // Every camera list must be at least as long as the scene list, because item[i] is
            // read for each saved frame.
            for (int i = 0; i < sceneComputedData.Count; i++)
            {
                RealTrackedData sceneData = sceneComputedData[i];
                if (sceneData != null)
                {
                    string filePath = _filePaths.GetComputedDataSplitFilePath(i);
                    ComputedData result = new ComputedData(new List<RealTrackedData> { sceneData },
                        cameraComputedData.Select(item => new List<ImageTrackedData> { item[i] }).ToArray());
                    ObjectSerializer<ComputedData>.Serialize(filePath, result, true);

                    foreach (ReferencePolygonalArea refArea in referenceAreas)
                    {
                        string areaPath = _filePaths.GetComputedAreaSplitFilePath(i, refArea.Name);
                        result.SaveAreaData(areaPath, refArea.Type);
                    }
                }
            }
        }
    }
}
