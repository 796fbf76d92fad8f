using System.Drawing;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Geometry extensions.
    /// </summary>
    public static class GeometryExtensions
    {
        /// <summary>
        /// First, limits size of <paramref name="rect"/> be no greater then <paramref name="maxSize"/> (and no less then 1x1).
        /// After that limits <paramref name="rect"/>'s location.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="maxSize">The maximum size.</param>
        /// <returns>Rectangle that is at most <paramref name="rect"/> in width and height and is as close to the top-left of <paramref name="rect"/> as possible while staying within <paramref name="maxSize"/>.</returns>
        public static Rectangle CreateWithAdjustedLocation(this Rectangle rect, Size maxSize)
        {
            // The size is clipped first, so the shift below can never push X or Y below zero. For
            // example, (90,0,30,10) in 100x50 becomes (70,0,30,10).
            rect = LimitToFit(rect, maxSize);
            if (rect.X + rect.Width > maxSize.Width)
            {
                rect.X = maxSize.Width - rect.Width;
            }
            if (rect.Y + rect.Height > maxSize.Height)
            {
                rect.Y = maxSize.Height - rect.Height;
            }
            return rect;
        }

        /// <summary>
        /// First, limits size of <paramref name="rect"/> be no greater then <paramref name="maxSize"/> (and no less then 1x1).
        /// After that limits <paramref name="rect"/>'s size.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <param name="maxSize">The maximum size.</param>
        /// <returns>Rectangle with the same top-left as <paramref name="rect"/> but with size as close to <paramref name="rect"/> as possible while staying within <paramref name="maxSize"/>.</returns>
        public static Rectangle CreateWithAdjustedSize(this Rectangle rect, Size maxSize)
        {
            // Here the location is kept and the size shrinks instead. For example, (90,0,30,10) in
            // 100x50 becomes (90,0,10,10).
            rect = LimitToFit(rect, maxSize);
            if (rect.X + rect.Width > maxSize.Width)
            {
                rect.Width = maxSize.Width - rect.X;
            }
            if (rect.Y + rect.Height > maxSize.Height)
            {
                rect.Height = maxSize.Height - rect.Y;
            }
            return rect;
        }

        /// <summary>
        /// Limits the position to be within <paramref name="maxSize"/>.
        /// </summary>
        /// <param name="pos">Position.</param>
        /// <param name="maxSize">The maximum size.</param>
        /// <returns>Position limited within <paramref name="maxSize"/>.</returns>
        static Point LimitToFit(this Point pos, Size maxSize)
        {
            // A point is clamped into [0, max-1] on each axis, so it always lies on a real pixel
            // when maxSize is positive.
            if (pos.X < 0)
            {
                pos.X = 0;
            }
            else if (pos.X >= maxSize.Width)
            {
                pos.X = maxSize.Width - 1;
            }
            if (pos.Y < 0)
            {
                pos.Y = 0;
            }
            else if (pos.Y >= maxSize.Height)
            {
                pos.Y = maxSize.Height - 1;
            }
            return pos;
        }

        /// <summary>
        /// Limits the size to fit within <paramref name="maxSize"/>, but not empty.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="maxSize">The maximum size.</param>
        /// <returns>Size limited within <paramref name="maxSize"/>.</returns>
        static Size LimitToFit(this Size size, Size maxSize)
        {

            // A zero or negative size becomes 1, so the result is never empty. With a maxSize of
            // zero, though, a size above the limit becomes 0.
            if (size.Width > maxSize.Width)
            {
                size.Width = maxSize.Width;
            }
            else if (size.Width <= 0)
            {
                size.Width = 1;
            }
            if (size.Height > maxSize.Height)
            {
                size.Height = maxSize.Height;
            }
            else if (size.Height <= 0)
            {
                size.Height = 1;
            }
            return size;
        }

        static Rectangle LimitToFit(this Rectangle rect, Size maxSize)
        {
            // Location and size are clamped separately; the callers then fix any overflow of
            // X+Width or Y+Height.
            return new Rectangle(rect.Location.LimitToFit(maxSize), rect.Size.LimitToFit(maxSize));
        }
    }
}
