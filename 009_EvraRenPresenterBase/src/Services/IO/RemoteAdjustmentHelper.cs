/*
 * Writes length and width values into probe reference data of the currently open project and
 * checks whether a probe with a given name exists. OnProjectOpened stores the project services and
 * OnProjectClosing drops them. All three setters throw InvalidOperationException while no services
 * are stored. Each setter unlocks a locked project, then walks the scene storages, optionally
 * narrowed to one scene index. It edits the first camera's reference data between
 * SetComplexOperationInProgress(true) and SetComplexOperationInProgress(false). An empty probe id
 * targets every probe of the handled kinds, while a non-empty id targets only probes whose Name
 * equals it.
 */
using log4net;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using System;
using System.Reflection;
using EvraRen.Utilities;

using static EvraRen.Domain.DataTypes.Primitives.PrimitiveType;

namespace EvraRen.Presenter.Base.Services.IO
{
    /// <summary>
    /// Holds no project data of its own: every call reads the storage through the services captured
    /// by the latest OnProjectOpened, so results depend on the open/close callbacks having run in
    /// order.
    /// </summary>
    internal class RemoteAdjustmentHelper
        : SingleDisposeObject, IUiProjectLifetimeEventListener
    {
        private static readonly ILog Log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType!);

        #region Members

        /// <summary>
        /// Built from the provider and this listener in the constructor, and released in
        /// DisposeManagedResources.
        /// </summary>
        private readonly ProjectRegistrationDisposableHelper _projectHelper;
        /// <summary>
        /// Non-null only between OnProjectOpened and OnProjectClosing; the null state is what makes
        /// the setters throw.
        /// </summary>
        private ProjectUiServices? _projectServicesOrNull;

        #endregion

        #region Life-Cycle

