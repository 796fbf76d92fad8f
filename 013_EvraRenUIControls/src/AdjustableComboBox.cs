using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// ComboBox whose drop-down list can be widened to its longest item, that can ignore the mouse
    /// wheel while it is not focused, and that draws a border in <see cref="BorderColor"/> (none for
    /// Color.Empty).
    /// </summary>
    public class AdjustableComboBox : ComboBox
    {
        private const int WmPaint = 0x000F;

        private Color _borderColor = Color.Empty;

        public bool IgnoreMouseWheelWhenNotFocused { get; set; }

        [DefaultValue(typeof(Color), "")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                if (_borderColor != value)
                {
                    _borderColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Widens the drop-down list to fit the longest item text (and the scroll bar when the list
        /// scrolls); it never gets narrower than the box itself.
        /// </summary>
        public void UpdateDropDownWidth()
        {
            int width = Width;
            int scrollBarWidth = Items.Count > MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
            foreach (object item in Items)
            {
                int itemWidth = TextRenderer.MeasureText(GetItemText(item), Font).Width + scrollBarWidth;
                width = Math.Max(width, itemWidth);
            }

            DropDownWidth = width;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!IgnoreMouseWheelWhenNotFocused || Focused)
            {
                base.OnMouseWheel(e);
            }
            else if (e is HandledMouseEventArgs handled)
            {
                handled.Handled = true;
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WmPaint && _borderColor != Color.Empty)
            {
                using (var graphics = Graphics.FromHwnd(Handle))
                using (var pen = new Pen(_borderColor))
                {
                    graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
        }
    }
}
