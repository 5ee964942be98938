using System.Collections.Generic;
using System.IO;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол WAKE: FEND (0xC0), адрес | 0x80, команда, число байт данных, данные, CRC-8;
    /// внутри кадра 0xC0 передаётся как 0xDB 0xDC, 0xDB - как 0xDB 0xDD.
    /// CRC-8 (полином 0x31, начальное значение 0xDE) считается по байтам до замены, начиная с FEND, с адресом без старшего бита.
    /// </summary>
    public class WAKEProtocol : Protocol
    {
        private const byte FEND = 0xC0, FESC = 0xDB, TFEND = 0xDC, TFESC = 0xDD;

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            var raw = Unstuff(buffer);
            return raw.Count > 1 && (raw[1] & 0x7F) == (address & 0x7F);
        }

        public override byte[] GetAddress(int address) => new byte[] { (byte)(address | 0x80) };

        public override bool CheckSum(ref byte[] buffer)
        {
            var raw = Unstuff(buffer).ToArray();
            if (raw.Length < 5)
                return false;
            raw[1] &= 0x7F;
            return GetSum(ref raw, 0, raw.Length - 1)[0] == raw[raw.Length - 1];
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte crc = 0xDE;
            for (int i = offset; i < offset + count; i++)
            {
                byte b = buffer[i];
                for (int j = 0; j < 8; j++, b >>= 1)
                    crc = ((b ^ crc) & 1) != 0 ? (byte)(((crc ^ 0x18) >> 1) | 0x80) : (byte)(crc >> 1);
            }
            return new byte[] { crc };
        }

        public override bool CheckData(ref byte[] buffer) => buffer.Length > 0;

        /// <summary>
        /// Кадр от FEND; длина известна после байта числа данных
        /// </summary>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var info = new ResponseStreamInfo();
            byte[] buffer = stream.GetBuffer();
            if (stream.Length == 0)
                return info;
            if (buffer[0] != FEND)
            {
                info.ReviewedBytes = 1;
                return info;
            }
            // Счёт байт кадра после снятия замен
            int raw = 0, need = int.MaxValue;
            for (int i = 0; i < stream.Length; i++)
            {
                if (buffer[i] == FESC)
                    i++;
                raw++;
                if (raw == 4)
                    need = 4 + Unstuff(buffer, i + 1)[3] + 1;
                if (raw == need)
                {
                    info.ReviewedBytes = i + 1;
                    info.ResponseLink = new ResponseLink(0, i + 1);
                    break;
                }
            }
            return info;
        }

        /// <summary>
        /// Замена FEND/FESC внутри кадра (байт 0 - FEND - не заменяется)
        /// </summary>
        public static byte[] Stuff(byte[] frame)
        {
            var result = new List<byte> { frame[0] };
            for (int i = 1; i < frame.Length; i++)
            {
                if (frame[i] == FEND) { result.Add(FESC); result.Add(TFEND); }
                else if (frame[i] == FESC) { result.Add(FESC); result.Add(TFESC); }
                else result.Add(frame[i]);
            }
            return result.ToArray();
        }

        private static List<byte> Unstuff(byte[] frame, int length = -1)
        {
            if (length < 0)
                length = frame.Length;
            var result = new List<byte>();
            for (int i = 0; i < length; i++)
            {
                if (frame[i] == FESC && i + 1 < length)
                    result.Add(frame[++i] == TFEND ? FEND : FESC);
                else
                    result.Add(frame[i]);
            }
            return result;
        }
    }
}
