/*
 * Request frames reserve one byte before and one after, and responses reserve two before and one
 * after. The address is one byte that must equal the frame's first byte. The last byte is the
 * two's complement of the XOR of the bytes in between. FindResponse accepts the buffered stream
 * once its first byte is the device bus address and its second byte equals the stream length minus
 * one.
 */
using System;
using System.IO;
using System.IO.Ports;

namespace ObvaTo.Drivers
{
    public class BitBus485Protocol : Protocol
    {
        public BitBus485Protocol()
        {
            StuffRequest.Before = 1;
            StuffRequest.After = 1;

            StuffResponse.Before = 2;
            StuffResponse.After = 1;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return buffer[0] == address;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[]
            {
                (byte)address
            };
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            // For a 5-byte buffer, GetSum(buffer, 0, 4) XORs bytes 1 to 3 and the result is
            // compared with byte 4.
            return (GetSum(ref buffer, 0, buffer.Length - 1))[0] == buffer[buffer.Length - 1];
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte sum_tmp = 0x00;
            // j starts at 1 and count is reduced first, so the leading address byte is skipped and
            // count-1 bytes from offset+1 are XORed.
            int j = 1;
            count--;
            while (count != 0)
            {
                sum_tmp ^= buffer[offset + j];
                count--;
                j++;
            }
            return new byte[]
            {
                (byte)(~sum_tmp + 1)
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
            // Byte 1 acts as a length field, so a 6-byte stream is complete only when byte 1 is 5.
            if (stream.Length > 2 && streamBuffer[0] == equipRequest.Equip.EquipDef.BusAddress && streamBuffer[1] == stream.Length - 1)
            {
                responseInfo.ReviewedBytes = (int)stream.Length;
                responseInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
            }
            return responseInfo;
        }
    }
}
