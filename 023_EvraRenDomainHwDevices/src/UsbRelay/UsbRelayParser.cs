using System.Collections.Generic;
using EvraRen.Utilities;

namespace EvraRen.Domain.HwDevices.UsbRelay
{
    /// <summary>
    /// Collects bytes until the suffix byte, then checks the prefix, format and length before
    /// decoding.
    /// </summary>
    internal class UsbRelayParser : IUsbRelayParser
    {
        readonly List<byte> _buffer = new List<byte>();

        public void Reset()
        {
            _buffer.Clear();
        }

        public UsbParserResult ParseData(byte receivedByte)
        {
            _buffer.Add(receivedByte);
            // message format 
            // PRE , FRM, DataLengthHSB, DataLengthLSB, CmdAdr, CMDSignature, ACK/DATA ... , CheckSum, SUF
            //Packet receive done
            if (receivedByte == UsbRelayMessageFormat.Suf)
            {
                // Only the first four buffered bytes are read here, for the prefix, format and
                // length.
                var iter = _buffer.GetEnumerator();
                bool hasPrefix = iter.MoveNext() && iter.Current == UsbRelayMessageFormat.Pre;
                bool isFormatSignCorrect = iter.MoveNext() && iter.Current == UsbRelayMessageFormat.Frm;
                if(hasPrefix && isFormatSignCorrect)
                {
                    byte dataLenHSB = iter.MoveNext() ? iter.Current : (byte)0;
                    byte dataLenLSB = iter.MoveNext() ? iter.Current : (byte)0;
                    var packetLength = (dataLenHSB << 8) + dataLenLSB;
                    // A suffix byte inside the payload lands here with a short count, and
                    // accumulation continues.
                    if (_buffer.Count == packetLength + UsbRelayMessageFormat.HeaderSize)
                    {
                        var res = ProcessResponseData(_buffer);
                        _buffer.Clear();
                        return res;
                    }
                    else if (_buffer.Count > packetLength + UsbRelayMessageFormat.HeaderSize)
                    {
                        _buffer.Clear();
                        return UsbParserResult.GetErrorResult("Invalid packet length.");
                    }
                    else
                    {
                        return UsbParserResult.GetParsingResult();
                    }
                }
                else
                {
                    // Frames with a bad start are dropped entirely, so the wait ends with an error
                    // rather than a timeout.
                    _buffer.Clear();
                    return UsbParserResult.GetErrorResult("Invalid packet prefix or format.");
                }
            }
            return UsbParserResult.GetParsingResult();
        }

        private UsbParserResult ProcessResponseData(List<byte> sData)
        {
            if (sData == null || sData.Count == 0)
                return UsbParserResult.GetErrorResult("Response data cannot be empty");

            // Validate chceck sum
            int checkSumIdx = sData.Count - 2;
            // The checksum byte sits just before the suffix and covers everything before it.
            if (UsbRelayMessageFormat.GetCheckSum(sData.GetRange(0, checkSumIdx)) == sData[checkSumIdx])
            {
                UsbRelayAck ack = (UsbRelayAck)sData[UsbRelayMessageFormat.ResponseAckIdx];
                var cmd = (UsbRelayCommand)sData[UsbRelayMessageFormat.ResponseSigIdx];
                if (ack == UsbRelayAck.Ok)
                {
                    // Response data first index
                    int responseIdx = UsbRelayMessageFormat.ResponseDataIdx;
                    // Response data length
                    // 543 content length -5 (always present params cust-adr, mode, devicetype, cmd) -2 checksum suffix  
                    int len = sData.Count - 2 - UsbRelayMessageFormat.ResponseDataIdx;
                    return UsbParserResult.GetFinisedResult(sData.GetRange(responseIdx, len).ToArray(), cmd);
                }
                else
                {
                    return UsbParserResult.GetErrorResult($"Device sent wrong acknowledgment. Ack = {ack}, Ack description: {ack.GetDescription()}", cmd);
                }
            }
            return UsbParserResult.GetErrorResult("UsbRelay received invalid response.");
        }
    }
}
