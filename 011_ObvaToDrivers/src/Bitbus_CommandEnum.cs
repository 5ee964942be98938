namespace ObvaTo.Drivers
{
    /// <summary>
    /// Команды Bitbus. Код называет эти две команды, но не даёт их номеров: новые члены по порядку (номера кодом не подтверждены).
    /// </summary>
    public enum Bitbus_CommandEnum
    {
        WRITE_DATA_MFP31,
        WRITE_STATE_MFP31,
    }
}
