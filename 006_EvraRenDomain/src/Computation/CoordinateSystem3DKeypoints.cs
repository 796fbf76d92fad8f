using System.Drawing;
using System.Runtime.Serialization;

using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Domain.Computation
{
	/// <summary>
	/// This class is more semantics than code; it's main purpose is to support the output of GetCoordinateSystem3DKeypoints
	/// and ensure type safety.
	/// This class is declared for serialization, but no public setters are defined, as it's expected for clients to be only 
	/// receivers of this data.
	/// </summary>
	[DataContract]
	public class CoordinateSystem3DKeypoints
	{
		/// <summary>
		/// Both systems start from their default value until the producer assigns them through the
		/// internal setters.
		/// </summary>
		internal CoordinateSystem3DKeypoints()
		{
			Left = default(DoubleCoordinateSystem);
			Right = default(DoubleCoordinateSystem);
		}

		/// <summary>
		/// Whether the X axis is anchored (i.e. it contains the central point)
		/// </summary>
		[DataMember]
		public bool XAxisAnchored { get; internal set; }

		/// <summary>
		/// Whether the Y axis is anchored (i.e. it contains the central point)
		/// </summary>
		[DataMember]
		public bool YAxisAnchored { get; internal set; }

		/// <summary>
		/// Coordinates (in pixels) of keypoints located on the left sensor of the camera (or the left half of a
		/// non-sensory 3D camera)
		/// </summary>
		[DataMember]
		public DoubleCoordinateSystem Left { get; internal set; }

		/// <summary>
		/// Coordinates (in pixels) of keypoints located on the right sensor of sensory 3D camera
		/// </summary>
		[DataMember]
		public DoubleCoordinateSystem Right { get; internal set; }

		internal bool ArePointsInAois(Rectangle leftAoi, Rectangle rightAoi)
		{
			// Both the left and the right keypoints must lie inside their own area of interest.
			return Left.ArePointsInRectangle(leftAoi) && Right.ArePointsInRectangle(rightAoi);
		}

		internal void ApplyOffset(DoublePoint leftOffset, DoublePoint rightOffset)
		{
			// Each sensor gets its own offset, and both systems are replaced by the offset copies.
			Left = Left.OffsetPoints(leftOffset);
			Right = Right.OffsetPoints(rightOffset);
		}
	}
}
