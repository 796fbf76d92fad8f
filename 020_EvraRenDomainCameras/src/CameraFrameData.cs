using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;
using Sobriety.Geometry;
using log4net;

namespace EvraRen.Domain.Cameras {
    /// <summary>
    /// Provides the container for image data captured by camera, usually
    /// when the data is to be processed by the system.
    /// </summary>
    public sealed class CameraFrameData : IDisposable {

        // So we can reuse the _buffers for heavy parallel processing
        private static readonly KeyedLimitedStack<int, byte[]> Buffers = new KeyedLimitedStack<int, byte[]>(20);
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static readonly string[] SupportedImageExtensions = new[] {
            ".bmp", ".dib", ".jpeg", ".jpg", ".jpe", ".jp2", ".png", ".pbm", ".pgm", ".ppm", ".sr", ".ras", ".tiff", ".tif"
        };

        public CameraFrameData(int width, int height)
            : this(width, height, false) { }

        /// <summary>
        /// Frames built from their own sizes own their buffers; only the borrowed-data constructor
        /// can set this to false.
        /// </summary>
        private readonly bool _dataOwnedByThisObject = true;
        private CameraFrameData(int width, int height, bool withRgb) {
            if (width <= 0) {
                throw new ArgumentException("Width of the image cannot be 0 or negative.", "width");
            }
            if (height <= 0) {
                throw new ArgumentException("Height of the image cannot be 0 or negative.", "height");
            }
            Width = width;
            Height = height;
            Data = GetBuffer(width * height);

            if (withRgb) {
                // Three bytes per pixel for colour, kept beside the grayscale Data, which is
                // always present.
                RgbData = GetBuffer(width * height * 3);
            }
        }

        private CameraFrameData(int width, int height, byte[] data, bool dataOwnedByThisObject) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }
            LegacyContract.Requires<ArgumentException>(width > 0);
            LegacyContract.Requires<ArgumentException>(height > 0);
            // Borrowed data must hold exactly one byte per pixel, with no padding and no RGB.
            LegacyContract.Requires<ArgumentException>(data.Length == width * height);

