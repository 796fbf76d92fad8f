/*
 * Holds the chosen strain value type. The default is NonDimensional, set on construction and,
 * through the OnDeserializing hook, for files that lack the member.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class StrainValuesParameters : MemberwiseEqualityAndClonableObject
    {
        public StrainValuesParameters()
        {
            SetDefaults(default);
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "strainDataValueTypes")]
        [LocalizedDescription(ResourceType.Settings, "strainDataValueTypesDesc")]
        [TypeConverter(typeof(DescriptionEnumConverter))]
        public StrainDataValueTypes StrainDataValueTypes { get; set; }

        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            StrainDataValueTypes = StrainDataValueTypes.NonDimensional;
        }

        #region Settings Upgrade Code
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // After reading, a stored value that IsEnumObsolete flags is also reset to
            // NonDimensional, the same default SetDefaults uses.
            if (StrainDataValueTypes.IsEnumObsolete())
            {
                StrainDataValueTypes = StrainDataValueTypes.NonDimensional;
            }
        }
        #endregion Settings Upgrade Code
    }
}
