namespace ObvaTo.Drivers.Ports
{
    /// <summary>
    /// Тип порта подключения к тс
    /// </summary>
    public enum TsPortTypeEnum
    {
        /// <summary>
        /// Serial is the default value zero, so an unset port type reads as Serial.
        /// </summary>
        Serial,

        Ethernet
    }
}
