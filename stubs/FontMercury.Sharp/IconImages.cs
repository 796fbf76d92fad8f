// Stand-in for the icon rendering of FontMercury.Sharp (the maker's icon-font library, not served): an icon is drawn as a
// glyph of the installed DejaVu Sans font (Debian's fonts-dejavu-core) into a square bitmap of the icon size, in the icon
// colour, turned by the rotation. The bitmaps are shared between the controls that show the same icon.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

namespace FontMercury.Sharp
{
    /// <summary>Icon settings that a control keeps; each change hands the icon's bitmap (null for no icon) to the control.</summary>
    internal sealed class IconState
    {
        private readonly Action<Image> _apply;
        private int _char;
        private IconFont _font = IconFont.Auto;
        private int _size = 16;
        private Color _color = Color.Black;
        private double _rotation;

        public IconState(Action<Image> apply)
        {
            _apply = apply;
        }

        public int Char { get => _char; set { _char = value; Apply(); } }
        public IconFont Font { get => _font; set { _font = value; Apply(); } }
        public int Size { get => _size; set { _size = value; Apply(); } }
        public Color Color { get => _color; set { _color = value; Apply(); } }
        public double Rotation { get => _rotation; set { _rotation = value; Apply(); } }

        private void Apply() => _apply(IconImages.Get(_char, _font, _size, _color, _rotation));
    }

    internal static class IconImages
    {
        private const string FontFamilyName = "DejaVu Sans";

        private static readonly Dictionary<Tuple<int, IconFont, int, int, double>, Image> Cache =
            new Dictionary<Tuple<int, IconFont, int, int, double>, Image>();

        /// <summary>The icon's bitmap: null for IconChar.None or a size below 1, a blank one for a value with no glyph.</summary>
        public static Image Get(int iconChar, IconFont font, int size, Color color, double rotation)
        {
            if (iconChar == 0 || size < 1)
            {
                return null;
            }

            var key = Tuple.Create(iconChar, font, size, color.ToArgb(), rotation);
            lock (Cache)
            {
                if (!Cache.TryGetValue(key, out var image))
                {
                    image = Render(Glyph((IconChar)iconChar), font, size, color, rotation);
                    Cache.Add(key, image);
                }
                return image;
            }
        }

        private static Image Render(string glyph, IconFont font, int size, Color color, double rotation)
        {
            var bitmap = new Bitmap(size, size);
            if (glyph == null)
            {
                return bitmap;
            }

            using (var graphics = Graphics.FromImage(bitmap))
            using (var brush = new SolidBrush(color))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                var style = font == IconFont.Solid ? FontStyle.Bold : FontStyle.Regular;
                float emSize = size * 0.8f;
                var measured = MeasureGlyph(graphics, glyph, emSize, style);
                if (measured.Width > size)
                {
                    emSize *= size / measured.Width;
                }

                graphics.TranslateTransform(size / 2f, size / 2f);
                graphics.RotateTransform((float)rotation);
                using (var glyphFont = new Font(FontFamilyName, emSize, style, GraphicsUnit.Pixel))
                {
                    graphics.DrawString(glyph, glyphFont, brush, new RectangleF(-size / 2f, -size / 2f, size, size), format);
                }
            }
            return bitmap;
        }

        private static SizeF MeasureGlyph(Graphics graphics, string glyph, float emSize, FontStyle style)
        {
            using (var glyphFont = new Font(FontFamilyName, emSize, style, GraphicsUnit.Pixel))
            {
                return graphics.MeasureString(glyph, glyphFont, PointF.Empty, StringFormat.GenericTypographic);
            }
        }

