namespace EvraRen.Domain
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    using InputOutputHelper;

    using log4net;
    using EvraRen.Domain.Cameras;
    using EvraRen.Domain.Cameras.CameraTypes;
    using EvraRen.Domain.DataTypes.Settings;
    using EvraRen.Domain.HwDevices;
    using EvraRen.Domain.HwDevices.LaserPointer;
    using EvraRen.Domain.HwDevices.UsbRelay;
    using EvraRen.Domain.Properties;
    using EvraRen.LicenseManager;
    using EvraRen.Utilities;

    /// <summary>
    /// Factory for creation of UsbRelayManager and CameraLibrary class instances.
    /// </summary>
    internal static class DeviceFactory
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly string LaserPointerId = "LASER\n";

        internal static CameraLibrary CreateCameraLibrary(
            ActiveCameraDevices activeDevices,
            CameraParameters camParameters,
            bool addNullCamera,
            DeferredErrorLogger encounteredErrors,
            ChronosShowDialogMethod showDialogMethod)
        {
            CameraLibrary cameraLib = null;

            try
            {
                ILicenseMapper license = RegistrationManager.Instance.CurrentMapper;

                if (!license.GetFeatureBool(LicensedFeature.DicMeasurement))
                {
                    activeDevices.DisableAllCameras();
                }

                if (!license.GetFeatureBool(LicensedFeature.HighSpeedSupport))
                {
                    activeDevices.HighSpeedCameras.DisableAllCameras();
                }

                if (!license.GetFeatureBool(LicensedFeature.ThermalSupport))
                {
                    activeDevices.ThermalCameras.DisableAllCameras();
                }

                cameraLib = new CameraLibrary(activeDevices, camParameters, encounteredErrors, showDialogMethod);

                if (addNullCamera)
                {
                    cameraLib.AddNullCamera();
                }
            }
            catch
            {
                cameraLib?.Dispose();

                throw;
            }

            return cameraLib;
        }

        internal static DigitalSyncBoxManager CreateSyncBox(SyncBoxParameters syncBoxPars, DeferredErrorLogger encounteredErrors)
        {
            var syncBox = new DigitalSyncBox(syncBoxPars);
            var syncBoxManager = new DigitalSyncBoxManager(syncBox);

            if (!string.IsNullOrEmpty(syncBoxPars.ConnectionParameters.PortName))
            {
                Log.Info("Creating DigitalSyncBox device...");

                if (syncBox.Reconnect(syncBoxPars.ConnectionParameters))
                {
                    Log.Info("DigitalSyncBox device created!");
                    return syncBoxManager;
                }

                encounteredErrors.Add(Common.digitalSyncBoxInitFailed);
            }

            return syncBoxManager;
        }

        internal static UsbRelayManager CreateUsbRelay(UsbRelayParameters relayParameters, DeferredErrorLogger encounteredErrors)
        {
            IUsbRelay usbRelay = new UsbRelay();
            UsbRelayManager usbRelayManager = new UsbRelayManager(usbRelay);

            string comPort = relayParameters.ConnectionParameters.PortName;

            // when no port name is set
            if (string.IsNullOrEmpty(comPort))
            {
                return usbRelayManager;
            }

            Log.Info("Creating USB relay...");
            try
            {
                usbRelay.Open(relayParameters.ConnectionParameters, relayParameters.CommunicationTimoutMs);

                Log.Info("USB relay created!");
            }
            catch (Exception e)
            {
                string message = e.Message.Contains("does not exist")
                    ? string.Format(Common.portDoesNotExist, comPort)
                    : e.Message;

                string error = Common.usbRelayInitFailed + $" ({message})";
                encounteredErrors.Add(error);
                Log.Error($"{Common.usbRelayInitFailed} for {comPort}. Error: {e.Message}", e);
            }

            return usbRelayManager;
        }

        [SuppressMessage("Design", "S3881", Justification = "This should not be considered invalid dispose method.")]
        internal static LaserPointerManager CreateLaserPointer()
        {
            ComPortAsciiWrapper comPort = new ComPortAsciiWrapper(false) { WriteTimeoutMs = 100 };
            LaserPointerManager manager = new LaserPointerManager(new LaserPointer(comPort));

            string[] ports = ComPortWrapper.GetAvailablePorts();

            foreach (string portName in ports)
            {
                Log.Info($"Trying to find laser pointer on port {portName}.");

                ComDataParameters pars = new ComDataParameters() { PortName = portName, Handshake = HandshakeDescribed.None };
                try
                {
                    comPort.Open(pars, null);
                    string response = comPort.GetResponseForMessage(LaserPointerId, LaserPointerId, 1000);

                    if (response == LaserPointerId)
                    {
                        Log.Info($"Laser pointer found on port {portName}.");
                        return manager;
                    }

                    comPort.CloseIfAny();
                }
                catch (Exception e)
                {
                    Log.Warn($"Failed to query laser pointer on port {portName}. {e.Message}.");
                }
            }

            Log.Info("No laser pointer found.");
            return manager;
        }
    }
}