        public RemoteAdjustmentHelper(IUiProjectLifetimeEventProvider projectProvider)
        {
            // Passes this instance as the listener so the helper can be tied to the provider for
            // as long as this object lives.
            _projectHelper = new(projectProvider, this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Evaluates to null both when no project is open and when the stored services carry no
        /// storage, and both cases take the same "no project" path in the methods below.
        /// </summary>
        private ProjectStorage? ProjectStorageOrNull => _projectServicesOrNull?.ProjectStorage;

        #endregion

        #region Public Methods

        public void OnProjectOpened(ProjectUiServices services)
        {
            // Replaces any previously stored services, so only the most recently opened project is
            // ever edited.
            _projectServicesOrNull = services;
        }

        public void OnProjectClosing()
        {
            // After this, every setter and any CheckProbeExists call with a non-empty id throws
            // until another project is opened.
            _projectServicesOrNull = null;
        }

        /// <summary>
        /// Sets the initial length for stereo and mono scenes. Chain probes get an original gauge
        /// length and the other kinds get a plain length. Stereo scenes handle only chain, line and
        /// polyline probes. Mono scenes also handle force, neck and torsion gauges.
        /// </summary>
        public void SetInitialLength(int? sceneId, double value, string probeId = "")
        {
            if (ProjectStorageOrNull is null)
            {
                throw new InvalidOperationException("No project is currently open!");
            }

            // The unlock runs before any scene or probe is matched, so it happens even when
            // sceneId is out of range or no probe carries the given name.
            if (ProjectStorageOrNull.ProjectLocked)
            {
                ProjectStorageOrNull.UnlockProjectAndClearAllData();
            }

            for (int i = 0; i < ProjectStorageOrNull.SceneStorages.Count; i++)
            {
                // A null sceneId processes every scene. A value keeps only the matching index:
                // with four scenes and sceneId 2, indexes 0, 1 and 3 are skipped. With sceneId 7
                // nothing is processed and the call returns without error.
                if (sceneId.HasValue
                    && i is var x
                    && sceneId is var y
                    && x != y)
                {
                    continue;
                }

                var scene = ProjectStorageOrNull.SceneStorages[i];
                // Only camera 0 is read and written; a scene with an empty CameraStorages list
                // would fail here.
                var refDataPx = scene.CameraStorages[0].ReferenceData;
                // Paired with the reset after the type branches, so every probe change for this
                // scene happens while the flag is set.
                refDataPx.SetComplexOperationInProgress(true);

                if (scene is StereoSceneStorageBase stereoSceneStorage)
                {
                    if (string.IsNullOrEmpty(probeId))
                    {
                        // In stereo scenes chain probes are still written through the reference
                        // data's own ChainProbeModifier, while line and polyline probes go through
                        // the scene's ReferenceDataAggregator with an explicit probe type.
                        refDataPx.GetChainProbes().ForEach((item, id) =>
                        {
                            refDataPx.ChainProbeModifier.SetOriginalGaugeLength(id, value);
                        });
                        refDataPx.GetLineProbes().ForEach((item, id) =>
                        {
                            stereoSceneStorage.ReferenceDataAggregator.SetIFixableLineProbeLength(LineProbe, id, value);
                        });
                        refDataPx.GetPolylineProbes().ForEach((item, id) =>
                        {
                            stereoSceneStorage.ReferenceDataAggregator.SetIFixableLineProbeLength(PolylineProbe, id, value);
                        });
                    }
                    else
                    {
                        int foundIndex = -1;

                        // Each probe collection is searched separately for the first probe with
                        // this Name. If the same name exists in several collections, each of them
                        // is updated. Later duplicates inside one collection are left alone.
                        foundIndex = refDataPx.GetChainProbes().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            refDataPx.ChainProbeModifier.SetOriginalGaugeLength(foundIndex, value);
                        }

                        foundIndex = refDataPx.GetLineProbes().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            stereoSceneStorage.ReferenceDataAggregator.SetIFixableLineProbeLength(LineProbe, foundIndex, value);
                        }

                        foundIndex = refDataPx.GetPolylineProbes().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            stereoSceneStorage.ReferenceDataAggregator.SetIFixableLineProbeLength(PolylineProbe, foundIndex, value);
                        }
                    }
                }
                else if (scene is MonoSceneStorageBase)
                {
                    // Scenes that are neither StereoSceneStorageBase nor MonoSceneStorageBase
                    // still have the flag toggled, but none of their probes are changed.
                    if (string.IsNullOrEmpty(probeId))
                    {
                        // Line, polyline and force gauges all go through LineProbeModifier with
                        // each probe's own Type. Chain, neck and torsion probes use their own
                        // modifiers.
                        refDataPx.GetLineProbes().ForEach((item, id) =>
                        {
                            refDataPx.LineProbeModifier.SetLength(item.Type, id, value);
                        });
                        refDataPx.GetPolylineProbes().ForEach((item, id) =>
                        {
                            refDataPx.LineProbeModifier.SetLength(item.Type, id, value);
                        });
                        refDataPx.GetForceGauges().ForEach((item, id) =>
                        {
                            refDataPx.LineProbeModifier.SetLength(item.Type, id, value);
                        });
                        refDataPx.GetChainProbes().ForEach((item, id) =>
                        {
                            refDataPx.ChainProbeModifier.SetOriginalGaugeLength(id, value);
                        });
                        refDataPx.GetNeckGauges().ForEach((item, id) =>
                        {
                            refDataPx.NeckGaugeModifier.SetLineLength(id, value);
                        });
                        refDataPx.GetTorsionProbes().ForEach((item, id) =>
                        {
                            refDataPx.TorsionProbeModifier.SetLength(item.Type, id, value);
                        });
                    }
                    else
                    {
                        int foundIndex = -1;

                        foundIndex = refDataPx.GetLineProbes().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            // In the named branch the type passed is the collection's constant
                            // (LineProbe, PolylineProbe, ForceGauge) rather than the item's Type,
                            // because IndexOfFirst yields only an index.
                            refDataPx.LineProbeModifier.SetLength(LineProbe, foundIndex, value);
                        }

                        foundIndex = refDataPx.GetPolylineProbes().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            refDataPx.LineProbeModifier.SetLength(PolylineProbe, foundIndex, value);
                        }
                        foundIndex = refDataPx.GetForceGauges().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            refDataPx.LineProbeModifier.SetLength(ForceGauge, foundIndex, value);
                        }

