using System.Collections.Generic;

namespace EvraRen.Domain.HwDevices.UsbRelay
{
    internal static class UsbRelayMessageFormat
    {
        internal static byte Pre = 0x2a; // command frame start with ; 
        internal static byte Suf = 0x0D; // command frame end with
        internal static byte Frm = 0x61; //fromat        
        internal static byte CmdAdr = 0xFE; //cmd adr

        /// <summary>
        /// The five fixed bytes counted in the length field: address, two command bytes, checksum
        /// and suffix.
        /// </summary>
        internal static int StaticSizeOfRequestData = 5;
        /// <summary>
        /// The prefix, format byte and two length bytes, which are not counted in the length field.
        /// </summary>
        internal static int HeaderSize = 4;        
        internal static int ResponseSigIdx = HeaderSize + 1;
        internal static int ResponseAckIdx = HeaderSize + 2;
        internal static int ResponseDataIdx = HeaderSize + 3;

        internal static byte GetCheckSum(IList<byte> data)
        {
            byte checkSum = 0;
            foreach (var b in data)
            {
                checkSum += b;
            }
            // Byte additions wrap modulo 256, so the result is 255 minus the low byte of the sum.
            return (byte)(0xff - checkSum);
        }
    }
}
