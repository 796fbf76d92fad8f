/*
 * Aggregates the application-wide settings groups (cameras, sync box, testing machine, USB relay,
 * presenter, debugging, examples, application, restricted access, hidden info and a list of color
 * settings) into one object that implements ISettingsWithHistory. The constructor gives every
 * group a fresh default so the other methods can dereference them without null checks. Clone
 * builds a new instance from each group's own Clone, AssignFrom copies references, and
 * CompareAndNotifyChanges diffs this instance against another and raises PropertyChanged for each
 * compared group that differs. AssignLicenseSpecificParameters rewrites camera selection and
 * trigger pins from the current license, and the static InitializeBrowsableAttributes walks the
 * property types.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using EvraRen.Utilities.DomainTools;
using EvraRen.Utilities;
using EvraRen.LicenseManager;
namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Holds all the application level parameters
    /// </summary>
    public class SystemSettings: ISettingsWithHistory
    {
        /// <summary>
        /// Being a const, this value is compiled into every assembly that references it, so
        /// changing it needs those assemblies rebuilt.
        /// </summary>
        public const string Platform = "x64";

        /// <summary>
        /// Every group starts non-null and the color list starts empty; Clone relies on that empty
        /// list, filling it rather than replacing it.
        /// </summary>
        public SystemSettings()
        {
            ActiveCameraDevices = new Cameras.CameraTypes.ActiveCameraDevices();
            CameraParameters = new Cameras.CameraTypes.CameraParameters();
            SyncBoxParameters = new SyncBoxParameters();
            TestingMachineParameters = new TestingMachineParameters();
            UsbRelayParameters = new UsbRelayParameters();
            DebuggingParameters = new DebuggingParameters();
            RemotePresenterParameters = new RemotePresenterParameters();
            ExamplesSettings = new ExamplesSettings();
            ApplicationParameters = new ApplicationParameters();
            HiddenSystemInfo = new HiddenSystemInfo();
            RestrictedAccessParameters = new RestrictedAccessParameters();
            ColorSettingsParametersList = new List<ColorSettingsParameters>();
        }

        /// <summary>
        /// Manually synchronizes all the internal members
        /// </summary>
        /// <param name="src">Reference to a source SystemSettings instance</param>
        public void AssignFrom(SystemSettings src)
        {
            // Only references are copied, so afterwards this instance and src share the same group
            // objects and a change made through one is seen through the other; no PropertyChanged
            // is raised, and a null src throws NullReferenceException.
            ActiveCameraDevices = src.ActiveCameraDevices;
            CameraParameters = src.CameraParameters;
            SyncBoxParameters = src.SyncBoxParameters;
            TestingMachineParameters = src.TestingMachineParameters;
            UsbRelayParameters = src.UsbRelayParameters;
            DebuggingParameters = src.DebuggingParameters;
            RemotePresenterParameters = src.RemotePresenterParameters;
            ExamplesSettings = src.ExamplesSettings;
            ApplicationParameters = src.ApplicationParameters;
            HiddenSystemInfo = src.HiddenSystemInfo;
            ColorSettingsParametersList = src.ColorSettingsParametersList;
            RestrictedAccessParameters = src.RestrictedAccessParameters;
        }
        /// <summary>
        /// Clones all changeable internal parameters
        /// </summary>
        /// <returns>An instance of the ISettingsWithHistory overloaded type that represents the deep copy of this instance </returns>
        public ISettingsWithHistory Clone() 
        {
            // The initializer replaces every default group from the constructor except the color
            // list, which keeps its empty list for the loop below; each as-cast yields null
            // instead of throwing if a group's Clone returns some other type.
            SystemSettings systemSettings = new SystemSettings
            {
                ActiveCameraDevices = this.ActiveCameraDevices.Clone() as Cameras.CameraTypes.ActiveCameraDevices,
                CameraParameters = this.CameraParameters.Clone() as Cameras.CameraTypes.CameraParameters,
                SyncBoxParameters = this.SyncBoxParameters.Clone() as SyncBoxParameters,
                TestingMachineParameters = this.TestingMachineParameters.Clone() as TestingMachineParameters,
                UsbRelayParameters = this.UsbRelayParameters.Clone() as UsbRelayParameters,
                DebuggingParameters = this.DebuggingParameters.Clone() as DebuggingParameters,
                RemotePresenterParameters = this.RemotePresenterParameters.Clone() as RemotePresenterParameters,
                ExamplesSettings = this.ExamplesSettings.Clone() as ExamplesSettings,
                ApplicationParameters = this.ApplicationParameters.Clone() as ApplicationParameters,
                HiddenSystemInfo = this.HiddenSystemInfo.Clone() as HiddenSystemInfo,
                RestrictedAccessParameters = this.RestrictedAccessParameters.Clone() as RestrictedAccessParameters
            };
            // Elements are cloned one by one in order, so the copy holds new
            // ColorSettingsParameters objects rather than the source's; with a count of 0 the copy
            // keeps an empty list, and the source list must be non-null for Count to be read.
            for (int i = 0; i < this.ColorSettingsParametersList.Count; i++)
            {
                systemSettings.ColorSettingsParametersList.Add(this.ColorSettingsParametersList[i].Clone() as ColorSettingsParameters);
            }

            return systemSettings;
        }

        /// <summary>
        /// Applies license-bound visibility to this type and to the type of each of its properties,
        /// as the presentation and computation settings do.
        /// </summary>
        public static void InitializeBrowsableAttributes(bool throwOnMissingBrowsableAttribute)
        {
            // TypeDescriptor returns the public properties, whose types are gathered with
            // SystemSettings itself prepended, so the class is handled first and each group type
            // after it; the list property contributes List<ColorSettingsParameters>, not the
            // element type, and the flag is passed through unchanged to every call.
            foreach (Type type in TypeDescriptor.GetProperties(typeof(SystemSettings)).Cast<PropertyDescriptor>()
                         .Select(property => property.PropertyType).Prepend(typeof(SystemSettings)))
                LicenseBoundAttribute.AdjustBrowsableAttributesInType(type, throwOnMissingBrowsableAttribute);
        }

        /// <summary>
        /// Compares current instance with another to see what's been changed. If a change has been registered, the event PropertyChanged occurs indicating what was changed
        /// </summary>
        /// <param name="other">Other instance of this class to compare against for values that could have been changed since the last compare</param>
        public void CompareAndNotifyChanges(object other)
        {
            // A direct cast is used, so an argument of any other type throws InvalidCastException,
            // while null passes the cast and returns at once without events.
            SystemSettings otherCasted = (SystemSettings)other;
            if (otherCasted == null) return;
            // Each group is compared with its own Equals, and one event is raised per differing
            // group in the order of these checks, so a single call can raise several events; with
            // no subscribers the null-conditional Invoke does nothing.
            if (!ActiveCameraDevices.Equals(otherCasted.ActiveCameraDevices))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.ActiveCameraDevices);
            if (!CameraParameters.Equals(otherCasted.CameraParameters))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.CameraParameters);
            if (!SyncBoxParameters.Equals(otherCasted.SyncBoxParameters))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.SyncBoxParameters);
            if (!TestingMachineParameters.Equals(otherCasted.TestingMachineParameters))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.TestingMachineParameters);
            if (!UsbRelayParameters.Equals(otherCasted.UsbRelayParameters))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.UsbRelayParameters);
            if (!RemotePresenterParameters.Equals(otherCasted.RemotePresenterParameters))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.RemotePresenterParameters);
            if (!DebuggingParameters.Equals(otherCasted.DebuggingParameters))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.DebuggingParameters);
            if (!ExamplesSettings.Equals(otherCasted.ExamplesSettings))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.ExamplesParameters);
            if (!ApplicationParameters.Equals(otherCasted.ApplicationParameters))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.ApplicationParameters);
            // When either list is null the check is a reference comparison, so both null means no
            // event and null against an empty list raises one; otherwise SequenceEqual compares
            // elements in order with their Equals, so the same two entries in swapped order count
            // as a change.
            if (ColorSettingsParametersList == null || otherCasted.ColorSettingsParametersList == null
                    ? ColorSettingsParametersList != otherCasted.ColorSettingsParametersList
                    : !ColorSettingsParametersList.SequenceEqual(otherCasted.ColorSettingsParametersList))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.ColorSettingsParametersList);
            if (!RestrictedAccessParameters.Equals(otherCasted.RestrictedAccessParameters))
                PropertyChanged?.Invoke(this, SystemSettingPropertyName.RestrictedAccessParameters);
        }

        /// <summary>
        /// Makes changes to the undelying framework's settings appropriate to the type of licensee
        /// </summary>
        public bool AssignLicenseSpecificParameters()
        {
            // License and mapper are read from the RegistrationManager singleton on each call, so
            // the result follows whichever license is loaded at that moment.
            var currentLicense = RegistrationManager.Instance.CurrentLicense;
            var mapper = RegistrationManager.Instance.CurrentMapper;
            //any customizations do not apply if no cameras are expected, or multiple cameras are expected
            if(!mapper.GetFeatureBool(LicensedFeature.CamerasNeeded) ||
                mapper.GetFeatureBool(LicensedFeature.TwoPhotoTest))
                return false;

            // All cameras are switched off before the module checks, so only the families enabled
            // by the flags below remain on; since ModuleLicenseTypes is tested with HasFlag,
            // several modules can combine, e.g. TEU300 together with TEUA2A turns on both IDS and
            // Basler devices.
            ActiveCameraDevices.DisableAllCameras();
            if (currentLicense.ModuleLicenseTypes.HasFlag(LicenseModuleType.TEU300))
            {
                ActiveCameraDevices.RegularCameras.IdsDevices = true;
            }
            if(currentLicense.ModuleLicenseTypes.HasFlag(LicenseModuleType.TEUA5090))
            {
                ActiveCameraDevices.RegularCameras.BaslerDevices = true;
                CameraParameters.BaslerCameraParameters.AllowLightControl = true;
            }

            if (currentLicense.ModuleLicenseTypes.HasFlag(LicenseModuleType.TEUA2A) ||
                currentLicense.ModuleLicenseTypes.HasFlag(LicenseModuleType.TU35100M))
            {
                ActiveCameraDevices.RegularCameras.BaslerDevices = true;
            }
            
            // Defaults are written before the TU35100M check so that branch can override the pin
            // numbers; polarity is true only when TEUA5090 is licensed.
            CameraParameters.MasterCameraTriggerParameters.PinNumber = 0; //SyncBoxPin00 by default
            CameraParameters.MasterCameraTriggerParameters.PinPolarity = currentLicense.ModuleLicenseTypes.HasFlag(LicenseModuleType.TEUA5090); //HIGH for SyncBoxPin00

            CameraParameters.SlaveCameraTriggerParameters.InputPinNumber = 0; //SyncBoxPin00 by default
            CameraParameters.SlaveCameraTriggerParameters.RisingNotFalling = true; //RISING for SyncBoxPin00

            // Traced for a license holding only TU35100M: Basler devices on, master pin 4, slave
            // input pin 4, polarity false, rising edge true, and the method returns true.
            if (currentLicense.ModuleLicenseTypes.HasFlag(LicenseModuleType.TU35100M) )
            {
                CameraParameters.MasterCameraTriggerParameters.PinNumber = 4; //SyncBoxPin04 for TU35100M
                CameraParameters.SlaveCameraTriggerParameters.InputPinNumber = 4; //SyncBoxPin04
            }
            return true;
        }

        /// <summary>
        /// Browsable(false) hides this group from TypeDescriptor-based browsers such as a
        /// PropertyGrid; the LicenseBound attribute names the feature it is tied to.
        /// </summary>
        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.TwoPhotoTest })]
        [LocalizedDisplayName(ResourceType.Settings, "activeCameraDevices")]
        [LocalizedDescription(ResourceType.Settings, "activeCameraDevicesDesc")]
        public Cameras.CameraTypes.ActiveCameraDevices ActiveCameraDevices { get; set; }

        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.CamerasNeeded })]
        [LocalizedDisplayName(ResourceType.Settings, "cameras")]
        [LocalizedDescription(ResourceType.Settings, "camerasDesc")]
        public Cameras.CameraTypes.CameraParameters CameraParameters { get; set; }

        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.CamerasNeeded })]
        [LocalizedDisplayName(ResourceType.Settings, "digitalSyncBox")]
        [LocalizedDescription(ResourceType.Settings, "digitalSyncBoxDesc")]
        public SyncBoxParameters SyncBoxParameters { get; set; }

        /// <summary>
        /// This group is bound to two features, DIC and Tracking, rather than one.
        /// </summary>
        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.DIC, LicensedFeature.Tracking })]
        [LocalizedDisplayName(ResourceType.Settings, "testingMachine")]
        [LocalizedDescription(ResourceType.Settings, "testingMachineDesc")]
        public TestingMachineParameters TestingMachineParameters { get; set; }

        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.CamerasNeeded })]
        [LocalizedDisplayName(ResourceType.Settings, "usbRelay")]
        [LocalizedDescription(ResourceType.Settings, "usbRelayParamsDesc")]
        public UsbRelayParameters UsbRelayParameters { get; set; }

        /// <summary>
        /// With no Browsable attribute the property is browsable by default, as are the next three.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "remotePresenter")]
        [LocalizedDescription(ResourceType.Settings, "remotePresenterDesc")]
        public RemotePresenterParameters RemotePresenterParameters { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "debugging")]
        [LocalizedDescription(ResourceType.Settings, "debuggingDesc")]
        public DebuggingParameters DebuggingParameters { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "examplesParameters")]
        [LocalizedDescription(ResourceType.Settings, "examplesParametersDesc")]
        public ExamplesSettings ExamplesSettings { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "applicationParameters")]
        [LocalizedDescription(ResourceType.Settings, "applicationParametersDesc")]
        public ApplicationParameters ApplicationParameters { get; set; }

        /// <summary>
        /// Browsable(true) states explicitly the default that unmarked properties already get.
        /// </summary>
        [Browsable(true)]
        [LocalizedDisplayName(ResourceType.Settings, "restrictedAccessParameters")]
        [LocalizedDescription(ResourceType.Settings, "restrictedAccessParametersDesc")]
        public RestrictedAccessParameters RestrictedAccessParameters { get; set; }

        [Browsable(false)]
        public HiddenSystemInfo HiddenSystemInfo { get; set; }

        /// <summary>
        /// These System.Configuration attributes mark the list as a user-scoped setting serialized
        /// in binary form with an empty default value.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Binary)]
        [DefaultSettingValue("")]
        [Browsable(true)]
        public List<ColorSettingsParameters> ColorSettingsParametersList
        {
            get;
            set;
        }

        /// <summary>
        /// Raised only by CompareAndNotifyChanges, carrying the SystemSettingPropertyName of each
        /// group found to differ.
        /// </summary>
        public event TypeSafePropertyChangedEventHandler<SystemSettingPropertyName> PropertyChanged;
    }
}
