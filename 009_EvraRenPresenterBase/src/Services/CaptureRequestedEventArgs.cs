/*
 * Immutable event data for a capture, holding an image-or-video flag, scene and camera ids and a
 * file path; only this assembly can construct it.
 */
using System;

namespace EvraRen.Presenter.Base.Services
{
    public class CaptureRequestedEventArgs : EventArgs
    {
        internal CaptureRequestedEventArgs(bool imageOrVideo, int sceneId, int cameraId, string filePath)
        {
            ImageOrVideo = imageOrVideo;
            SceneId = sceneId;
            CameraId = cameraId;
            FilePath = filePath;
        }

        public bool ImageOrVideo { get; }
        public int SceneId { get; }
        public int CameraId { get; }
        public string FilePath { get; }
    }
}
