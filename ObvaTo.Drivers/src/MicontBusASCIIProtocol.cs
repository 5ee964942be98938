using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class MicontBusASCIIProtocol : ModBusAsciiProtocol, IProtocolMerge
    {
        #region Аддресс

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // The frame is decoded from ASCII first, so the address is compared against PDU byte
            // 0.
            byte[] framePDU = MicontBusASCIIFrameToBytes(buffer);
            return framePDU != null && framePDU[0] == address;
        }

        #endregion Аддресс

        #region Контрольные суммы

        public override bool CheckSum(ref byte[] buffer)
        {
            byte[] framePDU = MicontBusASCIIFrameToBytes(buffer);
            if (framePDU != null)
            {
                // The checksum covers every PDU byte but the last, which holds the one-byte
                // checksum.
                byte[] crc = GetSum(ref framePDU, 0, framePDU.Length - 1);
                return crc.Length == 1 && crc[0] == framePDU[framePDU.Length - 1];
            }
            return false;
        }

        #endregion Контрольные суммы

        #region Ответы

        protected override ErrorEnum OnCheckResponse(ref EquipRequest equipRequest)
        {
            byte[] framePDULeft = MicontBusASCIIFrameToBytes(equipRequest.RequestData); // основной (запрос)
            byte[] framePDURight = MicontBusASCIIFrameToBytes(equipRequest.ResponseData);

            // The function codes are compared only when the request PDU has at least 5 bytes and
            // the response PDU at least 5; otherwise the base check runs.
            if (framePDULeft != null && framePDULeft.Length >= 5 && framePDURight != null && framePDURight.Length > 4)
            {
                // Only the low nibble of the response function byte is compared, because the high
                // nibble carries the reply flags.
                return framePDULeft[1] == (framePDURight[1] & 0x0F) ? ErrorEnum.Ok : ErrorEnum.InvalidResponseFunctionCode; // проверка номера функции в пакете запроса с номером функции в пакете ответа
            }

            return base.OnCheckResponse(ref equipRequest);
        }

        /// <summary>
        /// Поиск ответа на запрос в потоке stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="equipRequest"></param>
        /// <returns></returns>
        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();

            // Запрос состоит минимум из 5 байт
            if (stream.Length >= 5 )
            {
                byte[] receiveBuffer = stream.GetBuffer();
                if (receiveBuffer[0] == 0x3a) // за начало пакета берется двоеточие
                {
                    // FirstOrDefault on the found positions gives the first CR LF; if no CR LF is
                    // found, the result is null and the method returns.
                    int? indexEOF = Protocol.PatternAt(receiveBuffer, new byte[] { 0x0D, 0x0A }).FirstOrDefault();
                    if (!indexEOF.HasValue) return info;
                    // The frame ends after CR LF, so the stream must hold indexEOF + 2 bytes.
                    if (stream.Length < indexEOF.Value + 2) return info;
                    if (!IsMicontBusASCII(receiveBuffer, indexEOF.Value + 2)) return info;

                    byte[] framePDU = MicontBusASCIIFrameToBytes(receiveBuffer, indexEOF.Value + 2);
                    if (framePDU == null) return info;

                    int length = 0;

                    // A high nibble above 1 marks a short 5-byte reply; EquipTypeCode has only the
                    // default branch for now.
                    if (framePDU[1] >> 4 > 1)
                    {
                        switch (equipRequest.Equip.EquipDef.EquipTypeCode)
                        {
                            default:
                                length = 5;
                                break;
                        }
                    }
                    else
                    {
                        int function = framePDU[1] & 0x0F;
                        if (function == 0x01)
                        {
                            length = 9;
                        }
                        else
                        {
                            // For functions 2 and 3 the byte count is read from PDU bytes 4..5 in
                            // little-endian order; for example count 8 with function 3 gives 19.
                            byte[] countBytes = new byte[2];
                            Array.Copy(framePDU, 4, countBytes, 0, 2);
                            int count = BitConverter.ToUInt16(countBytes, 0);
                            switch (function)
                            {
                                case 0x02:
                                    length = count + 7;
                                    break;
                                case 0x03:
                                    length = count + 11;
                                    break;
                                case 0x04:
                                    length = 7;
                                    break;
                                case 0x05:
                                    length = 11;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // An unknown function leaves length at 0, so any frame with a valid checksum
                    // is accepted.
                    if (framePDU.Length >= length)
                    {
                        // Only the frame up to CR LF is claimed, so bytes after it stay in the
                        // stream.
                        info.ReviewedBytes = indexEOF.Value + 2;
                        info.ResponseLink = new ResponseLink(0, indexEOF.Value + 2);
                    }
                }
            }

            return info;
        }

        #endregion Ответы

        #region Фрейм

        /// <summary>
        /// Собирает фрейм ASCII из PDU
        /// </summary>
        /// <param name="buffer">The framePDU.</param>
        /// <returns></returns>
        public static byte[] BytesToMiconBusASCIIFrame(byte[] buffer)
        {
            // Each PDU byte becomes two characters, plus ':' and CR LF; for example a 4-byte PDU
            // gives an 11-byte frame.
            byte[] framePDU = new byte[buffer.Length * 2 + 3];
            List<byte> encodedBytes = new List<byte>();

            // Первый символ пакета  ":"
            framePDU[0] = 0x3a;

            // Данные
            foreach (byte b in buffer)
            {
                MicontBusASCIIProtocol.AddEncodedByte(encodedBytes, b);
            }
            System.Array.Copy(encodedBytes.ToArray(), 0, framePDU, 1, encodedBytes.Count);

            // Последние 2 символа пакета. 0x0D - возврат каретки, 0x0A - перевод строки
            framePDU[encodedBytes.Count + 1] = 0x0D;
            framePDU[encodedBytes.Count + 2] = 0x0A;

            return framePDU;
        }

        /// <summary>
        /// Добавить зашиврофанный байт
        /// </summary>
        /// <param name="bytes">закодированный byte[]</param>
        /// <param name="sourceNum">байт, который надо закодировать</param>
        public static void AddEncodedByte(List<byte> bytes, byte sourceNum)
        {
            byte num = sourceNum;
            int hi = num >> 4;
            int low = num & 0x0F;
            // The high nibble goes to 0x50|hi and the low nibble to 0x40|lo; for example 0x3A
            // gives 0x53 0x4A, not ordinary hex digits.
            int byteHigh = hi | 0x50;
            int byteLow = low | 0x40;

            bytes.Add((byte)byteHigh);
            bytes.Add((byte)byteLow);
        }

        /// <summary>
        /// Извлекает PDU из фрейма ASCII
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        public static byte[] MicontBusASCIIFrameToBytes(byte[] frame)
        {
            return MicontBusASCIIFrameToBytes(frame, frame.Length);
        }

        /// <summary>
        /// Извлекает PDU из фрейма
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="lenght"></param>
        /// <returns></returns>
        public static byte[] MicontBusASCIIFrameToBytes(byte[] frame, int lenght)
        {
            // Мы удаляем ":", 0x0D и 0x0A (т.е. байты, которые обозначают начало и конец пакета) и отправляем в PDU
            byte[] framePDU = new byte[lenght - 3];
            // Expects at least 3 bytes, so shorter input throws; an odd body length gives null.
            System.Array.Copy(frame, 1, framePDU, 0, lenght - 3);
            if (framePDU.Length % 2 != 0) return null;

            // Раскодируем PDU
            List<byte> decodedBytes = new List<byte>();
            for (int index = 0; index < framePDU.Length; index = index + 2)
            {
                MicontBusASCIIProtocol.GetEncodedByte(decodedBytes, framePDU[index], framePDU[index + 1]);
            }
            byte[] bytes = new byte[framePDU.Length / 2];
            System.Array.Copy(decodedBytes.ToArray(), 0, bytes, 0, decodedBytes.Count);

            return bytes;
        }

        /// <summary>
        /// Получить дешофрованный байт
        /// </summary>
        /// <param name="bytes">раскодированные байты</param>
        /// <param name="hi">старший байт</param>
        /// <param name="lo">младший байт</param>
        public static void GetEncodedByte(List<byte> bytes, byte hi, byte lo)
        {
            // Only the low nibble of each character is used, so the 0x50/0x40 marks from encoding
            // are dropped.
            int byteHigh = hi & 0x0F;
            int lowHigh = lo & 0x0F;
            int high = byteHigh << 4;

            bytes.Add((byte)(lowHigh | high));
        }

        /// <summary>
        /// Является ли массив корректным фреймом MicontBus ASCII
        /// </summary>
        /// <param name="frame">Тестируемая структура фрейм ASCII массива</param>
        /// <param name="lenght">длина тестируемого массива</param>
        /// <returns>true-если корректный</returns>
        public static bool IsMicontBusASCII(byte[] frame, int lenght)
        {
            // The frame is copied to its exact length so that CheckSum sees only this frame.
            byte[] buffer = new byte[lenght];
            System.Array.Copy(frame, 0, buffer, 0, lenght);
            return (buffer[0] == 0x3a && buffer[lenght - 2] == 0x0D && buffer[lenght - 1] == 0x0A && new MicontBusASCIIProtocol().CheckSum(ref buffer));
        }

        /// <summary>
        /// Является ли массив корректным фреймом MicontBus ASCII
        /// </summary>
        /// <param name="frame">Тестируемая структура фрейм ASCII массива</param>
        /// <returns>true-если корректный</returns>
        public static bool IsMicontBusASCII(byte[] frame)
        {
            return IsMicontBusASCII(frame, frame.Length);
        }

        #endregion Фрейм
    }
}
