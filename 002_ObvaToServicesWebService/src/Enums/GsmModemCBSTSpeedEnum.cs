namespace ObvaTo.Services.WebService
{
    /// <summary>
    /// Data rates (AT+CBST) a GSM modem can be set to, as the web client lists them. The data model
    /// keeps no such setting for a modem (DbModem), so none is offered.
    /// </summary>
    public enum GsmModemCBSTSpeedEnum
    {
    }
}
