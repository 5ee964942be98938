/*
 * Frames and checks packets that open and close with 0x7E. Inner 0x7E and 0x5D bytes are escaped
 * as 0x5D 0x5E and 0x5D 0x7D, a four-byte address follows the opening byte, and an XOR sum sits
 * just before the closing byte. FindResponse looks only for the two 0x7E markers; CheckAddress and
 * CheckSum then unstaff the frame and read the address and sum from the decoded bytes. Command
 * constants are int because codes from 0x200 up exceed one byte, while answer codes are byte. The
 * first command name begins with a Cyrillic С, so a search typed in Latin letters misses it.
 */
namespace ObvaTo.Drivers
{
    using Newtonsoft.Json;
    using System;
    using System.IO;
    using ObvaTo.Data;

    ///<summary>
    ///Протокол счетчиков «Маяк»
    ///</summary>
    public class MayakProtocol : Protocol
    {
        #region Константы

        #region Команды
        /// <summary>
        /// Установить пароль
        /// </summary>
        public const int СMD_SET_PSW = 0x10;

        /// <summary>
        /// Получить версию ПО
        /// </summary>
        public const int CMD_GET_VERSION = 0x11;

        /// <summary>
        /// Получить текущие дату/время
        /// </summary>
        public const int CMD_GET_DTS = 0x13;

        /// <summary>
        /// Установить текущие дату/время (софтовая переводка часов)
        /// </summary>
        public const int CMD_SET_DTS_SOFT = 0x14;

        /// <summary>
        /// Установить текущие дату/время (аппаратная переводка часов)
        /// </summary>
        public const int CMD_SET_DTS_HRD = 0x15;

        /// <summary>
        /// Получить размер расписания выходного реле
        /// </summary>
        public const int CMD_GET_SIZE_STT = 0x16;

        /// <summary>
        /// Получить расписание выходного реле
        /// </summary>
        public const int CMD_GET_STT = 0x17;

        /// <summary>
        /// Получить размер расписания входного реле
        /// </summary>
        public const int CMD_GET_SIZE_WTT = 0x18;

        /// <summary>
        /// Получить расписание входного реле
        /// </summary>
        public const int CMD_GET_WTT = 0x19;

        /// <summary>
        /// Получить различные параметры
        /// </summary>
        public const int CMD_GET_MTT = 0x1A;

        /// <summary>
        /// Получить параметры SWITCH
        /// </summary>
        public const int CMD_GET_LWJ = 0x1B;

        /// <summary>
        /// Начать сеанс передачи расписания выходного реле
        /// </summary>
        public const int CMD_BGN_TRF = 0x1C;

        /// <summary>
        /// Завершить сеанс передачи расписания выходного реле
        /// </summary>
        public const int CMD_END_TRF = 0x1D;

        /// <summary>
        /// Записать расписание выходного реле
        /// </summary>
        public const int CMD_WRITE_STT = 0x1E;

        /// <summary>
        /// Записать расписание входного реле
        /// </summary>
        public const int CMD_WRITE_WTT = 0x1F;

        /// <summary>
        /// Записать различные параметры
        /// </summary>
        public const int CMD_WRITE_MTT = 0x20;

        /// <summary>
        /// Записать параметры SWITCH
        /// </summary>
        public const int CMD_WRITE_LWJ = 0x21;

        /// <summary>
        /// Произвести коммерческое чтение регистров dlt
        /// </summary>
        public const int CMD_READ_MR = 0x22;

        /// <summary>
        /// Архив
        /// </summary>
        public const int CMD_READ_ARCH = 0x23;

        /// <summary>
        /// Активная и реактивная мощности
        /// </summary>
        public const int CMD_READ_PPR = 0x24;

        /// <summary>
        /// Получить число записей в журнале событий
        /// </summary>
        public const int CMD_GET_NMB_RCRD_JRNL = 0x25;

