/*
 * Exception for Photron camera failures, optionally appending a named error code to its message.
 */
using System;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    internal class PhotronCameraException : Exception
    {
        public PhotronCameraException(string msg) : base(msg ?? "") { }

        public PhotronCameraException(string msg, uint errorCode) :
            base(string.Format("{0} (code: {1})", msg, (PdcErrorCode)errorCode)) { }
    }
}
