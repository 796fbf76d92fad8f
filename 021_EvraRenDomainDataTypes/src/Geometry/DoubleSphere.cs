using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Geometry
{
    /// <summary>
    /// DoubleSphere class represents sphere given by center point and it's radius
    /// </summary>
    [DataContract(Name = "DS")]
    [ImmutableObject(true)]
    public struct DoubleSphere
    {

        /// <summary>
        /// center of sphere
        /// </summary>
        [DataMember(Name = "C", EmitDefaultValue = false)]
        public readonly DoublePoint Center;
        /// <summary>
        /// radius 
        /// </summary>
        [DataMember(Name = "R", EmitDefaultValue = false)]
        public readonly double Radius;

        /// <summary>
        /// Compare operator. DoubleSphere s1 is equal to DoubleSphere s2 if s1.Center == s2.Center and s1.Radius == s2.Radius.
        /// Also s1 is equal to s2 if both DoubleSpheres are invalid. Double values are compared with maximum difference equal
        /// to 1e-9
        /// </summary>
        /// <param name="s1">DoubleSphere</param>)
        /// <param name="s2">DoubleSphere</param>)
        /// <returns>operation result</returns>
        public static bool operator ==(DoubleSphere s1, DoubleSphere s2) => s1.Equals((object)s2);

        /// <summary>
        /// Uses the same tolerant comparison as ==, so two invalid spheres are never unequal.
        /// </summary>
        public static bool operator !=(DoubleSphere s1, DoubleSphere s2) => !s1.Equals((object)s2);

        /// <param name="center">center of the sphere</param>
        /// <param name="radius">radius of the sphere. Must not be negative</param>
        public DoubleSphere(DoublePoint center, double radius)
        {
            // A NaN radius passes this check because every comparison with NaN is false, which is
            // how Invalid can be built.
            if (radius < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(radius), string.Format($"Negative radius ({radius}) has been provided."));
            }
            Center = center;
            Radius = radius;
        }

        /// <summary>
        /// Returns information if the sphere is valid (Radius is valid and Center is valid)
        /// </summary>
        public bool IsValid => Center.IsValid && !double.IsNaN(Radius);

        /// <summary>
        /// Returns null if Center is invalid, Radius otherwise
        /// </summary>
        public double? NullableRadius => Center.IsValid ? Radius : (double?)null;

        public override bool Equals(object obj)
        {
            DoubleSphere rhs;
            if (obj is DoubleSphere sphere)
            {
                rhs = sphere;
            }
            else
            {
                return false;
            }
            // Any two invalid spheres count as equal whatever their stored values, so Invalid
            // equals a sphere with a valid radius and an invalid centre.
            if (!rhs.IsValid && !IsValid)
            {
                return true;
            }
            const double epsilon = 0.000000001;

            // The centre uses the point tolerance of 0.0001 per coordinate, while the radius uses
            // 1e-9.
            return rhs.Center == Center && Math.Abs(rhs.Radius - Radius) < epsilon;
        }

        /// <summary>
        /// Equal spheres may hash differently, because equality is tolerant and the hash uses exact
        /// values.
        /// </summary>
        public override int GetHashCode() => Center.GetHashCode() + 31 * Radius.GetHashCode();

        /// <summary>
        /// Invalid DoubleSphere
        /// </summary>
        public static readonly DoubleSphere Invalid = new DoubleSphere(DoublePoint.Invalid, double.NaN);
    }
}
