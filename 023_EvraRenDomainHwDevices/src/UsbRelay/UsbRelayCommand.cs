using System.Collections.Generic;

namespace EvraRen.Domain.HwDevices.UsbRelay
{

    /// <summary>
    /// Builds a frame of the form PRE FRM lenHi lenLo CMDADR cmd cmd [data] checksum SUF.
    /// </summary>
    internal abstract class UsbRelayCommandBase : IUsbRelayCommand
    {
        protected UsbRelayCommandBase(UsbRelayCommand cmd)
        {
            Cmd = cmd;
        }

        public bool CompareSignature(UsbParserResult result)
        {
            // A response is accepted only when the parser's signature byte equals this command's
            // code.
            return result.Command == Cmd;
        }

        public abstract byte[] GetRawData();

        private UsbRelayCommand Cmd { get; }

        protected byte[] CreateCommand(UsbRelayCommand cmd, byte[] data = null)
        {
            // The length counts the five fixed bytes plus the data: with 4 data bytes it is 9,
            // sent as 0x00 0x09.
            var outboundData = new List<byte>
            {
                UsbRelayMessageFormat.Pre,
                UsbRelayMessageFormat.Frm,
                // HSB
                // LSB include -> data length + 5
                (byte)((short)(UsbRelayMessageFormat.StaticSizeOfRequestData + (short)(data == null ? 0 : data.Length)) >> 8),
                (byte)((short)(UsbRelayMessageFormat.StaticSizeOfRequestData + (short)(data == null ? 0 : data.Length)) & 0Xff),
                UsbRelayMessageFormat.CmdAdr,
                (byte)cmd,
                (byte)cmd
            };

            if (data != null)
            {
                outboundData.AddRange(data);
            }

            // The checksum covers every byte before it, including the prefix.
            outboundData.Add(UsbRelayMessageFormat.GetCheckSum(outboundData));
            outboundData.Add(UsbRelayMessageFormat.Suf);

            return outboundData.ToArray();
        }
    }

    internal class UsbRelayDeviceInfoCmd : UsbRelayCommandBase
    {
        public UsbRelayDeviceInfoCmd() : base(UsbRelayCommand.Info) { }

        public override byte[] GetRawData()
        {
            return CreateCommand(UsbRelayCommand.Info);
        }
    }

    /// <summary>
    ///  1. 0xBy: set On , y=number of On relay,max=8
    ///  2. 0x3y: set Off, y= number of Off relay,max=8
    /// </summary>
    internal class UsbRelaySetOutputStateCmd : UsbRelayCommandBase
    {
        private readonly int _numberOfOutputs;
        private readonly int _state;

        public UsbRelaySetOutputStateCmd(int outputCount, bool active) : base(UsbRelayCommand.SetOutputState)
        {
            _numberOfOutputs = outputCount;
            _state = (active ? 1 : 0);
        }

        public override byte[] GetRawData()
        {
            var data = new List<byte>();
            for (int i = 1; i <= _numberOfOutputs; i++)
            {
                // Each data byte is the relay number in the low bits with the on flag in bit 7:
                // relay 3 on is 0x83, off is 0x03.
                data.Add((byte)(_state << 7 | i));
            }
            return CreateCommand(UsbRelayCommand.SetOutputState, data.ToArray());
        }
    }

    internal class UsbRelayGetOutputStateCmd : UsbRelayCommandBase
    {
        public UsbRelayGetOutputStateCmd() : base(UsbRelayCommand.GetOutputState) { }

        public override byte[] GetRawData()
        {
            return CreateCommand(UsbRelayCommand.GetOutputState);
        }
    }
}
