using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Sobriety.Geometry;
using Color = Sobriety.Geometry.Color;

namespace DigitalImageCorrelation.IO
{
    /// <summary>
    /// Coding of the frames of an AVI video, by its FourCC code: MJPG (each frame a JPEG image), IYUV or I420
    /// (planar YUV 4:2:0).
    /// </summary>
    public sealed class VideoFormat
    {
        private VideoFormat(string fourCc)
        {
            FourCc = fourCc;
        }

        public string FourCc { get; }

        public static VideoFormat MotionJpeg()
        {
            return new VideoFormat("MJPG");
        }

        public static VideoFormat CustomFourCcCode(sbyte c1, sbyte c2, sbyte c3, sbyte c4)
        {
            return new VideoFormat(new string(new[] { (char)c1, (char)c2, (char)c3, (char)c4 }));
        }

        /// <summary>
        /// An exact, case-sensitive match of the code.
        /// </summary>
        internal bool IsMotionJpeg => FourCc == "MJPG";

        internal bool IsYuv420 => FourCc == "IYUV" || FourCc == "I420";

        public override string ToString() => FourCc;
    }

    /// <summary>
    /// Writes colour frames into an AVI file (RIFF, one video stream, with an index).
    /// </summary>
    public sealed class VideoWriter : IDisposable
    {
        private readonly BinaryWriter _writer;
        private readonly VideoFormat _format;
        private readonly Size2<int> _size;
        /// <summary>
        /// Positions of four-byte placeholders that Dispose fills once the frame count, sizes and
        /// largest frame are known.
        /// </summary>
        private readonly long _riffSize, _totalFrames, _length, _avihBuffer, _strhBuffer, _moviSize, _moviStart;
        private readonly List<(long offset, int size)> _index = new List<(long, int)>();
        private int _largestFrame;
        private bool _closed;

        /// <summary>A video of frames of the size, shown at fps frames per second.</summary>
        /// <exception cref="NotSupportedException">The format is none of MJPG, IYUV, I420.</exception>
        public VideoWriter(string fileName, VideoFormat format, double fps, Size2<int> size)
        {
            _format = format ?? throw new ArgumentNullException(nameof(format));
            if (!format.IsMotionJpeg && !format.IsYuv420)
                throw new NotSupportedException($"Video format {format} is not supported.");
            if (fps <= 0) throw new ArgumentOutOfRangeException(nameof(fps));
            if (size.Width <= 0 || size.Height <= 0) throw new ArgumentOutOfRangeException(nameof(size));
            _size = size;
            _writer = new BinaryWriter(File.Create(fileName));
            var w = _writer;
            Tag("RIFF");
            _riffSize = Reserve();
            Tag("AVI ");
            Tag("LIST");
            // Size of the hdrl list: its tag 4, avih 8 + 56, the strl list header 12, strh 8 + 56,
            // strf 8 + 40, 192 bytes in all; it must change with any header.
            w.Write(4 + 8 + 56 + 12 + 8 + 56 + 8 + 40);
            Tag("hdrl");
            Tag("avih");
            w.Write(56);
            // Microseconds per frame; 25 fps gives 40000.
            w.Write((int)Math.Round(1e6 / fps));
            w.Write(0);
            w.Write(0);
            w.Write(0x10); // has an index
            _totalFrames = Reserve();
            w.Write(0);
            w.Write(1);
            _avihBuffer = Reserve();
            w.Write(size.Width);
            w.Write(size.Height);
            w.Write(new byte[16]);
            Tag("LIST");
            // Size of the strl list: its tag 4, strh 8 + 56, strf 8 + 40, 116 bytes.
            w.Write(4 + 8 + 56 + 8 + 40);
            Tag("strl");
            Tag("strh");
            w.Write(56);
            Tag("vids");
            Tag(format.FourCc);
            w.Write(0);
            w.Write((short)0);
            w.Write((short)0);
            w.Write(0);
            // Rate over scale gives fps to three decimals; 29.97 fps is written as 29970 / 1000.
            w.Write(1000);
            w.Write((int)Math.Round(fps * 1000));
            w.Write(0);
            _length = Reserve();
            _strhBuffer = Reserve();
            // Quality, sample size, then the frame rectangle as four shorts, completing 56 bytes.
            w.Write(-1);
            w.Write(0);
            w.Write((short)0);
            w.Write((short)0);
            w.Write((short)size.Width);
            w.Write((short)size.Height);
            Tag("strf");
            w.Write(40);
            w.Write(40);
            w.Write(size.Width);
            w.Write(size.Height);
            w.Write((short)1);
            // Bits per pixel: 12 for planar 4:2:0, 24 otherwise.
            w.Write((short)(format.IsYuv420 ? 12 : 24));
            Tag(format.FourCc);
            // Image size: one frame's bytes for YUV, width × height × 3 for MJPG.
            w.Write(format.IsYuv420 ? YuvSize : size.Width * size.Height * 3);
            w.Write(new byte[16]);
            Tag("LIST");
            _moviSize = Reserve();
            // Frame and index offsets are counted from the "movi" tag.
            _moviStart = w.BaseStream.Position;
            Tag("movi");
        }

