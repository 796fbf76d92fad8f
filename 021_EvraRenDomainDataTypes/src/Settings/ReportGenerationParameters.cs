/*
 * Holds the settings for generated reports: a header logo path and whether project notes are
 * included. The class has no data contract attributes, and its defaults are set only in the
 * constructor.
 */
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    public class ReportGenerationParameters : MemberwiseEqualityAndClonableObject
    {
        public ReportGenerationParameters()
        {
            // Starts as an empty string, not null.
            HeaderLogoPath = string.Empty;
            IncludeProjectNotes = true;
        }

        [LocalizedDisplayName(ResourceType.Settings, "headerLogoPath")]
        [LocalizedDescription(ResourceType.Settings, "headerLogoPathDesc")]
        public string HeaderLogoPath { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "includeProjectNotes")]
        [LocalizedDescription(ResourceType.Settings, "includeProjectNotesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool IncludeProjectNotes { get; set; }
    }
}
