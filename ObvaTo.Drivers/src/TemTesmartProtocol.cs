/*
 * Supplies this terminal's rules as Protocol overrides: address in byte 1, a one-byte complemented
 * additive checksum in the last byte, a structural header check, and a frame size of byte 5 plus
 * seven.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол терминала ТДРВЧ2 (ТИП:1; МОДЕЛЬ:2)
    /// Производитель Тесмарт
    /// </summary>
    public class TEMTesmartProtocol : Protocol
    {

        /// <summary>
        /// Unlike TEM104Protocol, one After stuffing byte is set for both requests and responses.
        /// </summary>
        public TEMTesmartProtocol()
        {
            StuffRequest.Before = 0;
            StuffRequest.After = 1;
            StuffResponse.Before = 0;
            StuffResponse.After = 1;
        }

        public override bool CheckAddress(ref byte[] buffer, int address) { return buffer[1] == address; }
        public override byte[] GetAddress(int address) { return new byte[] { (byte)address }; }

        public override bool CheckSum(ref byte[] buffer) { return GetSum(ref buffer, 0, buffer.Length - 1)[0] == buffer[buffer.Length - 1]; }
        /// <summary>
        /// Accepts a frame only if it starts with 0xAA, byte 2 is the complement of byte 1 (sum 255
        /// modulo 256, e.g. 0x05 and 0xFA), and byte 5 equals the total length minus 7; a 6-byte
        /// buffer passes the size guard but fails that last test.
        /// </summary>
        public override bool CheckData(ref byte[] buffer) { return buffer.Length >= 6 && buffer[0] == 0xAA && (byte)(buffer[1] + buffer[2]) == 255 && buffer[5] == (buffer.Length - 7); }//0xAA команда {N} компл {255-N} ~RD_VALUE макс.доступ [{RESERVED:16] {length:1} {MASK:length/50} data[{0xFF:length+RESERVED}]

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

            if (stream.Length > 5)// CHECK(1) + A#(1) + ~A#(1) + RW(1) + RESERVED(1) + length>5
            {
                // E.g. byte 5 = 0x02 needs 9 bytes; while fewer are buffered the result carries no
                // link.
                var length = stream.GetBuffer()[5] + 7;
                if (stream.Length >= length)
                {
                    result.ReviewedBytes = length;
                    // The reply spans the computed length only.
                    result.ResponseLink = new ResponseLink(0, length);
                }
            }
            return result;
        }
    }
}
