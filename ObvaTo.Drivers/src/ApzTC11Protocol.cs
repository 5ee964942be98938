/*
 * Handles frames with a 7-byte trailer and no address field: every address check passes, and
 * GetAddress returns one zero byte. The checksum is the integer sum of the leading bytes. GetSum
 * passes that sum's two bytes through HexString.FromBytes and returns the string as ASCII bytes.
 * CheckSum accepts only a 4-byte result that matches the bytes 5 to 2 positions from the end.
 * FindResponse first skips an echo of the request at the head of the stream, then takes the rest
 * as one response once the tail bytes match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Ports;

namespace ObvaTo.Drivers
{
    public class ApzTC11Protocol : Protocol
    {
        public ApzTC11Protocol()
        {
            // Both directions reserve 7 bytes after the payload and none before it.
            StuffRequest.Before = 0;
            StuffRequest.After = 7;
            
            StuffResponse.Before = 0;
            StuffResponse.After = 7;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return true;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[1];
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            // The checksum covers everything before the 7-byte trailer, so for a 20-byte buffer it
            // covers bytes 0 to 12.
            byte[] buf = GetSum(ref buffer, 0, buffer.Length - 7);

            if (buf.Length == 4 && buf[0] == buffer[buffer.Length - 5] && buf[1] == buffer[buffer.Length - 4] &&
                buf[2] == buffer[buffer.Length - 3] && buf[3] == buffer[buffer.Length - 2])
                return true;
            else
                return false;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            int sum = 0;
            // Adds the first count bytes into an int, and only the low 16 bits reach the result.
            for (int i = 0; i < count; i++)
            {
                sum += buffer[i];
            }
            // Example: bytes summing to 0x1234 give {0x12, 0x34}; the byte casts drop any bits
            // above 0xFFFF.
            IEnumerable<byte> sumBytes = new byte[] { (byte)(sum >> 8), (byte)(sum & 0xFF) };
            var hiddenSum = HexString.FromBytes(ref sumBytes);
            return Encoding.ASCII.GetBytes(hiddenSum);
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var responseInfo = new ResponseStreamInfo();
            byte[] streamBuffer = stream.GetBuffer();

            // If the stream starts with an exact copy of the request, those bytes are counted as
            // reviewed and the response link starts after them. A null request or null request
            // data makes the lifted comparison false, so no echo is skipped.
            if (equipRequest?.RequestData?.Length <= stream.Length &&
                streamBuffer.Take(equipRequest.RequestData.Length).SequenceEqual(equipRequest.RequestData))
            {
                responseInfo.ReviewedBytes = equipRequest.RequestData.Length;
            }

            // Needs at least 7 bytes past the echo, 0x0D last, 0x3A six from the end and 0x20
            // seven from the end. Otherwise only the echo count is reported, so GetResponse drops
            // the echo and returns null.
            if ((responseInfo.ReviewedBytes + 7) <= stream.Length &&
                streamBuffer[stream.Length - 1] == 0x0D &&
                streamBuffer[stream.Length - 6] == 0x3A &&
                streamBuffer[stream.Length - 7] == 0x20)
            {
                responseInfo.ResponseLink = new ResponseLink(responseInfo.ReviewedBytes,
                    (int) stream.Length - responseInfo.ReviewedBytes);
                // ReviewedBytes now equals stream.Length, so GetResponse clears the whole stream.
                responseInfo.ReviewedBytes += (int) stream.Length - responseInfo.ReviewedBytes;
            }

            return responseInfo;
        }
    }
}
