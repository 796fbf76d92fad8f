using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.HwDevices
{
    /// <summary>
    /// Fans each test-phase notification out to every registered handler in registration order; a
    /// handler that throws stops the loop for the handlers after it.
    /// </summary>
    public class DeviceManager : IDisposable
    {
        private readonly List<IDeviceHandler> _devices = new List<IDeviceHandler>();

        public DeviceManager(params IDeviceHandler[] devices)
        {
            // An empty argument list yields a manager whose phase methods do nothing and whose
            // lookups always throw.
            _devices.AddRange(devices);
        }

        private IReadOnlyList<IDeviceHandler> Devices => _devices;

        public void Dispose()
        {
            // Disposes every handler once, in registration order; calling Dispose again passes the
            // call on to each handler again.
            foreach (var handler in _devices)
            {
                handler.Dispose();
            }
        }

        /// <summary>
        /// Starts required devices to be ready to obtain config values.
        /// </summary>
        public void PrepareDevicesToStartTest()
        {
            foreach (var handler in Devices)
            {
                handler.PrepareToStartTest();
            }
        }

        /// <summary>
        /// All devices will be paused.
        /// </summary>
        public void OnTestPaused()
        {
            foreach (var handler in Devices)
            {
                handler.OnTestPaused();
            }
        }

        /// <summary>
        /// Stopped devices will be resumed.
        /// </summary>
        public void OnResumePausedTest()
        {
            foreach (var handler in Devices)
            {
                handler.OnResumePausedTest();
            }
        }

        /// <summary>
        /// Received a request to stop the test..
        /// Each device must be allowed to decide for itself which (if any) the device must be prepared for the termination of the test.
        /// </summary>
        public void OnTestStopRequest()
        {
            foreach (var handler in Devices)
            {
                handler.OnTestStopRequest();
            }
        }

        /// <summary>
        /// All devices will be stopped.
        /// </summary>
        public void OnTestStopped()
        {
            foreach (var handler in Devices)
            {
                handler.OnTestStopped();
            }
        }

        public T FindDeviceOfType<T>() where T : IHwDevice
        {
            // Matches on the device each handler exposes, not on the handler, so T must be the
            // device type.
            T[] result = Devices.Select(deviceManager => deviceManager.Device)
                .OfType<T>()
                .ToArray();

            // Exactly one device of type T must be registered: none and more than one both throw
            // ArgumentException.
            if (result.Length == 0)
                throw new ArgumentException("Device not found");

            if (result.Length > 1)
                throw new ArgumentException("There are more devices of the same type.");

            return result[0];
        }
    }
}
