using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// Extends NumericUpDown by utilizing the use exact decimal places property and a development custom <see cref="BorderColor"/>.
    /// </summary>
    public class NumericUpDownEx : NumericUpDown
    {
        /// <summary>
        /// Defaults to true, which keeps the standard NumericUpDown formatting with fixed decimal
        /// places.
        /// </summary>
        private bool _useExactDecimalPlaces = true;

        public bool IgnoreMouseWheelWhenNotFocused
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether an up-down numeric control shows all its DecimalPlaces; when false it hides trailing zeroes
        /// and displays only as many decimal places as needed.
        /// </summary>
        [DefaultValue(true)]
        public bool UseExactDecimalPlaces
        {
            get
            {
                return _useExactDecimalPlaces;
            }
            set
            {
                if (_useExactDecimalPlaces != value)
                {
                    _useExactDecimalPlaces = value;
                    // Refreshes the text right away so the new formatting shows without a value
                    // change.
                    UpdateEditText();
                }
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!IgnoreMouseWheelWhenNotFocused || this.Focused)
            {
                base.OnMouseWheel(e);
            }
            else
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }
        }

        [DefaultValue(typeof(Color), "0,0,255")]
        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }
            set
            {
                if (this.borderColor != value)
                {
                    this.borderColor = value;
                    this.Invalidate();
                }
            }
        }

        protected override void UpdateEditText()
        {
            base.UpdateEditText();

            // The base text is kept while the user is typing, in hexadecimal mode, or when exact
            // decimal places are requested.
            if (UseExactDecimalPlaces || UserEdit || Hexadecimal)
            {
                return;
            }

            // ChangingText is set so that assigning Text is not taken as a user edit.
            ChangingText = true;
            Text = Value.ToString(GetTrimmedDecimalFormat(), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Builds a format in which optional digits drop trailing zeros; for example, with
        /// DecimalPlaces 3 and a thousands separator it gives "#,0.###", so 1.500 shows as "1.5".
        /// </summary>
        private string GetTrimmedDecimalFormat()
        {
            // add # to decimal places with the amount trailing zeros
            string decimalPlacesFormat = String.Empty;
            if (DecimalPlaces > 0)
            {
                // make it look like "0.##" with # repeated DecimalPlaces times
                decimalPlacesFormat =  "." + new String('#', DecimalPlaces);
            }
            string thousandsSeperator = this.ThousandsSeparator ? "#,0" : "0";
            return thousandsSeperator + decimalPlacesFormat;
        }

        /// <summary>
        /// Falls back to blue when no color settings are loaded.
        /// </summary>
        private Color borderColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings != null ?
        ColorSetupFactory.CurrentColorSettings.NumericUpDownBorderColor : Color.Blue.ToArgb());
    }
}