        /// <summary>
        /// The luma plane plus two chroma planes rounded up for odd sizes; 5 × 3 gives 15 + 2 · 3 ·
        /// 2 = 27 bytes.
        /// </summary>
        private int YuvSize => _size.Width * _size.Height + 2 * ((_size.Width + 1) / 2) * ((_size.Height + 1) / 2);

        private void Tag(string fourCc)
        {
            _writer.Write(Encoding.ASCII.GetBytes(fourCc));
        }

        private long Reserve()
        {
            // Writes a zero placeholder and returns its position for Patch.
            long at = _writer.BaseStream.Position;
            _writer.Write(0);
            return at;
        }

        private void Patch(long at, int value)
        {
            // Restores the position so that writing resumes at the end.
            long end = _writer.BaseStream.Position;
            _writer.BaseStream.Position = at;
            _writer.Write(value);
            _writer.BaseStream.Position = end;
        }

        /// <summary>Appends the frame, which must have the video's size.</summary>
        public void WriteNextFrame(Matrix<Color> frame)
        {
            if (frame == null) throw new ArgumentNullException(nameof(frame));
            if (frame.Width != _size.Width || frame.Height != _size.Height)
                throw new ArgumentException("The frame is not of the video's size.", nameof(frame));
            byte[] data = _format.IsMotionJpeg ? Jpeg(frame) : Yuv420(frame);
            // Offset of the chunk header, measured from "movi".
            _index.Add((_writer.BaseStream.Position - _moviStart, data.Length));
            Tag("00dc");
            _writer.Write(data.Length);
            _writer.Write(data);
            // RIFF chunks start at even offsets; the pad byte counts in neither the chunk size nor
            // the index.
            if (data.Length % 2 == 1)
                _writer.Write((byte)0);
            _largestFrame = Math.Max(_largestFrame, data.Length);
        }

        private static byte[] Jpeg(Matrix<Color> frame)
        {
            using (var bitmap = new Bitmap(frame.Width, frame.Height, PixelFormat.Format24bppRgb))
            {
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                try
                {
                    // 24-bit GDI+ pixels are blue, green, red; rows are copied one at a time
                    // because Stride can exceed 3 × width.
                    var row = new byte[3 * frame.Width];
                    for (int y = 0; y < frame.Height; y++)
                    {
                        for (int x = 0; x < frame.Width; x++)
                        {
                            Color c = frame[x, y];
                            row[3 * x] = c.B;
                            row[3 * x + 1] = c.G;
                            row[3 * x + 2] = c.R;
                        }
                        Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Jpeg);
                    return stream.ToArray();
                }
            }
        }

