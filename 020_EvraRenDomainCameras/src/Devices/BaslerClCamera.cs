/*
 * Represents a Basler Camera Link device on top of BaslerCameraBase and rejects any device whose
 * type is not "BaslerCameraLink". It offers no hardware synchronization or acquisition: the sync
 * setters, OnRequestStart and OnRequestStop throw NotSupportedException, and SetSyncOff does
 * nothing. Release is overridden empty, so the base Camera is not disposed through it.
 */
using System;
using Basler.Pylon;
using EvraRen.Domain.Cameras.CameraTypes;

namespace EvraRen.Domain.Cameras.Devices
{
    /// <summary>
    /// Basler Camera Link camera.
    /// </summary>
    internal class BaslerClCamera : BaslerCameraBase, ICameraLinkCamera, IPropertyCameraWithAoi, IHardwareSynchronizable
    {
        public BaslerClCamera(ICameraInfo cameraInfo)
            : base(cameraInfo)
        {
            // The check runs after the base constructor has already created the Camera object.
            if (cameraInfo[CameraInfoKey.DeviceType] != "BaslerCameraLink")
                throw new ArgumentException("Device is not Camera Link camera!");
        }

        /// <summary>
        /// The serial port name is the PortID entry of the device info.
        /// </summary>
        public string SerialPortName => CameraInfo[CameraInfoKey.PortID];

        public CameraSyncMode SupportedSyncModes => CameraSyncMode.None;

        public bool SupportsDataFlowEvaluation => true;

        public void SetFwBusSyncOn(bool broadcast)
        {
            throw new NotSupportedException();
        }

        public void SetMasterSyncOn(MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars)
        {
            throw new NotSupportedException();
        }

        public void SetSlaveSyncOn(SlaveCameraTriggerParameters slavePars)
        {
            throw new NotSupportedException();
        }

        public void SetExternalSyncOn(SlaveCameraTriggerParameters slavePars)
        {
            throw new NotSupportedException();
        }

        public void SetSyncOff()
        {
            // We do nothing here...
        }

        protected override void OnRequestStart()
        {
            throw new NotSupportedException();
        }

        protected override void OnRequestStop()
        {
            throw new NotSupportedException();
        }

        protected override void Release()
        {
        }
    }
}