        /// <summary>
        /// Получить запись из журнала событий
        /// </summary>
        public const int CMD_GET_RCRD_JRNL = 0x26;

        /// <summary>
        /// Установить текущий режим работы индикатора
        /// </summary>
        public const int CMD_SET_MODE_IND = 0x27;

        /// <summary>
        /// Получить текущий режим работы индикатора
        /// </summary>
        public const int CMD_GET_MODE_IND = 0x28;

        /// <summary>
        /// Получить программные параметры интерфейсов
        /// </summary>
        public const int CMD_GET_PRM_INTF = 0x29;

        /// <summary>
        /// Установить программные параметры интерфейсов
        /// </summary>
        public const int CMD_SET_PRM_INTF = 0x2A;

        /// <summary>
        /// Получить качество электроэнергии
        /// </summary>
        public const int CMD_GET_PQP = 0x2D;

        /// <summary>
        /// Установить режим выходного телеметрического сигнала
        /// </summary>
        public const int CMD_SET_MODE_IMP = 0x2E;

        /// <summary>
        /// Получить текущий режим выходного телеметрического сигнала
        /// </summary>
        public const int CMD_GET_MODE_IMP = 0x2F;

        /// <summary>
        /// Получить индекс расписания которое сейчас действует
        /// </summary>
        public const int CMD_GET_INDX_TRF = 0x31;

        /// <summary>
        /// Установить по одному на 4-ре тарифа
        /// </summary>
        public const int CMD_SET_1_TARIF = 0x32;

        /// <summary>
        /// Установить переключения на летнее время
        /// </summary>
        public const int CMD_SET_SWITCH_SUMMER = 0x33;

        /// <summary>
        /// Получить переключения на летнее время
        /// </summary>
        public const int CMD_GET_SWITCH_SUMMER = 0x34;

        /// <summary>
        /// Получить программыне параметры качества электроэнергии
        /// </summary>
        public const int CMD_GET_PRM_PQP = 0x36;

        /// <summary>
        /// Установить программные параметры качества электроэнергии
        /// </summary>
        public const int CMD_SET_PRM_PQP = 0x37;

        /// <summary>
        /// Начать сеанс считывания архивов и качества электроэнергии
        /// </summary>
        public const int CMD_READ_BGN_DTS_PPR = 0x40;

        /// <summary>
        /// Начать сеанс считывания архива с искомой даты
        /// </summary>
        public const int CMD_READ_BGN_DS_ARCH = 0x41;

        /// <summary>
        /// Управление доступом
        /// </summary>
        public const int CMD_MNG_ACS = 0x42;

        /// <summary>
        /// Произвести одно коммерческое чтение регистра dlt
        /// </summary>
        public const int CMD_INC_ACS = 0x43;

        /// <summary>
        /// Конфигурация GSM-модема
        /// </summary>
        public const int CMD_MODEM_CNFG = 0x44;

        /// <summary>
        /// Произвести аутентификацию прибора и абонента
        /// </summary>
        public const int CMD_AUTH_CRYPTO = 0x60;

        /// <summary>
        /// Получить содержимое буфера CiNN
        /// </summary>
        public const int CMD_GET_Ci = 0x61;

        /// <summary>
        /// Установить программные параметры кв. эл. энергии для фаз
        /// </summary>
        public const int CMD_SET_PQP = 0x70;

        /// <summary>
        /// Событие начала сеанса связи
        /// </summary>
        public const int CMD_SET_EVENT = 0x71;

        /// <summary>
        /// Установить данные обслуживаемого абонента
        /// </summary>
        public const int CMD_SET_DATA_TRMNL = 0x80;

        /// <summary>
        /// Установить данные об измеряемом параметре (объекте учёта)
        /// </summary>
        public const int CMD_SET_DATA_METR = 0x81;

        /// <summary>
        /// Режим присоединенного ППУ, данные для обработки
        /// </summary>
        public const int CMD_DATA_PIM = 0x82;

