/*
 * Identifies a series by primitive name, value type, physical unit and an optional selector. The
 * display name is the primitive's alias-resolved name followed by a cached part built from the
 * value, unit and selector descriptions. The cached part is rebuilt in the constructor, on Clone
 * and after deserialization. During deserialization a legacy value type is first mapped to
 * ValueType and a missing selector descriptor becomes empty, so the cache is built from values
 * that are already normalized.
 */
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using DomainTools = EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.GraphData
{
    [DataContract]
    public sealed class PrimitiveGraphDataSeriesIdentifier : GraphDataSeriesIdentifier
    {
        #region Constructor

        public PrimitiveGraphDataSeriesIdentifier()
        {
        }

        internal PrimitiveGraphDataSeriesIdentifier(string defaultPrimitiveName, GraphDataValueType valueType, GraphPhysicalUnit physicalUnit, GraphDataSelectorType selectorType = GraphDataSelectorType.None, string selectorDescriptor = null)
            : base(physicalUnit)
        {
            // A null primitive name throws, and a null selector descriptor is stored as an empty
            // string.
            DefaultName = defaultPrimitiveName ?? throw new System.ArgumentNullException(nameof(defaultPrimitiveName));
            ValueType = valueType;
            SelectorType = selectorType;
            SelectorDescriptor = selectorDescriptor ?? string.Empty;
            RefreshCache();
        }

        #endregion

        #region Properties

        [DataMember(Name = "PrimitiveName")]
        public string DefaultName { get; set; }

        /// <summary>
        /// The alias lookup runs on every read, so alias changes show up at once, while DefaultName
        /// stays the serialized key.
        /// </summary>
        public string PrimitiveName
        {
            get
            {
                var aliases = DomainTools.SettingsLocator.Instance.GetSettings<HiddenSettings>().AliasStorage.PrimitiveAliases;
                return !aliases.ContainsKey(DefaultName) ? DefaultName : aliases[DefaultName];
            }
        }

        [DataMember(Name = "ValueTypeV2")]
        public GraphDataValueType ValueType { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public GraphDataSelectorType SelectorType { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string SelectorDescriptor { get; set; }

        /// <summary>
        /// The selector type's description is lower-cased and used as a format string, with
        /// SelectorDescriptor filling {0}; a null description gives an empty string.
        /// </summary>
        public string FullSelectorDescription => string.Format(SelectorType.GetDescription()?.ToLower() ?? string.Empty, SelectorDescriptor);

        /// <summary>
        /// Filled only from a data member named ValueType and cleared again after it is mapped in
        /// SetValuesOnDeserialized.
        /// </summary>
        [DataMember(Name = "ValueType", EmitDefaultValue = false)]
        private LegacyGraphDataValueType _legacyValueType;

        /// <summary>
        /// Only PrimitiveName is read live; the rest comes from the cache, which changing
        /// ValueType, PhysicalUnit or the selector properties does not refresh.
        /// </summary>
        public override string OriginalName => PrimitiveName + " - " + _partialString;

        #endregion

        #region deserialize

        [OnDeserialized]
        // ReSharper disable once UnusedMember.Global
        public void OnValuesDeserialized(StreamingContext context)
        {
            SetValuesOnDeserialized();
        }

        internal override void SetValuesOnDeserialized()
        {
            base.SetValuesOnDeserialized();
            // Legacy mapping runs before RefreshCache so the cached description uses the mapped
            // ValueType.
            if (_legacyValueType != LegacyGraphDataValueType.None)
            {
                ValueType = GraphDataValueTypeExtensions.LegacyGraphDataValueTypeUpdate[_legacyValueType];
                _legacyValueType = LegacyGraphDataValueType.None;
            }

            if (SelectorDescriptor == null)
            {
                SelectorDescriptor = string.Empty;
            }

            RefreshCache();
        }
        #endregion

        #region cache

        private string _partialString;

        protected override void RefreshCache()
        {
            string valueDescription = ValueType.GetDescription();
            string physicalUnitDescription = PhysicalUnit.GetDescription();
            string complete = FullSelectorDescription;

            // With no selector text the part is "value unit"; with selector text it becomes "value
            // unit (selector)", and OriginalName puts the primitive name and " - " in front.
            _partialString = string.IsNullOrWhiteSpace(complete)
                ? $"{valueDescription} {physicalUnitDescription}"
                : $"{valueDescription} {physicalUnitDescription} ({complete})";
        }
        #endregion
    }
}
