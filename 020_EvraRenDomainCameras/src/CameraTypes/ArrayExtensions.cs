using System;
using System.Drawing;
using System.Linq;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// <see cref="Array"/> extensions.
    /// </summary>
    public static class ArrayExtensions
    {
        /// <summary>
        /// Copies specific ROI from the source data to allocated destination data.
        /// </summary>
        /// <param name="srcData">Source data.</param>
        /// <param name="srcRowByteLength">Byte length of the source rows.</param>
        /// <param name="srcRoi">Source ROI.</param>
        /// <param name="allocatedDestData">Allocated byte array for the output data.</param>
        /// <exception cref="ArgumentNullException">Any buffer is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="srcRowByteLength"/> is not valid, <paramref name="srcRoi"/> is invalid, <paramref name="srcRoi"/> is empty,
        /// size of <paramref name="srcRoi"/> is different from the size of <paramref name="allocatedDestData"/> or
        /// <paramref name="srcRoi"/> is not entirely contained with the bounds of the source data.
        /// </exception>
        public static void CopyRoiTo(this byte[] srcData, int srcRowByteLength, Rectangle srcRoi, byte[] allocatedDestData)
        {
            if (srcData == null)
            {
                throw new ArgumentNullException("srcData");
            }
            if (allocatedDestData == null)
            {
                throw new ArgumentNullException("allocatedDestData");
            }
            // One row must fit in the buffer, and a positive length also rules out dividing by
            // zero below.
            if (srcRowByteLength <= 0 || srcRowByteLength > srcData.Length)
            {
                throw new ArgumentException("srcRowByteLength is invalid.");
            }

            // For example, 12 bytes with a row length of 4 gives 3 rows; 13 bytes would leave a
            // partial row and is rejected.
            int srcRows = srcData.Length / srcRowByteLength;
            if (srcRows * srcRowByteLength != srcData.Length)
            {
                throw new ArgumentException("srcRowByteLength is invalid: srcData would have non-integral number of rows.");
            }

            // One byte is copied per pixel, so a 3 x 2 ROI needs a 6-byte destination array.
            int roiSize = srcRoi.Width * srcRoi.Height;
            if (roiSize <= 0)
            {
                throw new ArgumentException("srcRoi cannot be empty.");
            }

            if (roiSize != allocatedDestData.Length)
            {
                throw new ArgumentException("ROI size must be the same as the size of the output array.");
            }

            // ROI X and Width are counted in bytes against the row length. This check keeps every
            // BlockCopy below inside the source buffer.
            if (!new Rectangle(0, 0, srcRowByteLength, srcRows).Contains(srcRoi))
            {
                throw new ArgumentException("ROI is not entirely contained within the source data array.");
            }

            int srcIndex = srcRoi.Top * srcRowByteLength + srcRoi.Left;
            // When the ROI spans whole rows, its bytes are contiguous and one copy is enough.
            if (srcRowByteLength == srcRoi.Width)
            {
                Buffer.BlockCopy(srcData, srcIndex, allocatedDestData, 0, srcRoi.Width * srcRoi.Height);
            }
            else
            {
                int destIndex = 0;
                for (int row = 0; row < srcRoi.Height; ++row)
                {
                    Buffer.BlockCopy(srcData, srcIndex, allocatedDestData, destIndex, srcRoi.Width);
                    // The source index advances by a full row, while the destination index
                    // advances only by the ROI width, so the destination rows are packed with no
                    // gaps.
                    srcIndex += srcRowByteLength;
                    destIndex += srcRoi.Width;
                }
            }
        }
    }
}
