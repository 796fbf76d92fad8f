/*
 * Each value equals its percentage, so casting to int gives the percent directly: TwentyFive
 * yields 25. Display text is a fixed literal.
 */
using EvraRen.Utilities;
using System.ComponentModel;

namespace EvraRen.Domain.DataTypes.Settings
{
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum PretriggerLengthPercentage
    {
        [Description("0%")]
        Zero = 0,

        [Description("25%")]
        TwentyFive = 25,

        [Description("50%")]
        Fifty = 50,

        [Description("75%")]
        SeventyFive = 75,

        [Description("100%")]
        OneHundred = 100
    }
}
