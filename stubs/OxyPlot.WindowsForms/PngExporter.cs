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

        /// <summary>The model's background where it has one, white where it is transparent.</summary>
        public void Export(IPlotModel model, Stream stream)
        {
            using (var bitmap = new Bitmap(Width, Height))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var context = new GraphicsRenderContext(graphics) { RendersToScreen = false })
            {
                graphics.Clear(model.Background.IsVisible() ? GraphicsRenderContext.ToColor(model.Background) : Color.White);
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
