/*
 * Type converters that show enum members and booleans as text and read them back.
 * DescriptionEnumConverter maps a member to its DescriptionAttribute text and maps that text back
 * by an exact match. In both directions it falls back to the plain EnumConverter, which works with
 * member names. CustomBooleanConverter maps true and false to two given words. Its subclasses take
 * those words from the utilities resources.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EvraRen.Utilities.Properties;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Shows enum members by their <see cref="DescriptionAttribute"/> text, where they have one.
    /// </summary>
    public class DescriptionEnumConverter : EnumConverter
    {
        public DescriptionEnumConverter(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a value of exactly the converter's enum type is looked up; null and other types
            // go straight to the base converter. A member without a description also ends in the
            // base converter, which gives its name.
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
            {
                return GetDescription(EnumType, value) ?? base.ConvertTo(context, culture, value, destinationType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // The comparison is ordinal and case-sensitive, and the first member whose
                // description matches wins. Text matching no description, such as a member name,
                // is left for the base converter to parse.
                foreach (var member in Enum.GetValues(EnumType))
                {
                    if (GetDescription(EnumType, member) == text)
                    {
                        return member;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        private static string GetDescription(Type enumType, object value)
        {
            // Enum.GetName is null for a value that is not a defined member, for example a
            // combination of flags. GetField then finds no field and the description is null.
            FieldInfo field = enumType.GetField(Enum.GetName(enumType, value) ?? string.Empty);
            // Only a DescriptionAttribute declared on the field itself counts, and the first one
            // is used.
            return field?.GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>().FirstOrDefault()?.Description;
        }
    }

    /// <summary>
    /// Shows a boolean as two given words instead of True and False.
    /// </summary>
    public class CustomBooleanConverter : BooleanConverter
    {
        private readonly string _trueText;
        private readonly string _falseText;

        public CustomBooleanConverter(string trueText, string falseText)
        {
            _trueText = trueText;
            _falseText = falseText;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is bool flag)
            {
                return flag ? _trueText : _falseText;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // The match is exact and case-sensitive, and true is tested first, so if both
                // words are the same that word reads as true. Other text goes to BooleanConverter,
                // which parses True and False.
                if (text == _trueText)
                {
                    return true;
                }
                if (text == _falseText)
                {
                    return false;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Offered as the list of choices; each choice is shown through ConvertTo as one of the
            // two words.
            return new StandardValuesCollection(new[] { true, false });
        }
    }

    public class YesNoBooleanConverter : CustomBooleanConverter
    {
        /// <summary>
        /// Shows true and false as the resource strings for yes and no.
        /// </summary>
        public YesNoBooleanConverter() : base(Properties.Utilities.yesStr, Properties.Utilities.noStr)
        {
        }
    }

    /// <summary>
    /// Shows a boolean as the X axis (true) or the Y axis (false).
    /// </summary>
    public class AxisBooleanConverter : CustomBooleanConverter
    {
        public AxisBooleanConverter() : base(Properties.Utilities.xAxisStr, Properties.Utilities.yAxisStr)
        {
        }
    }
}
