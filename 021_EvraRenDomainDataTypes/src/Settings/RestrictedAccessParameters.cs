/*
 * Holds the switches for a restricted user-interface mode: one boolean per menu, ribbon group,
 * context-menu entry or panel. Each has localized display names from the Settings resources and is
 * converted by YesNoBooleanConverter. The constructor turns every Hide flag on and
 * ShowAllPrimitivesInRestrictedMode off, so a new instance starts with all covered items
 * restricted. No property reads or checks another, and none validates its value.
 */
using System.ComponentModel;
using EvraRen.LicenseManager;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Carries no DataContract or DataMember attributes, unlike the settings types beside it, so it
    /// has none of their serialization hooks or contract names.
    /// </summary>
    public class RestrictedAccessParameters : MemberwiseEqualityAndClonableObject
    {
        #region Construction

        /// <summary>
        /// Every assignment here matters: a bool property left out would start false, and for a
        /// Hide flag that means the item is not hidden.
        /// </summary>
        public RestrictedAccessParameters()
        {
            // Menues
            HideNewProjectMenu = true;
            HideSaveProjectMenu = true;
            HideSaveAsProjectMenu = true;
            HideReinitCamerasProjectMenu = true;
            HideImportMenu = true;
            HideExpportMenu = true;
            HideToolsMenu = true;
            HideSettingsSystemMenu = true;
            HideSettingsPresentationMenu = true;
            HideSettingsComputationMenu = true;

            // Ribbon items
            HideTestingMachineGroup = true;
            HideIOServiceGroup = true;

            // Context menus
            HideCameraSync = true;
            HideDigitalSync = true;
            HidePointFiltering = true;
            HideValueFiltering = true;
            HideExtensometerCalibration = true;
            HideThermalCalibration = true;
            HideProjectNotes = true;

            // Panels
            HideCameraToolsPanel = true;
            // The one flag with opposite sense: its default false is the restrictive choice, in
            // line with the Hide flags set to true.
            ShowAllPrimitivesInRestrictedMode = false;
            HideSceneSceneSetup = true;
            HideSceneGroupOps = true;
            HideSceneTools = true;
            HideSceneParameters = true;
            HideSceneSeek = true;

            HideProjectManagementPanel = true;
            HideCameraSettings = true;
            HideMeasurementActions = true;
        }

        #endregion

        #region Properties

        // Menu
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideNewProjectMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideNewProjectMenuDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideNewProjectMenu { get; set; }

        /// <summary>
        /// Like every menu flag, a plain auto-property with no validation; its default of true
        /// comes only from the constructor.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideSaveProjectMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideSaveProjectMenuDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSaveProjectMenu { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideSaveAsProjectMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideSaveAsProjectMenuDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSaveAsProjectMenu { get; set; }

        /// <summary>
        /// The reinit-cameras entry has its own flag, separate from the camera settings and camera
        /// tools panel flags further down.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideReinitCamerasProjectMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideReinitCamerasProjectMenuDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideReinitCamerasProjectMenu { get; set; }

        /// <summary>
        /// Its description key is restrictedAccessParamsHideImportDesc, without the Menu that the
        /// display-name key carries, so the resource entry must use that exact key.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideImportMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideImportDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideImportMenu { get; set; }

        /// <summary>
        /// The property name is spelled HideExpportMenu while its resource keys say Export; code
        /// binding to it by name must use the property's spelling.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideExportMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideExportDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideExpportMenu { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideToolsMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideToolsMenuDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideToolsMenu { get; set; }

        /// <summary>
        /// The three settings-menu flags (system, presentation, computation) are independent, so
        /// hiding one leaves the others as set.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideSettingsSystemMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideSettingsSystemMenuDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSettingsSystemMenu { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideSettingsPresentationMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideSettingsPresentationMenuDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSettingsPresentationMenu { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideSettingsComputationMenu")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideSettingsComputationMenuDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSettingsComputationMenu { get; set; }

        // Ribbon
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideTestingMachineGroup")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideTestingMachineGroupDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideTestingMachineGroup { get; set; }

        /// <summary>
        /// Second of the two ribbon flags, alongside HideTestingMachineGroup; both default to true.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideIOServiceGroup")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideIOServiceGroupDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideIOServiceGroup { get; set; }

        // Context Menues
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideCameraSync")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideCameraSyncDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideCameraSync { get; set; }

        /// <summary>
        /// The context-menu flags from here through HideProjectNotes are set together in the
        /// constructor and all default to true.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideDigitalSync")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideDigitalSyncDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideDigitalSync { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHidePointFiltering")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHidePointFilteringDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HidePointFiltering { get; set; }

        /// <summary>
        /// Point and value filtering are separate flags, so hiding one context entry leaves the
        /// other visible if its flag is false.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideValueFiltering")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideValueFilteringDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideValueFiltering { get; set; }

        /// <summary>
        /// Extensometer and thermal calibration entries likewise have a flag each.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideExtensometerCalibration")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideExtensometerCalibrationDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideExtensometerCalibration { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideThermalCalibration")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideThermalCalibrationDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideThermalCalibration { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideProjectNotes")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideProjectNotesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideProjectNotes { get; set; }

        // Panels
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideCameraToolsPanel")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideCameraToolsPanelDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideCameraToolsPanel { get; set; }

        /// <summary>
        /// Named in the opposite sense to the flags around it, so true is the less restrictive
        /// setting; code testing it must not negate it like a Hide flag.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings,
            "restrictedAccessParamsShowAllPrimitivesInRestrictedMode")]
        [LocalizedDescription(ResourceType.Settings,
            "restrictedAccessParamsShowAllPrimitivesInRestrictedModeDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool ShowAllPrimitivesInRestrictedMode { get; set; }

        /// <summary>
        /// The five scene flags from here through HideSceneSeek are separate switches whose keys
        /// follow the restrictedAccessParamsHideScene pattern; this key repeats Scene as the
        /// property name does.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings,
            "restrictedAccessParamsHideSceneSceneSetup")]
        [LocalizedDescription(ResourceType.Settings,
            "restrictedAccessParamsHideSceneSceneSetupDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSceneSceneSetup { get; set; }
        
        [LocalizedDisplayName(ResourceType.Settings,
            "restrictedAccessParamsHideSceneGroupOps")]
        [LocalizedDescription(ResourceType.Settings,
            "restrictedAccessParamsHideSceneGroupOpsDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSceneGroupOps { get; set; }

        /// <summary>
        /// The scene tools and scene parameters flags differ from the scene setup flag only in key
        /// and name; all five behave the same way.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings,
            "restrictedAccessParamsHideSceneTools")]
        [LocalizedDescription(ResourceType.Settings,
            "restrictedAccessParamsHideSceneToolsDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSceneTools { get; set; }

        [LocalizedDisplayName(ResourceType.Settings,
            "restrictedAccessParamsHideSceneParameters")]
        [LocalizedDescription(ResourceType.Settings,
            "restrictedAccessParamsHideSceneParametersDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSceneParameters { get; set; }

        [LocalizedDisplayName(ResourceType.Settings,
            "restrictedAccessParamsHideSceneSeek")]
        [LocalizedDescription(ResourceType.Settings,
            "restrictedAccessParamsHideSceneSeekDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideSceneSeek { get; set; }

        /// <summary>
        /// Like the other panel flags, its default of true comes from the constructor; nothing ties
        /// it to HideCameraToolsPanel or the scene flags.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideProjectManagementPanel")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideProjectManagementPanelDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideProjectManagementPanel { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideCameraSettings")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideCameraSettingsDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideCameraSettings { get; set; }

        /// <summary>
        /// Last flag of the class; a new flag also needs a constructor assignment, or it starts
        /// false.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParamsHideMeasurementActions")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParamsHideMeasurementActionsDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool HideMeasurementActions { get; set; }

        #endregion
    }
}
