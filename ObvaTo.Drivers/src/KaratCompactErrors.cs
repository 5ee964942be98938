/*
 * Error and event codes, each with its display text in a Description attribute. Values run from
 * 0x05 to 0x0E, then 0x10 to 0x13 (0x011 equals 0x11), then 0x1A, with no codes for 0x0F or 0x14
 * to 0x19.
 */
using System.ComponentModel;

namespace ObvaTo.Drivers;

public enum KaratCompactErrors {
    [Description("Vmin")] Vmin = 0x05,
    [Description("Vmax")] Vmax = 0x06,
    [Description("Verr")] Verr = 0x07,
    [Description("t1min")] t1min = 0x08,
    [Description("t1max")] t1max = 0x09,
    [Description("t2min")] t2min = 0x0A,
    [Description("t2max")] t2max = 0x0B,
    [Description("t1err")] t1err = 0x0C,
    [Description("t2err")] t2err = 0x0D,
    [Description("tdtmax")] tdtmax = 0x0E,
    [Description("tdt<3")] tdtmin3 = 0x10,
    [Description("Очистка архивов")] ArchiveClear = 0x011,
    [Description("Включение прибора")] DeviceTurnOn = 0x12,
    [Description("Установка времени")] DeviceDateTimeSet = 0x13,
    [Description("Реверсивный поток")] ReverseFlow = 0x1a
}
