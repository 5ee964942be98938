namespace ObvaTo.Data
{
    /// <summary>
    /// Тип представления серийного номера прибора
    /// </summary>
    public enum EquipSerialNumberTypeEnum
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Числовое значение
        /// </summary>
        Number = 1,
        /// <summary>
        /// Текстовое значение
        /// </summary>
        Text = 2,
        /// <summary>
        /// Значение в виде DevEUI
        /// </summary>
        DevEUI = 3,
        // Members used by other parts
        Auto = 4, Factory, HEX, In4_24, Mandatory, MetronicCode, None, NotAvailable, Numeric, QinnecSlave, String,
        UserSerialNumber,
    }
}
