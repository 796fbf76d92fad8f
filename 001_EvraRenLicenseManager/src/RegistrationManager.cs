using log4net;
using EvraRen.Utilities;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.IO;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Timers;

namespace EvraRen.LicenseManager {
    /// <summary>
    /// Singleton: only CreateInstance builds it, and Instance throws until then and after
    /// DisposeInstance.
    /// </summary>
    public sealed class RegistrationManager : SingleInstanceClass<RegistrationManager>, IDisposable {
        /// <summary>
        /// Volume label searched for when looking for the USB licence key.
        /// </summary>
        public const string UsbKeyDriveVolumeName = "MERCURY-OEM";

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static RegistrationManager _instance;
        private readonly AggregateCatalog _catalog;
        private readonly CompositionContainer _container;
        private readonly string _licenseFileDirectory;
        private readonly IVersionProvider _versionProvider;
        private readonly string _versionedLicenseFileName;
        private LicenseInfo _currentLicense;
        private ComputerHardwareInfo _hwInfo;
        private readonly SentinelHasp _sentinelHasp = new SentinelHasp();
        private Timer _sentinelHaspCheckTimer;
        private DriveVolumeChangeNotifier _usbKeyRemovalNotifier;
        private bool _isUiAccessRestricted;

        /// <summary>
        /// Initializes the singleton registration manager with the given version provider.
        /// </summary>
        /// <param name="versionProvider">
        /// The version provider.
        /// </param>
        private RegistrationManager(IVersionProvider versionProvider) {
            _versionProvider = versionProvider;

            // Falls back to the entry assembly version when no provider is given or it returns
            // null; if both are null, GetLicenseFileName throws.
            var version = versionProvider?.GetVersion() ?? Assembly.GetEntryAssembly()?.GetName().Version;

            // The file name carries major and minor only, so 3.2.0 and 3.2.7 share a licence file
            // but 3.3 does not.
            _versionedLicenseFileName = GetLicenseFileName(version);
            _licenseFileDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            var mefDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Only assemblies matching Licensing.*.dll next to this assembly are scanned;
            // CurrentMapper is imported from them.
            var catalog = new DirectoryCatalog(mefDir, "Licensing.*.dll");

            _catalog = new AggregateCatalog(catalog);
            _container = new CompositionContainer(_catalog);

            // Composition fills CurrentMapper; with no or several matching exports this throws and
            // the constructor fails.
            _container.ComposeParts(this);
        }

        /// <summary>
        /// Raised when the license key (Sentinel HASP or USB key) is no longer available.
        /// </summary>
        public event EventHandler LicenseKeyRemoved;

        /// <summary>
        /// Raised when <see cref="IsUiAccessRestricted"/> is set.
        /// </summary>
        public event EventHandler UiAccessChanged;

        /// <summary>
        /// Gets the singleton registration manager instance.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// <see cref="RegistrationManager.CreateInstance"/> has not been called before getting the <see cref="Instance"/>.
        /// </exception>
        public static RegistrationManager Instance {
            get {
                if( _instance == null ) {
                    throw new InvalidOperationException("CreateInstance() must be called first.");
                }

                return _instance;
            }
        }

        /// <summary>
        /// Gets the full path of the locally stored license file.
        /// </summary>
        private string LocalLicenseFilePath =>
            _licenseFileDirectory + "\\" + _versionedLicenseFileName;

        /// <summary>
        /// Gets the information of the hardware what makes the current instance unique.
        /// </summary>
        private ComputerHardwareInfo HwInfo => _hwInfo ?? (_hwInfo = new ComputerHardwareInfo());

        /// <summary>
        /// Gets the information of the current active license (if any).
        /// May be null.
        /// </summary>
        public LicenseInfo CurrentLicense {
            get => _currentLicense;
            // Re-initializes the mapper with the new licence's modules and features; setting null
            // leaves the mapper holding the previous licence's settings.
            private set {
                _currentLicense = value;

                if( value != null ) {
                    CurrentMapper.Initialize(
                        value.ModuleLicenseTypes,
                        value.AdditionalFeatures);
                }
            }
        }

        /// <summary>
        /// Gets the license mapper instance providing licensing information of the
        /// current application version regarding the current license information.
        /// </summary>
        [Import(typeof(ILicenseMapper))]
        public ILicenseMapper CurrentMapper { get; private set; }

