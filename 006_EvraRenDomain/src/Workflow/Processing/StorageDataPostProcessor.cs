/*
 * Listens for added frames and handles each frame index once every scene with reference data has
 * computed image data from all of its cameras. For such a frame it runs the per-scene
 * post-processors, updates the triangles of the post-processed areas, and stores the resulting
 * scene data in the project storage. Post-processors are created on the first frame that qualifies
 * and are disposed on reset. A cancel flag, guarded by the same lock as the processing, makes
 * frames return early until RequestReset clears the flag.
 */
using System;
using System.Linq;
using EvraRen;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;

namespace EvraRen.Domain.Workflow.Processing
{
    internal class StorageDataPostProcessor : IDisposable
    {
        private readonly IAreaTriangulator _areaTriangulator = new AreaTriangulator();
        private readonly ProjectStorage _projectStorage;
        private readonly IFramesProvider _frameProvider;
        private bool _cancelRequested;
        private ISceneDataPostProcessor[] _postProcessors;

        private readonly object _taskLock = new object();

        public StorageDataPostProcessor(ProjectStorage projectStorage, IFramesProvider frameProvider)
        {
            _projectStorage = projectStorage ?? throw new ArgumentNullException(nameof(projectStorage));
            _frameProvider = frameProvider ?? throw new ArgumentNullException(nameof(frameProvider));
            _frameProvider.FramesAdded += FrameProvider_FramesAdded;
        }

        public void Dispose()
        {
            _frameProvider.FramesAdded -= FrameProvider_FramesAdded;
            RequestReset();
        }

        public void RequestReset()
        {
            // When processors exist, the cancel flag is set first, then every processor is
            // disposed and the array is dropped. The flag is cleared in all cases, so the next
            // qualifying frame creates a fresh set.
            if (_postProcessors != null)
            {
                RequestCancel();
                _postProcessors.Where(computer => computer != null).ForEach(computer => computer.Dispose());
                _postProcessors = null;
            }
            lock (_taskLock)
            {
                _cancelRequested = false;
            }
        }

        public void RequestCancel()
        {
            lock (_taskLock)
            {
                _cancelRequested = true;
            }
        }

        private void FrameProvider_FramesAdded(object sender, FramesAddedEventArgs e)
        {
            // Skips the frame when any scene with reference data has at least one camera without
            // computed data for it, because a scene needs all its cameras' results to be processed.
            // A scene without reference data is never computed, so it is left out.
            if (_projectStorage.SceneStorages.Any(sceneStorage => !sceneStorage.ReferenceEmpty && sceneStorage.CameraStorages.Any(camStorage => camStorage.ComputedImageData[e.Index] == null)))
                return;

            lock (_taskLock)
            {
                if (_cancelRequested)
                    return;
                if (_postProcessors == null)
                    _postProcessors = _projectStorage.CreateScenePostProcessors(e.Index);
                else
                {
                    // Processor i belongs to SceneStorages[i], so both arrays must keep the same
                    // scene order. Null processors are skipped.
                    for (int i = 0; i < _postProcessors.Length; i++)
                    {
                        ISceneDataPostProcessor postProcessor = _postProcessors[i];
                        if (postProcessor != null)
                        {
                            ImageTrackedData[] imageData = _projectStorage.SceneStorages[i].CameraStorages.Select(item => item.ComputedImageData[e.Index]).ToArray();
                            MeasuredData measuredData = _projectStorage.FrameStorage.GetMeasuredData(e.Index);
                            postProcessor.Process(imageData, measuredData, e.BatchFinished);
                        }
                    }
                }
                // Runs after both branches, so a frame that creates the processors also gets its
                // areas triangulated.
                for (int i = 0; i < _postProcessors.Length; i++)
                {
                    ISceneDataPostProcessor postProcessor = _postProcessors[i];
                    if (postProcessor != null)
                    {
                        ReferenceTrackedData[] sceneData = _projectStorage.SceneStorages[i].CameraStorages.Select(item => item.ReferenceData).ToArray();
                        _areaTriangulator.UpdateTrianglesInPostProcessedAreas(sceneData, postProcessor.ComputedSceneData);
                    }
                }
                // A null processor yields a null scene entry, which keeps array positions aligned
                // with the scene order when the data is stored for this frame index.
                RealTrackedData[] computedSceneData = _postProcessors
                    .Select(processor =>
                    {
                        if (processor == null)
                            return null;
                        return processor.ComputedSceneData;
                    }).ToArray();
                _projectStorage.SetSceneComputedData(e.Index, computedSceneData);
            }
        }
    }
}
