namespace EvraRen.Domain.DataTypes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using EvraRen.Domain.Cameras;
    using EvraRen.Domain.Cameras.CameraTypes;

    public static class SceneGroupConfigExtensions
    {
        /// <summary>
        /// Determines whether the scene group config instance is mono (it has one camera).
        /// </summary>
        /// <param name="type">The Scene group config instance.</param>
        /// <returns><c>True</c> if the config is mono; otherwise <c>False</c>.</returns>
        public static bool IsMono(this SceneGroupConfigType type)
        {
            // Stitched variants count as mono too, so a type can be both mono and stitched.
            return (type == SceneGroupConfigType.Mono || type == SceneGroupConfigType.StitchedMono);
        }

        /// <summary>
        /// Determines whether the scene group config instance is stereo (it has two cameras).
        /// </summary>
        /// <param name="type">The Scene group config instance.</param>
        /// <returns><c>True</c> if the config is stereo; otherwise <c>False</c>.</returns>
        public static bool IsStereo(this SceneGroupConfigType type)
        {
            return type == SceneGroupConfigType.Stereo || type == SceneGroupConfigType.StitchedStereo;
        }

        /// <summary>
        /// Determines whether the scene group config instance is stitched (it has one scene group config).
        /// </summary>
        /// <param name="type">The Scene group config instance.</param>
        /// <returns><c>True</c> if the config is stitched; otherwise <c>False</c>.</returns>
        public static bool IsStitched(this SceneGroupConfigType type)
        {
            return type == SceneGroupConfigType.StitchedMono || type == SceneGroupConfigType.StitchedStereo;
        }
    }

    public class SceneGroupConfig
    {
        #region Fields

        private readonly List<DeviceCameraInfo> _cameraInfos = new List<DeviceCameraInfo>();
        private readonly List<string> _importedImagesOrVideo = new List<string>();

        public SceneGroupConfig(SceneGroupConfigType configType, bool isFullCircle = false)
        {
            this.Type = configType;
            this.IsFullCircle = isFullCircle;
        }

        #endregion

        #region Properties

        public SceneGroupConfigType Type { get; }

        public bool IsFullCircle { get; }

        /// <summary>
        /// Counts live and imported entries together; a file entry can hold several paths, yet
        /// counts once.
        /// </summary>
        public int CameraCount => this.CameraInfos.Count + this.ImportedImagesOrVideo.Count;

        public IReadOnlyList<DeviceCameraInfo> CameraInfos => this._cameraInfos;

        public IReadOnlyList<string> ImportedImagesOrVideo => this._importedImagesOrVideo;

        /// <summary>
        /// An entry may list several files separated by newlines; only the directory of the first
        /// is used. An entry that is empty or only newlines makes First throw.
        /// </summary>
        public string[] ImportSourceDirectories => this._importedImagesOrVideo.Select(files => Path.GetDirectoryName(files.Split(new []{ Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).First()))
                                                     .ToArray();

        /// <summary>
        /// Camera order in the group fixes the order of its row in SceneSetup.GroupIdMapping.
        /// </summary>
        public void AddLiveCamera(DeviceCameraInfo cameraInfo)
        {
            this._cameraInfos.Add(cameraInfo);
        }

        public void AddImportedCamera(string imagesOrVideoFilePath)
        {
            this._importedImagesOrVideo.Add(imagesOrVideoFilePath);
        }

        #endregion
    }
}