        /// <summary>The DejaVu Sans characters that show each icon; null for a value that names none.</summary>
        private static string Glyph(IconChar iconChar)
        {
            switch (iconChar)
            {
                case IconChar.AlignCenters: return "⊹";
                case IconChar.AngleDoubleLeft: return "«";
                case IconChar.AngleDoubleRight: return "»";
                case IconChar.Backward: return "◀";
                case IconChar.Bars: return "☰";
                case IconChar.Braille: return "⠿";
                case IconChar.Calculator: return "±";
                case IconChar.Calibration: return "◎";
                case IconChar.Calipers: return "⊏";
                case IconChar.Camera: return "◙";
                case IconChar.CameraSynchronization: return "⇉";
                case IconChar.CaretLeft: return "◂";
                case IconChar.CaretRight: return "▸";
                case IconChar.ChartArea: return "◢";
                case IconChar.ChartLine: return "∿";
                case IconChar.ChartPie: return "◔";
                case IconChar.ChartScatter: return "∴";
                case IconChar.ClipBackground: return "⬚";
                case IconChar.ClipboardCheck: return "☑";
                case IconChar.Cog: return "⚙";
                case IconChar.Compress: return "⇲";
                case IconChar.CoordinateSystem: return "∟";
                case IconChar.Copy: return "❐";
                case IconChar.Crosshairs: return "✛";
                case IconChar.Cut: return "✂";
                case IconChar.Database: return "⛁";
                case IconChar.Delete: return "✗";
                case IconChar.DetectCoordinateSystem: return "⊾";
                case IconChar.DigitalSynchronization: return "⇶";
                case IconChar.DrawPolygon: return "⬠";
                case IconChar.Edit: return "✎";
                case IconChar.Envelope: return "✉";
                case IconChar.EnvelopeOpen: return "✉";
                case IconChar.Examples: return "❖";
                case IconChar.Exchange: return "⇄";
                case IconChar.Expand: return "⇱";
                case IconChar.EyeSlash: return "⊘";
                case IconChar.FastForward: return "≫";
                case IconChar.File: return "❏";
                case IconChar.FileExport: return "⇗";
                case IconChar.FileImport: return "⇙";
                case IconChar.Fill: return "◼";
                case IconChar.Filtering: return "▽";
                case IconChar.FitToWindow: return "⊡";
                case IconChar.Flag: return "⚑";
                case IconChar.FlagCheckered: return "⚐";
                case IconChar.Flip: return "⇋";
                case IconChar.FlipHorizontal: return "⇔";
                case IconChar.FlipVertical: return "⇕";
                case IconChar.Focus: return "◉";
                case IconChar.Folder: return "▭";
                case IconChar.FolderOpen: return "▱";
                case IconChar.Forward: return "►";
                case IconChar.Grid: return "▦";
                case IconChar.HideLabels: return "⌧";
                case IconChar.HideProbes: return "⊗";
                case IconChar.Histogram: return "▥";
                case IconChar.Image: return "▣";
                case IconChar.InvertColors: return "◐";
                case IconChar.IoServices: return "⇅";
                case IconChar.Layer: return "◊";
                case IconChar.LayerGroup: return "◈";
                case IconChar.LayerPlus: return "✚";
                case IconChar.Layers: return "≋";
                case IconChar.Link: return "∞";
                case IconChar.LoadCalibration: return "⇩";
                case IconChar.Lock: return "⊠";
                case IconChar.MagnifyingGlass: return "⚲";
                case IconChar.MapMarkedAlt: return "⊙";
                case IconChar.MapPin: return "◍";
                case IconChar.MetrologyTool: return "∡";
                case IconChar.MotionRemoval: return "⊝";
                case IconChar.Notes: return "✍";
                case IconChar.ObjectGroup: return "❑";
                case IconChar.OpticalAxis: return "⊸";
                case IconChar.Paperclip: return "⌇";
                case IconChar.PauseCircle: return "‖";
                case IconChar.PencilAlt: return "✏";
                case IconChar.PersonWalkingDashedLineArrowRight: return "⇢";
                case IconChar.Play: return "▶";
                case IconChar.PlayCircle: return "▷";
                case IconChar.Plus: return "+";
                case IconChar.PlusCircle: return "⊕";
                case IconChar.PlusSquare: return "⊞";
                case IconChar.ProjectManagement: return "⌂";
                case IconChar.PseudoColors: return "◓";
                case IconChar.QuestionCircle: return "?";
                case IconChar.Retweet: return "⇆";
                case IconChar.RotateLeft: return "↺";
                case IconChar.RotateRight: return "↻";
                case IconChar.Route: return "↝";
                case IconChar.Ruler: return "↔";
                case IconChar.RulerCombined: return "⌞";
                case IconChar.Save: return "⇓";
                case IconChar.SaveImage: return "⇟";
                case IconChar.Scribble: return "≀";
                case IconChar.Search: return "⚲";
                case IconChar.Sliders: return "⚌";
                case IconChar.Spinner: return "✻";
                case IconChar.Square: return "□";
                case IconChar.SquareCaretLeft: return "◧";
                case IconChar.SquareCaretRight: return "◨";
                case IconChar.StepBackward: return "⇤";
                case IconChar.StepForward: return "⇥";
                case IconChar.StereoCamera: return "◫";
                case IconChar.Stop: return "■";
                case IconChar.Sync: return "⟳";
                case IconChar.TemperatureHigh: return "℃";
                case IconChar.TestingMachine: return "⚒";
                case IconChar.ThermalCalibration: return "♨";
                case IconChar.TimelineBetweenPoints: return "⟼";
                case IconChar.ToggleOff: return "○";
                case IconChar.ToggleOn: return "●";
                case IconChar.Toolbox: return "⚗";
                case IconChar.Trash: return "⌫";
                case IconChar.UnionPoint: return "∪";
                case IconChar.UnloadCalibration: return "⇧";
                case IconChar.Unlock: return "◻";
                case IconChar.ValueFilters: return "⊽";
                case IconChar.Video: return "◘";
                case IconChar.VirtualExtensometer: return "⟷";
                case IconChar.WaveSquare: return "⊓";
                case IconChar.Wind: return "≈";
                case IconChar.WindowMaximize: return "□";
                case IconChar.WindowMinimize: return "▁";
                case IconChar.ZoomOneToOne: return "1:1";
                default: return null;
            }
        }
    }
}
