/*
 * Cuts frames of the M-Bus style exchange described below out of received bytes and validates
 * them. FindResponse sizes one frame at the start of the stream from its first byte, then
 * CheckAddress and CheckSum test that frame, with CheckSum using GetSum for the modulo-256 total.
 */
using System.IO;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол ТСВ (M-Bus, EN 13757-2): подтверждение 0xE5; короткий кадр 0x10 C A CS 0x16;
    /// длинный кадр 0x68 L L 0x68 C A CI данные CS 0x16. CS - сумма байт от C до CS по модулю 256.
    /// </summary>
    public class ТSVProtocol : Protocol
    {
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            if (buffer.Length == 1)
                return true;
            // The address follows 0x68 L L 0x68 C in a long frame (index 5) and 0x10 C in a short
            // one (index 2); only the low 8 bits of address are compared, so 257 matches 1.
            int offset = buffer[0] == 0x68 ? 5 : 2;
            return buffer.Length > offset && buffer[offset] == (byte)address;
        }

        public override byte[] GetAddress(int address) => new byte[] { (byte)address };

        public override bool CheckSum(ref byte[] buffer)
        {
            if (buffer.Length == 1)
                return buffer[0] == 0xE5;
            // C is at index 4 of a long frame and index 1 of a short one, and the sum stops before
            // CS. Short frame 10 40 05 45 16: start 1, count 5-1-2 = 2, and 0x40+0x05 = 0x45
            // equals buffer[3].
            int start = buffer[0] == 0x68 ? 4 : 1;
            if (buffer.Length < start + 3)
                return false;
            return GetSum(ref buffer, start, buffer.Length - start - 2)[0] == buffer[buffer.Length - 2];
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte sum = 0;
            for (int i = offset; i < offset + count; i++)
                sum += buffer[i];
            return new byte[] { sum };
        }

        public override bool CheckData(ref byte[] buffer) => buffer.Length > 0;

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var info = new ResponseStreamInfo();
            if (stream.Length == 0)
                return info;
            // GetBuffer returns the backing array, which can be longer than the data, so every
            // length check uses stream.Length.
            byte[] buffer = stream.GetBuffer();
            int length;
            switch (buffer[0])
            {
                case 0xE5: length = 1; break;
                case 0x10: length = 5; break;
                case 0x68:
                    if (stream.Length < 4)
                        return info;
                    // L counts C through the data, so six bytes are added for 0x68 L L 0x68, CS
                    // and 0x16; L = 3 gives a 9-byte frame.
                    length = buffer[1] + 6;
                    break;
                default:
                    // Не начало кадра: байт отбрасывается
                    info.ReviewedBytes = 1;
                    return info;
            }
            // An incomplete frame returns info without setting ReviewedBytes or a link.
            if (stream.Length >= length)
            {
                info.ReviewedBytes = length;
                info.ResponseLink = new ResponseLink(0, length);
            }
            return info;
        }
    }
}
