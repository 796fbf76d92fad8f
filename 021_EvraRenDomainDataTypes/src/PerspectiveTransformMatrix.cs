namespace EvraRen.Domain.DataTypes
{
    using System;
    using System.Runtime.Serialization;
    using Geometry;
    using Sobriety.Geometry;

    /// <summary>
    /// Represents the perspective transform matrix, which is the result of the geometric transformation.
    /// </summary>
    /// <remarks>This struct is used to store geometric transformation result from the DIC as the data contract.
    /// The <see cref="PerspectiveTransformMatrixExtensions.ToDicTransformation(System.Nullable{PerspectiveTransformMatrix}, bool)"/>
    /// allows converting this struct back to the <see cref="Transformation2D"/> instance.</remarks>
    [DataContract(Name = "PTM")]
    public struct PerspectiveTransformMatrix
    {
        /// <summary>
        /// Gets a value that describes whether the matrix is valid or not.
        /// </summary>
        [DataMember(Name = "V", EmitDefaultValue = false)]
        public bool IsValid;

        /// <summary>
        /// Xx element of the matrix.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double Sxx;

        /// <summary>
        /// Xy element of the matrix.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double Sxy;

        /// <summary>
        /// Yx element of the matrix.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double Syx;

        /// <summary>
        /// Yy element of the matrix.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double Syy;

        /// <summary>
        /// X translation element of the matrix.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double Tx;

        /// <summary>
        /// Y translation element of the matrix.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double Ty;

        /// <summary>
        /// X perspective element of the matrix.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double Px;

        /// <summary>
        /// Y perspective element of the matrix.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double Py;

        /// <summary>
        /// Creates a new <see cref="PerspectiveTransformMatrix"/> object representing the identity matrix.
        /// </summary>
        /// <returns>The <see cref="PerspectiveTransformMatrix"/> object.</returns>
        public static PerspectiveTransformMatrix Identity()
        {
            // Elements that are zero are omitted from the serialized data because of
            // EmitDefaultValue = false and read back as zero, so the identity round-trips intact.
            return new PerspectiveTransformMatrix
            {
                IsValid = true,
                Sxx = 1,
                Sxy = 0,
                Syx = 0,
                Syy = 1,
                Tx = 0,
                Ty = 0,
                Px = 0,
                Py = 0,
            };
        }

        /// <summary>
        /// Creates a new <see cref="PerspectiveTransformMatrix"/> object from point translation.
        /// </summary>
        /// <param name="src">Old point.</param>
        /// <param name="dst">New point.</param>
        /// <returns>The <see cref="PerspectiveTransformMatrix"/> object with translation, <see langword="null"/> if either of the input points is invalid.</returns>
        public static PerspectiveTransformMatrix? CreateTranslation(DoublePoint src, DoublePoint dst)
        {
            // Both points must be valid; otherwise null is returned instead of a matrix with
            // IsValid false.
            if (!src.IsValid || !dst.IsValid)
            {
                return null;
            }

            // The translation is dst minus src, e.g. src (10, 5) and dst (13, 1) give Tx = 3, Ty =
            // -4.
            return new PerspectiveTransformMatrix(
                Transformation2D.CreateTranslation(
                    dst.X - src.X,
                    dst.Y - src.Y));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PerspectiveTransformMatrix"/> struct based on the <paramref name="src"/>
        /// instance of <see cref="Transformation2D"/>.
        /// </summary>
        /// <param name="src">The transformation matrix from the DIC.</param>
        public PerspectiveTransformMatrix(Transformation2D src)
            : this()
        {
            // A null source gives IsValid false with every element left at zero by this().
            this.IsValid = src != null;

            if (src != null)
            {
                // Row-major 3x3 layout: row 0 is Sxx Sxy Tx, row 1 is Syx Syy Ty, row 2 is Px Py
                // and a bottom-right value of 1 that is not stored.
                this.Sxx = src.Get(0, 0);
                this.Sxy = src.Get(0, 1);
                this.Syx = src.Get(1, 0);
                this.Syy = src.Get(1, 1);
                this.Tx = src.Get(0, 2);
                this.Ty = src.Get(1, 2);
                this.Px = src.Get(2, 0);
                this.Py = src.Get(2, 1);
            }
        }

        /// <summary>
        /// Transforms the <paramref name="pt"/> based on the <see cref="PerspectiveTransformMatrix"/>.
        /// </summary>
        /// <param name="pt">The <see cref="DoublePoint"/> instance.</param>
        /// <returns>The transformed <see cref="DoublePoint"/> instance.</returns>
        public DoublePoint MapPoint(DoublePoint pt)
        {
            // Homogeneous divisor of the perspective mapping. With Px and Py both zero it is 1 and
            // the map is affine; if it reaches zero the result coordinates are infinite or NaN.
            double wFactor = Px * pt.X + Py * pt.Y + 1;

            // Example: with Sxx = Syy = 1, Tx = 2, Px = 0.1 and pt (10, 0), w = 2, giving (12 / 2,
            // 0 / 2) = (6, 0).
            return new DoublePoint(
                (Sxx * pt.X + Sxy * pt.Y + Tx) / wFactor,
                (Syx * pt.X + Syy * pt.Y + Ty) / wFactor);
        }
        
        /// <summary>
        /// Creates a new <see cref="PerspectiveTransformMatrix"/> object which is invalidated.
        /// </summary>
        /// <returns>The <see cref="PerspectiveTransformMatrix"/> object.</returns>
        public PerspectiveTransformMatrix Invalidate()
        {
            // Keeps every element and only clears IsValid, so ToDicTransformation with
            // ignoreValidity can still rebuild the matrix.
            return new PerspectiveTransformMatrix
            {
                IsValid = false,
                Sxx = Sxx,
                Sxy = Sxy,
                Syx = Syx,
                Syy = Syy,
                Tx = Tx,
                Ty = Ty,
                Px = Px,
                Py = Py,
            };
        }
    }

    /// <summary>
    /// Provides extension methods for the <see cref="PerspectiveTransformMatrix"/> instances.
    /// </summary>
    public static class PerspectiveTransformMatrixExtensions
    {
        /// <summary>
        /// Converts the <see cref="PerspectiveTransformMatrix"/> instance back to the <see cref="Transformation2D"/> instance.
        /// </summary>
        /// <param name="mat">The instance to be converted.</param>
        /// <param name="ignoreValidity">If <see langword="true"/> the instance of <see cref="Transformation2D"/>
        /// will be created from invalid <see cref="PerspectiveTransformMatrix"/> as well.
        /// Otherwise, only valid matrices will be converted.</param>
        /// <returns>The <see cref="Transformation2D"/> instance if valid matrix was converted,
        /// <see langword="null"/> if input <see cref="PerspectiveTransformMatrix"/> was either <see langword="null"/> or was invalid.</returns>
        public static Transformation2D ToDicTransformation(this PerspectiveTransformMatrix? mat, bool ignoreValidity)
        {
            // Convert a PerspectiveTransformMatrix to a Sobriety geometric transformation
            if (mat.HasValue)
            {
                // A null input, or an invalid matrix without ignoreValidity, falls through to the
                // null return.
                PerspectiveTransformMatrix value = mat.Value;

                if (value.IsValid || ignoreValidity)
                {
                    // Starts from all zeros and fills every stored element, then fixes element (2,
                    // 2) at 1 to match the layout read in the constructor.
                    Transformation2D Tmat = Transformation2D.CreateAllZero();
                    Tmat.Set(0, 0, value.Sxx);
                    Tmat.Set(0, 1, value.Sxy);
                    Tmat.Set(1, 0, value.Syx);
                    Tmat.Set(1, 1, value.Syy);
                    Tmat.Set(0, 2, value.Tx);
                    Tmat.Set(1, 2, value.Ty);
                    Tmat.Set(2, 0, value.Px);
                    Tmat.Set(2, 1, value.Py);
                    Tmat.Set(2, 2, 1);
                    return Tmat;
                }
            }

            return null;
        }
    }
}
