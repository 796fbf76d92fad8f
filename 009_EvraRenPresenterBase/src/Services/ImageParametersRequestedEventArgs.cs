/*
 * Immutable event data holding scene and camera ids, a command string and an integer set value;
 * the internal constructor limits creation to this assembly.
 */
using System;

namespace EvraRen.Presenter.Base.Services
{
    public class ImageParametersRequestedEventArgs : EventArgs
    {
        internal ImageParametersRequestedEventArgs(int sceneId, int cameraId, string command, int set)
        {
            SceneId = sceneId;
            CameraId = cameraId;
            Command = command;
            Set = set;
        }

        public int SceneId { get; }
        public int CameraId { get; }
        public string Command { get; }
        public int Set { get; }
    }
}
