/*
 * Adjusts the inherited Sempal protocol: no stuffing bytes, a two-byte address, and a frame that
 * carries separate checksums for its header and its body.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Sempal485Protocol : Sempal232Protocol
    {
        public Sempal485Protocol()
            : base()
        {
            StuffRequest.Before = 0;
            StuffRequest.After = 0;
            StuffResponse.Before = 0;
            StuffResponse.After = 0;
        }

        public override byte[] GetAddress(int address)
        {
            // Low byte first; e.g. address 300 gives 0x2C, 0x01.
            return new byte[] { (byte)address, (byte)(address >> 8) };
        }
        public override bool CheckSum(ref byte[] buffer)
        {
            byte[] bytes = buffer;
            // Bytes 0–10 are checked against the pair at 11–12, and the body from byte 13 up to
            // the last two bytes is checked against the final pair.
            byte[] crcResult = GetSum(ref bytes, 0, 11);
            byte[] crcBody = GetSum(ref bytes, 13, bytes.Length - 13 - 2);

            // The non-short-circuit & evaluates every comparison; the result is true only if all
            // four bytes match.
            return bytes[11] == crcResult[0] & bytes[12] == crcResult[1]
                & bytes[bytes.Length - 2] == crcBody[0] & bytes[bytes.Length - 1] == crcBody[1];
        }

        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();

            if (stream.Length >= 5)
            {
                var buffer = stream.GetBuffer();
                // Byte 4 gives the body length and 13 covers the fixed part; e.g. buffer[4] = 20
                // needs 33 bytes.
                var length = buffer[4] + 13;
                if (stream.Length >= length)
                {
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }

            return info;
        }
    }
}