        /// <summary>
        /// Gets whether the UI access is disabled due to the lack of a valid license.
        /// </summary>
        public bool IsUiAccessRestricted {
            get => _isUiAccessRestricted;
            // The event fires on every assignment, even when the value is unchanged.
            set {
                _isUiAccessRestricted = value;
                UiAccessChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Container and catalog are disposed before the HASP disconnect and timer stop.
        /// </summary>
        void IDisposable.Dispose() {
            _container.Dispose();
            _catalog.Dispose();

            // Clears the HASP time source so the licence stops calling into the disconnected key.
            CurrentLicense?.SetTamperproofTimeProvider(null);

            if (!_sentinelHasp.Disconnect()) {
                Log.Warn($"Failed to disconnect HASP! (status code {_sentinelHasp.LastStatusCode})");
            }

            if (_sentinelHaspCheckTimer != null) {
                _sentinelHaspCheckTimer.Stop();
                _sentinelHaspCheckTimer.Dispose();
                _sentinelHaspCheckTimer = null;
            }
        }

        /// <summary>
        /// Initializes the singleton registration manager with the given version provider.
        /// </summary>
        /// <param name="versionProvider">
        /// The version provider.
        /// </param>
        public static void CreateInstance(IVersionProvider versionProvider = null) {
            // A second call throws rather than replacing the live instance.
            if( _instance != null ) {
                throw new InvalidOperationException("CreateInstance() has already been called.");
            }

            _instance = new RegistrationManager(versionProvider);
        }

        /// <summary>
        /// Disposes the singleton registration manager instance.
        /// </summary>
        public static void DisposeInstance() {
            if( _instance == null ) {
                throw new InvalidOperationException("Instance already disposed.");
            }

            ((IDisposable)_instance).Dispose();
            // Cleared after disposal so CreateInstance can be called again.
            _instance = null;
        }

        /// <summary>
        /// Gets the version-dependent name for the license file.
        /// </summary>
        public static string GetLicenseFileName(Version version) {
            // Example: version 4.10 gives "license_v4_10.mrt".
            var name = $"license_v{version.Major}_{version.Minor}.mrt";
            return name;
        }

        /// <summary>
        /// Loads the applicable license.
        /// Checks the Sentinel HASP key first, then the USB key, then the locally stored license (last attempt).
        /// </summary>
        public void LoadApplicableLicense() {
            // Order matters: HASP first, then the USB key, then the local file; the first source
            // that yields a licence returns early.
            if (_sentinelHasp.Connect()) {
                LoadPortableLicenseFromSentinelHaspIfAny();

                if (CurrentLicense != null) {
                    // Re-checks the HASP every 30 seconds while a HASP licence is active.
                    _sentinelHaspCheckTimer = new Timer(30_000);
                    _sentinelHaspCheckTimer.Elapsed += delegate {
                        // Stopped while the check runs so slow checks cannot overlap; restarted at
                        // the end.
                        _sentinelHaspCheckTimer.Stop();

                        // Tries to reconnect before raising the event; a successful reconnect is
                        // not reported.
                        if (!_sentinelHasp.IsConnected && !_sentinelHasp.Connect()) {
                            LicenseKeyRemoved?.Invoke(this, EventArgs.Empty);
                        }

                        // Also runs after a failed reconnect, so LicenseKeyRemoved may be raised
                        // twice in one tick.
                        if (!CurrentLicense.IsHardwareValid(null, _sentinelHasp.GetHaspId())) {
                            LicenseKeyRemoved?.Invoke(this, EventArgs.Empty);
                        }

                        _sentinelHaspCheckTimer.Start();
                    };
                    _sentinelHaspCheckTimer.Start();

                    return;
                }
            }

            // Also logged when the HASP connected but held no usable licence.
            Log.Info($"Failed to connect to Sentinel HASP. (status code: {_sentinelHasp.LastStatusCode})");

            var portableDevice = UsbDriveSerialNumber.Search(UsbKeyDriveVolumeName);
            if (portableDevice != null) {
                LoadPortableLicenseFromUsbKeyIfAny(portableDevice.LogicalDiskId, portableDevice.UsbId);

                if (CurrentLicense != null) {
                    // Drops a notifier from an earlier load so only one watches the drive.
                    DeleteUsbKeyRemovalNotifierIfAny();

                    _usbKeyRemovalNotifier = new DriveVolumeChangeNotifier(
                        DriveVolumeChangeNotifierEventType.VolumeMounted |
                        DriveVolumeChangeNotifierEventType.VolumeDismounted,
                        portableDevice.LogicalDiskId);

                    // Any mount or dismount of that drive is reported as key removal.
                    _usbKeyRemovalNotifier.VolumeChanged += (s, e) => {
                        LicenseKeyRemoved?.Invoke(this, EventArgs.Empty);
                    };

                    return;
                }
            }

            // Reached when neither key gave a licence; CurrentLicense ends null if the local file
            // also fails.
            LoadLocalLicenseFromHiddenStorageIfAny();
        }

        private void DeleteUsbKeyRemovalNotifierIfAny() {
            _usbKeyRemovalNotifier?.Dispose();
            _usbKeyRemovalNotifier = null;
        }

        private void LoadLocalLicenseFromHiddenStorageIfAny() {
            // Cleared first so a failed load leaves no licence active.
            CurrentLicense = null;

            var licenseInfo = LoadValidHiddenLicenseIfAny(LocalLicenseFilePath);
            if (licenseInfo == null) {
                Log.Info("Failed to load a local license.");
                return;
            }

            if (!licenseInfo.IsHardwareValid(HwInfo)) {
                Log.Warn("The local license is incompatible with the connected HW!");
                return;
            }

            CurrentLicense = licenseInfo;
            // Rewrites the file to record this open time.
            WriteCurrentLicenseWithUpdatedDateToHiddenStorage();
        }

        private void LoadPortableLicenseFromSentinelHaspIfAny() {
            // Stays null on every early return below.
            CurrentLicense = null;

            var data = _sentinelHasp.Read();
            if (data == null) {
                Log.Warn($"Failed to read binary data from Sentinel HASP! (status code: {_sentinelHasp.LastStatusCode})");
                return;
            }

            var licenseInfo = LicenseInfo.ImportFromBinaryData(data, out var temporaryLicenseDays);
            if (licenseInfo == null) {
                Log.Warn("Failed to decode binary data retrieved from Sentinel HASP!");
                return;
            }
            licenseInfo.SetVersionProvider(_versionProvider);

            var tamperproofTime = _sentinelHasp.GetTamperproofTime();

            if (temporaryLicenseDays.HasValue) {
                // A temporary licence expires the given number of days after the key's own date,
                // or today if the key has no time; for example 14 days from 1 March gives 15
                // March.
                licenseInfo.ExpirationDate
                    = (tamperproofTime?.Date ?? DateTime.Today)
                        .AddDays(temporaryLicenseDays.Value);
            }

            if (tamperproofTime.HasValue) {
                // With a key clock, validity checks use the key's time instead of the PC clock.
                licenseInfo.SetTamperproofTimeProvider(_sentinelHasp);
            }

            if (!licenseInfo.IsLicenseValid()) {
                return;
            }

            if (!licenseInfo.IsHardwareValid(null, _sentinelHasp.GetHaspId())) {
                Log.Warn("The ID of Sentinel HASP is invalid!");
                return;
            }

            // A temporary licence is written back to the key after exporting, since its expiration
            // date is now fixed.
            if (temporaryLicenseDays.HasValue) {
                var invalidatedData = licenseInfo.ExportToBinaryData();
                _sentinelHasp.Write(invalidatedData);
            }

            CurrentLicense = licenseInfo;
        }

        private void LoadPortableLicenseFromUsbKeyIfAny(string usbKeyDrive, string usbKeyId) {
            CurrentLicense = null;

            // The USB licence uses the same versioned file name as the local one, in the drive
            // root.
            var licenseInfo = LoadValidHiddenLicenseIfAny(usbKeyDrive + "\\" + _versionedLicenseFileName);
            if (licenseInfo == null) {
                return;
            }

            // Only the USB ID is checked; computer hardware and HASP ID are passed as null.
            if (!licenseInfo.IsHardwareValid(null, null, usbKeyId)) {
                return;
            }

            CurrentLicense = licenseInfo;
        }

        private LicenseInfo LoadValidHiddenLicenseIfAny(string licenseFilePath) {
            if (!File.Exists(licenseFilePath)) {
                Log.Info("No local license found.");
                return null;
            }

            try {
                // The file is made accessible only for the duration of the read.
                using( new HiddenFileReadWriteEnabler(licenseFilePath)) {
                    var licenseInfo = LicenseInfo.Load(licenseFilePath);
                    licenseInfo.SetVersionProvider(_versionProvider);

                    if (licenseInfo.IsLicenseValid()) {
                        return licenseInfo;
                    }
                    
                    Log.Warn("Loaded license is not valid.");
                }
            }
            catch( Exception ex ) {
                // Any load error is logged and treated as no licence.
                Log.Error("License initialization failed!", ex);
            }

            return null;
        }

        private void WriteCurrentLicenseWithUpdatedDateToHiddenStorage() {
            using( new HiddenFileReadWriteEnabler(LocalLicenseFilePath) ) {
                // The open time is updated even if the save below fails, and only IOException is
                // caught.
                CurrentLicense.UpdateLastOpenDateTime();

                try {
                    CurrentLicense.Save(LocalLicenseFilePath);
                }
                catch( IOException ex ) {
                    Log.Error("Save license to file failed!", ex);
                }
            }
        }

        /// <summary>
        /// Imports the license specified by the givne path, makes sure that it applies to
        /// the current hardware, then sets it as the current license for this application instance.
        /// </summary>
        /// <returns>
        /// True, if the specified file was successfully imported.
        /// </returns>
        public bool ImportLicenseFile(string licenseFilePath) {
            // Load errors are not caught here and reach the caller.
            var license = LicenseInfo.Load(licenseFilePath);
            license.SetVersionProvider(_versionProvider);

            if (!license.IsLicenseValid()) {
                Log.Warn("License file is invalid.");
                return false;
            }

            // HASP licences live on the key and cannot be stored as a local file.
            if (license.BoundHwType == LicenseBoundHardwareType.SentinelHaspBound) {
                Log.Warn("Specified license file is a Sentinel HASP Key License, thus cannot be imported.");
                return false;
            }

            if (!license.IsHardwareValid(HwInfo)) {
                Log.Warn("Specified license file contains HW specification which does not correspond to this PC.");
                return false;
            }

            if( CurrentLicense != null ) {
                // Keeps the previous open time, so the new licence continues from it.
                license.LastOpenDateTime = CurrentLicense.LastOpenDateTime;
            }

            CurrentLicense = license;
            WriteCurrentLicenseWithUpdatedDateToHiddenStorage();

            var loglineMessage = $"New License imported." +
                $"\n\tmodules: {CurrentLicense.ModuleLicenseTypes}" +
                $"\n\tdesignation: {CurrentLicense.LicenseDesignation}" +
                $"\n\tRemaining days: {CurrentLicense.RemainingDays}";

            Log.Info(loglineMessage);

            return true;
        }

        /// <summary>
        /// Only testing licences may change modules; the change is saved back to wherever the
        /// licence is bound.
        /// </summary>
        public void ChangeLicenseModulesAndSave(LicenseModuleType licenseModuleTypes) {
            if (CurrentLicense == null) {
                throw new InvalidOperationException("There is no license present!");
            }

            if (CurrentLicense.LicenseDesignation != LicenseDesignation.TestingOnly) {
                throw new NotSupportedException("Only testing licenses may have their modules changed.");
            }

            // The change is applied in memory before saving, so a failed save still leaves the new
            // modules active.
            CurrentLicense.ModuleLicenseTypes = licenseModuleTypes;

            switch (CurrentLicense.BoundHwType) {
                case LicenseBoundHardwareType.ComputerHwBound: {
                    WriteCurrentLicenseWithUpdatedDateToHiddenStorage();
                    break;
                }

                case LicenseBoundHardwareType.UsbKeyBound: {
                    var device = UsbDriveSerialNumber.Search(UsbKeyDriveVolumeName);
                    if (device == null) {
                        throw new InvalidOperationException();
                    }

                    // Uses the licence's own app version, which may name a file different from the
                    // one loaded at startup.
                    var keyLicenseFilePath = device.LogicalDiskId + "\\" + GetLicenseFileName(CurrentLicense.AppVersion);
                    using (new HiddenFileReadWriteEnabler(keyLicenseFilePath)) {
                        CurrentLicense.Save(keyLicenseFilePath);
                    }

                    break;
                }

                case LicenseBoundHardwareType.SentinelHaspBound: {
                    var data = CurrentLicense.ExportToBinaryData();
                    _sentinelHasp.Write(data);
                    break;
                }

                default: {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Gets the max number of PointProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxPointProbeCount =>
            CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                int.MaxValue
                : 2;

        /// <summary>
        /// Gets the max number of RigidPlaneProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxRigidPlaneProbeCount =>
            CurrentMapper.GetFeatureBool(LicensedFeature.SceneForm_MotionRemoval) ?
                int.MaxValue
                : 0;

        /// <summary>
        /// Gets the max number of LineProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxLineProbeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_LineProbe) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;

        /// <summary>
        /// Gets the max number of ChainProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxChainProbeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_ChainProbe) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;

        /// <summary>
        /// Gets the max number of PolylineProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxPolylineProbeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_PolylineProbe) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;

        /// <summary>
        /// Gets the max number of TorsionProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxTorsionProbeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_TorsionProbe) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;

        /// <summary>
        /// Gets the max number of ForceGaugeProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxForceGaugeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_ForceGauge) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;

        /// <summary>
        /// Gets the max number of StrainGaugeProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxStrainGaugeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_StrainGauge) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;

        /// <summary>
        /// Gets the max number of NeckGaugeProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxNeckGaugeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_NeckGauge) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;
        /// <summary>
        /// Gets the max number of PointGroupProbe instances allowed by the currently active license.
        /// </summary>
        public int MaxPointGroupCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_PointGroup) ? 0 :
            CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                int.MaxValue
                : 1;

        public int MaxCrackProbeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_CrackProbe) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;

        public int MaxAngleProbeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_AngleProbe) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;

        public int MaxShearProbeCount =>
            !CurrentMapper.GetFeatureBool(LicensedFeature.Probes_ShearProbe) ? 0 :
                CurrentMapper.GetFeatureBool(LicensedFeature.Probes_UnlimitedProbeCount) ?
                    int.MaxValue
                    : 1;
    }
}
