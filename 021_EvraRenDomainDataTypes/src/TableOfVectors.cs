using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes
{
	/// <summary>
	/// Type for storing and managing tables of vectors (ToV)
	/// </summary>
	[DataContract(Name = "ToVe")]
	public class TableOfVectors : TableOfResultsBase<DoublePoint[]>, IBinaryExportable
	{
			protected override DoublePoint[] Default { get { return new DoublePoint[0]; } }

		#region Serialization

		/// <summary>
		/// Layout: entry count, then per entry an int32 key, an int32 point count and, per point, a
		/// validity flag followed by X, Y and Z only when valid.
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
				foreach (var item in values[i])
				{
					writer.Write(item.IsValid);// Whether or not to write the X, Y and Z values
					// Invalid points take one byte, with no coordinates after it.
					if (!item.IsValid) continue;
					writer.Write(item.X);
					writer.Write(item.Y);
					writer.Write(item.Z);
				}
			}
		}

		public void LoadData(BinaryReader reader, bool useLegacyFormat)
		{
			Clear();
			var count = reader.ReadInt32();// Number of entries
			for (var d = 0; d < count; d++)
			{
				GraphDataValueType key;
				if (useLegacyFormat)
				{
					var rawValue = (LegacyGraphDataValueType)reader.ReadInt64();// Value type
					key = GraphDataValueTypeExtensions.LegacyGraphDataValueTypeUpdate[rawValue];
				}
				else key = (GraphDataValueType)reader.ReadInt32();// Value type
				var nValues = reader.ReadInt32();// The number of values of this type
				// A negative count means the stream is corrupt or out of step with this layout.
				if (nValues < 0) throw new InvalidDataException("Invalid number of values.");
				var data = new List<DoublePoint>();
				for (var di = 0; di < nValues; di++)
				{
					// An invalid point loads as default(DoublePoint), so any coordinates it held
					// before saving are not restored.
					if(!reader.ReadBoolean()) { data.Add(default(DoublePoint)); continue; }// Whether or not to read the X, Y and Z values
					var x=reader.ReadDouble();// X
					var y = reader.ReadDouble();// Y
					var z = reader.ReadDouble();// Z
					data.Add(new DoublePoint(x, y, z));
				}
				Add(key, data.ToArray());
			}
		}
		#endregion
	}
}
