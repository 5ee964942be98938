using System;

namespace ObvaTo.Data
{
    [Flags]
    public enum DbGroupConnectionPropertyEnum
    {
        /// <summary>
        /// Zero means no flags set; test each member with a bitwise AND, since values can combine.
        /// </summary>
        None = 0,
        /// <summary>
        /// Не использовать для взаимодействия с ASD
        /// </summary>
        DontUseAsd = 1,
        /// <summary>
        /// Переподключение
        /// </summary>
        ForcedDisconnect = 2,
        /// <summary>
        /// Не прослушивать сокет
        /// </summary>
        DontListenSocket = 4
    }
}
