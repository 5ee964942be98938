using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class SpDataRequestInfo
    {
        /// <summary> Номер функции SP </summary>
        public Byte FunctionNumber { get; set; }

    }

    /// <summary>
    /// Fields of one SP data frame. Data is null or empty when the function carries no payload.
    /// </summary>
    public class SpDataPackageInfo
    {
        /// <summary> Адрес устройства источника </summary>
        public Byte SourceAddress { get; set; }

        /// <summary> Адрес устройства приёмника </summary>
        public Byte DestinationAddress { get; set; }

        /// <summary> Запрошенная функция </summary>
        public Byte Function { get; set; }

        /// <summary> Параметры функции (если такие есть) </summary>
        public byte[] FunctionParams { get; set; }

        /// <summary> Передаваемые данные (если такие есть) </summary>
        public byte[] Data { get; set; }
    }
}
