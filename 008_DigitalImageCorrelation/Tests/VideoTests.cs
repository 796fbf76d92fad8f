/*
 * Writes three 64 x 48 grey-ramp frames to a temporary AVI with the given codec, reads them back,
 * and checks the frame count, the frame size and sampled grey values. It also checks that reading
 * past the last frame yields null. MJPG compresses with loss, hence tolerance 6, against 1 for
 * IYUV. The file is deleted in the finally block even when an assertion fails.
 */
using System;
using System.IO;
using DigitalImageCorrelation.IO;
using NUnit.Framework;
using Sobriety.Geometry;
using Color = Sobriety.Geometry.Color;

namespace DigitalImageCorrelation.Tests
{
    [TestFixture]
    public class VideoTests
    {
        [TestCase("MJPG", 6)]
        [TestCase("IYUV", 1)]
        public void WrittenFramesReadBackAsGrey(string fourCc, int tolerance)
        {
            // A GUID name keeps concurrent runs from sharing a file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".avi");
            VideoFormat format = fourCc == "MJPG"
                ? VideoFormat.MotionJpeg()
                : VideoFormat.CustomFourCcCode((sbyte)'I', (sbyte)'Y', (sbyte)'U', (sbyte)'V');
            try
            {
                // Three frames of a grey ramp that moves by 20 levels from frame to frame.
                using (var writer = new VideoWriter(file, format, 25, new Size2<int>(64, 48)))
                {
                    var frame = new Matrix<Color>(new Size2<int>(64, 48));
                    for (int k = 0; k < 3; k++)
                    {
                        for (int y = 0; y < 48; y++)
                            for (int x = 0; x < 64; x++)
                            {
                                // The largest value is at x = 63, k = 2: 40 + 126 + 40 = 206,
                                // which fits a byte.
                                byte v = (byte)(40 + 2 * x + 20 * k);
                                frame[x, y] = new Color(v, v, v);
                            }
                        writer.WriteNextFrame(frame);
                    }
                }

                using (var reader = new VideoReader(file))
                {
                    Assert.That(reader.FrameCount, Is.EqualTo(3));
                    for (int k = 0; k < 3; k++)
                    {
                        Matrix<byte> image = reader.ReadNextFrame();
                        Assert.That(image.Width, Is.EqualTo(64));
                        Assert.That(image.Height, Is.EqualTo(48));
                        foreach (int x in new[] { 5, 32, 60 })
                            Assert.That((int)image[x, 20], Is.EqualTo(40 + 2 * x + 20 * k).Within(tolerance), $"frame {k}, x {x}");
                    }
                    Assert.That(reader.ReadNextFrame(), Is.Null);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
