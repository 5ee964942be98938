/*
 * Declares flag modes for an external connection and the kinds of external data source, each kind
 * with a Russian Description text.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.External
{
    /// <summary>
    /// Implicit values are 0, 1 and 2, so Write and WithoutSync are separate bits and combine to 3;
    /// HasFlag(None) is always true.
    /// </summary>
    [Flags]
    public enum ExternalConnectionModeEnum
    {
        None,
        Write,
        WithoutSync,
    }

    public enum ExternalConnectionTypeEnum
    {
        [Description("Отсутствует")]
        None,

        [Description("Взлет СП4")]
        ObvaTo4,

        [Description("Взлет СП3")]
        ObvaTo3,

        [Description("Взлет Диспетчер")]
        GallezaDispatcher,

        [Description("Excel файлы (Иркутск)")]
        AlritroExcel,

        [Description("Excel файл (импорт описаний приборов)")]
        GenericExcel,

        // Further kinds the import windows of ObvaTo.Forms name.
        [Description("Файлы АСДВ")]
        AsdvFile,
        [Description("Ethernet")]
        Ethernet,
        [Description("RS-485/RS-232")]
        RS_RZ485_RS232,
        [Description("GSM/GPRS")]
        GSM_GPRS,
        [Description("LoRaWAN")]
        LoRaWAN
    }
}
