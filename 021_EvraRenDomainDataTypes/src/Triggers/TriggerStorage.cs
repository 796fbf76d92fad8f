/*
 * Serializable list of triggers plus a LoopTriggers flag. The constructor and the OnDeserialized
 * hook both run SetDefaults, so Triggers is never null. Clone deep-copies each trigger.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

#endregion

namespace EvraRen.Domain.DataTypes.Triggers
{
	[DataContract]
	public class TriggerStorage : ICloneable
	{
		#region Constructors

		public TriggerStorage()
		{
			SetDefaults(default(StreamingContext));
		}
		#endregion

		#region Properties

		[DataMember]
		public List<TriggerParameters> Triggers { get; private set; }

		[DataMember]
		public bool LoopTriggers { get; set; }
		#endregion

		#region Methods

		public object Clone()
		{
			return new TriggerStorage
			{
				Triggers = Triggers.Select(item => (TriggerParameters)item.Clone()).ToList(),
				LoopTriggers = LoopTriggers
			};
		}

		[OnDeserialized]
		private void SetDefaults(StreamingContext context)
		{
			if (Triggers == null)
			{
				Triggers = new List<TriggerParameters>();
			}
		}
		#endregion
	}
}
