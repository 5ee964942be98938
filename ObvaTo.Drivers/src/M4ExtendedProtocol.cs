/*
 * Checks and delimits frames of a binary protocol whose frames start with SOH, the bus address and
 * FRM, possibly after leading 0xFF fill bytes. The address and checksum checks first strip that
 * fill with ClearBuffer and then read fixed positions. The checksum is a table-driven 16-bit value
 * sent high byte first. FindResponse takes the payload length from two header bytes to decide when
 * the buffered stream holds a whole frame. The tag and function constants are public for code that
 * builds and reads frames.
 */
using System;
using System.IO;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class M4ExtendedProtocol : Protocol
    {
        #region Constants

        public const byte SOH = 0x10;
        public const byte FRM = 0x90;
        public const byte ATR = 0x00;
        public const byte OctetStringTag = 0x04; // - октетная строка
        public const byte NullTag = 0x05; // – пустое значение
        public const byte AsciiStringTag = 0x16; // - строка, закодированная в ASCII
        public const byte SequenseTag = 0x30; // – последовательность
        public const byte IntUTag = 0x41; // – целое без знака
        public const byte IntSTag = 0x42; // – целое со знаком
        public const byte FloatTag = 0x43; // – вещественное число
        public const byte MixedTag = 0x44; // – логическое значение
        public const byte OperativeTag = 0x45; // – оперативные данные
        public const byte AckTag = 0x46; // – квитированные данные
        public const byte TimeTag = 0x47; // – время в квитированных данных
        public const byte DateTag = 0x48; // – дата в квитированных данных
        public const byte ArchDateTag = 0x49; // - адрес архивных данных
        public const byte PNumTag = 0x4A; // - жесткий параметрический номер
        public const byte FlagsTag = 0x4B; // - флаги доступа
        public const byte ErrTag = 0x55; // - данные об ошибке

        public const byte ErrorFunction = 0x21;
        public const byte InitFunction = 0x3F;
        public const byte ReadParam = 0x72;  //Чтение триплетов 
        public const byte WriteParam = 0x77; //Запись триплетов
        public const byte ReadArray = 0x61;

        #endregion

        #region Methods

        /// <summary>
        /// Byte 1 of the stripped frame, right after SOH, must equal the address.
        /// </summary>
        public override bool CheckAddress(ref Byte[] buffer, Int32 address)
        {
            Byte[] extract = ClearBuffer(buffer);

            return extract[1] == address;
        }

        /// <summary>
        /// Only the low 8 bits of address are kept, e.g. 300 becomes 44.
        /// </summary>
        public override Byte[] GetAddress(Int32 address)
        {
            return new Byte[] { (Byte)address };
        }

        /// <summary>
        /// The sum covers stripped bytes 1 through length-3, skipping SOH and the two sum bytes.
        /// Example: a 10-byte frame sums indices 1 to 7 and compares the result with bytes 8 and 9.
        /// </summary>
        public override Boolean CheckSum(ref Byte[] buffer)
        {
            Byte[] extract = ClearBuffer(buffer);
            Byte[] sumBytes = GetSum(ref extract, 1, extract.Length - 3);
            if (sumBytes.Length == 2 && sumBytes[0] == extract[extract.Length - 2] && sumBytes[1] == extract[extract.Length - 1]) return true;
            return false;
        }

        public override Byte[] GetSum(ref Byte[] buffer, Int32 offset, Int32 count)
        {
            UInt16 sum = 0;

            for (Int32 i = 0; i < count; i++)
            {
                // Each step XORs the high byte of the running sum with the next input byte to pick
                // a table entry. It then shifts the sum left 8 and XORs in that entry, and the
                // UInt16 casts drop any bits above 16.
                UInt16 index = (UInt16)(((UInt16)(sum >> 8) ^ buffer[offset + i]) & 0xFF);
                sum = (UInt16)(((UInt16)(sum << 8)) ^ CrcTable[index]);
            }

            return new Byte[] { (Byte)(sum >> 8), (Byte)sum };
        }

        public override Boolean CheckData(ref Byte[] buffer)
        {
            return true;
        }

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            int size = 0;
            var result = new ResponseStreamInfo();
            // GetBuffer exposes the stream's underlying array, which can be longer than
            // stream.Length.
            var data = stream.GetBuffer();
            ClearBuffer(data);
            int offset = Array.IndexOf(data, SOH);
            if (offset != -1 && data[offset] == SOH && data[offset + 1] == equipRequest.Equip.EquipDef.BusAddress && data[offset + 2] == FRM)
            {
                // The expected size is 7 header bytes + the little-endian payload length at bytes
                // 5 and 6 + 2 sum bytes + the offset of SOH. Example: SOH at 0 with length bytes
                // 0x0A, 0x00 gives 19. Until stream.Length reaches it, the empty result means more
                // bytes are needed.
                size = 7 + data[5 + offset] + (data[6 + offset] << 8) + 2 + offset;
                if (stream.Length >= size)
                {
                    // The whole stream, including any fill before SOH, is reported as the
                    // response.
                    result.ReviewedBytes = (int)stream.Length;
                    result.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }

            return result;
        }

        /// <summary>  Удалить байты заполнения 0xFF в начале ответного сообщения </summary>
        public static byte[] ClearBuffer(byte[] buffer)
        {
            // Only the leading run of 0xFF is removed, so 0xFF bytes inside the frame stay. An
            // input made only of 0xFF gives an empty array.
            var result = buffer.SkipWhile(b => b == 0xFF).ToArray();
            return result;
        }


        #endregion

        #region Fields

        /// <summary>
        /// 256 entries, indexed by one byte in GetSum; stored as UInt32, but every entry fits in 16
        /// bits.
        /// </summary>
        static readonly UInt32[] CrcTable = new UInt32[256]{
                0x0000, 0x1021, 0x2042, 0x3063, 0x4084, 0x50A5, 0x60C6, 0x70E7,
                0x8108, 0x9129, 0xA14A, 0xB16B, 0xC18C, 0xD1AD, 0xE1CE, 0xF1EF,
                0x1231, 0x0210, 0x3273, 0x2252, 0x52B5, 0x4294, 0x72F7, 0x62D6,
                0x9339, 0x8318, 0xB37B, 0xA35A, 0xD3BD, 0xC39C, 0xF3FF, 0xE3DE,
                0x2462, 0x3443, 0x0420, 0x1401, 0x64E6, 0x74C7, 0x44A4, 0x5485,
                0xA56A, 0xB54B, 0x8528, 0x9509, 0xE5EE, 0xF5CF, 0xC5AC, 0xD58D,
                0x3653, 0x2672, 0x1611, 0x0630, 0x76D7, 0x66F6, 0x5695, 0x46B4,
                0xB75B, 0xA77A, 0x9719, 0x8738, 0xF7DF, 0xE7FE, 0xD79D, 0xC7BC,
                0x48C4, 0x58E5, 0x6886, 0x78A7, 0x0840, 0x1861, 0x2802, 0x3823,
                0xC9CC, 0xD9ED, 0xE98E, 0xF9AF, 0x8948, 0x9969, 0xA90A, 0xB92B,
                0x5AF5, 0x4AD4, 0x7AB7, 0x6A96, 0x1A71, 0x0A50, 0x3A33, 0x2A12,
                0xDBFD, 0xCBDC, 0xFBBF, 0xEB9E, 0x9B79, 0x8B58, 0xBB3B, 0xAB1A,
                0x6CA6, 0x7C87, 0x4CE4, 0x5CC5, 0x2C22, 0x3C03, 0x0C60, 0x1C41,
                0xEDAE, 0xFD8F, 0xCDEC, 0xDDCD, 0xAD2A, 0xBD0B, 0x8D68, 0x9D49,
                0x7E97, 0x6EB6, 0x5ED5, 0x4EF4, 0x3E13, 0x2E32, 0x1E51, 0x0E70,
                0xFF9F, 0xEFBE, 0xDFDD, 0xCFFC, 0xBF1B, 0xAF3A, 0x9F59, 0x8F78,
                0x9188, 0x81A9, 0xB1CA, 0xA1EB, 0xD10C, 0xC12D, 0xF14E, 0xE16F,
                0x1080, 0x00A1, 0x30C2, 0x20E3, 0x5004, 0x4025, 0x7046, 0x6067,
                0x83B9, 0x9398, 0xA3FB, 0xB3DA, 0xC33D, 0xD31C, 0xE37F, 0xF35E,
                0x02B1, 0x1290, 0x22F3, 0x32D2, 0x4235, 0x5214, 0x6277, 0x7256,
                0xB5EA, 0xA5CB, 0x95A8, 0x8589, 0xF56E, 0xE54F, 0xD52C, 0xC50D,
                0x34E2, 0x24C3, 0x14A0, 0x0481, 0x7466, 0x6447, 0x5424, 0x4405,
                0xA7DB, 0xB7FA, 0x8799, 0x97B8, 0xE75F, 0xF77E, 0xC71D, 0xD73C,
                0x26D3, 0x36F2, 0x0691, 0x16B0, 0x6657, 0x7676, 0x4615, 0x5634,
                0xD94C, 0xC96D, 0xF90E, 0xE92F, 0x99C8, 0x89E9, 0xB98A, 0xA9AB,
                0x5844, 0x4865, 0x7806, 0x6827, 0x18C0, 0x08E1, 0x3882, 0x28A3,
                0xCB7D, 0xDB5C, 0xEB3F, 0xFB1E, 0x8BF9, 0x9BD8, 0xABBB, 0xBB9A,
                0x4A75, 0x5A54, 0x6A37, 0x7A16, 0x0AF1, 0x1AD0, 0x2AB3, 0x3A92,
                0xFD2E, 0xED0F, 0xDD6C, 0xCD4D, 0xBDAA, 0xAD8B, 0x9DE8, 0x8DC9,
                0x7C26, 0x6C07, 0x5C64, 0x4C45, 0x3CA2, 0x2C83, 0x1CE0, 0x0CC1,
                0xEF1F, 0xFF3E, 0xCF5D, 0xDF7C, 0xAF9B, 0xBFBA, 0x8FD9, 0x9FF8,
                0x6E17, 0x7E36, 0x4E55, 0x5E74, 0x2E93, 0x3EB2, 0x0ED1, 0x1EF0
            };

        #endregion
    }
}
