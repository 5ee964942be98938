/*
 * Bit flags for day, hour and month data, combinable: Day | Hour | Month = 0x0007.
 */
using System;

namespace ObvaTo.Data
{
    [Flags]
    public enum AsdvJobPollDataTypeEnum
    {
        None = 0,
        Day = 0x0001,
        Hour = 0x0002,
        Month = 0x0004
    }
}
