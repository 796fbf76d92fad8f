/*
 * Internal contract that joins property, area, data-flow and hardware-sync abilities with a serial
 * port name and explicit open and close.
 */
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras {
	internal interface ICameraLinkCamera : IPropertyCameraWithAoi, IPropertyCamera, ITypeSafePropertyChanged<LiveCameraPropertyName>, IDataFlowProvider, IHardwareSynchronizable {
		string SerialPortName { get; }
		bool SupportsDataFlowEvaluation { get; }

		void OpenCamera();
		void CloseCamera();
	}
}
