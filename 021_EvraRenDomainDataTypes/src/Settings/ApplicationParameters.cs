/*
 * Holds application-wide settings: interface language, password options, free-disk-space time
 * thresholds, UI refresh rates and a CPU core limit, each described for a property grid by
 * localized attributes. Several setters check a range and throw ArgumentOutOfRangeException, so a
 * value outside its range never reaches its field. The two thresholds are persisted as tick counts
 * in long properties, while their TimeSpan views are XmlIgnore, so XML serialization stores only
 * the ticks. CultureInfo is derived on each read from Language through a static map. CpuCoreLimit
 * turns 0 into the machine's processor count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using EvraRen.LicenseManager;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    public class ApplicationParameters : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// English maps to the invariant culture, Czech to a specific culture, and the others to
        /// neutral cultures. A Language value missing from this map makes the CultureInfo getter
        /// throw KeyNotFoundException from the dictionary indexer.
        /// </summary>
        static readonly Dictionary<SupportedLanguage, CultureInfo> LanguageToCultureInfoMap = new Dictionary<SupportedLanguage, CultureInfo>
            {
                {SupportedLanguage.English, new CultureInfo(string.Empty)},
                {SupportedLanguage.Czech, new CultureInfo("cs-CZ")},
                {SupportedLanguage.Polish, new CultureInfo("pl")},
                {SupportedLanguage.German, new CultureInfo("de")},
                {SupportedLanguage.Chinese, new CultureInfo("zh")},
                {SupportedLanguage.Korean, new CultureInfo("ko")},
                {SupportedLanguage.Japanese, new CultureInfo("ja")}
            };

        /// <summary>
        /// This starts at 0 but the constructor assigns through the setter, so after construction
        /// it holds the processor count.
        /// </summary>
        private int _cpuCoreLimit;
        /// <summary>
        /// These two defaults come from field initializers because the constructor does not set
        /// them; later changes go through the range-checked setters.
        /// </summary>
        private int _uiRefreshNthWhenRunning = 2;
        private int _uiRefreshRateHzWhenIdle = 5;

        public ApplicationParameters()
        {
            Language = SupportedLanguage.English;
            RequestPasswordOnStart = true;
            HashedPassword = PasswordHash.CreateHash(string.Empty);
            // Going through the TimeSpan setters stores tick counts. Two minutes is 1,200,000,000
            // ticks and ten seconds is 100,000,000, at 10,000,000 ticks per second.
            FreeDiskSpaceTimeThresholdForWarning = TimeSpan.FromMinutes(2);
            FreeDiskSpaceTimeThresholdForFail = TimeSpan.FromSeconds(10);
            // Through the setter, as loading does: no limit is stored as the core count.
            CpuCoreLimit = 0;
        }

        [LocalizedDisplayName(ResourceType.Settings, "language")]
        [LocalizedDescription(ResourceType.Settings, "languageDesc")]
        [TypeConverter(typeof(DescriptionEnumConverter))]
        public SupportedLanguage Language
        {
            get;
            set;
        }

        [Browsable(false)]
        public CultureInfo CultureInfo {
            get { return LanguageToCultureInfoMap[Language]; }
        }

        [Browsable(false)]
        [LicenseBound(RequiresFullUiAccess = true)]
        [LocalizedDisplayName(ResourceType.Settings, "requestPassword")]
        [LocalizedDescription(ResourceType.Settings, "requestPasswordDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool RequestPassword
        {
            get;
            set;
        }

        [Browsable(false)]
        public string HashedPassword
        {
            get;
            set;
        }

        [Browsable(false)]
        [LicenseBound(RequiresFullUiAccess = true)]
        [LocalizedDisplayName(ResourceType.Settings, "requestPasswordOnStart")]
        [LocalizedDescription(ResourceType.Settings, "requestPasswordOnStartDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool RequestPasswordOnStart
        {
            get;
            set;
        }

        [Browsable(false)]
        [LicenseBound(RequiresFullUiAccess = true)]
        [LocalizedDisplayName(ResourceType.Settings, "allowRestrictedAccess")]
        [LocalizedDescription(ResourceType.Settings, "allowRestrictedAccessDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool AllowRestrictedAccess
        {
            get;
            set;
        }

        /// <summary>
        /// This is the serialized form of the warning threshold, paired with the XmlIgnore TimeSpan
        /// property below.
        /// </summary>
        [Browsable(false)]
        public long FreeDiskSpaceTimeThresholdForWarningAsTicks {
            get;
            set;
        }
        
        [LocalizedDisplayName(ResourceType.Settings, "freeDiskSpaceTimeThresholdForWarning")]
        [LocalizedDescription(ResourceType.Settings, "freeDiskSpaceTimeThresholdForWarningDesc")]
        [XmlIgnore]
        public TimeSpan FreeDiskSpaceTimeThresholdForWarning
        {
            get
            {
                // Converting ticks to TimeSpan and back is exact, so a value round-trips through
                // the stored long unchanged.
                return TimeSpan.FromTicks(FreeDiskSpaceTimeThresholdForWarningAsTicks);
            }
            set
            {
                FreeDiskSpaceTimeThresholdForWarningAsTicks = value.Ticks;
            }
        }
        
        [Browsable(false)]
        public long FreeDiskSpaceTimeThresholdForFailAsTicks {
            get;
            set;
        }

        [LocalizedDisplayName(ResourceType.Settings, "freeDiskSpaceTimeThresholdForFail")]
        [LocalizedDescription(ResourceType.Settings, "freeDiskSpaceTimeThresholdForFailDesc")]
        [XmlIgnore]
        public TimeSpan FreeDiskSpaceTimeThresholdForFail
        {
            get
            {
                return TimeSpan.FromTicks(FreeDiskSpaceTimeThresholdForFailAsTicks);
            }
            set
            {
                FreeDiskSpaceTimeThresholdForFailAsTicks = value.Ticks;
            }
        }
        
        [LocalizedDisplayName(ResourceType.Settings, "uiRefreshRateHzWhenIdle")]
        [LocalizedDescription(ResourceType.Settings, "uiRefreshRateHzWhenIdleDesc")]
        public int UiRefreshRateHzWhenIdle
        {
            get
            {
                return _uiRefreshRateHzWhenIdle;
            }
            set
            {
                // The accepted range is 1 to 15 inclusive. Rejecting 0 keeps the period
                // calculation below from dividing by zero.
                if (1 > value || value > 15)
                {
                    throw new ArgumentOutOfRangeException("value", @"Value must be in the <1; 15> range.");
                }
                
                _uiRefreshRateHzWhenIdle = value;
            }
        }

        [Browsable(false)]
        public int UiRefreshPeriodMsWhenIdle
        {
            // Integer division truncates the result: 5 Hz gives 200 ms, 3 Hz gives 333 ms, and 15
            // Hz gives 66 ms.
            get { return UiRefreshRateHzWhenIdle <= 0 ? 0 : 1000 / UiRefreshRateHzWhenIdle; }
        }

        [LocalizedDisplayName(ResourceType.Settings, "uiRefreshNthWhenRunning")]
        [LocalizedDescription(ResourceType.Settings, "uiRefreshNthWhenRunningDesc")]
        public int UiRefreshNthWhenRunning
        {
            get
            {
                return _uiRefreshNthWhenRunning;
            }
            set
            {
                // The accepted range is 0 to 50 inclusive; unlike the idle rate, 0 is allowed
                // here.
                if (0 > value || value > 50)
                {
                    throw new ArgumentOutOfRangeException("value", @"Value must be in the <0; 50> range.");
                }

                _uiRefreshNthWhenRunning = value;
            }
        }

        [LocalizedDisplayName(ResourceType.Settings, "cpuCoreLimit")]
        [LocalizedDescription(ResourceType.Settings, "cpuCoreLimitDesc")]
        [TypeConverter(typeof(CpuCoreLimitEnumConverter))]
        public int CpuCoreLimit
        {
            get
            {
                return _cpuCoreLimit;
            }
            set
            {
                // The upper bound is read from the current machine on every set, so a number above
                // this machine's processor count throws even if another machine accepted it.
                int maxValue = Environment.ProcessorCount;
                const int minValue = 0;
                if (value < minValue || value > maxValue) {
                    throw new ArgumentOutOfRangeException("value", $"Value must be in the <{minValue}; {maxValue}> range.");
                }
                // Zero means no limit and is stored as the processor count, so the getter returns
                // a positive number after construction. For example, on an 8-core machine, setting
                // 0 stores 8 and setting 3 stores 3.
                _cpuCoreLimit = value == 0 ? maxValue : value;
            }
        }
    }
}
