using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DigitalImageCorrelation.IO;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;
using NUnit.Framework;
using Sobriety.Geometry;

namespace EvraRen.Domain.Cameras.Tests
{
    /// <summary>
    /// Draws grey images into temporary folders and builds a camera library whose fake cameras
    /// replay them (RegularFake active, the folders in the fake camera parameters).
    /// </summary>
    public abstract class FakeCameraFixture
    {
        protected const int Width = 8;
        protected const int Height = 6;

        private readonly List<string> _folders = new List<string>();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        [TearDown]
        public void DisposeFixture()
        {
            _disposables.AsEnumerable().Reverse().ToList().ForEach(item => item.Dispose());
            _disposables.Clear();
            _folders.ForEach(folder => Directory.Delete(folder, true));
            _folders.Clear();
        }

        /// <summary>
        /// One image per name; the pixel (x, y) of image i is bases[i] + x + 10 * y.
        /// </summary>
        protected string DrawImages(string[] names, params byte[] bases)
        {
            string folder = Path.Combine(Path.GetTempPath(), "EvraRenFake_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            _folders.Add(folder);
            for (int i = 0; i < names.Length; i++)
            {
                var image = new Matrix<byte>(Height, Width);
                for (int y = 0; y < Height; y++)
                    for (int x = 0; x < Width; x++)
                        image[x, y] = (byte)(bases[i] + x + 10 * y);
                ImageLoader.SaveGrayImage(Path.Combine(folder, names[i] + ".png"), image);
            }
            return folder;
        }

        protected CameraParameters FakeParameters(double fps, params string[] folders)
        {
            var parameters = new CameraParameters();
            parameters.CameraFakeParameters.ImageDirectories = folders;
            parameters.CameraFakeParameters.Fps = fps;
            return parameters;
        }

        protected CameraLibrary CreateLibrary(ActiveCameraDeviceBrandType regularTypes, CameraParameters parameters, DeferredErrorLogger errors = null)
        {
            var devices = new ActiveCameraDevices();
            devices.RegularCameras.Types = regularTypes;
            return Track(new CameraLibrary(devices, parameters, errors ?? new DeferredErrorLogger(), null));
        }

        protected T Track<T>(T disposable) where T : IDisposable
        {
            _disposables.Add(disposable);
            return disposable;
        }

        /// <summary>
        /// Collects what the handler maps from each event until count items are there (or 5 s passed).
        /// </summary>
        protected sealed class Collector<T>
        {
            private readonly List<T> _items = new List<T>();
            private readonly int _count;
            private readonly ManualResetEventSlim _done = new ManualResetEventSlim();

            public Collector(int count)
            {
                _count = count;
            }

            public void Add(T item)
            {
                lock (_items)
                {
                    if (_items.Count < _count)
                        _items.Add(item);
                    if (_items.Count == _count)
                        _done.Set();
                }
            }

            public List<T> Wait()
            {
                Assert.That(_done.Wait(5000), Is.True, "Too few frames arrived.");
                lock (_items)
                    return _items.ToList();
            }
        }

        protected static byte[] Copy(CountedRef<CameraFrameData> data) => (byte[])data.Value.Data.Clone();
    }
}
