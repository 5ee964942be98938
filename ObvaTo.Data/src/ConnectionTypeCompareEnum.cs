using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Типы совместимости типов подключений (необходимо указать хотя бы одну)
    /// </summary>
    [Flags]
    public enum ConnectionTypeCompareEnum
    {
        /// <summary>
        /// None must not be used alone, since at least one comparison is required.
        /// </summary>
        None = 0,
        /// <summary>
        /// Сравнение по идентификатору типа
        /// </summary>
        Id = 1,
        /// <summary>
        /// Сравнение по имени типа
        /// </summary>
        Name = 2,
        /// <summary>
        /// Сравнение по типу
        /// </summary>
        Type = 4,
        /// <summary>
        /// Сравнение по идентификатору узла системы
        /// </summary>
        SystemNodeId = 8,
        /// <summary>
        /// 32 skips 16, so bit 16 is unused; new members must still be powers of two.
        /// </summary>
        TransportProperties = 32,
        // Members used by other parts ([Flags]: the next free powers of two)
        ValueAtAdapterId = 64,
        ValueAtModemSim = 128,
        ValueAtNetworkPort = 256,
    }
}
