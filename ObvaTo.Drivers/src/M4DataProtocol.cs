/*
 * Handles replies that start with SOH 0x10, carry the address at index 1 and a function code at
 * index 2, and end with END 0x16; leading 0xFF bytes may come first, and ClearBuffer strips them.
 * FindResponse picks an expected length from the function code, waits for END at that position,
 * and then calls CheckSum, so only a reply whose sums match is reported. CheckAddress, CheckSum
 * and CheckData all work on the ClearBuffer copy, so their indexes count from SOH. Each checksum
 * is the bitwise NOT of a byte sum.
 */
namespace ObvaTo.Drivers
{
    using System;
    using System.IO;
    using System.Linq;

    public class M4DataProtocol : Protocol
    {
        /// <summary>
        /// Константный байт начало запроса
        /// </summary>
        public const byte SOH = 0x10;

        /// <summary>
        /// Код функции для ответа в старом формате
        /// </summary>
        public const byte FRM = 0x90;

        /// <summary>
        /// Адрес настройщика
        /// </summary>
        public const byte ATR = 0x00;

        /// <summary>
        /// Конец строки
        /// </summary>
        public const byte END = 0x16;

        /// <summary>
        /// Код функции инициализации
        /// </summary>
        public const byte InitFunction = (byte)'?';

        /// <summary>
        /// Код функции чтения flash-памяти
        /// </summary>
        public const byte ReadFlashFunction = (byte)'E';

        /// <summary>
        /// Код функции чтения RAM-памяти
        /// </summary>
        public const byte ReadRAMFunction = (byte)'R';

        /// <summary>
        /// Код функции завершения с ошибкой
        /// </summary>
        public const byte ErrorFunction = (byte)'!';

        /// <summary>
        /// Код функции чтения почасового архива
        /// </summary>
        public const byte ReadHourArrayFunction = (byte)'H';

        /// <summary>
        /// Код функции чтения посуточного архива
        /// </summary>
        public const byte ReadDayArrayFunction = (byte)'Y';

        /// <summary>
        /// Код функции чтения помесячного архива
        /// </summary>
        public const byte ReadMounthArrayFunction = (byte)'M';

        /// <summary>
        /// Код функции чтения подекадного архива
        /// </summary>
        public const byte ReadDecadeArrayFunction = (byte)'A';

        /// <summary>
        /// Код функции записи в память
        /// </summary>
        public const byte WriteFunction = (byte)'D';

        #region Методы

        /// <summary>
        /// Проверка адреса устройства
        /// </summary>
        /// <param name="buffer">Буфер с адресом</param>
        /// <param name="address">Адрес устройства, которым отвечает устройство</param>
        /// <returns>Адрес в ответе удовлетворяет</returns>
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // Leading 0xFF bytes are dropped first, so index 1 is the byte right after SOH, and it
            // must equal the address exactly.
            byte[] response = ClearBuffer(buffer);

            if (response[1] != address)
                return false;
            return true;
        }

        /// <summary>
        /// Конвертирование адреса устройства в не параметрический вид.
        /// </summary>
        /// <param name="address">Адрес устройства</param>
        /// <returns>Не параметрический вид адреса устройства</returns>
        public override byte[] GetAddress(int address)
        {
            // The cast keeps only the low byte of the address, so 256 and 0 encode the same.
            return new byte[] { (byte)address };
        }

        /// <summary>
        /// Проверка контрольной суммы
        /// </summary>
        /// <param name="buffer">Буфер с контрольной суммой</param>
        /// <returns>Контрольная сумма в буфере удовлетворяет</returns>
        public override bool CheckSum(ref byte[] buffer)
        {
            byte[] response = ClearBuffer(buffer);

            // Lengths 146 and 138 (128 data bytes plus 8 + 8 + 2 or 8 + 2) are frames with two
            // sums. The first sum covers the 70 bytes from index 1 and is stored at index 71. The
            // second covers index 74 through Length-3 and is stored at Length-2; for 146 bytes
            // that is indexes 74 to 143, checked against index 144.
            if ((response.Length == 128 + 8 + 8 + 2)||(response.Length == 128 + 8 + 2))
            {
                bool ch1 = GetSum(ref response, 1, 70)[0] == response[70 + 1];
                bool ch2 = GetSum(ref response, 70 + 2 + 2, response.Length - 70 - 3 - 3)[0] == response[response.Length - 2];

                return ch1 && ch2;
            }
            else
            {
                // In a single-sum frame, everything between SOH and the sum (bytes 1 through
                // Length-3) must match the sum at Length-2, with END last.
                return GetSum(ref response, 1, response.Length - 3)[0] == response[response.Length - 2];
            }
        }

