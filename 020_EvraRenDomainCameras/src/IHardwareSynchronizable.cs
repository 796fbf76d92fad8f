/*
 * Hardware sync contract: SupportedSyncModes gives the CameraSyncMode flags that apply, each
 * Set...On method enables one mode, and SetSyncOff disables it.
 */
using EvraRen.Domain.Cameras.CameraTypes;

namespace EvraRen.Domain.Cameras {
	public interface IHardwareSynchronizable {
		CameraSyncMode SupportedSyncModes { get; }
		void SetFwBusSyncOn(bool broadcast);
		void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars);
		void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars);
		void SetExternalSyncOn(SlaveCameraTriggerParameters extPars);
		void SetSyncOff();
	}
}