        /// <summary>Planar Y, then U and V of each 2 x 2 block (BT.601).</summary>
        private byte[] Yuv420(Matrix<Color> frame)
        {
            int w = frame.Width, h = frame.Height, cw = (w + 1) / 2, ch = (h + 1) / 2;
            var data = new byte[YuvSize];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color c = frame[x, y];
                    data[y * w + x] = Clamp(0.299 * c.R + 0.587 * c.G + 0.114 * c.B);
                }
            // The U plane, then the V plane, each value the mean of up to four pixels; at an odd
            // right or bottom edge n is 2 or 1, never 0.
            for (int y = 0; y < ch; y++)
                for (int x = 0; x < cw; x++)
                {
                    double u = 0, v = 0;
                    int n = 0;
                    for (int dy = 0; dy < 2; dy++)
                        for (int dx = 0; dx < 2; dx++)
                        {
                            int px = 2 * x + dx, py = 2 * y + dy;
                            if (px >= w || py >= h)
                                continue;
                            Color c = frame[px, py];
                            u += -0.169 * c.R - 0.331 * c.G + 0.5 * c.B + 128;
                            v += 0.5 * c.R - 0.419 * c.G - 0.081 * c.B + 128;
                            n++;
                        }
                    data[w * h + y * cw + x] = Clamp(u / n);
                    data[w * h + cw * ch + y * cw + x] = Clamp(v / n);
                }
            return data;
        }

        private static byte Clamp(double value) => (byte)Math.Max(0, Math.Min(255, Math.Round(value)));