        /// <summary>
        /// Уведомление о тревоге
        /// </summary>
        public const int CMD_ALARM = 0x90;

        /// <summary>
        /// Установить тип счётчика
        /// </summary>
        public const int CMD_SET_TYPE = 0x200;

        /// <summary>
        /// Получить тип счётчика
        /// </summary>
        public const int CMD_GET_TYPE = 0x201;

        /// <summary>
        /// Управление реле
        /// </summary>
        public const int CMD_MNG_PWR = 0x202;

        /// <summary>
        /// Получить статус реле
        /// </summary>
        public const int CMD_GET_PWR = 0x203;

        /// <summary>
        /// Получить адрес счётчика
        /// </summary>
        public const int CMD_GET_ADDR = 0x250;

        #endregion

        #region Ответы
        /// <summary>
        /// Команда выполнена успешно
        /// </summary>
        public const byte ANSW_OK = 0x00;

        /// <summary>
        /// Неизвестная команда (не реализована)
        /// </summary>
        public const byte ANSW_UNK_CMD = 0x01;

        /// <summary>
        /// В запросе содержится недопустимое значение
        /// </summary>
        public const byte ANSW_ERR_PRM = 0x02;

        /// <summary>
        /// Архивная запись, журнальная запись не найдена
        /// </summary>
        public const byte ANSW_NOT_FND = 0x03;

        /// <summary>
        /// Задан неверный пароль
        /// </summary>
        public const byte ANSW_ERR_PSW = 0x04;

        /// <summary>
        /// Прочие ошибки
        /// </summary>
        public const byte ANSW_ERR_OTHER = 0x05;

        /// <summary>
        /// Истёк таймаут подключения
        /// </summary>
        public const byte ANSW_ERR_TIMEOUT = 0x06;

        /// <summary>
        /// CRC не совпадает
        /// </summary>
        public const byte ANSW_ERR_CRCT = 0x07;

        /// <summary>
        /// Неверная длина запроса
        /// </summary>
        public const byte ANSW_ERR_LEN = 0x08;

        /// <summary>
        /// Задано неверное DATA_SIZE - для PLC
        /// </summary>
        public const byte ANSW_ERR_PRM1 = 0x09;

        /// <summary>
        /// Требуется инициализация pin-кода SIM-карты
        /// </summary>
        public const byte ANSW_ERR_pin_INIT = 0x0a;

        /// <summary>
        /// Запрещено выполнение
        /// </summary>
        public const byte ANSW_PROHIBITED = 0x0b;

        /// <summary>
        /// Требуется перезагрузка сч.
        /// </summary>
        public const byte ANSW_METR_RELOAD = 0x0c;

        /// <summary>
        /// Истёк таймаут ожидания выполнения предыдущей команды
        /// </summary>
        public const byte ANSW_METER_WAIT_TIMEOUT = 0x0d;

        /// <summary>
        /// Обработка данных не завершена
        /// </summary>
        public const byte ANSW_METER_BUSY = 0x0e;

        /// <summary>
        /// Ошибка модема
        /// </summary>
        public const byte ANSW_ERR_MODEM = 0x0f;

        /// <summary>
        /// Информация об обращении к счётчику
        /// </summary>
        public const byte ANSW_INF = 0x10;
        #endregion

        #endregion

        /// <summary>
        /// Sets the Before and After values that Protocol exposes through StuffRequest and
        /// StuffResponse to 0x01 and 0x02, with identical settings for requests and responses.
        /// </summary>
        public MayakProtocol()
        {
            // Request and response settings are kept identical here.
            this.StuffRequest.Before = 0x01;
            this.StuffRequest.After = 0x02;

            this.StuffResponse.Before = 0x01;
            this.StuffResponse.After = 0x02;
        }

        #region Методы

