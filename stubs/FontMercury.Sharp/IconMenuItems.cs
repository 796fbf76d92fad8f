// Stand-in for FontMercury.Sharp's menu and tool-strip items (the maker's icon-font library, not served): IconToolStripButton
// and IconMenuItem are ToolStripMenuItems (clickable, checkable, with drop-down items) whose Image is their icon (IconChar,
// IconFont, IconSize, IconColor); IconDropDownButton is a ToolStripDropDownButton that keeps the icon size and colour the
// theme gives it (no part sets a glyph on it).
using System.Drawing;
using System.Windows.Forms;

namespace FontMercury.Sharp
{
    public class IconToolStripButton : ToolStripMenuItem
    {
        private readonly IconState _icon;

        public IconToolStripButton()
        {
            _icon = new IconState(image => Image = image);
        }

        public IconChar IconChar { get => (IconChar)_icon.Char; set => _icon.Char = (int)value; }
        public IconFont IconFont { get => _icon.Font; set => _icon.Font = value; }
        public int IconSize { get => _icon.Size; set => _icon.Size = value; }
        public Color IconColor { get => _icon.Color; set => _icon.Color = value; }
    }

    public class IconMenuItem : ToolStripMenuItem
    {
        private readonly IconState _icon;

        public IconMenuItem()
        {
            _icon = new IconState(image => Image = image);
        }

        public IconChar IconChar { get => (IconChar)_icon.Char; set => _icon.Char = (int)value; }
        public IconFont IconFont { get => _icon.Font; set => _icon.Font = value; }
        public int IconSize { get => _icon.Size; set => _icon.Size = value; }
        public Color IconColor { get => _icon.Color; set => _icon.Color = value; }
    }

    public class IconDropDownButton : ToolStripDropDownButton
    {
        public int IconSize { get; set; } = 16;

        public Color IconColor { get; set; } = Color.Black;
    }
}