        /// <summary>Writes the index and the counts, and closes the file.</summary>
        public void Dispose()
        {
            // Repeated calls do nothing.
            if (_closed)
                return;
            _closed = true;
            // The movi list size runs from its tag to the end of the last frame.
            Patch(_moviSize, (int)(_writer.BaseStream.Position - _moviStart));
            Tag("idx1");
            _writer.Write(16 * _index.Count);
            foreach (var (offset, size) in _index)
            {
                Tag("00dc");
                // Every frame is marked a key frame, since each is coded on its own.
                _writer.Write(0x10); // key frame
                _writer.Write((int)offset);
                _writer.Write(size);
            }
            // Patched after the index is written, as the RIFF size includes it but not the 8 bytes
            // of its own tag and size.
            Patch(_riffSize, (int)(_writer.BaseStream.Position - 8));
            Patch(_totalFrames, _index.Count);
            Patch(_length, _index.Count);
            Patch(_avihBuffer, _largestFrame);
            Patch(_strhBuffer, _largestFrame);
            _writer.Dispose();
        }
    }

    /// <summary>
    /// Reads the frames of an AVI file as grey images: MJPG, IYUV/I420 (the Y plane), Y800/GREY, and uncompressed
    /// 8- or 24-bit frames.
    /// </summary>
    public sealed class VideoReader : IDisposable
    {
        private readonly FileStream _stream;
        private readonly List<(long position, int size)> _frames = new List<(long, int)>();
        private readonly int _width, _height, _bitCount;
        private readonly string _compression;
        private int _next;

        /// <exception cref="InvalidDataException">The file is no AVI video.</exception>
        public VideoReader(string fileName)
        {
            _stream = File.OpenRead(fileName);
            try
            {
                var reader = new BinaryReader(_stream);
                if (ReadTag(reader) != "RIFF")
                    throw new InvalidDataException("The file is no RIFF file.");
                // Clamped to the file's length so that too large a RIFF size does not walk past
                // the end.
                long end = Math.Min(_stream.Length, 8 + (long)reader.ReadUInt32());
                if (ReadTag(reader) != "AVI ")
                    throw new InvalidDataException("The file is no AVI video.");
                string compression = null;
                int width = 0, height = 0, bitCount = 0;
                Walk(reader, end, ref width, ref height, ref bitCount, ref compression);
                if (compression == null)
                    throw new InvalidDataException("The video has no video stream.");
                _width = width;
                _height = Math.Abs(height);
                _bitCount = bitCount;
                _compression = compression;
            }
            catch
            {
                // Closes the file when the constructor throws, as no caller holds the reader yet.
                _stream.Dispose();
                throw;
            }
        }

        /// <summary>Walks the chunks: the stream format from strf, the frames from movi (index or not).</summary>
        private void Walk(BinaryReader reader, long end, ref int width, ref int height, ref int bitCount, ref string compression)
        {
            // Stops when fewer than 8 bytes, one chunk header, remain.
            while (_stream.Position + 8 <= end)
            {
                string id = ReadTag(reader);
                long size = reader.ReadUInt32();
                long start = _stream.Position;
                if (id == "LIST" || id == "RIFF")
                {
                    // Skips the list type; the list's chunks are walked within its own extent.
                    ReadTag(reader);
                    Walk(reader, Math.Min(end, start + size), ref width, ref height, ref bitCount, ref compression);
                }
                else if (id == "strf" && compression == null)
                {
                    // Only the first strf is read: header size, width, height, planes, bit count,
                    // compression.
                    reader.ReadInt32();
                    width = reader.ReadInt32();
                    height = reader.ReadInt32();
                    reader.ReadInt16();
                    bitCount = reader.ReadInt16();
                    uint code = reader.ReadUInt32();
                    // Compression 0 is uncompressed RGB, named "DIB " here.
                    compression = code == 0 ? "DIB " : Encoding.ASCII.GetString(BitConverter.GetBytes(code));
                }
                else if (id.Length == 4 && id.StartsWith("00") && (id.EndsWith("dc") || id.EndsWith("db")))
                {
                    // Only chunks of stream 00, compressed "dc" or uncompressed "db"; the position
                    // is just past the header.
                    _frames.Add((start, (int)size));
                }
                // An odd-sized chunk is followed by a pad byte.
                _stream.Position = start + size + (size % 2);
            }
        }

        private static string ReadTag(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        public int FrameCount => _frames.Count;

        public int Width => _width;

        public int Height => _height;

        /// <summary>The next frame as grey values; null after the last.</summary>
        public Matrix<byte> ReadNextFrame()
        {
            if (_next >= _frames.Count)
                return null;
            var (position, size) = _frames[_next++];
            var data = new byte[size];
            _stream.Position = position;
            int read = 0;
            // Stream.Read can return fewer bytes than asked; 0 means the file ended early.
            while (read < size)
            {
                int n = _stream.Read(data, read, size - read);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            var image = new Matrix<byte>(_height, _width);
            switch (_compression)
            {
                case "MJPG":
                    using (var stream = new MemoryStream(data))
                    using (var bitmap = new Bitmap(stream))
                        ImageLoader.CopyColor(bitmap, image);
                    break;
                case "IYUV":
                case "I420":
                case "Y800":
                case "GREY":
                    // The first width × height bytes: the Y plane for 4:2:0, the whole frame for
                    // 8-bit grey.
                    Array.Copy(data, image.Data, _width * _height);
                    break;
                case "DIB ":
                    // Rows bottom up, each padded to four bytes.
                    int bytes = _bitCount / 8, stride = (_width * bytes + 3) / 4 * 4;
                    if (bytes != 1 && bytes != 3)
                        throw new NotSupportedException($"Frames of {_bitCount} bits are not supported.");
                    // Example: 5 pixels at 24 bits take 15 bytes, so the stride is 16.
                    for (int y = 0; y < _height; y++)
                    {
                        // The bottom row is stored first.
                        int row = (_height - 1 - y) * stride;
                        for (int x = 0; x < _width; x++)
                        {
                            // 24-bit DIB pixels are stored blue, green, red.
                            image[x, y] = bytes == 1
                                ? data[row + x]
                                : ImageLoader.Luminance(data[row + 3 * x + 2], data[row + 3 * x + 1], data[row + 3 * x]);
                        }
                    }
                    break;
                default:
                    throw new NotSupportedException($"Video format {_compression} is not supported.");
            }
            return image;
        }

        public void Dispose()
        {
            _stream.Dispose();
        }
    }
}
