/*
 * Chooses whether a sequence length counts frames or milliseconds; it has display keys but no
 * data-contract attributes.
 */
using EvraRen.Utilities;
using System.ComponentModel;

namespace EvraRen.Domain.DataTypes.Settings
{
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum SequenceLengthUnit
    {
        [LocalizedDescription(ResourceType.Settings, "lengthUnitNumberOfFrames")]
        NumberOfFrames,

        [LocalizedDescription(ResourceType.Settings, "lengthUnitMilliseconds")]
        Milliseconds,
    }
}
