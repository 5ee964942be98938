using System.Drawing;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Задание для асдв-запроса DIR=-127 (12 байт)
    /// </summary>
    public class AsdvJob
    {
        /// <summary>
        /// Размер задания в байтах
        /// </summary>
        public const int Size = 12;

        /// <summary>
        /// Количество повторов опроса при "Нет связи"
        /// </summary>
        public byte Retry;

        /// <summary>
        /// Тип данных для опроса
        /// </summary>
        public AsdvJobPollDataTypeEnum PollDataType;

        /// <summary>
        /// Время начала выборки списка КП из архива прибора
        /// </summary>
        public AsdvDateTime TimeStart;

        /// <summary>
        /// Время окончания выборки списка КП из архива прибора
        /// </summary>
        public AsdvDateTime TimeEnd;

        /// <summary>
        /// Младщий байт контрольной суммы CRC16 предыдущих 10 байт
        /// </summary>
        public byte Crc1;
        /// <summary>
        /// Старший байт командной контрольной суммы CRC16 предыдущих 10 байт
        /// </summary>
        public byte Crc2;

        /// <summary>
        /// Получить данные задания
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // Layout: retry count, poll data type, then four bytes each for start and end time
            // (hour, day, month, year), then two checksum bytes.
            byte[] retVal = new byte[AsdvJob.Size];
            retVal[0] = Retry;
            retVal[1] = (byte)PollDataType;
            retVal[2] = TimeStart.Hour;
            retVal[3] = TimeStart.Day;
            retVal[4] = TimeStart.Month;
            retVal[5] = TimeStart.Year;
            retVal[6] = TimeEnd.Hour;
            retVal[7] = TimeEnd.Day;
            retVal[8] = TimeEnd.Month;
            retVal[9] = TimeEnd.Year;

            // The checksum over bytes 0-9 goes into bytes 10-11, so it must follow all field
            // writes.
            byte[] sum = Protocols.SpData.GetSum(ref retVal, 0, 10);
            retVal[10] = sum[0];
            retVal[11] = sum[1];

            return retVal;
        }

        /// <summary>
        /// Преобразовать данные асдв-задания
        /// </summary>
        /// <param name="buffer">Данные асдв-задания</param>
        /// <returns></returns>
        public static AsdvJob Parse(byte[] buffer)
        {
            // Only an exact 12-byte buffer is accepted; anything else yields null.
            if (buffer.Length != AsdvJob.Size)
            {
                return null;
            }

            // A buffer whose bytes 10-11 do not match the checksum of bytes 0-9 yields null.
            byte[] sum = Protocols.SpData.GetSum(ref buffer, 0, 10);
            if (buffer[10] != sum[0] || buffer[11] != sum[1])
            {
                return null;
            }

            var retVal = new AsdvJob
            {
                Retry = buffer[0],
                PollDataType = (AsdvJobPollDataTypeEnum)buffer[1]
            };
            // Time fields are assigned after construction; the stored checksum is not kept in the
            // returned object.
            retVal.TimeStart.Hour = buffer[2];
            retVal.TimeStart.Day = buffer[3];
            retVal.TimeStart.Month = buffer[4];
            retVal.TimeStart.Year = buffer[5];
            retVal.TimeEnd.Hour = buffer[6];
            retVal.TimeEnd.Day = buffer[7];
            retVal.TimeEnd.Month = buffer[8];
            retVal.TimeEnd.Year = buffer[9];

            return retVal;
        }
    }
}
