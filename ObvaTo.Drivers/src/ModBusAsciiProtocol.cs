/*
 * Frames and unframes ModBus ASCII messages. BytesToModBusAsciiFrame writes ':', then each byte as
 * two uppercase hex digits, then CR LF. ModbusAsciiFrameToBytes reverses that and returns null for
 * anything it cannot parse. The address and checksum checks always decode the frame first and work
 * on the binary bytes, whose last byte is the LRC. Merging and splitting reuse ModBusMerge, which
 * handles only binary frames: the decoder is passed in and AddSumAndFrame is passed out, so every
 * merged or split frame is re-encoded with a fresh LRC. FindResponse cuts one frame, from ':' to
 * the first CR LF, out of the incoming stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол ModBus ASCII: ':' , байты кадра шестнадцатеричными символами, LRC, CR LF
    /// </summary>
    public class ModBusAsciiProtocol : Protocol, IProtocolMerge
    {
        public ModBusAsciiProtocol() : base()
        {
            StuffRequest.Before = 1;
            StuffRequest.After = 1;
            StuffResponse.Before = 1;
            StuffResponse.After = 1;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // The address is checked on the decoded bytes. A frame that does not start with ':',
            // has an odd number of hex digits or contains a bad digit gives null, and so false,
            // instead of throwing.
            byte[] raw = ModbusAsciiFrameToBytes(buffer);
            return raw != null && raw.Length > 0 && raw[0] == address;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[] { (byte)address };
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            // The LRC is the last decoded byte and covers every byte before it. For example, 0x01
            // and 0x03 sum to 4, whose two's complement 0xFC must follow them. Fewer than 2
            // decoded bytes cannot hold both data and an LRC.
            byte[] raw = ModbusAsciiFrameToBytes(buffer);
            if (raw == null || raw.Length < 2)
                return false;
            return GetSum(ref raw, 0, raw.Length - 1)[0] == raw[raw.Length - 1];
        }

        /// <summary>
        /// LRC: дополнение до двух суммы байт
        /// </summary>
        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte sum = 0;
            // The sum is kept in a byte, so it wraps at 256. For example, 0xF0 + 0x20 leaves 0x10,
            // and the LRC returned is then 0xF0.
            for (int i = offset; i < offset + count; i++)
                sum += buffer[i];
            return new byte[] { (byte)-sum };
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return buffer.Length > 0;
        }

        /// <summary>
        /// Ответ - от ':' до CR LF включительно
        /// </summary>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();
            // GetBuffer exposes the stream's whole backing array, which can be longer than the
            // data written. Every search is therefore bounded by stream.Length.
            byte[] buffer = stream.GetBuffer();
            int length = (int)stream.Length;
            int start = Array.IndexOf(buffer, (byte)':', 0, length);
            if (start < 0)
            {
                // With no ':' in the data, every byte counts as reviewed and no frame is linked.
                info.ReviewedBytes = length;
                return info;
            }
            // The loop stops one byte short of the end, so buffer[i + 1] stays in range. If ':' is
            // found but no CR LF follows yet, info is returned as constructed, with no link.
            for (int i = start + 1; i + 1 < length; i++)
            {
                if (buffer[i] == 0x0D && buffer[i + 1] == 0x0A)
                {
                    info.ReviewedBytes = i + 2;
                    // The link starts at the ':' itself, while ReviewedBytes also covers any bytes
                    // in front of it. For example, "xx:0103FC\r\n" gives start 2, length 9 and
                    // ReviewedBytes 11.
                    info.ResponseLink = new ResponseLink(start, i + 2 - start);
                    break;
                }
            }
            return info;
        }

        public EquipRequest Merge(EquipTask baseEquipTask, List<EquipTask> allEquipTasks, EquipTypeInfo equipType) =>
            ModBusMerge.Merge(baseEquipTask, allEquipTasks, equipType, ModbusAsciiFrameToBytes, AddSumAndFrame);

        public List<Tuple<EquipTask, byte[]>> Separate(EquipRequest equipRequest, EquipTypeInfo equipType) =>
            ModBusMerge.Separate(equipRequest, ModbusAsciiFrameToBytes, AddSumAndFrame);

        private byte[] AddSumAndFrame(byte[] raw)
        {
            // One spare byte after the raw copy receives the LRC of the raw bytes. The whole array
            // is then hex-encoded.
            var frame = new byte[raw.Length + 1];
            Array.Copy(raw, frame, raw.Length);
            frame[raw.Length] = GetSum(ref frame, 0, raw.Length)[0];
            return BytesToModBusAsciiFrame(frame);
        }

        public static bool IsModBusAscii(byte[] frame)
        {
            return frame != null && frame.Length > 0 && frame[0] == (byte)':';
        }

        /// <summary>
        /// Кадр ASCII из байт кадра (LRC уже в последнем байте)
        /// </summary>
        public static byte[] BytesToModBusAsciiFrame(byte[] buffer)
        {
            var sb = new StringBuilder(":");
            // Each byte becomes two uppercase hex digits. For example, 0x01, 0x03, 0xFC gives
            // ":0103FC\r\n".
            foreach (byte b in buffer)
                sb.Append(b.ToString("X2"));
            sb.Append("\r\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        /// <summary>
        /// Байты кадра (вместе с LRC) из кадра ASCII; null, если кадр не разбирается
        /// </summary>
        public static byte[] ModbusAsciiFrameToBytes(byte[] frame)
        {
            if (!IsModBusAscii(frame))
                return null;
            // Every byte is masked to 7 bits before it is read as ASCII, so a set top bit is
            // ignored. The leading ':' is skipped, and trailing CR, LF and NUL bytes are trimmed.
            // For example, ":0103FC\r\n" leaves "0103FC", which decodes to 0x01, 0x03, 0xFC.
            string hex = Encoding.ASCII.GetString(frame.Select(b => (byte)(b & 0x7F)).ToArray(), 1, frame.Length - 1).TrimEnd('\r', '\n', '\0');
            // An odd digit count cannot form whole bytes and gives null. Any pair that TryParse
            // rejects as hex also gives null.
            if (hex.Length % 2 != 0)
                return null;
            var result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                if (!byte.TryParse(hex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out result[i]))
                    return null;
            }
            return result;
        }

        /// <summary>
        /// Замена LRC в конце кадра на CRC16 ModBus RTU
        /// </summary>
        public static byte[] RecalcCRC16(byte[] buffer)
        {
            // The result is one byte longer than the input. The trailing LRC is dropped, and the
            // two CRC bytes from Protocols.ModBusRTU.GetSum, computed over all the preceding
            // bytes, fill its position and the new last position.
            var result = new byte[buffer.Length + 1];
            Array.Copy(buffer, result, buffer.Length - 1);
            var crc = Protocols.ModBusRTU.GetSum(ref result, 0, buffer.Length - 1);
            Array.Copy(crc, 0, result, buffer.Length - 1, 2);
            return result;
        }
    }
}
