// Stand-in for OxyPlot.WindowsForms (not served): the PNG exporter, drawing the plot model with GDI+ on a bitmap
// of the size asked for.
using System.Drawing;
using System.IO;

namespace OxyPlot.WindowsForms
{
    public class PngExporter : IExporter
    {
        public int Width { get; set; } = 700;

        public int Height { get; set; } = 400;

        /// <summary>The picture's background; where none is set, the model's, or white where that is transparent.</summary>
        public OxyColor Background { get; set; } = OxyColors.Undefined;

        public void Export(IPlotModel model, Stream stream)
        {
            using (var bitmap = new Bitmap(Width, Height))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var context = new GraphicsRenderContext(graphics) { RendersToScreen = false })
            {
                OxyColor background = Background.IsVisible() ? Background : model.Background;
                graphics.Clear(background.IsVisible() ? GraphicsRenderContext.ToColor(background) : Color.White);
                lock ((model as Model)?.SyncRoot ?? context)
                {
                    model.Update(true);
                    model.Render(context, new OxyRect(0, 0, Width, Height));
                }

                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            }
        }
    }
}
