using System;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Grey image handed to the correlation engine.
    /// </summary>
    public sealed class DicImage : IDisposable
    {
        private Matrix<byte> _image;

        /// <summary>
        /// Takes the image as it is, without a copy: the matrix must stay unchanged while the image is in use.
        /// </summary>
        public DicImage(Matrix<byte> image)
        {
            _image = image ?? throw new ArgumentNullException(nameof(image));
        }

        internal Matrix<byte> Matrix => _image ?? throw new ObjectDisposedException(nameof(DicImage));

        public void Dispose()
        {
            _image = null;
        }
    }

    /// <summary>
    /// Cancels running correlation steps; once requested it stays requested.
    /// </summary>
    public class CancellationToken : IDisposable
    {
        private volatile bool _requested;

        public bool IsCancellationRequested => _requested;

        public void RequestCancellation()
        {
            _requested = true;
        }

        /// <summary>The token holds nothing to release.</summary>
        public void Dispose()
        {
        }
    }
}