        /// <summary>
        /// Подсчет контрольной суммы
        /// </summary>
        /// <param name="buffer">Буфер данных для подсчета контрольной суммы</param>
        /// <param name="offset">Смещение в буфере</param>
        /// <param name="count">Количество байт для подсчета от смещения</param>
        /// <returns>Контрольная сумма в буфере данных</returns>
        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += buffer[offset + i];
            }
            // The byte sum wraps modulo 256 and is then inverted. For data 0x01 0x02 the sum is
            // 0x03 and the result is 0xFC.
            return new byte[] { (byte)~sum };
        }

        /// <summary>
        /// Проверка данных
        /// </summary>
        /// <param name="buffer">Буфер с данными для проверки</param>
        /// <returns>Данные в буфере удовлетворяют</returns>
        public override bool CheckData(ref byte[] buffer)
        {
            byte[] response = ClearBuffer(buffer);

            // Only a frame whose function code is '!' followed by 0x00 is rejected; frames shorter
            // than 4 bytes always pass.
            if ((response.Length >= 4) && (response[2] == ErrorFunction) && (response[3] == 0x00))
                return false;
            return true;
        }

        /// <summary>
        /// Поиск ответа по данным количеству байт
        /// </summary>
        /// <param name="stream">Поток байт</param>
        /// <param name="equipRequest">Запрос к оборудованию</param>
        /// <returns>Описание ответа</returns>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            int len = 0;
            ResponseStreamInfo info = new ResponseStreamInfo();
            byte[] buffer = stream.GetBuffer();

            // IndexOf scans the whole internal array from GetBuffer and takes the first 0x10. Any
            // bytes before that point, such as a 0xFF preamble, shift every expected length below
            // by idxSOH.
            int idxSOH = Array.IndexOf(buffer, SOH);

            if (idxSOH != -1)
            {
                if (buffer[idxSOH] == SOH)
                {
                    byte func = buffer[idxSOH + 2];
                    switch (func)
                    {
                        case InitFunction: len = 8 + idxSOH; break;
                        case ReadFlashFunction: len = 69 + idxSOH; break;
                        // Zero means no fixed length: the reply is taken when the last buffered
                        // byte is END.
                        case ReadRAMFunction: len = 0; break;
                        case ErrorFunction: len = 6 + idxSOH; break;
                        case WriteFunction: len = 5 + idxSOH; break;
                        // Archive replies come in three sizes. 37 is expected first, 69 once more
                        // than 37 bytes are buffered, and 73 once more than 69. With idxSOH 0 and
                        // 50 bytes buffered, len becomes 69 and the reply waits for more data.
                        case ReadHourArrayFunction: len = 37 + idxSOH; if (stream.Length > len) len = 69 + idxSOH; if (stream.Length > len) len = 73 + idxSOH; break;
                        case ReadDayArrayFunction: len = 37 + idxSOH; if (stream.Length > len) len = 69 + idxSOH; if (stream.Length > len) len = 73 + idxSOH; break;
                        case ReadMounthArrayFunction: len = 37 + idxSOH; if (stream.Length > len) len = 69 + idxSOH; if (stream.Length > len) len = 73 + idxSOH; break;
                        case ReadDecadeArrayFunction: len = 37 + idxSOH; if (stream.Length > len) len = 69 + idxSOH; if (stream.Length > len) len = 73 + idxSOH; break;
                        default: len = 8 + idxSOH; break;
                    }
                }

                // The copy is trimmed to Length because the GetBuffer array can be longer than the
                // data, and CheckSum reads its sum relative to the end of the array.
                byte[] newBuffer = new byte[stream.Length];
                Array.Copy(buffer, newBuffer, stream.Length);
                byte[] clearBuffer = ClearBuffer(newBuffer);

                // END must sit at the expected last index, len - 1, before the checksum is tested.
                // If the sums match, the whole stream from offset 0 is reported.
                if (((len == 0) && (buffer[stream.Length - 1] == END)) || ((len != 0) && (stream.Length >= len) && (buffer[len - 1] == END)))
                {
                    if (CheckSum(ref clearBuffer))
                    {
                        info.ReviewedBytes = (int)stream.Length;
                        info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                    }
                }
            }

            return info;
        }
        #endregion

        public static byte[] ClearBuffer(byte[] buffer)
        {
            // Only leading 0xFF bytes are removed; a 0xFF that comes after any other byte stays.
            return buffer.SkipWhile(b => b == 0xFF).ToArray();
        }
    }
}
