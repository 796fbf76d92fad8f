/*
 * Holds a software license: the modules and features it grants, whether it is bound to a
 * computer's hardware, a Sentinel HASP key or a USB key, its expiry and the application version it
 * targets. Licenses are built by the three Create factories, or read back by Load, which
 * deserializes the DataContract members through a CryptedBinaryStream; Save writes them the same
 * way. The time and version providers are not serialized, so callers attach them after loading.
 * Then IsLicenseValid checks version, expiry and binding consistency, and IsHardwareValid checks
 * the binding against the current machine or key. HASP-bound licenses also round-trip through a
 * compact byte layout via ExportToBinaryData and ImportFromBinaryData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using EvraRen.Utilities;

namespace EvraRen.LicenseManager
{
    /// <summary>
    /// Only members marked DataMember are persisted by Load and Save; the provider fields and the
    /// logger are not, and DataContractSerializer runs no constructor, so they start out null on a
    /// loaded instance.
    /// </summary>
    [DataContract]
    public sealed class LicenseInfo
    {
        #region constant private fields

        /// <summary>
        /// Minimum number of the six non-motherboard parts that must match in IsComputerHwValid,
        /// e.g. 4 of 6 passes and 2 of 6 fails.
        /// </summary>
        private const int NumberOfCompatibleComputerHwParts = 3;
        /// <summary>
        /// Save refuses to write unless the target drive has more than 10 MiB (10 * 1024 * 1024
        /// bytes) free.
        /// </summary>
        private const Int64 MinAvailFreeSpace = 10 * 1024 * 1024;

        #endregion constant private fields

        #region DataContract fields

        /// <summary>
        /// Serialized through this backing field rather than the property, so deserialization
        /// bypasses the TestingOnly check in the property setter.
        /// </summary>
        [DataMember(Name = "ModuleLicenseTypes")]
        private LicenseModuleType _moduleLicenseTypes;

        #endregion DataContract fields

        #region private fields

        /// <summary>
        /// Source of a clock the system time cannot skew; when null, RemainingDays falls back to
        /// DateTime.Today plus the LastOpenDateTime rollback check.
        /// </summary>
        private ITamperproofTimeProvider _timeProvider;

        /// <summary>
        /// When null, IsAppVersionValid falls back to the entry assembly's version.
        /// </summary>
        private IVersionProvider _versionProvider;

        #endregion private fields

        #region private static readonly fields

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion private static readonly fields

        #region private constructors

        /// <summary>
        /// LastOpenDateTime starts at DateTime.MinValue, so the first UpdateLastOpenDateTime call
        /// always moves it to today if the license has not expired.
        /// </summary>
        private LicenseInfo(LicenseModuleType modules, LicensedFeature[] additionalFeatures, LicenseDesignation designation, LicenseBoundHardwareType boundHwType, CustomerInfo customerInfo, ComputerHardwareInfo hwInfo, UInt32 serialNumber, uint? projectId, DateTime expirationDate, System.Version appVersion, string usbKeyId = null)
        {
            _moduleLicenseTypes = modules;
            this.AdditionalFeatures = additionalFeatures;
            this.LicenseDesignation = designation;
            this.BoundHwType = boundHwType;
            this.CustomerInfo = customerInfo;
            this.ComputerHwInfo = hwInfo;
            this.SerialNumber = serialNumber;
            this.ProjectId = projectId;
            this.ExpirationDate = expirationDate;
            this.LastOpenDateTime = DateTime.MinValue;
            this.AppVersion = appVersion;
            this.UsbKeyIdentifier = usbKeyId;
        }

        #endregion private constructors

        #region private properties

        /// <summary>
        /// Null when no provider is attached or the provider itself returns null.
        /// </summary>
        private DateTime? TamperproofTime
        {
            get { return _timeProvider?.GetTamperproofTime(); }
        }

        #endregion private properties

        #region public method implementations

        /// <summary>
        /// Whole days left until ExpirationDate, never negative. With no tamperproof time, a
        /// LastOpenDateTime later than today means the clock was moved back since the last recorded
        /// open; the comparison date then becomes DateTime.MaxValue, the difference is negative and
        /// the result is 0. Example: expiration 10 days from today and LastOpenDateTime yesterday
        /// gives 10; LastOpenDateTime tomorrow gives 0. A non-expiring license (MaxValue) skips the
        /// rollback check.
        /// </summary>
        public int RemainingDays
        {
            get
            {
                DateTime comparisonDate;
                if (TamperproofTime != null)
                {
                    comparisonDate = TamperproofTime.Value.Date;
                }
                else
                {
                    comparisonDate = DateTime.Today;
                    if (ExpirationDate != DateTime.MaxValue && LastOpenDateTime > comparisonDate)
                    {
                        comparisonDate = DateTime.MaxValue;
                    }
                }
                var remainingDays = (ExpirationDate - comparisonDate).Days;
                return remainingDays < 0 ? 0 : remainingDays;
            }
        }

        /// <summary>
        /// Checks the license data only, not the current machine: major/minor version match, expiry
        /// unless ExpirationDate is MaxValue, and that the stored HW info and USB key ID are
        /// present or absent exactly as the bound type requires, matching what each Create factory
        /// sets.
        /// </summary>
        public bool IsLicenseValid()
        {
            if (!IsAppVersionValid())
            {
                Log.Warn("License file is exposed for different application version.");
                return false;
            }

            if (ExpirationDate != DateTime.MaxValue && RemainingDays <= 0)
            {
                Log.Warn("License file is expired.");
                return false;
            }
            switch (BoundHwType)
            {
                case LicenseBoundHardwareType.ComputerHwBound:
                    return ComputerHwInfo != null && UsbKeyIdentifier == null;
                case LicenseBoundHardwareType.SentinelHaspBound:
                    return ComputerHwInfo == null && UsbKeyIdentifier == null;
                case LicenseBoundHardwareType.UsbKeyBound:
                    return ComputerHwInfo == null && UsbKeyIdentifier != null;
                default:
                    Log.Warn("Invalid license bound HW type.");
                    return false;
            }
        }

        #endregion public method implementations

        #region internal method implementations

        /// <summary>
        /// Dispatches on BoundHwType to the matching check; only the argument for that type is
        /// used, so e.g. a HASP-bound license ignores currentHwInfo.
        /// </summary>
        internal bool IsHardwareValid(ComputerHardwareInfo currentHwInfo, string haspIdentifier = null, string usbKeyIdentifier = null)
        {
            switch (BoundHwType)
            {
                case LicenseBoundHardwareType.ComputerHwBound:
                    return IsComputerHwValid(currentHwInfo);
                case LicenseBoundHardwareType.SentinelHaspBound:
                    return IsHaspValid(haspIdentifier);
                case LicenseBoundHardwareType.UsbKeyBound:
                    return IsUsbKeyValid(usbKeyIdentifier);
                default:
                    Log.Warn("Invalid license HW bound type.");
                    return false;
            }
        }

        /// <summary>
        /// Opens the file through CryptedBinaryStream and deserializes a LicenseInfo; providers
        /// must be set afterwards with SetTamperproofTimeProvider and SetVersionProvider.
        /// </summary>
        internal static LicenseInfo Load(string inputFilePath)
        {
            using (var cryptedStream = new CryptedBinaryStream(inputFilePath, false))
            {
                var serializer = new DataContractSerializer(typeof(LicenseInfo));
                return (LicenseInfo)serializer.ReadObject(cryptedStream.CryptedStream);
            }
        }

        /// <summary>
        /// Serializes every DataMember, including LastOpenTime, so an UpdateLastOpenDateTime change
        /// persists only once Save is called.
        /// </summary>
        internal void Save(string newFilePath)
        {
            if (newFilePath == null)
                throw new ArgumentNullException("newFilePath");

            // Free space is measured on the root of the target path's drive.
            var driveInfo = new DriveInfo(Path.GetPathRoot(newFilePath));
            var availFreeSpace = driveInfo.AvailableFreeSpace;

            // Strictly greater: exactly 10 MiB free still throws IOException after logging.
            if (availFreeSpace > MinAvailFreeSpace)
            {
                using (var cryptedStream = new CryptedBinaryStream(newFilePath, true))
                {
                    var serializer = new DataContractSerializer(typeof(LicenseInfo));
                    serializer.WriteObject(cryptedStream.CryptedStream, this);
                }
            }
            else
            {
                Log.Warn("Not enough free space on selected drive.");
                throw new IOException("Not enough free space on selected drive.");
            }
        }

        /// <summary>
        /// Must be called after Load or creation for RemainingDays and IsLicenseValid to use the
        /// tamperproof clock.
        /// </summary>
        internal void SetTamperproofTimeProvider(ITamperproofTimeProvider timeProvider)
        {
            _timeProvider = timeProvider;
        }

        internal void SetVersionProvider(IVersionProvider versionProvider)
        {
            _versionProvider = versionProvider;
        }

        /// <summary>
        /// Moves LastOpenDateTime forward only, never back, and only while today is not past
        /// ExpirationDate; RemainingDays compares against this value to spot a clock set backwards.
        /// </summary>
        internal void UpdateLastOpenDateTime()
        {
            if (LastOpenDateTime < DateTime.Today && DateTime.Today <= ExpirationDate)
            {
                LastOpenDateTime = DateTime.Today;
            }
        }

        #endregion internal method implementations

        #region private method implementations

        /// <summary>
        /// A license without AppVersion is never valid.
        /// </summary>
        private bool IsAppVersionValid()
        {
            if (AppVersion == null)
                return false;

            // Chooses the running version: provider first, then the entry assembly, and finally an
            // empty Version (0.0) when neither yields one.
            var appVersion = _versionProvider?.GetVersion()
                             ?? Assembly.GetEntryAssembly()?.GetName().Version
                             ?? new Version();

            // Build and revision are ignored, so a 3.2 license accepts 3.2.7 but rejects 3.3.0.
            return appVersion.Major == AppVersion.Major && appVersion.Minor == AppVersion.Minor;
        }

        /// <summary>
        /// The motherboard must match and at least NumberOfCompatibleComputerHwParts of the other
        /// six parts must match. Lists are sorted by ToString on both sides before SequenceEqual,
        /// so element order does not matter, but count and content do. Example: OS, processors, GPU
        /// and HDD match while memory and network differ gives 4, which passes if the motherboard
        /// matches.
        /// </summary>
        private bool IsComputerHwValid(ComputerHardwareInfo info)
        {
            if (info == null)
                return false;

            var numberOfCompatibleParts = 0;

            // Every mismatch is logged with expected and found values before the verdict, so one
            // call reports all differing parts.
            if (ComputerHwInfo.OperatingSystemInfo.Equals(info.OperatingSystemInfo))
                numberOfCompatibleParts++;
            else
                Log.Warn($"Licensed Operating System mismatch - expected:\n{ComputerHwInfo.OperatingSystemInfo}\nbut found:\n{info.OperatingSystemInfo}");

            if (ComputerHwInfo.ProcessorInfoList.OrderBy(item => item.ToString()).SequenceEqual(info.ProcessorInfoList.OrderBy(item => item.ToString())))
                numberOfCompatibleParts++;
            else
                Log.Warn("Licensed Processor mismatch - expected:\n" + string.Join(Environment.NewLine, ComputerHwInfo.ProcessorInfoList.Select(item => item.ToString())) + "\nbut found:\n" + string.Join(Environment.NewLine, info.ProcessorInfoList.Select(item => item.ToString())));

            if (ComputerHwInfo.MemoryInfoList.OrderBy(item => item.ToString()).SequenceEqual(info.MemoryInfoList.OrderBy(item => item.ToString())))
                numberOfCompatibleParts++;
            else
                Log.Warn("Licensed Memory mismatch - expected:\n" + string.Join(Environment.NewLine, ComputerHwInfo.MemoryInfoList.Select(item => item.ToString())) + "\nbut found:\n" + string.Join(Environment.NewLine, info.MemoryInfoList.Select(item => item.ToString())));

            if (ComputerHwInfo.NetworkInterfaces.OrderBy(item => item.ToString()).SequenceEqual(info.NetworkInterfaces.OrderBy(item => item.ToString())))
                numberOfCompatibleParts++;
            else
                Log.Warn("Licensed Network Interfaces mismatch - expected:\n" + string.Join(Environment.NewLine, ComputerHwInfo.NetworkInterfaces.Select(item => item.ToString())) + "\nbut found:\n" + string.Join(Environment.NewLine, info.NetworkInterfaces.Select(item => item.ToString())));

            if (ComputerHwInfo.GpuInfoList.OrderBy(item => item.ToString()).SequenceEqual(info.GpuInfoList.OrderBy(item => item.ToString())))
                numberOfCompatibleParts++;
            else
                Log.Warn("Licensed GPU mismatch - expected:\n" + string.Join(Environment.NewLine, ComputerHwInfo.GpuInfoList.Select(item => item.ToString())) + "\nbut found:\n" + string.Join(Environment.NewLine, info.GpuInfoList.Select(item => item.ToString())));

            if (ComputerHwInfo.HddInfoList.OrderBy(item => item.ToString()).SequenceEqual(info.HddInfoList.OrderBy(item => item.ToString())))
                numberOfCompatibleParts++;
            else
                Log.Warn("Licensed HDD mismatch - expected:\n" + string.Join(Environment.NewLine, ComputerHwInfo.HddInfoList.Select(item => item.ToString())) + "\nbut found:\n" + string.Join(Environment.NewLine, info.HddInfoList.Select(item => item.ToString())));

            // Checked last so the other mismatches are logged first; a motherboard mismatch fails
            // regardless of the count.
            if (ComputerHwInfo.MotherboardInfo.Equals(info.MotherboardInfo))
            {
                return numberOfCompatibleParts >= NumberOfCompatibleComputerHwParts;
            }
            Log.Warn($"Licensed Motherboard mismatch - expected:\n{ComputerHwInfo.MotherboardInfo}\nbut found:\n{info.MotherboardInfo}");
            return false;
        }
        
        /// <summary>
        /// The HASP identifier is not stored; the serial number must equal the absolute value of
        /// the identifier string's hash code, cast to uint.
        /// </summary>
        private bool IsHaspValid(string haspIdentifier)
        {
            if (haspIdentifier == null)
                return false;

            return this.SerialNumber == (UInt32)Math.Abs(haspIdentifier.GetHashCode());
        }

        /// <summary>
        /// Exact, case-sensitive string comparison against the stored identifier.
        /// </summary>
        private bool IsUsbKeyValid(string usbKeyIdentifier)
        {
            if (usbKeyIdentifier == null)
                return false;

            return this.UsbKeyIdentifier == usbKeyIdentifier;
        }

        #endregion private method implementations

        #region constructors

        /// <summary>
        /// Leaves UsbKeyIdentifier null, as IsLicenseValid requires for computer-bound licenses.
        /// </summary>
        internal static LicenseInfo CreateComputerHwBoundLicense(LicenseModuleType modules, LicensedFeature[] additionalFeatures, LicenseDesignation designation, CustomerInfo customerInfo, ComputerHardwareInfo hwInfo, uint serialNumber, uint? projectId, DateTime expirationDate, System.Version appVersion)
        {
            return new LicenseInfo(modules, additionalFeatures, designation, LicenseBoundHardwareType.ComputerHwBound, customerInfo, hwInfo, serialNumber, projectId, expirationDate, appVersion);
        }

        /// <summary>
        /// Stores neither customer nor hardware info; the HASP match relies on SerialNumber alone.
        /// </summary>
        internal static LicenseInfo CreateSentinelHaspBoundLicense(LicenseModuleType modules, LicensedFeature[] additionalFeatures, LicenseDesignation designation, uint serialNumber, uint projectId, DateTime expirationDate, System.Version appVersion)
        {
            return new LicenseInfo(modules, additionalFeatures, designation, LicenseBoundHardwareType.SentinelHaspBound, null, null, serialNumber, projectId, expirationDate, appVersion);
        }

        /// <summary>
        /// USB-key licenses are always ReleaseToCustomer, never expire (DateTime.MaxValue) and
        /// carry no project ID or hardware info.
        /// </summary>
        internal static LicenseInfo CreateUsbKeyBoundLicense(LicenseModuleType modules, LicensedFeature[] additionalFeatures, CustomerInfo customerInfo, uint serialNumber, System.Version appVersion, string usbKeyIdentifier)
        {
            return new LicenseInfo(modules, additionalFeatures, LicenseDesignation.ReleaseToCustomer, LicenseBoundHardwareType.UsbKeyBound, customerInfo, null, serialNumber, null, DateTime.MaxValue, appVersion, usbKeyIdentifier);
        }

        #endregion constructors

        #region public properties

        /// <summary>
        /// The setter is the only mutation path after creation and is limited to TestingOnly
        /// licenses.
        /// </summary>
        public LicenseModuleType ModuleLicenseTypes
        {
            get
            {
                return _moduleLicenseTypes;
            }
            internal set
            {
                if (LicenseDesignation != LicenseDesignation.TestingOnly)
                    throw new NotSupportedException("Module license types can only be changed in a license for testing!");

                _moduleLicenseTypes = value;
            }
        }

        [DataMember(Name = "AdditionalFeatures")]
        public EvraRen.LicenseManager.LicensedFeature[] AdditionalFeatures { get; private set; }

        [DataMember(Name = "LicenseDesignation")]
        public LicenseDesignation LicenseDesignation { get; private set; }

        [DataMember(Name = "BoundHWType")]
        public EvraRen.LicenseManager.LicenseBoundHardwareType BoundHwType { get; private set; }

        [DataMember(Name = "CustomerInfo")]
        public  CustomerInfo CustomerInfo { get; private set; }

        [DataMember(Name = "HWInfo")]
        public EvraRen.Utilities.ComputerHardwareInfo ComputerHwInfo { get; private set; }

        [DataMember(Name = "SerialNumber")]
        public uint SerialNumber { get; private set; }

        [DataMember(Name = "ProjectId")]
        public uint? ProjectId { get; private set; }

        /// <summary>
        /// DateTime.MaxValue throughout this class means the license never expires.
        /// </summary>
        [DataMember(Name = "ExpirationDate")]
        public DateTime ExpirationDate { get; internal set; }

        /// <summary>
        /// Last day the license was opened before expiry; persisted so clock rollback can be
        /// detected across runs.
        /// </summary>
        [DataMember(Name = "LastOpenTime")]
        public DateTime LastOpenDateTime { get; internal set; }

        [DataMember(Name = "AppVersion")]
        public System.Version AppVersion { get; private set; }

        [DataMember(Name = "UsbKeyIdentifier")]
        public string UsbKeyIdentifier { get; private set; }

        #endregion public properties

        #region internal static methods

        /// <summary>
        /// Parses the layout written by ExportToBinaryData: format byte, module types (int),
        /// feature count (byte), one byte per feature, designation byte, bound-type byte, serial
        /// (uint), version major and minor (int each), project ID (uint), then optional time data.
        /// Any truncated field, unknown format or non-HASP bound type returns null rather than
        /// throwing; bytes past the last field are ignored. A license without features and without
        /// time data needs 24 bytes.
        /// </summary>
        internal static LicenseInfo ImportFromBinaryData(byte[] data, out int? validityTimeDays)
        {
            validityTimeDays = null;
            if (data == null)
                throw new ArgumentNullException("data");

            // Empty input is treated as no license, unlike null which throws.
            if (data.Length == 0)
                return null;

            var movingIndex = 0;

            var binaryDataFormatTypeValue = PopByteSafely(data, ref movingIndex);
            if (!binaryDataFormatTypeValue.HasValue)
                return null;

            var dataFormat = (BinaryDataFormatType)binaryDataFormatTypeValue.Value;
            // Only the three HASP V2 formats are accepted.
            if (dataFormat != BinaryDataFormatType.SentinelHaspV2 && dataFormat != BinaryDataFormatType.SentinelHaspV2TimePreInit && dataFormat != BinaryDataFormatType.SentinelHaspV2TimePostInit)
                return null;

            var moduleLicenseTypesValue = PopIntSafely(data, ref movingIndex);
            if (!moduleLicenseTypesValue.HasValue)
                return null;

            var featuresCountValue = PopByteSafely(data, ref movingIndex);
            if (!featuresCountValue.HasValue)
                return null;

            var features = new LicensedFeature[featuresCountValue.Value];
            for (int i = 0; i < features.Length; i++)
            {
                var feature = PopByteSafely(data, ref movingIndex);
                if (!feature.HasValue)
                    return null;

                features[i] = (LicensedFeature)feature.Value;
            }

            var designationTypeValue = PopByteSafely(data, ref movingIndex);
            if (!designationTypeValue.HasValue)
                return null;

            var boundHardwareTypeValue = PopByteSafely(data, ref movingIndex);
            if (!boundHardwareTypeValue.HasValue)
                return null;

            // Only HASP-bound licenses are encoded in this format.
            if (boundHardwareTypeValue.Value != (byte)LicenseBoundHardwareType.SentinelHaspBound)
                return null;

            var serialNumberValue = PopUIntSafely(data, ref movingIndex);
            if (!serialNumberValue.HasValue)
                return null;

            var appVersionMajorValue = PopIntSafely(data, ref movingIndex);
            if (!appVersionMajorValue.HasValue)
                return null;

            var appVersionMinorValue = PopIntSafely(data, ref movingIndex);
            if (!appVersionMinorValue.HasValue)
                return null;

            var appVersion = new Version(appVersionMajorValue.Value, appVersionMinorValue.Value);

            var projectIdValue = PopUIntSafely(data, ref movingIndex);
            if (!projectIdValue.HasValue)
                return null;

            // Stays MaxValue (no expiry) for plain V2 and for TimePreInit.
            var expirationTime = DateTime.MaxValue;

            switch (dataFormat)
            {
                // TimePreInit carries a day count instead of a date; it is returned through
                // validityTimeDays and the license itself gets no expiration date.
                case BinaryDataFormatType.SentinelHaspV2TimePreInit:
                    var validityTimeDayValue = PopIntSafely(data, ref movingIndex);
                    if (!validityTimeDayValue.HasValue)
                        return null;

                    validityTimeDays = validityTimeDayValue.Value;
                    break;
                // TimePostInit carries a fixed date as day byte, month byte and int year, 6 bytes
                // in total; values that do not form a valid date make the DateTime constructor
                // throw.
                case BinaryDataFormatType.SentinelHaspV2TimePostInit:
                    var expDayValue = PopByteSafely(data, ref movingIndex);
                    if (!expDayValue.HasValue)
                        return null;

                    var expMonthValue = PopByteSafely(data, ref movingIndex);
                    if (!expMonthValue.HasValue)
                        return null;

                    var expYearValue = PopIntSafely(data, ref movingIndex);
                    if (!expYearValue.HasValue)
                        return null;

                    // Produces a date at midnight, so time of day is not encoded.
                    expirationTime = new DateTime(expYearValue.Value, expMonthValue.Value, expDayValue.Value);
                    break;
                default:
                    break;
            }
            return CreateSentinelHaspBoundLicense((LicenseModuleType)moduleLicenseTypesValue.Value, features, (LicenseDesignation)designationTypeValue.Value, serialNumberValue.Value, projectIdValue.Value, expirationTime, appVersion);
        }

        /// <summary>
        /// Advances movingIndex only when a byte was read, so a null result leaves the index where
        /// it was.
        /// </summary>
        private static byte? PopByteSafely(byte[] data, ref int movingIndex)
        {
            if (data.Length <= movingIndex)
                return null;

            var extractedData = data[movingIndex];
            movingIndex++;

            return extractedData;
        }

        /// <summary>
        /// Needs 4 bytes from movingIndex; e.g. with 10 bytes and index 7, 7 + 4 = 11 exceeds 10
        /// and null is returned. BitConverter uses the machine's byte order, which export must
        /// share.
        /// </summary>
        private static int? PopIntSafely(byte[] data, ref int movingIndex)
        {
            if (data.Length < movingIndex + 4)
                return null;

            var extractedData = BitConverter.ToInt32(data, movingIndex);
            movingIndex = movingIndex + 4;

            return extractedData;
        }

        private static uint? PopUIntSafely(byte[] data, ref int movingIndex)
        {
            if (data.Length < movingIndex + 4)
                return null;

            var extractedData = BitConverter.ToUInt32(data, movingIndex);
            movingIndex = movingIndex + 4;

            return extractedData;
        }

        #endregion internal static methods

        #region internal methods

        /// <summary>
        /// Writes the layout read by ImportFromBinaryData and throws NotSupportedException unless
        /// the license is HASP-bound and has a project ID. The format byte and the trailing time
        /// data are chosen by the same precedence: an explicit validityTimeDays, then a real
        /// ExpirationDate, else no time data.
        /// </summary>
        internal byte[] ExportToBinaryData(int? validityTimeDays = null)
        {
            if (BoundHwType != LicenseBoundHardwareType.SentinelHaspBound)
                throw new NotSupportedException("Only licenses for Sentinel HASP are currently supported for binary export.");

            if (!ProjectId.HasValue)
                throw new NotSupportedException("Project ID is supposed to be known during export.");

            var data = new List<byte>();

            // A supplied validity period takes precedence over any stored ExpirationDate.
            if (validityTimeDays != null)
            {
                data.Add((byte)BinaryDataFormatType.SentinelHaspV2TimePreInit);
            }
            else if (ExpirationDate != DateTime.MaxValue)
            {
                data.Add((byte)BinaryDataFormatType.SentinelHaspV2TimePostInit);
            }
            else
            {
                data.Add((byte)BinaryDataFormatType.SentinelHaspV2);
            }

            data.AddRange(BitConverter.GetBytes((int)ModuleLicenseTypes));

            data.Add((byte)AdditionalFeatures.Length);

            data.AddRange(AdditionalFeatures.Select(feature => (byte)feature));

            data.Add((byte)LicenseDesignation);

            data.Add((byte)BoundHwType);

            data.AddRange(BitConverter.GetBytes(SerialNumber));

            data.AddRange(BitConverter.GetBytes(AppVersion.Major));

            data.AddRange(BitConverter.GetBytes(AppVersion.Minor));

            data.AddRange(BitConverter.GetBytes(ProjectId.Value));

            // Must follow the same branch order as the format byte above, or the importer would
            // read the wrong trailing fields. E.g. a PostInit license adds 6 bytes, a PreInit one
            // adds 4.
            if (validityTimeDays != null)
            {
                data.AddRange(BitConverter.GetBytes(validityTimeDays.Value));
            }
            else if (ExpirationDate != DateTime.MaxValue)
            {
                data.Add((byte)ExpirationDate.Day);
                data.Add((byte)ExpirationDate.Month);
                data.AddRange(BitConverter.GetBytes(ExpirationDate.Year));
            }

            return data.ToArray();
        }

        /// <summary>
        /// Builds a multi-line human-readable summary; project ID, expiration date, customer info
        /// and USB key lines appear only when set, and the date uses the invariant culture so
        /// output does not vary by locale.
        /// </summary>
        public override string ToString()
        {
            var sb = string.Empty;

            sb += "App Version:        " + AppVersion + Environment.NewLine;

            sb += "Serial Number:      " + SerialNumber + Environment.NewLine;

            if (ProjectId != null)
                sb += "Project ID:         " + ProjectId + Environment.NewLine;

            sb += "License Modules:    " + string.Join(" | ", FlagEnumHelpers.EnumerateFlags(ModuleLicenseTypes, true).Select(item => item.ToString()).ToArray()) + Environment.NewLine;

            sb += "Additional Features: " + string.Join(" | ", AdditionalFeatures) + Environment.NewLine;

            sb += "Designation:        " + LicenseDesignation + Environment.NewLine;

            if (ExpirationDate != DateTime.MaxValue)
                sb += "Expiration Date:    " + ExpirationDate.ToString(CultureInfo.InvariantCulture) + Environment.NewLine;

            sb += "Bound HW Type:      " + BoundHwType + Environment.NewLine;

            if (CustomerInfo != null)
                sb += CustomerInfo.ToString();

            if (UsbKeyIdentifier != null)
                sb += "USB Key Identifier: " + UsbKeyIdentifier + Environment.NewLine;

            return sb;
        }

        #endregion internal methods
    }
}
