/*
 * Anything that can report an estimated data flow as CameraDataFlowInfo.
 */
namespace EvraRen.Domain.Cameras {
	public interface IDataFlowProvider {
		CameraDataFlowInfo GetEstimatedDataFlowInfo();
	}
}
