/*
 * Exposes the shown canvas size and captures the canvas image as a bitmap.
 */
using System.Drawing;

namespace EvraRen.Presenter.Base.DataTypes
{
    public interface IDisplayedCanvasImageProvider
    {
        Size GetDisplayedImageSize { get; }

        Bitmap AcquireDisplayedImage(bool includeAlphaChannelToRgb);
    }
}
