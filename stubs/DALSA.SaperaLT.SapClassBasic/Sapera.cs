// Stand-in for Teledyne DALSA's Sapera LT .NET library (frame grabbers and cameras, not served): the manager
// knows no server, and an object on a location that holds no device cannot be created; reads and writes of
// an object that was not created fail.
using System;
using System.Collections.Generic;

namespace DALSA.SaperaLT.SapClassBasic
{
    /// <summary>
    /// Imitates the Sapera LT classes so that code written against them compiles and runs with no
    /// hardware behind it. Constructors other than SapLocation's drop their arguments. Each query
    /// or command returns false, with zero, null or IntPtr.Zero in its out values. Counts and
    /// stamps read 0, and SerialPortName is empty. The Error, AcqNotify and XferNotify events are
    /// declared here but never raised, and Dispose does nothing in any class.
    /// </summary>
    public class SapErrorEventArgs : EventArgs
    {
        public int Code { get; }
        public string Message { get; }
    }

    public static class SapManager
    {
        public enum StatusMode
        {
            None,
            Popup,
            Log
        }

        public enum ResourceType
        {
            Acq,
            AcqDevice
        }

        public static StatusMode DisplayStatusMode { get; set; }

        public static event EventHandler<SapErrorEventArgs> Error;

        /// <summary>No Sapera server (board or camera) is present here.</summary>
        public static int GetServerCount() => 0;

        public static string GetServerName(int serverIndex) => throw new ArgumentOutOfRangeException(nameof(serverIndex));

        public static int GetResourceCount(string serverName, ResourceType resourceType) => 0;
    }

    public class SapLocation : IDisposable
    {
        public SapLocation(string serverName, int resourceIndex)
        {
            ServerName = serverName;
            ResourceIndex = resourceIndex;
        }

        public string ServerName { get; }
        public int ResourceIndex { get; }

        public void Dispose()
        {
        }
    }

    /// <summary>A Sapera object; Create fails because no device stands at its location.</summary>
    public abstract class SapXferNode : IDisposable
    {
        /// <summary>
        /// Create here always returns false, so this never becomes true; in Sapera LT a successful
        /// Create sets it to true.
        /// </summary>
        public bool Initialized { get; private set; }

        public bool Create() => false;

        public void Destroy()
        {
            Initialized = false;
        }

        public void Dispose()
        {
        }
    }

    public class SapFeature : SapXferNode
    {
        public SapFeature(SapLocation location)
        {
        }

        public bool GetValueMin(out double value) { value = 0; return false; }
        public bool GetValueMin(out int value) { value = 0; return false; }
        public bool GetValueMax(out double value) { value = 0; return false; }
        public bool GetValueMax(out int value) { value = 0; return false; }
        public bool GetValueIncrement(out int value) { value = 0; return false; }
    }

    public class SapAcqDevice : SapXferNode
    {
        public SapAcqDevice(SapLocation location)
        {
        }

        public bool IsFeatureAvailable(string featureName) => false;
        public bool GetFeatureInfo(string featureName, SapFeature feature) => false;
        public bool GetFeatureValue(string featureName, out string value) { value = null; return false; }
        public bool GetFeatureValue(string featureName, out int value) { value = 0; return false; }
        public bool GetFeatureValue(string featureName, out double value) { value = 0; return false; }
        public bool SetFeatureValue(string featureName, string value) => false;
        public bool SetFeatureValue(string featureName, int value) => false;
        public bool SetFeatureValue(string featureName, double value) => false;
    }

    public class SapAcqNotifyEventArgs : EventArgs
    {
    }

    public class SapAcquisition : SapXferNode
    {
        public enum Prm
        {
            READOUT_ROI_X,
            READOUT_ROI_Y,
            READOUT_ROI_WIDTH,
            READOUT_ROI_HEIGHT
        }

        public enum Cap
        {
            DYNAMIC_HOR_ALIGN_PIXEL_COUNT,
            DYNAMIC_VER_ALIGN_LINE_COUNT,
            DYNAMIC_X_ALIGN_PIXEL_COUNT
        }

        public SapAcquisition(SapLocation location, string configFile)
        {
        }

        public event EventHandler<SapAcqNotifyEventArgs> AcqNotify;

        public string SerialPortName => string.Empty;
        public bool TimeStampAvailable => false;

        public bool GetParameter(Prm parameter, out int value) { value = 0; return false; }
        public bool SetParameter(Prm parameter, int value, bool commit) => false;
        public bool GetCapability(Cap capability, out int value) { value = 0; return false; }
    }

    public enum SapFormat
    {
        Mono8,
        Mono16
    }

    public class SapBuffer : SapXferNode
    {
        public enum MemoryType
        {
            Default = 0,
            ScatterGather = 32
        }

        public SapBuffer(int count, int width, int height, SapFormat format, MemoryType type)
        {
        }

        public long CounterStamp => 0;

        public bool GetAddress(out IntPtr address)
        {
            address = IntPtr.Zero;
            return false;
        }
    }

    public class SapBufferWithTrash : SapBuffer
    {
        public SapBufferWithTrash(int count, int width, int height, SapFormat format, MemoryType type)
            : base(count, width, height, format, type)
        {
        }
    }

    public class SapXferPair
    {
        public enum XferEventType
        {
            None,
            EndOfFrame
        }

        public enum XferCounterStampTimeBase
        {
            Microseconds
        }

        public XferEventType EventType { get; set; }
        public XferCounterStampTimeBase CounterStampTimeBase { get; set; }
    }

    public class SapXferNotifyEventArgs : EventArgs
    {
    }

    public abstract class SapTransfer : SapXferNode
    {
        public List<SapXferPair> Pairs { get; } = new List<SapXferPair> { new SapXferPair() };

        public event EventHandler<SapXferNotifyEventArgs> XferNotify;

        public bool Grab() => false;
        public bool Freeze() => false;
        public bool Wait(int timeoutMs) => false;
        public bool Abort() => false;
    }

    public class SapAcqDeviceToBuf : SapTransfer
    {
        public SapAcqDeviceToBuf(SapAcqDevice device, SapBuffer buffer)
        {
        }
    }

    public class SapAcqToBuf : SapTransfer
    {
        public SapAcqToBuf(SapAcquisition acquisition, SapBuffer buffer)
        {
        }
    }
}
