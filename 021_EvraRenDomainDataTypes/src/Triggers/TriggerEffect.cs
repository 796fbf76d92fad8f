/*
 * Serializable trigger outcome holding a target kind, a numeric value and a scene index. After
 * deserialization, an obsolete target value is reset to Fps.
 */
#region Usings

using EvraRen.Utilities;

using System.Runtime.Serialization;

#endregion

namespace EvraRen.Domain.DataTypes.Triggers
{
	[DataContract]
	public class TriggerEffect : MemberwiseEqualityAndClonableObject
	{
		#region Properties

		[DataMember]
		public TriggerTargetType Target { get; set; }

		[DataMember]
		public double Value { get; set; }

		[DataMember]
		public int SceneIndex { get; set; }
		#endregion

		[OnDeserialized]
		private void OnValuesDeserialized(StreamingContext context)
		{
			if (Target.IsEnumObsolete())
			{
				Target = TriggerTargetType.Fps;
			}
		}
	}
}
