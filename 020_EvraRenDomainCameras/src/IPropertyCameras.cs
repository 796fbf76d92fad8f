using EvraRen.Utilities;
using System.Collections.Generic;

namespace EvraRen.Domain.Cameras {
	/// <summary>
	/// Presents a group of cameras as a single property camera, so a setting applied to the group
	/// reaches each camera in it.
	/// </summary>
	public interface IPropertyCameras : IPropertyCamera, ITypeSafePropertyChanged<LiveCameraPropertyName>, IDataFlowProvider {
		IReadOnlyList<IPropertyCameraWithAoi> Cameras { get; }
		/// <summary>
		/// Camera which DeviceCameraInfo was associated with master camera ID in CameraSyncInfo object.
		/// </summary>
		IInfraCamera InfraCamera { get; }
		/// <summary>
		/// Selects the master camera of the group by its camera ID string.
		/// </summary>
		void ChangeMasterCameraInGroup(string cameraId);
		bool ContainsMasterCamera(string cameraId);
	}
}
