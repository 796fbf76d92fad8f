/*
 * Holds the playback settings for recorded data: frames per second, and whether only computed or
 * only saved frames are played. The rate is stored under two member names, a legacy one and a
 * current one. OnDeserialized merges them and then forces the result into the valid range.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public class RecordedDataPlaybackParameters : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Data member names are case-sensitive, so Fps and FPS are separate entries. This one is
        /// only read from older files and is omitted from the output once it is 0.
        /// </summary>
        [DataMember(Name = "Fps", EmitDefaultValue = false)]
        private float _legacyFps;

        [DataMember(Name = "FPS")]
        private float _fps;

        public RecordedDataPlaybackParameters()
        {
            SetDefaults(default);
        }

        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            Fps = 10;
            PlayOnlyComputedFrames = true;
            PlayOnlySavedFrames = true;
        }

        #region Settings Upgrade Code
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Example: an old file with Fps 25 and no FPS sets _fps to 25 and clears the legacy
            // field. When both names are present, the legacy value replaces the current one.
            if (_legacyFps > 0)
            {
                _fps = _legacyFps;
                _legacyFps = 0;
            }

            // Needed because the stream writes _fps directly, without the setter's check. A stored
            // rate of 0 or 100 becomes 10 here instead of throwing.
            if (!IsValidFps(Fps))
            {
                Fps = 10;
            }
        }
        #endregion Settings Upgrade Code

        [LocalizedDisplayName(ResourceType.Settings,"recordedDataPlaybackFps")]
        [LocalizedDescription(ResourceType.Settings,"recordedDataPlaybackFpsDesc")]
        public float Fps
        {
            get => _fps;
            set
            {
                if (!IsValidFps(value))
                {
                    throw new ArgumentOutOfRangeException(Properties.Settings.recordedDataPlaybackFps,
                        Properties.Settings.recordedDataPlaybackFpsCondition);
                }

                _fps = value;
            }
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings,"playOnlyComputedFrames")]
        [LocalizedDescription(ResourceType.Settings,"playOnlyComputedFramesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool PlayOnlyComputedFrames { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings,"playOnlySavedFrames")]
        [LocalizedDescription(ResourceType.Settings,"playOnlySavedFramesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool PlayOnlySavedFrames { get; set; }

        private static bool IsValidFps(float fps)
        {
            // Valid rates are above 0, up to and including 66.6.
            return fps > 0 && fps <= 66.6f;
        }
    }
}