        /// <summary>
        /// Проверка адреса устройства
        /// </summary>
        /// <param name="buffer">Буфер с адресом</param>
        /// <param name="address">Адрес устройства, которым отвечает устройство</param>
        /// <returns>Адрес в ответе удовлетворяет</returns>
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // The length check runs on the raw, still escaped buffer, so frames under 10 bytes are
            // rejected before any index is read.
            if (buffer.Length < 10)
                return false;

            // Unstaffing comes first, so an escaped address byte such as 0x5D 0x7D is read as the
            // single byte 0x5D.
            byte[] unstaffResponse = unstaff(buffer);

            byte[] addr = new byte[4];
            Array.Copy(unstaffResponse, 1, addr, 0, 4);

            // Bytes 1 to 4 of the decoded frame pass through ModBusRTUProtocol.SwapByte before
            // BitConverter.ToInt32; GetAddress makes the same call after BitConverter.GetBytes.
            // The resulting int must equal address exactly.
            int resultAddr = BitConverter.ToInt32(ModBusRTUProtocol.SwapByte(addr), 0);

            return (resultAddr == address);
        }

        /// <summary>
        /// Конвертирование адреса устройства в не параметрический вид.
        /// </summary>
        /// <param name="address">Адрес устройства</param>
        /// <returns>Не параметрический вид адреса устройства</returns>
        public override byte[] GetAddress(int address)
        {
            // BitConverter.GetBytes yields four bytes in the machine's byte order, which SwapByte
            // then rearranges; CheckAddress reads incoming addresses through the same call.
            return ModBusRTUProtocol.SwapByte(BitConverter.GetBytes(address));
        }

        /// <summary>
        /// Проверка контрольной суммы
        /// </summary>
        /// <param name="buffer">Буфер с контрольной суммой</param>
        /// <returns>Контрольная сумма в буфере удовлетворяет</returns>
        public override bool CheckSum(ref byte[] buffer)
        {
            // The same 10-byte minimum as CheckAddress applies, taken on the escaped buffer.
            if (buffer.Length < 10)
                return false;

            byte[] unstaffResponse = unstaff(buffer);

            // GetSum chooses its own range, so the whole decoded frame is passed. Example: decoded
            // 7E 01 02 03 04 05 06 07 08 08 7E XORs bytes 01 to 08 into 0x08, which matches the
            // byte at Length-2, so the check passes.
            return (GetSum(ref unstaffResponse, 0, unstaffResponse.Length)[0] == unstaffResponse[unstaffResponse.Length - 2]);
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
            // The XOR always runs from index 1 to Length-3, skipping the opening byte, the sum and
            // the closing byte; offset and count are not read. A buffer of 3 bytes or fewer gives
            // 0.
            for (int i = 1; i < (buffer.Length - 2); i++)
            {
                sum ^= buffer[i];
            }
            return new byte[] { sum };
        }

        /// <summary>
        /// Проверка данных
        /// </summary>
        /// <param name="buffer">Буфер с данными для проверки</param>
        /// <returns>Данные в буфере удовлетворяют</returns>
        public override bool CheckData(ref byte[] buffer)
        {
            // Every frame passes; answer codes such as ANSW_ERR_PSW are not inspected here.
            return true;
        }

