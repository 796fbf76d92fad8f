/*
 * An up-down box for non-negative values that are zero, a whole number or a unit fraction 1/n, all
 * held in one int raw value, so stepping by Increment walks through ... 1/3, 1/2, 1, 2, 3 ....
 * RawToActualValue and ActualToRawValue translate between that encoding and decimals, snapping any
 * other decimal to the nearest representable value. The Value setter is the single path for
 * changes: it clamps to Minimum and Maximum, converts, raises ValueChanged and redraws the text as
 * "0", "n" or "1/n". Typed text stays pending while UserEdit is set and is parsed back through
 * Value when the value is read, stepped, validated or focus leaves.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Controls
{
    public sealed class FractionalNumericUpDown : UpDownBase, ISupportInitialize
    {
        #region Constants

        private const int DefaultIncrement = 1;

        /// <summary>
        /// Zero gets Int32.MinValue so it cannot collide with the fraction range, which runs from
        /// raw 0 (1/2) down to MinValue + 1.
        /// </summary>
        private const int DefaultRawValue = Int32.MinValue;    // same as 0/1


        private static readonly char FractionSeparator = '/';


        private const decimal DefaultMaximum = 100.0M;

        private const decimal DefaultMinimum = 0.0M;

        #endregion

        #region Private fields

        private decimal _minimum;

        private int _increment = DefaultIncrement;
        private decimal _maximum  = DefaultMaximum;

        private int _rawValue = DefaultRawValue;

        #endregion

        #region Initializing

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private bool Initializing
        {
            get;
            set;
        }

        public void BeginInit()
        {
            this.Initializing = true;
        }

        public void EndInit()
        {
            this.Initializing = false;
            this.UpdateEditText();      // For supporting values not covered by a plain Increment / Decrement
        }
        #endregion

        #region Properties

        #region Action Properties

        [Category("Data")]
        public decimal Maximum
        {
            get { return this._maximum; }
            // A Maximum below Minimum drags Minimum down to it; the current value is then
            // re-applied through Value so it is clamped into the new range.
            set {
                if(value < 0M) {
                    throw new ArgumentOutOfRangeException("value", "The control does not cover negative numbers.");
                }

                this._maximum = value;

                if(this._minimum > this._maximum) {
                    this._minimum = value;
                }

                this.Value = RawToActualValue(this._rawValue);      // Set, don't set raw value directly (for Text and ValueChanged to update)

            }
        }

        [Category("Data")]
        public decimal Minimum
        {
            get { return this._minimum; }
            // Mirrors Maximum: a Minimum above Maximum lifts Maximum to it.
            set {
                if(value < 0M) {
                    throw new ArgumentOutOfRangeException("value", "The control does not cover negative numbers.");
                }

                this._minimum = value;

                if(this._minimum > this._maximum) {
                    this._maximum = value;
                }

                this.Value = RawToActualValue(this._rawValue);      // Set, don't set raw value directly (for Text and ValueChanged to update)

            }
        }

        [Category("Data")]
        public decimal Value
        {
            get {
                if(this.UserEdit) {
                    this.ValidateEditText();    // Have to consider the edit text as the right value if in edit session
                }

                return RawToActualValue(this._rawValue);
            }
            set {
                if(value < 0M) {
                    throw new ArgumentOutOfRangeException("value", "The control does not cover negative numbers.");
                }

                // Clamp first, then snap: 0.3 becomes raw -1, so Value reads back 1/3, and 2.6
                // becomes raw 3.
                int newRawValue = ActualToRawValue(Math.Min(Math.Max(value, this._minimum), this._maximum));

                // No event or text refresh when snapping lands on the stored raw value; this early
                // return also ends the nested ParseEditText that UpdateEditText runs while
                // UserEdit is still true.
                if(newRawValue == this._rawValue) {
                    return;
                }

                this._rawValue = newRawValue;

                this.ValueChanged?.Invoke(this, EventArgs.Empty);

                this.UpdateEditText();
            }
        }

        [Category("Data")]
        public int Increment
        {
            get { return this._increment; }
            // Counted in raw steps, not value units: Increment 1 moves 1/3 to 1/2, 1/2 to 1 and 2
            // to 3.
            set {
                if(value < 0) {
                    throw new ArgumentOutOfRangeException("value");
                }

                this._increment = value;
            }
        }

        public bool IgnoreMouseWheelWhenNotFocused
        {
            get;
            set;
        }
        #endregion

        #region Overrides

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        #endregion

        #endregion

        #region Events

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler TextChanged
        {
            add {
                base.TextChanged += value;
            }
            remove {
                base.TextChanged -= value;
            }
        }

        public event EventHandler ValueChanged;

        #endregion

        #region Operations

        public override void UpButton()
        {
            if(this.UserEdit) {
                this.ParseEditText();    // Otherwise wrong knowledge about the true current value will mess up the result
            }

            // Adding Increment to the MinValue zero marker would land on a tiny fraction, so zero
            // goes straight to raw Increment; with Increment 1 the up arrow from 0 gives 1, not
            // 1/2.
            int newValue = (this._rawValue != DefaultRawValue ? this._rawValue + this.Increment : this.Increment);

            this.Value = RawToActualValue(newValue);
        }

        public override void DownButton()
        {
            if(this.UserEdit) {
                this.ParseEditText();    // Otherwise wrong knowledge about the true current value will mess up the result
            }

            // A step that would pass below MinValue lands on the zero marker instead. With
            // Increment 1, down from 1 gives 1/2, then 1/3, 1/4 and so on, approaching zero
            // through unit fractions.
            int newValue = (this._rawValue >= (DefaultRawValue + this.Increment) ? this._rawValue - this.Increment : DefaultRawValue);

            this.Value = RawToActualValue(newValue);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Leaving with a pending edit commits it: UpdateEditText parses the text and rewrites it
        /// in canonical form.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            if(this.UserEdit) {
                this.UpdateEditText();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // When unfocused with the option set, the base handler is skipped so the value stays,
            // and marking the event handled stops WinForms passing the wheel message on to default
            // processing.
            if (!this.IgnoreMouseWheelWhenNotFocused || this.Focused)
            {
                base.OnMouseWheel(e);
            }
            else
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
        {
            base.OnTextBoxKeyPress(source, e);

            var format = CultureInfo.CurrentCulture.NumberFormat;
            var NumberDecimalSeparator = format.NumberDecimalSeparator;
            var NumberGroupSeparator = format.NumberGroupSeparator;

            string keyInput = e.KeyChar.ToString();

            // Accept digits, the decimal and group separators, backspace, Control/Alt combinations
            // and the fraction separator.

            if(!(Char.IsDigit(e.KeyChar) ||

                keyInput.Equals(NumberDecimalSeparator)  ||

                keyInput.Equals(NumberGroupSeparator)    ||

                e.KeyChar == '\b' ||                            // backspace

                (ModifierKeys & (Keys.Control | Keys.Alt)) != Keys.None	||

                e.KeyChar == FractionSeparator)                 // allow for '/'

                ) {
                    // Handled discards the character; keys held with Control or Alt pass so
                    // shortcuts such as paste still work, and pasted text is checked only when
                    // parsed.
                    e.Handled = true;
            }
        }

        protected override void UpdateEditText()
        {
            if(this.Initializing)     // While initializing, do not touch the control!
            {
                return;
            }

            if(this.UserEdit)   // The user has opened the up-down control to modify the value
            {
                this.ParseEditText();    // Update the true Value property
            }

            // ChangingText marks the next Text assignment as programmatic, so UpDownBase does not
            // set UserEdit for it.
            this.ChangingText = true;

            if(this._rawValue == DefaultRawValue) {
                this.Text = "0";
            }
            else if(this._rawValue > 0) {                                       // Regular whole number
                this.Text = this._rawValue.ToString();
            }
            else {                                                              // If fractional
                // Raw r <= 0 is shown as 1/(2 - r): raw 0 gives "1/2", raw -1 gives "1/3".
                this.Text = "1" + FractionSeparator.ToString() + (-this._rawValue + 2).ToString();
            }
        }

        protected override void ValidateEditText()
        {
            this.ParseEditText();
            this.UpdateEditText();
        }

        #endregion

        #region Private methods

        private void ParseEditText()
        {
            if(!this.UserEdit) {
                throw new InvalidOperationException("Cannot parse a non-user value!");
            }

            // Empty pieces are dropped, so empty text or a lone "/" yields no parts and is
            // ignored, while "3/" counts as the whole number 3.
            string[] parts = this.Text.Split(new[] { FractionSeparator }, StringSplitOptions.RemoveEmptyEntries);            // Split the components of the rational number if any

            if(parts.Length == 1) {                                         // If the number is an integer
                decimal value;

                // Text that fails to parse leaves Value untouched.
                if(Decimal.TryParse(parts[0], NumberStyles.Float, CultureInfo.CurrentCulture, out value)) {
                this.Value = value;
                }
            }
            else {
                decimal numerator, denominator;

                // The quotient is snapped: "3/4" is 0.75, which maps to raw 1 and shows as 1.
                // Three or more parts, a zero denominator or a failed parse leave Value as it was.
                if(parts.Length == 2 &&
                    Decimal.TryParse(parts[0], NumberStyles.Float, CultureInfo.CurrentCulture, out numerator) &&
                    Decimal.TryParse(parts[1], NumberStyles.Float, CultureInfo.CurrentCulture, out denominator) && denominator != 0M) {

                        this.Value = numerator / denominator;
                }
            }

            // Cleared even after a failed parse, so the following UpdateEditText writes the
            // previous value over the rejected text.
            this.UserEdit = false;
        }

        /// <summary>
        /// Example: raw 5 is 5, raw 0 is 1/2, raw -2 is 1/4, and MinValue is 0.
        /// </summary>
        private static decimal RawToActualValue(int rawValue)
        {
            if(rawValue == DefaultRawValue) {
                return 0M;
            }
            else if(rawValue <= 0) {                                    // 1/Math.Abs(rawValue-2), as the raw value has inverted semantics

                return 1M / (-rawValue + 2M);   // Overloaded Decimal.Divide(Int64, Int64) is unknown, so I'm using decimal

            }
            else { // if(rawValue > 0)
                return rawValue;
            }
        }

        private static int ActualToRawValue(decimal actualValue)
        {
            if(actualValue >= 1M) {
                // Rounded to the nearest integer with ties to even: 2.5 gives 2, 3.5 gives 4.
                return (int)Math.Round(actualValue);
            }
            else if(actualValue > 0M) {                             // "-(1/value-2)", as the raw value has inverted semantics
                // 2 - 1/v is rounded, and the result is kept above MinValue so a tiny positive
                // value never becomes the zero marker. Example: 0.25 gives -2 (1/4); 0.6 gives
                // 0.33, which rounds to raw 0 (1/2); 0.9 gives 0.89, which rounds to raw 1 (1).
                return (int)Math.Max(Math.Round(-(1M / actualValue - 2M)), DefaultRawValue + 1M);
            }
            else {                                                  // if(actualValue == 0M)
                // Only zero reaches this branch, because the Value setter, the sole caller,
                // rejects negatives and clamps to a non-negative Minimum first.
                return DefaultRawValue;
            }
        }

        #endregion
    }
}
