using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class SPD_Protocol : Protocol
    {
        /// <summary>
        /// Размер заголовка
        /// </summary>
        public const int HeaderSize = 5;

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return true;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[] { (byte)address };
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            return true;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            return null;
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        /// <summary>
        /// Упаковка данных для отправки
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public static byte[] Pack(byte UniqueNumber, byte[] requestData)
        {
            // Заголовок
            ushort start = (ushort)((1 << 15) | ((uint)(requestData.Length + 3) & 0xFFF));

            // Заголовки с данными
            byte[] result = new byte[5 + requestData.Length];
            result[0] = (byte)(start & 0xFF);
            result[1] = (byte)((start >> 8) & 0xFF);
            result[2] = 16; // Id прибора на который отсылаются данные (ID прибора в Электо К9 = 16)
            result[3] = UniqueNumber; // Случайное число
            result[4] = (byte)requestData.Length;   // Длина данных

            Array.Copy(requestData, 0, result, 5, requestData.Length);

            return result;
        }

        /// <summary>
        /// Проверяет, что поток байт буфера содержит протокол SPD_Protocol
        /// </summary>
        /// <param name="stream"></param>
        /// <returns>возвращает true если это <c>SPD_Protocol</c></returns>
        public static bool IsSpdProtocol(System.IO.MemoryStream stream)
        {
            // Перед данными 5 байт заголовка
            if (stream.Length >= 5)
            {
                byte[] receiveBuffer = stream.GetBuffer();
                // The 12-bit length counts every byte after the 2-byte length field.
                int size = (((int)receiveBuffer[1] << 8) | receiveBuffer[0]) & 4095;

                if (size != 0)// исключает ситуацию, когда в потоке одни нули и длина буфера не задана
                {
                    // Only an exact length is accepted, so a partial or concatenated buffer is
                    // rejected.
                    if (stream.Length == (size + 2 /*2 - это размер поля длины*/))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();

            if (IsSpdProtocol(stream))
            {
                info.ReviewedBytes = (int)stream.Length;
                info.ResponseLink = new ResponseLink(0, (int)stream.Length);
            }

            return info;
        }
    }
}
