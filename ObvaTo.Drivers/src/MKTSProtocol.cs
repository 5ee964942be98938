/*
 * Frames and checks messages of the MKTS protocol. Requests get a 4-byte address in BitConverter
 * order and a trailer of the byte sum and ETX. Responses are accepted when the address matches,
 * STX follows the address, and the last two bytes are the sum and ETX. FindResponse locates the
 * end of a frame in the receive stream by keeping a running sum and stopping at the first byte
 * pair equal to that sum followed by ETX.
 */
using System;
using System.IO;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол МКТС: адрес 4 байта (младший первым), STX, команда, данные, сумма байт (младший байт суммы), ETX.
    /// </summary>
    public class MKTSProtocol : Protocol
    {
        private const byte STX = 0x02, ETX = 0x03;

        public MKTSProtocol() : base()
        {
            // The values 4 and 2 match the frame layout: four address bytes come before the body,
            // and the sum byte and ETX come after it.
            StuffRequest.Before = 4;
            StuffRequest.After = 2;
            StuffResponse.Before = 4;
            StuffResponse.After = 2;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // The address is read in the same BitConverter byte order that GetAddress writes, and
            // frames shorter than 4 bytes never match.
            return buffer.Length >= 4 && BitConverter.ToInt32(buffer, 0) == address;
        }

        public override byte[] GetAddress(int address) => BitConverter.GetBytes(address);

        public override bool CheckSum(ref byte[] buffer)
        {
            if (buffer.Length < 7 || buffer[buffer.Length - 1] != ETX)
                return false;
            // Seven bytes is the shortest frame checked here: 4 address bytes, STX, command, sum
            // and ETX are 8, so a frame with an empty body still passes. The sum covers every byte
            // before the sum byte, the address included.
            return GetSum(ref buffer, 0, buffer.Length - 2)[0] == buffer[buffer.Length - 2];
        }

        /// <summary>
        /// Сумма байт по модулю 256 и завершающий ETX
        /// </summary>
        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte sum = 0;
            // The byte sum wraps modulo 256: bytes 0xF0 and 0x20 sum to 0x10.
            for (int i = offset; i < offset + count; i++)
                sum += buffer[i];
            return new byte[] { sum, ETX };
        }

        /// <summary>
        /// Byte 4 is the first byte after the address and must be STX.
        /// </summary>
        public override bool CheckData(ref byte[] buffer) => buffer.Length > 6 && buffer[4] == STX;

        /// <summary>
        /// Кадр заканчивается ETX, перед которым стоит верная сумма всех предыдущих байт
        /// </summary>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var info = new ResponseStreamInfo();
            byte[] buffer = stream.GetBuffer();
            byte sum = 0;
            // sum always holds buffer[0..i], so a match means buffer[i+1] is the sum of all
            // earlier bytes and buffer[i+2] is ETX.
            for (int i = 0; i + 2 < stream.Length; i++)
            {
                sum += buffer[i];
                // Requiring i >= 5 skips matches inside the address, STX and command bytes.
                if (i >= 5 && i + 2 < stream.Length && buffer[i + 1] == sum && buffer[i + 2] == ETX)
                {
                    // The frame runs from offset 0 through the ETX, so it is i + 3 bytes long. If
                    // no match is found, info is returned with its defaults.
                    info.ReviewedBytes = i + 3;
                    info.ResponseLink = new ResponseLink(0, i + 3);
                    break;
                }
            }
            return info;
        }
    }
}
