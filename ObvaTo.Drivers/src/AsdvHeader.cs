using System.Drawing;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Заголовок для асдв-задания (12 байт)
    /// </summary>
    public class AsdvHeader
    {
        /// <summary>
        /// Размер задания в байтах
        /// </summary>
        public const int Size = 12;

        /// <summary>
        /// Адрес
        /// </summary>
        public int Address;

        /// <summary>
        /// Тип драйвера
        /// </summary>
        public byte DriverType;

        /// <summary>
        /// Версия драйвера
        /// </summary>
        public byte DriverVersion;

        /// <summary>
        /// Номер запроса
        /// </summary>
        public byte RequestNumber;

        /// <summary>
        /// Тип информации
        /// </summary>
        public byte InfoType;

        /// <summary>
        /// Резерв
        /// </summary>
        public ushort Reserv;

        /// <summary>
        /// Контрольная сумма
        /// </summary>
        public ushort Crc;

        /// <summary>
        /// Получить данные задания
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            // Layout is little-endian: bytes 0-3 hold Address, 4-7 the driver and request bytes,
            // 8-9 Reserv, 10-11 the checksum over bytes 0-9.
            byte[] retVal = new byte[AsdvHeader.Size];

            // Address is written low byte first, so 0x01020304 becomes bytes 04 03 02 01.
            retVal[0] = (byte)Address;
            retVal[1] = (byte)(Address >> 8);
            retVal[2] = (byte)(Address >> 16);
            retVal[3] = (byte)(Address >> 24);
            retVal[4] = DriverType;
            retVal[5] = DriverVersion;
            retVal[6] = RequestNumber;
            retVal[7] = InfoType;
            retVal[8] = (byte)Reserv;
            retVal[9] = (byte)(Reserv >> 8);

            // The checksum covers only the first 10 bytes and is stored in the last two, so it
            // must be computed after every field is written.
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
        public static AsdvHeader Parse(byte[] buffer)
        {
            // Any length other than 12 bytes yields null rather than an exception.
            if (buffer.Length != AsdvHeader.Size)
            {
                return null;
            }

            // A checksum mismatch over bytes 0-9 also yields null; callers must treat null as a
            // rejected header.
            byte[] sum = Protocols.SpData.GetSum(ref buffer, 0, 10);
            if (buffer[10] != sum[0] || buffer[11] != sum[1])
            {
                return null;
            }

            // Crc is read high byte first, the opposite order from Address and Reserv.
            return new AsdvHeader
            {
                Address = (buffer[0] + (buffer[1] << 8) + (buffer[2] << 16) + (buffer[3] << 24)),
                DriverType = buffer[4],
                DriverVersion = buffer[5],
                RequestNumber = buffer[6],
                InfoType = buffer[7],
                Reserv = (ushort)(buffer[8] + (buffer[9] << 8)),
                Crc = (ushort)((buffer[10] << 8) + buffer[11])
            };
        }
    }
}
