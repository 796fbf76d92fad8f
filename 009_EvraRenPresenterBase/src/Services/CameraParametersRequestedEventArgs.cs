/*
 * Immutable event data holding scene and camera ids, a command string and a decimal value; only
 * code inside this assembly can create it.
 */
using System;

namespace EvraRen.Presenter.Base.Services
{
    public class CameraParametersRequestedEventArgs : EventArgs
    {
        internal CameraParametersRequestedEventArgs(int sceneId, int cameraId, string command, decimal value)
        {
            SceneId = sceneId;
            CameraId = cameraId;
            Command = command;
            Value = value;
        }

        public int SceneId { get; }
        public int CameraId { get; }
        public string Command { get; }
        public decimal Value { get; }
    }
}
