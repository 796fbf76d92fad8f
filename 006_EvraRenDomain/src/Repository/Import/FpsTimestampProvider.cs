/*
 * Derives frame timing from a frame rate alone: the frame index divided by fps gives seconds,
 * which are added to the time captured when the provider was created; at 25 fps, frame 50 sits at
 * 2.0 s.
 */
using System;

using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Testers;

namespace EvraRen.Domain.Repository.Import
{
    public class FpsTimestampProvider : ITimestampProvider
    {
        private double _fps;

        private readonly DateTime _dateTime = DateTime.Now;

        public FpsTimestampProvider(double fps)
        {
            _fps = fps;
        }

        public CameraFrameInfo GetCameraFrameInfo(int frameIndex)
        {
            double time = frameIndex / _fps;
            return new CameraFrameInfo(frameIndex, _dateTime.AddSeconds(time), time, null);
        }

        /// <summary>
        /// Affects only later calls; frames already timed keep their values.
        /// </summary>
        public void ChangeFps(double fps)
        {
            _fps = fps;
        }
    }
}
