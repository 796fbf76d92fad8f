/*
 * Flag set of hardware sync modes, serialized by data contract and displayed through localized
 * descriptions.
 */
using EvraRen.Utilities;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Cameras.CameraTypes {
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.Cameras")]
	[Flags]
	[TypeConverter(typeof(DescriptionEnumConverter))]
	public enum CameraSyncMode {
		/// <summary>
		/// None is hidden from property grids.
		/// </summary>
		[Browsable(false)]
		None = 0,
		/// <summary>
		/// FwBusSync serializes as FWBusSync, so stored data keeps that spelling even if the member
		/// is renamed.
		/// </summary>
		[EnumMember(Value = "FWBusSync"), LocalizedDescription("syncFwBusDesc")]
		FwBusSync = 1 << 0,
		[EnumMember, LocalizedDescription("syncExternalTriggerDesc")]
		ExternalTrigger = 1 << 1,
		[EnumMember, LocalizedDescription("syncMasterSlaveDesc")]
		MasterSlave = 1 << 2,
	}
}