            _dataOwnedByThisObject = dataOwnedByThisObject;
            Width = width;
            Height = height;
            Data = data;
        }

        /// <summary>
        /// Dispose sets Data to null, so a null Data marks the frame as disposed.
        /// </summary>
        private bool IsDisposed { get { return Data == null; } }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public Size Size { get { return new Size(Width, Height); } }
        /// <summary>
        /// Raw data received from the camera, GRAY format.
        /// This ALWAYS has to be the grayscale version of the frame received from camera.
        /// 
        /// Whatever is transformed from the received frame, it results in this data being grayscale.
        /// </summary>
        public byte[] Data { get; private set; }
        internal byte[] RgbData { get; private set; }

        /// <summary>
        /// Returns the best version of the data that CUDA routines would know how to process.
        /// </summary>
        public byte[] BestData { get { return RgbData ?? Data; } }
        public bool IsBestDataRgb { get { return RgbData != null; } }

        /// <summary>
        /// Maps the gray value at the given position linearly into the given temperature range.
        /// Returns null if the position lies outside the frame.
        /// </summary>
        public double? MapDataToTemperature(int xPosition, int yPosition, RangeD tempRange) {
            // The row-major index below needs both coordinates inside the frame.
            if (xPosition < 0 || xPosition >= Width || yPosition < 0 || yPosition >= Height)
                return null;
            // A gray value of 0 maps to the range minimum and 255 to the maximum, e.g. 128 in
            // 20..100 gives 20 + 80 * 128 / 255, about 60.2.
            double parameter = ((float)Data[xPosition + yPosition * Width]) / 255.0;

            return tempRange.Min + (tempRange.Max - tempRange.Min) * parameter;
        }

        /// <summary>
        /// Occurs when object is being disposed. Ensure any expensive data held are disposed at
        /// also.
        /// </summary>
        public event EventHandler Disposing;

        /// <summary>
        /// Disposes the object and its contents.
        /// </summary>
        /// <exception cref=" System.InvalidOperationException">Already disposed.</exception>
        public void Dispose() {
            // A second Dispose throws rather than returning the same buffer to the pool twice.
            if (IsDisposed) {
                throw new InvalidOperationException(GetType().Name + " already disposed.");
            }
            // Raised before the buffers are released, so handlers can still read Data.
            if (Disposing != null) {
                Disposing(this, EventArgs.Empty);
            }
            // Borrowed buffers stay with the caller and are not pooled; the RGB buffer is always
            // taken from the pool, so it is always returned.
            if (_dataOwnedByThisObject)
                ReturnBuffer(Data);
            Data = null;
            if (RgbData != null) {
                ReturnBuffer(RgbData);
                RgbData = null;
            }
        }

        public static bool IsImageFormatSupported(string imageFilepathWithExtension) {
            string extension = Path.GetExtension(imageFilepathWithExtension);
            // Extensions are compared in lower case, so ".PNG" matches ".png"; a path without an
            // extension gives an empty string, which matches none.
            string lowercaseExtensionWithDot = extension.ToLower();
            return SupportedImageExtensions.Any(ext => lowercaseExtensionWithDot == ext);
        }

        public static CountedRef<CameraFrameData> CreateCountedRef(int width, int height, bool withRgb = false) {
            return new CountedRef<CameraFrameData>(new CameraFrameData(width, height, withRgb));
        }

        /// <summary>
        /// Creates new ctr with given buffer.
        /// </summary>
        public static CountedRef<CameraFrameData> CreateCountedRef(int width, int height, byte[] data) {
            // The caller keeps ownership of data; disposing the frame does not put it into the
            // pool.
            return new CountedRef<CameraFrameData>(new CameraFrameData(width, height, data, false));
        }

        /// <summary>
        /// Factory method, loads a image file into a image data object. This function may return
        /// null if the file doesn't exist or cannot be loaded and returnNullOnFailure is set.
        /// </summary>
        /// <param name="expectedSize">If given, a pooled buffer of this size is used for loading the grayscale image.</param>
        public static CameraFrameData Load(string filename, Size? expectedSize, bool returnNullOnFailure) {
            if (File.Exists(filename)) {
                Matrix<byte> buffer = null;

                try {
                    if (expectedSize != null) {
                        buffer = new Matrix<byte>(expectedSize.Value.Height, expectedSize.Value.Width,
                            GetBuffer(expectedSize.Value.Width * expectedSize.Value.Height), false);
                    }
                    buffer = DigitalImageCorrelation.IO.ImageLoader.LoadGrayImage(filename, buffer);
                    // The loaded data comes from the pool or the loader, so the frame owns it and
                    // returns it to the pool on Dispose.
                    return new CameraFrameData(buffer.Width, buffer.Height, buffer.Data, true);
                }
                catch (ArgumentException e) {
                    if (returnNullOnFailure) {
                        Log.Error("Image file load operation failed!", e);
                    }
                    // Only ArgumentException is caught here; the pooled buffer goes back before
                    // falling through to the null or FileNotFoundException path.
                    if (buffer != null && buffer.Data.Length > 0) {
                        ReturnBuffer(buffer.Data);
                    }
                }
            }

            // A missing file and a failed load both end here, so both report FileNotFoundException
            // when nulls are not wanted.
            if (!returnNullOnFailure) {
                throw new FileNotFoundException("Failed to load the specified image file!", filename);
            }
            return null;
        }

        public Matrix<byte> AsMatrix() {
            return new Matrix<byte>(Height, Width, this.Data, false);
        }

        private static byte[] GetBuffer(int size) {
            byte[] buffer;
            bool found;
            // The pool is shared by all frames across threads, so every pop and push holds its
            // lock.
            lock (((ICollection)Buffers).SyncRoot) {
                found = Buffers.TryPop(size, out buffer);
            }
            // With no pooled buffer of exactly this length, a new zeroed array is made; a pooled
            // buffer keeps the contents of its last frame.
            if (!found) {
                return new byte[size];
            }
            return buffer;
        }

        public void SaveImageData(string filename) {
            DigitalImageCorrelation.IO.ImageLoader.SaveGrayImage(filename, AsMatrix());
        }

        private static void ReturnBuffer(byte[] buffer) {
            lock (((ICollection)Buffers).SyncRoot) {
                // Buffers are keyed by length, so a later request only gets one of the same size
                // back.
                Buffers.Push(buffer.Length, buffer);
            }
        }
    }

    public class CameraDataFlowInfo {

        public CameraDataFlowInfo() : this(0, null) { }

        public CameraDataFlowInfo(int frameSizeBytes, decimal? currentFps) {
            if (frameSizeBytes < 0) {
                throw new ArgumentException("frameSizeBytes");
            }
            // A null fps compares false here and is accepted; it means the rate is unknown.
            if (currentFps < 0) {
                throw new ArgumentException("currentFPS");
            }

            FrameSizeBytes = frameSizeBytes;
            CurrentFps = currentFps;
        }

        int FrameSizeBytes { get; }
        /// <summary>
        /// Binary megabytes, e.g. 1048576 bytes give 1.0.
        /// </summary>
        public double FrameSizeMBytes { get { return FrameSizeBytes / 1024d / 1024d; } }
        public decimal? CurrentFps { get; }

        public double? GetDataFlowMBperS() {
            if (!CurrentFps.HasValue) {
                return null;
            }

            // Frames per second times MB per frame, e.g. 25 fps of a 1 MB frame give 25 MB/s.
            return (double)CurrentFps.Value * FrameSizeMBytes;
        }

        public double GetDataFlowMBperSForBatches(double timerIntervalMin, int batchSizeFrames) {
            if (timerIntervalMin <= 0) {
                throw new ArgumentException("timerIntervalMin");
            }
            if (batchSizeFrames < 1) {
                throw new ArgumentException("batchSizeFrames");
            }

            // Minutes are turned into seconds, e.g. a 1 MB frame in batches of 30 every 0.5 min
            // gives 1 * 30 / 0.5 / 60 = 1 MB/s.
            return (FrameSizeBytes / 1024d / 1024d) * batchSizeFrames / timerIntervalMin / 60;
        }

        public static CameraDataFlowInfo Aggregate(decimal requestedFps, IEnumerable<CameraDataFlowInfo> infos) {
            // A zero or negative requested rate yields an empty info whose data flow is null.
            if (requestedFps <= 0) {
                return new CameraDataFlowInfo();
            }
            // Sum over nullable doubles skips nulls, so cameras without a known fps add nothing;
            // the sum is 0, not null, when infos is empty.
            var mbps = infos.Sum(info => info.GetDataFlowMBperS());
            if (mbps != null) {
                // Converts the summed MB/s back into bytes per frame at the requested rate, e.g.
                // two cameras at 10 MB/s total and 25 fps give 10 * 1048576 / 25 = 419430 bytes
                // per frame.
                int bytesPerFrame = (int)Math.Round(mbps.Value * 1024 * 1024 / (double)requestedFps);
                return new CameraDataFlowInfo(bytesPerFrame, requestedFps);
            }
            return new CameraDataFlowInfo(0, requestedFps);
        }
    }
}
