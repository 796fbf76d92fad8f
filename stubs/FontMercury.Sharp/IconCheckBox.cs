// Stand-in for FontMercury.Sharp's IconCheckBox (the maker's icon-font library, not served): a WinForms CheckBox that
// looks like a toggle button, whose Image is its icon (IconChar, IconFont, IconSize, IconColor) and whose text is drawn
// in DisabledTextColor while it is disabled.
using System.Drawing;
using System.Windows.Forms;

namespace FontMercury.Sharp
{
    public class IconCheckBox : CheckBox
    {
        private readonly IconState _icon;
        private bool _paintingWithoutText;

        public IconCheckBox()
        {
            _icon = new IconState(image => Image = image);
            Appearance = Appearance.Button;
        }

        public IconChar IconChar { get => (IconChar)_icon.Char; set => _icon.Char = (int)value; }
        public IconFont IconFont { get => _icon.Font; set => _icon.Font = value; }
        public int IconSize { get => _icon.Size; set => _icon.Size = value; }
        public Color IconColor { get => _icon.Color; set => _icon.Color = value; }

        /// <summary>The caption that the parts keep here while they draw it themselves (Text then stays empty).</summary>
        public string RealText { get; set; } = string.Empty;

        /// <summary>Colour of the text while the check box is disabled.</summary>
        public Color DisabledTextColor { get; set; } = SystemColors.GrayText;

        public override string Text
        {
            get { return _paintingWithoutText ? string.Empty : base.Text; }
            set { base.Text = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Enabled || string.IsNullOrEmpty(base.Text))
            {
                base.OnPaint(e);
                return;
            }

            // Disabled: the base paints the face and the icon without the text, which is then drawn in DisabledTextColor
            // (unless a Paint handler took the text over meanwhile).
            _paintingWithoutText = true;
            try
            {
                base.OnPaint(e);
            }
            finally
            {
                _paintingWithoutText = false;
            }

            TextRenderer.DrawText(e.Graphics, base.Text, Font, TextBounds(), DisabledTextColor, TextFlags(TextAlign));
        }

        /// <summary>
        /// The part of the client area beside the image (which the base placed by ImageAlign alone, the text being hidden),
        /// on the side that TextImageRelation gives the text.
        /// </summary>
        private Rectangle TextBounds()
        {
            var bounds = Rectangle.Inflate(new Rectangle(Padding.Left, Padding.Top,
                ClientSize.Width - Padding.Horizontal, ClientSize.Height - Padding.Vertical), -2, -2);
            if (Image == null)
            {
                return bounds;
            }

            var size = Image.Size;
            int x = Aligned(ImageAlign, ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter,
                ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight, bounds.X, bounds.Width, size.Width);
            int y = Aligned(ImageAlign, ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight,
                ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight, bounds.Y, bounds.Height, size.Height);
            switch (TextImageRelation)
            {
                case TextImageRelation.ImageBeforeText:
                    return Rectangle.FromLTRB(x + size.Width, bounds.Top, bounds.Right, bounds.Bottom);
                case TextImageRelation.TextBeforeImage:
                    return Rectangle.FromLTRB(bounds.Left, bounds.Top, x, bounds.Bottom);
                case TextImageRelation.ImageAboveText:
                    return Rectangle.FromLTRB(bounds.Left, y + size.Height, bounds.Right, bounds.Bottom);
                case TextImageRelation.TextAboveImage:
                    return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, y);
                default:
                    return bounds;
            }
        }

        private static int Aligned(ContentAlignment align, ContentAlignment middle, ContentAlignment far, int start, int length, int size)
        {
            if ((align & middle) != 0)
                return start + (length - size) / 2;
            return (align & far) != 0 ? start + length - size : start;
        }

        private static TextFormatFlags TextFlags(ContentAlignment align)
        {
            var flags = TextFormatFlags.WordBreak;
            if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                flags |= TextFormatFlags.HorizontalCenter;
            else if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                flags |= TextFormatFlags.Right;
            if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                flags |= TextFormatFlags.VerticalCenter;
            else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                flags |= TextFormatFlags.Bottom;
            return flags;
        }
    }
}
