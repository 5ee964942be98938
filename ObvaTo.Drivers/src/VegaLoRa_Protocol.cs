/*
 * Accepts replies without address or checksum tests: every check returns true, and GetAddress and
 * GetSum each return a one-byte zero array. FindResponse decides completeness from the stream size
 * and the first byte alone.
 */
namespace ObvaTo.Drivers
{
    using Data;
    using System.IO;
    using ObvaTo.Data;

    public class VegaLoRa_Protocol : Protocol
    {
        #region Методы

        /// <summary>
        /// Проверка адреса устройства
        /// </summary>
        /// <param name="buffer">Буфер с адресом</param>
        /// <param name="address">Адрес устройства, которым отвечает устройство</param>
        /// <returns>Адрес в ответе удовлетворяет</returns>
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // Returns true for every address, so no reply is rejected because of its device.
            return true;
        }

        /// <summary>
        /// Конвертирование адреса устройства в не параметрический вид.
        /// </summary>
        /// <param name="address">Адрес устройства</param>
        /// <returns>Не параметрический вид адреса устройства</returns>
        public override byte[] GetAddress(int address)
        {
            // The address argument is not read; every call returns a single zero byte.
            return new byte[1];
        }

        /// <summary>
        /// Проверка контрольной суммы
        /// </summary>
        /// <param name="buffer">Буфер с контрольной суммой</param>
        /// <returns>Контрольная сумма в буфере удовлетворяет</returns>
        public override bool CheckSum(ref byte[] buffer)
        {
            // No bytes are examined; the result is true for any buffer, including an empty one.
            return true;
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
            // Returns a one-byte zero array whatever buffer, offset and count are passed.
            return new byte[1];
        }

        /// <summary>
        /// Проверка данных
        /// </summary>
        /// <param name="buffer">Буфер с данными для проверки</param>
        /// <returns>Данные в буфере удовлетворяют</returns>
        public override bool CheckData(ref byte[] buffer)
        {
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
            ResponseStreamInfo info = new ResponseStreamInfo();

            // A reply needs at least 5 buffered bytes. The GetBuffer array may be longer than
            // Length, but only index 0 is read.
            if (stream.Length >= 5)
            {
                byte[] buffer = stream.GetBuffer();

                // A first byte of 0x00, 0x01 or 0x02 makes the whole stream, from offset 0, one
                // response as soon as 5 bytes are in. Any other first byte leaves the info empty
                // on every call, however much more data arrives.
                if ((buffer[0] == 0x00) || (buffer[0] == 0x01) || (buffer[0] == 0x02))
                {
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }



            return info;
        }
        #endregion
    }
}
