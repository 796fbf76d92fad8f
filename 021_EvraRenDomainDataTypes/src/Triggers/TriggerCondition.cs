/*
 * Serializable test that compares one graph series' current value against a threshold. Evaluate
 * looks the series up in a frame of graph data by the identifier's string form and applies the
 * chosen comparison. A null identifier, or a lookup that returns null, yields false rather than
 * throwing. After deserialization, an obsolete comparison type is replaced with GreaterOrEqual.
 */
#region Usings

using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

using System;
using System.Runtime.Serialization;

#endregion

namespace EvraRen.Domain.DataTypes.Triggers
{
	[DataContract]
	public class TriggerCondition : MemberwiseEqualityAndClonableObject
	{
		#region Properties

		[DataMember]
		public GraphDataSeriesIdentifier SeriesIdentifier { get; set; }

		[DataMember]
		public ValueComparisonType ComparisonType { get; set; }

		[DataMember]
		public double Value { get; set; }

		public bool IsValid => SeriesIdentifier != null;
		#endregion

		#region Methods

		public bool Evaluate(GraphFrameData graphData)
		{
			if (SeriesIdentifier == null)
			{
				return false;
			}

			var targetGraph = graphData.GetEnabledGraphDataUnit(SeriesIdentifier.ToString());
			if (targetGraph == null)
			{
				return false;
			}

			switch (ComparisonType)
			{
				case ValueComparisonType.GreaterOrEqual:
					return targetGraph.DataValue >= Value;

				case ValueComparisonType.LesserOrEqual:
					return targetGraph.DataValue <= Value;

				// Any comparison type other than the two handled ones throws instead of evaluating
				// to false.
				default:
					throw new ArgumentOutOfRangeException(nameof(ComparisonType));
			}
		}
		#endregion

		[OnDeserialized]
		private void OnValuesDeserialized(StreamingContext context)
		{
			if (ComparisonType.IsEnumObsolete())
			{
				ComparisonType = ValueComparisonType.GreaterOrEqual;
			}
		}
	}
}
