/*
 * Frames start with STX or SOH and end with ETX or EOT, followed by one check byte. That check
 * byte is the XOR of everything after the first byte up to the terminator. Requests and responses
 * reserve one byte at each end, and addresses are never checked. FindResponse takes the whole
 * buffered stream as one response for such a frame, a 0x2F line ending CR LF, or a one- or
 * two-byte ACK/NAK. GetResponse then empties the stream.
 */
using System.IO;
using System.IO.Ports;

namespace ObvaTo.Drivers
{
    public class ElsterLIS200Protocol : Protocol
    {
        public const byte SOH = 0x01;
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const byte EOT = 0x04;
        public const byte ACK = 0x06;
        public const byte LF = 0x0A;

        public const byte CR = 0x0D;
        public const byte NAK = 0x15;
        public const byte FuncRead = 0x52;
        public const byte FuncWrite = 0x57;
        public const byte FuncPasswowd = 0x50;
        public const byte FuncExit = 0x42;

        public ElsterLIS200Protocol()
        {
            StuffRequest.Before = 1;
            StuffRequest.After = 1;

            StuffResponse.Before = 1;
            StuffResponse.After = 1;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return true;
        }

        public override byte[] GetAddress(int address)
        {
            // Only the low 8 bits of the address are kept.
            return new byte[]
            {
                (byte)address
            };
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            // Only these start and terminator pairs carry a check byte; any other buffer passes
            // unchecked.
            if ((buffer[0] == 0x02 && buffer[buffer.Length - 2] == 0x03) ||
                (buffer[0] == 0x02 && buffer[buffer.Length - 2] == 0x04) ||
                (buffer[0] == 0x01 && buffer[buffer.Length - 2] == 0x03))
            {
                // Passing Length-1 as the count stops GetSum before the check byte: for a 6-byte
                // frame it XORs bytes 1 to 4 and compares the result with byte 5.
                byte[] sum = GetSum(ref buffer, 1, buffer.Length - 1);
                if (sum.Length == 1 && sum[0] == buffer[buffer.Length - 1])
                    return true;
                else
                    return false;
            }
            return true;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte sum = 0x00;
            // count here is an end index, not a length, so the loop covers offset to count-1.
            for (int i = offset; i < count; i++)
            {

                sum ^= buffer[i];
            }
            return new byte[] {
            sum
            };
        }

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var responseInfo = new ResponseStreamInfo();
            if (stream.Length > 2)
            {
                byte[] streamBuffer = stream.GetBuffer();

                // The second-to-last byte is tested because a framed block ends with its check
                // byte. The 0x2F form instead needs CR LF as the last two bytes.
                if ((streamBuffer[0] == 0x02 && streamBuffer[stream.Length - 2] == 0x03) ||
                    (streamBuffer[0] == 0x02 && streamBuffer[stream.Length - 2] == 0x04) ||
                    (streamBuffer[0] == 0x01 && streamBuffer[stream.Length - 2] == 0x03) ||
                   (streamBuffer[0] == 0x2F && streamBuffer[stream.Length - 2] == 0x0D && streamBuffer[stream.Length - 1] == 0x0A)
                )
                {
                    responseInfo.ReviewedBytes = (int)stream.Length;
                    responseInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }
            else {
                byte[] streamBuffer = stream.GetBuffer();
                // A stream of one or two bytes is complete only when it starts with ACK or NAK.
                if (stream.Length > 0 && (streamBuffer[0] == 0x06 || streamBuffer[0] == 0x15))
                {
                    responseInfo.ReviewedBytes = (int)stream.Length;
                    responseInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }

            }
            return responseInfo;
        }
    }
}
