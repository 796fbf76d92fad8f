using System;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// The settings of the example projects.
    /// </summary>
    public class ExamplesSettings : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Constructs an empty instance of the ExamplesSettings class.
        /// </summary>
        public ExamplesSettings()
        {
            // Empty strings instead of null, so the property grid and callers always get a string.
            Url = String.Empty;
            ExamplesLocalPath = String.Empty;
        }

        /// <summary>
        /// Gets or sets the web address of the page where the example projects are provided.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "exampleUrl")]
        [LocalizedDescription(ResourceType.Settings, "exampleUrlDesc")]
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the local path where the user's example projects are stored.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "examplesLocalPath")]
        [LocalizedDescription(ResourceType.Settings, "examplesLocalPathDesc")]
        public string ExamplesLocalPath { get; set; }
    }
}
