using System;
using System.Collections.Generic;
using System.Globalization;

namespace EvraRen.Utilities
{
  public static class StringConversions
  {
    private delegate bool SimpleTryParse<T>(string s, out T result) where T : struct, IConvertible;

    private delegate bool ExtendedTryParse<T>(string s, NumberStyles style, IFormatProvider provider, out T result)
      where T : struct, IConvertible;

    #region Variables

    // arithmetic functions, taken from here: https://stackoverflow.com/a/1308008
    private static readonly Func<double, double> Exponent = (x) => Math.Floor(Math.Log(Math.Abs(x), 10));
    /// <summary>
    /// Splits x into m·10^e with 1 &lt;= |m| &lt; 10; e.g. 12300 gives e = 4, m = 1.23. Zero gives
    /// a -infinity exponent, so callers must exclude it.
    /// </summary>
    private static readonly Func<double, double> Mantissa = (x) => x / Math.Pow(10, Exponent(x));

    /// <summary>
    /// Copies the current culture and changes only the decimal separator, so group separators and
    /// other settings still follow the machine.
    /// </summary>
    public static readonly CultureInfo PointInfo = CreateCultureInfo(".");
    private static readonly CultureInfo CommaInfo = CreateCultureInfo(",");

    /// <summary>
    /// Maps each supported target type to its TryParse; any type missing here makes TryParse throw
    /// NotSupportedException.
    /// </summary>
    private static readonly IDictionary<Type, object> Converters = new Dictionary<Type, object>
    {
      {typeof(sbyte), new ExtendedTryParse<sbyte>(sbyte.TryParse)},
      {typeof(byte), new ExtendedTryParse<byte>(byte.TryParse)},
      {typeof(int), new ExtendedTryParse<int>(int.TryParse)},
      {typeof(uint), new ExtendedTryParse<uint>(uint.TryParse)},
      {typeof(long), new ExtendedTryParse<long>(long.TryParse)},
      {typeof(ulong), new ExtendedTryParse<ulong>(ulong.TryParse)},
      {typeof(decimal), new ExtendedTryParse<decimal>(decimal.TryParse)},
      {typeof(float), new ExtendedTryParse<float>(float.TryParse)},
      {typeof(double), new ExtendedTryParse<double>(double.TryParse)},
      {typeof(DateTime), new SimpleTryParse<DateTime>(DateTime.TryParse)},
    };

    #endregion Variables

    #region Helpers

    private static CultureInfo CreateCultureInfo(string decimalDelimiter)
    {
      var cultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
      cultureInfo.NumberFormat.NumberDecimalSeparator = decimalDelimiter;
      return cultureInfo;
    }

    #endregion Helpers

    #region UI Strings

    /// <summary>
    /// Three fixed decimals in the current culture; e.g. 2.5 shows as "2.500" or "2,500".
    /// </summary>
    private const string StandardNumberFormatInUi = "F3";
    private const string StandardExpNumberFormat = "e";

    public static string ToStringInUi(this decimal type)
    {
      return type.ToString(StandardNumberFormatInUi);
    }

    public static string ToStringInUi(this float type)
    {
      return type.ToString(StandardNumberFormatInUi);
    }

    public static string ToStringInUi(this double type)
    {
      return type.ToString(StandardNumberFormatInUi);
    }
    #endregion UI Strings

    #region .dat/settings Strings

    /// <returns>if the double does not fit, it will be in 'neE+X' format (n is integral, X is the exponent)</returns>
    public static string ToStringWithPoint(this decimal type)
    {
      return type.ToString(PointInfo);
    }

    /// <returns>if the float does not fit, it will be in 'neE+X' format (n is integral, X is the exponent)</returns>
    public static string ToStringWithPoint(this float type)
    {
      return type.ToString(PointInfo);
    }

    /// <returns>if the double does not fit, it will be in 'neE+X' format (n is integral, X is the exponent)</returns>
    public static string ToStringWithPoint(this double type)
    {
      return type.ToString(PointInfo);
    }

    public static string ToExpStringWithPoint(this decimal type)
    {
      return type.ToString("e", PointInfo);
    }

