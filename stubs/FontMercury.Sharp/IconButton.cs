// Stand-in for FontMercury.Sharp's IconButton (the maker's icon-font library, not served): a WinForms Button whose Image is
// its icon, drawn from IconChar, IconFont, IconSize, IconColor and Rotation; it clicks, takes DialogResult and lays out
// its image and text as any Button does.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FontMercury.Sharp
{
    public class IconButton<TEnum> : Button where TEnum : struct, Enum
    {
        private readonly IconState _icon;
        private TEnum _iconChar;

        public IconButton()
        {
            _icon = new IconState(image => Image = image);
        }

        public TEnum IconChar { get => _iconChar; set { _iconChar = value; _icon.Char = Convert.ToInt32(value); } }
        public IconFont IconFont { get => _icon.Font; set => _icon.Font = value; }
        public int IconSize { get => _icon.Size; set => _icon.Size = value; }
        public Color IconColor { get => _icon.Color; set => _icon.Color = value; }

        /// <summary>Turn of the icon, in degrees clockwise.</summary>
        public double Rotation { get => _icon.Rotation; set => _icon.Rotation = value; }

        /// <summary>The caption that the parts keep here while they draw it themselves (Text then stays empty).</summary>
        public string RealText { get; set; } = string.Empty;
    }

    public class IconButton : IconButton<IconChar>
    {
    }
}
