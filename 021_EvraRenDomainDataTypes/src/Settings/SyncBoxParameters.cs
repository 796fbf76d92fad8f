using System.ComponentModel;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;
using InputOutputHelper;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// The parameters of the digital synchronization box
    /// </summary>
    public class SyncBoxParameters : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Creates a new instance of the SyncBoxParameters class.
        /// </summary>
        public SyncBoxParameters()
        {
            // Created here so the expandable grid entry and callers always find an object after
            // normal construction.
            ConnectionParameters = new ComDataParameters();
        }

        /// <summary>
        /// Gets or sets the connection parameters
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, "connectionParams")]
        [LocalizedDescription(ResourceType.Settings, "connectionParamsDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ComDataParameters ConnectionParameters { get; set; }


        /// <summary>
        /// Gets or sets the maximum camera frame rate of the synchronization box.
        /// </summary>
        [Browsable(false)]
        public double MaxCameraFps { get; set; }
    }
}
