namespace ObvaTo.Services.WebService
{
    /// <summary>
    /// Data rates (AT+CBST) a GSM modem can be set to, as the web client lists them. The speed codes
    /// and their texts exist nowhere in the system, so none is offered; DbModem.CBSTSpeed keeps what is stored.
    /// </summary>
    public enum GsmModemCBSTSpeedEnum
    {
    }
}
