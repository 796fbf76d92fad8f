/*
 * Provides a spin box that edits a pair of integers and shows them as text joined by a delimiter.
 * Four bounds limit the pair. The smaller member stays within Minimum..MaximumOfSmallerValue, and
 * the bigger member stays within MinimumOfBiggerValue..Maximum. Each bound setter adjusts its
 * neighbours to keep that order, then re-clamps the stored pair through Constrain. Typed text is
 * parsed back into the pair when the value is read, when an arrow is pressed, or when focus
 * leaves. Between BeginInit and EndInit, text refreshes are suppressed.
 */
namespace EvraRen.UI.Controls
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows.Forms;
	using Utilities.Contracts;

	/// <summary>
	/// Represents a custom <see cref="UpDownBase"/>, that allows to input <see cref="NumericPair"/> value using text box or arrows up and down.
	/// </summary>
	public sealed class NumericPairUpDown
		: UpDownBase, ISupportInitialize
	{
		private const int DefaultMinimum = 0;
		private const int DefaultMaximum = +100;
		private const int DefaultIncrement = 1;

		/// <summary>
		/// Bounds start as 0..100, and both inner bounds start fully open.
		/// </summary>
		private int _maximumOfSmallerValue = DefaultMaximum;
		private int _minimumOfBiggerValue;
		private static readonly NumericPair DefaultValue = new NumericPair { FirstValue = 0, SecondValue = 0 };
		private NumericPair _currentValue = DefaultValue;
		private static readonly char DefaultDelimeter = '/';
		private char _delimeter = DefaultDelimeter;
		private int _increment = DefaultIncrement;
		private int _maximum = DefaultMaximum;
		private int _minimum;

		public NumericPairUpDown()
		{
			this.Text = $@"{DefaultValue.FirstValue}/{DefaultValue.SecondValue}";
		}

		/// <summary>
		/// Determines whether user can input only single value that will be used as value for both values.
		/// </summary>
		[Category("Data")]
		[Description("Determines whether user can input only single value that will be used as value for both values.")]
		public bool AllowSingleValue { get; set; }

		/// <summary>
		/// Determines whether to display single or both values when they are equal. 
		/// Can be set to true only if AllowSingleValue is true.
		/// </summary>
		[Category("Data")]
		[Description("Determines whether to display single or both values when they are equal. Can be set to true only if AllowSingleValue is true.")]
		public bool ShowSingleWhenEqual { get; set; }

		/// <summary>
		/// Gets or sets delimeter between shown values.
		/// </summary>
		[Category("Data")]
		[Description("Delimeter between shown values.")]
		public char Delimeter
		{
			get => this._delimeter;
            set => this._delimeter = value;
        }

		[Category("Data")]
		public int Increment
		{
			get => this._increment;
            set
			{
				// Zero is accepted, and negative steps are rejected.
				LegacyContract.Requires<ArgumentException>(value >= 0);

                this._increment = value;
			}
		}

		/// <summary>
		/// This is true only between BeginInit and EndInit, where it makes UpdateEditText return
		/// without touching the text.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		private bool Initializing { get; set; }

		[Category("Data")]
		public int Maximum
		{
			get => this._maximum;
            set
			{
				// Lowering Maximum pulls Minimum and MaximumOfSmallerValue down with it. The
				// MaximumOfSmallerValue setter then lowers MinimumOfBiggerValue in turn.
				this._maximum = value;
				if (this._minimum > this._maximum)
					this._minimum = this._maximum;

				if (this._maximum < this.MaximumOfSmallerValue)
					this.MaximumOfSmallerValue = this._maximum;

				this.Value = this.Constrain(this._currentValue);
			}
		}

		/// <summary>
		///     Gets or sets the maximum value for smaller value of set NumericPair.
		/// </summary>
		[Category("Data")]
		public int MaximumOfSmallerValue
		{
			get => this._maximumOfSmallerValue;
            set
			{
				// Raising this bound raises Maximum with it. Lowering it lowers
				// MinimumOfBiggerValue, so the bigger member's range never starts above the
				// smaller member's ceiling.
				this._maximumOfSmallerValue = value;
				if (this.Maximum < this._maximumOfSmallerValue)
					this.Maximum = this._maximumOfSmallerValue;

				if (this.MinimumOfBiggerValue > this._maximumOfSmallerValue)
					this.MinimumOfBiggerValue = this._maximumOfSmallerValue;

				this.Value = this.Constrain(this._currentValue);
			}
		}

		[Category("Data")]
		public int Minimum
		{
			get => this._minimum;
            set
			{
				// Raising Minimum lifts Maximum and MinimumOfBiggerValue so neither falls below
				// it.
				this._minimum = value;

				if (this._minimum > this._maximum)
					this._maximum = this._minimum;

				if (this._minimum > this.MinimumOfBiggerValue)
					this.MinimumOfBiggerValue = this._minimum;

				this.Value = this.Constrain(this._currentValue);
			}
		}

		/// <summary>
		///     Gets or sets the minimum value for bigger value of set NumericPair.
		/// </summary>
		[Category("Data")]
		public int MinimumOfBiggerValue
		{
			get => this._minimumOfBiggerValue;
            set
			{
				// This mirrors MaximumOfSmallerValue. It lowers Minimum and raises
				// MaximumOfSmallerValue as needed.
				this._minimumOfBiggerValue = value;
				if (this.Minimum > this._minimumOfBiggerValue)
					this.Minimum = this._minimumOfBiggerValue;

				if (this.MaximumOfSmallerValue < this._minimumOfBiggerValue)
					this.MaximumOfSmallerValue = this._minimumOfBiggerValue;

				this.Value = this.Constrain(this._currentValue);
			}
		}

		/// <summary>
		/// Gets or sets how the value is changed when up/down is processed.
		/// </summary>
		[Category("Data")]
		[Description("Gets or sets how the value is changed when up/down is processed.")]
		public NumericPairUpDownMode Mode { get; set; }

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		public override string Text
		{
			get => base.Text;
            set => base.Text = value;
        }

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		public NumericPair Value
		{
			get
			{
				// If the user has typed since the last parse, the text is parsed and redisplayed
				// first, so callers see the typed pair.
				if (this.UserEdit)
				{
					this.ValidateEditText();
				}

				return this._currentValue;
			}

			private set
			{
				// Setting an equal pair neither raises ValueChanged nor rewrites the text.
				if (value.Equals(this._currentValue))
					return;

				this._currentValue = value;
				this.ValueChanged?.Invoke(this, EventArgs.Empty);

				this.UpdateEditText();
			}
		}

		public bool IgnoreMouseWheelWhenNotFocused { get; set; }

		public void BeginInit()
		{
			this.Initializing = true;
		}

		public void EndInit()
		{
			this.Initializing = false;
			// Bounds set during initialization did not refresh the text, so the pair is clamped
			// and shown here once. ShowSingleWhenEqual forces AllowSingleValue so a single shown
			// number can be parsed back.
			this.Value = this.Constrain(this._currentValue);

			if (this.ShowSingleWhenEqual)
				this.AllowSingleValue = true;

			this.UpdateEditText();
		}

		/// <summary>
		/// <see cref="UpDownBase.TextChanged"/> with Browsable(false)
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TextChanged
		{
			add => base.TextChanged += value;
            remove => base.TextChanged -= value;
        }

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Marking the wheel event handled and skipping the base keeps an unfocused control's
			// value unchanged while the wheel scrolls over it.
			if (this.IgnoreMouseWheelWhenNotFocused && !this.Focused)
			{
				((HandledMouseEventArgs)e).Handled = true;
				return;
			}

			base.OnMouseWheel(e);
		}

		public void SetAnyValue(NumericPair value)
		{
			// Each bound is widened only as far as needed to admit the pair, so the final
			// assignment skips Constrain. For example, with bounds 0..100 and pair (150, -3),
			// Minimum becomes -3 and Maximum becomes 150, while the inner bounds 0 and 100 already
			// fit.
			this.Minimum = Math.Min(this.Minimum, Math.Min(value.FirstValue, value.SecondValue));
			this.MinimumOfBiggerValue = Math.Min(this.MinimumOfBiggerValue, Math.Max(value.FirstValue, value.SecondValue));

			this.Maximum = Math.Max(this.Maximum, Math.Max(value.FirstValue, value.SecondValue));
			this.MaximumOfSmallerValue = Math.Max(this.MaximumOfSmallerValue, Math.Min(value.FirstValue, value.SecondValue));

			this.Value = value;
		}

		public event EventHandler ValueChanged;

		private NumericPair Constrain(NumericPair value)
		{
			// The second call sees the already clamped FirstValue. A member equal to its partner
			// counts as neither smaller nor bigger and gets the inner range
			// MinimumOfBiggerValue..MaximumOfSmallerValue. For example, with bounds 0..100, (120,
			// 5) becomes (100, 5).
			this.Constrain(ref value.FirstValue, isSmaller: value.FirstValue < value.SecondValue, isBigger: value.FirstValue > value.SecondValue);
			this.Constrain(ref value.SecondValue, isSmaller: value.FirstValue > value.SecondValue, isBigger: value.FirstValue < value.SecondValue);

			return value;
		}

		private void Constrain(ref int value, bool isSmaller, bool isBigger)
		{
			// The lower limit is Minimum only for the smaller member. The upper limit is Maximum
			// only for the bigger one.
			var minValue = isSmaller ? this.Minimum : this.MinimumOfBiggerValue;
			var maxValue = isBigger ? this.Maximum : this.MaximumOfSmallerValue;

			if (value < minValue)
				value = minValue;
			if (value > maxValue)
				value = maxValue;
		}

		public override void DownButton()
		{
			// Pending typed text is applied first, so the step starts from what the user sees.
			if (this.UserEdit)
				this.ParseEditText();

			var value = this._currentValue;
			// The lower bounds are passed in, and the result is assigned without going through
			// Constrain.
			value.DecrementInplace(this.Mode, this.Increment, this.Minimum, this.MinimumOfBiggerValue);
			this.Value = value;
		}

		protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
		{
			base.OnTextBoxKeyPress(source, e);

			var numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
			string numberDecimalSeparator = numberFormatInfo.NumberDecimalSeparator;
			string numberGroupSeparator = numberFormatInfo.NumberGroupSeparator;
			string negativeSign = numberFormatInfo.NegativeSign;

			string str = e.KeyChar.ToString();

			bool isDecimalOrGroupSeparator = str.Equals(numberDecimalSeparator) || str.Equals(numberGroupSeparator);
			bool isNegative = str.Equals(negativeSign);

			// Character 8 is backspace. Any key pressed with Ctrl or Alt is let through, so
			// shortcuts still work.
			bool isControlKey = e.KeyChar == 8;
			bool isControlDown = (Control.ModifierKeys & (Keys.Control | Keys.Alt)) != Keys.None;

			bool isDelimeter = e.KeyChar == this.Delimeter;

			// Marking the key handled drops it, so only digits, number separators, the minus sign,
			// the delimiter, backspace and modified keys reach the text box.
			if (!char.IsDigit(e.KeyChar) && !isDecimalOrGroupSeparator && !isNegative && !isControlKey && !isControlDown && !isDelimeter)
				e.Handled = true;
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// Leaving the control parses the typed text and rewrites it in canonical form.
			if (this.UserEdit)
				this.UpdateEditText();
		}

		private void ParseEditText()
		{
			// Empty pieces are dropped, so "3//9" still yields two parts.
			string[] array = this.Text.Split(new[] { this.Delimeter }, StringSplitOptions.RemoveEmptyEntries);

			if (array.Length == 2 || this.AllowSingleValue && array.Length == 1)
			{
				// For a single part, index is 0, so "7" yields (7, 7). For two parts, "3/9" yields
				// (3, 9).
				int index = array.Length - 1;

				int firstValue;
				int secondValue;
				if (int.TryParse(array[0], NumberStyles.Integer, CultureInfo.CurrentCulture, out firstValue) && int.TryParse(array[index], NumberStyles.Integer, CultureInfo.CurrentCulture, out secondValue))
				{
					this.Value = this.Constrain(new NumericPair { FirstValue = firstValue, SecondValue = secondValue });
				}
			}

			// This flag is cleared even when parsing fails, so the next refresh replaces bad text
			// with the current pair.
			this.UserEdit = false;
		}

		public override string ToString()
		{
			var value = base.ToString();

			// Only the outer bounds are listed.
			value += ", Minimum = " + this.Minimum.ToString(CultureInfo.CurrentCulture);
			value += ", Maximum = " + this.Maximum.ToString(CultureInfo.CurrentCulture);

			return value;
		}

		public override void UpButton()
		{
			if (this.UserEdit)
				this.ParseEditText();

			var value = this._currentValue;
			// The upper bounds are passed in, and the result is assigned without going through
			// Constrain.
			value.IncrementInplace(this.Mode, this.Increment, this.Maximum, this.MaximumOfSmallerValue);
			this.Value = value;
		}

		private string GetNumberText(NumericPair value)
		{
			// A single number appears only for an equal pair and only with ShowSingleWhenEqual
			// set.
			if (this.ShowSingleWhenEqual && value.FirstValue == value.SecondValue)
				return value.FirstValue.ToString();

			return string.Format("{0}{1}{2}", value.FirstValue, this.Delimeter, value.SecondValue);
		}

		protected override void UpdateEditText()
		{
			if (this.Initializing)
				return;

			if (this.UserEdit)
				this.ParseEditText();

			// ChangingText tells UpDownBase that the following text change comes from code, so it
			// is not marked as a user edit.
			this.ChangingText = true;
			this.Text = this.GetNumberText(this._currentValue);
		}

		protected override void ValidateEditText()
		{
			// UpdateEditText parses again only if UserEdit is still set. ParseEditText has just
			// cleared that flag, so this call only reformats.
			this.ParseEditText();
			this.UpdateEditText();
		}
	}
}
