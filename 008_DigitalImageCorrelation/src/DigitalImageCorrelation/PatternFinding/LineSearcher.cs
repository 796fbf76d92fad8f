using System;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    /// <summary>
    /// Опции детектора линий.
    /// </summary>
    public class LineDetectorOptions
    {
        private Point2<float> _center;
        private Orientation orientation;
        private uint count;
        private uint minLineLength;
        /// <summary>
        /// Nothing here checks that MinLineLength is no greater than MaxLineLength; both default to
        /// zero.
        /// </summary>
        private uint maxLineLength;

        /// <summary>
        /// Опции детектора линий.
        /// </summary>
        public LineDetectorOptions()
        {
            // The center defaults to the middle of the image in normalized coordinates, (0.5,
            // 0.5).
            this._center = new Point2<float>(0.5f, 0.5f);
        }

        /// <summary>
        /// Ориентация линий.
        /// </summary>
        public Orientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                this.orientation = value;
            }
        }

        /// <summary>
        /// Количество искомых линий.
        /// </summary>
        public uint Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        /// <summary>
        /// Минимальная длина искомой линии.
        /// </summary>
        public uint MinLineLength
        {
            get
            {
                return this.minLineLength;
            }
            set
            {
                this.minLineLength = value;
            }
        }

        /// <summary>
        /// Максимальная длина искомой линии.
        /// </summary>
        public uint MaxLineLength
        {
            get
            {
                return this.maxLineLength;
            }
            set
            {
                this.maxLineLength = value;
            }
        }

        /// <summary>
        /// Координаты центра детектора [0; 1].
        /// </summary>
        public Point2<float> Center
        {
            get
            {
                return this._center;
            }
            set
            {
                // Both coordinates must lie in the closed range [0, 1]; for example (1, 0.3) is
                // accepted and (1.2, 0.3) throws.
                if (!(value.X < 0 || value.X > 1))
                {
                    if (!(value.Y < 0 || value.Y > 1))
                    {
                        this._center = value;
                        return;
                    }
                }
                // On a rejected value the old center is kept, because this throw comes before any
                // assignment.
                throw new ArgumentOutOfRangeException("value");
            }
        }
    }

    /// <summary>
    /// Детектор линий.
    /// </summary>
    public class LineDetector
    {
        /// <summary>
        /// The type has no state, so construction does nothing.
        /// </summary>
        public LineDetector()
        {
        }

        /// <summary>
        /// Finds up to Count lines of the orientation and length nearest the centre; each is located where it
        /// crosses the scan line through the centre.
        /// </summary>
        public Point2<float>[] Detect(Matrix<byte> image, LineDetectorOptions options)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            if (options == null)
                throw new ArgumentNullException("options");
            return dic.PatternFinder.DetectLines(image, options.Orientation == Orientation.Vertical, options.Count,
                options.MinLineLength, options.MaxLineLength, options.Center);
        }
    }
}
