/*
 * Requests reserve two leading bytes and one trailing byte, the address is two zero bytes, and a
 * frame passes the address check when its first byte is zero. GetSum returns the two's complement
 * of the XOR of the covered bytes, while CheckSum only tests that the last byte is zero.
 * FindResponse takes the whole buffered stream as one response when it starts and ends with zero.
 */
using System;
using System.IO;
using System.IO.Ports;

namespace ObvaTo.Drivers
{
    public class BitBus232Protocol : Protocol
    {
        public BitBus232Protocol()
        {
            StuffRequest.Before = 2;
            StuffRequest.After = 1;
            StuffResponse.Before = 0;
            StuffResponse.After = 0;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return buffer[0] == 0x00;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[]
            {
                0x00,
                0x00
            };
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            // Does not call GetSum: any buffer whose final byte is 0x00 is accepted.
            if (buffer[buffer.Length - 1] == 0x00)
                return true;
            else
                return false;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte sum_tmp = 0x00;            
            int j = 0;
            // XORs count bytes starting at offset; a count of 0 gives a sum of 0.
            while (count != 0)
            {
                sum_tmp ^= buffer[offset + j];
                count--;
                j++;
            }
            // Example: an XOR of 0x05 gives (~0x05 + 1) & 0xFF = 0xFB, and an XOR of 0 stays 0.
            return new byte[]
            {
                (byte)(~(Byte)(sum_tmp) + 1)
            };
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var responseInfo = new ResponseStreamInfo();
            byte[] streamBuffer = stream.GetBuffer();
            // A candidate needs more than one byte and 0x00 at both ends. Byte 3 of the request
            // data selects the command, so the request must be at least four bytes long.
            if (stream.Length > 1 && streamBuffer[0] == 0x00 && streamBuffer[stream.Length - 1] == 0x00)
            {
                // For the two WRITE_*_MFP31 commands the stream is held until at least 45 bytes
                // arrive. Shorter streams return ReviewedBytes 0, so the caller keeps waiting.
                if (((byte)equipRequest.RequestData[3] == (byte)Bitbus_CommandEnum.WRITE_DATA_MFP31) || (byte)equipRequest.RequestData[3] == (byte)Bitbus_CommandEnum.WRITE_STATE_MFP31)
                {
                    if (stream.Length >= 45)
                    {
                        responseInfo.ReviewedBytes = (int)stream.Length;
                        responseInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
                    }
                   
                }
                else
                {
                    // Every other command accepts the whole stream at once.
                    responseInfo.ReviewedBytes = (int)stream.Length;
                    responseInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }
            return responseInfo;
        }
    }
}
