/*
 * Identifies one graph data series and turns it into display text and back. Subclasses add the
 * fields that identify a series and override OriginalName. Some keep a cached name that they
 * rebuild through RefreshCache after construction, cloning or deserialization. ToString prefers an
 * alias from the hidden settings and otherwise falls back to OriginalName.
 * SeriesIdentifierTypeConverter uses that same ToString text to offer a shared list of series as
 * standard values and to map a chosen name back to its identifier.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using System.Collections.Generic;
using DomainTools = EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.GraphData
{
    [DataContract]
    [XmlInclude(typeof(ExpressionGraphDataSeriesIdentifier))]
    [XmlInclude(typeof(FilteredGraphDataSeriesIdentifier))]
    [XmlInclude(typeof(MeasuredGraphDataSeriesIdentifier))]
    [XmlInclude(typeof(PrimitiveGraphDataSeriesIdentifier))]
    [TypeConverter(typeof(SeriesIdentifierTypeConverter))]
    public class GraphDataSeriesIdentifier : MemberwiseEqualityAndClonableObject
    {
        #region Constructors

        public GraphDataSeriesIdentifier()
        {
        }

        public GraphDataSeriesIdentifier(bool isWildcard)
        {
            IsWildcard = isWildcard;
        }

        protected GraphDataSeriesIdentifier(GraphPhysicalUnit physicalUnit)
        {
            PhysicalUnit = physicalUnit;
        }

        #endregion

        #region Properties

        [DataMember(EmitDefaultValue = false)]
        public bool IsWildcard { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public GraphPhysicalUnit PhysicalUnit { get; set; }

        public virtual string OriginalName
        {
            get { return IsWildcard ? Properties.DataTypes.allValues : string.Empty; }
        }

        #endregion

        #region Operator

        /// <summary>
        /// Both sides are cast to object before the null checks, so the checks do not call this
        /// operator again; two nulls are equal and a single null is not.
        /// </summary>
        public static bool operator ==(GraphDataSeriesIdentifier thisId, GraphDataSeriesIdentifier otherId)
        {
            if (((object)thisId) == null)
                return ((object)otherId) == null;
            if (((object)otherId) == null)
                return false;
            return thisId.Equals(otherId);
        }

        public static bool operator !=(GraphDataSeriesIdentifier thisId, GraphDataSeriesIdentifier otherId)
        {
            return !(thisId == otherId);
        }

        #endregion

        #region utils

        /// <summary>
        /// The copy comes from the base Clone, and its cached text is rebuilt through the virtual
        /// RefreshCache so subclass caches match the copied fields.
        /// </summary>
        public override object Clone()
        {
            var result = base.Clone();
            ((GraphDataSeriesIdentifier)result).RefreshCache();
            return result;
        }

        public sealed override string ToString()
        {
            // The alias keys are compared with ==, so a stored identifier matches any identifier
            // with equal members; the first match gives the alias value followed by a space, and
            // with no match the result is OriginalName.
            var aliases = DomainTools.SettingsLocator.Instance.GetSettings<HiddenSettings>().AliasStorage.GraphDataAliases;
            var result = aliases.Where(item => item.Key == this).ToArray();
            return result.Length != 0 ? result[0].Value + " " : OriginalName;
        }

        /// <summary>
        /// Hook that subclasses run after data-contract deserialization to normalize fields and
        /// rebuild caches.
        /// </summary>
        internal virtual void SetValuesOnDeserialized()
        { }

        protected virtual void RefreshCache()
        { }

        #endregion
    }

    public class SeriesIdentifierTypeConverter : TypeConverter
    {
        #region Static Members

        /// <summary>
        /// Static and shared by every converter instance, so the last UpdateAvailableSeries call
        /// decides the values offered everywhere.
        /// </summary>
        private static List<GraphDataSeriesIdentifier> _availableSeries = new List<GraphDataSeriesIdentifier>();

        public static void UpdateAvailableSeries(List<GraphDataSeriesIdentifier> series)
        {
            // The caller's list is stored as given, so later changes to that list are also seen by
            // the converter.
            _availableSeries = series;
        }

        #endregion

        #region Overrides of TypeConverter

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_availableSeries);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (typeof(string) == destinationType)
            {
                return value.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// A name maps back to the first available series whose ToString text is equal to it, so
        /// the result depends on the current aliases; a value that is not a string, or a name with
        /// no match, throws NotSupportedException.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string name)
            {
                foreach (var item in _availableSeries)
                {
                    if (item.ToString() == name)
                    {
                        return item;
                    }
                }
            }
            throw new NotSupportedException(value + " is not valid value.");
        }

        #endregion
    }
}
