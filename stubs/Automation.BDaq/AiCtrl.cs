// Stand-in for the Advantech DAQNavi SDK (Automation.BDaq): the analog input controls and the types the testers use.
// No device is present here: selecting one throws DaqException with ErrorCode.ErrorDeviceNotExist, and a control
// never gets channels.
using System;

namespace Automation.BDaq
{
    public enum ErrorCode
    {
        Success = 0,
        WarningRecordEnd,
        ErrorDeviceNotExist
    }

    public class DaqException : Exception
    {
        public DaqException(ErrorCode errorCode)
            : base("DAQ error " + errorCode)
        {
            ErrorCode = errorCode;
        }

        public ErrorCode ErrorCode { get; }
    }

    public enum AiSignalType
    {
        SingleEnded,
        Differential
    }

    public enum ControlState
    {
        Idle
    }

    public class DeviceInformation
    {
        public DeviceInformation(int deviceNumber)
        {
            DeviceNumber = deviceNumber;
        }

        public int DeviceNumber { get; }
    }

    public class AiChannel
    {
        public ValueRange ValueRange { get; set; }

        public AiSignalType SignalType { get; set; }
    }

    public class BfdAiEventArgs : EventArgs
    {
        public BfdAiEventArgs(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    /// <summary>
    /// What the instant and the buffered analog input controls share.
    /// </summary>
    public abstract class AiCtrlBase : IDisposable
    {
        public AiChannel[] Channels { get; } = new AiChannel[0];

        public int ChannelCount => Channels.Length;

        /// <summary>
        /// Always false, as no device can be selected; in DAQNavi it turns true once a device is
        /// selected.
        /// </summary>
        public bool Initialized => false;

        public DeviceInformation SelectedDevice
        {
            get => null;
            set => throw new DaqException(ErrorCode.ErrorDeviceNotExist);
        }

        public ErrorCode LoadProfile(string profilePath) => ErrorCode.ErrorDeviceNotExist;

        public void Cleanup()
        {
        }

        public void Dispose()
        {
        }
    }

    public class InstantAiCtrl : AiCtrlBase
    {
        /// <summary>
        /// Ignores the channel and gives 0 with ErrorDeviceNotExist; the real control reads the
        /// channel's current value.
        /// </summary>
        public ErrorCode Read(int channel, out double value)
        {
            value = 0;
            return ErrorCode.ErrorDeviceNotExist;
        }
    }

    public class WaveformAiCtrl : AiCtrlBase
    {
        /// <summary>
        /// Never raised here; the real control raises it as buffered data becomes available.
        /// </summary>
        public event EventHandler<BfdAiEventArgs> DataReady;

        public Record Record { get; } = new Record();

        public Conversion Conversion { get; } = new Conversion();

        public ControlState State => ControlState.Idle;

        public ErrorCode Prepare() => ErrorCode.ErrorDeviceNotExist;

        public ErrorCode Start() => ErrorCode.ErrorDeviceNotExist;

        public ErrorCode GetData(int count, double[] data) => ErrorCode.ErrorDeviceNotExist;
    }

    public class Record
    {
        public int SectionCount { get; set; }

        public int Cycles { get; set; }

        public int SectionLength { get; set; }
    }

    public class Conversion
    {
        public int ChannelStart { get; set; }

        public int ChannelCount { get; set; }

        public double ClockRate { get; set; }
    }
}
