/*
 * Holds the computation parameter groups (correlation, width measurement, calibration, full-field
 * measurement, marker detection, point filtering, strain values) as one data-contract settings
 * object. Both construction and deserialization start from fresh default groups through
 * SetDefaults, so any group missing from a stream keeps its default. Clone takes a deep snapshot
 * that CompareAndNotifyChanges can later compare against, raising PropertyChanged once for each
 * group that differs. Older streams may also fill private legacy fields, which RestoreLegacyItems
 * hands over to HiddenSettings and then clears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRen.Domain.DataTypes.IO;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// DataContractSerializer matches streams by this contract name and namespace, not by the class
    /// name, so changing either would stop existing saved settings from loading into this class.
    /// </summary>
    [DataContract(Name = "ProjectSettings", Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class ComputationSettings : ISettingsWithHistory
    {
        #region Legacy members
        /// <summary>
        /// These fields are filled only when an older stream contains the named members.
        /// EmitDefaultValue = false keeps them out of new output while they are null, which they
        /// are once RestoreLegacyItems has moved them.
        /// </summary>
        [DataMember(Name = "LiveTestParameters", EmitDefaultValue = false)]
        private LiveTestParameters _legacyLiveTestParameters;
        [DataMember(Name = "IOServiceOutputValuesStorage", EmitDefaultValue = false)]
        private IoServiceOutputValuesStorage _legacyIoServiceOutputValuesStorage;
        [DataMember(Name = "ActiveExpressionNamesAccessor", EmitDefaultValue = false)]
        private string[] _legacyActiveExpressionNamesAccessor;
        [DataMember(Name = "ActiveFilterNamesAccessor", EmitDefaultValue = false)]
        private string[] _legacyActiveFilterNamesAccessor;
        [DataMember(Name = "DefaultPrimitiveGraphData", EmitDefaultValue = false)]
        private Dictionary<PrimitiveType, GraphDataValueType[]> _legacyDefaultPrimitiveGraphData;
        #endregion

        /// <summary>
        /// Delegates to SetDefaults so that a constructed instance and a deserialized one start
        /// from the same group objects.
        /// </summary>
        public ComputationSettings()
        {
            SetDefaults(new StreamingContext());
        }

        #region ISettings<ComputationSettings> and ISettingsPropertyChanged implementation
        /// <summary>
        /// Occurs when a value of the system settings property changes.
        /// </summary>
        public event TypeSafePropertyChangedEventHandler<ComputationSettingPropertyName> PropertyChanged;

        /// <summary>
        /// Copies references, not clones, so afterwards both instances share the same group objects
        /// and an edit made through one is seen through the other. It raises no PropertyChanged,
        /// leaves the legacy fields untouched, and a null src throws NullReferenceException.
        /// </summary>
        public void AssignFrom(ComputationSettings src)
        {
            CorrelationParameters = src.CorrelationParameters;
            WidthMeasurementParameters = src.WidthMeasurementParameters;
            CalibrationParameters = src.CalibrationParameters;
            FullFieldMeasurementParameters = src.FullFieldMeasurementParameters;
            MarkerDetectionParameters = src.MarkerDetectionParameters;
            PointFilteringParameters = src.PointFilteringParameters;
            StrainValuesParameters = src.StrainValuesParameters;
        }

        /// <summary>
        /// Deep-copies each group through its own Clone and casts it back. The object initializer
        /// runs after the constructor, so the defaults built by SetDefaults are created and then
        /// replaced. Legacy fields are not copied.
        /// </summary>
        public ISettingsWithHistory Clone()
        {
            return new ComputationSettings
            {
                CorrelationParameters = (CorrelationParameters)CorrelationParameters.Clone(),
                WidthMeasurementParameters = (WidthMeasurementParameters)WidthMeasurementParameters.Clone(),
                CalibrationParameters = (CalibrationParameters)CalibrationParameters.Clone(),
                FullFieldMeasurementParameters = (FullFieldMeasurementParameters)FullFieldMeasurementParameters.Clone(),
                MarkerDetectionParameters = (MarkerDetectionParameters)MarkerDetectionParameters.Clone(),
                PointFilteringParameters = (PointFilteringParameters)PointFilteringParameters.Clone(),
                StrainValuesParameters = (StrainValuesParameters)StrainValuesParameters.Clone()
            };
        }

        /// <summary>
        /// A direct cast turns null into null, which hits the early return, but an argument of any
        /// other type throws InvalidCastException instead of being ignored.
        /// </summary>
        public void CompareAndNotifyChanges(object other)
        {
            var that = (ComputationSettings)other;
            if (that == null)
                return;
            // Groups are compared in declaration order with their own Equals, and one event is
            // raised for each group that differs. If a group on this instance is null, the Equals
            // call throws.
            if (!CorrelationParameters.Equals(that.CorrelationParameters))
                PropertyChanged?.Invoke(
                    this,
                    ComputationSettingPropertyName.CorrelationParameters);
            if (!WidthMeasurementParameters.Equals(that.WidthMeasurementParameters))
                PropertyChanged?.Invoke(
                    this,
                    ComputationSettingPropertyName.WidthMeasurementParameters);
            // The event value is CalibrationGridParameters, matching the serialized member name
            // rather than the property name, so subscribers must listen for that value.
            if (!CalibrationParameters.Equals(that.CalibrationParameters))
                PropertyChanged?.Invoke(
                    this,
                    ComputationSettingPropertyName.CalibrationGridParameters);
            if (!FullFieldMeasurementParameters.Equals(that.FullFieldMeasurementParameters))
                PropertyChanged?.Invoke(
                    this,
                    ComputationSettingPropertyName.FullFieldMeasurementParameters);
            if (!MarkerDetectionParameters.Equals(that.MarkerDetectionParameters))
                PropertyChanged?.Invoke(
                    this,
                    ComputationSettingPropertyName.MarkerDetectionParameters);
            if (!PointFilteringParameters.Equals(that.PointFilteringParameters))
                PropertyChanged?.Invoke(
                    this,
                    ComputationSettingPropertyName.PointFilteringParameters);
            if (!StrainValuesParameters.Equals(that.StrainValuesParameters))
                PropertyChanged?.Invoke(
                    this,
                    ComputationSettingPropertyName.StrainValuesParameters);
        }
        #endregion

        /// <summary>
        /// OnDeserializing runs before any member is read, and DataContractSerializer does not call
        /// the constructor. Without this method, groups missing from an older stream would stay
        /// null.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            CorrelationParameters = new CorrelationParameters();
            WidthMeasurementParameters = new WidthMeasurementParameters();
            CalibrationParameters = new CalibrationParameters();
            FullFieldMeasurementParameters = new FullFieldMeasurementParameters();
            MarkerDetectionParameters = new MarkerDetectionParameters();
            PointFilteringParameters = new PointFilteringParameters();
            StrainValuesParameters = new StrainValuesParameters();
        }

        /// <summary>
        /// ExpandableObjectConverter lets a property grid expand the group so its own members can
        /// be edited in place.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "correlationParameters")]
        [LocalizedDescription(ResourceType.Settings, "correlationParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public CorrelationParameters CorrelationParameters { get; set; }

        /// <summary>
        /// Hidden from the property grid by default. Its visibility is left to the license-bound
        /// adjustment done by InitializeBrowsableAttributes.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        [LicenseBound(LicensedFeature.CorrelationEngine)]
        [LocalizedDisplayName(ResourceType.Settings, "widthMeasurementParameters")]
        [LocalizedDescription(ResourceType.Settings, "widthMeasurementParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public WidthMeasurementParameters WidthMeasurementParameters { get; set; }

        /// <summary>
        /// Stored under the name CalibrationGridParameters, so renaming the property does not
        /// affect the stream, but changing the Name would.
        /// </summary>
        [DataMember(Name = "CalibrationGridParameters")]
        [LocalizedDisplayName(ResourceType.Settings, "calibrationParameters")]
        [LocalizedDescription(ResourceType.Settings, "calibrationParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public CalibrationParameters CalibrationParameters { get; set; }

        /// <summary>
        /// Stored as AreaMeasurementParameters for stream compatibility and bound to three licensed
        /// features, unlike the single-feature width group.
        /// </summary>
        [DataMember(Name = "AreaMeasurementParameters")]
        [Browsable(false)]
        [LicenseBound(LicensedFeature.TensorEngine, LicensedFeature.StHsGauge, LicensedFeature.StHsHalf)]
        [LocalizedDisplayName(ResourceType.Settings, "fullFieldMeasurementParameters")]
        [LocalizedDescription(ResourceType.Settings, "fullFieldMeasurementParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public FullFieldMeasurementParameters FullFieldMeasurementParameters { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "markerDetectionParameters")]
        [LocalizedDescription(ResourceType.Settings, "markerDetectionParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public MarkerDetectionParameters MarkerDetectionParameters { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "pointFilteringParameters")]
        [LocalizedDescription(ResourceType.Settings, "pointFilteringParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public PointFilteringParameters PointFilteringParameters { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "strainValuesParameters")]
        [LocalizedDescription(ResourceType.Settings, "strainValuesParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public StrainValuesParameters StrainValuesParameters { get; set; }

        /// <summary>
        /// Adjusts this type first, then the property type of each property TypeDescriptor reports,
        /// so attributes on members of nested groups are also covered. The throw flag is passed
        /// through unchanged.
        /// </summary>
        public static void InitializeBrowsableAttributes(bool throwOnMissingBrowsableAttribute)
        {
            LicenseBoundAttribute.AdjustBrowsableAttributesInType(typeof(ComputationSettings), throwOnMissingBrowsableAttribute);
            foreach (PropertyDescriptor classProperty in TypeDescriptor.GetProperties(typeof(ComputationSettings)))
            {
                LicenseBoundAttribute.AdjustBrowsableAttributesInType(classProperty.PropertyType, throwOnMissingBrowsableAttribute);
            }
        }

        #region Support for older serializations
        /// <summary>
        /// Restores any legacy settings to their "hidden" counterpart.
        /// </summary>
        public void RestoreLegacyItems()
        {
            // HiddenSettings is fetched once from the locator, and all restored values are written
            // into that shared instance.
            var hidden = SettingsLocator.Instance.GetSettings<HiddenSettings>();
            // Each legacy value is moved only if it is present and is then cleared. A second call
            // therefore does not overwrite hidden values set in the meantime, and later saves omit
            // the field.
            if (_legacyLiveTestParameters != null)
            {
                hidden.LiveTestParameters = _legacyLiveTestParameters;
                _legacyLiveTestParameters = null;
            }

            if (_legacyIoServiceOutputValuesStorage != null)
            {
                hidden.IoServiceOutputValuesStorage = _legacyIoServiceOutputValuesStorage;
                _legacyIoServiceOutputValuesStorage = null;
            }

            if (_legacyActiveExpressionNamesAccessor != null)
            {
                hidden.ActiveExpressionNamesAccessor = _legacyActiveExpressionNamesAccessor;
                _legacyActiveExpressionNamesAccessor = null;
            }

            if (_legacyActiveFilterNamesAccessor != null)
            {
                hidden.ActiveFilterNamesAccessor = _legacyActiveFilterNamesAccessor;
                _legacyActiveFilterNamesAccessor = null;
            }

            if (_legacyDefaultPrimitiveGraphData != null)
            {
                hidden.DefaultPrimitiveGraphData = _legacyDefaultPrimitiveGraphData;
                _legacyDefaultPrimitiveGraphData = null;
            }
        }
        #endregion
    }
}
