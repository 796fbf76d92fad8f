/*
 * Groups the opened cameras that support hardware synchronization and switches them as one unit
 * between free running and a chosen sync mode. The constructor keeps only IHardwareSynchronizable
 * cameras and, unless a Phantom camera asks to preserve its external settings, turns sync off on
 * all of them. SetCameraSynchronization first stops running cameras, then either turns sync off
 * everywhere or configures each camera for the requested mode. Both paths raise SyncStateChanged
 * through IsSyncActive. StartAllSynchronized and StopAllSynchronized start and stop the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras
{
    public sealed class SyncedCameraSet
    {
        /// <summary>
        /// Filtered once at construction; cameras without hardware sync are never seen by any
        /// method here.
        /// </summary>
        private readonly IHardwareSynchronizable[] _synchronizedCameras;
        private bool _isSyncActive;
        private CameraSyncParameters _currentSyncParameters;

        public event EventHandler SyncStateChanged;

        internal SyncedCameraSet(IEnumerable<IPhysicalCamera> openedCameras)
        {
            _synchronizedCameras = openedCameras.OfType<IHardwareSynchronizable>().ToArray();

            _currentSyncParameters = new CameraSyncParameters();
            // When preservation applies, the cameras' current sync settings stay untouched while
            // IsSyncActive stays false with default parameters.
            if (!this.PreservePhantomExternalSettings)
            {
                this.TurnSyncOff();
            }
        }

        public bool IsSyncActive
        {
            get => _isSyncActive;
            // Every assignment raises SyncStateChanged, even when the value does not change.
            private set
            {
                _isSyncActive = value;
                SyncStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public CameraSyncParameters CurrentSyncParameters
        {
            get => _currentSyncParameters;
        }

        public CameraSyncMode AvailableSyncModes
        {
            // Combines every camera's SupportedSyncModes with EnumsBitAnd; TurnSyncOn checks the
            // requested mode against this result with HasFlag.
            get => _synchronizedCameras.Select(cam => cam.SupportedSyncModes).EnumsBitAnd();
        }

        public IEnumerable<IHardwareSynchronizable> Cameras => _synchronizedCameras;

        public bool PreservePhantomExternalSettings => _synchronizedCameras.Any(ShouldPreservePhantomExternalSettings);

        public void SetCameraSynchronization(bool enableSync, CameraSyncParameters pars, MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars)
        {
            // Open, running cameras are stopped before any reconfiguration; cameras that are
            // closed or idle are skipped.
            this.StopAllSynchronized();

            if (!enableSync)
            {
                TurnSyncOff();
                return;
            }

            TurnSyncOn(pars, masterPars, slavePars);
        }

        private void TurnSyncOn(CameraSyncParameters pars, MasterCameraTriggerParameters masterPars, SlaveCameraTriggerParameters slavePars)
        {
            // An empty set skips this check, so any mode is accepted and only the parameters and
            // the active flag change.
            if (_synchronizedCameras.Length > 0 && !AvailableSyncModes.HasFlag(pars.Mode))
            {
                throw new InvalidOperationException("Cannot set sync mode unsupported by a camera in the set.");
            }
            
            // In FwBusSync mode only the first camera of the array receives true.
            bool isFirst = true;
            foreach (IHardwareSynchronizable cam in _synchronizedCameras)
            {
                switch (pars.Mode)
                {
                    case CameraSyncMode.FwBusSync:
                        cam.SetFwBusSyncOn(isFirst);
                        break;
                    case CameraSyncMode.MasterSlave:
                        // The camera whose id matches MasterCameraId gets both master and slave
                        // parameters; all others become slaves, and if no id matches, every camera
                        // is a slave. The cast throws for a camera that is not an IPropertyCamera.
                        if (((IPropertyCamera)cam).DeviceCameraInfo.CameraId == pars.MasterCameraId)
                        {
                            cam.SetMasterSyncOn(masterPars, slavePars);
                        }
                        else
                        {
                            cam.SetSlaveSyncOn(slavePars);
                        }
                        break;
                    case CameraSyncMode.ExternalTrigger:
                        cam.SetExternalSyncOn(slavePars);
                        break;
                }
                isFirst = false;
            }

            // Reached only after every camera accepted its settings; an exception from a camera
            // leaves the previous parameters and flag in place.
            _currentSyncParameters = pars;
            IsSyncActive = true;
        }

        private void TurnSyncOff()
        {
            _synchronizedCameras.ForEach(cam => cam.SetSyncOff());
            IsSyncActive = false;
        }

        private static bool ShouldPreservePhantomExternalSettings(IHardwareSynchronizable cam)
        {
            var phantomCam = cam as PhantomCamera;
            return phantomCam != null && phantomCam.PreserveExternalSettings;
        }

        public double GetCurrentFpsOfSlowestSyncCamera()
        {
            if (_synchronizedCameras.Length <= 0)
            {
                return 0;
            }

            // Takes the lowest Fps, e.g. cameras at 500 and 120 give 120; the empty check above
            // avoids Min throwing on no elements.
            return _synchronizedCameras.Min(cam => (double)((IPropertyCamera)cam).Fps.Value);
        }

        public bool IsBaslerCamera(IHardwareSynchronizable cam)
        {
            var camType = ((IPhysicalCamera) cam).GetType();
            // Matches by the full type name string, so renaming or moving that class stops the
            // match.
            return camType.ToString() == "EvraRen.Domain.Cameras.Devices.BaslerCamera";
        }

        internal void StartAllSynchronized()
        {
            // Starts cameras from the last in the array to the first. An open, connected, idle
            // camera is started; an idle Basler camera is started even when not open or not
            // connected.
            foreach (IHardwareSynchronizable syncCam in _synchronizedCameras.Reverse())
            {
                IPhysicalCamera physicalCam = (IPhysicalCamera) syncCam;
                if (physicalCam.IsOpen && !physicalCam.IsRunning && physicalCam.IsConnected)
                {
                    physicalCam.RequestStart();
                }
                else if (!physicalCam.IsRunning && this.IsBaslerCamera(syncCam))
                {
                    physicalCam.RequestStart();
                }
            }
        }

        internal void StopAllSynchronized()
        {
            foreach (IPhysicalCamera cam in _synchronizedCameras)
            {
                // The foreach casts each entry to IPhysicalCamera and throws for one that does not
                // implement it.
                if (cam.IsOpen && cam.IsRunning)
                {
                    cam.RequestStop();
                }
            }
        }
    }
}
