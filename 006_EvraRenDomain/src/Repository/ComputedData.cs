/*
 * Data-contract container for computed results: one list of scene results indexed by frame and,
 * for each camera, one list of image results indexed by frame, serialized under short names. For
 * one primitive type at a time, area data is also streamed to a separate binary file. Loading and
 * saving both walk the scene list first and then each camera list in array order, skipping null
 * entries. Because of this, a file reads back correctly only into the same arrangement of non-null
 * entries that wrote it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.Repository
{
    [DataContract(Name = "CD")]
    internal class ComputedData
    {
        [DataMember(Name = "SCD")]
        private readonly List<RealTrackedData> _sceneComputedData;

        [DataMember(Name = "CCD")]
        private readonly List<ImageTrackedData>[] _cameraComputedData;

        /// <summary>
        /// Each list gets dataLength null slots, and every camera gets its own list. For example,
        /// (2, 3) gives scene [null, null] and three separate camera lists [null, null].
        /// </summary>
        public ComputedData(int dataLength, int cameraCount)
        {
            _sceneComputedData = new RealTrackedData[dataLength].ToList();
            _cameraComputedData = Enumerable.Repeat(0, cameraCount)
                .Select(item => new ImageTrackedData[dataLength].ToList()).ToArray();
        }

        /// <summary>
        /// Keeps the given lists as references; it does not copy them.
        /// </summary>
        public ComputedData(List<RealTrackedData> sceneComputedData, List<ImageTrackedData>[] cameraComputeData)
        {
            _sceneComputedData = sceneComputedData;
            _cameraComputedData = cameraComputeData;
        }

        public List<RealTrackedData> SceneComputedData => _sceneComputedData;
        public List<ImageTrackedData>[] CameraComputedData => _cameraComputedData;

        public void LoadAreaData(string filePath, PrimitiveType type, bool loadedFromLegacyProject)
        {
            // When the file is absent, area data is left untouched rather than reset.
            if (!File.Exists(filePath))
                return;

            using (BinaryReader reader = new BinaryReader(new FileStream(filePath, FileMode.Open, FileAccess.Read)))
            {
                foreach (RealTrackedData dataItem in SceneComputedData.Where(item => item != null))
                    dataItem.LoadAreaData(type, reader, loadedFromLegacyProject);

                foreach (List<ImageTrackedData> camData in CameraComputedData)
                    foreach (ImageTrackedData dataItem in camData.Where(item => item != null))
                        dataItem.LoadAreaData(type, reader, loadedFromLegacyProject);
            }
        }

        public void SaveAreaData(string filePath, PrimitiveType type)
        {
            // FileMode.Create overwrites any existing file at this path.
            using (BinaryWriter writer = new BinaryWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write)))
            {
                foreach (RealTrackedData dataItem in SceneComputedData.Where(item => item != null))
                    dataItem.SaveAreaData(type, writer);

                foreach (List<ImageTrackedData> camData in CameraComputedData)
                    foreach (ImageTrackedData dataItem in camData.Where(item => item != null))
                        dataItem.SaveAreaData(type, writer);
            }
        }
    }
}
