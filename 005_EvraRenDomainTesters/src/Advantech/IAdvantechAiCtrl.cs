/*
 * Common surface of the instant and waveform Advantech controls, so callers can initialize a
 * device and read per-channel voltages and range information through either one.
 */
using Automation.BDaq;

namespace EvraRen.Domain.Testers.Advantech
{
    public interface IAdvantechAiCtrl
    {
        int ChannelCount { get; }
        AiChannel[] Channels { get; }
        bool Initialized { get; }

        void Cleanup();
        void Initialize(int deviceNumber, string profileFilePath);
        double? GetVoltage(int channelNumber);
        RangeInfo GetRangeInfo(AnalogInputChannel channel);
    }
}
