/*
 * Bit flags for additional device events, combined with bitwise OR, each with display text in its
 * Description. Bit positions do not follow the numbers in member names: Error3 is bit 2, Error2
 * bit 4 and Error10 bit 11, so 0x0801 is Error0 with Error10.
 */
using System;
using System.ComponentModel;

namespace ObvaTo.Drivers;

[Flags]
public enum Vkt9AdditionalEventsEnum {
    [Description("Отказ V7")]
    Error0 = 1 << 0,
    [Description("Отказ V8")]
    Error1 = 1 << 1,
    [Description("Отказ V9")]
    Error3 = 1 << 2,
        
    [Description("G7 > Gвп7")]
    Error5 = 1 << 3,
    [Description("G8 > Gвп8")]
    Error2 = 1 << 4,
    [Description("G9 > Gвп9")]
    Error4 = 1 << 5,
        
    [Description("Gотс8 < G8 < Gнп8")]
    Error6 = 1 << 6,
    [Description("Gотс9 < G9 < Gнп9")]
    Error7 = 1 << 7,
        
    [Description("G7 < Gотс7")]
    Error8 = 1 << 8,
    [Description("G8 < Gотс8")]
    Error9 = 1 << 9,
    [Description("G9 < Gотс9")]
    ErrorA = 1 << 10,
        
    [Description("Останов V7")]
    Error10 = 1 << 11,
    [Description("Останов V8")]
    Error11 = 1 << 12,
    [Description("Останов V9")]
    Error12 = 1 << 13,
}
