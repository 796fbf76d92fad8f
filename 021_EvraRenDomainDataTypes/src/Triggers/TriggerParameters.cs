/*
 * One trigger: a list of conditions combined by a logical operator, plus the effect to apply. The
 * constructor and the OnDeserialized hook share SetDefaults, so Conditions is an empty list rather
 * than null even when the serialized data lacked it. Clone deep-copies the conditions and the
 * effect.
 */
#region Usings

using EvraRen.Domain.DataTypes.GraphData;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

#endregion

namespace EvraRen.Domain.DataTypes.Triggers
{
	[DataContract]
	public class TriggerParameters : ICloneable
	{
		#region Constructors

		public TriggerParameters()
		{
			SetDefaults(default(StreamingContext));
		}
		#endregion

		#region Properties

		[DataMember]
		public List<TriggerCondition> Conditions { get; private set; }

		[DataMember]
		public LogicalOperatorType Operator { get; set; }

		[DataMember]
		public TriggerEffect Effect { get; set; }
		#endregion

		#region Methods

		/// <summary>
		/// An empty condition list counts as valid, because All returns true when there are no
		/// items.
		/// </summary>
		public bool IsValid => Conditions.All(item => item.IsValid);

		public bool EvaluateConditions(GraphFrameData graphData)
		{
			// With no conditions, And and Nop evaluate to true while Or evaluates to false.
			switch (Operator)
			{
				case LogicalOperatorType.And:
				// A trigger of one condition has no operator (Nop): that condition alone decides.
				case LogicalOperatorType.Nop:
					return Conditions.All(item => item.Evaluate(graphData));

				case LogicalOperatorType.Or:
					return Conditions.Any(item => item.Evaluate(graphData));

				default:
					throw new ArgumentOutOfRangeException(nameof(Operator));
			}
		}

		public object Clone()
		{
			// Effect must be non-null here, since its Clone is called unconditionally.
			return new TriggerParameters
			{
				Conditions = Conditions.Select(item => (TriggerCondition)item.Clone()).ToList(),
				Operator = Operator,
				Effect = (TriggerEffect)Effect.Clone()
			};
		}

		[OnDeserialized]
		private void SetDefaults(StreamingContext context)
		{
			if (Conditions == null)
			{
				Conditions = new List<TriggerCondition>();
			}
		}
		#endregion
	}
}
