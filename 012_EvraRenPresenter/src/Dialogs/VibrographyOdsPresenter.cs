/*
 * Exports the images shown by the vibrography ODS dialog to a video file. Opening and closing a
 * project need no work. SaveToVideo runs under the message reporter's blocking wrapper and rewinds
 * the view to its first image. It then copies each image the view yields into one colour matrix of
 * the requested size and writes it as a frame. Null images are skipped, so the video can have
 * fewer frames than the view has images.
 */
using System.Drawing;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using Sobriety.Geometry;
using DigitalImageCorrelation.IO;
using Color = Sobriety.Geometry.Color;

namespace EvraRen.Presenter.Dialogs
{
    public class VibrographyOdsPresenter : MasterViewProjectLifetimeAwarePresenter<IVibrographyOdsView>
    {
        protected VibrographyOdsPresenter(EvraRenApplicationUiServices appServices,
            IVibrographyOdsView masterView)
            : base(appServices, masterView)
        {
        }

        protected override void OnProjectOpened()
        {
        }

        protected override void OnProjectClosing()
        {
            // Nothing to do here.
        }


        public void SaveToVideo(string fileName, VideoFormat format, double fps, Size2<int> size)
        {
            MessageReporter.RunBlockingWithReporting(() =>
            {
                using (var videoWriter = new VideoWriter(fileName, format, fps, size))
                {
                    // Allocated once and overwritten for every frame.
                    var image = new Matrix<Color>(size);
                    MasterView.SeekToOrigin();
                    while (MasterView.HasNextImage())
                    {
                        // Each bitmap is disposed after it is copied, including when it is
                        // skipped.
                        using (Bitmap origBitmap = MasterView.GetNextImage())
                        {
                            if (origBitmap == null)
                            {
                                // A continue inside the using still disposes the bitmap before the
                                // next iteration.
                                continue;
                            }

                            BitmapUtils.CopyBitmapToMatrix(origBitmap, image);
                            videoWriter.WriteNextFrame(image);
                        }
                    }
                }
            });
        }
    }
}
