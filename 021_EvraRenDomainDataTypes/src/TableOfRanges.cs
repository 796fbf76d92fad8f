using System;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes
{
	/// <summary>
	/// Type for storing and managing tables of ranges (ToR)
	/// </summary>
	[DataContract(Name = "ToR")]
	public class TableOfRanges : TableOfResultsBase<RangeF>
	{
		protected override RangeF Default => new RangeF();

		#region Methods


		/// <summary>
		/// Combine the values of another ToR with the values of this one, take the minimum of the minima and the maximum of the maxima
		/// </summary>
		/// <param name="other">The ToR with the ranges to merge into this one</param>
		public void Merge(TableOfRanges other)
		{
			// Ranges come from other, but this table is read and rewritten, so merging a table
			// into itself just rewrites each entry unchanged.
			var valueTypes = other.GetValueTypes();
			var ranges = other.GetResults();
			for (var i = 0; i < ranges.Length; i++)
			{
				// For a key absent here, Get returns a default RangeF, whose Min and Max take part
				// in Math.Min and Math.Max along with the other range.
				var currentRange = Get(valueTypes[i]);
				var otherRange = ranges[i];
				// Remove then Add moves the merged entry to the end of insertion order; reads sort
				// by key, so their order is unaffected.
				Remove(valueTypes[i]);
				Add(valueTypes[i], new RangeF(Math.Min(currentRange.Min, otherRange.Min), Math.Max(currentRange.Max, otherRange.Max)));
			}
		}

		/// <summary>
		/// DIC XML files originally saved values in percentage form, but always exported to MRT in
		/// the strain form (value * 0.01). Therefore, for legacy DIC data sources, we need to 
		/// update any ToR objects that might have been stored as percentage by multiplying
		/// all strain objects by 0.01.
		/// If called for a non-legacy ToR object, will corrupt the data! Be careful! 
		/// </summary>
		public void UpdateLegacyStrainValues()
		{
			foreach (var key in GraphDataValueTypeExtensions.Strains.Concat(GraphDataValueTypeExtensions.SpecialStrains))
			{
				var range = Get(key);
				// Invalid ranges, including the default for absent keys, are left untouched.
				if (!range.IsValid) continue;
				// Both ends are scaled, e.g. 10..200 becomes 0.1..2.
				Replace(key, new RangeF(range.Min * 0.01F, range.Max * 0.01F));
			}
		}
		#endregion
	}
}
