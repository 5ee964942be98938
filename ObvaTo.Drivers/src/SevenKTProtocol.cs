/*
 * Frames requests and replies of the 7KT device. The expected reply length comes from the command
 * byte of the request, one-byte acknowledgement replies are accepted as they are, and every longer
 * reply ends in a two-byte CRC. GetSum and AddCRCSevenKT share ValueCRCSevenKT as the running
 * register, which GetSum resets before each sum.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол 7КТ
    /// </summary>
    public class SevenKTProtocol : Protocol
    {
        public const byte SevenKTStart = 0xA5;
        public const byte SevenKTReadEEPROM = 0x10;
        public const byte SevenKTReadСurrents = 0x02;
        public const byte SevenKTWriteTime = 3;
        public const byte SevenKTWriteDate = 4;
        public const byte SevenKTSuccessReceivedMark = 6;
        public const byte SevenKTErrorReceivedMark = 7;
        /// <summary>
        /// Running CRC register; after each GetSum it holds the final value.
        /// </summary>
        public ushort ValueCRCSevenKT { get; protected set; } = 0x0001;

        public SevenKTProtocol()
            : base()
        {
            StuffRequest.Before = 0x42;
            StuffRequest.After = 2;
            StuffResponse.Before = 0;
            StuffResponse.After = 2;
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return true;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[] { (byte)address };
        }

        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();

            // Запрос состоит минимум из 2 байт пока мы не определили тип запроса
            if (stream.Length > 1)
            {
                var buffer = stream.GetBuffer();
                int length = 0;

                // The command byte at offset 2 of the request chooses the reply size; other
                // commands leave length at 0, so any stream of 2 or more bytes completes.
                switch (equipRequest.RequestData[2])
                {
                    case SevenKTProtocol.SevenKTReadEEPROM:
                        // E.g. RequestData[5] = 16 gives 16 + 4 = 20 bytes.
                        length = equipRequest.RequestData[5] + 2 + 2; // 2 - начало и длина запроса; 2 - CRC
                        break;
                    case SevenKTProtocol.SevenKTReadСurrents:
                        length = 66;
                        break;
                    default:
                        break;
                }

                if (stream.Length >= length)
                {
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }
            else // проверка запросов на запись времени и даты на подтверждения 
            {
                // Reached with at most one byte buffered; only the marks 6 and 7 complete such a
                // reply.
                var buffer = stream.GetBuffer();

                if (buffer[0] == SevenKTSuccessReceivedMark)  //выполнено
                {
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
                else if (buffer[0] == SevenKTErrorReceivedMark) //ошибка
                {
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }

            return info;
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            // проверка подтверждений операций
            if (buffer.Length == 1)
            {
                // A lone acknowledgement byte has no CRC and passes without one.
                if (buffer[0] == 0x06 || buffer[0] == 0x07) return true;
            }

            if (buffer.Length > 1)
            {
                int offset = 0;

                // The CRC covers every byte except the last two, which hold it low byte first.
                var crc = GetSum(ref buffer, offset, buffer.Length - offset - 2);
                return crc.Length == 2 && crc[0] == buffer[buffer.Length - 2] && crc[1] == buffer[buffer.Length - 1];
            }

            return false;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte[] framePDU = new byte[count];
            // Resetting first keeps each sum independent of the previous call.
            ValueCRCSevenKT = 0x0001;
            System.Array.Copy(buffer, offset, framePDU, 0, count);

            foreach (byte data in framePDU)
                AddCRCSevenKT(data);
            // Two zero bytes are shifted through after the data, as in an augmented CRC, so the
            // last data bits also pass through the polynomial.
            AddCRCSevenKT(0);
            AddCRCSevenKT(0);

            // Low byte first, the order CheckSum compares.
            return new byte[2] { (byte)(ValueCRCSevenKT & 0xFF), (byte)(ValueCRCSevenKT >> 8) };
        }

        private void AddCRCSevenKT(byte b)
        {
            // Shifts the byte in bit by bit, most significant first; whenever the bit leaving the
            // top of the register was set, the polynomial 0x1021 is XORed in.
            for (int i = 0; i < 8; ++i)
            {
                int val = ValueCRCSevenKT & 0x8000;
                // Shifting the ushort drops bit 15, so it is saved in val first.
                ValueCRCSevenKT <<= 1;
                if ((0x80 & b) != 0)
                {
                    ValueCRCSevenKT |= 0x0001;
                }
                b <<= 1;
                if (val != 0)
                {
                    ValueCRCSevenKT ^= 0x1021;
                }
            }
        }

        /// <summary>
        /// Static, so every instance shares the same array and its contents.
        /// </summary>
        public static byte[] StartSequence7KT = new byte[64];
    }
}
