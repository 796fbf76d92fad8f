using System;

namespace EvraRen.Domain.Cameras.CameraTypes
{
    /// <summary>
    /// Represents resolution parameters.
    /// </summary>
    public class CameraResolutionParameters : IEquatable<CameraResolutionParameters>
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraResolutionParameters"/> class.
        /// </summary>
        /// <param name="width">Width in pixels.</param>
        /// <param name="height">Height in pixels.</param>
        /// <param name="fps">Fps in Hertz.</param>
        public CameraResolutionParameters(int width, int height, decimal fps)
        {
            // The values are stored without checks, and since there are no setters the instance
            // stays fixed and its hash stays stable.
            _width = width;
            _height = height;
            _fps = fps;
        }
        #endregion

        #region IEquatable<CameraResolutionParameters> Members

        #region Public Methods

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="other">The other <see cref="CameraResolutionParameters"/> to compare with the current <see cref="CameraResolutionParameters"/>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        public bool Equals(CameraResolutionParameters other)
        {
            if (other == null)
            {
                return false;
            }

            // Fps is a decimal, so the comparison is exact with no tolerance. Since decimal
            // equality ignores scale, 30.0 equals 30.
            return (Width == other.Width && Height == other.Height && Fps == other.Fps);
        }
        #endregion
        #endregion
        #region Public Methods
        /// <summary>
        /// Determines whether the specified System.Object is equal to the current CameraResolutionParameters.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current CameraResolutionParameters.</param>
        /// <returns>true if the specified System.Object is equal to the current CameraResolutionParameters; otherwise, false.</returns>
        public override bool Equals(Object obj)
        {
            CameraResolutionParameters other = obj as CameraResolutionParameters;
            return (other != null) && Equals(other);
        }

        /// <summary>
        /// Gets width.
        /// </summary>
        public int Width
        {
            get { return _width; }
        }

        /// <summary>
        /// Gets height.
        /// </summary>
        public int Height
        {
            get { return _height; }
        }

        /// <summary>
        /// Gets fps.
        /// </summary>
        public decimal Fps
        {
            get { return _fps; }
        }

        /// <summary>
        /// Provides a hash function suitable for use in hashtables and dictionaries.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Int32"/> containing a hash value.
        /// </returns>
        public override int GetHashCode()
        {
            // The standard 17/31 combining of the three fields gives equal objects equal hashes;
            // overflow just wraps around in unchecked code.
            int hash = 17;
            hash = hash * 31 + Width.GetHashCode();
            hash = hash * 31 + Height.GetHashCode();
            hash = hash * 31 + Fps.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Equality operator.
        /// </summary>
        /// <param name="left">The left operand.</param>
        /// <param name="right">The right operand.</param>
        /// <returns>
        /// true if all values are equal for each corresponding pair; false otherwise.
        /// </returns>
        public static bool operator ==(CameraResolutionParameters left, CameraResolutionParameters right)
        {
            // Object.Equals covers the case where both are null or both are the same instance, and
            // the cast to object avoids calling this operator again.
            return Object.Equals(left, right) || ((object)left != null && left.Equals(right));
        }

        /// <summary>
        /// Inequality operator.
        /// </summary>
        /// <param name="left">The left operand.</param>
        /// <param name="right">The right operand.</param>
        /// <returns>
        /// true if any value differs for a corresponding pair; false otherwise.
        /// </returns>
        public static bool operator !=(CameraResolutionParameters left, CameraResolutionParameters right)
        {
            return !(left == right);
        }
        #endregion

        #region private data members
        private int _width;
        private int _height;
        private decimal _fps;
        #endregion
    }
}
