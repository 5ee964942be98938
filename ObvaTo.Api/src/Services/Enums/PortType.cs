using System.ComponentModel;

namespace ObvaTo.Api.Services.Enums
{
    /// <summary>
    /// Kind of a port offered for a connection group.
    /// </summary>
    public enum PortType
    {
        [Description("COM-порт")]
        Com,
        [Description("Любой модем")]
        AnyModem,
        [Description("Модем")]
        Modem,
        [Description("Пул модемов")]
        Pool,
    }
}
