/*
 * Software trigger contract: set a frame count, fire triggers, or turn sync off.
 */
namespace EvraRen.Domain.Cameras {

	public interface ISoftwareSynchronizable {
		void SetSoftwareSync(int acquisitionFrameCount);
		void SetSyncOff();
		void GenerateSoftwareTrigger();
	}
}
