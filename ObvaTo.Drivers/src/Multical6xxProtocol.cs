/*
 * Frames Kamstrup KMP messages. Stuff builds a request between 0x80 and 0x0D and escapes reserved
 * bytes; Unstuff reverses the escaping. The address and checksum checks first cut out the bytes
 * between the start and stop bytes and unescape them, so they always work on plain data whose last
 * two bytes are the CRC. FindResponse takes either a lone acknowledge byte at the start of the
 * stream or the first 0x40 … 0x0D frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол Kamstrup KMP: запрос 0x80 ... 0x0D, ответ 0x40 ... 0x0D; байты 0x80, 0x40, 0x0D, 0x06, 0x1B
    /// внутри кадра передаются как 0x1B, байт XOR 0xFF; контрольная сумма CRC-CCITT (0x1021, начальное 0), старший байт первым.
    /// </summary>
    public class Multical6xxProtocol : Protocol
    {
        private const byte StartRequest = 0x80, StartResponse = 0x40, Stop = 0x0D, Ack = 0x06, Escape = 0x1B;
        private static readonly byte[] Escaped = { StartRequest, StartResponse, Stop, Ack, Escape };

        public Multical6xxProtocol() : base()
        {
            StuffRequest.Before = 1;
            StuffRequest.After = 2;
            StuffResponse.Before = 1;
            StuffResponse.After = 2;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // The address is the first byte after the start byte, once unescaped. Without a start
            // byte the array is empty and the result is false.
            var raw = Unstuff(GetInfoBetweenStartAndStopBytes(buffer));
            return raw.Length > 0 && raw[0] == (byte)address;
        }

        public override byte[] GetAddress(int address) => new byte[] { (byte)address };

        public override bool CheckSum(ref byte[] buffer)
        {
            var raw = Unstuff(GetInfoBetweenStartAndStopBytes(buffer));
            // Three bytes is the least that can hold data and the 2-byte CRC. Running the CRC over
            // the data and its CRC together gives zero for an intact frame.
            if (raw.Length < 3)
                return false;
            var crc = GetSum(ref raw, 0, raw.Length);
            return crc[0] == 0 && crc[1] == 0;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            // The CRC runs high bit first. For example, the ASCII bytes of "123456789" give
            // 0x31C3, returned as 0x31, 0xC3.
            ushort crc = 0;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)(buffer[i] << 8);
                for (int j = 0; j < 8; j++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return new byte[] { (byte)(crc >> 8), (byte)crc };
        }

        public override bool CheckData(ref byte[] buffer) => buffer.Length > 0;

        /// <summary>
        /// Ответ - от 0x40 до 0x0D, либо одиночное подтверждение 0x06
        /// </summary>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var info = new ResponseStreamInfo();
            byte[] buffer = stream.GetBuffer();
            int length = (int)stream.Length;
            // The acknowledge byte is recognised only as the very first byte of the stream.
            if (length > 0 && buffer[0] == Ack)
            {
                info.ReviewedBytes = 1;
                info.ResponseLink = new ResponseLink(0, 1);
                return info;
            }
            int start = Array.IndexOf(buffer, StartResponse, 0, length);
            if (start < 0)
            {
                info.ReviewedBytes = length;
                return info;
            }
            // The stop search starts at the start byte, which is 0x40 and never matches, so any
            // stop found lies after it. With no stop yet, no link is set.
            int stop = Array.IndexOf(buffer, Stop, start, length - start);
            if (stop > start)
            {
                info.ReviewedBytes = stop + 1;
                info.ResponseLink = new ResponseLink(start, stop + 1 - start);
            }
            return info;
        }

        /// <summary>
        /// Кадр запроса: 0x80, данные с заменой служебных байт, 0x0D
        /// </summary>
        public static byte[] Stuff(byte[] data)
        {
            var result = new List<byte> { StartRequest };
            foreach (byte b in data)
            {
                // For example, a data byte 0x0D is sent as 0x1B, 0xF2. Bytes that are not in
                // Escaped pass through unchanged.
                if (Escaped.Contains(b))
                {
                    result.Add(Escape);
                    result.Add((byte)(b ^ 0xFF));
                }
                else
                    result.Add(b);
            }
            result.Add(Stop);
            return result.ToArray();
        }

        public static byte[] Unstuff(byte[] data)
        {
            var result = new List<byte>();
            for (int i = 0; i < data.Length; i++)
                result.Add(data[i] == Escape && i + 1 < data.Length ? (byte)(data[++i] ^ 0xFF) : data[i]);
            return result.ToArray();
        }

        /// <summary>
        /// Байты между стартовым (0x40 или 0x80) и стоповым (0x0D) байтами
        /// </summary>
        public static byte[] GetInfoBetweenStartAndStopBytes(byte[] frame)
        {
            int start = Array.FindIndex(frame, b => b == StartResponse || b == StartRequest);
            if (start < 0)
                return new byte[0];
            // The stop search begins after the start byte. Without a stop, everything after the
            // start byte is returned.
            int stop = Array.IndexOf(frame, Stop, start + 1);
            if (stop < 0)
                stop = frame.Length;
            return frame.Skip(start + 1).Take(stop - start - 1).ToArray();
        }
    }
}
