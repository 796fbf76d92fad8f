/*
 * Presents several high speed cameras as one. Setters and recording commands fan out to each
 * camera in list order, while read-only limits combine the cameras' values: the lowest frame rate,
 * the shortest maximum sequence, and shading support only when all cameras have it. A nested
 * aggregator subscribes to each camera's FramesExposed event and raises the group's FramesExposed
 * once every camera has reported since the last raise. Dispose removes those subscriptions; the
 * group never changes its camera list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;


namespace EvraRen.Domain.Cameras
{
    public class HighSpeedCameraGroup : IHighSpeedCameraGroup, IDataFlowProvider, IDisposable
    {
        public event EventHandler FpsChanged;

        public event EventHandler<FramesExposedEventArgs> FramesExposed;

        public readonly IReadOnlyList<IHighSpeedCamera> _cameras;

        private FramesExposedAggregator _framesExposedAggregator;

        public HighSpeedCameraGroup(IReadOnlyList<IHighSpeedCamera> cameras)
        {
            if (cameras == null)
            {
                throw new ArgumentNullException();
            }

            if (cameras.Count == 0)
            {
                throw new ArgumentException("At least one high speed camera must be used.");
            }

            _cameras = cameras;
            _framesExposedAggregator = new FramesExposedAggregator(cameras);
            // The aggregator is created once here and is the only source of the group's
            // FramesExposed event.
            _framesExposedAggregator.AllFramesExposed += FramesExposedAggregator_AllFramesExposed;
        }

		#region IHighSpeedCamera Members

		/// <summary>
		/// Seeded with decimal.MaxValue so the first camera replaces it. The whole value and range
		/// of the slowest camera is returned; e.g. cameras at 500 and 1000 give the 500 one.
		/// </summary>
		public DecimalValueAndRange Fps
        {
            get
            {
                DecimalValueAndRange min = new DecimalValueAndRange() { Value = decimal.MaxValue };  //Foolish workaround; MaxValue should belong to the range instead
                foreach (var cam in _cameras)
                {
                    if (cam.Fps.Value < min.Value)
                    {
                        min = cam.Fps;
                    }
                }
                return min;
            }
            set
            {
                // Every camera gets the same value, and FpsChanged fires only after all of them
                // have been set.
                foreach (var cam in _cameras)
                {
                    cam.Fps = value;
                }
                FpsChanged?.Invoke(this, EventArgs.Empty);  //Exposure range needs to be recalculated
            }
        }

        public int CameraCount
        {
            get { return _cameras.Count; }
        }

        /// <summary>
        /// Highest sequence length that can be acquired, stored in PhantomRAM memory (lenght of a sequence for high speed recorder).
        /// </summary>
        public int MaxSequenceLength
        {
            // Minimum over all cameras, so a sequence of this length fits on each one.
            get { return _cameras.Min(cam => cam.MaxSequenceLength); }
        }

        public bool ShadingSupported
        {
            get { return _cameras.All(cam => cam.ShadingSupported); }
        }

        public void SetShading()
        {
            foreach (var cam in _cameras)
            {
                cam.SetShading();
            }
        }

        public void ReadyCameraRecording(int sequenceLength, int preTriggerLength)
        {
            foreach (var cam in _cameras)
            {
                cam.ReadyCameraRecording(sequenceLength, preTriggerLength);
            }
        }

        public void TriggerCameraRecording()
        {
            foreach (var cam in _cameras)
            {
                cam.TriggerCameraRecording();
            }
        }

        public void CancelCameraRecording()
        {
            foreach (var cam in _cameras)
            {
                cam.CancelCameraRecording();
            }
        }

        /// <summary>
        /// frameNumbers is indexed by camera: element i is the frame read from camera i, and the
        /// results keep that order.
        /// </summary>
        public DisposableIList<CountedRef<CameraFrameData>> RetrieveHsFrames(IReadOnlyList<int> frameNumbers)
        {
            if (frameNumbers.Count != _cameras.Count)
            {
                throw new ArgumentException("frameNumbers does not equal to camera count");
            }

            List<CountedRef<CameraFrameData>> list = new List<CountedRef<CameraFrameData>>();
            for (int cameraIndex = 0; cameraIndex < frameNumbers.Count; cameraIndex++)
            {
                list.Add(RetrieveHsFrame(frameNumbers[cameraIndex], cameraIndex));
            }
            return new DisposableIList<CountedRef<CameraFrameData>>(list);
        }

        public CountedRef<CameraFrameData> RetrieveHsFrame(int frameNumber, int cameraIndex)
        {
            // The bound is the group's MaxSequenceLength, the smallest across cameras, so a frame
            // number valid on a larger camera is still rejected.
            if (frameNumber < 0 || frameNumber >= this.MaxSequenceLength)
            {
                throw new ArgumentOutOfRangeException("frameNumber");
            }
            if (cameraIndex < 0 || cameraIndex >= _cameras.Count)
            {
                throw new ArgumentOutOfRangeException("cameraIndex");
            }
            
            return _cameras[cameraIndex].RetrieveHsFrame(frameNumber);
        }

		#endregion

		#region IDataFlowProvider Members

		public CameraDataFlowInfo GetEstimatedDataFlowInfo()
		{
			// Each camera must implement IDataFlowProvider, or the cast throws
			// InvalidCastException. The per-camera infos are aggregated at the group's lowest
			// frame rate.
			var camInfos = this._cameras.Select(cam => ((IDataFlowProvider)cam).GetEstimatedDataFlowInfo());
			return CameraDataFlowInfo.Aggregate(Fps.Value, camInfos);
		}

		#endregion

		public void Dispose()
        {
            // The null check and reset make a second Dispose do nothing.
            if (_framesExposedAggregator != null)
            {
                _framesExposedAggregator.Dispose();
                _framesExposedAggregator = null;
            }
        }

        /// <summary>
        /// Re-raises the aggregated event with the group, not the aggregator, as sender.
        /// </summary>
        private void FramesExposedAggregator_AllFramesExposed(object sender, FramesExposedEventArgs e)
        {
            FramesExposed?.Invoke(this, e);
        }

        /// <summary>
        /// Aggregates frame exposed events from multiple cameras.
        /// </summary>
        private class FramesExposedAggregator : IDisposable
        {
            public event EventHandler<FramesExposedEventArgs> AllFramesExposed;

            private readonly IReadOnlyList<IHighSpeedCamera> _cameras;
            /// <summary>
            /// One flag per camera, set when that camera reports and cleared after each combined
            /// raise.
            /// </summary>
            private readonly bool[] _framesExposedFlags;

            public FramesExposedAggregator(IReadOnlyList<IHighSpeedCamera> cameras)
            {
                if (cameras == null)
                {
                    throw new ArgumentNullException();
                }

                if (cameras.Count == 0)
                {
                    throw new ArgumentException("At least one high speed camera must be used.");
                }

                _cameras = cameras;
                _framesExposedFlags = new bool[cameras.Count];
                foreach (var cam in _cameras)
                {
                    cam.FramesExposed += Camera_FramesExposed;
                }
            }

            /// <summary>
            /// Removes the handler from each camera so they no longer call into this aggregator.
            /// </summary>
            public void Dispose()
            {
                foreach (var cam in _cameras)
                {
                    cam.FramesExposed -= Camera_FramesExposed;
                }
            }

            /// <summary>
            /// Example with three cameras reporting 0, 0, 2, 1: the repeat from 0 only sets its
            /// flag again. The event is raised on camera 1's report with camera 1's arguments,
            /// after which all flags are cleared.
            /// </summary>
            private void Camera_FramesExposed(object sender, FramesExposedEventArgs e)
            {
                // The sender must be one of the listed cameras; any other object makes the cast or
                // the lookup throw.
                int cameraIndex = ObjectToCameraIndex((IHighSpeedCamera)sender);
                _framesExposedFlags[cameraIndex] = true;
                if (AllFramesAlreadyExposed())
                {
                    AllFramesExposed?.Invoke(this, e);
                    Reset();
                }
            }

            private bool AllFramesAlreadyExposed()
            {
                foreach (var flag in _framesExposedFlags)
                {
                    if (!flag)
                    {
                        return false;
                    }
                }
                return true;
            }

            private void Reset()
            {
                for (int i = 0; i < _cameras.Count; i++)
                {
                    _framesExposedFlags[i] = false;
                }
            }

            private int ObjectToCameraIndex(IHighSpeedCamera highSpeedCamera)
            {
                for (int i = 0; i < _cameras.Count; i++)
                {
                    // Matches by reference equality on the interface, so the sender must be the
                    // same instance given at construction.
                    if (_cameras[i] == highSpeedCamera)
                    {
                        return i;
                    }
                }
                throw new ArgumentException("Specified high speed camera is not present in collection.");
            }
        }
    }
}
