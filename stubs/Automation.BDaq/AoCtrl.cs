// Stand-in for the Advantech DAQNavi SDK (Automation.BDaq): the instant analog output control that the analog output
// service uses. No device is present here: selecting one throws DaqException with ErrorCode.ErrorDeviceNotExist, and
// the control has no channels.
using System;

namespace Automation.BDaq
{
    public class AoChannel
    {
        public ValueRange ValueRange { get; set; }
    }

    public class InstantAoCtrl : IDisposable
    {
        public AoChannel[] Channels { get; } = new AoChannel[0];

        public DeviceInformation SelectedDevice
        {
            get => null;
            set => throw new DaqException(ErrorCode.ErrorDeviceNotExist);
        }

        public ErrorCode Write(int channel, double dataScaled) => ErrorCode.ErrorDeviceNotExist;

        public void Dispose()
        {
        }
    }
}
