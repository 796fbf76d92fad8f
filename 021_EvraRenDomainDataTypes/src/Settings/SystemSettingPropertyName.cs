/*
 * Names the system setting entries by plain enum values, numbered implicitly from
 * ActiveCameraDevices at 0, with no serialization or display attributes.
 */
namespace EvraRen.Domain.DataTypes.Settings
{
    public enum SystemSettingPropertyName
    {
         ActiveCameraDevices,
         CameraParameters,
         SyncBoxParameters,
         TestingMachineParameters,
         UsbRelayParameters,
         RemotePresenterParameters,
         DebuggingParameters,
         ExamplesParameters,
         ApplicationParameters,
         RestrictedAccessParameters,
         ColorSettingsParametersList,
         CurrentConfiguration,
         EnableMasterAutoAdjust,
         SystemTimestampCorrectionEnabled,
    }
}
