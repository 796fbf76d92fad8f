// Stand-in for FontMercury.Sharp.WinForms' IconStandardCheckBox (the maker's icon-font library, not served): a WinForms
// CheckBox in its standard look (box and text) whose Image is its icon (IconChar, IconFont, IconSize, IconColor).
using System.Drawing;
using System.Windows.Forms;

namespace FontMercury.Sharp.WinForms
{
    public class IconStandardCheckBox : CheckBox
    {
        private readonly IconState _icon;

        public IconStandardCheckBox()
        {
            _icon = new IconState(image => Image = image);
        }

        public IconChar IconChar { get => (IconChar)_icon.Char; set => _icon.Char = (int)value; }
        public IconFont IconFont { get => _icon.Font; set => _icon.Font = value; }
        public int IconSize { get => _icon.Size; set => _icon.Size = value; }
        public Color IconColor { get => _icon.Color; set => _icon.Color = value; }

        /// <summary>The caption that the parts keep here while they draw it themselves (Text then stays empty).</summary>
        public string RealText { get; set; } = string.Empty;
    }
}
