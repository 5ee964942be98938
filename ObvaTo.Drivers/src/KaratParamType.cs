/*
 * Parameter type codes, each with a short label in its Description. The main types step by 0x10
 * from 0x10 to 0xC0, so the high nibble tells them apart, while Tmin through Tns share high nibble
 * 0xD and differ only in the low nibble, 0xD1 to 0xD6.
 */
using System.ComponentModel;

namespace ObvaTo.Drivers;

public enum KaratParamType {
    [Description("V")] Volume = 0x10,
    [Description("G")] Weight = 0x20,
    [Description("T")] Temperature = 0x30,
    [Description("P")] Pressure = 0x40,
    [Description("Q")] ThermalEnergy = 0x50,
    [Description("C1_")] ElectricEnergy_C1 = 0x60,
    [Description("C2_")] ElectricEnergy_C2 = 0x70,
    [Description("C3_")] ElectricEnergy_C3 = 0x80,
    [Description("C4_")] ElectricEnergy_C4 = 0x90,
    [Description("DateTime")] DateTimeArchiveRecord = 0xA0,
    [Description("Tраб")] Worktime = 0xB0,
    [Description("НС")] ErrorFlags = 0xC0,
    [Description("Tmin")] Tmin = 0xD1,
    [Description("Tmax")] Tmax = 0xD2,
    [Description("Tdt")] Tdt = 0xD3,
    [Description("Tф")] Tf = 0xD4,
    [Description("Tэп")] Tep = 0xD5,
    [Description("Тнс")] Tns = 0xD6
}
