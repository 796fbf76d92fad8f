using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes
{
	/// <summary>
	/// Type for storing and managing tables of range types (ToRT) - that is, the type of range to use 
	/// for each GraphDataValueType
	/// </summary>
	[DataContract(Name = "ToRT")]
	public class TableOfRangeTypes : TableOfResultsBase<DataRangeType>
	{
		/// <summary>
		/// Construct a ToRT with a default DataRangeType value
		/// </summary>
		/// <param name="defaultRangeType">The default DataRangeType used when no corresponding type can be found</param>
		public TableOfRangeTypes(DataRangeType defaultRangeType)
		{
			// Each instance carries its own fallback, returned by Get for value types not in the
			// table.
			Default = defaultRangeType;
		}

		//DataRangeType is an enum, so it needs its own Default
		protected override DataRangeType Default { get; }
	}
}