                        foundIndex = refDataPx.GetChainProbes().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            refDataPx.ChainProbeModifier.SetOriginalGaugeLength(foundIndex, value);
                        }

                        foundIndex = refDataPx.GetNeckGauges().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            refDataPx.NeckGaugeModifier.SetLineLength(foundIndex, value);
                        }

                        foundIndex = refDataPx.GetTorsionProbes().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            // A named torsion probe is always set through the TorsionProbe
                            // type. The "all probes" branch instead uses each probe's own type.
                            refDataPx.TorsionProbeModifier.SetLength(TorsionProbe, foundIndex, value);
                        }
                    }
                }

                // Clears the flag set before the type branches once this scene's edits are done.
                refDataPx.SetComplexOperationInProgress(false);
            }
        }

        /// <summary>
        /// Mirrors SetInitialLength with total length instead of original gauge length. Any scene
        /// that is not stereo takes the mono-style path. Torsion probes are not touched. Returns
        /// true whenever it does not throw, so the result says nothing about whether a probe
        /// matched.
        /// </summary>
        public bool SetTotalLength(int? sceneId, double value, string probeId = "")
        {
            if (ProjectStorageOrNull is null)
            {
                throw new InvalidOperationException("No project is currently open!");
            }

            if (ProjectStorageOrNull.ProjectLocked)
            {
                ProjectStorageOrNull.UnlockProjectAndClearAllData();
            }

            for (int i = 0; i < ProjectStorageOrNull.SceneStorages.Count; i++)
            {
                if (sceneId.HasValue
                    && i is var x
                    && sceneId is var y
                    && x != y)
                {
                    continue;
                }

                var scene = ProjectStorageOrNull.SceneStorages[i];
                var refDataPx = scene.CameraStorages[0].ReferenceData;
                // The finally clears the flag even when one of the setters throws, before the
                // exception leaves the method.
                try
                {
                    refDataPx.SetComplexOperationInProgress(true);

                    if (scene is StereoSceneStorageBase stereoSceneStorage)
                    {
                        if (string.IsNullOrEmpty(probeId))
                        {
                            // Stereo chain probes take their total length through the aggregator,
                            // unlike SetInitialLength, which writes their original gauge length
                            // through ChainProbeModifier.
                            refDataPx.GetChainProbes().ForEach((item, id) =>
                            {
                                stereoSceneStorage.ReferenceDataAggregator.SetChainProbeTotalLength(id, value);
                            });
                            refDataPx.GetLineProbes().ForEach((item, id) =>
                            {
                                stereoSceneStorage.ReferenceDataAggregator.SetIFixableLineProbeLength(LineProbe, id, value);
                            });
                            refDataPx.GetPolylineProbes().ForEach((item, id) =>
                            {
                                stereoSceneStorage.ReferenceDataAggregator.SetIFixableLineProbeLength(PolylineProbe, id, value);
                            });
                        }
                        else
                        {
                            int foundIndex = -1;

                            foundIndex = refDataPx.GetChainProbes().IndexOfFirst(probe => probe.Name == probeId);
                            if (foundIndex != -1)
                            {
                                stereoSceneStorage.ReferenceDataAggregator.SetChainProbeTotalLength(foundIndex, value);
                            }

                            foundIndex = refDataPx.GetLineProbes().IndexOfFirst(probe => probe.Name == probeId);
                            if (foundIndex != -1)
                            {
                                stereoSceneStorage.ReferenceDataAggregator.SetIFixableLineProbeLength(LineProbe, foundIndex, value);
                            }

                            foundIndex = refDataPx.GetPolylineProbes().IndexOfFirst(probe => probe.Name == probeId);
                            if (foundIndex != -1)
                            {
                                stereoSceneStorage.ReferenceDataAggregator.SetIFixableLineProbeLength(PolylineProbe, foundIndex, value);
                            }
                        }
                    }
                    else
                    {
                        // This else covers every non-stereo scene type, not just
                        // MonoSceneStorageBase as in SetInitialLength.
                        if (string.IsNullOrEmpty(probeId))
                        {
                            refDataPx.GetLineProbes().ForEach((item, id) =>
                            {
                                refDataPx.LineProbeModifier.SetLength(item.Type, id, value);
                            });
                            refDataPx.GetPolylineProbes().ForEach((item, id) =>
                            {
                                refDataPx.LineProbeModifier.SetLength(item.Type, id, value);
                            });
                            refDataPx.GetForceGauges().ForEach((item, id) =>
                            {
                                refDataPx.LineProbeModifier.SetLength(item.Type, id, value);
                            });
                            refDataPx.GetChainProbes().ForEach((item, id) =>
                            {
                                // Uses SetTotalLength here where the initial-length path calls
                                // SetOriginalGaugeLength.
                                refDataPx.ChainProbeModifier.SetTotalLength(id, value);
                            });
                            refDataPx.GetNeckGauges().ForEach((item, id) =>
                            {
                                refDataPx.NeckGaugeModifier.SetLineLength(id, value);
                            });

                        }
                        else
                        {
                            int foundIndex = -1;

                            foundIndex = refDataPx.GetLineProbes().IndexOfFirst(probe => probe.Name == probeId);
                            if (foundIndex != -1)
                            {
                                refDataPx.LineProbeModifier.SetLength(LineProbe, foundIndex, value);
                            }

                            foundIndex = refDataPx.GetPolylineProbes().IndexOfFirst(probe => probe.Name == probeId);
                            if (foundIndex != -1)
                            {
                                refDataPx.LineProbeModifier.SetLength(PolylineProbe, foundIndex, value);
                            }
                            foundIndex = refDataPx.GetForceGauges().IndexOfFirst(probe => probe.Name == probeId);
                            if (foundIndex != -1)
                            {
                                refDataPx.LineProbeModifier.SetLength(ForceGauge, foundIndex, value);
                            }

                            foundIndex = refDataPx.GetChainProbes().IndexOfFirst(probe => probe.Name == probeId);
                            if (foundIndex != -1)
                            {
                                // As in the other named branches, only the first chain probe with
                                // this Name receives the value.
                                refDataPx.ChainProbeModifier.SetTotalLength(foundIndex, value);
                            }

                            foundIndex = refDataPx.GetNeckGauges().IndexOfFirst(probe => probe.Name == probeId);
                            if (foundIndex != -1)
                            {
                                refDataPx.NeckGaugeModifier.SetLineLength(foundIndex, value);
                            }
                        }
                    }
                }
                finally
                {
                    // Runs once per processed scene, so the flag ends cleared for each scene
                    // visited.
                    refDataPx.SetComplexOperationInProgress(false);
                }
            }

            // Reached after all selected scenes, including when none were selected.
            return true;
        }

        /// <summary>
        /// Sets widths only in scenes whose runtime type matches MonoSceneStorage; any other scene
        /// is skipped without any flag change. Point and line probes are updated only when
        /// width-tracked, while neck gauges receive an enforced width.
        /// </summary>
        public void SetInitialWidth(int? sceneId, double value, string probeId = "")
        {
            if (ProjectStorageOrNull is null)
            {
                throw new InvalidOperationException("No project is currently open!");
            }

            if (ProjectStorageOrNull.ProjectLocked)
            {
                ProjectStorageOrNull.UnlockProjectAndClearAllData();
            }

            for (int i = 0; i < ProjectStorageOrNull.SceneStorages.Count; i++)
            {
                if (sceneId.HasValue
                    && i is var x
                    && sceneId is var y
                    && x != y)
                {
                    continue;
                }

                var scene = ProjectStorageOrNull.SceneStorages[i];

                // Unlike the length methods, reference data is fetched and the flag is set only
                // inside this branch, so skipped scenes are not touched at all.
                if (scene is MonoSceneStorage monoSceneStorage)
                {
                    var refDataPx = scene.CameraStorages[0].ReferenceData;
                    refDataPx.SetComplexOperationInProgress(true);
                    if (string.IsNullOrEmpty(probeId))
                    {
                        // Probes with IsWidthTracked false keep their width, even in the "all
                        // probes" case.
                        refDataPx.GetPointProbes().ForEach((item, id) =>
                        {
                            if (item.IsWidthTracked)
                            {
                                refDataPx.SetProbeWidth(item.Type, id, value);
                            }
                        });
                    }
                    else
                    {
                        // The named case walks the whole collection, so every width-tracked point
                        // probe with this Name is set, not just the first as in the IndexOfFirst
                        // lookups.
                        refDataPx.GetPointProbes().ForEach((item, id) =>
                        {
                            if (item.IsWidthTracked
                                && item.Name == probeId)
                            {
                                refDataPx.SetProbeWidth(item.Type, id, value);
                            }
                        });

                    }

                    if (string.IsNullOrEmpty(probeId))
                    {
                        refDataPx.GetLineProbes().ForEach((item, id) =>
                        {
                            if (item.IsWidthTracked)
                            {
                                refDataPx.SetProbeWidth(item.Type, id, value);
                            }
                        });
                    }
                    else
                    {
                        // Same rule for line probes. A width-tracked line probe and a point probe
                        // sharing the name are both updated.
                        refDataPx.GetLineProbes().ForEach((item, id) =>
                        {
                            if (item.IsWidthTracked
                                && item.Name == probeId)
                            {
                                refDataPx.SetProbeWidth(item.Type, id, value);
                            }
                        });
                    }

                    if (string.IsNullOrEmpty(probeId))
                    {
                        // Neck gauges have no IsWidthTracked check; every gauge in the scene
                        // receives the enforced width.
                        refDataPx.GetNeckGauges().ForEach((item, id) =>
                        {
                            refDataPx.NeckGaugeModifier.SetEnforcedWidth(id, value);
                        });
                    }
                    else
                    {
                        int foundIndex = -1;
                        // Neck gauges by name use the first-match lookup, so a second gauge with
                        // the same name keeps its width.
                        foundIndex = refDataPx.GetNeckGauges().IndexOfFirst(probe => probe.Name == probeId);
                        if (foundIndex != -1)
                        {
                            refDataPx.NeckGaugeModifier.SetEnforcedWidth(foundIndex, value);
                        }
                    }

                    // Clears the flag set before the point probe step; in scenes that are not
                    // MonoSceneStorage the flag was never set.
                    refDataPx.SetComplexOperationInProgress(false);
                }

            }
        }

        /// <summary>
        /// Looks up a probe name in the reference data of the first camera. The first scene that
        /// passes the sceneId filter decides the result. With a null sceneId, only scene 0 is
        /// searched.
        /// </summary>
        public bool CheckProbeExists(int? sceneId, string probeId = "")
        {

            // An empty id counts as found and returns before the project check, so this does not
            // throw even with no project open.
            if (String.IsNullOrEmpty(probeId)) { return true; }

            if (ProjectStorageOrNull is null)
            {
                throw new InvalidOperationException("No project is currently open!");
            }

            for (int i = 0; i < ProjectStorageOrNull.SceneStorages.Count; i++)
            {
                if (sceneId.HasValue
                    && i is var x
                    && sceneId is var y
                    && x != y)
                {
                    continue;
                }
                var scene = ProjectStorageOrNull.SceneStorages[i];

                // Searches AllPrimitives rather than the per-kind collections, so any primitive
                // with this Name counts. Both outcomes return at once, so no later scene is
                // examined.
                if (scene.CameraStorages[0].ReferenceData.AllPrimitives.IndexOfFirst(probe => probe.Name == probeId) == -1)
                {
                    return false;
                }
                else
                {
                    return true;
                }


            }
            // Reached only when no scene passed the filter. For example, sceneId 5 with three
            // scenes, or a project with no scenes, yields false.
            return false;
        }

        #endregion

        #region SingleDisposeObject

        /// <summary>
        /// Releases the helper created in the constructor; the stored project services are not
        /// cleared here.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            _projectHelper.Dispose();
        }

        #endregion
    }
}