        /// <summary>
        /// Разэкранизирование приёмного буфера.
        /// </summary>
        /// <param name="buffer">Буфер данных</param>
        /// <returns>Декодированный буфер данных</returns>
        public static byte[] unstaff(byte[] buffer)
        {
            // Decoding never makes the data longer, so an array the size of the input is enough;
            // it is trimmed to j at the end.
            byte[] res = new byte[buffer.Length];
            int j = 0;

            // Первый байт коммуникационного пакета никогда не кодируется. 
            res[j++] = buffer[0];
            // Bytes 0 and Length-1 are the framing bytes and are copied outside the loop; only
            // indexes 1 to Length-2 are decoded.
            for (int i = 1; i < (buffer.Length - 1); i++)
            {
                // В призвольном байте по адресу obuf_idx: 
                if (buffer[i] == 0x5D)
                {
                    // Если 0x5D, то следующий байт нужно прочитать, раскодировать и записать; 
                    i++;
                    // Разкодировка байта
                    if (buffer[i] == 0x5E)
                    {
                        // 0x5D 0x5E decodes to 0x7E; for example, 7E 01 5D 5E 02 7E becomes 7E 01
                        // 7E 02 7E.
                        res[j++] = 0x7E;
                    }
                    else if (buffer[i] == 0x7D)
                    {
                        // 0x5D 0x7D decodes to 0x5D. After either pair, i sits on the pair's
                        // second byte, so the loop's increment moves past it.
                        res[j++] = 0x5D;
                    }
                }
                else
                {
                    // В противном случае только записываем 
                    res[j++] = buffer[i];
                }
            }
            // Последний байт коммуникационного пакета тоже никогда не кодируется. 
            res[j++] = buffer[buffer.Length - 1];

            // j counts the bytes written, so the resize drops the unused tail that each two-byte
            // escape leaves behind.
            Array.Resize(ref res, j);
            return res;
        }

        /// <summary>
        /// Экранизирование буфера для передачи.
        /// </summary>
        /// <param name="buffer">Буфер данных</param>
        /// <returns>Закодированный буфер данных</returns>
        public static byte[] staff(byte[] buffer)
        {
            // Each inner byte becomes at most two bytes and the ends stay single, so twice the
            // input length always fits.
            byte[] res = new byte[buffer.Length * 2];
            int j = 0;

            // Первый байт коммуникационного пакета никогда не кодируется. 
            res[j++] = buffer[0];
            // As in unstaff, only bytes 1 to Length-2 are encoded; the opening and closing bytes
            // go out as given, so the 0x7E markers stay unescaped.
            for (int i = 1; i < (buffer.Length - 1); i++)
            {
                // В призвольном байте по адресу obuf_idx: 
                if (buffer[i] == 0x7E)
                {
                    // если 0x7E, то записываем пару байт 0x5D и 0x5E
                    res[j++] = 0x5D;
                    // An inner 0x7E is sent as 0x5D 0x5E, so a receiver sees 0x7E only at the ends
                    // of a packet.
                    res[j++] = 0x5E;
                }
                else if (buffer[i] == 0x5D)
                {
                    // если 0x5D, то записываем пару байт 0x5D и 0x7D
                    res[j++] = 0x5D;
                    // 0x5D itself is escaped as 0x5D 0x7D, or unstaff would take it as the start
                    // of an escape pair. Example: 7E 01 7E 5D 02 7E is sent as 7E 01 5D 5E 5D 7D
                    // 02 7E.
                    res[j++] = 0x7D;
                }
                else
                {
                    // В противном случае только записываем 
                    res[j++] = buffer[i];
                }
            }
            // Последний байт коммуникационного пакета тоже никогда не кодируется. 
            res[j++] = buffer[buffer.Length - 1];

            // Trimmed to the bytes actually written; unstaff turns this result back into the
            // input.
            Array.Resize(ref res, j);
            return res;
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

            // With 2 bytes or fewer the method returns at once; the 9-byte minimum below is the
            // real threshold.
            if (stream.Length > 2)
            {
                // GetBuffer exposes the stream's internal array, which may be longer than Length,
                // so the last received byte is read at Length - 1, not at the end of the array.
                byte[] buffer = stream.GetBuffer();

                int len = 9;

                
                // A reply is taken once it starts and ends with 0x7E and holds at least 9 bytes.
                // Because staff escapes every inner 0x7E, a trailing 0x7E in a frame encoded that
                // way can only be the closing marker, so no length field is needed.
                if ((buffer[0] == 0x7E) && (buffer[stream.Length - 1] == 0x7E) && (stream.Length >= len))
                {
                    // ReviewedBytes covers everything buffered, and the link spans the whole
                    // stream from offset 0.
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }

            return info;
        }
        #endregion
    }


}
