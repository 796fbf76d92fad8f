/*
 * Two ints stepped as an ordered pair. IncrementInplace and DecrementInplace decide which field is
 * currently smaller (FirstValue on a tie) and pass both by reference to Increment or Decrement.
 * Those move one or both values according to the mode, keep smaller <= bigger, and clip through
 * ChangeClipped. The smaller value has its own ceiling (maxOfSmallerValue) when stepping up, and
 * the bigger value its own floor (minOfBiggerValue) when stepping down.
 */
using System;
using System.Drawing;

namespace EvraRen.UI.Controls
{
    public struct NumericPair : IEquatable<NumericPair>
    {
        public int FirstValue;
        public int SecondValue;

        public NumericPair(int firstValue, int secondValue)
        {
            this.FirstValue = firstValue;
            this.SecondValue = secondValue;
        }

        public void IncrementInplace(NumericPairUpDownMode mode, int increment,
            int maxValue, int maxOfSmallerValue)
        {
            // fv - firstValue
            // sv - secondValue

            if (FirstValue <= SecondValue) //fv <= sv
            {
                Increment(ref FirstValue, ref SecondValue, mode, increment, maxValue,
                    maxOfSmallerValue);
                return;
            }

            Increment(ref SecondValue, ref FirstValue, mode, increment, maxValue,
                maxOfSmallerValue); //sv <= fv

            return;
        }

        public void DecrementInplace(NumericPairUpDownMode mode, int decrement,
            int minValue, int minOfBiggerValue)
        {
            // fv - firstValue
            // sv - secondValue

            if (FirstValue <= SecondValue) //fv <= sv
            {
                Decrement(ref FirstValue, ref SecondValue, mode, decrement, minValue,
                    minOfBiggerValue);
                return;
            }
            Decrement(ref SecondValue, ref FirstValue, mode, decrement, minValue,
                minOfBiggerValue); //sv <= fv
            return;
        }

        /// <summary>
        /// FirstValue becomes Width and SecondValue becomes Height.
        /// </summary>
        public Size ToSize()
        {
            return new Size(FirstValue, SecondValue);
        }

        private static void Increment(ref int smallerValue, ref int biggerValue,
            NumericPairUpDownMode mode, int increment,
            int maxValue, int maxOfSmallerValue)
        {
            // An equal pair moves together in every mode except OddNumbers, so a tie cannot split.
            if (smallerValue == biggerValue && mode != NumericPairUpDownMode.OddNumbers)
                mode = NumericPairUpDownMode.ModifyBoth;

            switch (mode)
            {
                // Modes without a case below leave both values unchanged.
                default:
                    return;
                case (NumericPairUpDownMode.ModifySmaller):
                    ChangeClipped(ref smallerValue, increment, maxOfSmallerValue, true);
                    // Lifting the bigger value keeps the order when the smaller one overtakes it.
                    biggerValue = Math.Max(biggerValue, smallerValue);
                    return;
                case (NumericPairUpDownMode.ModifyBigger):
                    ChangeClipped(ref biggerValue, increment, maxValue, true);
                    return;
                case (NumericPairUpDownMode.ModifyBoth):
                    ChangeClipped(ref smallerValue, increment, maxOfSmallerValue, true);
                    // The bigger value's ceiling depends on whether the pair met: with
                    // maxOfSmallerValue 10 and maxValue 20, (4,5) becomes (5,6), and (10,10) stays
                    // (10,10) because both are capped at 10.
                    ChangeClipped(ref biggerValue, increment,
                        (smallerValue == biggerValue ? maxOfSmallerValue : maxValue), true) ;
                    return;
                case (NumericPairUpDownMode.OddNumbers):
                    // Each value moves to its next odd number and is then clipped: with step 1,
                    // (20,21) becomes (21,23).
                    ChangeClipped(ref smallerValue, OddStep(smallerValue, increment), maxOfSmallerValue, true);
                    ChangeClipped(ref biggerValue, OddStep(biggerValue, increment), maxValue, true);
                    return;
            }
        }

        private static void Decrement(ref int smallerValue, ref int biggerValue,
            NumericPairUpDownMode mode, int decrement,
            int minValue, int minOfBiggerValue)
        {
            if (smallerValue == biggerValue && mode != NumericPairUpDownMode.OddNumbers)
                mode = NumericPairUpDownMode.ModifyBoth;

            switch (mode)
            {
                default:
                    return;
                case (NumericPairUpDownMode.ModifySmaller):
                    ChangeClipped(ref smallerValue, decrement, minValue, false);
                    return;
                case (NumericPairUpDownMode.ModifyBigger):
                    ChangeClipped(ref biggerValue, decrement, minOfBiggerValue, false);
                    // Pulling the smaller value down keeps the order when the bigger one drops
                    // below it.
                    smallerValue = Math.Min(biggerValue, smallerValue);
                    return;
                case (NumericPairUpDownMode.ModifyBoth):
                    ChangeClipped(ref biggerValue, decrement, minOfBiggerValue, false);
                    // Bigger moves first; if it then equals smaller, smaller is also held at
                    // minOfBiggerValue. With minOfBiggerValue 5 and minValue 0, (5,5) stays (5,5).
                    ChangeClipped(ref smallerValue, decrement,
                        (smallerValue == biggerValue ? minOfBiggerValue : minValue), false);
                    return;
                case (NumericPairUpDownMode.OddNumbers):
                    ChangeClipped(ref biggerValue, OddStep(biggerValue, decrement), minOfBiggerValue, false);
                    // Downward odd stepping works the same way: with step 1, both 20 and 21 go to
                    // 19.
                    ChangeClipped(ref smallerValue, OddStep(smallerValue, decrement), minValue, false);
                    return;
            }
        }

        /// <summary>
        /// Change that takes the value to the step-th odd number beyond it: an odd value moves by
        /// 2 * step, an even one by one less. Example: step 1 takes 21 to 23 and 20 to 21.
        /// </summary>
        private static int OddStep(int value, int step)
        {
            return value % 2 != 0 ? 2 * step : 2 * step - 1;
        }

        /// <summary>
        /// Only the side being approached is clipped; if the arithmetic throws OverflowException in
        /// a checked context, the result becomes the clipping value.
        /// </summary>
        private static void ChangeClipped(ref int valueToChange, int absoluteChange,
            int clippingValue, bool increment)
        {
            try
            {
                if (increment) //increment
                {
                    valueToChange = valueToChange + absoluteChange;
                    if (valueToChange > clippingValue)
                        valueToChange = clippingValue;
                }
                else //decrement
                {
                    valueToChange = valueToChange - absoluteChange;
                    if (valueToChange < clippingValue)
                        valueToChange = clippingValue;
                }
            }
            catch (OverflowException)
            {
                valueToChange = clippingValue;
            }
        }

        public bool Equals(NumericPair other)
        {
            return (FirstValue == other.FirstValue && SecondValue == other.SecondValue);
        }
    }
}
