/*
 * Groups the display-related settings (graph, color scale, metrology tool, recorded data playback,
 * post-processing and vibrography) into one serializable object with typed change notification.
 * SetDefaults creates each child object, both in the constructor and before a file is read, so
 * members missing from a file still get default objects. Clone deep-copies by cloning each child.
 * AssignFrom shares the source's children. CompareAndNotifyChanges raises one event per child that
 * differs from another instance. RestoreLegacyItems moves an alias storage read from older files
 * into HiddenSettings.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public class PresentationSettings : ISettingsWithHistory, ISettings, ITypeSafePropertyChanged<PresentationSettingPropertyName>
    {
        /// <summary>
        /// Read from older files under the name AliasStorage. EmitDefaultValue false keeps it out
        /// of new files once RestoreLegacyItems has cleared it.
        /// </summary>
        [DataMember(Name = "AliasStorage", EmitDefaultValue = false)]
        private AliasStorage _legacyAliasStorage;

        public PresentationSettings()
        {
            SetDefaults(default);
        }

        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            // A file's members overwrite these instances, and children absent from the file keep
            // them. Clone and CompareAndNotifyChanges dereference every child without null checks.
            GraphParameters = new GraphParameters();
            ColorScaleParameters = new ColorScaleParameters();
            MetrologyToolParameters = new MetrologyToolParameters();
            RecordedDataPlaybackParameters = new RecordedDataPlaybackParameters();
            PostProcessingParameters = new PostProcessingParameters();
            VibrographyParameters = new VibrographyParameters();
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "graph")]
        [LocalizedDescription(ResourceType.Settings, "graphDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public GraphParameters GraphParameters { get; set; }

        /// <summary>
        /// Starts hidden in the property grid. The LicenseBound attribute names the licensed
        /// features that InitializeBrowsableAttributes passes to LicenseBoundAttribute for
        /// adjusting visibility.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        [LicenseBound(LicensedFeature.ColorScale, LicensedFeature.ColorScaleSettings)]
        [LocalizedDisplayName(ResourceType.Settings, "colorScale")]
        [LocalizedDescription(ResourceType.Settings, "colorScaleDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ColorScaleParameters ColorScaleParameters { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "metrologyTool")]
        [LocalizedDescription(ResourceType.Settings, "metrologyToolDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public MetrologyToolParameters MetrologyToolParameters { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "recordedDataPlayback")]
        [LocalizedDescription(ResourceType.Settings, "recordedDataPlaybackDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public RecordedDataPlaybackParameters RecordedDataPlaybackParameters { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "postProcessingParameters")]
        [LocalizedDescription(ResourceType.Settings, "postProcessingParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public PostProcessingParameters PostProcessingParameters { get; set; }

        [DataMember]
        [Browsable(false)]
        [LicenseBound(LicensedFeature.Vibrography)]
        [LocalizedDisplayName(ResourceType.Settings, "vibrographyParameters")]
        [LocalizedDescription(ResourceType.Settings, "vibrographyParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public VibrographyParameters VibrographyParameters { get; set; }

        #region ISettings members
        /// <summary>
        /// Copies references, not clones, so afterwards this instance and src share the same child
        /// objects and a change made through one is seen through the other.
        /// </summary>
        public void AssignFrom(PresentationSettings src)
        {
            GraphParameters = src.GraphParameters;
            ColorScaleParameters = src.ColorScaleParameters;
            MetrologyToolParameters = src.MetrologyToolParameters;
            RecordedDataPlaybackParameters = src.RecordedDataPlaybackParameters;
            PostProcessingParameters = src.PostProcessingParameters;
            VibrographyParameters = src.VibrographyParameters;
        }

        public ISettingsWithHistory Clone()
        {
            // The constructor first builds default children, and the initializer then replaces
            // them with clones of this instance's children. The legacy alias field is not carried
            // over.
            return new PresentationSettings
            {
                GraphParameters = (GraphParameters)GraphParameters.Clone(),
                ColorScaleParameters = (ColorScaleParameters)ColorScaleParameters.Clone(),
                MetrologyToolParameters = (MetrologyToolParameters)MetrologyToolParameters.Clone(),
                RecordedDataPlaybackParameters = (RecordedDataPlaybackParameters)RecordedDataPlaybackParameters.Clone(),
                PostProcessingParameters = (PostProcessingParameters)PostProcessingParameters.Clone(),
                VibrographyParameters = (VibrographyParameters)VibrographyParameters.Clone()
            };
        }

        #endregion ISettings members

        #region ISettingsWithHistory Members
        public event TypeSafePropertyChangedEventHandler<PresentationSettingPropertyName> PropertyChanged;

        public void CompareAndNotifyChanges(object other)
        {
            // A direct cast: an object of another type throws InvalidCastException, while null
            // passes the cast and the method returns without raising anything.
            PresentationSettings otherSettings = (PresentationSettings)other;
            if (otherSettings == null)
            {
                return;
            }

            // Children are compared with Equals in a fixed order, and one event is raised for each
            // child that differs, so handlers can get up to six calls from one comparison. With no
            // subscribers the null-conditional call does nothing.
            if (!GraphParameters.Equals(otherSettings.GraphParameters))
            {
                PropertyChanged?.Invoke(this, PresentationSettingPropertyName.GraphParameters);
            }

            if (!ColorScaleParameters.Equals(otherSettings.ColorScaleParameters))
            {
                PropertyChanged?.Invoke(this, PresentationSettingPropertyName.ColorScaleParameters);
            }

            if (!MetrologyToolParameters.Equals(otherSettings.MetrologyToolParameters))
            {
                PropertyChanged?.Invoke(this, PresentationSettingPropertyName.MetrologyToolParameters);
            }

            if (!RecordedDataPlaybackParameters.Equals(
                otherSettings.RecordedDataPlaybackParameters))
            {
                PropertyChanged?.Invoke(this, PresentationSettingPropertyName.RecordedDataPlaybackParameters);
            }

            if (!PostProcessingParameters.Equals(otherSettings.PostProcessingParameters))
            {
                PropertyChanged?.Invoke(this, PresentationSettingPropertyName.PostProcessingParameters);
            }

            if (!VibrographyParameters.Equals(otherSettings.VibrographyParameters))
            {
                PropertyChanged?.Invoke(this, PresentationSettingPropertyName.VibrographyParameters);
            }
        }
        #endregion ISettingsWithHistory Members

        #region Settings Upgrade
        public void RestoreLegacyItems()
        {
            // The settings lookup runs even when there is nothing to move. Clearing the field
            // after the hand-over keeps the legacy value from being written back, and a second
            // call leaves HiddenSettings untouched.
            var hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            if (_legacyAliasStorage != null)
            {
                hiddenSettings.AliasStorage = _legacyAliasStorage;
                _legacyAliasStorage = null;
            }
        }
        #endregion Settings Upgrade

        /// <summary>
        /// Adjusts the license-bound attributes on this type and then on the declared type of each
        /// of its properties, one level deep; types nested further inside are not visited. The flag
        /// is passed unchanged to every call.
        /// </summary>
        public static void InitializeBrowsableAttributes(bool throwOnMissingBrowsableAttribute)
        {
            LicenseBoundAttribute.AdjustBrowsableAttributesInType(typeof(PresentationSettings), throwOnMissingBrowsableAttribute);

            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(typeof(PresentationSettings)))
            {
                LicenseBoundAttribute.AdjustBrowsableAttributesInType(pd.PropertyType, throwOnMissingBrowsableAttribute);
            }
        }
    }
}
