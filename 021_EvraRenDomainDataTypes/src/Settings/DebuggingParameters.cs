/*
 * Collects diagnostic switches and tuning values for a settings property grid: flags that suppress
 * individual confirmation dialogs, autosave and storage switches, buffer sizes, OpenGL options and
 * triangulation limits. Display names and descriptions come from localized Settings resources, and
 * boolean flags are shown through YesNoBooleanConverter. Equality and cloning come from the
 * MemberwiseEqualityAndClonableObject base.
 */
using EvraRen.Utilities;
using EvraRen.Domain.DataTypes.Properties;
using System;
using System.ComponentModel;

namespace EvraRen.Domain.DataTypes.Settings
{
    public class DebuggingParameters : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Only the four numeric values get explicit defaults. Every boolean starts false, which
        /// for the DoNotShow and DoNotAutoSave flags means the dialog or feature stays active until
        /// someone opts out.
        /// </summary>
        public DebuggingParameters()
        {
            // No setter checks a range, so zero or negative buffer sizes are accepted here as they
            // stand.
            MaximumSavingBufferSize = 5;
            MaximumComputationBufferSize = 1;
            // Double.MaxValue means that, by default, no triangle side is too long to pass this
            // limit.
            TriangulationMaxAllowedSide = Double.MaxValue;
            // The shared-area ratio starts at 0.5. As with the other doubles, any value, including
            // negatives or values above 1, can be assigned without a check.
            TriangulationMinRatioOfSharedArea = 0.5;
        }

        /// <summary>
        /// Negatively named: true turns autosaving off, and the default false keeps it on.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamStopAutosavingProjects")]
        [LocalizedDescription(ResourceType.Settings, "debugParamStopAutosavingProjectsDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotAutoSaveProjects { get; set; }

        /// <summary>
        /// Each DoNotShow flag works the same way: true suppresses the dialog named by its resource
        /// key, and false, the default, lets it appear.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamProjectFromOlderVersionDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamProjectFromOlderVersionDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowProjectFromOlderVersionDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamClearAllDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamClearAllDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowClearAllDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamClearComputedDataDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamClearComputedDataDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowClearComputedDataDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamClipRangeDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamClipRangeDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowClipRangeDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamQuitApplicationDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamQuitApplicationDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowQuitAppDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamQuitApplicationDialogNotShownLiteView")]
        [LocalizedDescription(ResourceType.Settings, "debugParamQuitApplicationDialogNotShownLiteViewDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowLiteViewQuitAppDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamApplyCameraCalibrationDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamApplyCameraCalibrationDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowApplyCameraCalibrationDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamApplyCoordinateSystemDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamApplyCoordinateSystemDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowApplyCoordinateSystemDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamRefreshDetectCoordinateSystemDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamRefreshDetectCoordinateSystemDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowRefreshAndDetectCoordinateSystemDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamCameraLibrarySelectionDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamCameraLibrarySelectionDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowCameraLibrarySelectionDialog { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamCoordinateSystemOutsideAOIDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamCoordinateSystemOutsideAOIDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowCoordinateSystemOutsideAoiDialog { get; set; }
        
        /// <summary>
        /// Unlike its neighbours, this name has no Dialog suffix, but its resource keys follow the
        /// same DialogNotShown pattern.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamRunInHighSpeedPreviewModeDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamRunInHighSpeedPreviewModeDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowRunInHighSpeedPreviewMode { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugParamSetShadingDialogNotShown")]
        [LocalizedDescription(ResourceType.Settings, "debugParamSetShadingDialogNotShownDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotShowSetShadingDialog { get; set; }
        
        /// <summary>
        /// Positively named, unlike the DoNotShow flags: true turns the behaviour on, and it is off
        /// by default.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamStoreDroppedCameraFramesInStorage")]
        [LocalizedDescription(ResourceType.Settings, "debugParamStoreDroppedCameraFramesInStorageDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool StoreDroppedCameraFramesInStorage { get; set; }

        /// <summary>
        /// Plain int with no converter, so the grid edits it as a number. Default 5, with no lower
        /// bound enforced.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamMaximumSizImageSavingBuffer")]
        [LocalizedDescription(ResourceType.Settings, "debugParamMaximumSizImageSavingBufferDesc")]
        public int MaximumSavingBufferSize { get; set; }

        /// <summary>
        /// Default 1, the smallest positive value. Nothing here stops it from being set to 0.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamMaximumSizeComputationBuffer")]
        [LocalizedDescription(ResourceType.Settings, "debugParamMaximumSizeComputationBufferDesc")]
        public int MaximumComputationBufferSize { get; set; }

        /// <summary>
        /// Off by default, so computed data stays in a single file unless this is set to true.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamSplitComputedDataAmongMultipleFiles")]
        [LocalizedDescription(ResourceType.Settings, "debugParamSplitComputedDataAmongMultipleFilesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool SplitComputedDataAmongMultipleFiles { get; set; }

        /// <summary>
        /// Off by default. Only the flag is held here; whoever reads it decides when it takes
        /// effect.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamUseOpenGLDebugContext")]
        [LocalizedDescription(ResourceType.Settings, "debugParamUseOpenGLDebugContextDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool UseOpenGlDebugContext { get; set; }

        /// <summary>
        /// Negatively named: true turns off immutable texture storage, and it is on by default.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamDoNotUseImmutableTextureStorage")]
        [LocalizedDescription(ResourceType.Settings, "debugParamDoNotUseImmutableTextureStorageDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool DoNotUseImmutableTextureStorage { get; set; }

        /// <summary>
        /// Default Double.MaxValue from the constructor. Smaller values only tighten the limit, and
        /// there is no validation.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamTriangulationMaximumAllowedSide")]
        [LocalizedDescription(ResourceType.Settings, "debugParamTriangulationMaximumAllowedSideDesc")]
        public double TriangulationMaxAllowedSide { get; set; }

        /// <summary>
        /// Default 0.5 from the constructor. It is stored as given, without clamping.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "debugParamTriangulationMinimalRatio")]
        [LocalizedDescription(ResourceType.Settings, "debugParamTriangulationMinimalRatioDesc")]
        public double TriangulationMinRatioOfSharedArea { get; set; }
    }
}
