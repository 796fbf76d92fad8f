using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Linq;

using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.Computation
{
	/// <summary>
	/// This class is more semantics than code; it's main purpose is to support the output of GetCoordinateSystem3DCustomPoints
	/// and ensure type safety.
	/// This class is declared for serialization, but no public setters are defined, as it's expected for clients to be only 
	/// receivers of this data.
	/// </summary>
	[DataContract]
	public class CoordinateSystem3DCustomPoints
	{
		/// <summary>
		/// The four arrays are matched by index, so entry i of each describes the same point; only
		/// null is rejected here, not unequal lengths.
		/// </summary>
		internal CoordinateSystem3DCustomPoints(string[] names, DoublePoint[] pointsMm, DoublePoint[] leftPointsPx, DoublePoint[] rightPointsPx)
		{
			Names = names ?? throw new ArgumentNullException(nameof(names));
			PointsMm = pointsMm ?? throw new ArgumentNullException(nameof(pointsMm));
			LeftPointsPx = leftPointsPx ?? throw new ArgumentNullException(nameof(leftPointsPx));
			RightPointsPx = rightPointsPx ?? throw new ArgumentNullException(nameof(rightPointsPx));
		}

		/// <summary>
		/// Names of points which are redefined by the user (mapped by index in points arrays).
		/// </summary>
		[DataMember]
		public string[] Names { get; private set; }

		/// <summary>
		/// Coordinates of Custom3D points transformed to the new coordinate system (in millimeters).
		/// </summary>
		[DataMember]
		public DoublePoint[] PointsMm { get; private set; }

		/// <summary>
		/// Coordinates of Custom3D points on the left sensor (in pixels)
		/// </summary>
		[DataMember]
		public DoublePoint[] LeftPointsPx { get; private set; }

		/// <summary>
		/// Coordinates of Custom3D points on the right sensor (in pixels).
		/// </summary>
		[DataMember]
		public DoublePoint[] RightPointsPx { get; private set; }

		internal bool ArePointsInAois(Rectangle leftAoi, Rectangle rightAoi)
		{
			// Points are converted to integer pixel Points before the containment test, and both
			// sensors must pass; empty arrays pass trivially.
			return LeftPointsPx.All(pt => leftAoi.Contains(pt.ToPoint()))
				&& RightPointsPx.All(pt => rightAoi.Contains(pt.ToPoint()));
		}
	}
}
