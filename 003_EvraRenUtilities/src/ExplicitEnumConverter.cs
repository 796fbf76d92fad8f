using System;
using System.ComponentModel;
using System.Globalization;

namespace EvraRen.Utilities
{
    /// <summary>
    /// This class provides conversions between enums with explicitly defined members names/descriptions and strings.
    /// </summary>
    /// <typeparam name="TEnum">The type of enum for conversions. It must be a value type (struct).</typeparam>
    public abstract class ExplicitEnumConverter<TEnum> : EnumConverter where TEnum : struct
    {
        /// <summary>
        /// When overriden in derived class this method serves explicit conversion to a string.
        /// </summary>
        /// <param name="value">The value to be converted to a string.</param>
        /// <returns>A string representation of <paramref name="value"/>.</returns>
        protected abstract string ConvertToString(TEnum value);

        /// <summary>
        /// Initializes a new instance of the <see cref="ExplicitEnumConverter{TEnum}"/> class.
        /// </summary>
        protected ExplicitEnumConverter()
            : base(typeof(TEnum))
        {
        }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. </param>
        /// <param name="destType">A Type that represents the type you want to convert to.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false. </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // Only strings are offered as a target, so a designer or grid asking for any other
            // type falls back to the base behaviour instead of calling this converter.
            return destType == typeof (string);
        }

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. </param>
        /// <param name="srcType">A Type that represents the type you want to convert from.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false. </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            // Only strings are accepted; anything else never reaches ConvertFrom here.
            return srcType == typeof (string);
        }

        /// <summary>
        /// Converts the given object to another type. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. </param>
        /// <param name="culture">A CultureInfo object. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destType">The Type to convert the object to. </param>
        /// <returns>An Object that represents the converted value.</returns>
        /// <exception cref="ArgumentNullException">
        /// The <paramref name="value"/> parameter is null
        /// </exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // A null value would fail in the unboxing cast below, so it is rejected first with a
            // clearer exception.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // The cast unboxes to TEnum, so a boxed value of a different enum or of an integer
            // type throws InvalidCastException.
            return ConvertToString((TEnum)value);
        }

        /// <summary>
        /// Converts the given value object to the converter's native type. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context. </param>
        /// <param name="culture">The CultureInfo to use as the current culture.</param>
        /// <param name="value">The Object to convert. </param>
        /// <returns>An Object that represents the converted value.</returns>
        /// <exception cref="FormatException">
        /// If the <paramref name="value"/> parameter does not correspond to an existing enum element name
        /// </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Reverse lookup by comparing every member's text, so ConvertToString must give each
            // member a distinct string; on duplicates the first member in value order wins.
            foreach (var enumValue in Enum.GetValues(typeof(TEnum)))
            {
                // The comparison is ordinal and case-sensitive, and culture is ignored; a
                // non-string value throws InvalidCastException here.
                if (ConvertToString((TEnum)enumValue) == (string)value)
                {
                    return enumValue;
                }
            }
            // Reached for null, unknown or differently cased text, and for an enum with no
            // members.
            throw new FormatException(string.Format("cannot convert from {0}", value));
        }
    }

}
