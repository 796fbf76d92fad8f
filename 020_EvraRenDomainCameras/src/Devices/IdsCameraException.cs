/*
 * Exception for IDS uEye failures; the message ends with the status in parentheses.
 */
using System;
using uEye.Defines;

namespace EvraRen.Domain.Cameras.Devices
{
    public class IdsCameraException : Exception
    {
        public IdsCameraException(string msg, Status status) : base(string.Format("{0} ({1})", msg, status)) { }
    }
}
