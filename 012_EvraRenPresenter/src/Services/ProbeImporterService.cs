/*
 * Copies the reference tracked primitives of another saved project into the open one when both
 * have the same project type and scene layout. The public ImportProbes validates its arguments and
 * reads the other project through GetProjectContent. It then unlocks the current project if
 * needed, moves the view to the reference frame and checks that every scene's frames are shown.
 * Finally, the private ImportProbes replaces each scene's data. Expected problems come back as
 * ImportProbesResult values; only null arguments and a missing file throw.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using log4net;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Services
{
    /// <summary>
    /// Provides the functionality to copy the probes from one project to another with the same configuration.
    /// </summary>
    public static class ProbeImporterService
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()!.DeclaringType!);

        /// <summary>
        /// Imports the probes into the given project storage.
        /// </summary>
        /// <param name="projectStorage">The project storage to import to.</param>
        /// <param name="shownFramesManager">The shown frames manager to check if all reference frames are available.</param>
        /// <param name="projectFilePath">The path to the project file to import from.</param>
        public static ImportProbesResult ImportProbes(ProjectStorage projectStorage, ShownFramesManager shownFramesManager, string projectFilePath)
        {
            if (projectStorage == null)
            {
                throw new ArgumentNullException(nameof(projectStorage));
            }

            if (shownFramesManager == null)
            {
                throw new ArgumentNullException(nameof(shownFramesManager));
            }

            if (!File.Exists(projectFilePath))
            {
                throw new FileNotFoundException("Project file to be imported not found.", projectFilePath);
            }

            // The loaded project is disposed when the block ends; using accepts a null result,
            // which is checked first.
            using (var anotherStorage = GetProjectContent(projectFilePath))
            {
                if (anotherStorage == null)
                {
                    return ImportProbesResult.LoadProjectFailed;
                }

                if (projectStorage.ProjectType != anotherStorage.ProjectType)
                {
                    return ImportProbesResult.BadProjectType;
                }

                // Unlocking clears the current project's data before the frame and configuration
                // checks, so a FramesMissing or ConfigurationDoesNotMatch result still leaves the
                // project cleared.
                if (projectStorage.ProjectLocked)
                {
                    projectStorage.UnlockProjectAndClearAllData();
                }

                // An index of -1 skips the seek. Any other frame that is not the reference frame
                // causes a jump to the reference, so the check below inspects the reference
                // frames.
                if (shownFramesManager.FrameIndexOrNegative != -1 && shownFramesManager.FrameIndexOrNegative != projectStorage.ReferenceFrameIndexOrNegative)
                {
                    shownFramesManager.SeekToReference(bypassHeartbeat: true);
                }

                for (var i = 0; i < projectStorage.SceneStorages.Count; i++)
                {
                    using (var frames = shownFramesManager.GetShownFrames(i))
                    {
                        // Every scene must have all its shown frames present; the first scene with
                        // a null frame ends the import.
                        if (frames.All(item => item != null!))
                        {
                            continue;
                        }

                        return ImportProbesResult.FramesMissing;
                    }
                }

                if (!ImportProbes(projectStorage, anotherStorage))
                {
                    return ImportProbesResult.ConfigurationDoesNotMatch;
                }
            }

            return ImportProbesResult.Success;
        }

        /// <summary>
        /// Expects matching project types, which the public method has already ensured; a mismatch
        /// here throws. The scene count and each scene's runtime type must also match, otherwise
        /// the method returns false.
        /// </summary>
        private static bool ImportProbes(ProjectStorage currentStorage, ProjectStorage anotherStorage)
        {
            if (currentStorage.ProjectType != anotherStorage.ProjectType)
            {
                throw new ArgumentException("Project type does not match.");
            }

            if (currentStorage.SceneStorages.Count != anotherStorage.SceneStorages.Count)
            {
                return false;
            }

            for (var i = 0; i < currentStorage.SceneStorages.Count; i++)
            {
                if (currentStorage.SceneStorages[i].GetType() != anotherStorage.SceneStorages[i].GetType())
                {
                    return false;
                }
            }

            for (var i = 0; i < currentStorage.SceneStorages.Count; i++)
            {
                // Only the first camera's reference data in each scene is replaced. It is emptied
                // and then receives every primitive of the other project's matching scene, all
                // between SetComplexOperationInProgress(true) and (false).
                var currentTrackedData = currentStorage.SceneStorages[i].CameraStorages[0].ReferenceData;
                var anotherTrackedData = anotherStorage.SceneStorages[i].CameraStorages[0].ReferenceData;

                currentTrackedData.SetComplexOperationInProgress(true);

                currentTrackedData.RemoveEverything();

                foreach (var primitive in anotherTrackedData.AllPrimitives)
                {
                    currentTrackedData.AddPrimitive(primitive);

                    // Draws ids of the primitive's id type from the project provider until one
                    // reaches the imported id, moving the provider to at least that id. Example:
                    // for Id 5 with a provider returning 3, 4, 5 in turn, three ids are drawn.
                    for (var id = 0; id < primitive.Id; id = UniqueIdService.Instance.ProjectIdProvider.GetId(primitive.UniqueIdType))
                    {
                    }
                }

                currentTrackedData.SetComplexOperationInProgress(false);
            }

            return true;
        }

        /// <summary>
        /// Expects a zip with exactly one entry, extracts it to a temporary file and deserialises
        /// that file as a ProjectStorage. Any exception, including a wrong entry count, is logged
        /// and turns into null.
        /// </summary>
        private static ProjectStorage? GetProjectContent(string projectFilePath)
        {
            ProjectStorage? anotherStorage;

            try
            {
                var xmlFilePath = Path.GetTempFileName();

                using (var archive = ZipFile.OpenRead(projectFilePath))
                {
                    if (archive.Entries.Count != 1)
                    {
                        throw new IOException("Archive is invalid or corrupt!");
                    }

                    archive.Entries[0].ExtractToFile(xmlFilePath, true);
                }

                anotherStorage = ObjectSerializer<ProjectStorage>.DeserializeFromFile(xmlFilePath, false);
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load project for import probes.", ex);
                return null;
            }

            return anotherStorage;
        }
    }
}
