/*
 * Holds a plane offset and an array of 2D coordinate systems, serialized by DataContract under the
 * member names shown, and deep-copied by Clone.
 */
using System.Runtime.Serialization;

namespace EvraRen.Domain.Computation
{
	[DataContract]
	public class CoordinateSystem2DPlane : System.ICloneable
	{
		/// <summary>
		/// Stored under the Name "CoordinateSystemsV2", so that name, not the field name, decides
		/// what serialized data it reads and writes.
		/// </summary>
		[DataMember(Name = "CoordinateSystemsV2")]
		private CoordinateSystem2D[] _coordinateSystems;

		[DataMember(Name = "PlaneOffset")]
		private double _planeOffset;

		public CoordinateSystem2D[] CoordinateSystems
		{
			get { return this._coordinateSystems; }
			set { this._coordinateSystems = value; }
		}

		public double PlaneOffset
		{
			get { return this._planeOffset; }
			set { this._planeOffset = value; }
		}

		public CoordinateSystem2DPlane(double planeOffset, int coordinateSystemsCount)
		{
			this._planeOffset = planeOffset;
			// Slots start null and must all be filled before Clone, which calls Clone on each
			// element.
			this._coordinateSystems = new CoordinateSystem2D[coordinateSystemsCount];
		}

		public object Clone()
		{
			var clone = new CoordinateSystem2DPlane(this._planeOffset, this._coordinateSystems.Length);
			for (int i = 0; i < clone.CoordinateSystems.Length; i++)
			{
				clone.CoordinateSystems[i] = (CoordinateSystem2D)this.CoordinateSystems[i].Clone();
			}

			return clone;
		}
	}
}
