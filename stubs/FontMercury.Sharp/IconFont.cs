// Stand-in for FontMercury.Sharp's IconFont (the maker's icon-font library, not served): the font styles the parts name.
// Solid draws the glyph in bold; the others draw it in the regular face.
namespace FontMercury.Sharp
{
    public enum IconFont
    {
        Auto = 0,
        Solid,
        Regular,
        Mercury,
        None
    }
}
