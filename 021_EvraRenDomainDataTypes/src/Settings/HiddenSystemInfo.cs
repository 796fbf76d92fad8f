/*
 * Holds state that is kept but not displayed: connection flags, the last procedure name, version
 * numbers, and nested tensoamp, high-speed capture and report configuration objects, plus a
 * counter dictionary. The constructor gives every reference-typed property a value, while the
 * integers and flags start at 0 and false.
 */
using EvraRen.Domain.Testers;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.Settings
{
    public class HiddenSystemInfo : MemberwiseEqualityAndClonableObject
    {

        public HiddenSystemInfo()
        {
            // Starts from TestingProcedure.DefaultName rather than null, so readers get a name
            // even before any procedure has run.
            LastProcedureName = TestingProcedure.DefaultName;
            UniqueIdCounters = new SerializableDictionary();
            TensoampChannelConfigs = new TensoampChannelConfigs();
            HsCaptureToolPreferences = new HighSpeedCaptureToolPreferences();
            ReportGenerationParameters = new ReportGenerationParameters();
        }

        public bool SyncBoxConnected { get; set; }
        public bool TestingMachineConnected { get; set; }
        public string LastProcedureName { get; set; }

        /// <summary>
        /// All six version numbers start at 0 because the constructor does not set them.
        /// </summary>
        public int NewestMajorVersion { get; set; }
        public int NewestMinorVersion { get; set; }
        public int ActualMajorVersion { get; set; }
        public int ActualMinorVersion { get; set; }
        public int NewestBuild { get; set; }
        public int NewestRevision { get; set; }
        public TensoampChannelConfigs TensoampChannelConfigs { get; set; }
        public HighSpeedCaptureToolPreferences HsCaptureToolPreferences { get; set; }
        public ReportGenerationParameters ReportGenerationParameters { get; set; }
        public SerializableDictionary UniqueIdCounters { get; set; }
    }
}
