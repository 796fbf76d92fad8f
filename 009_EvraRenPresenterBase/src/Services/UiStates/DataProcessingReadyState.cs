/*
 * Describes the UI when a project is open and idle: every main menu entry and most controls are
 * on, and the measurement checkboxes, saving interval, batch size and timer interval depend on
 * whether a camera set exists. The three Is...ExecutingEnabled getters return the first warning
 * string that applies, or null when the action may start. Recompute and post-processing both start
 * with the shared private getter and then add their own checks. Every check reads ProjectStorage,
 * so the state must already have received the opened-project services. The private Check...
 * methods walk each scene's first camera storage and test whether the selected outputs have the
 * inputs they need.
 */
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Utilities.DomainTools;

using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Presenter.Base.Services.UiStates
{
    public class DataProcessingReadyState : UiStateForOpenedProject, IUiState
    {
        public CheckboxButtonStateProperties RunTestButtonStateProperties { get; } = new CheckboxButtonStateProperties()
        {
            BackColor = System.Drawing.Color.SkyBlue,
            ButtonIsChecked = false
        };
        public CheckboxButtonStateProperties RecomputeButtonStateProperties { get; } = new CheckboxButtonStateProperties()
        {
            BackColor = System.Drawing.Color.YellowGreen,
            ButtonIsChecked = false
        };
        public MainMenuState MainMenuState { get; } = new MainMenuState()
        {
            CreateNewProjectEnabled = true,
            LoadProjectEnabled = true,
            SaveProjectEnabled = true,
            CloseProjectEnabled = true,
            ImportEnabled = true,
            ExportEnabled = true,
            PresentationSettingsEnabled = true,
            CommputationSettingsEnabled = true,
            ToolsEnabled = true,
        };

        internal DataProcessingReadyState()
        {
        }
        
        public bool VetoWindowClose => false;

        public bool IsResultsDisplayVisible => true;

        public bool IsRunTestButtonEnabled => true;

        public bool IsRecomputationButtonEnabled => true;

        public bool IsSnapButtonEnabled => false; 

        public bool IsTestReadyButtonVisible => false;

        public bool IsSettingsEnabled => true;

        /// <summary>
        /// Enabled only when the project has a camera set; the same test gates the saving interval,
        /// batch size and timer interval below.
        /// </summary>
        public bool AreMeasurementCheckboxesEnabled => ProjectStorage.CameraSet != null;

        public bool IsMainMenuEnabled => true;

        public bool IsSeekEnabled => true;

        public bool IsSavingIntervalEnabled => ProjectStorage.CameraSet != null;

        public bool IsBatchSizeEnabled => ProjectStorage.CameraSet != null;

        public bool IsTimerIntervalEnabled => ProjectStorage.CameraSet != null;

        /// <summary>
        /// The checks run in a fixed order and the first failure wins, so a missing camera set is
        /// reported before any calibration or settings problem; null means the live test may start.
        /// </summary>
        public string IsRunTestExecutingEnabled
        {
            get
            {
                var stereoStorages = ProjectStorage.SceneStorages.OfType<IStereoStorage>().ToArray();

                if (ProjectStorage.CameraSet == null)
                {
                    return PresenterBaseStrings.anyActiveCameraWarning;
                }

                // A stereo scene with probes (ReferenceEmpty false) but no camera calibration
                // blocks the run; stereo scenes without probes may stay uncalibrated.
                if (stereoStorages.Any(item => item.CameraCalibration == null && !item.ReferenceEmpty))
                {
                    return PresenterBaseStrings.runStereoCameraCalibrationWarning;
                }

                // An enabled 3D coordinate system must be either active or defined by custom
                // points; one that is enabled, inactive and not custom-defined is rejected.
                if (stereoStorages.OfType<StereoSceneStorage>().Any(item => item.CoordinateSystem.Value.IsEnabled && !item.CoordinateSystem.Value.IsActive && !item.CoordinateSystem.Value.IsDefinedByCustomPoints))
                {
                    return PresenterBaseStrings.run3DCoordinateSystemWarning;
                }

                var settings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
                var runMode = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.RunMode;
                // Batch averaging filtering is refused for every live run mode other than Snapshot
                // and Calibration.
                if (runMode != LiveTestRunMode.Snapshot &&
                    runMode != LiveTestRunMode.Calibration &&
                    settings.PointFilteringParameters.FilterType == FilterType.BatchesAveraging)
                {
                    return PresenterBaseStrings.runWithBatchesAveragingWarning;
                }
                // The remaining five checks are the same as in the shared
                // recompute/post-processing getter, in the same order, with the same messages.
                if (!CheckFullfieldStressComputationValidity())
                {
                    return PresenterBaseStrings.runRecomputeStressParametersMissingWarning;
                }
                if (!CheckFullfieldThicknessComputationValidity())
                {
                    return PresenterBaseStrings.runRecomputeThicknessParametersMissingWarning;
                }
                if (!CheckThermalStressComputationValidity())
                {
                    return PresenterBaseStrings.runRecomputeThermalParameterMissingWarning;
                }
                if (!CheckDcbCrackProbeInputValidity())
                {
                    return PresenterBaseStrings.runRecomputeCrackDetectionBadLineWarning;
                }
                if (!CheckCtCrackProbeInputValidity())
                {
                    return PresenterBaseStrings.runRecomputeCrackDetectionConstraintMissingWarning;
                }

                return null;
            }
        }

        /// <summary>
        /// Runs the shared checks first and returns their message unchanged; only after they pass
        /// does it require the reference frame's camera images to exist and calibration for stereo
        /// scenes with probes.
        /// </summary>
        public string IsRecomputeExecutingEnabled
        {
            get
            {
                var message = IsRecomputeWithPostProcessingExecutingEnabled;
                if (!string.IsNullOrEmpty(message))
                {
                    return message;
                }

                // ReferenceFrameIndexOrNegative is passed straight through; how a negative index
                // is treated is up to CameraFrameFilesExist.
                if (!ProjectStorage.FrameStorage.CameraFrameFilesExist(ProjectStorage.ReferenceFrameIndexOrNegative))
                {
                    return PresenterBaseStrings.recomputeReferenceImagesMissingWarning;
                }

                var stereoStorages = ProjectStorage.SceneStorages.OfType<IStereoStorage>().ToArray();
                if (stereoStorages.Any(item => item.CameraCalibration == null && !item.ReferenceEmpty))
                {
                    return PresenterBaseStrings.recomputeStereoCameraCalibrationWarning;
                }
                return null;
            }
        }

        /// <summary>
        /// Post-processing shares the recompute checks, then requires a locked project, and refuses
        /// motion removal in an enabled 3D coordinate system as well as any stitched mono scene.
        /// </summary>
        public string IsPostProcessingExecutingEnabled
        {
            get
            {
                var message = IsRecomputeWithPostProcessingExecutingEnabled;
                if (!string.IsNullOrEmpty(message))
                {
                    return message;
                }

                // An unlocked project yields the no-data warning, so post-processing is offered
                // only on locked projects.
                if (!ProjectStorage.ProjectLocked)
                {
                    return PresenterBaseStrings.postProcessNoDataWarning;
                }

                var stereoStorages = ProjectStorage.SceneStorages.OfType<StereoSceneStorage>().ToArray();
                if (stereoStorages.Any(item => item.CoordinateSystem.Value.IsEnabled && item.CoordinateSystem.Value.IsMotionRemovalActive))
                {
                    return PresenterBaseStrings.postProcess3DMotionRemovalWarning;
                }

                if (ProjectStorage.SceneStorages.OfType<StitchedMonoSceneStorage>().Any())
                {
                    return PresenterBaseStrings.postProcessStitchingNotSupportedWarning;
                }

                return null;
            }
        }

        /// <summary>
        /// Shared gate for recompute and post-processing that returns the first failing warning or
        /// null. Unlike the live-test getter, it does not look at the camera set or the run mode.
        /// </summary>
        private string IsRecomputeWithPostProcessingExecutingEnabled
        {
            get
            {
                if (ProjectStorage.IsEmpty)
                {
                    return PresenterBaseStrings.recomputeEmptyProjectWarning;
                }

                // All returns true for an empty sequence, so zero scenes reaching this point also
                // produce the no-probes warning.
                if (ProjectStorage.SceneStorages.All(item => item.ReferenceEmpty))
                {
                    return PresenterBaseStrings.recomputeNoProbesWarning;
                }

                var stereoStorages = ProjectStorage.SceneStorages.OfType<StereoSceneStorage>().ToArray();
                if (stereoStorages.Any(item => item.CoordinateSystem.Value.IsEnabled && !item.CoordinateSystem.Value.IsActive && !item.CoordinateSystem.Value.IsDefinedByCustomPoints))
                {
                    return PresenterBaseStrings.recompute3DCoordinateSystemWarning;
                }

                var settings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
                // Batch averaging needs at least two batches: BatchCount 1 returns the no-batches
                // warning, while BatchCount 2 passes on to the next check.
                if (settings.PointFilteringParameters.FilterType == FilterType.BatchesAveraging && ProjectStorage.FrameStorage.BatchCount < 2)
                {
                    return PresenterBaseStrings.recomputeNoBatchesWarning;
                }
                if (!CheckFullfieldStressComputationValidity())
                {
                    return PresenterBaseStrings.runRecomputeStressParametersMissingWarning;
                }
                if (!CheckFullfieldThicknessComputationValidity())
                {
                    return PresenterBaseStrings.runRecomputeThicknessParametersMissingWarning;
                }
                if (!CheckThermalStressComputationValidity())
                {
                    return PresenterBaseStrings.runRecomputeThermalParameterMissingWarning;
                }
                if (!CheckDcbCrackProbeInputValidity())
                {
                    return PresenterBaseStrings.runRecomputeCrackDetectionBadLineWarning;
                }
                if (!CheckCtCrackProbeInputValidity())
                {
                    return PresenterBaseStrings.runRecomputeCrackDetectionConstraintMissingWarning;
                }

                return null;
            }
        }
        /// <summary>
        /// Returns the standard-deviation warning as soon as any primitive in any scene's first
        /// camera reference data has a standard-deviation value type selected; otherwise returns
        /// null.
        /// </summary>
        public string DoesPostProcessingNeedConfirmation
        {
            get
            {
                foreach (var sceneStorage in ProjectStorage.SceneStorages)
                {
                    foreach (var primitive in sceneStorage.CameraStorages[0].ReferenceData.AllPrimitives)
                    {
                        // Copying the selection into a SortedSet and intersecting it in place
                        // leaves only the selected standard-deviation types, so a count above zero
                        // means at least one is selected.
                        var selectedStdValues = new SortedSet<GraphDataValueType>(primitive.SelectedValueTypes);
                        selectedStdValues.IntersectWith(GraphDataValueTypeExtensions.StandardDeviations);
                        if (selectedStdValues.Count > 0)
                        {
                            return PresenterBaseStrings.postProcessingStandardDeviationsPresentWarning;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Fails when a scene's grid area selects any stress or special strain type while Young's
        /// modulus or the Poisson ratio is missing; scenes without a grid area are skipped.
        /// </summary>
        private bool CheckFullfieldStressComputationValidity()
        {
            foreach (var sceneStorage in ProjectStorage.SceneStorages)
            {
                var refData = sceneStorage.CameraStorages[0].ReferenceData;
                var gridArea = refData.GetGridArea();

                if (gridArea != null)
                {
                    if (gridArea.SelectedValueTypes.Intersect(GraphDataValueTypeExtensions.Stresses.Concat(GraphDataValueTypeExtensions.SpecialStrains)).Any())
                    {
                        if (refData.ConstantProvider.YoungsModulusMPa != null && refData.ConstantProvider.PoissonRatio != null)
                        {
                            // Both constants are present, so this scene passes and the loop moves
                            // on to the next scene.
                            continue;
                        }
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Thickness, special-stress and special-strain outputs all need the initial thickness, so
        /// special strains need it here in addition to the two material constants checked above.
        /// </summary>
        private bool CheckFullfieldThicknessComputationValidity()
        {
            foreach (var sceneStorage in ProjectStorage.SceneStorages)
            {
                var refData = sceneStorage.CameraStorages[0].ReferenceData;
                var gridArea = refData.GetGridArea();

                if (gridArea != null)
                {
                    if (gridArea.SelectedValueTypes.Intersect(GraphDataValueTypeExtensions.Thicknesses.Concat(GraphDataValueTypeExtensions.SpecialStresses).Concat(GraphDataValueTypeExtensions.SpecialStrains)).Any())
                    {
                        if (refData.ConstantProvider.InitialThicknessMm == null)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Any thermal probe that selects ComputedThermalStress needs Young's modulus; the Poisson
        /// ratio is not required here.
        /// </summary>
        private bool CheckThermalStressComputationValidity()
        {
            foreach (var sceneStorage in ProjectStorage.SceneStorages)
            {
                var refData = sceneStorage.CameraStorages[0].ReferenceData;

                foreach (var thermalProbe in refData.GetThermalProbes())
                {
                    if (thermalProbe.SelectedValueTypes.Contains(GraphDataValueType.ComputedThermalStress))
                    {
                        if (refData.ConstantProvider.YoungsModulusMPa == null)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// DCB crack probe axes must run left to right and be no steeper than 45 degrees. Example:
        /// start (0,0) and end (10,4) give dX 10 and dY 4, which passes. End (3,5) gives dY 5 &gt;
        /// dX 3 and fails. Start (10,0) and end (0,0) fail because the start X exceeds the end X.
        /// Equal dX and dY passes.
        /// </summary>
        private bool CheckDcbCrackProbeInputValidity()
        {
            foreach (var sceneStorage in ProjectStorage.SceneStorages)
            {
                var refData = sceneStorage.CameraStorages[0].ReferenceData;

                var crackProbes = refData.GetCrackProbes().Where(item => item.DetectionMethod == CrackDetectionMethod.DcbFracture);
                foreach (var item in crackProbes)
                {
                    var dX = System.Math.Abs(item.Axis.StartPoint.X - item.Axis.EndPoint.X);
                    var dY = System.Math.Abs(item.Axis.StartPoint.Y - item.Axis.EndPoint.Y);
                    if (item.Axis.StartPoint.X > item.Axis.EndPoint.X || dY > dX)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A scene using full-DIC crack tip detection needs a grid area. That grid area must also
        /// produce the crack tip position, either selected explicitly or through the global
        /// ComputeAllValues setting.
        /// </summary>
        private bool CheckCtCrackProbeInputValidity()
        {
            foreach (var sceneStorage in ProjectStorage.SceneStorages)
            {
                var camStorage = sceneStorage.CameraStorages[0];
                var refData = camStorage.ReferenceData;

                var crackProbes = refData.GetCrackProbes();
                var gridArea = refData.GetGridArea();
                if (crackProbes.Any(item => item.DetectionMethod == CrackDetectionMethod.FullDicTipDetection))
                {
                    if (gridArea == null)
                    {
                        return false; 
                    }
                    if (!SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters.ComputeAllValues && !gridArea.SelectedValueTypes.Contains(GraphDataValueType.CrackTipPosition))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
