/*
 * Carries the settings for copying a project as a data contract, with defaults for the frames
 * option and NValue. The constructor and an OnDeserializing hook set the same defaults. After
 * reading, an obsolete frames option from stored data is reset to All.
 */
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public class CopyProjectParameters : MemberwiseEqualityAndClonableObject
    {
        #region Defaults

        private const int DefaultNValue = 1;

        #endregion

        #region Construction

        public CopyProjectParameters()
        {
            // Reuses the deserialization hook so new objects get the same defaults.
            SetDefaults(new StreamingContext());
        }

        #endregion

        #region Properties

        [DataMember(EmitDefaultValue = false)]
        public string ProjectFilePath { get; set; }

        [DataMember]
        public CopyProjectFrames ReuseFramesOption { get; set; }

        [DataMember]
        public int NValue { get; set; }

        [DataMember]
        public bool CopyImageFiles { get; set; }

        [DataMember]
        public bool CopyComputedData { get; set; }

        [DataMember]
        public bool CopyProjectNotes { get; set; }

        #endregion

        #region Methodes

        /// <summary>
        /// The serializer skips constructors, so this sets defaults before stored members are read;
        /// members absent from the data keep these values.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            ReuseFramesOption = CopyProjectFrames.All;
            NValue = DefaultNValue;
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if(ReuseFramesOption.IsEnumObsolete())
                ReuseFramesOption = CopyProjectFrames.All;
        }

        #endregion
    }
}
