/*
 * Supplies the TEM-104 framing rules as Protocol overrides: a one-byte address at index 1, a
 * one-byte complemented additive checksum in the last byte, and a frame size read from byte 5 of
 * the receive stream.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол терминала Тепловодомер-104
    /// Производитель ГК ИНТЕГРАЛ
    /// </summary>
    public class TEM104Protocol : Protocol
    {
        public override bool CheckAddress(ref byte[] buffer, int address) { return buffer[1] == address; }
        public override byte[] GetAddress(int address) { return new byte[] { (byte)address }; }

        /// <summary>
        /// Checksums every byte except the last and compares the result with the last byte; an
        /// empty buffer throws IndexOutOfRangeException.
        /// </summary>
        public override bool CheckSum(ref byte[] buffer) { return GetSum(ref buffer, 0, buffer.Length - 1)[0] == buffer[buffer.Length - 1]; }
        public override bool CheckData(ref byte[] buffer) { return true; }

        /// <summary>
        /// Adds count bytes from offset modulo 256 and returns the bitwise complement as one byte,
        /// e.g. 0x01 and 0x02 sum to 0x03 and yield 0xFC.
        /// </summary>
        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte s = 0;
            for (int i = 0; i < count; i++)
                s += buffer[offset + i];
            return new[] { (byte)~s };
        }

        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            var result = new ResponseStreamInfo();

            if (stream.Length > 5)
            {
                // The frame size is byte 5 plus 7, e.g. 0x10 needs 23 bytes; with fewer bytes
                // buffered the result carries no link.
                var length = stream.GetBuffer()[5] + 7;
                if (stream.Length >= length)
                {
                    // The reply spans the computed length only.
                    result.ReviewedBytes = length;
                    result.ResponseLink = new ResponseLink(0, length);
                }
            }
            return result;
        }
    }
}
