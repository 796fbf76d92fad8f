namespace EvraRen.Domain.DataTypes
{
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using Geometry;

    /// <summary>
    /// Represents the coordinate system for displacement data series.
    /// </summary>
    [DataContract(Name = "DCS")]
    public struct DoubleCoordinateSystem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleCoordinateSystem"/> struct.
        /// </summary>
        /// <param name="origin">The origin of the coordinate system.</param>
        /// <param name="xAxis">Horizontal (x) axis of the coordinate system.</param>
        /// <param name="yAxis">Vertical (y) axis of the coordinate system.</param>
        public DoubleCoordinateSystem(DoublePoint origin, DoubleLine xAxis, DoubleLine yAxis)
        {
            // The axes are stored as given; nothing checks that they pass through the origin or
            // are perpendicular.
            Origin = origin;
            XAxis = xAxis;
            YAxis = yAxis;
        }

        /// <summary>
        /// Gets a value that indicates whether the coordinate system is valid.
        /// </summary>
        public bool IsValid => Origin.IsValid && XAxis.IsValid && YAxis.IsValid;

        /// <summary>
        /// Gets the origin of the coordinate system.
        /// </summary>
        [DataMember(Name = "O", EmitDefaultValue = false)]
        public DoublePoint Origin;

        /// <summary>
        /// Gets the horizontal (x) axis of the coordinate system.
        /// </summary>
        [DataMember(Name = "XA", EmitDefaultValue = false)]
        public DoubleLine XAxis;

        /// <summary>
        /// Gets vertical (y) axis of the coordinate system.
        /// </summary>
        [DataMember(Name = "YA", EmitDefaultValue = false)]
        public DoubleLine YAxis;

        /// <summary>
        /// Checks if all the points in the coordinate system are inside of specified rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle that is used to check that the points are inside.</param>
        /// <returns><see langword="true"/> if all the points are inside, otherwise returns <see langword="false"/>.</returns>
        public bool ArePointsInRectangle(Rectangle rectangle)
        {
            // Each point is converted to an integer Point before the test, so a result near the
            // rectangle edge depends on how ToPoint rounds. All five points must be inside; one
            // outside gives false.
            return rectangle.Contains(Origin.ToPoint()) &&
                   rectangle.Contains(XAxis.StartPoint.ToPoint()) &&
                   rectangle.Contains(XAxis.EndPoint.ToPoint()) &&
                   rectangle.Contains(YAxis.StartPoint.ToPoint()) &&
                   rectangle.Contains(YAxis.EndPoint.ToPoint());
        }

        /// <summary>
        /// Offsets all the points of the coordinate system.
        /// </summary>
        /// <param name="offset">The value that is used to offset the coordinate system.</param>
        /// <returns>A new <see cref="DoubleCoordinateSystem"/> instance with offset points.</returns>
        public DoubleCoordinateSystem OffsetPoints(DoublePoint offset)
        {
            // The same offset moves the origin and both ends of each axis, so the shape of the
            // system is unchanged, only its position.
            return new DoubleCoordinateSystem(this.Origin + offset, this.XAxis + offset, this.YAxis + offset);
        }
    }
}