    public static string ToExpStringWithPoint(this float type)
    {
      return type.ToString("e", PointInfo);
    }

    public static string ToExpStringWithPoint(this double type)
    {
      return type.ToString("e", PointInfo);
    }
    #endregion .dat/settings Strings

    #region .dat Strings w/Comma

    /// <returns>if the double does not fit, it will be in 'neE+X' format (n is integral, X is the exponent)</returns>
    public static string ToStringWithComma(this decimal type)
    {
      return type.ToString(CommaInfo);
    }

    /// <returns>if the float does not fit, it will be in 'neE+X' format (n is integral, X is the exponent)</returns>
    public static string ToStringWithComma(this float type)
    {
      return type.ToString(CommaInfo);
    }

    /// <returns>if the double does not fit, it will be in 'neE+X' format (n is integral, X is the exponent)</returns>
    public static string ToStringWithComma(this double type)
    {
      return type.ToString(CommaInfo);
    }
    #endregion .dat Strings w/Comma

    #region String conversions

    /// <returns>time with milliseconds, e.g. 19:02:31.233</returns>
    public static string ToStringWithMilliseconds(this DateTime time)
    {
      return time.ToString("HH:mm:ss.fff");
    }

    // http://stackoverflow.com/questions/2378995/what-techniques-do-i-use-to-display-a-timespan-to-a-user
    public static string ToStringWithMinimalTimeRepresentation(this TimeSpan timespan)
    {
      if (timespan.TotalMinutes < 1)
      {
        // Under one minute, the fraction of a second is dropped; e.g. 0.9 s gives "0s".
        return string.Format("{0}s", timespan.Seconds);
      }
      if (timespan.TotalHours < 1)
      {
        return string.Format("{0}m:{1:D2}s", timespan.Minutes, timespan.Seconds);
      }
      if (timespan.TotalDays < 1)
      {
        return string.Format("{0}h:{1:D2}m:{2:D2}s", timespan.Hours, timespan.Minutes, timespan.Seconds);
      }

      // Uses whole TotalDays, so the day count is not limited to the Days component's formatting;
      // e.g. 1 day 2 h 3 min 4 s gives "1d 02h:03m:04s".
      return string.Format("{0}d {1:D2}h:{2:D2}m:{3:D2}s", (int)timespan.TotalDays, timespan.Hours, timespan.Minutes, timespan.Seconds);
    }

    /// <summary>
    /// Converts a numeric type directly to a formatted string, unless the value is too small or large to be displayed.
    /// This is usually the case when dealing with <see cref="double.Epsilon"/> and <see cref="double.MaxValue"/>.
    /// </summary>
    /// <param name="value">number to be converted</param>
    /// <param name="decimalPlaces">decimal places to show at least</param>
    /// <param name="forcePlaces">if true, shows exactly <paramref name="decimalPlaces"/> without removing '0' decimal places</param>
    /// <param name="superExponential">writes <paramref name="value"/> to the superscript, e.g. <c>1.0E+23</c> becomes <c>1.0x10^23</c></param>
    public static string FormatValue(this double value, int decimalPlaces, bool forcePlaces, bool superExponential)
    {
      var stringFormat = GetStringFormat(decimalPlaces, forcePlaces);
      // The epsilon test keeps zero away from the logarithm in Exponent.
      if (superExponential && Math.Abs(value) > double.Epsilon)
      {
        // used for values that would be encoded like 1.0000E+23 and are thus hard to read
        var exponent = Exponent(value);
        var mantissa = Mantissa(value);
        // The doubled braces print literal braces around the exponent; e.g. 12300 with 2 places
        // gives "1.23·10^{4}".
        return string.Format(@"{0:" + stringFormat + @"}·10^{{{1:0}}}", mantissa, exponent);
      }
      else
      {
        return string.Format(@"{0:" + stringFormat + "}", value);
      }
    }

    public static string GetStringFormat(int decimalPlaces, bool forcePlaces)
    {
      var placeholder = forcePlaces ? '0' : '#';
      // e.g. 3 places gives "0.###" (trailing zeros dropped) or "0.000" (forced).
      return @"0." + new string(placeholder, decimalPlaces);
    }

