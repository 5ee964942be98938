using System.IO;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Линия связи прибора (номера протоколов типа прибора: 0 - RS232, 1 - RS485)
    /// </summary>
    public enum ProtocolType
    {
        UART_232 = 0,
        UART_485 = 1,
    }

    /// <summary>
    /// Коды функций и типов значений протокола Семпал.
    /// Описание протокола в комплекс не входит: значения заданы по порядку их появления в драйвере и не сверены с прибором.
    /// </summary>
    public static class SempalProtocol
    {
        public const byte FUNCTION_CODE_PARAM = 0x01;
        public const byte FUNCTION_CODE_ARCH_STRUCT = 0x02;
        public const byte FUNCTION_CODE_ARCH = 0x03;

        public const int VALUE_TYPE_BYTE = 0;
        public const int VALUE_TYPE_UINT16 = 1;
        public const int VALUE_TYPE_UINT32 = 2;
        public const int VALUE_TYPE_INT16 = 3;
        public const int VALUE_TYPE_INT32 = 4;
        public const int VALUE_TYPE_FLOAT32 = 5;
        public const int VALUE_TYPE_DOUBLE64 = 6;
        public const int VALUE_TYPE_INT8 = 7;
        public const int VALUE_TYPE_DATETIME = 8;
        public const int VALUE_TYPE_FM32I32 = 9;
        public const int VALUE_TYPE_FP24 = 10;
        public const int VALUE_TYPE_BFLOAT16 = 11;
    }

    /// <summary>
    /// Протокол Семпал по RS232: "Data", длина (2 байта), 1, номер сообщения, данные, CRC16 как в ModBus RTU.
    /// Кадр драйвер формирует целиком.
    /// </summary>
    public class Sempal232Protocol : ModBusRTUProtocol
    {
        public Sempal232Protocol() : base()
        {
            StuffRequest.Before = 0;
            StuffRequest.After = 0;
            StuffResponse.Before = 0;
            StuffResponse.After = 0;
        }

        public override bool CheckAddress(ref byte[] buffer, int address) => true;

        /// <summary>
        /// Длина данных в байте 4, к ней - 8 байт заголовка и 2 байта CRC
        /// </summary>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var info = new ResponseStreamInfo();
            if (stream.Length >= 5)
            {
                int length = stream.GetBuffer()[4] + 10;
                if (stream.Length >= length)
                {
                    info.ReviewedBytes = length;
                    info.ResponseLink = new ResponseLink(0, length);
                }
            }
            return info;
        }
    }
}
