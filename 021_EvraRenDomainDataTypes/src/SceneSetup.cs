namespace EvraRen.Domain.DataTypes
{
    using System;
    using System.Linq;
    using EvraRen.Domain.Cameras.CameraTypes;

    /// <summary>
    /// Represents scene machine groups setup.
    /// </summary>
    /// <remarks>
    /// Scene machine devices (cameras) are grouped into <see cref="SceneGroupConfig"/> based on image processing
    /// algorithms e.g. photogrammetry. Each scene machine group was selected by user and has its own type that defines
    /// configurations of device used in the group.
    /// The arrangement of cameras in each group is not restricted as base on type, e.g. mono group has one camera.
    /// <para>
    /// The setup also has information about id mapping. Mapping is
    /// arrangement that couples unique camera id with index of it in cameras in the group. E.g. scene machine group
    /// 1 has cameras with ids: 1, 2, scene machine group 2 has cameras with ids: 1, 3. There should be three computed
    /// results as algorithms gives results for camera not for scene machine group.</para>
    /// </remarks>
    public class SceneSetup
    {
        /// <summary>
        /// Requires a non-empty array with at least one camera, and the cameras must be either all
        /// live or all imported.
        /// </summary>
        public SceneSetup(SceneGroupConfig[] cameraConfigs)
        {
            if (cameraConfigs == null)
            {
                throw new ArgumentNullException();
            }

            if (cameraConfigs.Length == 0)
            {
                throw new ArgumentException();
            }

            bool hasLiveCameras = cameraConfigs.Any(config => config.CameraInfos.Count > 0);
            bool hasImportedCameras = cameraConfigs.Any(config => config.ImportedImagesOrVideo.Count > 0);

            if (!hasLiveCameras && !hasImportedCameras)
            {
                throw new InvalidOperationException("No camera selected.");
            }

            if (hasLiveCameras && hasImportedCameras)
            {
                throw new InvalidOperationException("Live and imported cameras can not be used together");
            }

            this.GroupConfigs = cameraConfigs;
            this.GroupIdMapping = CreateGroupIdMapping(hasLiveCameras);
        }

        public SceneGroupConfig[] GroupConfigs { get; }

        public int[][] GroupIdMapping { get; }

        /// <summary>
        /// Counts distinct indices, so a camera shared by two groups counts once.
        /// </summary>
        public int CameraCount => this.GroupIdMapping.SelectMany(item => item).Distinct().Count();

        public DeviceCameraInfo[][] ExtractCameraInfos()
        {
            return this.GroupConfigs.Select(group => group.CameraInfos.ToArray()).ToArray();
        }

        public string[] ExtractUniqueImportedFiles()
        {
            return this.GroupConfigs.SelectMany(item => item.ImportedImagesOrVideo).Distinct().ToArray();
        }

        /// <summary>
        /// Live cameras map by camera id, imported ones by file string, so the same file in two
        /// groups maps to one index.
        /// </summary>
        private int[][] CreateGroupIdMapping(bool hasLiveCameras)
        {
            if (hasLiveCameras)
            {
                return GetMapping(ExtractAllCameraIds(), ExtractUniqueCameraIds());
            }

            return GetMapping(ExtractAllImportedFiles(), ExtractUniqueImportedFiles());
        }

        /// <summary>
        /// Each group's row lists, per camera, its index in uniqueIds: groups with ids {1,2} and
        /// {1,3} give [[0,1],[0,2]]. Because uniqueIds is built from the same data, no index is -1.
        /// </summary>
        private int[][] GetMapping(string[][] allIdsInGroups, string[] uniqueIds)
        {
            var result = new int[this.GroupConfigs.Length][];
            for (int i = 0; i < this.GroupConfigs.Length; i++)
            {
                result[i] = allIdsInGroups[i].Select(id => Array.IndexOf(uniqueIds, id)).ToArray();
            }

            return result;
        }

        private string[][] ExtractAllCameraIds()
        {
            return this.GroupConfigs.Select(item => item.CameraInfos.Select(info => info.CameraId).ToArray()).ToArray();
        }

        private string[] ExtractUniqueCameraIds()
        {
            return this.GroupConfigs.SelectMany(item => item.CameraInfos.Select(info => info.CameraId))
                       .Distinct()
                       .ToArray();
        }

        private string[][] ExtractAllImportedFiles()
        {
            return this.GroupConfigs.Select(item => item.ImportedImagesOrVideo.ToArray()).ToArray();
        }
    }
}