    private static bool TryParse<T>(string str, out T result) where T : struct, IConvertible
    {
      if (str == null)
      {
        throw new ArgumentNullException("str");
      }

      object o;
      if (!Converters.TryGetValue(typeof(T), out o))
      {
        throw new NotSupportedException("Specified target type is not supported.");
      }

      // DateTime uses the plain TryParse with the current culture, so it skips the comma
      // replacement below.
      var tryParse1 = o as SimpleTryParse<T>;
      if (tryParse1 != null)
      {
        return tryParse1(str, out result);
      }

      var tryParse2 = o as ExtendedTryParse<T>;
      if (tryParse2 != null)
      {
        // in EU mode decimal delimiter is ',', instead of '.'
        str = str.Replace(',', '.');
        // NumberStyles.Any with the invariant culture accepts signs, exponents and surrounding
        // whitespace.
        return tryParse2(str, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
      }

      throw new InvalidOperationException("Registered converter is not of a known delegate type.");
    }

    /// <summary>
    /// Converts string to specified value's type. Use this, if you a) expect conversion to fail and prefer some default value,
    /// or b) just don't care, whether it succeeds or not.
    /// </summary>
    /// <typeparam name="T">Target type</typeparam>
    /// <param name="str">String representation of target value of type <typeparamref name="T" />.</param>
    /// <param name="success">flag, whether the conversion has succeeded</param>
    /// <returns>
    /// Default value (zero for numeric types, false for Boolean, etc.), if conversion has failed.
    /// In this case <paramref name="success" /> is set to false, making the returned value purely informative.
    /// </returns>
    public static T ConvertToDefault<T>(this string str, out bool success) where T : struct, IConvertible
    {
      T result;
      success = TryParse(str, out result);
      // On failure, TryParse has already set result to default(T).
      return result; // value is already default, in case of failure
    }

    /// <summary>
    /// Converts string to specified value's type. Throws an exception, if the conversion fails.
    /// Use this if exceptions after appropriate null and type checks is a valid behavior.
    /// </summary>
    /// <typeparam name="T">Target type</typeparam>
    /// <param name="str">String representation of target value of type <typeparamref name="T" />.</param>
    /// <returns>Desired value of type <typeparamref name="T" />.</returns>
    /// <exception cref="System.ArgumentNullException">If <paramref name="str" /> is null reference</exception>
    /// <exception cref="System.FormatException">If <paramref name="str" /> does not represent a value of type <typeparamref name="T" /></exception>
    public static T ConvertTo<T>(this string str) where T : struct, IConvertible
    {
      T result;
      if (TryParse(str, out result))
      {
        return result;
      }

      throw new FormatException(@"Specified string does not contain a valid value for conversion.");
    }

    /// <summary>
    /// Converts string to a nullable version of the specified value's type.
    /// </summary>
    /// <typeparam name="T">Target type</typeparam>
    /// <param name="str">
    /// String representation of target value of type <typeparamref name="T" />.
    /// </param>
    /// <returns>If the conversion fails, returns <c>null</c>, otherwise returns the desired value.</returns>
    /// <exception cref="System.ArgumentNullException">If <paramref name="str" /> is null reference</exception>
    public static T? ConvertToNullable<T>(this string str) where T : struct, IConvertible
    {
      T result;
      return TryParse(str, out result) ? new T?(result) : null;
    }

    /// <summary>
    /// Converts string to <c>System.DateTime</c> instance using specified
    /// pattern.
    /// </summary>
    /// <param name="str">String representation of <c>D/date/DateTime</c> instance</param>
    /// <param name="format">String representation of date/time format. E.g., <c>yyyy-MM-dd hh:mm:ss</c>.</param>
    /// <returns>Desired instance of <c>DateTime</c></returns>
    /// <exception cref="System.FormatException">If <paramref name="str" /> does not contain a valid string representation of a <c>DateTime</c> instance</exception>
    public static DateTime ConvertToDateTime(this string str, string format)
    {
      // The format must match exactly; any mismatch throws FormatException.
      return DateTime.ParseExact(str, format, CultureInfo.InvariantCulture);
    }
    #endregion String conversions
  }
}
