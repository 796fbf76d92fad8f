using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes
{
	/// <summary>
	/// Type for storing and managing tables of values (ToVa)
	/// </summary>
	[DataContract(Name = "ToVa")]
	public class TableOfValues : TableOfResultsBase<double?[]>, IBinaryExportable
	{
		protected override double?[] Default { get { return new double?[0]; } }

		#region Serialization

		/// <summary>
		/// Layout: entry count, then per entry an int32 key, an int32 value count and that many
		/// doubles.
		/// </summary>
		public void SaveData(BinaryWriter writer)
		{
			var keys = GetValueTypes();
			var values = GetResults();

			var count = keys.Length;
			writer.Write(count);// Number of entries

			for (var i = 0; i < count; i++)
			{
				writer.Write((int)keys[i]);// Value type
				var nValues = values[i].Length;
				writer.Write(nValues);// The number of values of this type
				for (var j = 0; j < nValues; j++)
					writer.Write(values[i][j] ?? double.NaN);// The values themselves
			}
		}

		public void LoadData(BinaryReader reader, bool useLegacyFormat)
		{
			// Loading replaces the contents rather than appending; a duplicate key in the stream
			// throws from Add.
			Clear();
			var count = reader.ReadInt32();// Number of entries
			for (var d = 0; d < count; d++)
			{
				GraphDataValueType key;
				if (useLegacyFormat)
				{
					// The legacy layout stores keys as int64 of the old enum and maps them through
					// the update table; a key missing from that table throws.
					var rawValue = (LegacyGraphDataValueType)reader.ReadInt64();// Value type
					key = GraphDataValueTypeExtensions.LegacyGraphDataValueTypeUpdate[rawValue];
				}
				else key = (GraphDataValueType)reader.ReadInt32();// Value type
				var nValues = reader.ReadInt32();// The number of values of this type
				// Guards against a corrupt count before allocating; a huge positive count still
				// reads until the stream ends.
				if (nValues < 0) throw new InvalidDataException("Invalid number of values.");
				var data = new List<double?>();
				for (var di = 0; di < nValues; di++)
				{
					var v = reader.ReadDouble();// The values themselves
					data.Add(double.IsNaN(v) ? null : (double?)v);
				}
				Add(key, data.ToArray());
			}
		}
		#endregion

		/// <summary>
		/// Construct the ToR containing Range (Max and Min) values associated with the Values
		/// </summary>
		/// <returns>A TableOfRange containing the extrema for all tables in ToV</returns>
		public TableOfRanges ComputeTableOfRanges()
		{
			var tableOfRanges = new TableOfRanges();

			var keys = GetValueTypes();
			var values = GetResults();
			for (var i = 0; i < values.Length; i++)
			{
				// Nulls and infinities are ignored, but NaN passes this filter; e.g. {1, null,
				// +inf, 3} gives the range 1..3.
				var v = values[i].Where(value => value.HasValue && !double.IsInfinity(value.Value)).Select(value => value.Value).ToArray();
				// An entry with no usable values still gets a default RangeF, so every key in this
				// table appears in the result.
				tableOfRanges.Add(keys[i], v.Length != 0? new RangeF((float)v.Min(), (float)v.Max()) : new RangeF());
			}

			return tableOfRanges;
		}

		/// <summary>
		/// DIC XML files originally saved values in percentage form, but always exported to MRT in
		/// the strain form (value * 0.01). Therefore, for legacy DIC data sources, we need to 
		/// update any ToVa objects that might have been stored as percentage by multiplying
		/// all strain objects by 0.01.
		/// If called for a non-legacy ToVa object, will corrupt the data! Be careful! 
		/// </summary>
		public void UpdateLegacyStrainValues()
		{
			foreach (var key in GraphDataValueTypeExtensions.Strains.Concat(GraphDataValueTypeExtensions.SpecialStrains))
			{
				var data = Get(key);
				// Absent keys come back as an empty array and are skipped, so no entry is created.
				if (data.Length == 0) continue;
				// Null elements stay null; e.g. {150, null} becomes {1.5, null}.
				Replace(key, data.Select(item => item * 0.01).ToArray());
			}
		}
	}
}
