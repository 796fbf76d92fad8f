using EvraRen.Utilities;
using System.Drawing;

namespace EvraRen.Domain.Cameras {
	/// <summary>
	/// Aoi and AutoFunctionAoi must lie inside MaxFrameSize.
	/// </summary>
	public interface IPropertyCameraWithAoi : IPropertyCamera, ITypeSafePropertyChanged<LiveCameraPropertyName>, IDataFlowProvider {
		/// <summary>
		/// Size of physical frame. Aoi is maximally this big.  This value will be in the width and height of Aoi when camera stream is stopped.
		/// </summary>
		Size MaxFrameSize { get; }
		Rectangle Aoi { get; set; }
		Rectangle AutoFunctionAoi { get; set; }
	}
}
