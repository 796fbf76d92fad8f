/*
 * An exception type that holds only a message, which its single constructor passes unchanged to
 * the base Exception.
 */
using Flir.Atlas.Image;
using Flir.Atlas.Live;
using Flir.Atlas.Live.Device;
using log4net;
using log4net.Config;
using System;
using DALSA.SaperaLT.SapClassBasic;
using uEye;
using Basler.Pylon;
using SpinnakerNET;
using EvraRen.Domain.Cameras.Devices;

namespace EvraRen.Domain.Cameras.Devices
{
    /// <summary>
    /// It has no fields of its own, so only its type sets it apart from a plain Exception.
    /// </summary>
    public class AtlasFLIRCameraException : Exception
    {
        public AtlasFLIRCameraException(string msg) : base(msg)
        {
        }
    }
}
