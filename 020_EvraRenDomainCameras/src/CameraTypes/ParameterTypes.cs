/*
 * Setting carriers: a decimal value either with a minimum and maximum, or with a list of allowed
 * values.
 */
using EvraRen.Utilities;
using System.Collections.Generic;

namespace EvraRen.Domain.Cameras.CameraTypes {
	#region Parameter structs
	public struct DecimalValueAndRange {
		public decimal Value;
		public decimal Minimum;
		public decimal Maximum;
	}
	public struct DecimalValueAndRangeItems {
		public decimal Value;
		public IEnumerable<decimal> RangeItems;
	}
	#endregion
}
