using System;
using System.Collections.Generic;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Provides methods related to enums with <see cref="FlagsAttribute"/>.
    /// </summary>
    public static class FlagEnumHelpers
    {
        /// <summary>
        /// Returns a list of all bits that are enabled in the value.
        /// </summary>
        /// <typeparam name="T">The enum type for which method is called.</typeparam>
        /// <param name="enumValue">The value of the enum type.</param>
        /// <returns>An array of indices of 32-bit flags of that enum value.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <typeparam name="T">T</typeparam>is not an enum type.
        /// </exception>
        /// <example>
        /// For <typeparamref name="T"/> as <c>SampleFlagEnum</c>:
        /// <code>
        /// GetFlagEnum32Indices(SampleFlagEnum.X1 | SampleFlagEnum.X64);
        /// </code>
        /// will return <c>new[] { 0, 6 }</c>
        /// which correspond to bits 1 = 2^0 and 64 = 2^6.
        /// <code>
        /// [Flags]
        /// public enum SampleFlagEnum
        /// {
        ///     X1  = 0x0000001,
        ///     X2  = 0x0000002,
        ///     X4  = 0x0000004,
        ///     X8  = 0x0000008,
        ///     X16 = 0x0000010,
        ///     X32 = 0x0000020,
        ///     X64 = 0x0000040,
        /// }
        /// </code>
        /// </example>
        public static int[] GetFlagEnum32Indices<T>(T enumValue) where T : struct, IConvertible
        {
            // The IConvertible constraint still admits structs like int, so the enum check happens
            // at run time.
            if (!typeof (T).IsEnum)
            {
                throw new ArgumentException("Specified type is not an enum type.");
            }
            var indices = new List<int>();
            for (int i = 0; i < 32; i++)
            {
                // Convert.ToInt32 throws OverflowException for long or uint values above int
                // range; only the low 32 bits are examined. Example: 0x41 gives { 0, 6 }.
                if ((Convert.ToInt32(enumValue) >> i & 1) == 1)
                {
                    indices.Add(i);
                }
            }
            return indices.ToArray();
        }

        /// <summary>
        /// Enumerates flags that are present in enum value 
        /// </summary>
        /// <param name="input">Enum where the flags are taken from</param>
        /// <param name="ignoreZeroValue">Flag with enum value 0 is ignored if set true. Value 0 flag is always set if true</param>
        /// <returns>Enumerator enumerating all set flags in enum input</returns>
        public static IEnumerable<Enum> EnumerateFlags(this Enum input, bool ignoreZeroValue = true)
        {
            // Widening to long covers every underlying type except ulong values above
            // long.MaxValue, which throw OverflowException.
            var inputNum = Convert.ToInt64(input);

            foreach (Enum flag in Enum.GetValues(input.GetType()))
            {
                var valueNum = Convert.ToInt64(flag);

                // A flag is yielded when all its bits are set in the input, so composite members
                // also appear. Example: input 3 with members 1, 2, 3 yields all three.
                if ((valueNum & inputNum) == valueNum)
                {
                    // The zero member always matches the mask test, so it is yielded only when
                    // ignoreZeroValue is false.
                    if (!(ignoreZeroValue && valueNum == 0))
                    {
                        yield return flag;
                    }
                }
            }
        }

        /// <summary>
        /// Creates an enum value with all defined bits enabled.
        /// </summary>
        /// <typeparam name="T">The enum type for which to create enum value.</typeparam>
        /// <returns>An enum value of type <typeparam name="T">T</typeparam> with all defined bits enabled.</returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <typeparam name="T">T</typeparam>is not an enum type.
        /// </exception>
        public static T AllEnums<T>() where T : struct, IConvertible
        {
            // The cast works because Enum.GetValues returns an array typed by the enum.
            return EnumsBitOr((T[])Enum.GetValues(typeof(T)));
        }

        /// <summary>
        /// Executes bitwise AND of enum values enumerated by a list
        /// </summary>
        /// <typeparam name="T">The type of enum</typeparam>
        /// <param name="enums">List of enum values</param>
        /// <returns>An enum value with bitwise and operation on every value in a list</returns>
        public static T EnumsBitAnd<T>(this IEnumerable<T> enums) where T : struct, IConvertible
        {
            return EnumsBitOperation(enums, andNotOr: true);
        }

        /// <summary>
        /// Executes bitwise OR of enum values enumerated by a list
        /// </summary>
        /// <typeparam name="T">The type of enum</typeparam>
        /// <param name="enums">List of enum values</param>
        /// <returns>An enum value with bitwise or operation on every value in a list</returns>
        public static T EnumsBitOr<T>(this IEnumerable<T> enums) where T : struct, IConvertible
        {
            return EnumsBitOperation(enums, andNotOr: false);
        }

        /// <summary>
        /// With andNotOr true the result is AND, otherwise OR. An empty sequence gives the enum
        /// value 0 for both.
        /// </summary>
        private static T EnumsBitOperation<T>(this IEnumerable<T> enums, bool andNotOr) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
                throw new ArgumentException("Specified type is not an enum type.");

            long result = 0;
            bool first = true;

            foreach (T val in enums)
            {
                // The first value seeds the result; seeding AND with 0 would always give 0.
                if (first)
                {
                    first = false;
                    result = Convert.ToInt64(val);
                }
                else
                {
                    result = andNotOr ? result & Convert.ToInt64(val) : result | Convert.ToInt64(val);
                }
            }

            return (T)Enum.ToObject(typeof(T), result);
        }
    }
}
