namespace ObvaTo.Drivers
{
    /// <summary>
    /// Parameter format codes that Vkt9Driver branches on.
    /// </summary>
    public enum Vkt9FormatParamEnum
    {
        /// <summary>
        /// Archive record read directly by its index (the format 165 that TeplocomModbusDriver
        /// decodes; without a row key the request is DC1 and the reply is the archive header).
        /// </summary>
        ACCESS_HR = 165
    }
}
